/*
 * Reads delimited text lines from standard input and turns each one into a per-line summary.
 * Depending on the method called, it either reports lines whose field count differs from the first
 * line, writes the summaries as XML records to sutai.xml, or sorts them and prints them to the
 * console. The constructor fixes the input encoding, field pattern, joint, quote and separator
 * characters, and the line limit. Each public method then reads standard input line by line with
 * those settings, building a fresh SegmentedSummary, RemoveControl, ExceptDakuten or
 * ExceptDakutenEUC for every line. The XML methods append elements to one XmlDocument owned by the
 * instance and serialise it once input ends; the console methods collect Block or UpperCaseBlock
 * objects, sort them, may drop adjacent duplicates, and print them forwards or backwards. Most
 * methods pick their helper constructor from field_count and from whether the pattern contains the
 * clear character.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Sortk
{
  /// <summary>
  /// Settings are fixed by the constructor and only read afterwards; the exception is the XML tree
  /// in x, which every XML method extends. Each method reads standard input from wherever the
  /// previous call left it, so a second call on the same input sees only the lines not yet read.
  /// </summary>
  class StandardInput
  {
    private const bool LISTED = true;
    /// <summary>
    /// Passed as StreamWriter's append flag, so each XML method truncates sutai.xml and writes it
    /// from the start instead of adding to a file left by an earlier run.
    /// </summary>
    private const bool NO_APPENDING = false;

    /// <summary>
    /// A pattern containing this character makes full_house false. That sends byte-sized field
    /// counts to the helper constructors that also take the pattern.
    /// </summary>
    private const char CLEAR = '0';
    /// <summary>
    /// Handed to unite, phraseElement and compactCombo by the skipping methods. It is a space, the
    /// same value as GAP.
    /// </summary>
    private const char JOINT = ' ';
    /// <summary>
    /// The character postediting trades for '!', and also the one it writes in place of the joint
    /// character.
    /// </summary>
    private const char GAP = ' ';

    /// <summary>
    /// Default pair handed to ExceptDakuten and ExceptDakutenEUC. The except-dakuten methods keep
    /// these values unless their substituted flag is set.
    /// </summary>
    private const char DAKUTEN = '\u00DE';
    private const char HAN_DAKUTEN = '\u00DF';
    /// <summary>
    /// Letters used instead of DAKUTEN and HAN_DAKUTEN when substituted is true. The swap is made
    /// once per call, so it applies to every line of that call.
    /// </summary>
    private const char REDEFINED_DAKUTEN = 'H';
    private const char REDEFINED_HAN_DAKUTEN = 'I';

    /// <summary>
    /// Returned by counting and the XML methods in place of the line count, and by the console
    /// methods in place of 0, whenever an exception was caught. counting also returns it when input
    /// is empty from the start.
    /// </summary>
    private const int ERROR_CODE = -1;

    /// <summary>
    /// Starting value of production_previous, the last string kept by the console methods'
    /// duplicate filter.
    /// </summary>
    private const string EMPTY = "";

    /// <summary>
    /// A relative name, so the file is created in the process's current working directory, not next
    /// to the executable.
    /// </summary>
    private const string SUTAI_XML = "sutai.xml";
    /// <summary>
    /// The XmlDocument holds only the root element, so the declaration and the stylesheet
    /// instruction are written as raw text before OuterXml. No line breaks are added, so the header
    /// and all records end up on a single line of the file.
    /// </summary>
    private const string XML_VERSION_ENCODING = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
    private const string XML_STYLESHEET_TYPE = "<?xml-stylesheet type=\"text/xsl\" href=\"sutai.xsl\" ?>";

    /// <summary>
    /// True when pattern contains no CLEAR character. It is set once in the constructor and never
    /// changed.
    /// </summary>
    private bool full_house;
    /// <summary>
    /// Passed unchanged to every helper constructor in every method.
    /// </summary>
    private bool remove_separators;
    /// <summary>
    /// Given to each helper through setting(joint, quote). postediting also reads it and turns it
    /// into a space.
    /// </summary>
    private char joint;
    private char quote;
    private char separator;
    private Encoding encoded;
    /// <summary>
    /// Values up to 255 are narrowed to a byte for the byte-taking helper constructors. Above 255
    /// the int-taking constructors are used, and those always receive pattern as well.
    /// </summary>
    private int field_count;
    /// <summary>
    /// Every loop raises line_count before comparing it with this limit, so the line numbered
    /// upper_limit + 1 is read and then dropped. A limit of 0 or less stops the loops at the first
    /// line, except that counting still measures its first line.
    /// </summary>
    private int upper_limit;
    private string pattern;
    /// <summary>
    /// Owner document for every element the helpers build. An element has to be created by this
    /// document before it can be appended to sutai.
    /// </summary>
    private XmlDocument x;
    /// <summary>
    /// Holds only the most recent element, between its creation and the AppendChild call.
    /// </summary>
    private XmlElement record;
    /// <summary>
    /// Root element named sutai_xml, created and attached once in the constructor. Records are
    /// appended to it and never removed.
    /// </summary>
    private XmlElement sutai;
    /// <summary>
    /// Maps the text returned by unite() for console output. Each space (GAP) becomes '!', each '!'
    /// becomes a space, and any other occurrence of the joint character becomes a space. The switch
    /// runs first and uses continue, so a mapped character never reaches the joint test. As a
    /// result, a joint that is itself a space is turned into '!', not kept. Example with joint set
    /// to a tab: the characters a, space, b, tab, !, c become "a!b  c".
    /// </summary>
    private string postediting(string s)
    {
      StringBuilder a_string_builder = new StringBuilder();

      for (int i = 0; i < s.Length; i++)
      {
        char c = s[i];

        // The two-way swap of space and '!' has to come before the joint test; moving it after
        // would let a space joint turn spaces back into spaces.
        switch (c)
        {
          case GAP:
            a_string_builder.Append('!');
            continue;
          case '!':
            a_string_builder.Append(GAP);
            continue;
          default:
            break;
        }

        // Only reached for characters other than space and '!', so a joint of either of those
        // never takes this branch.
        if (c == joint)
        {
          a_string_builder.Append(GAP);
        }
        else
        {
          a_string_builder.Append(c);
        }
      }

      // The output always has exactly the same length as the input, because each character maps to
      // exactly one character.
      return a_string_builder.ToString();
    }
    /// <summary>
    /// Encoding.UTF8 carries a byte-order mark, so each sutai.xml written through it starts with
    /// that mark ahead of the XML declaration.
    /// </summary>
    Encoding UTF_8 = Encoding.UTF8;

    /// <summary>
    /// Stores the run settings and prepares the XML root that the file-writing methods fill. The
    /// parameters, in order, are: input encoding, field pattern, joint, quote and separator
    /// characters, field count, line limit, and the remove-separators flag. pattern must not be
    /// null, because IndexOf is called on it here.
    /// </summary>
    public StandardInput(Encoding e, string p, char j, char qu, char s, int c, int u, bool v)
    {
      encoded = e;
      // Console.InputEncoding is process-wide, so this setting decides how every later
      // Console.ReadLine decodes standard input, in this class and elsewhere.
      Console.InputEncoding = encoded;
      pattern = p;
      joint = j;
      quote = qu;
      separator = s;
      field_count = c;
      upper_limit = u;
      remove_separators = v;

      // full_house is true only when the pattern contains no CLEAR character. For example, "111"
      // gives true and "101" gives false. The byte-sized branches read it to choose between helper
      // constructors with and without the pattern.
      full_house = pattern.IndexOf(CLEAR) >= 0? false : true;

      // The document and its root are created once per instance and never reset. Records appended
      // by an earlier XML method call stay in the tree and are serialised again by any later call
      // on the same instance.
      x = new XmlDocument();
      sutai = x.CreateElement("sutai_xml");
      x.AppendChild(sutai);
    }
    /// <summary>
    /// Compares every line's field count with the first line's. The count comes from fieldCount()
    /// after segmented_summary(line); each later line whose count differs is written to standard
    /// output unchanged. Returns the number of lines read, or ERROR_CODE when there is no input or
    /// an exception was caught. Only the first line skips the upper_limit check, so it is always
    /// measured even with a limit of 0.
    /// </summary>
    public int counting()
    {
      byte b;
      int m, n;
      int line_count = 0;

      try
      {
        SegmentedSummary segmented_summary;
        string line;

        // In this method the byte branch ignores full_house and always uses the constructor
        // without a pattern. Only counts above 255 bring the pattern in.
        if (field_count <= 255)
        {
          // Only reached with field_count at most 255, so values from 0 to 255 pass through the
          // cast unchanged.
          b = (byte) field_count;

          line = Console.ReadLine();

          // An input with no lines returns ERROR_CODE at once, without any message from
          // Error.handler.
          if (line == null)
          {
            return ERROR_CODE;
          }

          // The first line is counted but not compared with upper_limit.
          line_count++;
          segmented_summary = new SegmentedSummary(separator, b, remove_separators);
          // Every helper in this class gets setting(joint, quote) before it processes the line, so
          // the joint and quote characters are in place when the line is examined.
          segmented_summary.setting(joint, quote);
          segmented_summary.segmented_summary(line);
          // m is taken from the first line and never updated. With per-line counts 3, 3, 4, 3,
          // only the third line is printed.
          m = segmented_summary.fieldCount();
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            // line_count is raised before this test. With upper_limit 10, the eleventh line is
            // read and counted but not examined, and the method returns 11.
            if (line_count > upper_limit)
            {
              break;
            }
            segmented_summary = new SegmentedSummary(separator, b, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            n = segmented_summary.fieldCount();
            if (n != m)
            {
              // Mismatched lines are written exactly as read, with no line number or field count
              // attached.
              Console.WriteLine(line);
            }
          }
        }
        else
        {
          line = Console.ReadLine();

          if (line == null)
          {
            return ERROR_CODE;
          }

          line_count++;
          // Above 255 the int constructor receives the pattern and the full field_count, whatever
          // full_house says.
          segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
          segmented_summary.setting(joint, quote);
          segmented_summary.segmented_summary(line);
          m = segmented_summary.fieldCount();
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            n = segmented_summary.fieldCount();
            if (n != m)
            {
              Console.WriteLine(line);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        // Both catches log through Error.handler and replace the count with ERROR_CODE. Lines
        // already echoed before the exception stay written.
        line_count = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
      }

      // On a normal end this is the number of lines read, including the one that reached the
      // limit.
      return line_count;
    }
    /// <summary>
    /// Writes sutai.xml with one record for each line on which uniqueCombo returns true. Each line
    /// goes through segmented_summary, then uniqueCombo with a set that lives for the whole call,
    /// and phraseElement builds the record when the answer is true. The file is opened and given
    /// its header first, but records are serialised only after input ends. Returns the lines read
    /// (upper_limit + 1 if the limit stopped the loop) or ERROR_CODE on an exception.
    /// </summary>
    public int line_for_each_summary()
    {
      byte b;
      // A new set for each call, handed to every line's uniqueCombo, so nothing carries over from
      // another method or an earlier call.
      HashSet<string> unique_summary = new HashSet<string>();
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        // Opening with NO_APPENDING truncates any existing sutai.xml before a single line is read.
        // If an exception follows, the file keeps only the two header strings, because OuterXml is
        // written only after the loop.
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        // Three helper constructors are used: byte count without pattern when full_house is true,
        // byte count with pattern otherwise, and int count with pattern above 255.
        if (field_count <= 255)
        {
          b = (byte) field_count;

          // full_house is true, meaning no CLEAR in the pattern, so the helper is built without
          // it.
          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // A line for which uniqueCombo returns false still counts toward upper_limit but
              // produces no record.
              if (segmented_summary.uniqueCombo(unique_summary) == true)
              {
                // phraseElement receives x, so the element it creates belongs to this document and
                // can be appended to sutai.
                record = segmented_summary.phraseElement(x, line);
                sutai.AppendChild(record);
              }
            }
            // The whole tree is held in memory until input ends and is then written in one piece.
            // This includes any records an earlier call on this instance appended to sutai.
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              // The pattern contains CLEAR, so it is passed along with the byte count.
              segmented_summary = new SegmentedSummary(pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              if (segmented_summary.uniqueCombo(unique_summary) == true)
              {
                record = segmented_summary.phraseElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            // Above 255 the pattern is always passed, together with the int count.
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            if (segmented_summary.uniqueCombo(unique_summary) == true)
            {
              record = segmented_summary.phraseElement(x, line);
              sutai.AppendChild(record);
            }
          }
          sw.Write(x.OuterXml);
        }

        // Close flushes the StreamWriter's buffer. Without it, the tail of the XML could remain
        // unwritten.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        // Closing in each catch releases the file on failure too. sw is null only if the
        // StreamWriter constructor itself threw.
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Follows the same flow as line_for_each_summary, with a different per-line step. Each line
    /// gets a fresh FieldsList passed into the helper's constructor, extracting_double_from_field
    /// replaces segmented_summary, uniqueFieldsList makes the keep-or-skip decision, and
    /// doubleElement builds the record. The return value and the file handling match the other XML
    /// methods.
    /// </summary>
    public int line_for_each_double_summary()
    {
      byte b;
      // Lives for the whole call; here uniqueFieldsList receives it instead of uniqueCombo.
      HashSet<string> unique_summary = new HashSet<string>();
      FieldsList the_fields;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              // A new FieldsList for each line, so no list object is shared between lines.
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              // The double extraction takes the place of segmented_summary. Both the uniqueness
              // test and the record then come from the FieldsList-based calls.
              segmented_summary.extracting_double_from_field(line);
              if (segmented_summary.uniqueFieldsList(unique_summary) == true)
              {
                // doubleElement also receives x as owner, and the raw line is passed unchanged.
                record = segmented_summary.doubleElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // full_house is false here, so the pattern joins the FieldsList, separator and byte
              // count.
              segmented_summary = new SegmentedSummary(the_fields, pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_double_from_field(line);
              if (segmented_summary.uniqueFieldsList(unique_summary) == true)
              {
                record = segmented_summary.doubleElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            the_fields = new FieldsList();
            // Above 255 the int-taking constructor with the pattern is used, as in every method of
            // this class.
            segmented_summary = new SegmentedSummary(the_fields, pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.extracting_double_from_field(line);
            if (segmented_summary.uniqueFieldsList(unique_summary) == true)
            {
              record = segmented_summary.doubleElement(x, line);
              sutai.AppendChild(record);
            }
          }
          sw.Write(x.OuterXml);
        }

        // The file is complete only after this Close, which comes after OuterXml has been written.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Same as line_for_each_double_summary, except that extracting_integer_from_field does the
    /// per-line extraction and integerElement builds each record. Only lines for which
    /// uniqueFieldsList returns true become records, and the set used for that check is new for
    /// each call.
    /// </summary>
    public int line_for_each_integer_summary()
    {
      byte b;
      // Per-call set handed to uniqueFieldsList for every line.
      HashSet<string> unique_summary = new HashSet<string>();
      FieldsList the_fields;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              // A fresh list per line, passed into the helper's constructor.
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              // The integer extraction is the only per-line step that differs from the double
              // variant.
              segmented_summary.extracting_integer_from_field(line);
              // When this returns false the line is skipped but still counts toward the limit.
              if (segmented_summary.uniqueFieldsList(unique_summary) == true)
              {
                // integerElement gets the owner document and the original line text.
                record = segmented_summary.integerElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // The pattern-taking byte constructor, used when the pattern contains CLEAR.
              segmented_summary = new SegmentedSummary(the_fields, pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_integer_from_field(line);
              if (segmented_summary.uniqueFieldsList(unique_summary) == true)
              {
                record = segmented_summary.integerElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            the_fields = new FieldsList();
            // Count above 255: int constructor with the pattern.
            segmented_summary = new SegmentedSummary(the_fields, pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.extracting_integer_from_field(line);
            if (segmented_summary.uniqueFieldsList(unique_summary) == true)
            {
              record = segmented_summary.integerElement(x, line);
              sutai.AppendChild(record);
            }
          }
          sw.Write(x.OuterXml);
        }

        // Close flushes the record tree written just before.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        // Releases the file after a failure; the caller sees ERROR_CODE.
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Writes one phraseElement record for every processed line, with no duplicate check. Records
    /// are appended in the order the lines are read. Returns the lines read or ERROR_CODE.
    /// </summary>
    public int selecting()
    {
      byte b;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // Unlike line_for_each_summary, no uniqueCombo call sits between the summary and the
              // record, so repeated lines give repeated records.
              record = segmented_summary.phraseElement(x, line);
              sutai.AppendChild(record);
            }
            // Serialised once, after the last line or after the limit was reached.
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              // Byte count with pattern, because full_house is false.
              segmented_summary = new SegmentedSummary(pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              record = segmented_summary.phraseElement(x, line);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            // int count with pattern above 255.
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            record = segmented_summary.phraseElement(x, line);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Flushes and closes sutai.xml on the normal path.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        // The file is closed in both catch blocks, so it is released even when ERROR_CODE is
        // returned.
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like selecting, but each line goes through extracting_double_from_field with its own
    /// FieldsList, and doubleElement builds the record. Every processed line yields exactly one
    /// record, in input order.
    /// </summary>
    public int selecting_doubles()
    {
      byte b;
      FieldsList the_fields;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              // A new FieldsList per line, bound to the new helper through its constructor.
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_double_from_field(line);
              // Built unconditionally, with no uniqueFieldsList call, so duplicates are kept.
              record = segmented_summary.doubleElement(x, line);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // The pattern-taking byte constructor, chosen when the pattern holds CLEAR.
              segmented_summary = new SegmentedSummary(the_fields, pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_double_from_field(line);
              record = segmented_summary.doubleElement(x, line);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            the_fields = new FieldsList();
            // Counts above 255 use the int constructor with the pattern.
            segmented_summary = new SegmentedSummary(the_fields, pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.extracting_double_from_field(line);
            record = segmented_summary.doubleElement(x, line);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Writes out any buffered text and releases the file.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like selecting_doubles, but with extracting_integer_from_field and integerElement. One
    /// record per processed line, in input order, with no duplicate filtering.
    /// </summary>
    public int selecting_integers()
    {
      byte b;
      FieldsList the_fields;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              // Fresh FieldsList for every line.
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_integer_from_field(line);
              // Every line that passes the limit check becomes a record.
              record = segmented_summary.integerElement(x, line);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // The byte count travels with the pattern when full_house is false.
              segmented_summary = new SegmentedSummary(the_fields, pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_integer_from_field(line);
              record = segmented_summary.integerElement(x, line);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            the_fields = new FieldsList();
            // int count and pattern above 255.
            segmented_summary = new SegmentedSummary(the_fields, pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.extracting_integer_from_field(line);
            record = segmented_summary.integerElement(x, line);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Close on success; the catch blocks close on failure.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like selecting, but phraseElement also receives line_count as a record number. Every line
    /// read is counted, including ones that produce identical records, so the numbers equal the
    /// lines' positions in the input (1, 2, 3, ...), with no gaps.
    /// </summary>
    public int selecting_adding_ID()
    {
      byte b;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // line_count has already been raised for this line, so the first record gets 1.
              record = segmented_summary.phraseElement(x, line, line_count);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // Same numbering as the full_house branch: the count already includes the current
              // line.
              record = segmented_summary.phraseElement(x, line, line_count);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            // Above 255 the record number is passed the same way.
            record = segmented_summary.phraseElement(x, line, line_count);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // The finished tree, numbers included, is on disk only after this call.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like selecting_doubles, but doubleElement also receives line_count. Because every line read
    /// becomes a record, the numbers run 1, 2, 3 and so on without gaps up to the last processed
    /// line.
    /// </summary>
    public int selecting_doubles_adding_ID()
    {
      byte b;
      FieldsList the_fields;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_double_from_field(line);
              // line_count already includes this line, so the first record gets 1.
              record = segmented_summary.doubleElement(x, line, line_count);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_double_from_field(line);
              // Pattern-taking byte constructor; the record number is handled the same way.
              record = segmented_summary.doubleElement(x, line, line_count);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            the_fields = new FieldsList();
            segmented_summary = new SegmentedSummary(the_fields, pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.extracting_double_from_field(line);
            // Above 255 the record numbering is unchanged.
            record = segmented_summary.doubleElement(x, line, line_count);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Closes sutai.xml after the numbered records are written.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like selecting_integers, but integerElement also receives line_count. Every processed line
    /// becomes one numbered record, so the numbers match input line positions.
    /// </summary>
    public int selecting_integers_adding_ID()
    {
      byte b;
      FieldsList the_fields;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_integer_from_field(line);
              // The number passed is the 1-based position of this line in the input.
              record = segmented_summary.integerElement(x, line, line_count);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              segmented_summary = new SegmentedSummary(the_fields, pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.extracting_integer_from_field(line);
              // Same call with the pattern-taking helper.
              record = segmented_summary.integerElement(x, line, line_count);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            the_fields = new FieldsList();
            segmented_summary = new SegmentedSummary(the_fields, pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.extracting_integer_from_field(line);
            // Above 255: int helper with pattern, same numbering.
            record = segmented_summary.integerElement(x, line, line_count);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Flushes the numbered records and closes the file.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like selecting, but phraseElement is called with JOINT as an extra argument. Each processed
    /// line gives one record in input order, and there is no duplicate check.
    /// </summary>
    public int skipping()
    {
      byte b;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // JOINT, a space, is the only difference from selecting's call; the summary steps
              // before it are identical.
              record = segmented_summary.phraseElement(x, line, JOINT);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // Same JOINT argument with the pattern-taking helper.
              record = segmented_summary.phraseElement(x, line, JOINT);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            // Above 255 the JOINT argument is passed the same way.
            record = segmented_summary.phraseElement(x, line, JOINT);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Closes the file after the records built with JOINT are written.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Combines skipping and selecting_adding_ID: phraseElement receives both the line number and
    /// JOINT. Each processed line gives one record, numbered by its position in the input.
    /// </summary>
    public int skipping_adding_ID()
    {
      byte b;
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // Argument order is document, line, number, then JOINT.
              record = segmented_summary.phraseElement(x, line, line_count, JOINT);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // Same four-argument call for the pattern-taking helper.
              record = segmented_summary.phraseElement(x, line, line_count, JOINT);
              sutai.AppendChild(record);
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            // Above 255 the record again gets the line number and JOINT.
            record = segmented_summary.phraseElement(x, line, line_count, JOINT);
            sutai.AppendChild(record);
          }
          sw.Write(x.OuterXml);
        }

        // Writes the buffered numbered records out.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Like line_for_each_summary, but compactCombo(JOINT) runs on each helper before uniqueCombo.
    /// Whatever state compactCombo changes is therefore what the uniqueness test sees. Lines for
    /// which uniqueCombo returns false are counted but give no record.
    /// </summary>
    public int skipping_showing_line_for_each_summary()
    {
      byte b;
      // New per call; every line's uniqueCombo receives it.
      HashSet<string> unique_summary = new HashSet<string>();
      int line_count = 0;
      StreamWriter sw = null;

      try
      {
        SegmentedSummary segmented_summary;
        string line;
        sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
        sw.Write(XML_VERSION_ENCODING);
        sw.Write(XML_STYLESHEET_TYPE);

        if (field_count <= 255)
        {
          b = (byte) field_count;

          if (full_house == true)
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // Must stay between segmented_summary and uniqueCombo; moving it after the test
              // would make the test see the helper's state before compactCombo.
              segmented_summary.compactCombo(JOINT);
              // A true result adds one record; false skips the line.
              if (segmented_summary.uniqueCombo(unique_summary) == true)
              {
                // Unlike the skipping methods, phraseElement gets no JOINT argument here; JOINT is
                // used only through compactCombo.
                record = segmented_summary.phraseElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              segmented_summary = new SegmentedSummary(pattern, separator, b, remove_separators);
              segmented_summary.setting(joint, quote);
              segmented_summary.segmented_summary(line);
              // The same order of calls for the pattern-taking helper.
              segmented_summary.compactCombo(JOINT);
              if (segmented_summary.uniqueCombo(unique_summary) == true)
              {
                record = segmented_summary.phraseElement(x, line);
                sutai.AppendChild(record);
              }
            }
            sw.Write(x.OuterXml);
          }
        }
        else
        {
          while(true)
          {
            line = Console.ReadLine();
            if (line == null)
            {
              break;
            }
            line_count++;
            if (line_count > upper_limit)
            {
              break;
            }
            segmented_summary = new SegmentedSummary(pattern, field_count, separator, remove_separators);
            segmented_summary.setting(joint, quote);
            segmented_summary.segmented_summary(line);
            // Above 255: the same compactCombo step before the uniqueness test.
            segmented_summary.compactCombo(JOINT);
            if (segmented_summary.uniqueCombo(unique_summary) == true)
            {
              record = segmented_summary.phraseElement(x, line);
              sutai.AppendChild(record);
            }
          }
          sw.Write(x.OuterXml);
        }

        // Closes the file once the tree has been written.
        sw.Close();
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        line_count = ERROR_CODE;
        if (sw != null) sw.Close();
      }

      return line_count;
    }
    /// <summary>
    /// Prints the lines to standard output in sorted order instead of writing XML. Each line is
    /// handled by a RemoveControl (setting, editing, unite), its text is passed through
    /// postediting, and the result is stored with the raw line in a Block. When add_ID is set, each
    /// Block also gets the line number and the shared CheckID. After reading, the blocks are
    /// sorted, adjacent duplicate strings may be dropped, and the output is printed forwards or
    /// backwards.
    /// </summary>
    public int shift_jis_selecting(bool add_ID, bool descending, bool report_ID, bool unique_summary)
    {
      Block block;
      byte b;
      // One CheckID per call, shared by every Block built with an ID. reportID is called on it
      // only when both add_ID and report_ID are true.
      CheckID check_ID = new CheckID();
      FieldsList the_fields;
      int error_code = 0;
      // Counts lines for the limit and for the IDs. error_code stays 0 unless an exception
      // sets it to -1, so a successful run returns 0 whatever the line count.
      int line_count = 0;
      // Holds every processed line's block until input ends, so memory grows with the number of
      // lines.
      List<Block> block_List = new List<Block>();
      // The strings that will actually be printed, after the optional duplicate filter.
      List<string> string_List = new List<string>();
      RemoveControl remove_control;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;

      try
      {
        // add_ID only selects the Block constructor; reading, editing and the limit check are the
        // same in both halves.
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                // unite() returns the edited fields as one string, and postediting swaps spaces
                // and '!' and turns joint characters into spaces before the Block stores the
                // result.
                production = postediting(remove_control.unite());
                // The line number is passed as a string. With add_ID false, the two-argument Block
                // below gets no number and no CheckID.
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // Byte count with pattern, because the pattern contains CLEAR.
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite());
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // Counts above 255 go to the int constructor with the pattern.
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              production = postediting(remove_control.unite());
              block = new Block(check_ID, line, production, line_count.ToString());
              block_List.Add(block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite());
                // No ID and no CheckID: only the raw line and its edited text.
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite());
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              production = postediting(remove_control.unite());
              block = new Block(line, production);
              block_List.Add(block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        // An exception ends reading but not the method; the lines gathered so far still go through
        // sorting and printing.
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // List.Sort uses Block's own comparison and is not stable, so blocks that compare equal may
      // come out in any relative order.
      block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < block_List.Count; i++)
        {
          production_next = block_List[i].ToString();
          // Only a string equal to the one just kept is dropped. If the sorted strings are A, A,
          // B, A, the output is A, B, A, so duplicates disappear only where the Block ordering
          // places equal strings next to each other.
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        // Without the filter, every block's ToString is printed, so a repeated line appears as
        // many times as it was read.
        block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      // Descending walks the kept strings backwards, so the filter's result is the same and the
      // order is the exact reverse of the ascending output.
      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      // 0 on success even when input was empty, unlike counting; ERROR_CODE only after an
      // exception.
      return error_code;
    }
    /// <summary>
    /// Follows the flow of shift_jis_selecting, but each line is edited by an ExceptDakuten that
    /// also receives the two dakuten characters. substituted chooses 'H' and 'I' instead of the
    /// defaults before any line is read, so the whole call uses one pair. Sorting, the optional
    /// duplicate filter, the print direction and the ID report work as in the other console
    /// methods.
    /// </summary>
    public int shift_jis_selecting_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      Block block;
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      List<Block> block_List = new List<Block>();
      List<string> string_List = new List<string>();
      ExceptDakuten except_dakuten;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;

      // Chosen once, outside the loop and the try, so every helper in this call is built with the
      // same pair.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // The two dakuten characters come last in every ExceptDakuten constructor, after
                // the remove-separators flag.
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // unite() without JOINT, as in the other selecting methods; postediting then maps
                // spaces, '!' and the joint.
                production = postediting(except_dakuten.unite());
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // The pattern-taking form of ExceptDakuten, used when full_house is false.
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite());
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // Above 255 the int-count form gets the pattern as well as the dakuten pair.
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              production = postediting(except_dakuten.unite());
              block = new Block(check_ID, line, production, line_count.ToString());
              block_List.Add(block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite());
                // Without add_ID the block holds only the raw line and the edited text.
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite());
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              production = postediting(except_dakuten.unite());
              block = new Block(line, production);
              block_List.Add(block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Runs after the try, so blocks read before an exception are still printed.
      block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < block_List.Count; i++)
        {
          production_next = block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      // ERROR_CODE only if an exception was caught during reading; otherwise 0.
      return error_code;
    }
    /// <summary>
    /// The same as shift_jis_selecting, except that each line's raw text and edited text are stored
    /// in an UpperCaseBlock instead of a Block. Sorting, and the string compared by the duplicate
    /// filter, therefore come from UpperCaseBlock's own comparison and ToString. Editing still uses
    /// RemoveControl with unite() and postediting.
    /// </summary>
    public int shift_jis_selecting_for_case_insensitive_search(bool add_ID, bool descending, bool report_ID, bool unique_summary)
    {
      byte b;
      CheckID check_ID = new CheckID();
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      // Sorted with the default comparer of UpperCaseBlock, so the final order depends on that
      // class alone.
      List<UpperCaseBlock> upper_case_block_List = new List<UpperCaseBlock>();
      List<string> string_List = new List<string>();
      RemoveControl remove_control;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;
      UpperCaseBlock upper_case_block;

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite());
                // Same four arguments as Block: shared CheckID, raw line, edited text, and the
                // line number as a string.
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                // The edited text is produced exactly as in shift_jis_selecting; only the
                // container type differs.
                production = postediting(remove_control.unite());
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              production = postediting(remove_control.unite());
              upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite());
                // Without add_ID the two-argument constructor is used, as for Block.
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite());
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              production = postediting(remove_control.unite());
              upper_case_block = new UpperCaseBlock(line, production);
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Not a stable sort; equal blocks may appear in any relative order.
      upper_case_block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < upper_case_block_List.Count; i++)
        {
          // The filter compares the printed strings, so two blocks that sort as equal but print
          // differently are both kept.
          production_next = upper_case_block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        upper_case_block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          // Reports on the CheckID shared by all numbered blocks of this call.
          check_ID.reportID();
        }
      }

      return error_code;
    }
    /// <summary>
    /// Combines the ExceptDakuten editing of shift_jis_selecting_except_dakuten with the
    /// UpperCaseBlock storage of the case-insensitive method. substituted picks the dakuten pair
    /// once before reading. Output order, duplicate filtering and the ID report follow the other
    /// console methods.
    /// </summary>
    public int shift_jis_selecting_for_case_insensitive_search_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      int error_code = 0;
      int line_count = 0;
      FieldsList the_fields;
      List<UpperCaseBlock> upper_case_block_List = new List<UpperCaseBlock>();
      ExceptDakuten except_dakuten;
      List<string> string_List = new List<string>();
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;
      UpperCaseBlock upper_case_block;

      // The pair is fixed for the whole call before the first line is read.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // ExceptDakuten with the byte count and no pattern, followed by setting, editing
                // and unite() as usual.
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // unite() without JOINT: this is the selecting form.
                production = postediting(except_dakuten.unite());
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // full_house false: the pattern is inserted after the FieldsList.
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite());
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // Above 255 the int-count constructor carries both the pattern and the dakuten pair.
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              production = postediting(except_dakuten.unite());
              upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite());
                // No ID: only the line and its edited text go into the block.
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite());
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              production = postediting(except_dakuten.unite());
              upper_case_block = new UpperCaseBlock(line, production);
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Sorted after reading ends, including after an exception.
      upper_case_block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < upper_case_block_List.Count; i++)
        {
          production_next = upper_case_block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        upper_case_block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      // Reverse printing uses the filtered list, so the duplicate removal does not depend on the
      // direction.
      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      return error_code;
    }
    /// <summary>
    /// Like shift_jis_selecting, but unite is called with JOINT, the same difference that separates
    /// skipping from selecting on the XML side. Each line's edited text then goes through
    /// postediting and into a Block with or without an ID. The blocks are sorted, optionally
    /// filtered for adjacent duplicates, and printed in either direction.
    /// </summary>
    public int shift_jis_skipping(bool add_ID, bool descending, bool report_ID, bool unique_summary)
    {
      Block block;
      byte b;
      CheckID check_ID = new CheckID();
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      List<Block> block_List = new List<Block>();
      List<string> string_List = new List<string>();
      RemoveControl remove_control;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                // unite(JOINT) instead of unite(); postediting then turns the spaces in its result
                // into '!'.
                production = postediting(remove_control.unite(JOINT));
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                // The same JOINT form of unite with the pattern-taking RemoveControl.
                production = postediting(remove_control.unite(JOINT));
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              // Above 255: int constructor with pattern, and unite(JOINT).
              production = postediting(remove_control.unite(JOINT));
              block = new Block(check_ID, line, production, line_count.ToString());
              block_List.Add(block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite(JOINT));
                // No ID: the two-argument Block.
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite(JOINT));
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              production = postediting(remove_control.unite(JOINT));
              block = new Block(line, production);
              block_List.Add(block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Ordering comes from Block's comparison; the edited text and the line are both held by each
      // block.
      block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < block_List.Count; i++)
        {
          // Consecutive-only comparison, as in the other console methods.
          production_next = block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      return error_code;
    }
    /// <summary>
    /// Joins the ExceptDakuten editing with the JOINT form of unite and stores the results in Block
    /// objects. substituted swaps the dakuten pair before reading begins. The remaining steps
    /// (sort, optional adjacent-duplicate filter, print direction, ID report) match
    /// shift_jis_skipping.
    /// </summary>
    public int shift_jis_skipping_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      Block block;
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      List<Block> block_List = new List<Block>();
      List<string> string_List = new List<string>();
      ExceptDakuten except_dakuten;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;

      // One pair for the entire call, chosen before the try.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // unite(JOINT) on an ExceptDakuten, followed by the usual postediting.
                production = postediting(except_dakuten.unite(JOINT));
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // The pattern-taking ExceptDakuten with the same unite(JOINT) call.
                production = postediting(except_dakuten.unite(JOINT));
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              // int-count ExceptDakuten with the pattern, for counts above 255.
              production = postediting(except_dakuten.unite(JOINT));
              block = new Block(check_ID, line, production, line_count.ToString());
              block_List.Add(block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite(JOINT));
                // The two-argument Block keeps only the line and its edited text.
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite(JOINT));
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              production = postediting(except_dakuten.unite(JOINT));
              block = new Block(line, production);
              block_List.Add(block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Blocks gathered before an exception are still sorted and printed.
      block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < block_List.Count; i++)
        {
          production_next = block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      // 0 unless reading threw; the printed lines do not affect the return value.
      return error_code;
    }
    /// <summary>
    /// The skipping counterpart of shift_jis_selecting_for_case_insensitive_search. Lines are
    /// edited by RemoveControl, joined with unite(JOINT), passed through postediting and stored in
    /// UpperCaseBlock objects, whose own comparison and ToString drive the sort and the duplicate
    /// filter.
    /// </summary>
    public int shift_jis_skipping_for_case_insensitive_search(bool add_ID, bool descending, bool report_ID, bool unique_summary)
    {
      byte b;
      CheckID check_ID = new CheckID();
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      List<UpperCaseBlock> upper_case_block_List = new List<UpperCaseBlock>();
      List<string> string_List = new List<string>();
      RemoveControl remove_control;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;
      UpperCaseBlock upper_case_block;

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                // The JOINT argument to unite is the only change from the selecting counterpart.
                production = postediting(remove_control.unite(JOINT));
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite(JOINT));
                // Same path with the pattern-taking RemoveControl.
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              // Above 255: int constructor with pattern, and unite(JOINT).
              production = postediting(remove_control.unite(JOINT));
              upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite(JOINT));
                // No ID: the two-argument UpperCaseBlock.
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                remove_control = new RemoveControl(the_fields, pattern, separator, b, remove_separators);
                remove_control.setting(joint, quote);
                remove_control.editing(line);
                production = postediting(remove_control.unite(JOINT));
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              remove_control = new RemoveControl(the_fields, pattern, field_count, separator, remove_separators);
              remove_control.setting(joint, quote);
              remove_control.editing(line);
              production = postediting(remove_control.unite(JOINT));
              upper_case_block = new UpperCaseBlock(line, production);
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Sorted with UpperCaseBlock's comparison; equal elements have no guaranteed order.
      upper_case_block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < upper_case_block_List.Count; i++)
        {
          production_next = upper_case_block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        upper_case_block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          // Only when add_ID and report_ID are both true.
          check_ID.reportID();
        }
      }

      return error_code;
    }
    /// <summary>
    /// The most combined of the Shift-JIS variants: ExceptDakuten editing with the chosen dakuten
    /// pair, unite(JOINT), postediting, and UpperCaseBlock storage. After reading, the usual sort,
    /// optional adjacent-duplicate filter, print direction and ID report follow.
    /// </summary>
    public int shift_jis_skipping_for_case_insensitive_search_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      int error_code = 0;
      int line_count = 0;
      FieldsList the_fields;
      List<UpperCaseBlock> upper_case_block_List = new List<UpperCaseBlock>();
      ExceptDakuten except_dakuten;
      List<string> string_List = new List<string>();
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;
      UpperCaseBlock upper_case_block;

      // The substituted pair applies to every line of this call.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // ExceptDakuten's unite(JOINT) result, remapped by postediting, becomes the
                // block's edited text.
                production = postediting(except_dakuten.unite(JOINT));
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // The pattern-taking ExceptDakuten, with the same unite(JOINT).
                production = postediting(except_dakuten.unite(JOINT));
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              // Above 255: int count, pattern and dakuten pair together.
              production = postediting(except_dakuten.unite(JOINT));
              upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                // No ID in this half: only the line and its edited text.
                production = postediting(except_dakuten.unite(JOINT));
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten = new ExceptDakuten(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten.setting(joint, quote);
                except_dakuten.editing(line);
                production = postediting(except_dakuten.unite(JOINT));
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten = new ExceptDakuten(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten.setting(joint, quote);
              except_dakuten.editing(line);
              production = postediting(except_dakuten.unite(JOINT));
              upper_case_block = new UpperCaseBlock(line, production);
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Runs even after an exception, over the blocks read so far.
      upper_case_block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < upper_case_block_List.Count; i++)
        {
          production_next = upper_case_block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        upper_case_block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      // The reversed print reads the already-filtered list.
      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      return error_code;
    }
    /// <summary>
    /// The same flow as shift_jis_selecting_except_dakuten, but each line is edited by an
    /// ExceptDakutenEUC built with the same arguments, including the dakuten pair. Results go into
    /// Block objects, and unite() is called without JOINT. Sorting, filtering, printing and the ID
    /// report are unchanged.
    /// </summary>
    public int euc_jp_selecting_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      Block block;
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      List<Block> block_List = new List<Block>();
      List<string> string_List = new List<string>();
      ExceptDakutenEUC except_dakuten_euc;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;

      // The pair is set once before reading and shared by every ExceptDakutenEUC in the call.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // ExceptDakutenEUC takes the same constructor arguments as ExceptDakuten: fields
                // list, separator, byte count, flag, and the two dakuten characters.
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                // unite() without JOINT, the selecting form.
                production = postediting(except_dakuten_euc.unite());
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // The pattern-taking form, used when the pattern holds CLEAR.
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite());
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // Above 255 the int-count form with the pattern.
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              production = postediting(except_dakuten_euc.unite());
              block = new Block(check_ID, line, production, line_count.ToString());
              block_List.Add(block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite());
                // Two-argument Block when no ID is wanted.
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite());
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              production = postediting(except_dakuten_euc.unite());
              block = new Block(line, production);
              block_List.Add(block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Sorted by Block's comparison once reading has stopped.
      block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < block_List.Count; i++)
        {
          production_next = block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      // ERROR_CODE only after an exception; an empty input returns 0 and prints nothing.
      return error_code;
    }
    /// <summary>
    /// The EUC counterpart of shift_jis_selecting_for_case_insensitive_search_except_dakuten.
    /// ExceptDakutenEUC edits each line, unite() and postediting produce the edited text, and
    /// UpperCaseBlock holds the result for sorting, optional adjacent-duplicate filtering and
    /// printing.
    /// </summary>
    public int euc_jp_selecting_for_case_insensitive_search_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      int error_code = 0;
      int line_count = 0;
      FieldsList the_fields;
      List<UpperCaseBlock> upper_case_block_List = new List<UpperCaseBlock>();
      ExceptDakutenEUC except_dakuten_euc;
      List<string> string_List = new List<string>();
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;
      UpperCaseBlock upper_case_block;

      // One dakuten pair for the whole call, chosen before reading starts.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // ExceptDakutenEUC with the byte count and no pattern.
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                // Selecting form: unite() without JOINT, then postediting.
                production = postediting(except_dakuten_euc.unite());
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                // Pattern-taking ExceptDakutenEUC for a pattern containing CLEAR.
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite());
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              // Above 255: int count with the pattern.
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              production = postediting(except_dakuten_euc.unite());
              upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite());
                // No ID: line and edited text only.
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite());
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              production = postediting(except_dakuten_euc.unite());
              upper_case_block = new UpperCaseBlock(line, production);
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Default comparer of UpperCaseBlock; the sort is not stable.
      upper_case_block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < upper_case_block_List.Count; i++)
        {
          production_next = upper_case_block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        upper_case_block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          // Reported once, after all output has been printed.
          check_ID.reportID();
        }
      }

      return error_code;
    }
    /// <summary>
    /// The EUC counterpart of shift_jis_skipping_except_dakuten. Each line is edited by
    /// ExceptDakutenEUC with the chosen dakuten pair, joined with unite(JOINT), remapped by
    /// postediting and stored in a Block. The sorted strings are optionally filtered for adjacent
    /// duplicates and printed forwards or backwards.
    /// </summary>
    public int euc_jp_skipping_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      Block block;
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      FieldsList the_fields;
      int error_code = 0;
      int line_count = 0;
      List<Block> block_List = new List<Block>();
      List<string> string_List = new List<string>();
      ExceptDakutenEUC except_dakuten_euc;
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;

      // Set before the try, so the pair is the same for every line.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                // unite(JOINT) on the EUC helper; postediting then turns its spaces into '!'.
                production = postediting(except_dakuten_euc.unite(JOINT));
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                // Same unite(JOINT) call with the pattern-taking helper.
                production = postediting(except_dakuten_euc.unite(JOINT));
                block = new Block(check_ID, line, production, line_count.ToString());
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              // Above 255: int count, pattern, and unite(JOINT).
              production = postediting(except_dakuten_euc.unite(JOINT));
              block = new Block(check_ID, line, production, line_count.ToString());
              block_List.Add(block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite(JOINT));
                // Without add_ID, no line number is stored.
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite(JOINT));
                block = new Block(line, production);
                block_List.Add(block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              production = postediting(except_dakuten_euc.unite(JOINT));
              block = new Block(line, production);
              block_List.Add(block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Sorting happens after the try, so partial input is still printed after an exception.
      block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < block_List.Count; i++)
        {
          production_next = block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      // 0 when reading completed, ERROR_CODE when an exception was caught.
      return error_code;
    }
    /// <summary>
    /// The EUC counterpart of the combined Shift-JIS variant. ExceptDakutenEUC editing with the
    /// chosen dakuten pair, unite(JOINT), postediting, and UpperCaseBlock storage, followed by the
    /// shared sort, optional adjacent-duplicate filter, print direction and ID report.
    /// </summary>
    public int euc_jp_skipping_for_case_insensitive_search_except_dakuten(bool add_ID, bool descending, bool report_ID, bool substituted, bool unique_summary)
    {
      byte b;
      CheckID check_ID = new CheckID();
      char dakuten = DAKUTEN;
      char hanDakuten = HAN_DAKUTEN;
      int error_code = 0;
      int line_count = 0;
      FieldsList the_fields;
      List<UpperCaseBlock> upper_case_block_List = new List<UpperCaseBlock>();
      ExceptDakutenEUC except_dakuten_euc;
      List<string> string_List = new List<string>();
      string line;
      string production;
      string production_next;
      string production_previous = EMPTY;
      UpperCaseBlock upper_case_block;

      // The substituted letters replace the default pair for the whole call.
      if (substituted == true)
      {
        dakuten = REDEFINED_DAKUTEN;
        hanDakuten = REDEFINED_HAN_DAKUTEN;
      }

      try
      {
        if (add_ID == true)
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                // ExceptDakutenEUC's unite(JOINT) result, remapped by postediting, is the edited
                // text the block keeps.
                production = postediting(except_dakuten_euc.unite(JOINT));
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                // The pattern-taking helper with the same JOINT form.
                production = postediting(except_dakuten_euc.unite(JOINT));
                upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              // Above 255: int count with the pattern.
              production = postediting(except_dakuten_euc.unite(JOINT));
              upper_case_block = new UpperCaseBlock(check_ID, line, production, line_count.ToString());
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
        else
        {
          if (field_count <= 255)
          {
            b = (byte) field_count;

            if (full_house == true)
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite(JOINT));
                // Two-argument UpperCaseBlock: no ID and no CheckID.
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
            else
            {
              while(true)
              {
                line = Console.ReadLine();
                if (line == null)
                {
                  break;
                }
                line_count++;
                if (line_count > upper_limit)
                {
                  break;
                }
                the_fields = new FieldsList();
                except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, separator, b, remove_separators, dakuten, hanDakuten);
                except_dakuten_euc.setting(joint, quote);
                except_dakuten_euc.editing(line);
                production = postediting(except_dakuten_euc.unite(JOINT));
                upper_case_block = new UpperCaseBlock(line, production);
                upper_case_block_List.Add(upper_case_block);
              }
            }
          }
          else
          {
            while(true)
            {
              line = Console.ReadLine();
              if (line == null)
              {
                break;
              }
              line_count++;
              if (line_count > upper_limit)
              {
                break;
              }
              the_fields = new FieldsList();
              except_dakuten_euc = new ExceptDakutenEUC(the_fields, pattern, field_count, separator, remove_separators, dakuten, hanDakuten);
              except_dakuten_euc.setting(joint, quote);
              except_dakuten_euc.editing(line);
              production = postediting(except_dakuten_euc.unite(JOINT));
              upper_case_block = new UpperCaseBlock(line, production);
              upper_case_block_List.Add(upper_case_block);
            }
          }
        }
      }
      catch (IOException ioe)
      {
        Error.handler(ioe.ToString());
        error_code = ERROR_CODE;
      }
      catch (Exception e)
      {
        Error.handler(e.ToString());
        error_code = ERROR_CODE;
      }

      // Ordering comes from UpperCaseBlock; equal elements keep no guaranteed order.
      upper_case_block_List.Sort();
      if (unique_summary == true)
      {
        for (int i = 0; i < upper_case_block_List.Count; i++)
        {
          // Consecutive-only comparison of the printed strings.
          production_next = upper_case_block_List[i].ToString();
          if (production_next != production_previous)
          {
            string_List.Add(production_next);
            production_previous = production_next;
          }
        }
      }
      else
      {
        upper_case_block_List.ForEach(g => string_List.Add(g.ToString()));
      }

      if (descending == true)
      {
        for (int i = string_List.Count-1; i >= 0; i--)
        {
          Console.WriteLine(string_List[i]);
        }
      }
      else
      {
        string_List.ForEach(g => Console.WriteLine(g));
      }

      if (add_ID == true)
      {
        if (report_ID == true)
        {
          check_ID.reportID();
        }
      }

      // 0 on success, including empty input; ERROR_CODE after any exception during reading.
      return error_code;
    }
  }
}
