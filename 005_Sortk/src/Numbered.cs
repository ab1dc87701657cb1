/*
 * Splits a string into a leading part and its run of trailing ASCII digits, so the number can be
 * read back as an int. trimmed_sequence can then peel one more number from the leading part. Or,
 * with a final value from the second constructor, it makes that value the number. parameter,
 * number and subnumber read the result.
 */
using System;

namespace Sortk
{
  class Numbered
  {
    /// <summary>
    /// Equals int.MaxValue and marks that no final value was given.
    /// </summary>
    const int   FINAL            = 2147483647;
    const int   NOT_CONVERTED    = -1;
    const int   NOT_FOUND        = -1;
    const int   TRIMMING         = 1;
    const string FINAL_TERM      = "2147483647";
    const string N_0TO9          = "0123456789";
    bool trimmed;
    int  a_length;
    int  final;
    int  non_number_length;
    int  span;
    int  trimmed_sequence_length;
    //  parameter  number
    string f;
    //  final      final_term
    string ft;
    //  parameter  trimmed_number
    string pt;
    //  sequence
    string s;
    //  sequence   trimmed_number
    string st;
    int leadingNumbers( string full )
    {
      int s = full.Length;
      int i;
      for( i=0; i<s; i++ ) {
        int n;
        string  substring = full.Substring( i, TRIMMING );
        n = N_0TO9.IndexOf( substring );
        if( n<0 ) {
          break;
        }
      }
      return i;
    }
    /// <summary>
    /// An empty run or one beyond int range throws; the error goes to Error.handler and -1 is
    /// returned.
    /// </summary>
    int sequence_to_integer( string s )
    {
      int result = NOT_CONVERTED;
      try {
        result = System.Convert.ToInt32( s );
      }
      catch( System.FormatException e ) {
        Error.handler( e.ToString() );
      }
      catch( Exception e ) {
        Error.handler( e.ToString() );
      }
      return result;
    }
    /// <summary>
    /// Counts digits from the end, stopping at the first non-digit; "ab12" gives 2.
    /// </summary>
    int trailingNumbers( string full )
    {
      int s = full.Length;
      int i, j;
      for( i=0; i<s; i++ ) {
        int n;
        j = s-1-i;
        string  substring = full.Substring( j, TRIMMING );
        n = N_0TO9.IndexOf( substring );
        if( n<0 ) {
          break;
        }
      }
      return i;
    }
    /// <summary>
    /// Drops the last character of the leading part before looking for digits. For "x12-5", f is
    /// "x12-" and pt is "x12", so parameter gives "x", subnumber 12 and number 5. For "x-5" with
    /// final 9, no digits are found, so subnumber becomes 5 and number 9. An empty f makes
    /// Substring throw.
    /// </summary>
    public bool trimmed_sequence()
    {
      trimmed_sequence_length = f.Length-1;
      pt      = f.Substring( 0, trimmed_sequence_length        );
      int trailing = trailingNumbers( pt );
      if( trailing==0 ) {
        if( final == FINAL ) {
          trimmed = false;
        } else {
          //  finishing
          st = s;
          ft = f;
          s = final.ToString();
          trimmed = true;            //  OK
        }
      } else {
        span = trailing;
        non_number_length = trimmed_sequence_length-span;
        st      = pt.Substring( non_number_length        );
        ft      = pt.Substring( 0         , non_number_length        );
        trimmed = true;            //  OK
      }
      return trimmed;
    }
    public Numbered( string a )
    {
      trimmed = false;
      final = Numbered.FINAL;
      a_length          = a.Length;
      span              = trailingNumbers( a );
      non_number_length = a_length-span;
      s = a.Substring( non_number_length        );
      f = a.Substring( 0         , non_number_length        );
    }
    public Numbered( string a, int final )
    {
      trimmed = false;
      this.final = final;
      a_length          = a.Length;
      span              = trailingNumbers( a );
      non_number_length = a_length-span;
      s = a.Substring( non_number_length        );
      f = a.Substring( 0         , non_number_length        );
    }
    public string parameter()
    {
      if( trimmed ) {
        return ft;
      }
      return f;
    }
    public int number()
    {
      return sequence_to_integer( s );
    }
    public int subnumber()
    {
      int result = NOT_CONVERTED;
      if( trimmed ) {
        result = sequence_to_integer( st );
      }
      return result;
    }
  }
}
