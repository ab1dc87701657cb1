/*
 * Splits a string into a leading part and the run of decimal digits at its end, as Program does to
 * read "-u3" as "-u" and 3. trimmed_sequence() can split the leading part once more after dropping
 * its last character, giving parameter() and subnumber() the earlier number. number() and
 * subnumber() convert through Convert.ToInt32 and give -1 when that fails.
 */
using System;

namespace Caltetia {

  class Numbered {
    private const string FINAL_TERM = "2147483647";
    private const string N_0TO9 = "0123456789";

    private const int NOT_FOUND = -1;
    private const int NOT_CONVERTED = -1;

    private const int FINAL = Int32.MaxValue;
    private const int TRIMMING = 1;

    //  ------------------------------------------------

    private int leadingNumbers(string full) {
      // Counts digits from the start up to the first non-digit; "12ab" gives 2 and "" gives 0.
      int count = full.Length;

      int index;
      for (index = 0; index < count; index++) {
        string a = full.Substring(index, TRIMMING);

        int i = N_0TO9.IndexOf(a);

        if (NOT_FOUND < i) {
        }
        else {
          break;
        }
      }
      return index;
    }

    //  ------------------------------------------------

    private int sequence_to_integer(string s) {

      // A bare "-u" leaves the text empty, which throws FormatException, and "9999999999"
      // overflows int; both return -1 after overwriting error.txt.
      int i = NOT_CONVERTED;
      try {
        i = Convert.ToInt32(s);
      }
      catch (FormatException e) {
        Error.handler(e.ToString());
      }
      catch (Exception e) {
        Error.handler(e.ToString());
      }

      return i;
    }

    //  ------------------------------------------------

    private int trailingNumbers(string full) {

      // Walks back from the end; "-u12" gives 2, and text ending in a non-digit gives 0, leaving s
      // empty.
      int count = full.Length;

      int index, left;
      for (index = 0; index < count; index++) {
        left = count - 1 - index;
        string a = full .Substring(left ,TRIMMING);

        int i = N_0TO9.IndexOf(a);

        if (NOT_FOUND < i) {
        }
        else {
          break;
        }
      }

      return index;
    }

    //  ------------------------------------------------

    private bool trimmed = false;
    private int a_length;
    private int final;
    private int non_number_length;
    private int span;
    private int trimmed_sequence_length;
    private string f;
    private string ft;
    private string pt;
    private string s;
    private string st;
    
    public bool trimmed_sequence() {
   
      // f must not be empty, or the length is -1 and Substring throws. Example: "ab12-34" gives pt
      // "ab12", st "12" and ft "ab".
      trimmed_sequence_length = f.Length - TRIMMING;
      pt = f.Substring(0, trimmed_sequence_length);
      
      int span = trailingNumbers(pt);
      if (span == 0) {
        // With no digits before the dropped character, a split happens only when final is not
        // Int32.MaxValue: "ab-34" with final 99 gives ft "ab-", st "34" and s "99".
        if (this.final == FINAL) {
          trimmed = false;
        }
        else {
          st = s;
          ft = f;
          s = this.final.ToString();
          trimmed = true;
        }
      }
      else {
        this.span = span;
        non_number_length = trimmed_sequence_length - span;
        st = pt.Substring(non_number_length);
        ft = pt.Substring(0, non_number_length);
        trimmed = true;
      }

      return trimmed;
    }
    
    public Numbered(string a) {
      trimmed = false;
      final = FINAL;
      a_length = a.Length;
      span = trailingNumbers(a);
      non_number_length = a_length - span;
      s = a.Substring(non_number_length);
      f = a.Substring(0, non_number_length);
    }

    public Numbered(string a, int final) {
      trimmed = false;
      this.final = final;
      a_length = a.Length;
      span = trailingNumbers(a);
      non_number_length = a_length - span;
      s = a.Substring(non_number_length);
      f = a.Substring(0, non_number_length);
    }

    public string parameter() {
      if (trimmed) {
        return ft;
      }

      return f;
    }

    public int number() {

      return sequence_to_integer(s);
    }

    public int subnumber() {
      int i = NOT_CONVERTED;

      if (trimmed) {
        i = sequence_to_integer(st);
      }

      return i;
    }
  }
}
