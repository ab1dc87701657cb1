namespace Torvotec {
  using System;
  using System.IO;
  using System.Text;

  // Definition of AcquireFromText class.
  // Load parameters of 'torvotec.txt'.
  // This class includes following original classes.
  /**
   * punctuation(string s, int q);            Convert intoISO-8859-1.
   * hexadecimal_to_integer(string s);        Convert character string into integer.
   * sequence_to_integer(string s);           Convert character string into integer.
   * removeComments(string p);                Remove comments on line.
   * AcquireFromText(...)                     Constructor.
   * acquiring();                             Load parameters of 'torvotec.txt'.
   * newName();                               Get the name of a new file.
   * XML();                                   Get the name of XML file.
   * encodingMethod();                        Get the encoding method.
   * jointType();                             Get the joint type.
   * lineCount();                             Get the count of lines.
   * management();                            Get the value of management.
   * jointValue();                            Get the value of joint.
   * addID();                                 Judge add_ID == true.
   * lessThanGreaterThan();                   Judge '<>' output == true.
   * carriageReturn();                        Judge carriage_return == true.
   * caseSensitive();                         Judge case_sensitive == true.
   * descendingOrder();                       Judge descending == true.
   * bytesNibbles();                          Judge insert_both_bytes_and_nibbles == true.
   * notSilent();                             Judge loud == true.
   * reportID();                              Judge report_ID == true.
   * strictFunction();                        Judge strictly_check == true.
   * substituteForAmpersand();                Judge replace_ampersand == true.
   */
  /// <summary>
  /// 'torvotec.txt'から設定パラメータを読み込む。
  /// </summary>
  class AcquireFromText {
    private string parametersText;       // 0: parameter file. [torvotec.txt].
    private bool add_ID;                 // 2: -#  add_ID
    private bool case_sensitive;         // 3: -f  case_sensitive
    private bool report_ID;              // 4: -!  report_ID
    private string new_name;             // 5: characters into the head of output file.
    private string xml_name;             // 6: output XML file.
    private int encoding;                // 7: encoding class.
    private bool descending;             // 8: -r  descending
    private bool loud;                   // 9: -s  loud-silent
    private bool carriage_return;        // 10: carriage_return LF_feed
    private int manager;                 // 11: management.
    private bool brackets;               // 12: -B  brackets
    private bool replace_ampersand;      // 13: -A-  replace_ampersand
    private bool strictly_check;         // 14: -S  param.strictly_check
    private int joint_type;              // 15: joint_type
    private char joint;                  // 16: joint
    private bool insert_both_bytes_and_nibbles;  // 17: -N  insert_both_bytes_and_nibbles
    private int line_count;              // 1: opt.line_count

    private const int FINAL_LINE = 16;
    private const char SINGLE_QUOTE = '\'';
    const int NOT_CONVERTED = -1;
    const string ADD_ID = "-#";
    const string NOT_CASE_SENSITIVE = "-f";
    const string REPORT_ID = "-!";
    const string DESCENDING = "-r";
    const string SILENT = "-s";
    const string CARRIAGE_RETURN_LINE_FEED = "-CRLF";
    const string LINE_FEED = "-LF";
    const string BRACKETS = "-B";
    const string DO_NOT_REPLACE_AMPERSAND = "-A-";
    const string STRICT = "-S";
    const string BOTH = "-N";
    const string EMPTY = "";
    const string ZERO = "0";

    /// <summary>
    /// 半角JISコードを探す（文字コードISO-8859-1）（半角カナと‘~’含む）
    /// 戻り値の1バイトは半角JISコードの2バイト目に相当する。
    /// </summary>
    /// <param name="s">変換すべき文字列</param>
    /// <param name="q">sのインデックス</param>
    /// <returns>変換後の半角JISコード</returns>
    char punctuation(string s, int q) {
      const char SJIS_SP = ' ';
      const char SJIS_HT = '\t';
      const char SJIS_CO = ',';
      const char SJIS_LA = '<';
      const char SJIS_RA = '>';
      const char SJIS_VB = '|';
      int code;
      char MS932_symbol;
      // Returns a comma for any q outside 0..Length-1, so a caller cannot tell an out-of-range
      // index from a real comma.
      int length = s.Length;
      if (q < 0) return SJIS_CO;
      if (q < s.Length) {
        MS932_symbol = s[q];
      } else {
        return SJIS_CO;
      }

      // A backslash starts a two-character escape; the character after it is read without a bounds
      // check, so a trailing backslash throws IndexOutOfRangeException.
      if (MS932_symbol == '\\') {
        q = q + 1;
        // HT or CO or LA or RA or SP or VB Backslash code.
        MS932_symbol = s[q];
        switch (MS932_symbol) {
          case 'A': return SJIS_LA;  // <
          case 'Í': return SJIS_LA;
          case 'l': return SJIS_VB;  // |
          case 's': return SJIS_SP;  // SP
          case 't': return SJIS_HT;  // HT
          case 'v': return SJIS_RA;  // >
          // The escape takes the 'x' and the two characters after it, e.g. "x41", and needs q+3 <=
          // Length or Substring throws.
          case 'x':      // \x##  hexadecimal
            string unicode = s.Substring(q, 2 + 1);
            // hexadecimal_to_integer yields 0 to 255, or 0 when the text is not found (-1 / 3 is 0
            // in integer division), so a bad escape gives character 0.
            code = 0xFFFF & this.hexadecimal_to_integer(unicode);
            MS932_symbol = (char)code;
            return MS932_symbol;
          default: return SJIS_CO;
        }  // case
      }
      // sign to ASCII & JIS-Roman
      code = 0xFFFF
        & "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~);                                ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ".IndexOf(MS932_symbol);
      MS932_symbol = (char)code;
      return MS932_symbol;  // code pointに変換されて半角カナと‘~’が処理可能
    }
    /// <summary>
    /// 16進数から整数へ変換
    /// </summary>
    /// <param name="s">16進数</param>
    /// <returns>変換された整数（変換できないときは0）</returns>
    int hexadecimal_to_integer(string s) {
      string alphabet =
          "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7F" +
          "x80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
      // Each entry is three characters wide, so position / 3 is the byte value: "x41" is found at
      // 195, and 195 / 3 = 65. A lowercase digit such as "x4a" is not found and gives 0.
      return alphabet.IndexOf(s) / 3;
    }
    /// <summary>
    /// 文字列を整数に変換
    /// </summary>
    /// <param name="s">文字列</param>
    /// <returns>変換された整数（変換できないときは-1）</returns>
    int sequence_to_integer(string s) {
      // Stays -1 when the text is not a number; the failure is also written to error.txt.
      int value = NOT_CONVERTED;

      try {
        value = System.Convert.ToInt32(s);
      } catch (FormatException e1) {  // 変換できない場合は-1
        Error.handler(e1.ToString());
      } catch (Exception e) {
        Error.handler(e.ToString());
      }
      return value;
    }
    /// <summary>
    /// 行内の区切り文字以後を取り除く
    /// </summary>
    /// <param name="p">行</param>
    /// <returns>変換された行</returns>
    private string removeComments(string p) {
      // A line with no comment character is kept whole: "abc" gives "abc", and "" gives "".
      int last = p.Length - 1;
      string kept = EMPTY;

      for (int i = 0; i <= last; i++) {
        switch (p[i]) {
          case '\t':   // "HT" (0x09)
          case '\n':   // "LF" (0x0A)
          case '|':    // "VB" (0x7C)
          case '\'':   // "'" (0x27)
            // Tab, line feed, '|' and a single quote start a comment; everything from that
            // character on is cut off.
            return kept;
        }
        // Keeps the prefix up to and including i, so the result only grows while no comment
        // character has been seen.
        kept = p.Substring(0, i + 1);
      }
      return kept;
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="p">検査するテキスト</param>
    /// <param name="n">出力ファイルの接頭辞</param>
    /// <param name="x">XML文書ファイル</param>
    /// <param name="e">符号化方式</param>
    /// <param name="t">結合方法</param>
    /// <param name="l">行数</param>
    /// <param name="m">管理量</param>
    /// <param name="j">結合値(符号)</param>
    /// <param name="a">連番の付加</param>
    /// <param name="b">山括弧挿入</param>
    /// <param name="c">改行符号</param>
    /// <param name="v">英大文字小文字区別</param>
    /// <param name="d">降順</param>
    /// <param name="i">ニブル挿入</param>
    /// <param name="u">進捗表示</param>
    /// <param name="q">"&"代替</param>
    /// <param name="r">連番の報告</param>
    /// <param name="s">SJIS符号厳格</param>
    public AcquireFromText(string p, string n, string x, int e, int t,
      int l, int m, char j, bool a, bool b, bool c, bool v, bool d,
      bool i, bool u, bool q, bool r, bool s) {
      // Constructor values are defaults; acquiring() overwrites only those whose line is present
      // in the file.
      parametersText = p;
      new_name = n;
      xml_name = x;
      encoding = e;
      joint_type = t;
      line_count = l;
      manager = m;
      joint = j;
      add_ID = a;
      brackets = b;
      carriage_return = c;
      case_sensitive = v;
      descending = d;
      insert_both_bytes_and_nibbles = i;
      loud = u;
      replace_ampersand = q;
      report_ID = r;
      strictly_check = s;
    }
    /// <summary>
    /// 設定パラメータを読み込む。
    /// </summary>
    public bool acquiring() {
      bool condition = true;
      // Code page 932 is the Shift-JIS variant used for the parameter file.
      Encoding shift_JIS = Encoding.GetEncoding(932);
      int line_number = 0;

      try {
        string line;
        StreamReader parameters = new StreamReader(parametersText, shift_JIS);
        while ((line = parameters.ReadLine()) != null) {
          line = removeComments(line);
          // Lines are matched by position after comments are cut off, so a missing or extra line
          // shifts every later setting. Lines past 17 are read and ignored.
          ++line_number;
          // Setting parameters.
          switch (line_number) {
            // A value that is not a number stores -1 here and in cases 7, 11 and 15.
            case 1: this.line_count = this.sequence_to_integer(line); break;
            case 2:
              // In each flag case the exact option text or any text other than "0" gives one
              // value, and only "0" gives the other. An empty line therefore counts as the option.
              if (ADD_ID.CompareTo(line) == 0) {
                this.add_ID = true;
              } else if (ZERO.CompareTo(line) == 0) {
                this.add_ID = false;
              } else {
                this.add_ID = true;
              }
              break;
            case 3:
              // The sense is reversed: "-f" or any text other than "0" turns case sensitivity off.
              if (NOT_CASE_SENSITIVE.CompareTo(line) == 0) {
                this.case_sensitive = false;
              } else if (ZERO.CompareTo(line) == 0) {
                this.case_sensitive = true;
              } else {
                this.case_sensitive = false;
              }
              break;
            case 4:
              if (REPORT_ID.CompareTo(line) == 0) {
                this.report_ID = true;
              } else if (ZERO.CompareTo(line) == 0) {
                this.report_ID = false;
              } else {
                this.report_ID = true;
              }
              break;
            case 5: this.new_name = line; break;
            case 6: this.xml_name = line; break;
            case 7: this.encoding = this.sequence_to_integer(line); break;
            case 8:
            if (DESCENDING.CompareTo(line) == 0) {
              this.descending = true;
            } else if (ZERO.CompareTo(line) == 0) {
              this.descending = false;
            } else {
              this.descending = true;
            }
            break;
          case 9:
            // Also reversed: "-s" or any text other than "0" makes the tool silent.
            if (SILENT.CompareTo(line) == 0) {
              this.loud = false;
            } else if (ZERO.CompareTo(line) == 0) {
              this.loud = true;
            } else {
              this.loud = false;
            }
            break;
          case 10:
            // Three results: "-CRLF" or unknown text sets CR LF, while "-LF" or "0" sets LF only.
            if (CARRIAGE_RETURN_LINE_FEED.CompareTo(line) == 0) {
              this.carriage_return = true;
            } else if (LINE_FEED.CompareTo(line) == 0) {
              this.carriage_return = false;
            } else if (ZERO.CompareTo(line) == 0) {
              this.carriage_return = false;
            } else {
              this.carriage_return = true;
            }
            break;
          case 11: this.manager = this.sequence_to_integer(line); break;
          case 12:
            if (BRACKETS.CompareTo(line) == 0) {
              this.brackets = true;
            } else if (ZERO.CompareTo(line) == 0) {
              this.brackets = false;
            } else {
              this.brackets = true;
            }
            break;
          case 13:
            if (DO_NOT_REPLACE_AMPERSAND.CompareTo(line) == 0) {
              this.replace_ampersand = false;
            } else if (ZERO.CompareTo(line) == 0) {
              this.replace_ampersand = true;
            } else {
              this.replace_ampersand = false;
            }
            break;
          case 14:
            if (STRICT.CompareTo(line) == 0) {
              this.strictly_check = true;
            } else if (ZERO.CompareTo(line) == 0) {
              this.strictly_check = false;
            } else {
              this.strictly_check = true;
            }
            break;
          case 15: this.joint_type = this.sequence_to_integer(line); break;
          case 16: this.joint = (char)this.sequence_to_integer(line); break;
          case 17:
            if (BOTH.CompareTo(line) == 0) {
              this.insert_both_bytes_and_nibbles = true;
            } else if (ZERO.CompareTo(line) == 0) {
              this.insert_both_bytes_and_nibbles = false;
            } else {
              this.insert_both_bytes_and_nibbles = true;
            }
            break;
        }
      }
      // Close is skipped if a read throws, leaving the file open; the error is logged and false is
      // returned.
      parameters.Close();
      } catch (IOException e1) {
        Error.handler(e1.ToString());
        condition = false;
      } catch (Exception e) {
        Error.handler(e.ToString());
        condition = false;
      }
      return condition;
    }
    /// <summary>
    /// 変数new_nameを取得
    /// </summary>
    public string newName() {
      return this.new_name;
    }
    /// <summary>
    /// 変数xml_nameを取得
    /// </summary>
    public string XML() {
      return this.xml_name;
    }
    /// <summary>
    /// 変数encodingを取得
    /// </summary>
    public int encodingMethod() {
      return this.encoding;
    }
    /// <summary>
    /// 変数joint_typeを取得
    /// </summary>
    public int jointType() {
      return this.joint_type;
    }
    /// <summary>
    /// 変数line_countを取得
    /// </summary>
    public int lineCount() {
      return this.line_count;
    }
    /// <summary>
    /// 変数managerを取得
    /// </summary>
    public int management() {
      return this.manager;
    }
    /// <summary>
    /// 変数jointを取得
    /// </summary>
    public char jointValue() {
      return this.joint;
    }
    /// <summary>
    /// 変数add_IDを取得
    /// </summary>
    public bool addID() {
      return this.add_ID;
    }
    /// <summary>
    /// 変数bracketsを取得
    /// </summary>
    public bool lessThanGreaterThan() {
      return this.brackets;
    }
    /// <summary>
    /// 変数carriage_returnを取得
    /// </summary>
    public bool carriageReturn() {
      return this.carriage_return;
    }
    /// <summary>
    /// 変数case_sensitiveを取得
    /// </summary>
    public bool caseSensitive() {
      return this.case_sensitive;
    }
    /// <summary>
    /// 変数descendingを取得
    /// </summary>
    public bool descendingOrder() {
      return this.descending;
    }
    /// <summary>
    /// 変数insert_both_bytes_and_nibblesを取得
    /// </summary>
    public bool bytesNibbles() {
      return this.insert_both_bytes_and_nibbles;
    }
    /// <summary>
    /// 変数loudを取得
    /// </summary>
    public bool notSilent() {
      return this.loud;
    }
    /// <summary>
    /// 変数report_IDを取得
    /// </summary>
    public bool reportID() {
      return this.report_ID;
    }
    /// <summary>
    /// 変数strictly_checkを取得
    /// </summary>
    public bool strictFunction() {
      return this.strictly_check;
    }
    /// <summary>
    /// 変数replace_ampersandを取得
    /// </summary>
    public bool substituteForAmpersand() {
      return this.replace_ampersand;
    }
  }
}
