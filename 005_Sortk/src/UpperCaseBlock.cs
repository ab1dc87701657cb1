/*
 * Pairs an output line with an uppercased sort key, so most keys that differ only in letter case
 * compare equal under the current culture. Ties between blocks with different IDs are reported to
 * c.check and broken by appending each ID to its key for one comparison.
 */
using System;

namespace Sortk
{
  public class UpperCaseBlock : System.IComparable< UpperCaseBlock >
  {
    const String EMPTY = "";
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
    public UpperCaseBlock( String d, String s )
    {
      details = d;
      summary = s.ToUpper();
      add_ID = false;
      anonymous = summary;
    }
    public UpperCaseBlock( CheckID check_ID, string d, string s, string u )
    {
      c = check_ID;
      details = d;
      // ToUpper uses the current culture; the ID appended in a tie-break is not uppercased.
      summary = s.ToUpper();
      unique_ID = u;
      add_ID = true;
      anonymous = summary;
    }
    public int CompareTo( UpperCaseBlock b )
    {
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
