/*
 * Reads a delimited text file line by line, up to a line limit. Depending on the method called, it
 * prints the lines whose field count differs from the first line's, writes an XML summary to
 * sutai.xml, or sorts edited copies of the lines and prints them or saves them to a named file.
 * The constructor stores the settings and creates one XML document whose root element collects
 * records for the life of the instance. Each processing method reopens the input with the
 * configured encoding and builds a new helper object per line (SegmentedSummary, RemoveControl,
 * ExceptDakuten or ExceptDakutenEUC). It calls setting(joint, quote) and then a parsing call on
 * that helper, and passes the result either to an element builder or into a Block or
 * UpperCaseBlock that is sorted later. Each processing method picks a byte-count or an int-count
 * constructor overload by whether field_count fits in a byte, and reports failure with ERROR_CODE.
 */
using System;
using System.IO;
using System.Text;


namespace Sortk {
	/// <summary>
	/// Holds the settings for one input file, plus the XML document that the summary methods fill.
	/// The document and its root element live as long as the instance, so elements appended by one
	/// call are still present, and are written again, when a later call on the same object
	/// serializes the tree.
	/// </summary>
	class SummaryDetails {
		/// <summary>
		/// True when pattern contains no CLEAR character. In the byte-sized branches it chooses the
		/// helper overload that takes no pattern. Example: pattern "111" gives true and "101" gives
		/// false. The int-sized branches do not consult it.
		/// </summary>
		private bool full_house;

		private const bool LISTED = true;
		/// <summary>
		/// Passed as the append flag to StreamWriter, so sutai.xml and the sorted output file are
		/// replaced on each run rather than extended.
		/// </summary>
		private const bool NO_APPENDING = false;

		/// <summary>
		/// Pattern character whose presence turns full_house off; the constructor tests for it with
		/// IndexOf.
		/// </summary>
		private const char CLEAR = '0';
		/// <summary>
		/// Space passed as an extra argument to unite, phraseElement and compactCombo in the
		/// skipping variants. Because it equals GAP, any space in text that later goes through
		/// postediting comes out as '!'.
		/// </summary>
		private const char JOINT = ' ';
		/// <summary>
		/// Used by postediting in both directions: a GAP in its input becomes '!', while a '!' or
		/// the joint character becomes GAP.
		/// </summary>
		private const char GAP = ' ';   /* for substitution */

		/// <summary>
		/// Forwarded unchanged to every helper constructor; this class never reads it itself.
		/// </summary>
		private bool remove_separators;

		/// <summary>
		/// Sent to every helper through setting(joint, quote), and also mapped to GAP by
		/// postediting. When joint is ' ' or '!', the earlier switch cases in postediting match
		/// first and decide the result.
		/// </summary>
		private char joint;
		private char quote;
		private char separator;
		/// <summary>
		/// Encoding used to read the input and to write the sorted output file. The XML writer uses
		/// UTF_8 instead, which matches the encoding named in XML_VERSION_ENCODING.
		/// </summary>
		private Encoding encoded;
		/// <summary>
		/// In every method, decides which helper overload is used: values up to 255 are narrowed to
		/// a byte, and larger ones go through the int overload. Example: 12 takes the byte path and
		/// 300 takes the int path.
		/// </summary>
		private int field_count;
		private int upper_limit;
		/// <summary>
		/// Input path; each method opens its own reader on it, so methods can be called one after
		/// another on the same instance.
		/// </summary>
		private string file_name;
		private string pattern;

		/// <summary>
		/// Returned instead of a line count, or stored as the error code, when a catch block runs.
		/// counting also returns it for an empty file.
		/// </summary>
		private const int ERROR_CODE = -1;
		private const string EMPTY = "";

		/// <summary>
		/// Fixed output path, relative to the working directory, shared by all XML-producing
		/// methods; each call truncates it.
		/// </summary>
		private const string SUTAI_XML = "sutai.xml";
		/// <summary>
		/// Written verbatim before the document. The XmlDocument has no declaration node of its
		/// own, so its OuterXml starts at the root element and this is the only declaration in the
		/// file.
		/// </summary>
		private const string XML_VERSION_ENCODING = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
		/// <summary>
		/// Written right after the declaration with Write, not WriteLine, so both processing
		/// instructions and the root element follow one another with no line breaks.
		/// </summary>
		private const string XML_STYLESHEET_TYPE = "<?xml-stylesheet type=\"text/xsl\" href=\"sutai.xsl\" ?>";

		/// <summary>
		/// Document created once in the constructor. Every XML method appends children to its root
		/// and then writes the whole tree.
		/// </summary>
		private System.Xml.XmlDocument x;
		/// <summary>
		/// Holds the element most recently built by a helper, only between its creation and
		/// AppendChild.
		/// </summary>
		private System.Xml.XmlElement record;
		/// <summary>
		/// Root element named "sutai_xml"; every record element becomes a direct child of it.
		/// </summary>
		private System.Xml.XmlElement sutai;
		
		/// <summary>
		/// Encoding.UTF8 carries a byte-order mark, which a StreamWriter writes at the start of
		/// sutai.xml before the declaration text.
		/// </summary>
		private Encoding UTF_8 = Encoding.UTF8;

		private static Action<string> dl;
		private static Action<string> dm;
		private static Action<string> dn;
		private static Action<string> dp;
		private static Action<string> dq;
		private static Action<string> dr;
		private static Action<string> ds;
		private static Action<string> dt;

		/// <summary>
		/// Rewrites the text returned by a helper's unite before it is stored in a Block: spaces
		/// and '!' swap places, and the joint character becomes a space. Example with joint '_': "a
		/// b!c_d" becomes "a!b c d". Every other character is copied as is, and an empty input
		/// gives an empty result.
		/// </summary>
		private string postediting(string s) {
			char c;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				c = s[i];
				switch (c) {
				// A space is tested before '!' and before the joint check, so a space always turns
				// into '!', even when joint is itself a space.
				case GAP: sb.Append('!'); continue;
				case '!': sb.Append(GAP); continue;
				// Reached only for characters other than ' ' and '!'. The continue statements here
				// and above resume the for loop rather than leaving the switch.
				default: if (c == joint) { sb.Append(GAP); } else { sb.Append(c); } continue;
				}
			}
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Argument order is encoding, pattern, file name, joint, quote, separator, field count,
		/// line limit and remove-separators flag. No file is opened here; that happens in each
		/// method.
		/// </summary>
		public SummaryDetails(
		  Encoding e, string p, string f, char j, char qu,
		  char s, int c, int u, bool v) {
			encoded = e;

			pattern = p;
			file_name = f;

			joint = j;
			quote = qu;
			separator = s;
			field_count = c;
			upper_limit = u;
			remove_separators = v;

			// IndexOf returns -1 when CLEAR is absent, so full_house is true exactly when pattern
			// has no '0'.
			full_house = (pattern.IndexOf(CLEAR) < 0) ? true : false;

			// The root is created and attached once here. The methods below only add children to
			// it, so records accumulate across calls on this instance.
			x = new System.Xml.XmlDocument();
			sutai = x.CreateElement("sutai_xml");
			x.AppendChild(sutai);
		}

		/// <summary>
		/// Prints to standard output every line whose field count differs from the first line's,
		/// and returns the number of lines read. The first line sets the reference count. Each
		/// later line gets a fresh SegmentedSummary and is compared with that reference. Returns
		/// ERROR_CODE for an empty file or when an exception is caught.
		/// </summary>
		public int counting() {
			// Byte branch: this branch uses the SegmentedSummary overload without pattern for
			// every line, whatever full_house says.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				int line = 0;
				int n, nn;
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					input_line = sr.ReadLine();
					// An empty file has no reference line. The reader is closed here because the
					// early return skips the code below.
					if (input_line == null) { sr.Close(); return ERROR_CODE; }
					// The first line is counted but not compared with upper_limit, so even with
					// upper_limit 0 it is read and measured.
					line++;
					SegmentedSummary S = new SegmentedSummary(separator, c, remove_separators);
					// Here, as in every method of this class, setting is called on a helper before
					// its parsing call.
					S.setting(joint, quote);
					S.segmented_summary(input_line);
					// Reference count for the rest of the file. It stays fixed, so every later
					// line whose count differs from this one is printed, even when many lines
					// agree with each other.
					n = S.fieldCount();
					while (true) {
						input_line = sr.ReadLine();
						if (input_line == null) { break; }
						line++;
						// line already includes the line just read. When the file is longer than
						// the limit, the method returns upper_limit + 1.
						if (line > upper_limit) { break; }
						S = new SegmentedSummary(separator, c, remove_separators);
						S.setting(joint, quote);
						S.segmented_summary(input_line);
						nn = S.fieldCount();
						// Mismatching lines are echoed unchanged, so the output can be fed back in
						// as input with the same separator.
						if (nn != n) { Console.WriteLine(input_line); }
					}
					sr.Close();
				} catch (IOException e) {
					// Covers failures to open or read the file; the partial count is replaced by
					// ERROR_CODE and the reader is closed if it was opened.
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					// Any other exception type is passed to Error.handler without the file-name
					// message, and the count is replaced in the same way.
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// A count of N means N lines were read, including the line that may have stopped
				// the loop at the limit.
				return line;
			}

			// Int branch for field counts above 255. It always uses the SegmentedSummary overload
			// that takes pattern, even when full_house is true.
			int m;
			int mm;
			int line2 = 0;
			StreamReader sr2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				string input_line2;
				input_line2 = sr2.ReadLine();
				if (input_line2 == null) { sr2.Close(); return ERROR_CODE; }
				line2++;
				// This overload takes the int count before the separator, whereas the byte
				// overloads take the separator first; switching between them needs the argument
				// order changed too.
				SegmentedSummary S2 = new SegmentedSummary(pattern, field_count, separator, remove_separators);
				S2.setting(joint, quote);
				S2.segmented_summary(input_line2);
				m = S2.fieldCount();
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					S2 = new SegmentedSummary(pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					mm = S2.fieldCount();
					// Same reference rule as the byte branch: only lines whose count differs from
					// the first line's are printed.
					if (mm != m) {
						Console.WriteLine(input_line2);
					}
				}
				sr2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
			}
			// Same return rule as the byte branch: a line count, or ERROR_CODE after a caught
			// exception.
			return line2;
		}

		/// <summary>
		/// Writes sutai.xml with one element for each line that uniqueCombo accepts. Each line is
		/// split by a fresh SegmentedSummary, and uniqueCombo is given the HashSet created once for
		/// this call. Only when it returns true does phraseElement build an element for the root.
		/// Returns the line counter as counting does, or ERROR_CODE.
		/// </summary>
		public int line_for_each_summary() {
			// Created per call, so uniqueness applies within one pass over the file; the XML root,
			// by contrast, keeps elements from earlier calls.
			var set = new System.Collections.Generic.HashSet<string>();

			// Same byte/int split as counting, but in this branch full_house chooses between the
			// pattern-free and the pattern-taking overload.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					// The reader is opened first, so a missing input file fails before sutai.xml
					// is created or truncated.
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// With no '0' in pattern, the overload without pattern is used; otherwise
					// pattern is passed with the byte-sized count.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Lines that uniqueCombo rejects are still counted toward upper_limit
							// and toward the returned number.
							if (S.uniqueCombo(set)) {
								// phraseElement receives the document so that it can create the
								// element, and the raw line so that it can include its text.
								record = S.phraseElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						// The whole tree, including elements from earlier calls on this instance,
						// is serialized once after the loop; nothing is written per line.
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							if (S.uniqueCombo(set)) {
								record = S.phraseElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						sw.Write(x.OuterXml);
					}
					// The writer is closed last. Its buffered output reaches the file only through
					// Close.
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					// An IOException from either the reader or the sutai.xml writer lands here;
					// the printed message names the input file in both cases.
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					// If the loop failed, the document was never written, so after Close the file
					// holds only the declaration and stylesheet text.
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					// Any other exception type is handled the same way but without the file-name
					// message.
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int branch: the same flow with the int overload that takes pattern, whatever
			// full_house says.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					// One helper per line here as well, so no split results carry over from the
					// previous line.
					SegmentedSummary S2 = new SegmentedSummary(pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					// The same HashSet as above is shared across all lines of this call.
					if (S2.uniqueCombo(set)) {
						record = S2.phraseElement(x, input_line2);
						sutai.AppendChild(record);
					}
				}
				// Written after the loop ends, whether it ended at end of file or at the line
				// limit.
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			return line2;
		}

		/// <summary>
		/// Double variant of line_for_each_summary. Each line's helper receives a new FieldsList,
		/// extracting_double_from_field fills it from the line, uniqueFieldsList tests it against
		/// this call's HashSet, and doubleElement builds the element for accepted lines. Output
		/// file, counting and return value follow line_for_each_summary.
		/// </summary>
		public int line_for_each_double_summary() {
			var set = new System.Collections.Generic.HashSet<string>();
			// A new FieldsList is made for every line and handed to that line's helper, so no
			// extracted values carry over between lines.
			FieldsList fl;

			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// full_house selects the FieldsList overload without pattern; otherwise
					// pattern is passed with the byte-sized count.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							// Same argument order as the SegmentedSummary overload without
							// pattern, with the list added in front.
							S = new SegmentedSummary(fl, separator, c, remove_separators);
							S.setting(joint, quote);
							// Takes the place of segmented_summary in this method, and is paired
							// with doubleElement below just as segmented_summary is paired with
							// phraseElement elsewhere.
							S.extracting_double_from_field(input_line);
							// Uses uniqueFieldsList instead of uniqueCombo, with the set created
							// at the top of the method.
							if (S.uniqueFieldsList(set)) {
								record = S.doubleElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						// Elements from this call sit after any elements that earlier calls on
						// this instance appended to the root.
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.extracting_double_from_field(input_line);
							if (S.uniqueFieldsList(set)) {
								record = S.doubleElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Printed for any IOException, including one raised while opening or writing
					// sutai.xml.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int branch: the FieldsList is passed first, followed by pattern, the int count, the
			// separator and the flag.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					fl = new FieldsList();
					SegmentedSummary S2 = new SegmentedSummary(fl, pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.extracting_double_from_field(input_line2);
					// Lines rejected here still advance line2, so the return value counts every
					// line read, not the elements written.
					if (S2.uniqueFieldsList(set)) {
						record = S2.doubleElement(x, input_line2);
						sutai.AppendChild(record);
					}
				}
				// The document is written after the loop, as in the byte branch.
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			return line2;
		}

		/// <summary>
		/// Integer counterpart of line_for_each_double_summary: extracting_integer_from_field fills
		/// the per-line FieldsList, uniqueFieldsList filters against the call's HashSet, and
		/// integerElement builds each accepted element.
		/// </summary>
		public int line_for_each_integer_summary() {
			var set = new System.Collections.Generic.HashSet<string>();
			// Declared here and assigned a new list for every line in both branches below.
			FieldsList fl;

			// Same byte/int split as the other summary methods; in this branch full_house picks
			// the overload.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, separator, c, remove_separators);
							S.setting(joint, quote);
							// The integer extraction is paired with integerElement below; mixing
							// it with doubleElement would break that pairing.
							S.extracting_integer_from_field(input_line);
							// The uniqueness test uses the HashSet created when this call started,
							// so repeats across separate calls are not detected.
							if (S.uniqueFieldsList(set)) {
								record = S.integerElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							// The byte overload takes pattern before the separator and the byte
							// count.
							S = new SegmentedSummary(fl, pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.extracting_integer_from_field(input_line);
							if (S.uniqueFieldsList(set)) {
								record = S.integerElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				// A line count, or ERROR_CODE after a caught exception.
				return line;
			}

			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					fl = new FieldsList();
					// Int overload; full_house is not consulted in this branch.
					SegmentedSummary S2 = new SegmentedSummary(fl, pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.extracting_integer_from_field(input_line2);
					// Accepted lines produce an element; rejected lines still count toward the
					// limit.
					if (S2.uniqueFieldsList(set)) {
						record = S2.integerElement(x, input_line2);
						sutai.AppendChild(record);
					}
				}
				// Serializes the whole document, including children appended by earlier calls on
				// this instance.
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			return line2;
		}

		/// <summary>
		/// Writes one element for every line up to the limit, with no uniqueness test. Otherwise
		/// the flow, the output file and the return value match line_for_each_summary.
		/// </summary>
		public int selecting() {
			// Byte path for field counts up to 255; the int path below handles larger counts.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					// Each call truncates sutai.xml, although the in-memory root still holds
					// elements from earlier calls.
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// full_house picks the SegmentedSummary overload without pattern.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Built for every line, so the root gains as many children as lines
							// read, up to upper_limit.
							record = S.phraseElement(x, input_line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							// Pattern-taking byte overload: pattern, separator, byte count, flag.
							S = new SegmentedSummary(pattern, separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							record = S.phraseElement(x, input_line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// The message names the input file even when the failure came from the writer.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				// The number of lines read, or ERROR_CODE.
				return line;
			}

			// Int branch for field counts above 255; pattern is passed whatever full_house says.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					// The int overload places the count before the separator.
					SegmentedSummary S2 = new SegmentedSummary(
					  pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					record = S2.phraseElement(x, input_line2);
					sutai.AppendChild(record);
				}
				// Written once after the loop; an early exception leaves only the declaration
				// lines in the file.
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			return line2;
		}

		/// <summary>
		/// Writes one doubleElement per line with no uniqueness test. Each line gets its own
		/// FieldsList and helper, and extracting_double_from_field fills the list before the
		/// element is built.
		/// </summary>
		public int selecting_doubles() {
			// A new list is created for each line inside the loops.
			FieldsList fl;

			// Byte path for counts up to 255, where full_house chooses the overload.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, separator, c, remove_separators);
							S.setting(joint, quote);
							// Parsing call paired with doubleElement on the next line.
							S.extracting_double_from_field(input_line);
							// Appended unconditionally; compare line_for_each_double_summary,
							// which filters with uniqueFieldsList first.
							record = S.doubleElement(x, input_line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							// Pattern-taking byte overload with the list in front.
							S = new SegmentedSummary(fl, pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.extracting_double_from_field(input_line);
							record = S.doubleElement(x, input_line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Reached for IOExceptions from either stream.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path: the list, pattern, int count, separator and flag.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					fl = new FieldsList();
					SegmentedSummary S2 = new SegmentedSummary(
					  fl, pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.extracting_double_from_field(input_line2);
					// One element per line read, in input order.
					record = S2.doubleElement(x, input_line2);
					sutai.AppendChild(record);
				}
				// Serialized after the loop, including earlier children of the root.
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			return line2;
		}

		/// <summary>
		/// Integer counterpart of selecting_doubles: extracting_integer_from_field then
		/// integerElement for every line, with no filtering.
		/// </summary>
		public int selecting_integers() {
			FieldsList fl;

			// Same byte/int split as the other methods.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, separator, c, remove_separators);
							S.setting(joint, quote);
							// Parsing call paired with integerElement on the next line.
							S.extracting_integer_from_field(input_line);
							// Appended unconditionally, so element order follows input order.
							record = S.integerElement(x, input_line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							// Pattern-taking byte overload.
							S = new SegmentedSummary(fl, pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.extracting_integer_from_field(input_line);
							record = S.integerElement(x, input_line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path for field counts above 255.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					fl = new FieldsList();
					SegmentedSummary S2 = new SegmentedSummary(
					  fl, pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.extracting_integer_from_field(input_line2);
					// Every line read up to the limit yields an element.
					record = S2.integerElement(x, input_line2);
					sutai.AppendChild(record);
				}
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Same as selecting, except that phraseElement also receives the current line number, so
		/// each element can carry the position of its source line.
		/// </summary>
		public int selecting_adding_ID() {
			// Byte path for counts up to 255; full_house picks the overload inside.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// Overload without pattern when pattern has no '0'.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// line was raised before this call, so the first element gets 1 and
							// the numbers match input line positions.
							record = S.phraseElement(x, input_line, line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(pattern, separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Same numbering in the pattern branch; the value never exceeds
							// upper_limit, because the loop breaks before a line past the limit is
							// built.
							record = S.phraseElement(x, input_line, line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path: the counter line2 supplies the numbers instead.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					SegmentedSummary S2 = new SegmentedSummary(
					  pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					// Receives line2, which is 1 for the first line read.
					record = S2.phraseElement(x, input_line2, line2);
					sutai.AppendChild(record);
				}
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Combines selecting_doubles with numbering: doubleElement also receives the current line
		/// number for each line.
		/// </summary>
		public int selecting_doubles_adding_ID() {
			FieldsList fl;

			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// full_house picks the FieldsList overload without pattern.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, separator, c, remove_separators);
							S.setting(joint, quote);
							S.extracting_double_from_field(input_line);
							// The line number passed here counts every line read, starting at 1.
							record = S.doubleElement(x, input_line, line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.extracting_double_from_field(input_line);
							// Same numbering with the pattern-taking overload.
							record = S.doubleElement(x, input_line, line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path for counts above 255.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					fl = new FieldsList();
					SegmentedSummary S2 = new SegmentedSummary(
					  fl, pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.extracting_double_from_field(input_line2);
					// Numbered with line2, starting at 1.
					record = S2.doubleElement(x, input_line2, line2);
					sutai.AppendChild(record);
				}
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Combines selecting_integers with numbering: integerElement also receives the current
		/// line number.
		/// </summary>
		public int selecting_integers_adding_ID() {
			FieldsList fl;

			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// full_house picks the FieldsList overload without pattern.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, separator, c, remove_separators);
							S.setting(joint, quote);
							S.extracting_integer_from_field(input_line);
							// The line number starts at 1 and grows by one per line read.
							record = S.integerElement(x, input_line, line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							fl = new FieldsList();
							S = new SegmentedSummary(fl, pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.extracting_integer_from_field(input_line);
							// Same numbering with the pattern-taking overload.
							record = S.integerElement(x, input_line, line);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path for counts above 255.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					fl = new FieldsList();
					SegmentedSummary S2 = new SegmentedSummary(
					  fl, pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.extracting_integer_from_field(input_line2);
					// Numbered with line2, starting at 1.
					record = S2.integerElement(x, input_line2, line2);
					sutai.AppendChild(record);
				}
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Like selecting, but phraseElement receives JOINT as an extra argument; no uniqueness
		/// test and no numbering.
		/// </summary>
		public int skipping() {
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// full_house picks the SegmentedSummary overload without pattern.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// JOINT is a space; what phraseElement does with it is up to
							// SegmentedSummary.
							record = S.phraseElement(x, input_line, JOINT);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(pattern, separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Same JOINT argument in the pattern branch.
							record = S.phraseElement(x, input_line, JOINT);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path for counts above 255.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					SegmentedSummary S2 = new SegmentedSummary(
					  pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					// The int branch passes JOINT in the same way.
					record = S2.phraseElement(x, input_line2, JOINT);
					sutai.AppendChild(record);
				}
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Combines skipping and selecting_adding_ID: phraseElement receives both the line number
		/// and JOINT.
		/// </summary>
		public int skipping_adding_ID() {
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					// full_house picks the overload without pattern.
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// The number comes before JOINT in this overload's arguments.
							record = S.phraseElement(x, input_line, line, JOINT);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(pattern, separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Same argument order in the pattern branch.
							record = S.phraseElement(x, input_line, line, JOINT);
							sutai.AppendChild(record);
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path for counts above 255.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					SegmentedSummary S2 = new SegmentedSummary(
					  pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					// line2 supplies the number, starting at 1.
					record = S2.phraseElement(x, input_line2, line2, JOINT);
					sutai.AppendChild(record);
				}
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Variant of line_for_each_summary that calls compactCombo(JOINT) on each helper between
		/// the split and the uniqueCombo test. The element itself is built by phraseElement without
		/// JOINT.
		/// </summary>
		public int skipping_showing_line_for_each_summary() {
			// Created per call, so the filter does not see lines from earlier calls.
			var set = new System.Collections.Generic.HashSet<string>();

			// Byte path for counts up to 255; full_house picks the overload.
			if (field_count <= byte.MaxValue) {
				byte c = (byte)field_count;
				SegmentedSummary S;
				int line = 0;
				StreamReader sr = null;
				StreamWriter sw = null;
				try {
					sr = new StreamReader(file_name, encoded);
					sw = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
					string input_line;
					sw.Write(XML_VERSION_ENCODING);
					sw.Write(XML_STYLESHEET_TYPE);
					if (full_house) {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(separator, c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Must stay between segmented_summary and uniqueCombo to keep this
							// order; moving it after the test would filter on the uncompacted
							// result.
							S.compactCombo(JOINT);
							// Lines rejected here still count toward the limit and the return
							// value.
							if (S.uniqueCombo(set)) {
								record = S.phraseElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						sw.Write(x.OuterXml);
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							line++;
							if (line > upper_limit) { break; }
							S = new SegmentedSummary(pattern, separator,
							  c, remove_separators);
							S.setting(joint, quote);
							S.segmented_summary(input_line);
							// Same compaction step in the pattern branch.
							S.compactCombo(JOINT);
							if (S.uniqueCombo(set)) {
								record = S.phraseElement(x, input_line);
								sutai.AppendChild(record);
							}
						}
						sw.Write(x.OuterXml);
					}
					sr.Close();
					sw.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					line = ERROR_CODE;
					if (sr != null) { sr.Close(); }
					if (sw != null) { sw.Close(); }
				}
				return line;
			}

			// Int path for counts above 255.
			int line2 = 0;
			StreamReader sr2 = null;
			StreamWriter sw2 = null;
			try {
				sr2 = new StreamReader(file_name, encoded);
				sw2 = new StreamWriter(SUTAI_XML, NO_APPENDING, UTF_8);
				string input_line2;
				sw2.Write(XML_VERSION_ENCODING);
				sw2.Write(XML_STYLESHEET_TYPE);
				while (true) {
					input_line2 = sr2.ReadLine();
					if (input_line2 == null) { break; }
					line2++;
					if (line2 > upper_limit) { break; }
					SegmentedSummary S2 = new SegmentedSummary(pattern, field_count, separator, remove_separators);
					S2.setting(joint, quote);
					S2.segmented_summary(input_line2);
					// Same order in the int branch: split, compact, then test.
					S2.compactCombo(JOINT);
					if (S2.uniqueCombo(set)) {
						record = S2.phraseElement(x, input_line2);
						sutai.AppendChild(record);
					}
				}
				// Written after the loop, including earlier children of the root.
				sw2.Write(x.OuterXml);
				sr2.Close();
				sw2.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
				Console.Error.Write("StreamReader() error: ");
				Console.Error.WriteLine(file_name);
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			} catch (Exception e) {
				Error.handler(e.ToString());
				line2 = ERROR_CODE;
				if (sr2 != null) { sr2.Close(); }
				if (sw2 != null) { sw2.Close(); }
			}
			// A line count, or ERROR_CODE.
			return line2;
		}

		/// <summary>
		/// Sorts the input lines and either prints them or writes them to new_name. Each line is
		/// edited by a RemoveControl, its unite() text passes through postediting, and the original
		/// line and the edited text are stored in a Block. With add_ID, the block also receives the
		/// shared CheckID and the line number as a string. After sorting, unique_summary drops
		/// strings equal to the one before them, descending reverses the output, and an empty
		/// new_name sends output to the console. Returns 0, or ERROR_CODE if any catch ran.
		/// </summary>
		public int shift_jis_selecting(string new_name, bool add_ID, bool descending,
		  bool report_ID, bool unique_summary) {
			// One CheckID for the whole call, shared by every Block built when add_ID is set, and
			// asked to report at the end when report_ID is also set.
			var ck = new CheckID();

			// Stays 0 unless a catch sets it. A read failure does not stop the sorting and output
			// of the blocks already collected.
			int error_code = 0;
			// Line counter used for the limit and, with add_ID, as the block's ID text. It is
			// raised before the limit test, as in the XML methods.
			int p = 0;
			// Every line read up to the limit stays in memory here until the sort, so memory use
			// grows with the number of lines read.
			var B = new System.Collections.Generic.List<Block>();
			Block blk;
			// Strings taken from the sorted blocks, after optional merging of repeats; output
			// walks this list forwards or backwards.
			var items = new System.Collections.Generic.List<string>();
			// Zero means new_name is empty and output goes to standard output; a null new_name
			// would fail here, outside any try.
			int f = new_name.Length;
			string item;
			// Previous string kept when unique_summary is set, for comparison with the next item.
			string prev = EMPTY;

			// The two branches differ only in which Block constructor is used; sorting and output
			// are the same.
			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					// In the byte branch, full_house picks the RemoveControl overload for each
					// line; the int branch below always passes pattern.
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							// editing parses the line, and unite() joins the result into one
							// string, which postediting then rewrites. The skipping variants call
							// unite(JOINT) instead.
							S.editing(input_line);
							// Example with joint '_' (whatever characters unite returns): "x_y z"
							// becomes "x y!z" after postediting.
							string e = postediting(S.unite());
							// p.ToString() is the 1-based line number as text, for example "7" for
							// the seventh line read.
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							// Int overload: the list, pattern, int count, separator and flag.
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					// A failure to open or read the input. The blocks gathered so far are still
					// sorted and output below, and the method returns ERROR_CODE.
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Uses Block's own comparison. List.Sort is not stable, so blocks that compare
				// equal can come out in either order relative to each other.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					// Only adjacent equal strings are merged, so every repeat is removed only if
					// the comparison places equal ToString results next to each other. Example:
					// "a", "a", "b" yield "a", "b".
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							// String == is an ordinal, case-sensitive comparison of the two texts.
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						// Without unique_summary, each block contributes its ToString result in
						// sorted order, duplicates included.
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				if (f == 0) {
					if (descending) {
						// Descending output walks the ascending list backwards instead of sorting
						// again. Items a, b, c print as c, b, a.
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Written with the input encoding and overwritten, not appended;
							// WriteLine ends each item with the platform newline.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							// Closing flushes the buffered lines; until then nothing is guaranteed
							// to be on disk.
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						// A failure while creating or writing the output file; the same code is
						// used as for read errors.
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				// Without add_ID, each block holds only the original line and the edited text. The
				// CheckID is still created but is neither passed on nor reported.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Two-argument Block: no ID and no CheckID.
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Same two-argument Block in the int branch.
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error, on whatever was added before it.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Same console-or-file choice as the add_ID branch.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Input encoding again; a later call with the same new_name replaces
							// the file.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Runs after output, and only when add_ID was set, because only then did the blocks
			// receive ck.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			// 0 on success; ERROR_CODE if either reading or writing failed.
			return error_code;
		}

		/// <summary>
		/// Same as shift_jis_selecting, but each line is edited by an ExceptDakuten built with two
		/// extra characters, u and v. Sorting, merging of repeats, output direction and
		/// destination, and ID reporting match shift_jis_selecting.
		/// </summary>
		public int shift_jis_selecting_except_dakuten(string new_name, bool add_ID,
		  bool descending, bool report_ID, bool substituted, bool unique_summary) {
			// Shared by the ID-carrying blocks, as in shift_jis_selecting.
			var ck = new CheckID();

			// Default pair of characters passed as the last two ExceptDakuten arguments.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			// substituted replaces both characters with a second pair before any line is read.
			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			var B = new System.Collections.Generic.List<Block>();
			Block blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// Helper type for this method; it takes u and v after the
						// remove-separators flag.
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								// Overload without pattern, used when pattern contains no '0'.
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite() without JOINT here; the skipping counterpart passes JOINT.
							string e = postediting(S.unite());
							// With add_ID, each block receives ck and the line number text.
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							// Int overload: the list, pattern, int count, separator, flag, u, v.
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Read failures still leave the gathered blocks to be sorted and output.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort on Block's comparison, as in shift_jis_selecting.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					// Merges adjacent equal strings only.
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Empty new_name: print to the console, in reverse when descending is set.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Overwrites new_name using the input encoding.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				// Without add_ID: blocks carry only the line and its edited text.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Two-argument Block.
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							// Int overload with u and v at the end.
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice as above.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Input encoding, overwrite mode.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Only ID-carrying blocks used ck, hence the add_ID condition.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			// 0, or ERROR_CODE after any caught exception.
			return error_code;
		}

		/// <summary>
		/// Same as shift_jis_selecting but collects UpperCaseBlock objects. Sorting and the merging
		/// of repeats therefore depend on that type's comparison and ToString, while the line
		/// editing is the same RemoveControl path.
		/// </summary>
		public int shift_jis_selecting_for_case_insensitive_search
		  (string new_name, bool add_ID, bool descending,
		  bool report_ID, bool unique_summary) {
			// Shared by the UpperCaseBlock objects built with add_ID.
			var ck = new CheckID();

			int error_code = 0;
			int p = 0;
			// List of UpperCaseBlock; B.Sort below uses that type's comparison.
			var B = new System.Collections.Generic.List<UpperCaseBlock>();
			UpperCaseBlock blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// Same RemoveControl overload choice as in shift_jis_selecting.
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite() then postediting, as in the other selecting variants.
							string e = postediting(S.unite());
							// Four-argument form with ck and the line number text.
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Read failures keep the gathered blocks for output.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Not a stable sort; equal blocks may swap places.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					// Adjacent equal ToString results collapse into one.
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Console output when new_name is empty.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Input encoding, overwrite mode.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				// Without add_ID, UpperCaseBlock gets only the line and its edited text.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Two-argument UpperCaseBlock.
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice as above.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// Combines the UpperCaseBlock collection of
		/// shift_jis_selecting_for_case_insensitive_search with the ExceptDakuten editing and the
		/// u/v character pair of shift_jis_selecting_except_dakuten.
		/// </summary>
		public int shift_jis_selecting_for_case_insensitive_search_except_dakuten
		  (string new_name, bool add_ID, bool descending,
		  bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakuten.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			// substituted swaps in the second pair for the whole call.
			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			// Sorted with UpperCaseBlock's comparison.
			var B = new System.Collections.Generic.List<UpperCaseBlock>();
			UpperCaseBlock blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								// Overload without pattern, with u and v last.
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite() without JOINT, since this is a selecting variant.
							string e = postediting(S.unite());
							// ID-carrying UpperCaseBlock.
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Read failure: the error code is set and processing continues with what was
					// gathered.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Console or file output, as in the other methods.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Two-argument UpperCaseBlock when no ID is wanted.
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice as above.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// CheckID reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// Same as shift_jis_selecting, except that unite receives JOINT before postediting. The
		/// space that JOINT stands for, like any other space, becomes '!' in the stored text.
		/// </summary>
		public int shift_jis_skipping(string new_name, bool add_ID, bool descending,
		  bool report_ID, bool unique_summary) {
			// Shared by ID-carrying blocks.
			var ck = new CheckID();

			int error_code = 0;
			int p = 0;
			// Block list sorted after reading.
			var B = new System.Collections.Generic.List<Block>();
			Block blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// RemoveControl, as in shift_jis_selecting.
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite(JOINT) is the only difference from the selecting variant.
							// postediting then turns the spaces into '!'.
							string e = postediting(S.unite(JOINT));
							// With add_ID, the block receives ck and the line number text.
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Read failures keep the blocks gathered so far.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort on Block's comparison.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					// Merges adjacent equal strings only.
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Empty new_name: console output.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Input encoding, overwrite mode.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				// Without add_ID: two-argument blocks.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// Same unite(JOINT) step.
							string e = postediting(S.unite(JOINT));
							// No ID or CheckID here.
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// Skipping counterpart of shift_jis_selecting_except_dakuten: ExceptDakuten with u and v,
		/// and unite(JOINT) before postediting.
		/// </summary>
		public int shift_jis_skipping_except_dakuten(string new_name, bool add_ID,
		  bool descending, bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakuten.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			// substituted replaces both characters.
			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			var B = new System.Collections.Generic.List<Block>();
			Block blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// ExceptDakuten again, with u and v as its last arguments.
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite(JOINT), as in shift_jis_skipping.
							string e = postediting(S.unite(JOINT));
							// ID-carrying block.
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Console output when new_name is empty.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							// Input encoding, overwrite mode.
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// Same unite(JOINT) step without IDs.
							string e = postediting(S.unite(JOINT));
							// Two-argument block.
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// Skipping counterpart of shift_jis_selecting_for_case_insensitive_search: RemoveControl
		/// and unite(JOINT), collected as UpperCaseBlock objects.
		/// </summary>
		public int shift_jis_skipping_for_case_insensitive_search
		  (string new_name, bool add_ID, bool descending,
		  bool report_ID, bool unique_summary) {
			var ck = new CheckID();

			int error_code = 0;
			int p = 0;
			// UpperCaseBlock list; its comparison drives the sort.
			var B = new System.Collections.Generic.List<UpperCaseBlock>();
			UpperCaseBlock blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// RemoveControl, as in the other non-dakuten methods.
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite(JOINT), then postediting.
							string e = postediting(S.unite(JOINT));
							// ID-carrying UpperCaseBlock.
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Console output when new_name is empty.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; RemoveControl S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new RemoveControl(fl, separator, c, remove_separators);
							} else {
								S = new RemoveControl(fl, pattern, separator, c, remove_separators);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// Same step without IDs.
							string e = postediting(S.unite(JOINT));
							// Two-argument UpperCaseBlock.
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							RemoveControl S = new RemoveControl(
							  fl, pattern, field_count, separator, remove_separators);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// The last Shift_JIS-named variant: ExceptDakuten with u and v, unite(JOINT), and
		/// UpperCaseBlock sorting. Output and ID reporting follow shift_jis_selecting.
		/// </summary>
		public int shift_jis_skipping_for_case_insensitive_search_except_dakuten
		  (string new_name, bool add_ID, bool descending,
		  bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakuten.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			// substituted replaces both characters.
			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			var B = new System.Collections.Generic.List<UpperCaseBlock>();
			UpperCaseBlock blk;
			var items = new System.Collections.Generic.List<string>();
			int f = new_name.Length;
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// ExceptDakuten with u and v as its last arguments.
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite(JOINT), then postediting.
							string e = postediting(S.unite(JOINT));
							// ID-carrying UpperCaseBlock.
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Console output when new_name is empty.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i --) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i --) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			} else {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakuten S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakuten(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakuten(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// Same step without IDs.
							string e = postediting(S.unite(JOINT));
							// Two-argument UpperCaseBlock.
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakuten S = new ExceptDakuten(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				// Same output choice.
				if (f == 0) {
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							Console.WriteLine(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { Console.WriteLine(st); });
					}
				} else {
					StreamWriter newFile = null;
					try {
						{
							newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
							if (descending) {
								for (int i = items.Count - 1; i >= 0; i--) {
									newFile.WriteLine(items[i]);
								}
							} else {
								items.ForEach(delegate(string st) { newFile.WriteLine(st); });
							}
							newFile.Close();
						}
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (newFile != null) { newFile.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}
	
			// 0, or ERROR_CODE after any caught exception.
			return error_code;
		}

		/// <summary>
		/// Edits lines with ExceptDakutenEUC and the u/v pair, and sorts Block objects as the
		/// Shift_JIS variants do. Output works differently: the items are joined by a ComboAppend
		/// with '\n', encoded as one byte array with the input encoding, and written through a
		/// FileStream after any existing file is deleted. There is no console path, so output
		/// always goes to new_name; an empty name makes File.Delete throw, and the general catch
		/// sets ERROR_CODE.
		/// </summary>
		public int euc_jp_selecting_except_dakuten(string new_name, bool add_ID,
		  bool descending, bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakutenEUC.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			// substituted replaces both characters for the whole call.
			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			// Block list sorted after reading.
			var B = new System.Collections.Generic.List<Block>();
			Block blk;
			// Filled after sorting, then fed to the ComboAppend in the chosen direction.
			var items = new System.Collections.Generic.List<string>();
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// EUC helper type with the same constructor shapes as ExceptDakuten.
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								// Overload without pattern when pattern contains no '0'.
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite() without JOINT, since this is a selecting variant.
							string e = postediting(S.unite());
							// ID-carrying block with ck and the line number text.
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					// Read failure: the code is set, and the blocks gathered so far are still
					// written.
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort on Block's comparison.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				{
					// Each item is passed to separatorFollows on a ComboAppend built with '\n',
					// and built() then returns the assembled text. Lines therefore use '\n' rather
					// than the platform newline that WriteLine would use.
					var w = new ComboAppend('\n');
					// Descending feeds the items to the ComboAppend from last to first.
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					// Declared outside the try so the catch blocks can close it.
					FileStream S = null;
					try {
						// File.OpenWrite does not truncate an existing file, so deleting it first
						// keeps a shorter result from leaving old bytes at the end. File.Delete
						// does not fail when the file is missing.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						// GetBytes writes no byte-order mark, unlike a StreamWriter built with an
						// encoding that has one.
						byte[] b = encoded.GetBytes(w.built());
						// One write call covers the whole output; nothing reaches the file until
						// every item has been assembled.
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						// A failure while deleting, opening or writing new_name.
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			} else {
				// Without add_ID: two-argument blocks; the rest is identical.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Two-argument block with the line and its edited text.
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				{
					// Same '\n'-joined assembly as the add_ID branch.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Delete first, then OpenWrite, as above.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						// Encoded in one call with the input encoding.
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			// 0, or ERROR_CODE after any caught exception.
			return error_code;
		}

		/// <summary>
		/// EUC counterpart of shift_jis_selecting_for_case_insensitive_search_except_dakuten. It
		/// collects UpperCaseBlock objects and writes through the same delete, join and encode path
		/// as euc_jp_selecting_except_dakuten.
		/// </summary>
		public int euc_jp_selecting_for_case_insensitive_search_except_dakuten
		  (string new_name, bool add_ID, bool descending,
		  bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakutenEUC.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			// UpperCaseBlock list; its comparison drives the sort.
			var B = new System.Collections.Generic.List<UpperCaseBlock>();
			UpperCaseBlock blk;
			var items = new System.Collections.Generic.List<string>();
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// ExceptDakutenEUC with u and v as its last arguments.
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite() without JOINT.
							string e = postediting(S.unite());
							// ID-carrying UpperCaseBlock.
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				{
					// Items are joined with '\n' in the chosen direction.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Deleted first because OpenWrite keeps the existing file's length.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						// One GetBytes call; no byte-order mark.
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			} else {
				// Without add_ID: two-argument UpperCaseBlock objects.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							// Two-argument UpperCaseBlock.
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite());
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				{
					// Same assembly as above.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Delete first, then OpenWrite.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// Skipping counterpart of euc_jp_selecting_except_dakuten: unite(JOINT) before
		/// postediting, Block sorting, and the same FileStream output to new_name.
		/// </summary>
		public int euc_jp_skipping_except_dakuten(string new_name, bool add_ID,
		  bool descending, bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakutenEUC.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			// Block list sorted after reading.
			var B = new System.Collections.Generic.List<Block>();
			Block blk;
			var items = new System.Collections.Generic.List<string>();
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// ExceptDakutenEUC with u and v as its last arguments.
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite(JOINT), then postediting, which turns the spaces into '!'.
							string e = postediting(S.unite(JOINT));
							// ID-carrying block.
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new Block(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				{
					// Items are joined with '\n'.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Deleted first because OpenWrite keeps the existing file's length.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						// One GetBytes call; no byte-order mark.
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			} else {
				// Without add_ID: two-argument blocks.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// Same unite(JOINT) step without IDs.
							string e = postediting(S.unite(JOINT));
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new Block(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<Block> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(Block t) { items.Add(t.ToString()); });
					}
				}
				{
					// Same assembly as above.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Delete first, then OpenWrite.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			return error_code;
		}

		/// <summary>
		/// The last EUC variant: ExceptDakutenEUC with u and v, unite(JOINT), UpperCaseBlock
		/// sorting, and output through the delete, join and encode path to new_name.
		/// </summary>
		public int euc_jp_skipping_for_case_insensitive_search_except_dakuten
		  (string new_name, bool add_ID, bool descending,
		  bool report_ID, bool substituted, bool unique_summary) {
			var ck = new CheckID();

			// Default character pair for ExceptDakutenEUC.
			char u = (char)0x00DE;
			char v = (char)0x00DF;

			if (substituted) { u = (char)0x0048; v = (char)0x0049; }

			int error_code = 0;
			int p = 0;
			// UpperCaseBlock list; its comparison drives the sort.
			var B = new System.Collections.Generic.List<UpperCaseBlock>();
			UpperCaseBlock blk;
			var items = new System.Collections.Generic.List<string>();
			string item;
			string prev = EMPTY;

			if (add_ID) {
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						// ExceptDakutenEUC with u and v as its last arguments.
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(fl, pattern,
								  separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// unite(JOINT), then postediting.
							string e = postediting(S.unite(JOINT));
							// ID-carrying UpperCaseBlock.
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(ck, input_line, e, p.ToString());
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Unstable sort.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				{
					// Items are joined with '\n' in the chosen direction.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Deleted first because OpenWrite keeps the existing file's length.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						// One GetBytes call; no byte-order mark.
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			} else {
				// Without add_ID: two-argument UpperCaseBlock objects.
				StreamReader sr = null;
				try {
					sr = new StreamReader(file_name, encoded);
					string input_line;
					if (field_count <= byte.MaxValue) {
						byte c = (byte)field_count;
						FieldsList fl; ExceptDakutenEUC S;
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							fl = new FieldsList();
							if (full_house) {
								S = new ExceptDakutenEUC(fl, separator, c, remove_separators, u, v);
							} else {
								S = new ExceptDakutenEUC(
								  fl, pattern, separator, c, remove_separators, u, v);
							}
							S.setting(joint, quote);
							S.editing(input_line);
							// Same unite(JOINT) step without IDs.
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					} else {
						while (true) {
							input_line = sr.ReadLine();
							if (input_line == null) { break; }
							p++;
							if (p > upper_limit) { break; }
							FieldsList fl = new FieldsList();
							ExceptDakutenEUC S = new ExceptDakutenEUC(
							  fl, pattern, field_count, separator, remove_separators, u, v);
							S.setting(joint, quote);
							S.editing(input_line);
							string e = postediting(S.unite(JOINT));
							blk = new UpperCaseBlock(input_line, e);
							B.Add(blk);
						}
					}
					sr.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					Console.Error.Write("StreamReader() error: ");
					Console.Error.WriteLine(file_name);
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				} catch (Exception e) {
					Error.handler(e.ToString());
					error_code = ERROR_CODE;
					if (sr != null) { sr.Close(); }
				}
				// Sorted even after a read error.
				B.Sort();
				{
					System.Collections.Generic.List<UpperCaseBlock> L = B;
					if (unique_summary) {
						for (int i = 0; i < L.Count; i++) {
							item = L[i].ToString();
							if (item == prev) { } else {
							  items.Add(item);
							  prev = item;
							}
						}
					} else {
						L.ForEach(delegate(UpperCaseBlock t) { items.Add(t.ToString()); });
					}
				}
				{
					// Same assembly as above.
					var w = new ComboAppend('\n');
					if (descending) {
						for (int i = items.Count - 1; i >= 0; i--) {
							w.separatorFollows(items[i]);
						}
					} else {
						items.ForEach(delegate(string st) { w.separatorFollows(st); });
					}
					FileStream S = null;
					try {
						// Delete first, then OpenWrite.
						File.Delete(new_name);
						S = File.OpenWrite(new_name);
						byte[] b = encoded.GetBytes(w.built());
						S.Write(b, 0, b.Length);
						S.Close();
					} catch (IOException e) {
						Error.handler(e.ToString());
						Console.Error.Write("StreamWriter() error: ");
						Console.Error.WriteLine(new_name);
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					} catch (Exception e) {
						Error.handler(e.ToString());
						error_code = ERROR_CODE;
						if (S != null) { S.Close(); }
					}
				}
			}

			// Reports only when IDs were attached.
			if (add_ID) {
				if (report_ID) {
					ck.reportID();
				}
			}

			// 0, or ERROR_CODE if reading or writing failed.
			return error_code;
		}
	}
}
