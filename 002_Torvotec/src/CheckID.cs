namespace Torvotec {
  using System;
  using System.Collections.Generic;

  // Definition of CheckID class.
  // One CheckID is shared by all the blocks of a sort. A block hands it its own ID whenever
  // its summary ties with another block whose ID differs.
  /**
   * check(string u);
   * check(int u);
   * reportID();
   */
  /// <summary>
  /// 同じsummaryを持つ行のIDを集めて報告する。
  /// </summary>
  public class CheckID {
    private SortedSet<int> tied = new SortedSet<int>();

    /// <summary>
    /// 文字列のIDを記録する。
    /// </summary>
    /// <param name="u">ID</param>
    public void check(string u) {
      int n;
      if (int.TryParse(u, out n)) {
        check(n);
      }
    }
    /// <summary>
    /// IDを記録する。同じIDは一度だけ残す。
    /// </summary>
    /// <param name="u">ID</param>
    public void check(int u) {
      tied.Add(u);
    }
    /// <summary>
    /// 記録したIDを小さい順に一行ずつ表示する。
    /// </summary>
    public void reportID() {
      foreach (int u in tied) {
        Console.WriteLine(u);
      }
    }
  }
}
