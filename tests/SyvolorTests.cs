namespace Tests;

/// <summary>syvolor: the first bytes of a file as a hex table on standard output.</summary>
public class SyvolorTests
{
    // 34 bytes; the third line feed is byte 29.
    const string T = "0123456789\r\nabcdefghij\r\nABC\r\nlast\r\n";
    const string Row1 = "30 31 32 33 34 35 36 37 38 39 0D 0A 61 62 63 64 65 66 67 68 \n";

    static Work WithT()
    {
        var w = new Work();
        w.Write("t.txt", T);
        return w;
    }

    static void Same(Result r, string output)
    {
        Assert.Equal("", r.Err);
        Assert.Equal(output, r.Text());
        Assert.Equal(0, r.Code);
    }

    [Fact]
    public void Defaults_20_values_a_row_stop_after_3_line_feeds_and_640_bytes()
    {
        using var w = WithT();
        Same(w.Run("syvolor", "t.txt"), Row1 + "69 6A 0D 0A 41 42 43 0D 0A \n");

        w.Write("b.bin", Enumerable.Repeat((byte)0x41, 700).ToArray());
        var row = string.Concat(Enumerable.Repeat("41 ", 20)) + "\n";
        Same(w.Run("syvolor", "b.bin"), string.Concat(Enumerable.Repeat(row, 32)));
    }

    [Fact]
    public void B_sets_the_bytes_read()
    {
        using var w = WithT();
        Same(w.Run("syvolor", "-b5", "t.txt"), "30 31 32 33 34 \n");
        Same(w.Run("syvolor", "-b25", "t.txt"), Row1 + "69 6A 0D 0A 41 \n");
    }

    [Fact]
    public void C_sets_the_values_per_row()
    {
        using var w = WithT();
        Same(w.Run("syvolor", "-c8", "t.txt"),
            "30 31 32 33 34 35 36 37 \n38 39 0D 0A 61 62 63 64 \n65 66 67 68 69 6A 0D 0A \n41 42 43 0D 0A \n");
    }

    [Fact]
    public void M_sets_the_line_feed_limit()
    {
        using var w = WithT();
        Same(w.Run("syvolor", "-m1", "t.txt"), "30 31 32 33 34 35 36 37 38 39 0D 0A \n");
        Same(w.Run("syvolor", "-m4", "t.txt"), Row1 + "69 6A 0D 0A 41 42 43 0D 0A 6C 61 73 74 0D 0A \n");
    }

    [Fact]
    public void R_sets_the_row_limit()
    {
        using var w = WithT();
        Same(w.Run("syvolor", "-m9", "-r1", "t.txt"), Row1);
        Same(w.Run("syvolor", "-c5", "-r2", "t.txt"), "30 31 32 33 34 \n35 36 37 38 39 \n");
    }

    [Theory]
    [InlineData("-s,", ",")]
    [InlineData(@"-s\t", "\t")]
    [InlineData(@"-s\s", " ")]
    [InlineData(@"-s\l", "|")]
    [InlineData(@"-s\x2C", ",")]
    [InlineData(@"-s\v", ">")]
    [InlineData(@"-s\A", "<")]
    [InlineData(@"-s\q", ",")]
    [InlineData("-s", ",")]
    [InlineData(@"-s\", "\\")]
    [InlineData(@"-s\x9", ",")]
    public void S_sets_the_separator_also_in_escaped_forms(string s, string c)
    {
        using var w = WithT();
        Same(w.Run("syvolor", "-b3", s, "t.txt"), $"30{c}31{c}32{c}\n");
    }

    [Fact]
    public void Settings_file_is_read_as_shift_jis_and_switches_override_it()
    {
        using var w = new Work();
        w.Write("データ.txt", T);
        // name, bytes, line-feed limit, separator, values per row, row limit; comments after tab or '|'
        w.Write("set_syvolor.txt", "データ.txt\t# file\r\n12|bytes\r\n9\r\n2C\r\n4\r\n2\r\n");
        Same(w.Run("syvolor"), "30,31,32,33,\n34,35,36,37,\n");
        Same(w.Run("syvolor", "-c5", "-r3", @"-s\s"), "30 31 32 33 34 \n35 36 37 38 39 \n0D 0A \n");

        // "x09" form of the separator; lines left out keep the defaults; a named file wins
        w.Write("set_syvolor.txt", "データ.txt\r\n640\r\n1\r\nx09\r\n");
        Same(w.Run("syvolor"), "30\t31\t32\t33\t34\t35\t36\t37\t38\t39\t0D\t0A\t\n");
        w.Write("b.txt", "xy");
        Same(w.Run("syvolor", "b.txt"), "78\t79\t\n");

        // empty and comment-only lines keep the defaults
        w.Write("set_syvolor.txt", "データ.txt\r\n\r\n'bytes\r\n\r\n4\r\n");
        Same(w.Run("syvolor"), "30 31 32 33 \n34 35 36 37 \n38 39 0D 0A \n61 62 63 64 \n65 66 67 68 \n69 6A 0D 0A \n41 42 43 0D \n0A \n");
        Assert.False(w.Has("error.txt"));
    }

    [Fact]
    public void Unreadable_input_file_gives_a_message_and_exit_1()
    {
        using var w = new Work();
        var r = w.Run("syvolor", "nosuch.txt");
        Assert.Equal((1, "", "OpenRead() error: nosuch.txt\n"), (r.Code, r.Text(), r.Err));
        Assert.Contains("nosuch.txt", w.Read("error.txt"));

        // without a name the default Syvolor.exe is tried
        r = w.Run("syvolor");
        Assert.Equal((1, "", "OpenRead() error: Syvolor.exe\n"), (r.Code, r.Text(), r.Err));

        // an empty name from the settings file
        w.Write("set_syvolor.txt", "\r\n640\r\n");
        r = w.Run("syvolor");
        Assert.Equal((1, "fileName.Length == 0 error\n", ""), (r.Code, r.Text(), r.Err));
    }

    [Fact]
    public void Switch_without_a_number_keeps_its_default_and_other_text_is_a_file_name()
    {
        using var w = WithT();
        Same(w.Run("syvolor", "-b", "-c", "-m", "-r", "t.txt"), Row1 + "69 6A 0D 0A 41 42 43 0D 0A \n");
        var r = w.Run("syvolor", "t.txt", "-bx");
        Assert.Equal((1, "", "OpenRead() error: -bx\n"), (r.Code, r.Text(), r.Err));
    }

    const string Usage =
        "syvolor -b2048 text      \n" +
        "syvolor -c20 text        \n" +
        "syvolor -m3 text         \n" +
        "syvolor -m3 -s\\x2C text  \n" +
        "syvolor -m45 -r20 text   \n" +
        "syvolor exe              \n" +
        "syvolor -V               \n" +
        "syvolor -VC              \n";

    const string Comments =
        "syvolor -b2048 text      # Read 2048 bytes. \n" +
        "syvolor -c20 text        # Produce a table that has 20 fields or less. \n" +
        "syvolor -m3 text         # 3 lines can be represented in hexadecimal as 20 0D 0A..\n" +
        "syvolor -m3 -s\\x2C text  # CSV \n" +
        "syvolor -m45 -r20 text   # Produce a table that has 20 rows or less. \n" +
        "syvolor exe              # EXE can be represented in hexadecimal as 4D 5A... \n" +
        "syvolor -V               # version \n" +
        "syvolor -VC              # version with comments \n";

    [Fact]
    public void V_and_VC_print_version_and_usage_on_stderr_and_exit_1()
    {
        using var w = WithT();
        var r = w.Run("syvolor", "-V", "t.txt");
        Assert.Equal((1, "", "Syvolor C# Version 1.03\n\n" + Usage), (r.Code, r.Text(), r.Err));
        r = w.Run("syvolor", "-c3", "-VC", "nosuch.txt");
        Assert.Equal((1, "", "Syvolor C# Version 1.03\n\n" + Comments), (r.Code, r.Text(), r.Err));
    }
}
