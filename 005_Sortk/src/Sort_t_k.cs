/*
 * Sorts the lines of one file by a key field read as a decimal, an integer or text, and writes
 * them to standard output or to a new file in the chosen encoding. The constructor stores the
 * options, turns 1-based field numbers into indexes and picks the line ending; reading then runs
 * one reading_* method. Each of those reads every line, strips one trailing separator and splits
 * the line with Dividing. It then wraps the fields in a DoubleContainer, IntegerContainer or
 * FieldsList, sorts the list and writes each joined line through writeBytes. All lines are held in
 * memory until the sort.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Sortk {
	class Sort_t_k {
		private const bool NO_REMOVING = false;
		/// <summary>
		/// Passed to FieldsList as dakuten and handakuten unless omitFromASCII replaces them with
		/// 'H' and 'I'.
		/// </summary>
		private const char DAKUTEN = 'ﾞ';
		private const char HANDAKUTEN = 'ﾟ';
		private const int ERROR_CODE = 1;
		/// <summary>
		/// Each line is split with a mask of this many '1's, so up to 3000 fields are kept and the
		/// rest of a longer line is dropped.
		/// </summary>
		private const int FIELD_COUNT = 3000;
		private const int FLOATING_POINT = 2;
		private const int INTEGER = 1;
		private const int PHRASES = 0;
		private const string EMPTY = "";
		private const string CRLF = "\r\n";
		private const string LF = "\n";

		private bool combiningCharacter;
		private bool omitFromASCII;
		private bool skipSpace;
		private char dakuten;
		private char handakuten;
		private char separator;
		private Dividing d;
		private Encoding encoded;
		private int factor;
		private int fieldCount;
		private int from;
		private int length_1;
		private int to;
		private string bits;
		private string fileName;
		private string newName = EMPTY;
		private string newLine;

		private string supplyingBits(int fieldCount) {
			StringBuilder sb = new StringBuilder();

			for (int k = 0; k < fieldCount; k++) {
				sb.Append('1');
			}

			return sb.ToString();
		}

		public bool reading_double() {
			bool ok_bool = true;

			int separator_position;
			List<DoubleContainer> double_list = new List<DoubleContainer>();
			StreamReader sr = null;

			try {
				string line;
				List<string> fields_list;
				sr = new StreamReader(fileName, encoded);

				while ((line = sr.ReadLine()) != null) {
					// 最終フィールド区切り文字のみ除去
					length_1 = line.Length - 1;
					if (length_1 >= 0) {
						// Only a separator in the last position is cut, so "a,b," becomes "a,b"
						// and "a,b" stays as it is; an empty line is skipped by the length check.
						// join adds a separator after every field, so each written line ends with
						// one either way.
						separator_position = line.LastIndexOf(separator);
						if (separator_position == length_1) {
							line = line.Substring(0, separator_position);
						}
					}

					// A new Dividing is made for each line, since it holds the line and its
					// pieces; NO_REMOVING keeps separators found inside quotes.
					d = new Dividing(line, bits, fieldCount, separator, NO_REMOVING);
					d.smashed_to_pieces();
					fields_list = d.pieces();
					double_list.Add(new DoubleContainer(fields_list, factor, from, separator));
				}
				sr.Close();
				// List.Sort is not stable, so lines with equal keys may come out in any order.
				double_list.Sort();

				if (newName.Length==0) {
					Stream stdout = Console.OpenStandardOutput();
					// &= runs writeBytes for every line even after a failure, and ok_bool ends
					// false if any write failed.
					double_list.ForEach(f => ok_bool &= writeBytes(stdout, f.join()));
				} else {
					// File.Create replaces an existing file of that name.
					Stream newFile=File.Create(newName);
					double_list.ForEach(f => ok_bool &= writeBytes(newFile, f.join()));
					newFile.Close();
				}
			}
			catch (IOException e) {
				// The file name goes to standard error ahead of the exception text; ok_bool set to
				// false makes reading return ERROR_CODE.
				Console.Error.WriteLine(fileName);
				Error.handler(e.ToString());
				ok_bool = false;
				if (sr != null) sr.Close();
			}

			return ok_bool;
		}

		public bool reading_integer() {
			bool ok_bool = true;

			int separator_position;
			List<IntegerContainer> integer_list = new List<IntegerContainer>();
			StreamReader sr = null;

			try {
				string line;
				List<string> fields_list;
				sr = new StreamReader(fileName, encoded);

				while ((line = sr.ReadLine()) != null) {
					// 最終フィールド区切り文字のみ除去
					length_1 = line.Length - 1;
					if (length_1 >= 0) {
						separator_position = line.LastIndexOf(separator);
						if (separator_position == length_1) {
							line = line.Substring(0, separator_position);
						}
					}

					d = new Dividing(line, bits, fieldCount, separator, NO_REMOVING);
					d.smashed_to_pieces();
					fields_list = d.pieces();
					integer_list.Add(new IntegerContainer(fields_list, factor, from, separator));
				}
				sr.Close();
				integer_list.Sort();

				if (newName.Length==0) {
					Stream stdout = Console.OpenStandardOutput();
					integer_list.ForEach(f => ok_bool &= writeBytes(stdout, f.join()));
				} else {
					Stream newFile=File.Create(newName);
					integer_list.ForEach(f => ok_bool &= writeBytes(newFile, f.join()));
					newFile.Close();
				}
			}
			catch (IOException e) {
				Console.Error.WriteLine(fileName);
				Error.handler(e.ToString());
				ok_bool = false;
				if (sr != null) sr.Close();
			}

			return ok_bool;
		}

		public bool reading_phrases() {
			bool ok_bool = true;

			int separator_position;
			List<FieldsList> fields_phrases_list = new List<FieldsList>();
			StreamReader sr = null;

			try {
				string line;
				List<string> fields_list;
				sr = new StreamReader(fileName, encoded);

				while ((line = sr.ReadLine()) != null) {
					// 最終フィールド区切り文字のみ除去
					length_1 = line.Length - 1;
					if (length_1 >= 0) {
						separator_position = line.LastIndexOf(separator);
						if (separator_position == length_1) {
							line = line.Substring(0, separator_position);
						}
					}

					d = new Dividing(line, bits, fieldCount, separator, NO_REMOVING);
					d.smashed_to_pieces();
					fields_list = d.pieces();
					// Only text sorting receives to, the dakuten pair and the two flags; the
					// numeric containers use from alone.
					fields_phrases_list.Add(
						new FieldsList(fields_list, factor, from, to,
							dakuten, handakuten,
							separator,
							combiningCharacter,
							skipSpace
						)
					);
				}
				sr.Close();
				fields_phrases_list.Sort();

				if (newName.Length==0) {
					Stream stdout = Console.OpenStandardOutput();
					fields_phrases_list.ForEach(f => ok_bool &= writeBytes(stdout, f.join()));
				} else {
					Stream newFile=File.Create(newName);
					fields_phrases_list.ForEach(f => ok_bool &= writeBytes(newFile, f.join()));
					newFile.Close();
				}
			}
			catch (IOException e) {
				Console.Error.WriteLine(fileName);
				Error.handler(e.ToString());
				ok_bool = false;
				if (sr != null) sr.Close();
			}

			return ok_bool;
		}

		public bool writeBytes(string line) {
			bool ok_bool = true;

			try {
				byte[] buffer;
				int byte_count;
				Stream stdout = Console.OpenStandardOutput();

				// encoded turns the line plus newLine into bytes, so the output uses the chosen
				// encoding rather than the console's.
				line += newLine;
				buffer = encoded.GetBytes(line);
				byte_count = encoded.GetByteCount(line);
				stdout.Write(buffer, 0, byte_count);
			}
			catch (IOException e) {
				Error.handler(e.ToString());
				ok_bool = false;
			}

			return ok_bool;
		}

		public bool writeBytes(Stream newFile, string line) { 
			bool ok_bool = true;

			try {
				line += newLine;
				byte[] buffer = encoded.GetBytes(line);
				int byte_count = encoded.GetByteCount(line);
				newFile.Write(buffer, 0, byte_count);
			}
			catch (IOException e) {
				Error.handler(e.ToString());
				ok_bool = false;
			}

			return ok_bool;
		}

		/// <summary>
		/// kind selects the key type: 2 decimal, 1 integer, anything else text. Returns 0 on
		/// success, ERROR_CODE on an I/O failure.
		/// </summary>
		public int reading(string f, int kind, bool ticktock) { 
			bool ok_bool = true;

			fileName = f;

			if (ticktock) {
				Stopwatch sw=Stopwatch.StartNew();

				switch (kind) {
					case FLOATING_POINT:
						ok_bool=reading_double();
						break;
					case INTEGER:
						ok_bool=reading_integer();
						break;
					case PHRASES:
						ok_bool=reading_phrases();
						break;
					default:
						ok_bool=reading_phrases();
						break;
				}

				sw.Stop();

				// The tick count is written to standard output too, after the sorted lines when
				// those go there.
				Console.Write(sw.ElapsedTicks);
				Console.WriteLine(" ticks");
			} else {
				switch (kind) {
					case FLOATING_POINT:
						ok_bool=reading_double();
						break;
					case INTEGER:
						ok_bool=reading_integer();
						break;
					case PHRASES:
						ok_bool=reading_phrases();
						break;
					default:
						ok_bool=reading_phrases();
						break;
				}
			}

			int result = ok_bool ? 0 : ERROR_CODE;
			return result;
		}

		public Sort_t_k(Encoding d,
							string n,
							int r,
							int f, int t,
							char s,
							bool c,
							bool e,
							bool o
							) {

			Encoding euc = Encoding.GetEncoding("euc-jp");
			Encoding utf8 = Encoding.UTF8;

			bits = supplyingBits(FIELD_COUNT);
			combiningCharacter = c;
			encoded = d;
			factor = r;
			fieldCount = FIELD_COUNT;
			// Field numbers arrive counting from 1: f = 2 makes from 1, the second field.
			from = f - 1;
			newName = n;
			omitFromASCII = o;
			separator = s;
			skipSpace = e;
			to = t - 1;

			dakuten = DAKUTEN;
			handakuten = HANDAKUTEN;
			newLine = CRLF;

			if (omitFromASCII) {
				dakuten = 'H';
				handakuten = 'I';
			}

			// Output to standard output ends lines with LF; a new file gets LF for EUC-JP or UTF-8
			// and CRLF for any other encoding. == compares Encoding references, so d must be the
			// very object those calls return for LF to be chosen.
			if (newName.Length == 0) {
				newLine=LF;
			} else {
				if (encoded == euc) {
					newLine=LF;
				} else if (encoded == utf8) {
					newLine=LF;
				} else {
					newLine=CRLF;
				}
			}
		}
	}
}
