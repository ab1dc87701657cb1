/*
 * Holds an output line with up to twenty numeric key values and orders blocks so that larger
 * values sort first. The caller builds a block and fills its key with setting. A sort then calls
 * CompareTo, which compares slot by slot. On a full tie between blocks with different IDs, it
 * reports to c.check and breaks the tie by adding each ID to the last compared slot. summary and
 * anonymous must stay in step: setting writes both, and CompareTo changes summary only for the
 * length of one comparison.
 */
using System;

namespace Sortk
{
  public class DescendingDoubleBlock : System.IComparable< DescendingDoubleBlock >
  {
    /// <summary>
    /// Slots 0 to 19 are compared; slot 20 stores the ID and is never compared.
    /// </summary>
    const int LINE_ID   = 20;                     //  0~
    const int LINE_ID_1 = LINE_ID+1;              //  0~
    /// <summary>
    /// anonymous keeps the key as set, so summary can be restored after an ID is added for a
    /// tie-break.
    /// </summary>
    double[] anonymous = new double[LINE_ID_1];
    bool                      add_ID;
    CheckID                   c;
    double[] summary   = new double[LINE_ID_1];
    double unique_ID = 0.0;
    int    double_count;
    int    unique_line;
    string details;
    /// <summary>
    /// Walks slots 0 to 19 and decides at the first slot that differs: -1 when u holds the larger
    /// value, so u sorts first, otherwise 1. It returns 0 only when all twenty are equal. For
    /// u=[5,...] and v=[3,...] the result is -1. A NaN in a differing slot fails both tests and
    /// yields 1.
    /// </summary>
    int compare_doubles( double[] u, double[] v )
    {
      int result = 1;
      if     ( u[ 0]==v[ 0] ) {
        if   ( u[ 1]==v[ 1] ) {
          if ( u[ 2]==v[ 2] ) {
            if( u[ 3]==v[ 3] ) {
              if( u[ 4]==v[ 4] ) {
                if( u[ 5]==v[ 5] ) {
                  if( u[ 6]==v[ 6] ) {
                    if( u[ 7]==v[ 7] ) {
                      if( u[ 8]==v[ 8] ) {
                        if( u[ 9]==v[ 9] ) {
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
                                              result = -1;
                                            }
                                          }
                                          else
                                          if( u[18]>v[18] ) {
                                            result = -1;
                                          }
                                        }
                                        else
                                        if( u[17]>v[17] ) {
                                          result = -1;
                                        }
                                      }
                                      else
                                      if( u[16]>v[16] ) {
                                        result = -1;
                                      }
                                    }
                                    else
                                    if( u[15]>v[15] ) {
                                      result = -1;
                                    }
                                  }
                                  else
                                  if( u[14]>v[14] ) {
                                    result = -1;
                                  }
                                }
                                else
                                if( u[13]>v[13] ) {
                                  result = -1;
                                }
                              }
                              else
                              if( u[12]>v[12] ) {
                                result = -1;
                              }
                            }
                            else
                            if( u[11]>v[11] ) {
                              result = -1;
                            }
                          }
                          else
                          if( u[10]>v[10] ) {
                            result = -1;
                          }
                        }
                        else
                        if( u[9]>v[9] ) {
                          result = -1;
                        }
                      }
                      else
                      if( u[8]>v[8] ) {
                        result = -1;
                      }
                    }
                    else
                    if( u[7]>v[7] ) {
                      result = -1;
                    }
                  }
                  else
                  if( u[6]>v[6] ) {
                    result = -1;
                  }
                }
                else
                if( u[5]>v[5] ) {
                  result = -1;
                }
              }
              else
              if( u[4]>v[4] ) {
                result = -1;
              }
            }
            else
            if( u[3]>v[3] ) {
              result = -1;
            }
          }
          else
          if( u[2]>v[2] ) {
            result = -1;
          }
        }
        else
        if( u[1]>v[1] ) {
          result = -1;
        }
      }
      else
      if( u[0]>v[0] ) {
        result = -1;
      }
      return result;
    }
    void anonymousSummary()
    {
      System.Array.Copy( anonymous, summary, LINE_ID_1 );
    }
    void uniqueSummary()
    {
      // Only slot 19 changes. With slot 19 equal to 2.0 in both and IDs 3 and 7, the keys become
      // 5.0 and 9.0, so the block with ID 7 sorts first.
      summary[19] = anonymous[19] + unique_ID;
    }
    /// <summary>
    /// Without an ID, c stays null and add_ID false, so CompareTo never reaches c.check.
    /// </summary>
    public DescendingDoubleBlock( String d, int t )
    {
      details = d;
      double_count = t;
      add_ID = false;
      unique_ID = 0.0;
    }
    public DescendingDoubleBlock( CheckID check_ID, string d, int t, int u )
    {
      c = check_ID;
      details = d;
      double_count = t;
      unique_line = u;
      // The same line number is kept as an int for c.check and as a double for the tie-break sum.
      unique_ID = u;
      add_ID = true;
    }
    public int CompareTo( DescendingDoubleBlock b )
    {
      int result = compare_doubles( summary, b.summary );
      if( result==0 ) {
        if( add_ID ) {
          if( unique_ID != b.unique_ID ) {
            c.check( unique_line );
            uniqueSummary();
            b.uniqueSummary();
            result = compare_doubles( summary, b.summary );
            // Restores both keys; without this the added ID would stay in summary and shift every
            // later comparison.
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
    /// Until this is called, every slot is 0.0. s must hold at least double_count values and
    /// double_count must not exceed 21, or Array.Copy throws ArgumentException. Slots past
    /// double_count stay 0.0 and so tie with each other.
    /// </summary>
    public void setting( double[] s )
    {
      System.Array.Copy( s, 0, summary, 0, double_count );
      summary[LINE_ID] = unique_ID;
      System.Array.Copy( summary, 0, anonymous, 0, LINE_ID_1 );
    }
  }
}
