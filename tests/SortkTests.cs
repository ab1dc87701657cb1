using System.Text;

namespace Tests;

/// <summary>
/// sortk: the lines of a file or of standard input sorted by keys taken from delimited fields,
/// through sutai.xml and binary.tmp. Inputs are Shift_JIS unless a row says otherwise; "\n" in
/// an expectation is the console's line end.
/// </summary>
public class SortkTests
{
    const string Four = "p,b,2,y\nq,a,2,z\nr,b,1,x\ns,b,1,w\n";

    static string Lines(Result r) => r.Text().Replace("\r\n", "\n");

    static Result Sort(Work w, string name, string input, params string[] args)
    {
        w.Write(name, input);
        return w.Run("sortk", args.Append(name).ToArray());
    }

    [Theory]
    // whole lines; a .csv name switches the separator to a comma, -x- keeps the space
    [InlineData("in.txt", "b 2\na 1\nc 0\n", "a 1\nb 2\nc 0\n")]
    [InlineData("in.csv", "a,2\nb,1\n", "b,1\na,2\n", "-k2,2")]
    [InlineData("in.csv", "a,2\nb,1\n", "a,2\nb,1\n", "-x-", "-k2,2")]
    [InlineData("in.txt", "a|2\nb|1\n", "b|1\na|2\n", "-t\\l", "-k2,2")]
    [InlineData("in.txt", "a|2\nb|1\n", "b|1\na|2\n", "-t\\x7C", "-k2,2")]
    // key ranges: -k2,2, -k2,3, -k2 (to the last field), -j2, -a4 with -h fields 1, 3 and 4
    [InlineData("in.csv", Four, "q,a,2,z\np,b,2,y\nr,b,1,x\ns,b,1,w\n", "-k2,2")]
    [InlineData("in.csv", Four, "q,a,2,z\nr,b,1,x\ns,b,1,w\np,b,2,y\n", "-k2,3")]
    [InlineData("in.csv", Four, "q,a,2,z\ns,b,1,w\nr,b,1,x\np,b,2,y\n", "-k2")]
    [InlineData("in.csv", Four, "q,a,2,z\nr,b,1,x\ns,b,1,w\np,b,2,y\n", "-k3,2")]
    [InlineData("in.csv", Four, "q,a,2,z\np,b,2,y\nr,b,1,x\ns,b,1,w\n", "-j2")]
    [InlineData("in.csv", "a,a,2,x\na,z,1,y\n", "a,z,1,y\na,a,2,x\n", "-a4", "-h1011")]
    [InlineData("in.csv", Four, "p,b,2,y\nr,b,1,x\ns,b,1,w\nq,a,2,z\n", "-k2", "-r")]
    // integers, decimals and text of the same field
    [InlineData("in.csv", "x,9.5\ny,10.25\nz,9.25\nw,10\n", "x,9.5\nz,9.25\ny,10.25\nw,10\n", "-k2,2", "-n")]
    [InlineData("in.csv", "x,9.5\ny,10.25\nz,9.25\nw,10\n", "z,9.25\nx,9.5\nw,10\ny,10.25\n", "-k2,2", "-g")]
    [InlineData("in.csv", "x,9.5\ny,10.25\nz,9.25\nw,10\n", "y,10.25\nw,10\nx,9.5\nz,9.25\n", "-k2,2", "-g", "-r")]
    [InlineData("in.txt", "B\na\nb\nA\n", "a\nA\nb\nB\n")]
    [InlineData("in.txt", "B\na\nb\nA\n", "a\nA\nB\nb\n", "-f")]
    [InlineData("in.csv", "1,  b\n2, a\n3,c\n", "2, a\n1,  b\n3,c\n", "-k2,2", "-b")]
    [InlineData("in.txt", "b\na\nb\nc\n", "a\nb\nc\n", "-u")]
    // -q drops the separators inside quotes, -w~ quotes with ~
    [InlineData("in.csv", "1,\"b,a\"\n2,\"b0\"\n", "1,\"b,a\"\n2,\"b0\"\n", "-k2,2")]
    [InlineData("in.csv", "1,\"b,a\"\n2,\"b0\"\n", "2,\"b0\"\n1,\"b,a\"\n", "-k2,2", "-q")]
    [InlineData("in.csv", "1,~b,z~\n2,~b,a~\n", "2,~b,a~\n1,~b,z~\n", "-w~", "-k2,2")]
    // escaped characters in the details: &amp; decoded, -A- keeps it, -B decodes &lt; &gt;
    [InlineData("in.csv", "2,b&<x>\n1,a&>y\n", "1,a&&gt;y\n2,b&&lt;x&gt;\n", "-k1,1")]
    [InlineData("in.csv", "2,b&<x>\n1,a&>y\n", "1,a&amp;&gt;y\n2,b&amp;&lt;x&gt;\n", "-k1,1", "-A-")]
    [InlineData("in.csv", "2,b&<x>\n1,a&>y\n", "1,a&>y\n2,b&<x>\n", "-k1,1", "-B")]
    [InlineData("in.csv", "2,\fb\n1,\u001fa\n", "1,\u001fa\n2,\fb\n", "-k1,1", "-N")]
    [InlineData("in.csv", "2,b\n1,a\n", "1,a\n2,b\n", "-k1,1", "-S")]
    [InlineData("in.txt", "c\nb\na\n", "b\nc\n", "-U2")]
    // -i drops control characters from the keys; -c- also the voicing marks, -p H and I instead
    [InlineData("in.csv", "1,\u0001z\n2,b\n", "1,&#x1;z\n2,b\n", "-k2,2")]
    [InlineData("in.csv", "1,\u0001z\n2,b\n", "2,b\n1,\u0001z\n", "-k2,2", "-i")]
    [InlineData("in.csv", "1,ﾊﾞ\n2,ﾊ\n", "2,ﾊ\n1,ﾊﾞ\n", "-k2,2", "-i")]
    [InlineData("in.csv", "1,ﾊﾞ\n2,ﾊ\n", "1,ﾊﾞ\n2,ﾊ\n", "-k2,2", "-i", "-c-")]
    [InlineData("in.csv", "1,Hb\n2,c\n", "2,c\n1,Hb\n", "-k2,2", "-i", "-c-")]
    [InlineData("in.csv", "1,Hb\n2,c\n", "1,Hb\n2,c\n", "-k2,2", "-i", "-c-", "-p")]
    [InlineData("in.csv", "1,Hb\n2,c\n", "1,Hb\n2,c\n", "-k2,2", "--pic")]
    [InlineData("in.csv", "1,Hb\n2,c\n", "2,c\n1,Hb\n", "-k2,2", "--pic", "-r")]
    public void Sorts_a_file_to_the_console(string name, string input, string expected, params string[] args)
    {
        using var w = new Work();
        var r = Sort(w, name, input, args);
        Assert.Equal((expected, 0), (Lines(r), r.Code));
        Assert.False(w.Has("binary.tmp") || w.Has("intermediate.tmp"));
    }

    [Theory]
    [InlineData("z 1\ny 2\nx 3\n", "x 3\ny 2\nz 1\n")]
    [InlineData("z 1\ny 2\nx 3\n", "z 1\ny 2\nx 3\n", "-k2")]
    [InlineData("1,ﾊﾞ\n2,ﾊ\n", "1,ﾊﾞ\n2,ﾊ\n", "-t,", "-k2,2", "-i", "-c-")]
    [InlineData("b\na\nb\n", "a\nb\n", "-u")]
    [InlineData("b\na\nb\n", "a\nb\n", "-i", "-u")]
    public void Sorts_standard_input(string input, string expected, params string[] args)
    {
        using var w = new Work();
        var r = w.Run("sortk", args, Work.SJIS.GetBytes(input));
        Assert.Equal((expected, 0), (Lines(r), r.Code));
    }

    [Fact]
    public void Decimals_are_read_with_a_dot_in_a_comma_culture()
    {
        using var w = new Work();
        w.Write("in.csv", "x,9.5\ny,10.25\nz,9.25\nw,10\n");
        var r = w.Run("sortk", ["-k2,2", "-g", "in.csv"], null, "de_DE.UTF-8");
        Assert.Equal(("z,9.25\nx,9.5\nw,10\ny,10.25\n", 0), (Lines(r), r.Code));
    }

    [Fact]
    public void A_head_beyond_3072_fields_fits_a_wider_a()
    {
        using var w = new Work();
        var r = Sort(w, "in.csv", "a,a,2,x\na,z,1,y\n", "-a3200", "-h1011" + new string('0', 3096));
        Assert.Equal(("a,z,1,y\na,a,2,x\n", 0), (Lines(r), r.Code));
    }

    [Fact]
    public void Ids_are_added_and_the_tied_ones_reported()
    {
        using var w = new Work();
        var r = Sort(w, "in.txt", "b\na\nc\na\n", "-#", "-!");
        Assert.Equal("a\na\nb\nc\n4\n", Lines(r));
        Assert.Contains("<summary_details><unique_id>1</unique_id><string_length>1</string_length><string>b</string>", w.Read("sutai.xml", Encoding.UTF8));
        Assert.Equal("a\na\nb\nc\n", Lines(w.Run("sortk", "-#", "in.txt")));
        Assert.Equal("a\na\nb\nc\n4\n", Lines(w.Run("sortk", ["-i", "-#", "-!"], Work.SJIS.GetBytes("b\na\nc\na\n"))));
    }

    [Fact]
    public void Field_count_check_prints_the_lines_that_differ()
    {
        using var w = new Work();
        var r = Sort(w, "in.csv", "a,b\nc,d,e\nf,g\n", "-k1", "-$");
        Assert.Equal(("c,d,e\n", 3), (Lines(r), r.Code));
    }

    [Fact]
    public void Joint_marker_is_written_as_a_character_reference_and_decoded()
    {
        using var w = new Work();
        var r = Sort(w, "in.csv", Four, "-v\\x1F", "-k2,3", "-y");
        Assert.Equal("q,a,2,z\nr,b,1,x\ns,b,1,w\np,b,2,y\n", Lines(r));
        Assert.Contains("<string>a&#x1F;2</string>", w.Read("sutai.xml", Encoding.UTF8));
        Assert.Contains("<string>a\u001f2</string>", w.Read("binary.tmp", Encoding.UTF8));
    }

    [Fact]
    public void Output_file_encoding_and_line_ends()
    {
        using var w = new Work();
        w.Write("in.csv", "い,2\nあ,1\n");
        Assert.Equal("", w.Run("sortk", "-o", "new", "in.csv").Text());
        Assert.Equal("あ,1" + Environment.NewLine + "い,2" + Environment.NewLine, w.Read("new"));

        w.Write("e.csv", "い,2\nあ,1\n", Work.EUC);
        w.Run("sortk", "-e", "-o", "euc", "e.csv");
        Assert.Equal(Work.EUC.GetBytes("あ,1\nい,2\n"), w.Bytes("euc"));

        w.Write("u.csv", "い,2\nあ,1\n", Encoding.UTF8);
        w.Run("sortk", "-8", "-o", "utf8", "u.csv");
        Assert.Equal(Encoding.UTF8.GetBytes("あ,1\nい,2\n"), w.Bytes("utf8"));

        w.Run("sortk", "-L", "-o", "lf", "in.csv");
        Assert.Equal(Work.SJIS.GetBytes("あ,1\nい,2\n"), w.Bytes("lf"));

        Assert.Equal("あ,1\nい,2\n", Lines(w.Run("sortk", "-o", "gone", "-o-", "in.csv")));
        Assert.False(w.Has("gone"));
    }

    [Fact]
    public void Cope_reads_euc_jp_and_writes_the_named_file()
    {
        using var w = new Work();
        w.Write("in.csv", "1,ﾊﾞ\n2,ﾊ\n3,Ha\n", Work.EUC);
        var r = w.Run("sortk", "--cope", "-k2,2", "out.txt", "in.csv");
        Assert.Equal(("", 0), (r.Text(), r.Code));
        Assert.Equal(Work.EUC.GetBytes("3,Ha\n2,ﾊ\n1,ﾊﾞ\n"), w.Bytes("out.txt"));
        r = w.Run("sortk", ["--cope", "-t,", "-k2,2", "unused"], w.Bytes("in.csv"));
        Assert.Equal("3,Ha\n2,ﾊ\n1,ﾊﾞ\n", Lines(r));
    }

    [Fact]
    public void Manager_text_lets_torvotec_sort_again()
    {
        using var w = new Work();
        Sort(w, "in.csv", Four, "-k2,3", "-%");
        var manager = w.Read("manager.txt").Split('\n');
        Assert.Equal("4\t\tlines", manager[0].TrimEnd('\r'));
        Assert.Equal("0\t\tdecimals", manager[10].TrimEnd('\r'));
        var r = w.Run("torvotec", "-r");
        Assert.Equal(("p,b,2,y\nr,b,1,x\ns,b,1,w\nq,a,2,z\n", 0), (Lines(r), r.Code));
    }

    [Fact]
    public void Ticks_and_kept_temporary_files()
    {
        using var w = new Work();
        var r = Sort(w, "in.txt", "b\na\n", "-T", "-y");
        Assert.Matches("^a\nb\n[0-9]+ ticks\n$", Lines(r));
        Assert.True(w.Has("binary.tmp") && w.Has("intermediate.tmp"));
    }

    [Fact]
    public void Unreadable_input_or_sutai_xml_exits_with_1()
    {
        using var w = new Work();
        var r = w.Run("sortk", "missing.csv");
        Assert.Equal(1, r.Code);
        Assert.Contains("FileNotFoundException", r.Text());
        Assert.False(w.Has("sutai.xml"));
        Directory.CreateDirectory(w.PathOf("sutai.xml"));
        Assert.Equal(1, Sort(w, "in.txt", "b\na\n").Code);
    }

    [Fact]
    public void Version_and_help()
    {
        using var w = new Work();
        var r = w.Run("sortk", "-V", "in.txt");
        Assert.Equal((1, "", "Sortk C# Version 1.03\n\nsortk --help\n\n"), (r.Code, r.Text(), r.Err.Replace("\r\n", "\n")));
        r = w.Run("sortk", "--help");
        Assert.Equal(1, r.Code);
        Assert.Contains("sortk -t\\x7C -k2,2 file    # Wiki table ", r.Err);
        r = w.Run("sortk", "-s", "--help");
        Assert.Equal(("", 1), (r.Err, r.Code));
        Assert.StartsWith("Sortk C# Version 1.03", r.Text());
        Assert.Contains("sortk -t, -k2,2 -i csv     # Skip control characters. ", r.Text());
    }
}
