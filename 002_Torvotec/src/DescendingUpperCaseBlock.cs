namespace Torvotec {
  using System;

  // Definition of DescendingUpperCaseBlock class.
  // Characters are handled.
  // This class includes following original classes.
  /**
   * DescendingUpperCaseBlock(string d, string s);   Descending order.
   * DescendingUpperCaseBlock(CheckID check_ID, string d, string s, string u);   Descending order.
   * anonymousSummary;
   * uniqueSummary;
   * CompareTo(DescendingUpperCaseBlock b);
   * ToString();
   */
  /// <summary>
  /// 大文字に変換した文字列を降順で扱うように大小順序をつけて比較する。
  /// </summary>
  public class DescendingUpperCaseBlock : IComparable<DescendingUpperCaseBlock> {
    private bool add_ID;         // add ID field flag.
    private CheckID c;
    private string details;
    private string anonymous;
    private string summary;
    private string unique_ID;
    private const string EMPTY = "";
    private const int EQUAL = 0;

    /// <summary>
    /// 無名の配列とサマリー配列との関係構築の第1段階
    /// </summary>
    private void anonymousSummary() {
      summary = anonymous;
    }
    /// <summary>
    /// 無名の配列とサマリー配列との関係構築の第2段階
    /// </summary>
    private void uniqueSummary() {
      summary = anonymous + unique_ID;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="d">検査対象文書の文書部分</param>
    /// <param name="s">検査対象行</param>
    public DescendingUpperCaseBlock(string d, string s) {
      details = d;
      // ToUpper uses the current culture, so the ordering can change with the machine's locale.
      summary = s.ToUpper();
      add_ID = false;
      anonymous = summary;
      unique_ID = EMPTY;
    }
    /// <summary>
    /// オーバーロードしたコンストラクタ
    /// </summary>
    /// <param name="check_ID">ID検査</param>
    /// <param name="d">検査対象文書の文書部分</param>
    /// <param name="s">検査対象行</param>
    /// <param name="u">key値</param>
    public DescendingUpperCaseBlock(CheckID check_ID, string d, string s, string u) {
      c = check_ID;
      details = d;
      summary = s.ToUpper();
      unique_ID = u;
      add_ID = true;
      anonymous = summary;
    }
    /// <summary>
    /// 文字列を大文字に揃えて比較する。
    /// 比較結果を-1倍する。
    /// </summary>
    /// <param name="b">比較対象</param>
    public int CompareTo(DescendingUpperCaseBlock b) {
      // Negating String.Compare reverses the order; String.Compare never returns int.MinValue, so
      // the negation cannot overflow.
      int result = -1 * String.Compare(summary, b.summary);
      // For equal text with different IDs, the ID is appended to both strings, they are compared
      // again, and then the upper-cased text is restored.
      if (add_ID && result == EQUAL && unique_ID != b.unique_ID) {
        c.check(unique_ID);
        this.uniqueSummary();
        b.uniqueSummary();
        result = -1 * String.Compare(summary, b.summary);
        this.anonymousSummary();
        b.anonymousSummary();
      }
      return result;
    }
    /// <summary>
    /// 文書をそのまま返す。
    /// </summary>
    /// <returns>文書部分</returns>
    public override string ToString() {
      return details;
    }
  }
}
