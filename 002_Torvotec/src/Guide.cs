/*
 * Builds the version banner followed by either the full option help or a one-line pointer to
 * --help. It writes the result to standard error when loud is set and to standard output
 * otherwise.
 */
using System;
using System.Text;

namespace Torvotec
{
  internal class Guide
  {
    private const int  ERROR_CODE   = 1;
    private const string EMPTY      = "";
    private const string DOUBLE_SPACED = "\r\n\r\n";
    private const string NEW_LINE   = "\r\n";
    /// <summary>
    /// Returns ERROR_CODE, 1, in every case, whatever the flags are.
    /// </summary>
    public int versionGuide(double versionNumber, bool comments, bool loud)
    {
      string producing;
      StringBuilder producer = new StringBuilder();
      producer.Append("Torvotec Version ");
      // StringBuilder formats the double with the current culture, so 1.5 can print as "1,5". Two
      // CRLFs then leave one blank line after the banner.
      producer.Append(versionNumber);
      producer.Append(DOUBLE_SPACED);
      // comments selects the full option list; otherwise only the hint line follows the banner.
      if (comments) {
        producer.Append("torvotec                     # Read sutai.xml and arrange lines. ");     producer.Append(NEW_LINE);
        producer.Append("torvotec -A-                 # Do not replace \"&amp;\" with &. ");      producer.Append(NEW_LINE);
        producer.Append("torvotec -B                  # Replace \"&gt;\" with >. ");              producer.Append(NEW_LINE);
        producer.Append("torvotec -f                  # EIGHT equals eight. ");                  producer.Append(NEW_LINE);
        producer.Append("torvotec -o new              # Read sutai.xml to produce a new file. "); producer.Append(NEW_LINE);
        producer.Append("torvotec -o-                 # Display lines without producing a new file. "); producer.Append(NEW_LINE);
        producer.Append("torvotec -8 -o new           # UTF-8 ");                                producer.Append(NEW_LINE);
        producer.Append("torvotec -e -o new           # EUC-JP ");                               producer.Append(NEW_LINE);
        producer.Append("torvotec -L -o new           # 0Dh is removed from every line. ");      producer.Append(NEW_LINE);
        producer.Append("torvotec -N                  # Replace \"&#xC;\" with a form-feed character. "); producer.Append(NEW_LINE);
        producer.Append("torvotec -r                  # Arrange lines in descending order. ");    producer.Append(NEW_LINE);
        producer.Append("torvotec -S                  # Strictly check </torvotec>. ");             producer.Append(NEW_LINE);
        producer.Append("torvotec -T                  # Count ticks. ");                         producer.Append(NEW_LINE);
        producer.Append("torvotec -V                  # version ");                             producer.Append(NEW_LINE);
        producer.Append("torvotec --help              # Display comments. ");                    producer.Append(NEW_LINE);
        // The last help line gets no CRLF of its own; the WriteLine below supplies the platform
        // newline instead.
        producer.Append("torvotec -s --help > file    # Produce a help file. ");                 
      }
      else {
        producer.Append("torvotec --help");
        producer.Append(NEW_LINE);
      }
      producing = producer.ToString();
      if (loud) {
        System.Console.Error.WriteLine(producing);
      }
      else {
        System.Console.WriteLine(producing);
      }
      return ERROR_CODE;
    }
  }
}
