/*
 * Reads an input file of one record per line, pulls tagged fields out of each line by plain
 * substring search, builds a list of block objects, sorts it with the blocks' own comparison and
 * writes each block's text to the console or to an output file. Four public methods share this
 * flow and differ only in the tags they look for and the block type they build: text summaries,
 * counted lists of doubles, counted lists of integers, and a text variant built from
 * UpperCaseBlock. Settings are set in the constructor and never changed afterwards. Each call
 * opens, reads and closes the input itself and returns 0 on success or 1 after any caught error.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Torvotec
{
  /// <summary>
  /// Holds the settings of one run. The tag lengths are computed once in the constructor so the
  /// parsing loops can skip past a tag with a single addition.
  /// </summary>
  internal class AscendingOrder
  {
    /// <summary>
    /// Passed as the append flag of StreamWriter, so an existing output file is overwritten from
    /// the start rather than extended.
    /// </summary>
    private const bool NO_APPENDING = false;
    private const char COMMA        = ',';
    private const char JOINT        = ' ';
    private const char QUOTE        = '"';
    private const int  ERROR_CODE   = 1;
    /// <summary>
    /// Starting value of each converter's result and what it returns when the digits cannot be
    /// parsed, so a failed field reads as -1.
    /// </summary>
    private const int  NOT_CONVERTED = -1;
    /// <summary>
    /// A text record must contain &lt;string_length&gt;N&lt;/string_length&gt;&lt;string&gt;
    /// followed by N characters of summary. Everything after &lt;/string&gt;&lt;torvotec&gt; up to
    /// the end of the line becomes the block's details text.
    /// </summary>
    private const string DETAILS_BEGINNING   = "</string><torvotec>";
    /// <summary>
    /// A double record holds &lt;double_count&gt;N&lt;/double_count&gt; followed by N
    /// &lt;double&gt; elements. The last element is closed by &lt;/double&gt;&lt;torvotec&gt;, and
    /// the rest of the line after that becomes the block's text.
    /// </summary>
    private const string DOUBLE_COUNT_BEGINNING  = "<double_count>";
    private const string DOUBLE_COUNT_END    = "</double_count><double>";
    private const string DOUBLE_VALUE_END    = "</double><double>";
    private const string FINAL_DOUBLE_VALUE_END = "</double><torvotec>";
    private const string FINAL_INTEGER_VALUE_END = "</integer><torvotec>";
    /// <summary>
    /// An integer record uses the same layout as a double record, with integer tags.
    /// </summary>
    private const string INTEGER_COUNT_BEGINNING = "<integer_count>";
    private const string INTEGER_COUNT_END   = "</integer_count><integer>";
    private const string INTEGER_VALUE_END   = "</integer><integer>";
    /// <summary>
    /// Characters the integer converter scans over. A comma is allowed so that grouped numbers such
    /// as 1,234 parse, and any character outside this set ends the number.
    /// </summary>
    private const string N_0TO9_COMMA_MINUS_QUOTE = "0123456789,-\"";
    /// <summary>
    /// Characters the double converter scans over. Unlike the integer set it has no comma, so "1,5"
    /// stops at the comma and parses as 1.
    /// </summary>
    private const string N_0TO9_DOT_MINUS_QUOTE = "0123456789.-\"";
    private const string SUMMARY_SIZE_BEGINNING  = "<string_length>";
    private const string SUMMARY_SIZE_END    = "</string_length><string>";
    /// <summary>
    /// Optional id element, searched for anywhere in the line. It is read only when add_ID is set,
    /// and in that mode a line lacking it is skipped.
    /// </summary>
    private const string UNIQUE_ID_BEGINNING  = "<summary_details><unique_id>";
    private const string UNIQUE_ID_END      = "</unique_id>";
    /// <summary>
    /// add_ID selects the parsing loops that also read the id. carriage_return selects line-by-line
    /// StreamWriter output instead of one byte write. report_ID asks for the CheckID report after
    /// output.
    /// </summary>
    private bool add_ID, carriage_return, report_ID;
    /// <summary>
    /// Extra character that postediting turns into a space inside summaries.
    /// </summary>
    private char          joint;
    /// <summary>
    /// Encoding used only for the output file; input is always read as UTF-8 through UTF_8.
    /// </summary>
    private System.Text.Encoding encoded;
    /// <summary>
    /// Record cap: reading stops as soon as the list holds more than this many records.
    /// </summary>
    private int line_count;
    private int DETAILS_BEGINNING_SIZE;
    private int DOUBLE_COUNT_BEGINNING_SIZE;
    private int DOUBLE_COUNT_END_SIZE;
    private int DOUBLE_VALUE_END_SIZE;
    private int FINAL_DOUBLE_VALUE_END_SIZE;
    private int FINAL_INTEGER_VALUE_END_SIZE;
    private int INTEGER_COUNT_BEGINNING_SIZE;
    private int INTEGER_COUNT_END_SIZE;
    private int INTEGER_VALUE_END_SIZE;
    private int SUMMARY_SIZE_BEGINNING_SIZE;
    private int SUMMARY_SIZE_END_SIZE;
    private int UNIQUE_ID_BEGINNING_SIZE;
    private int UNIQUE_ID_END_SIZE;
    /// <summary>
    /// new_name is the output file, and an empty name sends output to the console; xml_name is the
    /// input file.
    /// </summary>
    private string new_name, xml_name;
    /// <summary>
    /// Pulls a leading number out of a field and converts it. Digits, '.', '-' and '"' are scanned
    /// until the first other character, quotes are dropped, and the rest is parsed. For example
    /// "-3.5" units keeps -3.5 and returns -3.5.
    /// </summary>
    private double sequence_to_double(string phrase)
    {
      char c;
      double value = NOT_CONVERTED;
      int mark = NOT_CONVERTED;
      StringBuilder number_only = new StringBuilder();
      for (int i = 0; i < phrase.Length; i++) {
        c = phrase[i];
        mark = N_0TO9_DOT_MINUS_QUOTE.IndexOf(c);
        // Scanning stops at the first character outside the set, so trailing text after the number
        // is ignored. A field that starts with a letter leaves an empty string.
        if (mark < 0) {
          break;
        }
        switch (c) {
        case QUOTE:
          break;
        default:
          number_only.Append(c);
          break;
        }
      }
      phrase = number_only.ToString();
      try {
        // Invariant culture makes '.' the decimal separator whatever the machine's locale is.
        value = System.Convert.ToDouble(phrase, CultureInfo.InvariantCulture);
      }
      catch (System.FormatException e) {
        Error.handler(e.ToString());
      }
      return value;
    }
    /// <summary>
    /// Integer counterpart of sequence_to_double. Commas and quotes are dropped rather than ending
    /// the scan, so "1,234" in quotes becomes 1234 and returns 1234.
    /// </summary>
    private int sequence_to_integer(string phrase)
    {
      char c;
      int value = NOT_CONVERTED;
      int mark = NOT_CONVERTED;
      System.Text.StringBuilder number_only = new System.Text.StringBuilder();
      for (int i = 0; i < phrase.Length; i++) {
        c = phrase[i];
        mark = N_0TO9_COMMA_MINUS_QUOTE.IndexOf(c);
        if (mark < 0) {
          break;
        }
        switch (c) {
        case QUOTE:
          break;
        case COMMA:
          break;
        default:
          number_only.Append(c);
          break;
        }
      }
      phrase = number_only.ToString();
      try {
        // A value outside the int range throws OverflowException, which this catch does not take;
        // it reaches the calling method's catch for Exception.
        value = System.Convert.ToInt32(phrase, CultureInfo.InvariantCulture);
      }
      catch (System.FormatException e) {
        Error.handler(e.ToString());
      }
      return value;
    }
    /// <summary>
    /// Rewrites a summary character by character: spaces become '!', '!' becomes a space, and any
    /// other character equal to joint becomes a space. With joint '_', "a b!c_d" becomes "a!b c d".
    /// Because the two switch cases are tested first, a joint of ' ' or '!' has no separate effect.
    /// </summary>
    private string postediting(string s)
    {
      char c;
      StringBuilder buffer = new StringBuilder();
      for (int i = 0; i < s.Length; i++) {
        c = s[i];
        switch (c) {
        case ' ':
          buffer.Append('!');
          break;
        case '!':
          buffer.Append(' ');
          break;
        default:
          if (c == joint) {
            buffer.Append(' ');
          }
          else {
            buffer.Append(c);
          }
          break;
        }
      }
      return buffer.ToString();
    }	
    private System.Text.Encoding UTF_8 = System.Text.Encoding.UTF8;
    /// <summary>
    /// Stores the run settings. e is the output encoding, n and x are the output and input file
    /// names, c is the record cap, j is the joint character, and a, i and r are the add-ID,
    /// line-output and report flags.
    /// </summary>
    public AscendingOrder(System.Text.Encoding e, string n, string x, int c, char j,
      bool a, bool i, bool r)
    {
      encoded = e;
      new_name = n;    xml_name = x; 
      line_count = c;  joint = j;
      add_ID = a;          carriage_return = i;
      report_ID = r;

      DETAILS_BEGINNING_SIZE = DETAILS_BEGINNING.Length;
      DOUBLE_COUNT_BEGINNING_SIZE = DOUBLE_COUNT_BEGINNING.Length;
      DOUBLE_COUNT_END_SIZE = DOUBLE_COUNT_END.Length;
      DOUBLE_VALUE_END_SIZE = DOUBLE_VALUE_END.Length;
      FINAL_DOUBLE_VALUE_END_SIZE = FINAL_DOUBLE_VALUE_END.Length;
      FINAL_INTEGER_VALUE_END_SIZE = FINAL_INTEGER_VALUE_END.Length;
      INTEGER_COUNT_BEGINNING_SIZE = INTEGER_COUNT_BEGINNING.Length;
      INTEGER_COUNT_END_SIZE = INTEGER_COUNT_END.Length;
      INTEGER_VALUE_END_SIZE = INTEGER_VALUE_END.Length;
      SUMMARY_SIZE_BEGINNING_SIZE = SUMMARY_SIZE_BEGINNING.Length;
      SUMMARY_SIZE_END_SIZE = SUMMARY_SIZE_END.Length;
      UNIQUE_ID_BEGINNING_SIZE = UNIQUE_ID_BEGINNING.Length;
      UNIQUE_ID_END_SIZE = UNIQUE_ID_END.Length;
    }
    /// <summary>
    /// Handles text records. Each line yields a summary and details, plus an id when add_ID is set;
    /// the blocks are then sorted and their ToString text is written. Lines without both size tags
    /// are skipped and do not count toward line_count.
    /// </summary>
    public int arranging_to_produce_text()
    {
      Block block;
      // One CheckID is shared by every block made in this call, so the report at the end covers
      // the whole run.
      CheckID check_ID = new CheckID();
      int left_angle, left_angle_slash, r,
          first_end, number_size;
      int error = 0;
      string details, line, summary, temp, unique_ID;

      List<Block> bArray = new List<Block>();
      System.IO.StreamReader currentReader = null;
      try {
        // A missing input file throws FileNotFoundException, which is an IOException, so the first
        // catch prints the file name. Output then still runs, with an empty list.
        currentReader =
          new System.IO.StreamReader(xml_name, UTF_8);
        if (add_ID) {
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            // r marks the end of the size tag; the summary text starts right after it.
            r = line.IndexOf(SUMMARY_SIZE_END);
            if (r >= 0) {
              left_angle_slash = r + SUMMARY_SIZE_END_SIZE;
              left_angle = line.IndexOf(SUMMARY_SIZE_BEGINNING);
              if (left_angle >= 0) {
                left_angle += SUMMARY_SIZE_BEGINNING_SIZE;
                // temp is the text between the size tags, for example "12" in
                // <string_length>12</string_length>.
                temp = line.Substring(left_angle, r - left_angle);
                number_size = sequence_to_integer(temp);
                // Exactly number_size characters are taken after <string>, so the size must match
                // the summary. With <string_length>5</string_length><string>a
                // b!c</string><torvotec>rest, the summary is postediting("a b!c") = "a!b c" and
                // details is "rest". A size running past the end of the line throws
                // ArgumentOutOfRangeException, which ends reading with error code 1.
                summary = postediting(line.Substring(left_angle_slash, number_size));
                first_end = line.IndexOf(DETAILS_BEGINNING);
                first_end += DETAILS_BEGINNING_SIZE;
                details = line.Substring(first_end);
                // In this loop a record is kept only when the id element is also present.
                // Otherwise the line is dropped even though its summary was already parsed.
                r = line.IndexOf(UNIQUE_ID_END);
                if (r >= 0) {
                  left_angle = line.IndexOf(UNIQUE_ID_BEGINNING);
                  if (left_angle >= 0) {
                    left_angle += UNIQUE_ID_BEGINNING_SIZE;
                    unique_ID = line.Substring(left_angle, r - left_angle);
                    block = new Block(check_ID, details, summary, unique_ID);
                    bArray.Add(block);
                    // The check comes after the Add, so reading stops after line_count + 1
                    // records; a cap of 3 keeps four.
                    if (bArray.Count > line_count) {  break;  }
                  }
                }
              }
            }
          }
        }
        else {
          // Same parsing without the id, using the two-argument Block constructor.
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            r = line.IndexOf(SUMMARY_SIZE_END);
            if (r >= 0) {
              left_angle_slash = r + SUMMARY_SIZE_END_SIZE;
              left_angle = line.IndexOf(SUMMARY_SIZE_BEGINNING);
              if (left_angle >= 0) {
                left_angle += SUMMARY_SIZE_BEGINNING_SIZE;
                temp = line.Substring(left_angle, r - left_angle);
                number_size = sequence_to_integer(temp);
                summary = postediting(line.Substring(left_angle_slash, number_size));
                first_end = line.IndexOf(DETAILS_BEGINNING);
                first_end += DETAILS_BEGINNING_SIZE;
                details = line.Substring(first_end);
                block = new Block(details, summary);
                bArray.Add(block);
                if (bArray.Count > line_count) {  break;  }
              }
            }
          }
        }
        // When an exception is thrown, the catch closes the reader instead. Records read before
        // the failure are still sorted and written below.
        currentReader.Close();
      }
      catch (System.IO.IOException e) {
        Error.handler(e.ToString());
        System.Console.Error.Write("StreamReader() error: ");
        System.Console.Error.WriteLine(xml_name);
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      catch (Exception e) {
        Error.handler(e.ToString());
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      // An empty output name prints to the console; otherwise the file is written by one of the
      // two paths below.
      int length = new_name.Length;
      if (length == 0) {
		// List.Sort uses the block's IComparable ordering and is not stable, so records that
		// compare equal may appear in any order.
		bArray.Sort();
        bArray.ForEach(delegate(Block item)
        {
          System.Console.WriteLine(item.ToString());
        });
      }
      else {
        try {
          // WriteLine ends each record with the platform newline. The StreamWriter also writes the
          // encoding's preamble if it has one.
          if (carriage_return) {
            System.IO.StreamWriter newFile = new System.IO.StreamWriter(new_name, NO_APPENDING, encoded);
		    bArray.Sort();
            bArray.ForEach(delegate(Block item)
            {
              newFile.WriteLine(item.ToString());
            });
            newFile.Close();
          }
          else {
            // This path ends every record with '\n', the last one included ("a\nb\n"), so line
            // endings are LF whatever the platform.
            ComboAppend combo = new ComboAppend('\n');
		    bArray.Sort();
            bArray.ForEach(delegate(Block item)
            {
              combo.separatorFollows(item.ToString());
            });
            // File.OpenWrite does not truncate an existing file, so deleting first keeps bytes of
            // a longer earlier file from surviving past the new content.
            System.IO.File.Delete(new_name);
            System.IO.Stream output = System.IO.File.OpenWrite(new_name);
            // GetBytes adds no byte order mark, unlike the StreamWriter path.
            byte[] resume = encoded.GetBytes(combo.built());
            output.Write(resume, 0, resume.Length);
            output.Close();
          }
        }
        catch (System.IO.IOException e) {
          Error.handler(e.ToString());
          System.Console.Error.Write("StreamWriter() error: ");
          System.Console.Error.WriteLine(new_name);
          error = ERROR_CODE;
        }
        catch (Exception e) {
          Error.handler(e.ToString());
          error = ERROR_CODE;
        }
      }
      // The report is requested even after a caught read or write error.
      if (report_ID) {
        check_ID.reportID();
      }
      // Returns 0 when nothing failed, otherwise ERROR_CODE; a read error and a write error give
      // the same value.
      return error;
    }
    /// <summary>
    /// Handles records carrying a counted list of doubles. With
    /// &lt;double_count&gt;3&lt;/double_count&gt;&lt;double&gt;1.5&lt;/double&gt;&lt;double&gt;2&lt;/double&gt;&lt;double&gt;-4&lt;/double&gt;&lt;torvotec&gt;rest,
    /// the values become {1.5, 2, -4} and the block text is "rest".
    /// </summary>
    public int arranging_doubles_to_produce_text()
    {
      CheckID check_ID                  = new CheckID();
      int counter, left_angle, r,
          first, second, start, last, numberSize;
      int error                         = 0;
      double[] values;
      DoubleBlock block;
      string resume, line, temp;

      List<DoubleBlock> bArray = new List<DoubleBlock>();
      System.IO.StreamReader currentReader = null;
      try {
        currentReader =
          new System.IO.StreamReader(xml_name, UTF_8);
        if (add_ID) {
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            // start is the end of the count tag; second becomes the start of the first value.
            start = line.IndexOf(DOUBLE_COUNT_END);
            if (start >= 0) {
              second = start + DOUBLE_COUNT_END_SIZE;
              left_angle = line.IndexOf(DOUBLE_COUNT_BEGINNING);
              if (left_angle >= 0) {
                left_angle += DOUBLE_COUNT_BEGINNING_SIZE;
                temp = line.Substring(left_angle, start - left_angle);
                numberSize = sequence_to_integer(temp);
                // The array is sized from the count in the line, so that count must match the
                // number of value elements actually present.
                values = new double[numberSize];
                last = numberSize - 1;
                // With two or more values, all but the last end with </double><double>; the last
                // is closed by </double><torvotec>.
                if (last > 0) {
                  // This first search runs from the start of the line, so no </double><double> may
                  // appear before the first value.
                  r = line.IndexOf(DOUBLE_VALUE_END);
                  for (counter = 0; counter < last; counter++) {
                    temp = line.Substring(second, r - second);
                    values[counter] = sequence_to_double(temp);
                    // second jumps past the separator to the next value, and r then finds that
                    // value's end from there.
                    second = r + DOUBLE_VALUE_END_SIZE;
                    r = line.IndexOf(DOUBLE_VALUE_END, second);
                  }
                  // Searching from second finds the closing tag of the last value rather than any
                  // earlier text.
                  r = line.IndexOf(FINAL_DOUBLE_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[last] = sequence_to_double(temp);
                }
                else {
                  r = line.IndexOf(FINAL_DOUBLE_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[0] = sequence_to_double(temp);
                }
                // In either branch r now holds the position of the final closing tag, so the block
                // text starts right after it.
                first = r + FINAL_DOUBLE_VALUE_END_SIZE;
                resume = line.Substring(first);
                start = line.IndexOf(UNIQUE_ID_END);
                if (start >= 0) {
                  left_angle = line.IndexOf(UNIQUE_ID_BEGINNING);
                  if (left_angle >= 0) {
                    left_angle += UNIQUE_ID_BEGINNING_SIZE;
                    temp = line.Substring(left_angle, start - left_angle);
                    // Here the id is parsed as an integer, whereas the text methods keep it as a
                    // string. The variable last is reused to hold it.
                    last = sequence_to_integer(temp);
                    block = new DoubleBlock(check_ID, resume, numberSize, last);
                    block.setting(values);
                    bArray.Add(block);
                    // Same cap as the text method: at most line_count + 1 records.
                    if (bArray.Count > line_count) {  break;  }
                  }
                }
              }
            }
          }
        }
        else {
          // Without add_ID the id element is neither required nor read.
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            start = line.IndexOf(DOUBLE_COUNT_END);
            if (start >= 0) {
              second = start + DOUBLE_COUNT_END_SIZE;
              left_angle = line.IndexOf(DOUBLE_COUNT_BEGINNING);
              if (left_angle >= 0) {
                left_angle += DOUBLE_COUNT_BEGINNING_SIZE;
                temp = line.Substring(left_angle, start - left_angle);
                numberSize = sequence_to_integer(temp);
                values = new double[numberSize];
                last = numberSize - 1;
                if (last > 0) {
                  r = line.IndexOf(DOUBLE_VALUE_END);
                  for (counter = 0; counter < last; counter++) {
                    temp = line.Substring(second, r - second);
                    values[counter] = sequence_to_double(temp);
                    second = r + DOUBLE_VALUE_END_SIZE;
                    r = line.IndexOf(DOUBLE_VALUE_END, second);
                  }
                  r = line.IndexOf(FINAL_DOUBLE_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[last] = sequence_to_double(temp);
                }
                else {
                  r = line.IndexOf(FINAL_DOUBLE_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[0] = sequence_to_double(temp);
                }
                first = r + FINAL_DOUBLE_VALUE_END_SIZE;
                resume = line.Substring(first);
                block = new DoubleBlock(resume, numberSize);
                block.setting(values);
                bArray.Add(block);
                if (bArray.Count > line_count) {  break;  }
              }
            }
          }
        }
        currentReader.Close();
      }
      catch (System.IO.IOException e) {
        Error.handler(e.ToString());
        System.Console.Error.Write("StreamReader() error: ");
        System.Console.Error.WriteLine(xml_name);
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      catch (Exception e) {
        Error.handler(e.ToString());
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      // Output follows the same console, line-by-line and single-write paths as the text method.
      int length = new_name.Length;
      if (length == 0) {
		bArray.Sort();
        bArray.ForEach(delegate(DoubleBlock item)
        {
          System.Console.WriteLine(item.ToString());
        });
      }
      else {
        try {
          if (carriage_return) {
            System.IO.StreamWriter newFile = new System.IO.StreamWriter(new_name, NO_APPENDING, encoded);
		    bArray.Sort();
            bArray.ForEach(delegate(DoubleBlock item)
            {
              newFile.WriteLine(item.ToString());
            });
            newFile.Close();
          }
          else {
            ComboAppend combo = new ComboAppend('\n');
		    bArray.Sort();
            bArray.ForEach(delegate(DoubleBlock item)
            {
              combo.separatorFollows(item.ToString());
            });
            System.IO.File.Delete(new_name);
            System.IO.Stream output = System.IO.File.OpenWrite(new_name);
            byte[] description = encoded.GetBytes(combo.built());
            output.Write(description, 0, description.Length);
            output.Close();
          }
        }
        catch (System.IO.IOException e) {
          Error.handler(e.ToString());
          System.Console.Error.Write("StreamWriter() error: ");
          System.Console.Error.WriteLine(new_name);
          error = ERROR_CODE;
        }
        catch (Exception e) {
          Error.handler(e.ToString());
          error = ERROR_CODE;
        }
      }
      if (report_ID) {
        check_ID.reportID();
      }
      return error;
    }
    /// <summary>
    /// Integer version of the double method. Values go through sequence_to_integer, so "1,000"
    /// becomes 1000, and a decimal point ends the number, so "2.5" yields 2.
    /// </summary>
    public int arranging_integers_to_produce_text()
    {
      CheckID check_ID                  = new CheckID();
      int counter, left_angle, r,
          first, second, last, numberSize;
      int error                         = 0;
      int[] values;
      IntegerBlock block;
      string resume, line, temp;

      List<IntegerBlock> bArray = new List<IntegerBlock>();
      System.IO.StreamReader currentReader = null;
      try {
        currentReader =
          new System.IO.StreamReader(xml_name, UTF_8);
        if (add_ID) {
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            // r is reused: first the end of the count tag, then each value's end, then the final
            // closing tag.
            r = line.IndexOf(INTEGER_COUNT_END);
            if (r >= 0) {
              second = r + INTEGER_COUNT_END_SIZE;
              left_angle = line.IndexOf(INTEGER_COUNT_BEGINNING);
              if (left_angle >= 0) {
                left_angle += INTEGER_COUNT_BEGINNING_SIZE;
                temp = line.Substring(left_angle, r - left_angle);
                numberSize = sequence_to_integer(temp);
                values = new int[numberSize];
                last = numberSize - 1;
                if (last > 0) {
                  r = line.IndexOf(INTEGER_VALUE_END);
                  for (counter = 0; counter < last; counter++) {
                    temp = line.Substring(second, r - second);
                    values[counter] = sequence_to_integer(temp);
                    second = r + INTEGER_VALUE_END_SIZE;
                    r = line.IndexOf(INTEGER_VALUE_END, second);
                  }
                  r = line.IndexOf(FINAL_INTEGER_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[last] = sequence_to_integer(temp);
                }
                else {
                  r = line.IndexOf(FINAL_INTEGER_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[0] = sequence_to_integer(temp);
                }
                first = r + FINAL_INTEGER_VALUE_END_SIZE;
                resume = line.Substring(first);
                r = line.IndexOf(UNIQUE_ID_END);
                if (r >= 0) {
                  left_angle = line.IndexOf(UNIQUE_ID_BEGINNING);
                  if (left_angle >= 0) {
                    left_angle += UNIQUE_ID_BEGINNING_SIZE;
                    temp = line.Substring(left_angle, r - left_angle);
                    // The id is parsed as an int and passed with the count to IntegerBlock.
                    last = sequence_to_integer(temp);
                    block = new IntegerBlock(check_ID, resume, numberSize, last);
                    block.setting(values);
                    bArray.Add(block);
                    if (bArray.Count > line_count) {  break;  }
                  }
                }
              }
            }
          }
        }
        else {
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            r = line.IndexOf(INTEGER_COUNT_END);
            if (r >= 0) {
              second = r + INTEGER_COUNT_END_SIZE;
              left_angle = line.IndexOf(INTEGER_COUNT_BEGINNING);
              if (left_angle >= 0) {
                left_angle += INTEGER_COUNT_BEGINNING_SIZE;
                temp = line.Substring(left_angle, r - left_angle);
                numberSize = sequence_to_integer(temp);
                values = new int[numberSize];
                last = numberSize - 1;
                if (last > 0) {
                  r = line.IndexOf(INTEGER_VALUE_END);
                  for (counter = 0; counter < last; counter++) {
                    temp = line.Substring(second, r - second);
                    values[counter] = sequence_to_integer(temp);
                    second = r + INTEGER_VALUE_END_SIZE;
                    r = line.IndexOf(INTEGER_VALUE_END, second);
                  }
                  r = line.IndexOf(FINAL_INTEGER_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[last] = sequence_to_integer(temp);
                }
                else {
                  r = line.IndexOf(FINAL_INTEGER_VALUE_END, second);
                  temp = line.Substring(second, r - second);
                  values[0] = sequence_to_integer(temp);
                }
                first = r + FINAL_INTEGER_VALUE_END_SIZE;
                resume = line.Substring(first);
                block = new IntegerBlock(resume, numberSize);
                block.setting(values);
                bArray.Add(block);
                if (bArray.Count > line_count) {  break;  }
              }
            }
          }
        }
        currentReader.Close();
      }
      catch (System.IO.IOException e) {
        Error.handler(e.ToString());
        System.Console.Error.Write("StreamReader() error: ");
        System.Console.Error.WriteLine(xml_name);
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      catch (Exception e) {
        Error.handler(e.ToString());
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      int length = new_name.Length;
      if (length == 0) {
		bArray.Sort();
        bArray.ForEach(delegate(IntegerBlock item)
        {
          System.Console.WriteLine(item.ToString());
        });
      }
      else {
        try {
          if (carriage_return) {
            System.IO.StreamWriter newFile = new System.IO.StreamWriter(new_name, NO_APPENDING, encoded);
		    bArray.Sort();
            bArray.ForEach(delegate(IntegerBlock item)
            {
              newFile.WriteLine(item.ToString());
            });
            newFile.Close();
          }
          else {
            ComboAppend combo = new ComboAppend('\n');
		    bArray.Sort();
            bArray.ForEach(delegate(IntegerBlock item)
            {
              combo.separatorFollows(item.ToString());
            });
            System.IO.File.Delete(new_name);
            System.IO.Stream output = System.IO.File.OpenWrite(new_name);
            byte[] description = encoded.GetBytes(combo.built());
            output.Write(description, 0, description.Length);
            output.Close();
          }
        }
        catch (System.IO.IOException e) {
          Error.handler(e.ToString());
          System.Console.Error.Write("StreamWriter() error: ");
          System.Console.Error.WriteLine(new_name);
          error = ERROR_CODE;
        }
        catch (Exception e) {
          Error.handler(e.ToString());
          error = ERROR_CODE;
        }
      }
      if (report_ID) {
        check_ID.reportID();
      }
      return error;
    }
    /// <summary>
    /// Parses and writes exactly like arranging_to_produce_text. The only difference is that
    /// records are UpperCaseBlock objects, so the ordering comes from that type's comparison.
    /// </summary>
    public int case_insensitive_arranging_to_produce_text()
    {
      UpperCaseBlock block;
      CheckID check_ID = new CheckID();
      int left_angle, left_angle_slash, r,
          first_end, number_size;
      int error = 0;
      string details, line, summary, temp, unique_ID;

      List<UpperCaseBlock> bArray = new List<UpperCaseBlock>();
      System.IO.StreamReader currentReader = null;
      try {
        currentReader =
          new System.IO.StreamReader(xml_name, UTF_8);
        if (add_ID) {
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            r = line.IndexOf(SUMMARY_SIZE_END);
            if (r >= 0) {
              left_angle_slash = r + SUMMARY_SIZE_END_SIZE;
              left_angle = line.IndexOf(SUMMARY_SIZE_BEGINNING);
              if (left_angle >= 0) {
                left_angle += SUMMARY_SIZE_BEGINNING_SIZE;
                temp = line.Substring(left_angle, r - left_angle);
                number_size = sequence_to_integer(temp);
                summary = postediting(line.Substring(left_angle_slash, number_size));
                first_end = line.IndexOf(DETAILS_BEGINNING);
                first_end += DETAILS_BEGINNING_SIZE;
                details = line.Substring(first_end);
                r = line.IndexOf(UNIQUE_ID_END);
                if (r >= 0) {
                  left_angle = line.IndexOf(UNIQUE_ID_BEGINNING);
                  if (left_angle >= 0) {
                    left_angle += UNIQUE_ID_BEGINNING_SIZE;
                    unique_ID = line.Substring(left_angle, r - left_angle);
                    block = new UpperCaseBlock(check_ID, details, summary, unique_ID);
                    bArray.Add(block);
                    if (bArray.Count > line_count) {  break;  }
                  }
                }
              }
            }
          }
        }
        else {
          while (true) {
            line = currentReader.ReadLine();
            if (line == null) {  break;  }
            r = line.IndexOf(SUMMARY_SIZE_END);
            if (r >= 0) {
              left_angle_slash = r + SUMMARY_SIZE_END_SIZE;
              left_angle = line.IndexOf(SUMMARY_SIZE_BEGINNING);
              if (left_angle >= 0) {
                left_angle += SUMMARY_SIZE_BEGINNING_SIZE;
                temp = line.Substring(left_angle, r - left_angle);
                number_size = sequence_to_integer(temp);
                summary = postediting(line.Substring(left_angle_slash, number_size));
                first_end = line.IndexOf(DETAILS_BEGINNING);
                first_end += DETAILS_BEGINNING_SIZE;
                details = line.Substring(first_end);
                block = new UpperCaseBlock(details, summary);
                bArray.Add(block);
                if (bArray.Count > line_count) {  break;  }
              }
            }
          }
        }
        currentReader.Close();
      }
      catch (System.IO.IOException e) {
        Error.handler(e.ToString());
        System.Console.Error.Write("StreamReader() error: ");
        System.Console.Error.WriteLine(xml_name);
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      catch (Exception e) {
        Error.handler(e.ToString());
        error = ERROR_CODE;
        if (currentReader != null) { currentReader.Close(); }
      }
      int length = new_name.Length;
      if (length == 0) {
		bArray.Sort();
        bArray.ForEach(delegate(UpperCaseBlock item)
        {
          System.Console.WriteLine(item.ToString());
        });
      }
      else {
        try {
          if (carriage_return) {
            System.IO.StreamWriter newFile = new System.IO.StreamWriter(new_name, NO_APPENDING, encoded);
		    bArray.Sort();
            bArray.ForEach(delegate(UpperCaseBlock item)
            {
              newFile.WriteLine(item.ToString());
            });
            newFile.Close();
          }
          else {
            ComboAppend combo = new ComboAppend('\n');
		    bArray.Sort();
            bArray.ForEach(delegate(UpperCaseBlock item)
            {
              combo.separatorFollows(item.ToString());
            });
            System.IO.File.Delete(new_name);
            System.IO.Stream output = System.IO.File.OpenWrite(new_name);
            byte[] resume = encoded.GetBytes(combo.built());
            output.Write(resume, 0, resume.Length);
            output.Close();
          }
        }
        catch (System.IO.IOException e) {
          Error.handler(e.ToString());
          System.Console.Error.Write("StreamWriter() error: ");
          System.Console.Error.WriteLine(new_name);
          error = ERROR_CODE;
        }
        catch (Exception e) {
          Error.handler(e.ToString());
          error = ERROR_CODE;
        }
      }
      if (report_ID) {
        check_ID.reportID();
      }
      return error;
    }
  }
}
