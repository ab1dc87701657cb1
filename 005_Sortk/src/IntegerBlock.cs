/*
 * Holds an output line with up to twenty integer key values and orders blocks with smaller values
 * first. A block is built, filled through setting, and compared by a sort through CompareTo, which
 * checks slots 0 to 19 in turn. On a full tie between blocks with different IDs, it reports this
 * block's ID to c.check and adds each ID to slot 19 of its own key. It then compares again and
 * rewrites both keys from anonymous, so the tie-break leaves no trace.
 */
using System;

namespace Sortk
{
  public class IntegerBlock : System.IComparable< IntegerBlock >
  {
    /// <summary>
    /// Slots 0 to 19 are compared; slot 20 stores the ID and is never compared.
    /// </summary>
    const int LINE_ID   = 20;                     //  0~
    const int LINE_ID_1 = LINE_ID+1;              //  0~
    /// <summary>
    /// anonymous mirrors the key written by setting and is the source summary is restored from.
    /// </summary>
    int[] anonymous = new int[LINE_ID_1];
    bool                      add_ID;
    CheckID                   c;
    int[] summary   = new int[LINE_ID_1];
    int                       integer_count;
    int                       unique_ID;
    string                    details;
    /// <summary>
    /// Decides at the first differing slot: 1 when u holds the larger value, otherwise the starting
    /// -1. It returns 0 only when all twenty slots match. For u=[2,8,...] and v=[2,5,...], slot 0
    /// ties and slot 1 gives 1, so u sorts after v.
    /// </summary>
    int compare_integers( int[] u, int[] v )
    {
      int result = -1;
      if( u[0]==v[0] ) {
        if( u[1]==v[1] ) {
          if( u[2]==v[2] ) {
            if( u[3]==v[3] ) {
              if( u[4]==v[4] ) {
                if( u[5]==v[5] ) {
                  if( u[6]==v[6] ) {
                    if( u[7]==v[7] ) {
                      if( u[8]==v[8] ) {
                        if( u[9]==v[9] ) {
                          if( u[10]==v[10] ) {
                            if( u[11]==v[11] ) {
                              if( u[12]==v[12] ) {
                                if( u[13]==v[13] ) {
                                  if( u[14]==v[14] ) {
                                    if( u[15]==v[15] ) {
                                      if( u[16]==v[16] ) {
                                        if( u[17]==v[17] ) {
                                          if( u[18]==v[18] ) {
                                            if( u[19]==v[19] ) {
                                              result = 0;
                                            }
                                            else
                                            if( u[19]>v[19] ) {
                                              result = 1;
                                            }
                                          }
                                          else
                                          if( u[18]>v[18] ) {
                                            result = 1;
                                          }
                                        }
                                        else
                                        if( u[17]>v[17] ) {
                                          result = 1;
                                        }
                                      }
                                      else
                                      if( u[16]>v[16] ) {
                                        result = 1;
                                      }
                                    }
                                    else
                                    if( u[15]>v[15] ) {
                                      result = 1;
                                    }
                                  }
                                  else
                                  if( u[14]>v[14] ) {
                                    result = 1;
                                  }
                                }
                                else
                                if( u[13]>v[13] ) {
                                  result = 1;
                                }
                              }
                              else
                              if( u[12]>v[12] ) {
                                result = 1;
                              }
                            }
                            else
                            if( u[11]>v[11] ) {
                              result = 1;
                            }
                          }
                          else
                          if( u[10]>v[10] ) {
                            result = 1;
                          }
                        }
                        else
                        if( u[9]>v[9] ) {
                          result = 1;
                        }
                      }
                      else
                      if( u[8]>v[8] ) {
                        result = 1;
                      }
                    }
                    else
                    if( u[7]>v[7] ) {
                      result = 1;
                    }
                  }
                  else
                  if( u[6]>v[6] ) {
                    result = 1;
                  }
                }
                else
                if( u[5]>v[5] ) {
                  result = 1;
                }
              }
              else
              if( u[4]>v[4] ) {
                result = 1;
              }
            }
            else
            if( u[3]>v[3] ) {
              result = 1;
            }
          }
          else
          if( u[2]>v[2] ) {
            result = 1;
          }
        }
        else
        if( u[1]>v[1] ) {
          result = 1;
        }
      }
      else
      if( u[0]>v[0] ) {
        result = 1;
      }
      return result;
    }
    void anonymousSummary()
    {
      System.Array.Copy( anonymous, summary, LINE_ID_1 );
    }
    void uniqueSummary()
    {
      // Only slot 19 changes. With slot 19 equal to 4 in both and IDs 3 and 7, the keys become 7
      // and 11, so the block with ID 3 sorts first.
      summary[19] = anonymous[19] + unique_ID;
    }
    /// <summary>
    /// Without an ID, c stays null and add_ID false, so CompareTo never calls c.check. unique_ID 0
    /// adds nothing if another block's tie-break calls uniqueSummary on this one.
    /// </summary>
    public IntegerBlock( String d, int t )
    {
      details = d;
      integer_count = t;
      add_ID = false;
      unique_ID = 0;
    }
    public IntegerBlock( CheckID check_ID, string d, int t, int u )
    {
      c = check_ID;
      details = d;
      integer_count = t;
      unique_ID = u;
      add_ID = true;
    }
    public int CompareTo( IntegerBlock b )
    {
      int result = compare_integers( summary, b.summary );
      if( result==0 ) {
        if( add_ID ) {
          // The IDs must differ; equal IDs leave the result at 0.
          if( unique_ID != b.unique_ID ) {
            // Only this block's ID is reported; b's ID is added to its key but not passed to
            // c.check.
            c.check( unique_ID );
            uniqueSummary();
            b.uniqueSummary();
            result = compare_integers( summary, b.summary );
            // Both keys are restored; otherwise the added ID would stay in summary for every later
            // comparison.
            anonymousSummary();
            b.anonymousSummary();
          }
        }
      }
      return result;
    }
    public override string ToString()
    {
      return details;
    }
    /// <summary>
    /// Until this is called, every slot holds 0. s must supply at least integer_count values and
    /// integer_count must not exceed 21, or Array.Copy throws ArgumentException. Unfilled slots
    /// stay 0 and tie with each other.
    /// </summary>
    public void setting( int[] s )
    {
      System.Array.Copy( s, 0, summary, 0, integer_count );
      summary[LINE_ID]   = unique_ID;
      System.Array.Copy( summary, 0, anonymous, 0, LINE_ID_1 );
    }
  }
}
