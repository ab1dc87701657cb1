/*
 * Lets lines of text be sorted by an integer vector attached to each line. setting loads the
 * vector, and CompareTo orders blocks lexicographically by its first twenty elements. In ID mode,
 * a tie between blocks with different ids is broken by briefly adding each block's id to element
 * 19, comparing again, then restoring the vector from the anonymous copy. ToString returns the
 * original text, so a sorted collection yields the lines in order; setting must run on every block
 * before sorting.
 */
namespace Torvotec {
  using System;

  // Definition of IntegerBlock class.
  // Each line is converted to a sequence (ordering) of integers.
  // This class includes following original classes.
  /**
   * compare_integers;
   * anonymousSummary;
   * uniqueSummary;
   * IntegerBlock(string d, int t);
   * IntegerBlock(CheckID check_ID, string d, int t, int u);
   * CompareTo(IntegerBlock b);
   * ToString();
   * setting(int[] s);
   */
  /// <summary>
  /// 対象文書を要素とする整数配列で大小関係を定義し比較メソッドを提供する。
  /// </summary>
  public class IntegerBlock : IComparable<IntegerBlock> {
    /// <summary>
    /// LINE_ID is the slot where setting stores the block's id; compare_integers stops at index 19,
    /// so index 20 never affects ordering.
    /// </summary>
    private const int LINE_ID = 20;
    private const int LINE_ID_1 = LINE_ID + 1;
    private const int NOT_CONVERTED = -1;
    private const int EQUAL = 0;

    /// <summary>
    /// anonymous holds the vector exactly as setting left it, so summary can be restored after a
    /// tie-break changes element 19.
    /// </summary>
    private int[] anonymous = new int[LINE_ID_1];
    private int[] summary = new int[LINE_ID_1];
    private bool add_ID;         // add ID field flag.
    private CheckID c;
    private int integer_count;
    private int unique_ID;
    private string details;

    /// <summary>
    /// 整数を要素とする整数配列に大小順序をつけて比較する。
    /// </summary>
    /// <param name="u">整数配列</param>
    /// <param name="v">整数配列</param>
    /// <returns>上記2つの整数配列を比較した値</returns>
    private int compare_integers(int[] u, int[] v) {
      // Starting at -1 means a first differing element where u is smaller leaves the result at -1,
      // and only a larger u sets 1. Example: u = {3,5,…} and v = {3,7,…} first differ at index 1,
      // where 5 < 7, so the result is -1.
      int judge = NOT_CONVERTED;

      if (u[0] == v[0]) {
        if (u[1] == v[1]) {
          if (u[2] == v[2]) {
            if (u[3] == v[3]) {
              if (u[4] == v[4]) {
                if (u[5] == v[5]) {
                  if (u[6] == v[6]) {
                    if (u[7] == v[7]) {
                      if (u[8] == v[8]) {
                        if (u[9] == v[9]) {
                          if (u[10] == v[10]) {
                            if (u[11] == v[11]) {
                              if (u[12] == v[12]) {
                                if (u[13] == v[13]) {
                                  if (u[14] == v[14]) {
                                    if (u[15] == v[15]) {
                                      if (u[16] == v[16]) {
                                        if (u[17] == v[17]) {
                                          if (u[18] == v[18]) {
                                            if (u[19] == v[19]) {
                                              judge = EQUAL;
                                            } else if (u[19] > v[19]) {
                                              judge = 1;
                                            }
                                          } else if (u[18] > v[18]) {
                                            judge = 1;
                                          }
                                        } else if (u[17] > v[17]) {
                                          judge = 1;
                                        }
                                      } else if (u[16] > v[16]) {
                                        judge = 1;
                                      }
                                    } else if (u[15] > v[15]) {
                                      judge = 1;
                                    }
                                  } else if (u[14] > v[14]) {
                                    judge = 1;
                                  }
                                } else if (u[13] > v[13]) {
                                  judge = 1;
                                }
                              } else if (u[12] > v[12]) {
                                judge = 1;
                              }
                            } else if (u[11] > v[11]) {
                              judge = 1;
                            }
                          } else if (u[10] > v[10]) {
                            judge = 1;
                          }
                        } else if (u[9] > v[9]) {
                          judge = 1;
                        }
                      } else if (u[8] > v[8]) {
                        judge = 1;
                      }
                    } else if (u[7] > v[7]) {
                      judge = 1;
                    }
                  } else if (u[6] > v[6]) {
                    judge = 1;
                  }
                } else if (u[5] > v[5]) {
                  judge = 1;
                }
              } else if (u[4] > v[4]) {
                judge = 1;
              }
            } else if (u[3] > v[3]) {
              judge = 1;
            }
          } else if (u[2] > v[2]) {
            judge = 1;
          }
        } else if (u[1] > v[1]) {
          judge = 1;
        }
      } else if (u[0] > v[0]) {
        judge = 1;
      }
      return judge;
    }
    /// <summary>
    /// 無名の配列とサマリー配列との関係構築の第1段階
    /// </summary>
    private void anonymousSummary() {
      // Copies all 21 slots back, which undoes the change uniqueSummary made to element 19.
      Array.Copy(anonymous, summary, LINE_ID_1);
    }
    /// <summary>
    /// 無名の配列とサマリー配列との関係構築の第2段階
    /// </summary>
    private void uniqueSummary() {
      // The sum is taken from anonymous rather than summary, so repeated tie-breaks never add up.
      // Example: anonymous[19] = 2 with ids 4 and 9 gives 6 and 11, so the block with id 4 sorts
      // first.
      summary[19] = anonymous[19] + unique_ID;
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="d">文書</param>
    /// <param name="t">要素数</param>
    public IntegerBlock(string d, int t) {
      // Without ID mode, c stays null; CompareTo reaches c only when add_ID is true.
      details = d;
      integer_count = t;
      add_ID = false;
      unique_ID = 0;
    }
    /// <summary>
    /// オーバーロードしたコンストラクタ
    /// </summary>
    /// <param name="check_ID">ID検査</param>
    /// <param name="d">文書</param>
    /// <param name="t">要素数</param>
    /// <param name="u">key値</param>
    public IntegerBlock(CheckID check_ID, string d, int t, int u) {
      c = check_ID;
      details = d;
      integer_count = t;
      unique_ID = u;
      add_ID = true;
    }
    /// <summary>
    /// summaryに大小順序をつけて比較する。
    /// </summary>
    /// <param name="b">比較対象</param>
    public int CompareTo(IntegerBlock b) {
      int result = compare_integers(summary, b.summary);

      // The tie-break runs only in ID mode and only when the ids differ, so blocks with equal ids
      // stay tied with result 0.
      if (add_ID && result == EQUAL && unique_ID != b.unique_ID) {
        // c.check is called with this block's id each time such a tie occurs.
        c.check(unique_ID);
        uniqueSummary();
        b.uniqueSummary();
        result = compare_integers(summary, b.summary);
        // Both blocks are restored after the second comparison, so the next comparison sees the
        // vectors that setting produced.
        anonymousSummary();
        b.anonymousSummary();
      }
      return result;
    }
    /// <summary>
    /// 文書をそのまま返す。
    /// </summary>
    public override string ToString() {
      return details;
    }
    /// <summary>
    /// ブロックごとに整数配列summaryを生成する。
    /// </summary>
    /// <param name="s">行を表現する整数配列</param>
    public void setting(int[] s) {
      // integer_count must not exceed 21 or s.Length, or Array.Copy throws. Elements past
      // integer_count keep their earlier values, which are zero on a new block.
      Array.Copy(s, summary, integer_count);
      // Writing the id after the copy means it replaces any value that a 21-element copy put in
      // slot 20.
      summary[LINE_ID] = unique_ID;
      // The snapshot is taken last, so anonymous includes the id slot that anonymousSummary later
      // restores.
      Array.Copy(summary, anonymous, LINE_ID_1);
    }
  }
}
