/*
 * Reads a tagged record file line by line, pulls a sort key and a details part out of each
 * matching line, sorts the records and writes them to standard output or to a file. The four
 * public entry points share the same shape: parse into a list of one block type (Block,
 * DoubleBlock, IntegerBlock or UpperCaseBlock), call List.Sort, then emit each block's ToString.
 * The constructor fixes the input and output names, the record limit, the joint character and
 * three flags. Those flags pick the ID-reading branch, the newline style and the final ID report.
 * Each entry point builds its own CheckID and list, so calls do not share parsed state.
 */
using System;
using System.Globalization;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace Sortk {

class AscendingOrder {
   /// <summary>
   /// Input is always read as UTF-8. The separate encoded field only governs the output file.
   /// </summary>
   Encoding UTF_8 = System.Text.Encoding.UTF8;
   /// <summary>
   /// Passed as the append argument of StreamWriter, so an existing output file is overwritten
   /// rather than extended.
   /// </summary>
   const bool NO_APPENDING = false;
   const char COMMA = ',';
   const char JOINT = ' ';
   const char QUOTE = '\"';
   /// <summary>
   /// Returned by the entry points when reading or writing failed; 0 means no failure was caught.
   /// </summary>
   const int ERROR_CODE = 1;
   /// <summary>
   /// Returned by both converters when the text cannot be parsed, so a failed count, length or ID
   /// becomes -1.
   /// </summary>
   const int NOT_CONVERTED = -1;
   /// <summary>
   /// Markers that bracket the parts of a record line. They are located with IndexOf on the raw
   /// line, so the first occurrence in the line is the one used.
   /// </summary>
   const string DETAILS_BEGINNING = "</string><torvotec>";
   const string DOUBLE_COUNT_BEGINNING = "<double_count>";
   const string DOUBLE_COUNT_END = "</double_count><double>";
   const string DOUBLE_VALUE_END = "</double><double>";
   const string FINAL_DOUBLE_VALUE_END = "</double><torvotec>";
   const string FINAL_INTEGER_VALUE_END = "</integer><torvotec>";
   const string INTEGER_COUNT_BEGINNING = "<integer_count>";
   const string INTEGER_COUNT_END = "</integer_count><integer>";
   const string INTEGER_VALUE_END = "</integer><integer>";
	/// <summary>
	/// Characters accepted by the integer and double scanners respectively; the first character
	/// outside the set ends the scan.
	/// </summary>
	const string N_0TO9_COMMA_MINUS_QUOTE = "0123456789,-\"";
	const string N_0TO9_DOT_MINUS_QUOTE = "0123456789.-\"";
   const string SUMMARY_SIZE_BEGINNING = "<string_length>";
   const string SUMMARY_SIZE_END = "</string_length><string>";
   const string UNIQUE_ID_BEGINNING = "<summary_details><unique_id>";
   const string UNIQUE_ID_END = "</unique_id>";

   /// <summary>
   /// When true, each record must also carry unique_id tags and blocks are built with the shared
   /// CheckID; lines without both tags then yield no block.
   /// </summary>
   bool add_ID;
   /// <summary>
   /// Chooses the file writing path: StreamWriter.WriteLine, which ends lines with
   /// Environment.NewLine, or a ComboAppend set up with '\n'.
   /// </summary>
   bool carriage_return;
   bool report_ID;
   /// <summary>
   /// Character that postediting turns into a space inside string keys.
   /// </summary>
   char joint;
   Encoding encoded;
   /// <summary>
   /// Record limit. Reading stops once the list holds more than this, so a line_count of 3 keeps up
   /// to 4 records.
   /// </summary>
   int line_count;
   /// <summary>
   /// Cached marker lengths, used to step from a marker's start index to the text that follows it.
   /// </summary>
   int DETAILS_BEGINNING_SIZE;
   int DOUBLE_COUNT_BEGINNING_SIZE;
   int DOUBLE_COUNT_END_SIZE;
   int DOUBLE_VALUE_END_SIZE;
   int FINAL_DOUBLE_VALUE_END_SIZE;
   int FINAL_INTEGER_VALUE_END_SIZE;
   int INTEGER_COUNT_BEGINNING_SIZE;
   int INTEGER_COUNT_END_SIZE;
   int INTEGER_VALUE_END_SIZE;
   int SUMMARY_SIZE_BEGINNING_SIZE;
   int SUMMARY_SIZE_END_SIZE;
   int UNIQUE_ID_BEGINNING_SIZE;
   int UNIQUE_ID_END_SIZE;

   /// <summary>
   /// Output file name; an empty name sends the sorted lines to the console instead.
   /// </summary>
   string new_name;
   /// <summary>
   /// Name of the record file that is read.
   /// </summary>
   string xml_name;

	/// <summary>
	/// Keeps the leading run of digits, dots, minus signs and quotes, drops the quotes and parses
	/// the rest with the invariant culture, so a dot is always the decimal point. For example -12.5
	/// followed by a closing tag yields -12.5, because the '&lt;' ends the scan. Empty or malformed
	/// text, such as a lone minus, raises FormatException, which is reported through Error.handler
	/// and leaves the -1 result.
	/// </summary>
	double sequence_to_double (string phrase) {
		char c;
		double result = NOT_CONVERTED;
		int n = NOT_CONVERTED;
		StringBuilder sb = new StringBuilder ();
		for (int i = 0;  i < phrase.Length; ++i) {
			c = phrase[i];
			n = N_0TO9_DOT_MINUS_QUOTE.IndexOf (c);
			// The scan stops at the first foreign character rather than skipping it, so anything
			// after it, even further digits, is ignored.
			if (n < 0) {
				break;
			}	
			switch (c) {
			case QUOTE:
				break;
			default:
				sb.Append (c);
				break;
			}
		}
		phrase = sb.ToString ();
		try {
			result = Convert.ToDouble (phrase, CultureInfo.InvariantCulture);
		}
		catch (FormatException fe) {
			Error.handler (fe.ToString ());
		}
		return result;
	}

	/// <summary>
	/// Same scan as sequence_to_double, but the accepted set has a comma instead of a dot, and both
	/// quotes and commas are dropped, so "1,234" becomes 1234. Text with no leading digits,
	/// including an empty string, gives FormatException, which is reported and answered with -1.
	/// Only FormatException is caught here, so an overflow reaches the caller's own handler.
	/// </summary>
	int sequence_to_integer (string phrase) {
		char c;
		int result = NOT_CONVERTED;
		int n = NOT_CONVERTED;
		StringBuilder sb = new StringBuilder ();
		for (int i = 0;  i < phrase.Length; ++i) {
			c = phrase[i];
			n = N_0TO9_COMMA_MINUS_QUOTE.IndexOf (c);
			if (n < 0) {
				break;
			}	
			switch (c) {
			case QUOTE:
				break;
			case COMMA:
				break;
			default:
				sb.Append (c);
				break;
			}
		}
		phrase = sb.ToString ();
		try {
			result = Convert.ToInt32 (phrase);
		}
		catch (FormatException fe) {
			Error.handler (fe.ToString ());
		}
		return result;
	}

   /// <summary>
   /// Swaps spaces and exclamation marks and turns the joint character into a space, all in one
   /// pass so a swapped character is never swapped back. With joint '_', "a_b c!" becomes "a b!c ".
   /// Because the space and '!' cases are tested first, a joint equal to either of them is handled
   /// by those cases and not by the joint branch.
   /// </summary>
   string postediting (string s) {
		char c;
      StringBuilder sb = new StringBuilder ();

      for (int i = 0; i < s.Length; ++i) {
			c = s[i];
			switch (c) {
			case JOINT:
				sb.Append ('!');
				break;
			case '!':
				sb.Append (' ');
				break;
			default:
				if (c == joint) {
					sb.Append (JOINT);
				}
				else {
					sb.Append (c);
				}
				break;
			}
      }
      return sb.ToString ();
   }

   /// <summary>
   /// Parameters map to fields in order: e output encoding, n output name, x input name, c record
   /// limit, j joint, a add_ID, i carriage_return, r report_ID. The marker lengths are cached here
   /// for the parsing loops.
   /// </summary>
   public AscendingOrder (Encoding e, string n, string x, int c, char j, bool a, bool i, bool r) {
      encoded = e;
      new_name = n; xml_name = x; line_count = c;
      joint = j; add_ID = a; carriage_return = i; report_ID = r;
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
   /// Sorts records by their string text. A matching line holds
   /// &lt;string_length&gt;N&lt;/string_length&gt;&lt;string&gt;, then the text, then
   /// &lt;/string&gt;&lt;torvotec&gt; and the details. Returns 0, or ERROR_CODE if reading or
   /// writing failed. In either case, whatever was parsed before a failure is still sorted and
   /// emitted.
   /// </summary>
   public int arranging_to_produce_text () {
		string summary;
		string details;
		string unique_id;
		string temp;
		// One CheckID is shared by every block built in this call, and it is queried at the end
		// when report_ID is set.
		CheckID checked_id = new CheckID ();
		Block b;
		int beginningIndex;
		int endingIndex;
		int postBeginningIndex;
		int postEndingIndex;
		int intStrLength;
		int resultCode = 0;
      int length;

      List<Block> list = new List<Block>();
      
      StreamReader sreader = null;
      try {
         sreader = new StreamReader (xml_name, UTF_8);
         if (add_ID) {
            while (true) {
               unique_id = sreader.ReadLine ();
               if (unique_id == null) {
                  break;
               }
               // Lines without the length end marker are not records and are passed over silently.
               endingIndex = unique_id.IndexOf (SUMMARY_SIZE_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + SUMMARY_SIZE_END_SIZE;
                  beginningIndex = unique_id.IndexOf (SUMMARY_SIZE_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += SUMMARY_SIZE_BEGINNING_SIZE;
                     // The text is cut by its declared length, not by searching for a closing tag.
                     // For <string_length>5</string_length><string>hello</string>..., temp is "5"
                     // and the five characters after the marker give "hello".
                     temp = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                     intStrLength = sequence_to_integer (temp);
                     summary = postediting (unique_id.Substring (postEndingIndex, intStrLength));
                     // details is the remainder of the line after the first </string><torvotec>,
                     // and any unique_id tag lies inside it.
                     postBeginningIndex = unique_id.IndexOf (DETAILS_BEGINNING);
                     postBeginningIndex += DETAILS_BEGINNING_SIZE;
                     details = unique_id.Substring (postBeginningIndex);
                     // In this method the unique ID stays text. The ID tags are searched in the
                     // whole line, and a line lacking either tag yields no block.
                     endingIndex = unique_id.IndexOf (UNIQUE_ID_END);
                     if (endingIndex >= 0) {
                        beginningIndex = unique_id.IndexOf (UNIQUE_ID_BEGINNING);
                        if (beginningIndex >= 0) {
                           beginningIndex += UNIQUE_ID_BEGINNING_SIZE;
                           unique_id = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                           b = new Block (checked_id, details, summary, unique_id);
                           list.Add (b);
                           // The limit is checked after each add, so at most line_count + 1 blocks
                           // are collected.
                           if (list.Count > line_count) {
                              break;
                           }
                        }
                     }
                  }
               }
            }
         }
         else {
            // Without IDs the line is read into summary, and the extracted, post-edited text is
            // held in unique_id before it goes to the two-argument Block constructor.
            while (true) {
               summary = sreader.ReadLine ();
               if (summary == null) {
                  break;
               }
               endingIndex = summary.IndexOf (SUMMARY_SIZE_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + SUMMARY_SIZE_END_SIZE;
                  beginningIndex = summary.IndexOf (SUMMARY_SIZE_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += SUMMARY_SIZE_BEGINNING_SIZE;
                     temp = summary.Substring (beginningIndex, endingIndex - beginningIndex);
                     intStrLength = sequence_to_integer (temp);
                     unique_id = postediting (summary.Substring (postEndingIndex, intStrLength));
                     postBeginningIndex = summary.IndexOf (DETAILS_BEGINNING);
                     postBeginningIndex += DETAILS_BEGINNING_SIZE;
                     details = summary.Substring (postBeginningIndex);
                     b = new Block (details, unique_id);
                     list.Add (b);
                     if (list.Count > line_count) {
                        break;
                     }
                  }
               }
            }
         }
         sreader.Close ();
      }
      catch (IOException ioe) {
         Error.handler (ioe.ToString ());
         Console.Error.Write ("StreamReader() error: ");
         Console.Error.WriteLine (xml_name);
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }
      catch (Exception e) {
         Error.handler (e.ToString ());
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }

      // An empty output name means console output, where Console.WriteLine supplies the line ends.
      length = new_name.Length;
      if (length == 0) {
         // List.Sort uses the default comparer of Block, so Block's own comparison decides the
         // order.
         list.Sort ();
         list.ForEach ((g) => {
            Console.WriteLine (g.ToString ());
         });
      }
      else {
         StreamWriter newFile = null;
         Stream stream = null;
         try {
            // carriage_return selects StreamWriter.WriteLine, whose line end is
            // Environment.NewLine.
            if (carriage_return) {
               newFile = new StreamWriter (new_name, NO_APPENDING, encoded);
               list.Sort ();
               list.ForEach ((g) => {
                  newFile.WriteLine (g.ToString ());
               });
               newFile.Close ();
            }
            else {
               // Otherwise the sorted strings are gathered in a ComboAppend set up with '\n'. Its
               // built text is encoded with the chosen encoding and written as one byte array.
               ComboAppend ca = new ComboAppend ('\n');
               list.Sort ();
               list.ForEach ((g) => {
                  ca.separatorFollows (g.ToString ());
               });
               // File.OpenWrite does not truncate an existing file, so the old file is deleted
               // first to avoid leftover bytes past the new end.
               File.Delete (new_name);
               stream = File.OpenWrite (new_name);
               byte[] encodedBytes = encoded.GetBytes (ca.built ());
               stream.Write (encodedBytes, 0, encodedBytes.Length);
               stream.Close ();
            }
         }
         catch (IOException ioe) {
            Error.handler (ioe.ToString ());
            Console.Error.Write ("write error: ");
            Console.Error.WriteLine (new_name);
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
         catch (Exception e) {
            Error.handler (e.ToString ());
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
      }

		// Runs after output, whether or not reading or writing failed.
		if (report_ID) {
			checked_id.reportID ();
		}
      return resultCode;
   }

   /// <summary>
   /// Numeric sort on rows of doubles. Each record line has the form
   /// &lt;double_count&gt;N&lt;/double_count&gt;&lt;double&gt;v1&lt;/double&gt;&lt;double&gt;v2&lt;/double&gt;...&lt;double&gt;vN&lt;/double&gt;&lt;torvotec&gt;details.
   /// For example, N = 3 gives two DOUBLE_VALUE_END-terminated values and one
   /// FINAL_DOUBLE_VALUE_END-terminated value.
   /// </summary>
   public int arranging_doubles_to_produce_text () {
		string summary;
		string details;
		string unique_id;
		string temp;
		int beginningIndex;
		int endingIndex;
		int postBeginningIndex;
		int postEndingIndex;
      int idNumber;
      int arraySize;
      int length;
      int k;
		DoubleBlock d;
		CheckID checked_id = new CheckID ();
      int resultCode = 0;
      double[] a;
      
      List<DoubleBlock> list = new List<DoubleBlock>();
      StreamReader sreader = null;
      try {
         sreader = new StreamReader (xml_name, UTF_8);
         if (add_ID) {
            while (true) {
               unique_id = sreader.ReadLine ();
               if (unique_id == null) {
                  break;
               }
               // Records are recognised by the count end marker. postEndingIndex then points at
               // the first value, right after it.
               endingIndex = unique_id.IndexOf (DOUBLE_COUNT_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + DOUBLE_COUNT_END_SIZE;
                  beginningIndex = unique_id.IndexOf (DOUBLE_COUNT_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += DOUBLE_COUNT_BEGINNING_SIZE;
                     temp = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                     // arraySize is the declared count N, and length is the index of the last
                     // value, which ends with the final marker rather than the value separator.
                     arraySize = sequence_to_integer (temp);
                     a = new double[arraySize];
                     length = arraySize - 1;
                     if (length > 0) {
                        // k starts at the first separator. Each pass takes the text between
                        // postEndingIndex and k, moves postEndingIndex past the separator and
                        // searches again from there. With N = 3 and values 1.5, 2 and 3, the
                        // passes read "1.5" and "2", and the final search reads "3".
                        k = unique_id.IndexOf (DOUBLE_VALUE_END);
                        for (int i = 0; i < length; ++i) {
                           temp = unique_id.Substring (postEndingIndex, k - postEndingIndex);
                           a[i] = sequence_to_double (temp);
                           postEndingIndex = k + DOUBLE_VALUE_END_SIZE;
                           k = unique_id.IndexOf (DOUBLE_VALUE_END, postEndingIndex);
                        }
                        // The last value is bounded by the final marker, searched from the
                        // position just after the previous separator.
                        k = unique_id.IndexOf (FINAL_DOUBLE_VALUE_END, postEndingIndex);
                        temp = unique_id.Substring (postEndingIndex, k - postEndingIndex);
                        a[length] = sequence_to_double (temp);
                     }
                     else {
                        // With N = 1 there is no separator, and the single value runs straight to
                        // the final marker.
                        k = unique_id.IndexOf (FINAL_DOUBLE_VALUE_END, postEndingIndex);
                        temp = unique_id.Substring (postEndingIndex, k - postEndingIndex);
                        a[0] = sequence_to_double (temp);
                     }
                     // details starts right after the final marker that closed the last value, so
                     // no separate search for it is needed.
                     postBeginningIndex = k + FINAL_DOUBLE_VALUE_END_SIZE;
                     details = unique_id.Substring (postBeginningIndex);
                     endingIndex = unique_id.IndexOf (UNIQUE_ID_END);
                     if (endingIndex >= 0) {
                        beginningIndex = unique_id.IndexOf (UNIQUE_ID_BEGINNING);
                        if (beginningIndex >= 0) {
                           beginningIndex += UNIQUE_ID_BEGINNING_SIZE;
                           temp = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                           // Unlike the string sort, the ID is converted to an integer, so a
                           // non-numeric ID becomes -1 after an error report.
                           idNumber = sequence_to_integer (temp);
                           // The values are attached with setting after construction and before
                           // the block joins the list.
                           d = new DoubleBlock (checked_id, details, arraySize, idNumber);
                           d.setting (a);
                           list.Add (d);
                           if (list.Count > line_count) {
                              break;
                           }
                        }
                     }
                  }
               }
            }
         }
         else {
            // Same value parsing without the ID tags, using the two-argument DoubleBlock
            // constructor.
            while (true) {
               summary = sreader.ReadLine ();
               if (summary == null) {
                  break;
               }
               endingIndex = summary.IndexOf (DOUBLE_COUNT_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + DOUBLE_COUNT_END_SIZE;
                  beginningIndex = summary.IndexOf (DOUBLE_COUNT_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += DOUBLE_COUNT_BEGINNING_SIZE;
                     temp = summary.Substring (beginningIndex, endingIndex - beginningIndex);
                     arraySize = sequence_to_integer (temp);
                     a = new double[arraySize];
                     length = arraySize - 1;
                     if (length > 0) {
                        k = summary.IndexOf (DOUBLE_VALUE_END);
                        for (int i = 0; i < length; ++i) {
                           temp = summary.Substring (postEndingIndex, k - postEndingIndex);
                           a[i] = sequence_to_double (temp);
                           postEndingIndex = k + DOUBLE_VALUE_END_SIZE;
                           k = summary.IndexOf (DOUBLE_VALUE_END, postEndingIndex);
                        }
                        k = summary.IndexOf (FINAL_DOUBLE_VALUE_END, postEndingIndex);
                        temp = summary.Substring (postEndingIndex, k - postEndingIndex);
                        a[length] = sequence_to_double (temp);
                     }
                     else {
                        k = summary.IndexOf (FINAL_DOUBLE_VALUE_END, postEndingIndex);
                        temp = summary.Substring (postEndingIndex, k - postEndingIndex);
                        a[0] = sequence_to_double (temp);
                     }
                     postBeginningIndex = k + FINAL_DOUBLE_VALUE_END_SIZE;
                     details = summary.Substring (postBeginningIndex);
                     d = new DoubleBlock (details, arraySize);
                     d.setting (a);
                     list.Add (d);
                     if (list.Count > line_count) {
                        break;
                     }
                  }
               }
            }
         }
         sreader.Close ();
      }
      catch (IOException ioe) {
         Error.handler (ioe.ToString ());
         Console.Error.Write ("StreamReader() error: ");
         Console.Error.WriteLine (xml_name);
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }
      catch (Exception e) {
         Error.handler (e.ToString ());
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }

      // Output and error handling match arranging_to_produce_text, with DoubleBlock's comparison
      // deciding the order.
      length = new_name.Length;
      if (length == 0) {
         list.Sort ();
         list.ForEach ((g) => {
            Console.WriteLine (g.ToString ());
         });
      }
      else {
         StreamWriter newFile = null;
         Stream stream = null;
         try {
            if (carriage_return) {
               newFile = new StreamWriter (new_name, NO_APPENDING, encoded);
               list.Sort ();
               list.ForEach ((g) => {
                  newFile.WriteLine (g.ToString ());
               });
               newFile.Close ();
            }
            else {
               ComboAppend ca = new ComboAppend ('\n');
               list.Sort ();
               list.ForEach ((g) => {
                  ca.separatorFollows (g.ToString ());
               });
               File.Delete (new_name);
               stream = File.OpenWrite (new_name);
               byte[] encodedBytes = encoded.GetBytes (ca.built ());
               stream.Write (encodedBytes, 0, encodedBytes.Length);
               stream.Close ();
            }
         }
         catch (IOException ioe) {
            Error.handler (ioe.ToString ());
            Console.Error.Write ("writer error: ");
            Console.Error.WriteLine (new_name);
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
         catch (Exception e) {
            Error.handler (e.ToString ());
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
      }

		// The CheckID report follows output, as in the string sort.
		if (report_ID) {
			checked_id.reportID ();
		}
      return resultCode;
   }

   /// <summary>
   /// Integer counterpart of arranging_doubles_to_produce_text. Records use
   /// &lt;integer_count&gt;N&lt;/integer_count&gt;&lt;integer&gt;v1&lt;/integer&gt;&lt;integer&gt;...vN&lt;/integer&gt;&lt;torvotec&gt;,
   /// and every value goes through sequence_to_integer, so "1,000" is read as 1000 and quotes are
   /// dropped.
   /// </summary>
   public int arranging_integers_to_produce_text () {
		string summary;
		string details;
		string unique_id;
		string temp;
		int beginningIndex;
		int endingIndex;
		int postBeginningIndex;
		int postEndingIndex;
      int idNumber;
      int arraySize;
      int length;
      int k;
		IntegerBlock d;
		CheckID checked_id = new CheckID ();
      int resultCode = 0;
      int[] a;
      
      List<IntegerBlock> list = new List<IntegerBlock>();
      StreamReader sreader = null;
      try {
         sreader = new StreamReader (xml_name, UTF_8);
         if (add_ID) {
            while (true) {
               unique_id = sreader.ReadLine ();
               if (unique_id == null) {
                  break;
               }
               endingIndex = unique_id.IndexOf (INTEGER_COUNT_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + INTEGER_COUNT_END_SIZE;
                  beginningIndex = unique_id.IndexOf (INTEGER_COUNT_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += INTEGER_COUNT_BEGINNING_SIZE;
                     temp = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                     // A count that fails to parse gives -1, and allocating an array of that size
                     // throws, which ends reading through the general handler.
                     arraySize = sequence_to_integer (temp);
                     a = new int[arraySize];
                     length = arraySize - 1;
                     if (length > 0) {
                        k = unique_id.IndexOf (INTEGER_VALUE_END);
                        for (int i = 0; i < length; ++i) {
                           temp = unique_id.Substring (postEndingIndex, k - postEndingIndex);
                           // Each value is cut between the current position and the next
                           // </integer><integer> found by the previous search.
                           a[i] = sequence_to_integer (temp);
                           postEndingIndex = k + INTEGER_VALUE_END_SIZE;
                           k = unique_id.IndexOf (INTEGER_VALUE_END, postEndingIndex);
                        }
                        k = unique_id.IndexOf (FINAL_INTEGER_VALUE_END, postEndingIndex);
                        temp = unique_id.Substring (postEndingIndex, k - postEndingIndex);
                        // The last value is the text up to the final </integer><torvotec>,
                        // searched from after the previous separator.
                        a[length] = sequence_to_integer (temp);
                     }
                     else {
                        k = unique_id.IndexOf (FINAL_INTEGER_VALUE_END, postEndingIndex);
                        temp = unique_id.Substring (postEndingIndex, k - postEndingIndex);
                        a[0] = sequence_to_integer (temp);
                     }
                     // details begins after the final marker, at the same position the last value
                     // ended.
                     postBeginningIndex = k + FINAL_INTEGER_VALUE_END_SIZE;
                     details = unique_id.Substring (postBeginningIndex);
                     endingIndex = unique_id.IndexOf (UNIQUE_ID_END);
                     if (endingIndex >= 0) {
                        beginningIndex = unique_id.IndexOf (UNIQUE_ID_BEGINNING);
                        if (beginningIndex >= 0) {
                           beginningIndex += UNIQUE_ID_BEGINNING_SIZE;
                           temp = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                           // The ID is converted to an integer here too, so a non-numeric ID
                           // becomes -1.
                           idNumber = sequence_to_integer (temp);
                           d = new IntegerBlock (checked_id, details, arraySize, idNumber);
                           d.setting (a);
                           list.Add (d);
                           if (list.Count > line_count) {
                              break;
                           }
                        }
                     }
                  }
               }
            }
         }
         else {
            // Same parsing without ID tags, building each IntegerBlock with only details and the
            // count.
            while (true) {
               summary = sreader.ReadLine ();
               if (summary == null) {
                  break;
               }
               endingIndex = summary.IndexOf (INTEGER_COUNT_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + INTEGER_COUNT_END_SIZE;
                  beginningIndex = summary.IndexOf (INTEGER_COUNT_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += INTEGER_COUNT_BEGINNING_SIZE;
                     temp = summary.Substring (beginningIndex, endingIndex - beginningIndex);
                     arraySize = sequence_to_integer (temp);
                     a = new int[arraySize];
                     length = arraySize - 1;
                     if (length > 0) {
                        k = summary.IndexOf (INTEGER_VALUE_END);
                        for (int i = 0; i < length; ++i) {
                           temp = summary.Substring (postEndingIndex, k - postEndingIndex);
                           a[i] = sequence_to_integer (temp);
                           postEndingIndex = k + INTEGER_VALUE_END_SIZE;
                           k = summary.IndexOf (INTEGER_VALUE_END, postEndingIndex);
                        }
                        k = summary.IndexOf (FINAL_INTEGER_VALUE_END, postEndingIndex);
                        temp = summary.Substring (postEndingIndex, k - postEndingIndex);
                        a[length] = sequence_to_integer (temp);
                     }
                     else {
                        k = summary.IndexOf (FINAL_INTEGER_VALUE_END, postEndingIndex);
                        temp = summary.Substring (postEndingIndex, k - postEndingIndex);
                        a[0] = sequence_to_integer (temp);
                     }
                     postBeginningIndex = k + FINAL_INTEGER_VALUE_END_SIZE;
                     details = summary.Substring (postBeginningIndex);
                     d = new IntegerBlock (details, arraySize);
                     d.setting (a);
                     list.Add (d);
                     if (list.Count > line_count) {
                        break;
                     }
                  }
               }
            }
         }
         sreader.Close ();
      }
      catch (IOException ioe) {
         Error.handler (ioe.ToString ());
         Console.Error.Write ("StreamReader() error: ");
         Console.Error.WriteLine (xml_name);
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }
      catch (Exception e) {
         Error.handler (e.ToString ());
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }

      // Output matches the other entry points; IntegerBlock's comparison decides the order.
      length = new_name.Length;
      if (length == 0) {
         list.Sort ();
         list.ForEach ((g) => {
            Console.WriteLine (g.ToString ());
         });
      }
      else {
         StreamWriter newFile = null;
         Stream stream = null;
         try {
            if (carriage_return) {
               newFile = new StreamWriter (new_name, NO_APPENDING, encoded);
               list.Sort ();
               list.ForEach ((g) => {
                  newFile.WriteLine (g.ToString ());
               });
               newFile.Close ();
            }
            else {
               ComboAppend ca = new ComboAppend ('\n');
               list.Sort ();
               list.ForEach ((g) => {
                  ca.separatorFollows (g.ToString ());
               });
               File.Delete (new_name);
               stream = File.OpenWrite (new_name);
               byte[] encodedBytes = encoded.GetBytes (ca.built ());
               stream.Write (encodedBytes, 0, encodedBytes.Length);
               stream.Close ();
            }
         }
         catch (IOException ioe) {
            Error.handler (ioe.ToString ());
            Console.Error.Write ("write error: ");
            Console.Error.WriteLine (new_name);
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
         catch (Exception e) {
            Error.handler (e.ToString ());
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
      }

		// The ID report runs after output, regardless of earlier failures.
		if (report_ID) {
			checked_id.reportID ();
		}
      return resultCode;
   }

   /// <summary>
   /// Parses exactly like arranging_to_produce_text, but the list holds UpperCaseBlock, so the sort
   /// order comes from that type's comparison.
   /// </summary>
   public int case_insensitive_arranging_to_produce_text () {
		string summary;
		string details;
		string unique_id;
		string temp;
		CheckID checked_id = new CheckID ();
		UpperCaseBlock b;
		int beginningIndex;
		int endingIndex;
		int postBeginningIndex;
		int postEndingIndex;
		int intStrLength;
		int resultCode = 0;
      int length;

      List<UpperCaseBlock> list = new List<UpperCaseBlock>();
      
      StreamReader sreader = null;
      try {
         sreader = new StreamReader (xml_name, UTF_8);
         if (add_ID) {
            while (true) {
               unique_id = sreader.ReadLine ();
               if (unique_id == null) {
                  break;
               }
               endingIndex = unique_id.IndexOf (SUMMARY_SIZE_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + SUMMARY_SIZE_END_SIZE;
                  beginningIndex = unique_id.IndexOf (SUMMARY_SIZE_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += SUMMARY_SIZE_BEGINNING_SIZE;
                     temp = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                     intStrLength = sequence_to_integer (temp);
                     // The same length-counted cut and postediting apply before the text reaches
                     // UpperCaseBlock.
                     summary = postediting (unique_id.Substring (postEndingIndex, intStrLength));
                     postBeginningIndex = unique_id.IndexOf (DETAILS_BEGINNING);
                     postBeginningIndex += DETAILS_BEGINNING_SIZE;
                     details = unique_id.Substring (postBeginningIndex);
                     endingIndex = unique_id.IndexOf (UNIQUE_ID_END);
                     if (endingIndex >= 0) {
                        beginningIndex = unique_id.IndexOf (UNIQUE_ID_BEGINNING);
                        if (beginningIndex >= 0) {
                           beginningIndex += UNIQUE_ID_BEGINNING_SIZE;
                           unique_id = unique_id.Substring (beginningIndex, endingIndex - beginningIndex);
                           b = new UpperCaseBlock (checked_id, details, summary, unique_id);
                           list.Add (b);
                           if (list.Count > line_count) {
                              break;
                           }
                        }
                     }
                  }
               }
            }
         }
         else {
            while (true) {
               summary = sreader.ReadLine ();
               if (summary == null) {
                  break;
               }
               endingIndex = summary.IndexOf (SUMMARY_SIZE_END);
               if (endingIndex >= 0) {
                  postEndingIndex = endingIndex + SUMMARY_SIZE_END_SIZE;
                  beginningIndex = summary.IndexOf (SUMMARY_SIZE_BEGINNING);
                  if (beginningIndex >= 0) {
                     beginningIndex += SUMMARY_SIZE_BEGINNING_SIZE;
                     temp = summary.Substring (beginningIndex, endingIndex - beginningIndex);
                     intStrLength = sequence_to_integer (temp);
                     // Without IDs the post-edited text is held in unique_id and passed to the
                     // two-argument UpperCaseBlock constructor.
                     unique_id = postediting (summary.Substring (postEndingIndex, intStrLength));
                     postBeginningIndex = summary.IndexOf (DETAILS_BEGINNING);
                     postBeginningIndex += DETAILS_BEGINNING_SIZE;
                     details = summary.Substring (postBeginningIndex);
                     b = new UpperCaseBlock (details, unique_id);
                     list.Add (b);
                     if (list.Count > line_count) {
                        break;
                     }
                  }
               }
            }
         }
         sreader.Close ();
      }
      catch (IOException ioe) {
         Error.handler (ioe.ToString ());
         Console.Error.Write ("StreamReader() error: ");
         Console.Error.WriteLine (xml_name);
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }
      catch (Exception e) {
         Error.handler (e.ToString ());
         resultCode = ERROR_CODE;
         if (sreader != null) sreader.Close ();
      }

      // Empty output name prints to the console; otherwise the file is written by one of the two
      // paths chosen by carriage_return.
      length = new_name.Length;
      if (length == 0) {
         list.Sort ();
         list.ForEach ((g) => {
            Console.WriteLine (g.ToString ());
         });
      }
      else {
         StreamWriter newFile = null;
         Stream stream = null;
         try {
            if (carriage_return) {
               newFile = new StreamWriter (new_name, NO_APPENDING, encoded);
               list.Sort ();
               list.ForEach ((g) => {
                  newFile.WriteLine (g.ToString ());
               });
               newFile.Close ();
            }
            else {
               ComboAppend ca = new ComboAppend ('\n');
               list.Sort ();
               list.ForEach ((g) => {
                  ca.separatorFollows (g.ToString ());
               });
               // Deleted first because File.OpenWrite keeps any existing bytes beyond the new
               // content.
               File.Delete (new_name);
               stream = File.OpenWrite (new_name);
               byte[] encodedBytes = encoded.GetBytes (ca.built ());
               stream.Write (encodedBytes, 0, encodedBytes.Length);
               stream.Close ();
            }
         }
         catch (IOException ioe) {
            Error.handler (ioe.ToString ());
            Console.Error.Write ("writer error: ");
            Console.Error.WriteLine (new_name);
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
         catch (Exception e) {
            Error.handler (e.ToString ());
            resultCode = ERROR_CODE;
            if (newFile != null) newFile.Close ();
            if (stream != null) stream.Close ();
         }
      }

		// The ID report follows output, as in the other entry points.
		if (report_ID) {
			checked_id.reportID ();
		}
      return resultCode;
   }
}
}
