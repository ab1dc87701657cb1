using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Tests;

/// <summary>
/// torvotec re-sorts the records of sutai.xml with the settings in manager.txt. Both files are
/// written here in the form 005_Sortk writes them: sutai.xml is UTF-8 with a byte-order mark, the
/// declaration and stylesheet instruction, then an XmlDocument's OuterXml on one line; manager.txt
/// holds one "value, tabs, label" line per setting, read by line position.
/// </summary>
public class TorvotecTests
{
    const string Head = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><?xml-stylesheet type=\"text/xsl\" href=\"sutai.xsl\" ?>";
    static readonly string NL = Environment.NewLine;

    /// <summary>Each record "id|key|line": id may be empty; key is the summary text, or comma-separated values for "integer" and "double".</summary>
    static string Sutai(Work w, string kind, params string[] records)
    {
        var x = new XmlDocument();
        var root = x.CreateElement("sutai_xml");
        x.AppendChild(root);
        foreach (var record in records)
        {
            // At most three parts, so the expected line may itself contain '|'.
            var p = record.Split('|', 3);
            var r = x.CreateElement("summary_details");
            root.AppendChild(r);
            // An empty ID writes no unique_id element, as the tests without -# expect.
            if (p[0] != "") Add(r, "unique_id", p[0]);
            if (kind == "string") { Add(r, "string_length", p[1].Length.ToString()); Add(r, "string", p[1]); }
            else
            {
                // "10,2" gives integer_count 2 and two integer elements. The first values decide
                // first, so "9,30" sorts before "10,1" because 9 < 10.
                var values = p[1].Split(',');
                Add(r, kind + "_count", values.Length.ToString());
                foreach (var v in values) Add(r, kind, v);
            }
            Add(r, "torvotec", p[2]);
        }
        // No XmlDeclaration node is added, so OuterXml starts at <sutai_xml> and Head supplies the
        // declaration. The returned text lacks the byte-order mark.
        var text = Head + x.OuterXml;
        w.Write("sutai.xml", Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(text)).ToArray());
        return text;
    }

    static void Add(XmlElement parent, string name, string text)
    {
        var e = parent.OwnerDocument.CreateElement(name);
        // InnerText escapes the text on output, so "b & c" is stored as "b &amp; c" and "<x>" as
        // "&lt;x&gt;".
        e.InnerText = text;
        parent.AppendChild(e);
    }

    /// <summary>manager.txt as PutText writes it: line 1 line count, 2 -#, 8 -r, 11 management mode, 16 joint code.</summary>
    static void Manager(Work w, int mode = 0, string addID = "0", string descending = "0") =>
        w.Write("manager.txt", "100\t\tlines\n" + addID + "\t\t-#\n0\t\t-f\n0\t\t-!\n\ttorvotec.txt\nsutai.xml\tsutai.xml\n" +
            "2\t\tMS932\n" + descending + "\t\t-r\n0\t\t-s\n-CRLF\t\t-CRLF\n" + mode + "\t\tdecimals\n0\t\t-B\n0\t\t-A-\n" +
            "0\t\t-S\n0\t\texclamation\n33\t\tjoint\n0\t\t-N\n");

    /// <summary>
    /// A separator follows every line, the last one included. Console expectations use "\n", while
    /// files written with -o use Environment.NewLine.
    /// </summary>
    static string Lines(string nl, params string[] lines) => string.Concat(lines.Select(l => l + nl));

    /// <summary>
    /// A run that fails or needs another culture must use w.Run, because this helper requires an
    /// empty error stream and exit code 0.
    /// </summary>
    static string Out(Work w, params string[] args)
    {
        var r = w.Run("torvotec", args);
        Assert.Equal("", r.Err);
        Assert.Equal(0, r.Code);
        return r.Text();
    }

    [Fact]
    public void TextSortAscendingAndDescending()
    {
        using var w = new Work();
        // The summary arrives with spaces and '!' swapped, as sortk writes it: "x!b" is read as "x b".
        Sutai(w, "string", "|pear|pear 3", "|apple|apple 1", "|Banana|Banana 2", "|cherry|cherry 4", "|x!b|x b", "|x a|x!a");
        Manager(w);
        // Read keys are "x b" and "x!a", and a space sorts before '!', so "x b" comes first even
        // though its record was written as "x!b".
        Assert.Equal(Lines("\n", "apple 1", "Banana 2", "cherry 4", "pear 3", "x b", "x!a"), Out(w));
        Assert.Equal(Lines("\n", "x!a", "x b", "pear 3", "cherry 4", "Banana 2", "apple 1"), Out(w, "-r"));
        // Temporary files are removed after a run unless -y is given.
        Assert.False(w.Has("binary.tmp") || w.Has("intermediate.tmp"));
    }

    [Fact]
    public void IntegerSortAscendingAndDescending()
    {
        using var w = new Work();
        Sutai(w, "integer", "|10,2|ten two", "|9,30|nine thirty", "|10,1|ten one", "|-5|minus five", "|100|hundred");
        Manager(w, mode: 1);
        Assert.Equal(Lines("\n", "minus five", "nine thirty", "ten one", "ten two", "hundred"), Out(w));
        Assert.Equal(Lines("\n", "hundred", "ten two", "ten one", "nine thirty", "minus five"), Out(w, "-r"));
        // A culture with another minus sign still reads "-5" and "-12".
        Sutai(w, "integer", "|-5|minus five", "|-12|minus twelve");
        Assert.Equal(Lines("\n", "minus twelve", "minus five"), w.Run("torvotec", [], null, "fa_IR.UTF-8").Text());
    }

    [Fact]
    public void DecimalSortAscendingAndDescending()
    {
        using var w = new Work();
        // 2.25 < 2.5 decides before the second value 7 is reached.
        Sutai(w, "double", "|2.5|two and a half", "|-1.25|minus", "|10|ten", "|2.25,7|two and a quarter");
        Manager(w, mode: 2);
        Assert.Equal(Lines("\n", "minus", "two and a quarter", "two and a half", "ten"), Out(w));
        Assert.Equal(Lines("\n", "ten", "two and a half", "two and a quarter", "minus"), Out(w, "-r"));
        // A comma culture still reads the dot as the decimal point.
        Assert.Equal(Lines("\n", "minus", "two and a quarter", "two and a half", "ten"), w.Run("torvotec", [], null, "de_DE.UTF-8").Text());
        Assert.Equal(Lines("\n", "ten", "two and a half", "two and a quarter", "minus"), w.Run("torvotec", ["-r"], null, "de_DE.UTF-8").Text());
    }

    [Fact]
    public void CaseInsensitiveSortLeavesTiesToTheIDs()
    {
        using var w = new Work();
        Sutai(w, "string", "1|apple|apple 1", "4|apple|apple 4", "2|APPLE|APPLE 2");
        Manager(w, addID: "-#");
        // Without -f only the two "apple" keys tie, and IDs 1 and 4 order them. "APPLE" sorts
        // after both. With -f all three tie, so IDs 1, 2, 4 decide.
        Assert.Equal(Lines("\n", "apple 1", "apple 4", "APPLE 2"), Out(w));
        Assert.Equal(Lines("\n", "apple 1", "APPLE 2", "apple 4"), Out(w, "-f"));
        Assert.Equal(Lines("\n", "apple 4", "APPLE 2", "apple 1"), Out(w, "-r", "-f"));
        Assert.Equal(Lines("\n", "APPLE 2", "apple 4", "apple 1"), Out(w, "-r"));
    }

    [Fact]
    public void ReportsTiedIDsOnceInNumericOrderAfterTheLines()
    {
        using var w = new Work();
        // pear 12 ties first and apple 4 later: the report is still in numeric order, not in order met or as text.
        Sutai(w, "string", "5|pear|pear 5", "12|pear|pear 12", "1|apple|apple 1", "4|apple|apple 4", "9|fig|fig 9");
        Manager(w, addID: "-#");
        // Ties fall back to the ID as text, so "12" sorts before "5" here, while -r gives "pear 5"
        // then "pear 12".
        Assert.Equal(Lines("\n", "apple 1", "apple 4", "fig 9", "pear 12", "pear 5"), Out(w));
        Assert.Equal(Lines("\n", "apple 1", "apple 4", "fig 9", "pear 12", "pear 5", "4", "12"), Out(w, "-!"));
        Assert.Equal(Lines("\n", "pear 5", "pear 12", "fig 9", "apple 4", "apple 1", "4", "12"), Out(w, "-r", "-!"));
        // With -o the sorted lines go to the file and the report stays on the console.
        Assert.Equal(Lines("\n", "4", "12"), Out(w, "-!", "-o", "out.txt"));
        Assert.Equal(Lines(NL, "apple 1", "apple 4", "fig 9", "pear 12", "pear 5"), w.Read("out.txt"));

        Sutai(w, "integer", "3|7|seven c", "1|7|seven a", "2|5|five b", "6|7|seven d");
        Manager(w, mode: 1, addID: "-#");
        // Descending, seven d ties with seven a and then with seven c, and 6 is reported once.
        Assert.Equal(Lines("\n", "five b", "seven a", "seven c", "seven d", "1", "6"), Out(w, "-!"));
        Assert.Equal(Lines("\n", "seven d", "seven c", "seven a", "five b", "1", "6"), Out(w, "-r", "-!"));
        Sutai(w, "double", "3|7.5|seven c", "1|7.5|seven a", "2|5|five b", "6|7.5|seven d");
        Manager(w, mode: 2, addID: "-#");
        Assert.Equal(Lines("\n", "five b", "seven a", "seven c", "seven d", "1", "6"), Out(w, "-!"));
        Assert.Equal(Lines("\n", "seven d", "seven c", "seven a", "five b", "1", "6"), Out(w, "-r", "-!"));
    }

    [Fact]
    public void OutputFileAndConsole()
    {
        using var w = new Work();
        Sutai(w, "string", "|ふじ|ふじ 2", "|あめ|あめ 1", "|ゆき|ゆき 3");
        Manager(w);
        Assert.Equal("", Out(w, "-o", "new.txt"));
        Assert.Equal(Work.SJIS.GetBytes(Lines(NL, "あめ 1", "ふじ 2", "ゆき 3")), w.Bytes("new.txt"));
        // -o- wins over the earlier -o, so the lines go to the console and no file is made.
        Assert.Equal(Lines("\n", "あめ 1", "ふじ 2", "ゆき 3"), Out(w, "-o", "other.txt", "-o-"));
        Assert.False(w.Has("other.txt"));
    }

    [Fact]
    public void EucJpAndUtf8Output()
    {
        using var w = new Work();
        Sutai(w, "string", "|ふじ|ふじ 2", "|あめ|あめ 1");
        Manager(w);
        Out(w, "-e", "-o", "euc.txt");
        Assert.Equal(Work.EUC.GetBytes(Lines(NL, "あめ 1", "ふじ 2")), w.Bytes("euc.txt"));
        Out(w, "-8", "-o", "utf8.txt");
        // -8 writes a UTF-8 byte-order mark before the lines.
        Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(Lines(NL, "あめ 1", "ふじ 2"))), w.Bytes("utf8.txt"));
    }

    [Fact]
    public void LineFeedOnlyOutput()
    {
        using var w = new Work();
        Sutai(w, "string", "|ふじ|ふじ 2", "|あめ|あめ 1");
        Manager(w);
        // -L and -LF join the lines with a bare line feed and write no byte-order mark; -L- goes back.
        var lf = Encoding.UTF8.GetBytes(Lines("\n", "あめ 1", "ふじ 2"));
        Out(w, "-8", "-L", "-o", "l.txt");
        Assert.Equal(lf, w.Bytes("l.txt"));
        Out(w, "-8", "-LF", "-o", "lf.txt");
        Assert.Equal(lf, w.Bytes("lf.txt"));
        Out(w, "-L", "-o", "sjis.txt");
        // -L alone changes only the line ends and keeps Shift_JIS.
        Assert.Equal(Work.SJIS.GetBytes(Lines("\n", "あめ 1", "ふじ 2")), w.Bytes("sjis.txt"));
        Out(w, "-8", "-L", "-L-", "-o", "crlf.txt");
        Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(Lines(NL, "あめ 1", "ふじ 2"))), w.Bytes("crlf.txt"));
    }

    [Fact]
    public void AmpersandKeptOrDecoded()
    {
        using var w = new Work();
        Sutai(w, "string", "|b|b & c", "|a|a <x> y");
        Manager(w);
        // By default only "&amp;" is turned back into "&", so "&lt;" and "&gt;" stay as written.
        Assert.Equal(Lines("\n", "a &lt;x&gt; y", "b & c"), Out(w));
        Assert.Equal(Lines("\n", "a &lt;x&gt; y", "b &amp; c"), Out(w, "-A-"));
    }

    [Fact]
    public void AngleBracketsDecoded()
    {
        using var w = new Work();
        Sutai(w, "string", "|b|b & c", "|a|a <x> y<");
        Manager(w);
        Assert.Equal(Lines("\n", "a <x> y<", "b & c"), Out(w, "-B"));
        // A later -A- and -B- turn both decodings off again, even after -B.
        Assert.Equal(Lines("\n", "a &lt;x&gt; y&lt;", "b &amp; c"), Out(w, "-B", "-A-", "-B-"));
    }

    [Fact]
    public void CharacterReferencesDecoded()
    {
        using var w = new Work();
        // OuterXml writes a form feed as &#xC; and unit separator 1F as &#x1F;.
        var xml = Sutai(w, "string", "|b|b\fc", "|a|a\u001Fd <e>");
        Assert.Contains("b&#xC;c", xml);
        Manager(w);
        Assert.Equal(Lines("\n", "a&#x1F;d &lt;e&gt;", "b&#xC;c"), Out(w));
        // -N decodes "&#x1F;" as well as "&#xC;", and -y keeps the temporary files checked next.
        Assert.Equal(Lines("\n", "a\u001Fd &lt;e&gt;", "b\fc"), Out(w, "-N", "-y"));
        Assert.DoesNotContain('\0', w.Read("binary.tmp", Encoding.UTF8));
        Assert.Equal(Lines("\n", "a\u001Fd <e>", "b\fc"), Out(w, "-N", "-B"));
        // Without -y the temporary files from the earlier run are removed.
        Assert.False(w.Has("intermediate-2.tmp") || w.Has("intermediate-3.tmp"));
    }

    [Fact]
    public void StrictTagCheck()
    {
        using var w = new Work();
        // <unique_id> and <sutai_xml> are as long as </torvotec> but must pass the check.
        var xml = Sutai(w, "string", "2|b|b 2", "1|a|a 1");
        Manager(w, addID: "-#");
        Assert.Equal(Lines("\n", "a 1", "b 2"), Out(w, "-S"));

        // The replace hits both "<torvotec>" and "</torvotec>", so no closing tag remains. The
        // file is also written without a byte-order mark.
        w.Write("sutai.xml", Encoding.UTF8.GetBytes(xml.Replace("torvotec>", "torvotek>")));
        var r = w.Run("torvotec", "-S");
        Assert.Equal("perfect = false error: XML_TAG = </torvotec>" + NL, r.Err);
        Assert.Equal("", r.Text());
        Assert.StartsWith("System.Exception: System.Exception: perfect = false error: XML_TAG = </torvotec>", w.Read("error.txt"));
    }

    [Fact]
    public void TicksFollowTheLines()
    {
        using var w = new Work();
        Sutai(w, "string", "|b|b 2", "|a|a 1");
        Manager(w);
        Assert.Matches(new Regex("^a 1\nb 2\n[0-9]+ ticks\n$"), Out(w, "-T"));
        // --tick acts like -T. With -o only the tick count reaches the console.
        Assert.Matches(new Regex("^[0-9]+ ticks\n$"), Out(w, "--tick", "-o", "t.txt"));
        Assert.Equal(Lines("\n", "a 1", "b 2"), Out(w, "-T", "-T-"));
    }

    [Fact]
    public void KeepsTemporaryFilesWithOneRecordALine()
    {
        using var w = new Work();
        var xml = Sutai(w, "string", "|b|b 2", "|a|a 1");
        Manager(w);
        Assert.Equal(Lines("\n", "a 1", "b 2"), Out(w, "-y", "-B", "-N"));
        var split = "\uFEFF" + xml.Replace("</torvotec>", "\n</torvotec>") + "\n";
        Assert.Equal(split, w.Read("intermediate.tmp", Encoding.UTF8));
        Assert.Equal(split, w.Read("binary.tmp", Encoding.UTF8));
        Assert.True(w.Has("intermediate-2.tmp") && w.Has("intermediate-3.tmp"));
    }

    [Fact]
    public void SettingsFileAndCommandLine()
    {
        using var w = new Work();
        Sutai(w, "string", "|b|b 2", "|a|a 1", "|c|c 3");
        Manager(w, descending: "-r");
        Assert.Equal(Lines("\n", "c 3", "b 2", "a 1"), Out(w));
        Assert.Equal(Lines("\n", "a 1", "b 2", "c 3"), Out(w, "-r-"));
        // A name that is no option replaces sutai.xml as the source.
        w.Write("other.xml", w.Bytes("sutai.xml"));
        // A one-byte sutai.xml could not yield these lines, so a passing run shows that other.xml
        // was read.
        w.Write("sutai.xml", new byte[] { 0 });
        Assert.Equal(Lines("\n", "c 3", "b 2", "a 1"), Out(w, "other.xml"));
        var r = w.Run("torvotec", "missing.xml");
        // A missing source prints to the error stream, exits with 1 and writes no lines.
        Assert.Equal("OpenRead() error: missing.xml" + NL, r.Err);
        Assert.Equal(1, r.Code);
        Assert.Equal("", r.Text());
        // A value with no label after it is read whole: line count 3, no IDs.
        w.Write("manager.txt", "3\n0\n");
        Assert.Equal(Lines("\n", "a 1", "b 2", "c 3"), Out(w, "other.xml"));
    }

    [Fact]
    public void EveryByteOfTheSourceIsKept()
    {
        using var w = new Work();
        Manager(w);
        // A record beyond the first 512 KiB, a raw BEL byte, and a source that ends with its last </torvotec>.
        var x = new string('x', 600000);
        var xml = Sutai(w, "string", "|b|b " + x, "|a|a\a 1");
        // OuterXml wrote BEL as "&#x7;". This puts the raw byte back and cuts the closing tags, so
        // the file ends right after the last </torvotec>.
        w.Write("sutai.xml", Encoding.UTF8.GetBytes(xml.Replace("&#x7;", "\a").Replace("</summary_details></sutai_xml>", "")));
        Assert.Equal(Lines("\n", "a\a 1", "b " + x), Out(w, "-y"));
        Assert.EndsWith("a\a 1\n</torvotec>\n", w.Read("intermediate.tmp", Encoding.UTF8), StringComparison.Ordinal);
    }

    const string Usage =
        "Torvotec Version 1.01\r\n\r\n" +
        "torvotec                     # Read sutai.xml and arrange lines. \r\n" +
        "torvotec -A-                 # Do not replace \"&amp;\" with &. \r\n" +
        "torvotec -B                  # Replace \"&gt;\" with >. \r\n" +
        "torvotec -f                  # EIGHT equals eight. \r\n" +
        "torvotec -o new              # Read sutai.xml to produce a new file. \r\n" +
        "torvotec -o-                 # Display lines without producing a new file. \r\n" +
        "torvotec -8 -o new           # UTF-8 \r\n" +
        "torvotec -e -o new           # EUC-JP \r\n" +
        "torvotec -L -o new           # 0Dh is removed from every line. \r\n" +
        "torvotec -N                  # Replace \"&#xC;\" with a form-feed character. \r\n" +
        "torvotec -r                  # Arrange lines in descending order. \r\n" +
        "torvotec -S                  # Strictly check </torvotec>. \r\n" +
        "torvotec -T                  # Count ticks. \r\n" +
        "torvotec -V                  # version \r\n" +
        "torvotec --help              # Display comments. \r\n" +
        "torvotec -s --help > file    # Produce a help file. ";

    [Fact]
    public void VersionAndHelp()
    {
        using var w = new Work();
        Manager(w);
        var r = w.Run("torvotec", "-V");
        // -V writes the version to the error stream and exits with 1.
        Assert.Equal((1, "", "Torvotec Version 1.01\r\n\r\ntorvotec --help\r\n" + NL), (r.Code, r.Text(), r.Err));
        r = w.Run("torvotec", "-VC", "-r");
        Assert.Equal((1, "", Usage + NL), (r.Code, r.Text(), r.Err));
        r = w.Run("torvotec", "--help");
        Assert.Equal((1, "", Usage + NL), (r.Code, r.Text(), r.Err));
        // -s sends the usage text to standard output instead.
        r = w.Run("torvotec", "-s", "--help");
        Assert.Equal((1, Usage + NL, ""), (r.Code, r.Text(), r.Err));
        // sutai.xml was never written, so these runs read no source.
        Assert.False(w.Has("sutai.xml") || w.Has("intermediate.tmp"));
    }
}
