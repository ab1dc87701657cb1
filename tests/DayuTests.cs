/*
 * Runs dayu in a Work folder that holds a copy of the identity table and a Shift_JIS input, then
 * checks the exit code, the printed edits, the converted bytes and the table left behind. A
 * successful conversion exits with the number of lines read, an unended last line included, so
 * Text gives 3. Key and Edits decode the 4-byte records of the table. The tests cover the default
 * and switched edits, standard input, line ends, control characters, binary.tmp, table lookup and
 * the settings in twenty.txt.
 */
using System.Text;

namespace Tests;

/// <summary>
/// dayu: converts code page 932 text through the table MS932~Shift_JIS.bin (the shipped identity
/// table, copied into the working folder) and edits that table (by default ⑳ 8753 → 廿 93F9).
/// </summary>
public class DayuTests
{
    const string Table = "MS932~Shift_JIS.bin";
    const string Installed = @"C:\sortkCS\MS932~Shift_JIS.bin";
    /// <summary>
    /// Two LFs plus the unended end make three lines; ⑳ is 8753, the code that the default edit
    /// changes.
    /// </summary>
    const string Text = "ABC ｱｲｳ 漢字\r\n① ⑳ ﾅ\r\nend";
    /// <summary>
    /// Read once; each Setup writes its own copy, so a table edited by one test never reaches
    /// another.
    /// </summary>
    static readonly byte[] Shipped = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, Table));

    static Work Setup(string table = Table)
    {
        var w = new Work();
        w.Write(table, Shipped);
        w.Write("in.txt", Text);
        return w;
    }

    static byte[] S(string s) => Work.SJIS.GetBytes(s);

    static byte[] Join(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

    /// <summary>
    /// A record is a 2-byte key followed by a 2-byte value; the first 158 records keep a one-byte
    /// key in their first byte, the rest a big-endian two-byte key, so bytes 87h 53h give 8753.
    /// </summary>
    static int Key(byte[] t, int r) => r < 158 ? t[4 * r] : t[4 * r] << 8 | t[4 * r + 1];

    /// <summary>The records whose value differs from the shipped table, as "KEY>VALUE" in file order.</summary>
    static string Edits(byte[] t) => string.Join(" ", Enumerable.Range(0, Shipped.Length / 4)
        .Where(r => t[4 * r + 2] != Shipped[4 * r + 2] || t[4 * r + 3] != Shipped[4 * r + 3])
        .Select(r => $"{Key(t, r):X4}>{t[4 * r + 2]:X2}{t[4 * r + 3]:X2}"));

    [Fact]
    public void ShippedTableIsTheIdentityTableOfCodePage932()
    {
        // 7882 records of 4 bytes each; 158 is 95 one-byte keys 20h..7Eh plus 63 half-width kana
        // A1h..DFh.
        Assert.Equal(7882 * 4, Shipped.Length);
        var keys = Enumerable.Range(0, 7882).Select(r => Key(Shipped, r)).ToArray();
        Assert.Equal(Enumerable.Range(0x20, 0x5F).Concat(Enumerable.Range(0xA1, 0x3F)), keys.Take(158));
        // Keys ascend, and none has a lead byte F0h..F9h, so codes of the user area have no record
        // and are written unchanged.
        Assert.Equal(keys.Order(), keys);
        Assert.DoesNotContain(keys, k => k >> 8 is >= 0xF0 and <= 0xF9);
        for (int r = 0; r < 7882; r++)
        {
            var b = Shipped.AsSpan(4 * r, 4).ToArray();
            // Value equals key; a one-byte record stores 00h as its second key byte and its second
            // value byte, and the converter writes such a value as one byte.
            if (r < 158) Assert.Equal(new byte[] { b[0], 0, b[0], 0 }, b);
            else Assert.Equal(new[] { b[0], b[1], b[0], b[1] }, b);
        }
    }

    [Fact]
    public void NamedFileGoesToDayuTxtAfterTheDefaultEditOfTheTable()
    {
        using var w = Setup();
        var r = w.Run("dayu", "in.txt");
        // 3 is the line count of Text; the edit is made before converting, so ⑳ already comes out
        // as 廿.
        Assert.Equal(3, r.Code);
        Assert.Equal("8753 ⇒ 93F9\n", r.Text());
        Assert.Equal(S("ABC ｱｲｳ 漢字\r\n① 廿 ﾅ\r\nend"), w.Bytes("Dayu.txt"));
        Assert.Equal("8753>93F9", Edits(w.Bytes(Table)));
        Assert.False(w.Has("binary.tmp"));
    }

    [Fact]
    public void NoEditWritesTheInputUnchangedToTheNamedOutput()
    {
        using var w = Setup();
        // -e- skips the edit, so the table stays the shipped identity and the bytes pass unchanged
        // into the second name.
        var r = w.Run("dayu", "-e-", "in.txt", "out.txt");
        Assert.Equal(3, r.Code);
        Assert.Equal("", r.Text());
        Assert.Equal(S(Text), w.Bytes("out.txt"));
        Assert.False(w.Has("Dayu.txt"));
        Assert.Equal(Shipped, w.Bytes(Table));
    }

    [Fact]
    public void StandardInputGoesToStandardOutputWithCrLfLines()
    {
        using var w = Setup();
        // Standard input always gets CR LF ends, so the lone LF after ⑳ becomes CR LF.
        var r = w.Run("dayu", new[] { "-e-" }, S("ｱ⑳\nB\r\n"));
        Assert.Equal(2, r.Code);
        Assert.Equal(S("ｱ⑳\r\nB\r\n"), r.Out);
        r = w.Run("dayu", new string[0], S("ｱ⑳\nB"));
        Assert.Equal(2, r.Code);
        // Without -e- the edit message and the converted text share standard output, the message
        // in UTF-8 and the text in Shift_JIS; the unended B stays unended.
        Assert.Equal(Join(Encoding.UTF8.GetBytes("8753 ⇒ 93F9\n"), S("ｱ廿\r\nB")), r.Out);
    }

    [Fact]
    public void MarkAndSubstituteSwitchesEditOneRecord()
    {
        using (var w = Setup())
        {
            // -m names the character whose record changes and -s gives its new value, here ① 8740
            // becoming full-width １ 8250.
            var r = w.Run("dayu", "-m①", "-s１", "in.txt");
            Assert.Equal("8740 ⇒ 8250\n", r.Text());
            Assert.Equal(S("ABC ｱｲｳ 漢字\r\n１ ⑳ ﾅ\r\nend"), w.Bytes("Dayu.txt"));
            Assert.Equal("8740>8250", Edits(w.Bytes(Table)));
        }
        using (var w = Setup())
        {
            // -k and -a do the same for one-byte kana; N is stored as 4Eh 00h, which Edits shows
            // as 4E00 and the message as 004E.
            var r = w.Run("dayu", "-kﾅ", "-aN", "in.txt");
            Assert.Equal("00C5 ⇒ 004E\n", r.Text());
            Assert.Equal(S("ABC ｱｲｳ 漢字\r\n① ⑳ N\r\nend"), w.Bytes("Dayu.txt"));
            Assert.Equal("00C5>4E00", Edits(w.Bytes(Table)));
        }
    }

    [Fact]
    public void ListFileEditsManyRecords()
    {
        using var w = Setup();
        // The list is read with Encoding.Default, which is UTF-8 on .NET.
        w.Write("bars.txt", "①１\n⑳廿\nﾅN\n", Encoding.UTF8);
        // Each list line holds a mark and its substitute; Edits reports the three changes in table
        // order, not in list order.
        var r = w.Run("dayu", "-f", "bars.txt", "in.txt");
        Assert.Equal(3, r.Code);
        Assert.Equal(S("ABC ｱｲｳ 漢字\r\n１ 廿 N\r\nend"), w.Bytes("Dayu.txt"));
        Assert.Equal("00C5>4E00 8740>8250 8753>93F9", Edits(w.Bytes(Table)));
    }

    [Fact]
    public void NoReadingEditsTheTableOnly()
    {
        using var w = Setup();
        // -r- edits the table and converts nothing: no Dayu.txt appears and the exit code is 0.
        var r = w.Run("dayu", new[] { "-m①", "-s１", "-r-" }, S("①"));
        Assert.Equal(0, r.Code);
        Assert.Equal("8740 ⇒ 8250\n", r.Text());
        Assert.Equal("8740>8250", Edits(w.Bytes(Table)));
        Assert.False(w.Has("Dayu.txt"));
    }

    [Fact]
    public void BinaryTmpIsRenamedRemovedOrKept()
    {
        using var w = Setup();
        Assert.Equal(3, w.Run("dayu", "-b", "-e-", "in.txt").Code);
        Assert.Equal(S(Text), w.Bytes("Dayu.txt"));
        Assert.False(w.Has("binary.tmp"));
        // An output in a missing folder gives 1, while in.txt still holds 3 lines.
        Assert.Equal(1, w.Run("dayu", "-b", "-e-", "in.txt", "no/out.txt").Code);
        w.Write("in.txt", "ｱ⑳\n");
        // in.txt now holds one line, so this 1 is the line count; -y leaves binary.tmp with the
        // same bytes as Dayu.txt.
        Assert.Equal(1, w.Run("dayu", "-b", "-y", "-e-", "in.txt").Code);
        Assert.Equal(S("ｱ⑳\r\n"), w.Bytes("Dayu.txt"));
        Assert.Equal(S("ｱ⑳\r\n"), w.Bytes("binary.tmp"));
        // Input and output may be the same file: in.txt is replaced by its own converted text,
        // with the default edit applied.
        Assert.Equal(1, w.Run("dayu", "-b", "in.txt", "in.txt").Code);
        Assert.Equal(S("ｱ廿\r\n"), w.Bytes("in.txt"));
        Assert.False(w.Has("binary.tmp"));
    }

    [Theory]
    [InlineData("\n", "-L")]
    [InlineData("\n", "-LF")]
    [InlineData("\r\n", "-LF", "-CRLF")]
    [InlineData("\n", "-CRLF", "-L")]
    public void LineEndSwitches(string end, params string[] switches)
    {
        using var w = Setup();
        w.Write("in.txt", "ｱ\r\n⑳\nend");
        // The input ends its lines with CR LF, LF and nothing; a CR before LF is dropped, so both
        // ends come out alike, and of -LF and -CRLF the later switch wins.
        Assert.Equal(3, w.Run("dayu", switches.Append("-e-").Append("in.txt").ToArray()).Code);
        Assert.Equal(S($"ｱ{end}⑳{end}end"), w.Bytes("Dayu.txt"));
    }

    [Fact]
    public void SkippingDropsControlCharactersButLineFeeds()
    {
        using var w = Setup();
        w.Write("in.txt", "a\tb\u0001c\r\n⑳\u007F\nend\r");
        Assert.Equal(3, w.Run("dayu", "-e-", "in.txt", "kept.txt").Code);
        // Without -i the tab, 01h, DEL and the final lone CR are kept, and every LF becomes CR LF.
        Assert.Equal(S("a\tb\u0001c\r\n⑳\u007F\r\nend\r"), w.Bytes("kept.txt"));
        // -i drops them all, the final CR too, since no LF follows it; the count stays 3.
        Assert.Equal(3, w.Run("dayu", "-i", "-e-", "in.txt").Code);
        Assert.Equal(S("abc\r\n⑳\r\nend"), w.Bytes("Dayu.txt"));
        Assert.Equal(3, w.Run("dayu", "-i", "-L", "-e-", "in.txt").Code);
        Assert.Equal(S("abc\n⑳\nend"), w.Bytes("Dayu.txt"));
        var r = w.Run("dayu", new[] { "-i", "-e-" }, w.Bytes("in.txt"));
        Assert.Equal(S("abc\r\n⑳\r\nend"), r.Out);
    }

    [Fact]
    public void IdenticalTimeRewritesTheInputBeforeConverting()
    {
        using var w = Setup();
        File.SetLastWriteTimeUtc(w.PathOf("in.txt"), new DateTime(2000, 1, 1));
        // The five seconds allow for coarse file timestamps; the rewrite must keep the bytes and
        // give a newer write time.
        var start = DateTime.UtcNow.AddSeconds(-5);
        Assert.Equal(3, w.Run("dayu", "-t", "in.txt", "out.txt").Code);
        Assert.Equal(S(Text), w.Bytes("in.txt"));
        Assert.True(File.GetLastWriteTimeUtc(w.PathOf("in.txt")) > start);
        Assert.Equal(S("ABC ｱｲｳ 漢字\r\n① 廿 ﾅ\r\nend"), w.Bytes("out.txt"));
        Assert.False(w.Has("binary.tmp"));
    }

    [Fact]
    public void NoSearchingTriesOnlyTheInstalledTable()
    {
        using (var w = Setup())
        {
            // -d looks only at the installed path, so the table copied into the folder is not
            // found and nothing is written.
            var r = w.Run("dayu", "-d", "-e-", "in.txt");
            Assert.Equal(1, r.Code);
            Assert.Equal("openClose[0]() error: MS932~Shift_JIS.bin\n", r.Err);
            Assert.False(w.Has("Dayu.txt"));
        }
        using (var w = Setup(Installed))
        {
            var r = w.Run("dayu", "-d", "-w", "-e-", "in.txt");
            Assert.Equal(3, r.Code);
            Assert.Equal(Installed + " is primarily accessible to Dayu.\n", r.Text());
            Assert.Equal(S(Text), w.Bytes("Dayu.txt"));
            // The edit reads the installed table too and writes the table named in the settings.
            r = w.Run("dayu", "-d", "in.txt");
            Assert.Equal(3, r.Code);
            Assert.Equal("8753 ⇒ 93F9\n", r.Text());
            Assert.Equal("8753>93F9", Edits(w.Bytes(Table)));
        }
    }

    [Fact]
    public void QuietTakesTheTableNamedInTwentyTxtAndWhichTableShowsIt()
    {
        using var w = Setup();
        var other = (byte[])Shipped.Clone();
        // Record 33 holds 'A' (41h - 20h); setting its first value byte to 'B' makes A convert to
        // B.
        other[4 * ('A' - 0x20) + 2] = (byte)'B';
        w.Write("other.bin", other);
        w.Write("twenty.txt", "other.bin\r\n");
        var r = w.Run("dayu", "-w", "-e-", "in.txt");
        Assert.Equal("MS932~Shift_JIS.bin is primarily accessible to Dayu.\n", r.Text());
        Assert.Equal(S(Text), w.Bytes("Dayu.txt"));
        r = w.Run("dayu", "-q", "-w", "-e-", "in.txt");
        Assert.Equal("other.bin is primarily accessible to Dayu.\n", r.Text());
        Assert.Equal(S("BBC ｱｲｳ 漢字\r\n① ⑳ ﾅ\r\nend"), w.Bytes("Dayu.txt"));
        // The default edit goes into the table named in twenty.txt, and the shipped copy stays
        // unchanged.
        r = w.Run("dayu", "-q", "in.txt");
        Assert.Equal(S("BBC ｱｲｳ 漢字\r\n① 廿 ﾅ\r\nend"), w.Bytes("Dayu.txt"));
        Assert.Equal("0041>4200 8753>93F9", Edits(w.Bytes("other.bin")));
        Assert.Equal(Shipped, w.Bytes(Table));
        w.Write("twenty.txt", "gone.bin\r\n");
        r = w.Run("dayu", "-q", "-e-", "in.txt");
        Assert.Equal(1, r.Code);
        // With the named table missing, the message still names the default table.
        Assert.Equal("openClose[4]() error: MS932~Shift_JIS.bin\n", r.Err);
    }

    [Fact]
    public void TableIsSearchedInEachDirectoryOfPath()
    {
        // Path (not PATH) is split on ';' and each field joined to the table name by '\'.
        using var w = Setup(@"tables\" + Table);
        // nowhere holds nothing and tables holds the copy, so the search must go on to the second
        // field.
        Environment.SetEnvironmentVariable("Path", "nowhere;tables");
        try
        {
            var r = w.Run("dayu", "-w", "-e-", "in.txt");
            Assert.Equal(@"tables\MS932~Shift_JIS.bin is primarily accessible to Dayu." + "\n", r.Text());
            Assert.Equal(S(Text), w.Bytes("Dayu.txt"));
            Environment.SetEnvironmentVariable("Path", "nowhere");
            Assert.Equal(1, w.Run("dayu", "-e-", "in.txt").Code);
        }
        finally
        {
            Environment.SetEnvironmentVariable("Path", null);
        }
    }

    [Fact]
    public void SettingsComeFromTwentyTxtAndSwitchesOverrideThem()
    {
        using var w = Setup();
        // Among other lines, these give the table, the input, the output, the mark, the substitute
        // and the line end; text after a tab or | on a line is not part of the value.
        w.Write("twenty.txt", "MS932~Shift_JIS.bin\t' table\r\nin.txt\r\nout.txt|output\r\n①\r\n１\r\n\r\n0\r\n-LF\r\n");
        var r = w.Run("dayu");
        Assert.Equal(3, r.Code);
        Assert.Equal("8740 ⇒ 8250\n", r.Text());
        Assert.Equal(S("ABC ｱｲｳ 漢字\n１ ⑳ ﾅ\nend"), w.Bytes("out.txt"));
        Assert.Equal("8740>8250", Edits(w.Bytes(Table)));
        Assert.False(w.Has("Dayu.txt"));
        // The first run's edit stays in the table, so ① comes out as １ even with -e-, and -CRLF
        // overrides the -LF setting.
        r = w.Run("dayu", "-CRLF", "-e-", "in.txt", "crlf.txt");
        Assert.Equal("", r.Text());
        Assert.Equal(S("ABC ｱｲｳ 漢字\r\n１ ⑳ ﾅ\r\nend"), w.Bytes("crlf.txt"));
    }

    [Fact]
    public void ConversionFollowsTheTableAndPassesOtherCodes()
    {
        using var w = Setup();
        Assert.Equal(0, w.Run("dayu", "-m①", "-sN", "-r-").Code);
        // ① now has the one-byte value N; the user area F040 and a last lone lead byte pass as read.
        w.Write("in.txt", Join(S("①ｱ"), new byte[] { 0xF0, 0x40, 0x0A, 0x81 }));
        // Two lines: one LF plus an unended last byte 81h, a lead byte with no second byte, which
        // is written as read.
        Assert.Equal(2, w.Run("dayu", "-e-", "in.txt").Code);
        Assert.Equal(Join(S("Nｱ"), new byte[] { 0xF0, 0x40, 0x0D, 0x0A, 0x81 }), w.Bytes("Dayu.txt"));
    }

    [Fact]
    public void MissingTableOrInputEndsWithOne()
    {
        using var w = new Work();
        w.Write("in.txt", Text);
        var r = w.Run("dayu", "in.txt");
        Assert.Equal(1, r.Code);
        // Without any table the default edit fails as well, so two messages appear; with -e- only
        // the table message remains and nothing is written to standard output.
        Assert.Equal("openClose[4]() error: MS932~Shift_JIS.bin\neditRecord() error: sjis.setting(s)\n", r.Err);
        r = w.Run("dayu", new[] { "-e-" }, S(Text));
        Assert.Equal(1, r.Code);
        Assert.Equal("openClose[4]() error: MS932~Shift_JIS.bin\n", r.Err);
        Assert.Empty(r.Out);
        w.Write(Table, Shipped);
        r = w.Run("dayu", "-e-", "none.txt");
        Assert.Equal(1, r.Code);
        // A missing input puts the exception message on standard error.
        Assert.Equal($"Could not find file '{w.PathOf("none.txt")}'.\n", r.Err);
        Assert.False(w.Has("Dayu.txt"));
    }

    [Fact]
    public void VersionAndUsage()
    {
        using var w = new Work();
        var r = w.Run("dayu", "-V", "in.txt");
        Assert.Equal(1, r.Code);
        var lines = r.Err.Split('\n');
        Assert.Equal(new[] { "Dayu C# Version 1.02", "", "dayu MS932              " }, lines.Take(3));
        Assert.Equal(new[] { "dayu -VC                ", "" }, lines.TakeLast(2));
        // 22 pieces: the version line, a blank line and the usage lines, plus the empty piece
        // after the last newline.
        Assert.Equal(22, lines.Length);
        r = w.Run("dayu", "-VC");
        Assert.Equal(1, r.Code);
        lines = r.Err.Split('\n');
        Assert.Equal("dayu -b -y MS932        # Do not remove binary.tmp ", lines[7]);
        Assert.Equal("dayu -VC                # version with comments ", lines[20]);
        Assert.False(w.Has("Dayu.txt"));
    }
}
