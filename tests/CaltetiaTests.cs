/*
 * Runs the caltetia command on small ASCII files in a Work folder and checks its exit code, both
 * output streams and the files it leaves. Most tests go through Wrote, which demands a silent
 * success, the expected bytes in the output file and no binary.tmp left behind. The cases cover
 * trimming bytes before line ends (-m, -u, -x), LF or CR LF ends, double-spaced input (-w2, -x2),
 * keeping binary.tmp (-y), missing or unreadable names, and the usage text.
 */
using System.Text;

namespace Tests;

/// <summary>caltetia: drops bytes before each line end of CR LF text and rewrites the line ends.</summary>
public class CaltetiaTests
{
    /// <summary>
    /// Each line carries two extra bytes XY before CR LF, so -u3 removes X, Y and the CR and leaves
    /// abc and def.
    /// </summary>
    const string Text = "abcXY\r\ndefXY\r\n";
    /// <summary>
    /// Double-spaced form of Text: every line is followed by an empty CR LF line.
    /// </summary>
    const string Double = "abcXY\r\n\r\ndefXY\r\n\r\n";

    static Work With(string name, string text)
    {
        var w = new Work();
        w.Write(name, Encoding.ASCII.GetBytes(text));
        return w;
    }

    /// <summary>A run that succeeds silently and leaves output in <paramref name="name"/>, binary.tmp removed.</summary>
    static void Wrote(Work w, string name, string output, params string[] args)
    {
        var r = w.Run("caltetia", args);
        // Exit code, standard output and standard error are compared as one tuple, so a failure
        // shows all three together.
        Assert.Equal((0, "", ""), (r.Code, r.Text(), r.Err));
        Assert.Equal(output, Encoding.ASCII.GetString(w.Bytes(name)));
        Assert.False(w.Has("binary.tmp"));
    }

    [Fact]
    public void M_removes_a_separator_from_every_line_end()
    {
        // Only the trailing comma goes; the CR LF ends stay as they were.
        using var w = With("csv", "a,b,\r\nc,d,\r\n");
        Wrote(w, "draft.txt", "a,b\r\nc,d\r\n", "-m", "csv");
    }

    [Fact]
    public void U3_removes_3_bytes_before_every_line_end_and_writes_LF()
    {
        using var w = With("text", Text);
        Wrote(w, "draft.txt", "abc\ndef\n", "-u3", "text");
    }

    [Fact]
    public void U3_with_a_second_name_writes_that_file_instead_of_the_draft()
    {
        using var w = With("text", Text);
        Wrote(w, "new", "abc\ndef\n", "-u3", "text", "new");
        Assert.False(w.Has("draft.txt"));
    }

    [Fact]
    public void U3_r_writes_CR_LF()
    {
        using var w = With("text", Text);
        Wrote(w, "draft.txt", "abc\r\ndef\r\n", "-u3", "-r", "text");
    }

    [Fact]
    public void U3_y_keeps_binary_tmp()
    {
        using var w = With("text", Text);
        // With -y, binary.tmp stays, and the assertions below show that it holds the converted
        // text rather than the input.
        var r = w.Run("caltetia", "-u3", "-y", "text");
        Assert.Equal((0, "", ""), (r.Code, r.Text(), r.Err));
        Assert.Equal("abc\ndef\n", w.Read("draft.txt"));
        Assert.Equal("abc\ndef\n", w.Read("binary.tmp"));
    }

    [Fact]
    public void U0_r_turns_LF_ends_into_CR_LF()
    {
        // -u0 removes nothing, so only the line ends change, and the empty third line stays.
        using var w = With("text", "a\nb\n\n");
        Wrote(w, "draft.txt", "a\r\nb\r\n\r\n", "-u0", "-r", "text");
    }

    [Fact]
    public void U3_w2_makes_double_spaced_text_single_spaced_with_LF()
    {
        using var w = With("text", Double);
        Wrote(w, "draft.txt", "abcXY\ndefXY\n", "-u3", "-w2", "text");
    }

    [Fact]
    public void X2_makes_double_spaced_text_single_spaced_with_CR_LF()
    {
        using var w = With("text", Double);
        Wrote(w, "draft.txt", "abcXY\r\ndefXY\r\n", "-x2", "text");
    }

    [Fact]
    public void Without_switches_one_byte_goes_and_a_switch_without_a_number_means_1()
    {
        using var w = With("text", Text);
        // Without a count one byte goes, which is the CR before each LF, so Text keeps XY and gets
        // LF ends; -u alone does the same, and -x alone writes CR LF again.
        Wrote(w, "draft.txt", "abcXY\ndefXY\n", "text");
        Wrote(w, "draft.txt", "abcXY\ndefXY\n", "-u", "text");
        Wrote(w, "draft.txt", "abcXY\r\ndefXY\r\n", "-x", "text");
        // "-ux" is no switch: -u3 is undone and "-ux" is taken as the input name
        var r = w.Run("caltetia", "-u3", "-ux", "text");
        Assert.Equal((1, "OpenRead() error: -ux\n"), (r.Code, r.Err));
    }

    [Fact]
    public void Short_lines_and_an_unended_last_line_lose_bytes_and_a_bell_byte_stays()
    {
        // Traced with -u3 -r: the first line loses XY and CR but keeps the bell byte 07h; X plus
        // CR is shorter than three bytes and becomes empty, as does the lone CR; the unended last
        // line lastly loses tly and gets no line end.
        using var w = With("text", "a\u0007bXY\r\nX\r\n\r\nlastly");
        // a longer old output is replaced, not overwritten in part
        w.Write("draft.txt", Encoding.ASCII.GetBytes("0123456789012345678901234567890123456789"));
        Wrote(w, "draft.txt", "a\u0007b\r\n\r\n\r\nlas", "-u3", "-r", "text");
    }

    [Fact]
    public void No_input_name_or_an_unreadable_one_gives_a_message_and_exit_1()
    {
        using var w = new Work();
        var r = w.Run("caltetia");
        // Without an input name nothing runs, even when switches are given.
        Assert.Equal((1, "", "fileName.Length == 0 error\n"), (r.Code, r.Text(), r.Err));
        r = w.Run("caltetia", "-u3", "-r");
        Assert.Equal((1, "", "fileName.Length == 0 error\n"), (r.Code, r.Text(), r.Err));
        Assert.False(w.Has("draft.txt"));

        // An unreadable input leaves no draft, and its failure is written to error.txt as well as
        // to standard error.
        r = w.Run("caltetia", "-u3", "nosuch");
        Assert.Equal((1, "", "OpenRead() error: nosuch\n"), (r.Code, r.Text(), r.Err));
        Assert.False(w.Has("draft.txt"));
        Assert.Contains("nosuch", w.Read("error.txt"));
    }

    /// <summary>
    /// One usage line per switch combination, each padded to 24 columns; -V prints them without
    /// comments.
    /// </summary>
    const string Usage =
        "caltetia -m csv        \n" +
        "caltetia -u3 text      \n" +
        "caltetia -u3 text new  \n" +
        "caltetia -u3 -r text   \n" +
        "caltetia -u3 -y text   \n" +
        "caltetia -u3 -w2 text  \n" +
        "caltetia -x2 text      \n" +
        "caltetia -V            \n" +
        "caltetia -VC           \n" +
        "caltetia --help        \n";

    /// <summary>
    /// The same lines, each with its comment appended, printed by -VC and --help.
    /// </summary>
    const string Comments =
        "caltetia -m csv        # Remove a separator from every end of line. \n" +
        "caltetia -u3 text      # Remove 3 unnecessary characters from every end of line. \n" +
        "caltetia -u3 text new  # Read text to produce a new file. \n" +
        "caltetia -u3 -r text   # Every line includes 0Dh. \n" +
        "caltetia -u3 -y text   # Do not remove binary.tmp \n" +
        "caltetia -u3 -w2 text  # Read a double-spaced text to produce a draft. \n" +
        "caltetia -x2 text      # Read a double-spaced text to produce a draft. \n" +
        "caltetia -V            # version \n" +
        "caltetia -VC           # version with comments \n" +
        "caltetia --help        # version with comments \n";

    [Theory]
    [InlineData("-V", Usage)]
    [InlineData("-VC", Comments)]
    [InlineData("--help", Comments)]
    public void Version_and_help_print_on_stderr_exit_1_and_do_nothing_else(string s, string usage)
    {
        using var w = With("text", Text);
        // The input exists, yet the version switches end the run before any output file is
        // written.
        var r = w.Run("caltetia", s, "text");
        Assert.Equal((1, "", "Caltetia C# Version 1.02\n\n" + usage), (r.Code, r.Text(), r.Err));
        Assert.False(w.Has("draft.txt"));
    }
}
