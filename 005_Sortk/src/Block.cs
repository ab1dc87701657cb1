/*
 * Pairs an output line with its sort key, so lines can be ordered by key and printed back through
 * ToString. When two keys tie and this block was built with an ID, CompareTo reports its ID to
 * c.check, appends each block's ID to its key, compares again and then restores both plain keys.
 */
using System;

namespace Sortk
{
  public class Block : System.IComparable< Block >
  {
    const string EMPTY    = "";
    bool   add_ID;
    CheckID c;
    string details;
    string anonymous = EMPTY;
    string summary;
    string unique_ID = EMPTY;
    void anonymousSummary()
    {
      summary = anonymous;
    }
    void uniqueSummary()
    {
      summary = anonymous+unique_ID;
    }
    public Block( string d, string s )
    {
      details = d;
      summary = s;
      add_ID = false;
      anonymous = summary;
    }
    public Block( CheckID check_ID, string d, string s, string u )
    {
      c = check_ID;
      details = d;
      summary = s;
      unique_ID = u;
      add_ID = true;
      anonymous = summary;
    }
    public int CompareTo( Block b )
    {
      // String.Compare follows the current culture's ordering.
      int result = String.Compare( summary, b.summary );
      if( result==0 ) {
        if( add_ID ) {
          if( unique_ID != b.unique_ID ) {
            c.check( unique_ID );
            uniqueSummary();
            b.uniqueSummary();
            result = String.Compare( summary, b.summary );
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
  }
}
