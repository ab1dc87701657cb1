namespace Torvotec {
  using System;

  // Definition of FieldsList class.
  // Each line is divided by the natural number.
  // This class includes following original classes.
  /**
   * FieldsList();                  Construct array fields_list[3072].
   * fieldsList(int i);             Access field fields_list[i].
   * fieldsList(string s, int i);   Substitute field fields_list[i].
   */
  /// <summary>
  /// 自然数で行を区分する感覚でフィールド配列生成し値を与え取り出す。
  /// </summary>
  class FieldsList {
    /// <summary>
    /// The capacity is fixed. An index outside 0 to 3071 is logged, not thrown.
    /// </summary>
    private const int FIELD_COUNT = 3072;
    private const string EMPTY = "";

    private string[] fields_list;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public FieldsList() {
      fields_list = new string[FIELD_COUNT];
    }
    /// <summary>
    /// 引数番目のフィールドを取り出す。
    /// </summary>
    /// <param name="i">取り出そうとするフィールドの位置</param>
    /// <returns>取り出した文字列</returns>
    public string fieldsList(int i) {
      string field = EMPTY;
      try {
        // Unset slots are null, so a caller can receive null as well as "" on a bad index.
        field = fields_list[i];
      } catch (IndexOutOfRangeException e) {
        Error.handler(e.ToString());
      }
      return field;
    }
    /// <summary>
    /// 引数（2）番目にフィールドを置き換える。
    /// </summary>
    /// <param name="s">置き換えて入れられる文字列</param>
    /// <param name="i">置き換えようとするフィールドの位置</param>
    public void fieldsList(string s, int i) {
      try {
        fields_list[i] = s;
      } catch (IndexOutOfRangeException e) {
        Error.handler(e.ToString());
      }
    }
  }
}
