/*
 * Sorts lines read from standard input by a key field read as a decimal, an integer or text, and
 * writes them to standard output. reading runs one reading_* method, which reads every line until
 * input ends, strips one trailing separator and splits the line with Dividing. That method then
 * wraps the fields in a container, sorts the list and writes each joined line. Input comes through
 * Console.ReadLine in the console's encoding; encoded governs only the bytes written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Sortk {
	class Standard_input {
		private const bool NO_REMOVING = false;
		private const char DAKUTEN = 'ﾞ';
		private const char HANDAKUTEN = 'ﾟ';
		private const int ERROR_CODE = 1;
		/// <summary>
		/// Length of the all-'1' mask each line is split with; fields past the 3000th are dropped.
		/// </summary>
		private const int FIELD_COUNT = 3000;
		private const int FLOATING_POINT = 2;
		private const int INTEGER = 1;
		private const int PHRASES = 0;
		private const string EMPTY = "";
		/// <summary>
		/// Every written line ends with CRLF, whatever the encoding.
		/// </summary>
		private const string NEW_LINE = "\r\n";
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

		private string supplyingBits(int fieldCount) {
			StringBuilder sb = new StringBuilder();

			for (int k = 0; k < fieldCount; k++) {
				sb.Append('1');
			}

			return sb.ToString();
		}

		public bool reading_double() {
			bool okResult=true;
			int separator_position;
			List<DoubleContainer> double_list = new List<DoubleContainer>();
			string line;
			List<string> fields_list;

			try {
				// Console.ReadLine returns null at end of input, so every line is held in memory
				// before sorting starts.
				while ((line = Console.ReadLine()) != null) {
					// 最終フィールド区切り文字のみ除去
					length_1 = line.Length - 1;
					if (length_1 >= 0) {
						// Only a separator in the last position is cut, so "a,b," becomes "a,b";
						// an empty line has length_1 of -1 and is left as it is. join adds a
						// separator after each field, so every written line ends with one.
						separator_position = line.LastIndexOf(separator);
						if (separator_position == length_1) {
							line = line.Substring(0, separator_position);
						}
					}

					d = new Dividing(line, bits, fieldCount, separator, NO_REMOVING);
					d.smashed_to_pieces();
					fields_list = d.pieces();
					double_list.Add(new DoubleContainer(fields_list, factor, from, separator));
				}

				// List.Sort is not stable, so lines with equal keys may change their relative
				// order.
				double_list.Sort();
				Stream stdout = Console.OpenStandardOutput();
				// &= calls writeBytes for every line even after a failed one; okResult ends false
				// if any write failed.
				double_list.ForEach(f => okResult &= writeBytes(stdout, f.join()));
			}
			catch (IOException e) {
				// Only an IOException is caught; okResult set to false makes reading return
				// ERROR_CODE.
				Error.handler(e.ToString());
				okResult=false;
			}

			return okResult;
		}

		public bool reading_integer() {
			bool okResult=true;
			int separator_position;
			List<IntegerContainer> integer_list = new List<IntegerContainer>();
			string line;
			List<string> fields_list;

			try {
				while ((line = Console.ReadLine()) != null) {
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

				integer_list.Sort();
				Stream stdout = Console.OpenStandardOutput();
				integer_list.ForEach(f => okResult &= writeBytes(stdout, f.join()));
			}
			catch (IOException e) {
				Error.handler(e.ToString());
				okResult=false;
			}

			return okResult;
		}

		public bool reading_phrases() {
			bool okResult=true;
			int separator_position;
			List<FieldsList> fields_phrases_list = new List<FieldsList>();
			string line;
			List<string> fields_list;

			try {
				while ((line = Console.ReadLine()) != null) {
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
					// Text sorting alone gets to, the dakuten pair and the two flags; the numeric
					// containers use only from.
					fields_phrases_list.Add(
						new FieldsList(fields_list, factor, from, to,
							dakuten, handakuten,
							separator,
							combiningCharacter,
							skipSpace
						)
					);
				}

				fields_phrases_list.Sort();
				Stream stdout = Console.OpenStandardOutput();
				fields_phrases_list.ForEach(f => okResult &= writeBytes(stdout, f.join()));
			}
			catch (IOException e) {
				Error.handler(e.ToString());
				okResult=false;
			}

			return okResult;
		}

		/// <summary>
		/// Opens standard output on each call and writes the encoded bytes of line plus CRLF;
		/// returns false only on an IOException.
		/// </summary>
		public bool writeBytes(string line) {
			bool okResult=true;

			try {
				byte[] buffer;
				int byte_count;
				Stream stdout = Console.OpenStandardOutput();

				line += NEW_LINE;
				buffer = encoded.GetBytes(line);
				byte_count = encoded.GetByteCount(line);
				stdout.Write(buffer, 0, byte_count);
			}
			catch (IOException e) {
				Error.handler(e.ToString());
				okResult = false;
			}

			return okResult;
		}

		public bool writeBytes(Stream newFile, string line) { 
			bool okResult = true;

			try {
				line += NEW_LINE;
				byte[] buffer = encoded.GetBytes(line);
				int byte_count = encoded.GetByteCount(line);
				newFile.Write(buffer, 0, byte_count);
			}
			catch (IOException e) {
				Error.handler(e.ToString());
				okResult = false;
			}

			return okResult;
		}

		/// <summary>
		/// Returns 0 on success and ERROR_CODE if an IOException was caught; any kind other than
		/// 1 or 2 sorts as text.
		/// </summary>
		public int reading(int kind, bool ticktock) { 
			bool ok_bool = true;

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
				// Elapsed ticks are printed to standard output after the sorted lines.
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

		public Standard_input(Encoding d,
							int r,
							int f, int t,
							char s,
							bool c,
							bool e,
							bool o
							) {
			Encoding euc = Encoding.GetEncoding("euc-jp");
			
			bits = supplyingBits(FIELD_COUNT);
			combiningCharacter = c;
			encoded = d;
			factor = r;
			fieldCount = FIELD_COUNT;
			// Field numbers count from 1 on input: f = 1 makes from 0, the first field.
			from = f - 1;
			omitFromASCII = o;
			separator = s;
			skipSpace = e;
			to = t - 1;

			// With omitFromASCII set, 'H' and 'I' go to FieldsList in place of the halfwidth
			// marks.
			if (omitFromASCII) {
				dakuten = 'H';
				handakuten = 'I';
			} else {
				dakuten = DAKUTEN;
				handakuten = HANDAKUTEN;
			}
		}
	}
}
