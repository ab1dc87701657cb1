/*
 * Prints the program's version banner and, on request, a fixed list of example command lines with
 * a note for each, then returns the error code 1. The whole text is assembled in a StringBuilder
 * and written in one call, to standard error when loud is set and to standard output otherwise.
 * Nothing here parses or checks options; the examples are plain text.
 */
using System;
using System.Text;

namespace Sortk
{
  class Guide
  {
    /// <summary>
    /// Returned on every path, including when only the banner and the help pointer are shown.
    /// </summary>
    const int    ERROR_CODE  = 1;
    const String EMPTY       = "";
    /// <summary>
    /// Line breaks are written as CR LF on every platform rather than Environment.NewLine.
    /// </summary>
    const String DOUBLE_SPACED          = "\r\n\r\n";
    const String NEW_LINE               = "\r\n";
    /// <summary>
    /// versionNumber is only printed; loud picks the stream, not the content.
    /// </summary>
    public int versionGuide( double versionNumber, bool comments, bool loud )
    {
      string message;
      // Building into one buffer keeps the text together as a single write instead of many small
      // ones.
      StringBuilder record = new StringBuilder();
      record.Append( "Sortk C# Version " );
      // Append(double) formats with the current culture, so the decimal separator can differ
      // between machines.
      record.Append( versionNumber );
      record.Append( DOUBLE_SPACED );
      // comments selects the full example list; otherwise only a pointer to --help follows the
      // banner.
      if( comments ) {
        record.Append( "sortk -t, -o new csv       # Read csv to produce a new file. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -L -o new csv    # 0Dh is removed from every line. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, < csv > new      # Read csv to produce a new file. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -a4 -h1011 csv   # Compare in Field-1, Field-3 and Field-4. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -j2 csv          # Compare phrases in Field-2. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 csv        # Compare phrases in Field-2. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,3 csv        # Compare phrases from Field-2 to Field-3. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2 csv          # Compare phrases from Field-2 to finish. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k1 -$ csv       # Check if all lines share the field count. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -# csv     # Add ID to each summary. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,3 -# -! csv  # Report ID if any summaries match each other. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -% csv     # Produce manager.txt " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -8 csv     # UTF-8 " );
        record.Append( NEW_LINE );
        // The escaped quotes print literally, so the entity appears in quotes in the output.
        record.Append( "sortk -t, -k2,2 -A- csv    # Do not replace \"&amp;\" with &. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -B csv     # Replace \"&gt;\" with >. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -b csv     # Skip space in the first part of Field-2. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -c- csv    # Skip combining characters. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 --cope csv # --cope means -c- -p -e -o. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 --pic  csv # --pic means -c- -p -i. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -e csv     # EUC-JP " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -f csv     # EIGHT equals eight. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -g csv     # Compare 0.12 with 0.78 in Field-2. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -i csv     # Skip control characters. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -N csv     # Replace \"&#xC;\" with a form-feed character. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -n csv     # Compare 3456 with 9012 in Field-2. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -p csv     # H and I are omitted from ASCII characters. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -q csv     # Commas disappear if placed in quotes. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -r csv     # Arrange in descending order. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -S csv     # Strictly check </torvotec>. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -T csv     # Count ticks. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -u csv     # Display a line for each unique summary. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t, -k2,2 -y csv     # Do not remove temporary files. " );
        record.Append( NEW_LINE );
        // The doubled backslash prints \l exactly as the user must type it, not as an escape in
        // the output.
        record.Append( "sortk -t\\l -k2,2 file      # Wiki table " );
        record.Append( NEW_LINE );
        record.Append( "sortk -t\\l -k2,2 -x- csv   # Do not check if the file name includes .csv " );
        record.Append( NEW_LINE );
        // Likewise prints the escape \x7C as typed.
        record.Append( "sortk -t\\x7C -k2,2 file    # Wiki table " );
        record.Append( NEW_LINE );
        // The number is part of the example text; no limit is checked here.
        record.Append( "sortk -U131072 -k2,2 csv   # The number of lines shall not exceed 131072. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -v\\x1F -k2,3 csv     # 1Fh connects phrases from Field-2 to Field-3. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -w~ -k2,4 csv        # ~ is used as a quote. " );
        record.Append( NEW_LINE );
        record.Append( "sortk -V                   # version " );
        record.Append( NEW_LINE );
        record.Append( "sortk --help               # Display comments. " );
        record.Append( NEW_LINE );
        // Only the non-loud path writes to standard output, so only it can be captured with >.
        record.Append( "sortk -s --help > file     # Produce a help file. " );
        record.Append( NEW_LINE );
      }
      else {
        // Short form: the banner and the command that shows the full list.
        record.Append( "sortk --help" );
        record.Append( NEW_LINE );
      }
      message = record.ToString();
      // Console.WriteLine adds its own line break after the text, which already ends with one,
      // leaving a blank line at the end.
      if( loud ) {
        Console.Error.WriteLine( message );
      }
      else {
        Console.WriteLine( message );
      }
      return ERROR_CODE;
    }
  }
}
