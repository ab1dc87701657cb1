/*
 * Writes the current settings to a parameters text file as seventeen lines in a fixed order, each
 * value followed by tabs and a fixed label. Flags go through boolLine, which turns them into
 * option strings or "0"; numbers and names are written as they are, and the joint character is
 * written as its numeric code.
 */
using System;
using System.Text;
using System.IO;

namespace Sortk {

class PutText {
   const bool NO_APPENDING = false;
   const int NOT_CONVERTED = -1;
   const string EMPTY = "";
   const string ZERO = "0";

   /// <summary>
   /// Converts text to an int. Any exception is reported through Error.handler and answered with
   /// -1, so empty text also yields -1.
   /// </summary>
   int sequence_to_integer (string s) {
      int n = NOT_CONVERTED;
      try {
         n = Convert.ToInt32 (s);
      }
      catch (FormatException fe) {
         Error.handler (fe.ToString ());
      }
      catch (Exception e) {
         Error.handler (e.ToString ());
      }
      return n;
   }

   string boolLine (int lineNumber, bool b) {
      string s = EMPTY;

      switch (lineNumber) {
       case 2:
          if (b) {
             s = "-#";
          }
          else {
             s = ZERO;
          }
          break;
       case 3:
          if (b) {
             s = ZERO;
          }
          else {
             s = "-f";
          }
          break;
       case 4:
          if (b) {
             s = "-!";
          }
          else {
             s = ZERO;
          }
          break;
       case 8:
          if (b) {
             s = "-r";
          }
          else {
             s = ZERO;
          }
          break;
       case 9:
          if (b) {
             s = ZERO;
          }
          else {
             s = "-s";
          }
          break;
       case 10:
          if (b) {
             s = "-CRLF";
          }
          else {
             s = ZERO;
          }
          break;
       case 12:
          if (b) {
             s = "-B";
          }
          else {
             s = ZERO;
          }
          break;
       case 13:
          if (b) {
             s = ZERO;
          }
          else {
             s = "-A-";
          }
          break;
       case 14:
          if (b) {
             s = "-S";
          }
          else {
             s = ZERO;
          }
          break;
       case 17:
          if (b) {
             s = "-N";
          }
          else {
             s = ZERO;
          }
          break;
       default:
          break;
      }
      return s;
   }

   /// <summary>
   /// The parameter order is not the file's line order; the file order follows the Write calls
   /// below. Errors are reported and the writer closed, without rethrowing.
   /// </summary>
   public void producingText (string parameters_text, string new_name, string xml_name, int encoding, int joint_type, int line_count,
        int kind, char joint, bool add_ID, bool brackets, bool carriage_return,bool case_sensitive,
        bool descending, bool insert_both_bytes_and_nibbles, bool loud, bool replace_ampersand, bool report_ID, bool strictly_check) {
      // The joint is stored as its character code, so '_' is written as 95.
      int n = (int) joint;

      StreamWriter swriter = null;
      try {
         // The parameters file uses Encoding.Default and replaces any existing file.
         swriter = new StreamWriter (parameters_text, NO_APPENDING, Encoding.Default);
         swriter.Write (line_count);
         swriter.WriteLine ("\t\tlines");
         swriter.Write (boolLine (2,add_ID));
         swriter.WriteLine ("\t\t-#");
         swriter.Write (boolLine (3,case_sensitive));
         swriter.WriteLine ("\t\t-f");
         swriter.Write (boolLine (4,report_ID));
         swriter.WriteLine ("\t\t-!");
         // Names are written raw, followed by a single tab and a fixed label.
         swriter.Write (new_name);
         swriter.WriteLine ("\ttorvotec.txt");
         swriter.Write (xml_name);
         swriter.WriteLine ("\tsutai.xml");
         swriter.Write (encoding);
         swriter.WriteLine ("\t\tMS932");
         swriter.Write (boolLine (8,descending));
         swriter.WriteLine ("\t\t-r");
         swriter.Write (boolLine (9,loud));
         swriter.WriteLine ("\t\t-s");
         swriter.Write (boolLine (10,carriage_return));
         swriter.WriteLine ("\t\t-CRLF");
         swriter.Write (kind);
         swriter.WriteLine ("\t\tdecimals");
         swriter.Write (boolLine (12,brackets));
         swriter.WriteLine ("\t\t-B");
         swriter.Write (boolLine (13,replace_ampersand));
         swriter.WriteLine ("\t\t-A-");
         swriter.Write (boolLine (14,strictly_check));
         swriter.WriteLine ("\t\t-S");
         swriter.Write (joint_type);
         swriter.WriteLine ("\t\texclamation");
         swriter.Write (n);
         swriter.WriteLine ("\t\tjoint");
         swriter.Write (boolLine (17,insert_both_bytes_and_nibbles));
         swriter.WriteLine ("\t\t-N");
         swriter.Close ();
      }
      catch (IOException ioe) {
         Error.handler (ioe.ToString());
         if (swriter != null) swriter.Close ();
      }
      catch (Exception e) {
         Error.handler (e.ToString ());
         if (swriter != null) swriter.Close ();
      }
   }
}
}
