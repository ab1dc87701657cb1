/*
 * Reads command-line options, picks an encoding, key bits and sort kind, and sorts a file or
 * standard input through several stages. Options are read in one pass, and a later one overrides
 * an earlier one. Exact switches are matched first, prefixed ones such as -h, -a, -k, -v, -U, -t,
 * -j and -w carry their value inline, and any other argument becomes the input name, or the output
 * name right after -o. The Shift_JIS, EUC-JP and counting paths do the whole job and exit at once.
 * The other paths return a line count, rewrite the sutai.xml intermediate step by step, order the
 * result from binary.tmp and then remove temporary files unless -y is given.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using Sortk;

namespace Sortk {
	internal class Program {
		/// <summary>
		/// punctuation turns an unescaped option character into its position in this string, cast
		/// to char.
		/// </summary>
		private const string CHARACTERS = "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~);                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
		/// <summary>
		/// Each entry takes three characters, so hexadecimal_to_integer divides a match position by
		/// 3 to get the entry's index.
		/// </summary>
		private const string HEXADECIMALS = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";

		/// <summary>
		/// Only the exact texts csv and CSV after the last dot give true; Csv, a name without a dot
		/// or a name ending in a dot give false.
		/// </summary>
		private static bool extensionEqualsCSV(String name) {
			bool result = false;
			int position = name.LastIndexOf(".");
			if (position >= 0) {
				position++;
				String extension = name.Substring(position);
				if ("csv".CompareTo(extension) == 0) {
					result = true;
				} else if ("CSV".CompareTo(extension) == 0) {
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the option value at index q of s and returns a space when q is outside s. A
		/// backslash starts an escape: t gives a tab, s a space, l a bar, A or Í a less-than sign,
		/// v a greater-than sign, and x reads two more characters through hexadecimal_to_integer.
		/// An unknown escape or a trailing backslash also gives a space.
		/// </summary>
		private static char punctuation(String s, int q) {
			char letter;
			if (q < 0) {
				return ' ';
			}
			if (q < s.Length) {
				letter = s[q];
			} else {
				return ' ';
			}
			if (letter == '\\') {
				q++;
				if (q >= s.Length) {
					return ' ';
				}
				letter = s[q];
				switch (letter) {
				case 'A':
					return '<';
				case 'Í':
					return '<';
				case 'l':
					return '|';
				case 's':
					return ' ';
				case 't':
					return '\t';
				case 'v':
					return '>';
				case 'x':
					// Substring(q, 3) needs two characters after the x, and a shorter tail throws
					// ArgumentOutOfRangeException. A three-character text not in the table gives
					// -1 / 3, which is 0.
					return (char)(0xFFFF & hexadecimal_to_integer(s.Substring(q, 3)));
				default:
					return ' ';
				}
			}
			// A character missing from CHARACTERS gives -1, which the mask turns into 0xFFFF.
			return (char)(0xFFFF & CHARACTERS.IndexOf(letter));
		}

		/// <summary>
		/// The x occurs only at the start of each entry, so any match found is aligned to an entry.
		/// </summary>
		private static int hexadecimal_to_integer(String s) {
			int position = HEXADECIMALS.IndexOf(s);
			return position / 3;
		}

		private static void Main(String[] args) {
			// On modern .NET, GetEncoding for code page 932 and euc-jp works only after this
			// provider is registered, so this line must come first.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			// encoding starts as Shift_JIS while the shift_jis flag starts false, so without -i or
			// --pic the generic paths decode Shift_JIS text.
			bool adding_ID = false;
			bool shift_jis = false;
			bool escaping_brackets = false;
			bool crlf = true;
			bool case_sensitive = true;
			bool detecting_csv = true;
			bool counting = false;
			bool dakuten = true;
			bool euc_jp = false;
			bool csv = false;
			bool descending = false;
			bool nibbles = false;
			bool loud = true;
			bool expecting_output = false;
			bool output_named = false;
			bool producing_manager = false;
			bool removing_separators = false;
			bool deleting_temporary = true;
			bool ampersand = true;
			bool reporting_ID = false;
			bool skipping = false;
			bool strict_LF = false;
			bool pic = false;
			bool key_range = false;
			bool ticks = false;
			bool line_for_each = false;
			char marker = '!';
			char quotation = '"';
			char delimiter = ' ';
			// segments is built with the space delimiter in force before any -t option; it
			// supplies the default bits and, after parsing, any key range.
			SegmentedSummary segments = new SegmentedSummary(delimiter);
			Encoding shift_jis_encoding = Encoding.GetEncoding(932);
			Encoding encoding = shift_jis_encoding;
			Encoding euc_jp_encoding = Encoding.GetEncoding("euc-jp");
			Encoding utf8_encoding = Encoding.UTF8;
			Guide guide = new Guide();
			int head_length = 1;
			int difference = 1;
			int encoding_type = 2;
			int exit_code = 0;
			// -h, -a and -k read bit_count as it stands when they appear, so they see only a value
			// set by an earlier -a.
			int bit_count = 3072;
			int name_length;
			int first_key = 1;
			int first_number = first_key;
			int last_key = 1;
			int last_number = last_key;
			int notation = 0;
			int line_count = 0;
			int kind = 0;
			int position = -1;
			int upper_limit = 16384;
			Numbered numbered;
			Stopwatch stopwatch = Stopwatch.StartNew();
			String default_bits = segments.supplying_bits(bit_count);
			String bits = default_bits;
			String head = "";
			String input_name = "";
			String output_name = "";

			// Options take effect in order: -e after --pic leaves EUC-JP encoding with pic still
			// set. Exact switches end with continue, and anything else falls through the prefix
			// checks below.
			foreach (String argument in args) {
				switch (argument) {
				case "-#":
					adding_ID = true;
					continue;
				case "-$":
					counting = true;
					continue;
				case "-N":
					nibbles = true;
					continue;
				case "-B":
					escaping_brackets = true;
					continue;
				// A preset: EUC-JP, LF line ends, no dakuten handling, pic, the euc_jp path, and
				// the next plain argument taken as the output name.
				case "--cope":
					shift_jis = false;
					crlf = false;
					dakuten = false;
					euc_jp = true;
					encoding = euc_jp_encoding;
					encoding_type = 1;
					expecting_output = true;
					pic = true;
					continue;
				case "--tick":
				case "-T":
					ticks = true;
					continue;
				case "-CRLF":
				case "-L-":
					crlf = true;
					continue;
				case "-r":
					descending = true;
					continue;
				case "-x-":
					detecting_csv = false;
					continue;
				case "-y":
					deleting_temporary = false;
					continue;
				case "-A-":
					ampersand = false;
					continue;
				// Unlike --cope, this changes only the encoding and line ends; euc_jp stays false
				// unless the pic check after the loop sets it.
				case "-e":
					shift_jis = false;
					crlf = false;
					encoding = euc_jp_encoding;
					encoding_type = 1;
					continue;
				case "-g":
					kind = 2;
					continue;
				case "--help":
				case "-VC":
					// Exit ends the process here, so options after this one are never read.
					exit_code = guide.versionGuide(1.03, true, loud);
					Environment.Exit(exit_code);
					continue;
				case "-i":
					shift_jis = true;
					continue;
				case "-n":
					kind = 1;
					continue;
				case "-LF":
				case "-L":
					crlf = false;
					continue;
				case "-u":
					line_for_each = true;
					continue;
				case "-o":
					expecting_output = true;
					continue;
				case "-c-":
					dakuten = false;
					continue;
				case "-f":
					case_sensitive = false;
					continue;
				case "-p":
					pic = true;
					continue;
				case "--pic":
					shift_jis = true;
					crlf = true;
					dakuten = false;
					encoding = shift_jis_encoding;
					encoding_type = 2;
					pic = true;
					continue;
				case "-%":
					producing_manager = true;
					continue;
				case "-q":
					removing_separators = true;
					continue;
				case "-!":
					reporting_ID = true;
					continue;
				case "-s":
					loud = false;
					continue;
				case "-b":
					skipping = true;
					continue;
				case "-o-":
					output_name = "";
					continue;
				case "-S":
					strict_LF = true;
					continue;
				case "-8":
					shift_jis = false;
					crlf = false;
					encoding = utf8_encoding;
					encoding_type = 3;
					continue;
				case "-V":
					exit_code = guide.versionGuide(1.03, false, loud);
					Environment.Exit(exit_code);
					continue;
				}

				// -h gives a literal head for bits. A head at least bit_count long is cut to
				// bit_count; otherwise default_bits fills the rest after dropping head_length
				// characters. With a three-character head, bits is that head followed by
				// default_bits from index 3. default_bits keeps the shortened value afterwards.
				position = argument.IndexOf("-h");
				if (position == 0) {
					position += 2;
					head = argument.Substring(position);
					head_length = head.Length;
					if (head_length >= bit_count) {
						bits = head.Substring(0, bit_count);
					} else {
						default_bits = default_bits.Substring(head_length);
						bits = String.Concat(head, default_bits);
					}
					continue;
				}

				// -a sets bit_count from its number, or 3072 when number gives -1, and rebuilds
				// default_bits; bits follows only while no -h head is set. If the parameter is not
				// exactly -a, bit_count resets to 3072 and the argument falls through, ending as a
				// file name.
				position = argument.IndexOf("-a");
				if (position == 0) {
					numbered = new Numbered(argument);
					bit_count = numbered.number();
					if ("-a".CompareTo(numbered.parameter()) == 0) {
						if (bit_count == -1) {
							bit_count = 3072;
						}
						default_bits = segments.supplying_bits(bit_count);
						if (head.Length == 0) {
							bits = default_bits;
						}
						continue;
					}
					bit_count = 3072;
				}

				// -k picks a key range, and a reversed pair is swapped, so first 5 and last 2 give
				// keys 2 to 5. A first number of -1 gives the range 0 to 1. An untrimmed sequence
				// or a different parameter resets both numbers, clears key_range and lets the
				// argument fall through.
				position = argument.IndexOf("-k");
				if (position == 0) {
					// Without a last field, as in -k2, the keys run to bit_count.
					numbered = new Numbered(argument, bit_count);
					last_number = numbered.number();
					if (numbered.trimmed_sequence()) {
						// Trimming puts bit_count in place of a missing last field.
						last_number = numbered.number();
						first_number = numbered.subnumber();
						if ("-k".CompareTo(numbered.parameter()) == 0) {
							if (first_number == -1) {
								first_number = 0;
								last_number = 1;
							}
							difference = last_number - first_number;
							if (difference >= 0) {
								first_key = first_number;
								last_key = last_number;
							} else {
								first_key = last_number;
								last_key = first_number;
							}
							key_range = true;
							continue;
						}
					}
					first_number = 0;
					last_number = 1;
					key_range = false;
				}

				// A marker below 16 selects notation 1 and any other selects notation 2, which
				// later picks the nibble or hexadecimal step. A bare -v yields a space, so
				// notation is 2.
				position = argument.IndexOf("-v");
				if (position == 0) {
					marker = punctuation(argument, 2);
					if (marker < 16) {
						notation = 1;
					} else {
						notation = 2;
					}
					continue;
				}

				// A missing number gives 16384; a mismatched parameter also resets to 16384 and
				// falls through as -a does.
				position = argument.IndexOf("-U");
				if (position == 0) {
					numbered = new Numbered(argument);
					upper_limit = numbered.number();
					if ("-U".CompareTo(numbered.parameter()) == 0) {
						if (upper_limit == -1) {
							upper_limit = 16384;
						}
						continue;
					}
					upper_limit = 16384;
				}

				// A comma can later replace this delimiter when the input file ends in .csv and
				// -x- was not given.
				position = argument.IndexOf("-t");
				if (position == 0) {
					delimiter = punctuation(argument, 2);
					continue;
				}

				// A single key: first_key and last_key both take the number, or 1 when it is
				// missing, and key_range rebuilds bits after parsing.
				position = argument.IndexOf("-j");
				if (position == 0) {
					numbered = new Numbered(argument);
					first_key = numbered.number();
					if ("-j".CompareTo(numbered.parameter()) == 0) {
						if (first_key == -1) {
							first_key = 1;
							last_key = 1;
						}
						last_key = first_key;
						key_range = true;
						continue;
					}
					first_key = 1;
					last_key = 1;
				}

				// Every argument not taken above lands here. The first plain one after -o or
				// --cope becomes the output name, and each other one replaces input_name, so the
				// last wins.
				position = argument.IndexOf("-w");
				if (position == 0) {
					quotation = punctuation(argument, 2);
				} else if (expecting_output) {
					output_name = argument;
					output_named = true;
					expecting_output = false;
				} else {
					input_name = argument;
				}
			}

			// The stopwatch has run since it was created; it keeps running only when -T asked for
			// timing.
			if (!ticks) {
				stopwatch.Stop();
			}
			// A key range from -k or -j overrides any -h head, because bits is rebuilt from
			// bit_count and the two key numbers.
			if (key_range) {
				bits = segments.range_of_set_bits(bit_count, first_key, last_key);
			}
			// With pic and EUC-JP, dakuten handling still on sends the run to the generic paths.
			// With it off and a named output, the euc_jp path runs with LF line ends.
			if (pic && encoding_type == 1) {
				if (dakuten) {
					euc_jp = false;
				} else if (output_named) {
					shift_jis = false;
					crlf = false;
					euc_jp = true;
				}
			}

			name_length = input_name.Length;
			// An empty input name means standard input. Within each source, the flags select one
			// method among the Shift_JIS, EUC-JP, skipping, counting and selecting forms.
			if (name_length == 0) {
				StandardInput standard_input = new StandardInput(encoding, bits, marker, quotation, delimiter, bit_count, upper_limit, removing_separators);
				// Dakuten, case sensitivity and skipping select one of eight methods; the
				// except_dakuten forms also receive pic.
				if (shift_jis) {
					if (dakuten) {
						if (case_sensitive) {
							if (skipping) {
								exit_code = standard_input.shift_jis_skipping(adding_ID, descending, reporting_ID, line_for_each);
							} else {
								exit_code = standard_input.shift_jis_selecting(adding_ID, descending, reporting_ID, line_for_each);
							}
						} else if (skipping) {
							exit_code = standard_input.shift_jis_skipping_for_case_insensitive_search(adding_ID, descending, reporting_ID, line_for_each);
						} else {
							exit_code = standard_input.shift_jis_selecting_for_case_insensitive_search(adding_ID, descending, reporting_ID, line_for_each);
						}
					} else if (case_sensitive) {
						if (skipping) {
							exit_code = standard_input.shift_jis_skipping_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
						} else {
							exit_code = standard_input.shift_jis_selecting_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
						}
					} else if (skipping) {
						exit_code = standard_input.shift_jis_skipping_for_case_insensitive_search_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
					} else {
						exit_code = standard_input.shift_jis_selecting_for_case_insensitive_search_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
					}
					if (ticks) {
						stopwatch.Stop();
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(exit_code);
				} else if (euc_jp) {
					if (case_sensitive) {
						if (skipping) {
							exit_code = standard_input.euc_jp_skipping_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
						} else {
							exit_code = standard_input.euc_jp_selecting_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
						}
					} else if (skipping) {
						exit_code = standard_input.euc_jp_skipping_for_case_insensitive_search_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
					} else {
						exit_code = standard_input.euc_jp_selecting_for_case_insensitive_search_except_dakuten(adding_ID, descending, reporting_ID, pic, line_for_each);
					}
					if (ticks) {
						stopwatch.Stop();
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(exit_code);
				} else if (skipping) {
					// Skipping always sets kind 0, so -n or -g given with -b has no effect on the
					// ordering stage.
					kind = 0;
					if (adding_ID) {
						line_count = standard_input.skipping_adding_ID();
					} else if (line_for_each) {
						line_count = standard_input.skipping_showing_line_for_each_summary();
					} else {
						line_count = standard_input.skipping();
					}
				} else if (counting) {
					exit_code = standard_input.counting();
					stopwatch.Stop();
					if (ticks) {
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(exit_code);
				} else if (adding_ID) {
					// kind 1 selects integers, 2 doubles and 0 text; the file branch and the
					// ordering stage make the same choice.
					switch (kind) {
					case 1:
						line_count = standard_input.selecting_integers_adding_ID();
						break;
					case 2:
						line_count = standard_input.selecting_doubles_adding_ID();
						break;
					default:
						line_count = standard_input.selecting_adding_ID();
						break;
					}
				} else {
					switch (kind) {
					case 0:
						if (line_for_each) {
							line_count = standard_input.line_for_each_summary();
						} else {
							line_count = standard_input.selecting();
						}
						break;
					case 1:
						if (line_for_each) {
							line_count = standard_input.line_for_each_integer_summary();
						} else {
							line_count = standard_input.selecting_integers();
						}
						break;
					case 2:
						if (line_for_each) {
							line_count = standard_input.line_for_each_double_summary();
						} else {
							line_count = standard_input.selecting_doubles();
						}
						break;
					default:
						line_count = standard_input.selecting();
						break;
					}
				}
			} else {
				// The count from checkLineCount is replaced by the chosen method's own result on
				// the generic paths.
				Line line = new Line(encoding, input_name);
				// A failure in the file-size or line-count check prints the exception and exits with
				// 1 before any summary is built.
				try {
					line.checkFileSize(true);
					line_count = line.checkLineCount(true);
				} catch (Exception exception) {
					Console.WriteLine(exception.ToString());
					stopwatch.Stop();
					if (ticks) {
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(1);
				}
				// Detection runs before summary_details is built, so the comma overrides any -t
				// delimiter.
				if (detecting_csv) {
					csv = extensionEqualsCSV(input_name);
					if (csv) {
						delimiter = ',';
					}
				}
				SummaryDetails summary_details = new SummaryDetails(encoding, bits, input_name, marker, quotation, delimiter, bit_count, upper_limit, removing_separators);
				if (shift_jis) {
					if (dakuten) {
						if (case_sensitive) {
							if (skipping) {
								exit_code = summary_details.shift_jis_skipping(output_name, adding_ID, descending, reporting_ID, line_for_each);
							} else {
								exit_code = summary_details.shift_jis_selecting(output_name, adding_ID, descending, reporting_ID, line_for_each);
							}
						} else if (skipping) {
							exit_code = summary_details.shift_jis_skipping_for_case_insensitive_search(output_name, adding_ID, descending, reporting_ID, line_for_each);
						} else {
							exit_code = summary_details.shift_jis_selecting_for_case_insensitive_search(output_name, adding_ID, descending, reporting_ID, line_for_each);
						}
					} else if (case_sensitive) {
						if (skipping) {
							exit_code = summary_details.shift_jis_skipping_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
						} else {
							exit_code = summary_details.shift_jis_selecting_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
						}
					} else if (skipping) {
						exit_code = summary_details.shift_jis_skipping_for_case_insensitive_search_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
					} else {
						exit_code = summary_details.shift_jis_selecting_for_case_insensitive_search_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
					}
					stopwatch.Stop();
					if (ticks) {
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(exit_code);
				} else if (euc_jp) {
					if (case_sensitive) {
						if (skipping) {
							exit_code = summary_details.euc_jp_skipping_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
						} else {
							exit_code = summary_details.euc_jp_selecting_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
						}
					} else if (skipping) {
						exit_code = summary_details.euc_jp_skipping_for_case_insensitive_search_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
					} else {
						exit_code = summary_details.euc_jp_selecting_for_case_insensitive_search_except_dakuten(output_name, adding_ID, descending, reporting_ID, pic, line_for_each);
					}
					if (ticks) {
						stopwatch.Stop();
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(exit_code);
				} else if (skipping) {
					kind = 0;
					if (adding_ID) {
						line_count = summary_details.skipping_adding_ID();
					} else if (line_for_each) {
						line_count = summary_details.skipping_showing_line_for_each_summary();
					} else {
						line_count = summary_details.skipping();
					}
				} else if (counting) {
					exit_code = summary_details.counting();
					stopwatch.Stop();
					if (ticks) {
						Console.Write(stopwatch.ElapsedTicks);
						Console.WriteLine(" ticks");
					}
					Environment.Exit(exit_code);
				} else if (adding_ID) {
					switch (kind) {
					case 1:
						line_count = summary_details.selecting_integers_adding_ID();
						break;
					case 2:
						line_count = summary_details.selecting_doubles_adding_ID();
						break;
					default:
						line_count = summary_details.selecting_adding_ID();
						break;
					}
				} else {
					switch (kind) {
					case 0:
						if (line_for_each) {
							line_count = summary_details.line_for_each_summary();
						} else {
							line_count = summary_details.selecting();
						}
						break;
					case 1:
						if (line_for_each) {
							line_count = summary_details.line_for_each_integer_summary();
						} else {
							line_count = summary_details.selecting_integers();
						}
						break;
					case 2:
						if (line_for_each) {
							line_count = summary_details.line_for_each_double_summary();
						} else {
							line_count = summary_details.selecting_doubles();
						}
						break;
					default:
						line_count = summary_details.selecting();
						break;
					}
				}
			}

			// -% asks PutText for manager.txt, passing the collected settings and the sutai.xml
			// name.
			if (producing_manager) {
				PutText put_text = new PutText();
				put_text.producingText("manager.txt", output_name, "sutai.xml", encoding_type, notation, line_count, kind, marker, adding_ID, escaping_brackets, crlf, case_sensitive, descending, nibbles, loud, ampersand, reporting_ID, strict_LF);
			}

			// Only the generic paths reach here. sutai.xml is rewritten in a fixed order: line
			// feeds first, then ampersand handling or a direct write of intermediate.tmp, then
			// bracket escaping with -B, and last the notation step. Any exception goes to
			// Error.handler and exits with 1 before ordering starts.
			Intermediate intermediate = new Intermediate("sutai.xml", 524288);
			try {
				if (strict_LF) {
					intermediate.insert_LF_strictly();
				} else {
					intermediate.insertLF();
				}
				if (ampersand) {
					intermediate.ampersand();
				} else {
					intermediate.produceBinaryFile("intermediate.tmp", true);
				}
				if (escaping_brackets) {
					intermediate.lessThan();
					intermediate.greaterThan();
				}
				// Notations 2 and 1 each write intermediate-3.tmp; without a -v marker, -N still
				// runs the hexadecimal step and inserts nibbles into the binary file.
				switch (notation) {
				case 2:
					intermediate.hexadecimal();
					intermediate.produceBinaryFile("intermediate-3.tmp", true);
					break;
				case 1:
					intermediate.nibble();
					intermediate.produceBinaryFile("intermediate-3.tmp", true);
					break;
				default:
					if (nibbles) {
						intermediate.hexadecimal();
						intermediate.inserting_nibbles_to_produce_binary_file();
					}
					break;
				}
			} catch (Exception failure) {
				Error.handler(failure.ToString());
				Environment.Exit(1);
			}

			// Both orderings read binary.tmp and write to output_name. For kind 0, -f picks the
			// case-insensitive method, while integers and doubles ignore it.
			if (descending) {
				DescendingOrder descending_order = new DescendingOrder(encoding, output_name, "binary.tmp", line_count, marker, adding_ID, crlf, reporting_ID);
				switch (kind) {
				case 0:
					if (case_sensitive) {
						exit_code = descending_order.arranging_to_produce_text();
					} else {
						exit_code = descending_order.case_insensitive_arranging_to_produce_text();
					}
					break;
				case 1:
					exit_code = descending_order.arranging_integers_to_produce_text();
					break;
				case 2:
					exit_code = descending_order.arranging_doubles_to_produce_text();
					break;
				default:
					exit_code = descending_order.arranging_to_produce_text();
					break;
				}
			} else {
				AscendingOrder ascending_order = new AscendingOrder(encoding, output_name, "binary.tmp", line_count, marker, adding_ID, crlf, reporting_ID);
				switch (kind) {
				case 0:
					if (case_sensitive) {
						exit_code = ascending_order.arranging_to_produce_text();
					} else {
						exit_code = ascending_order.case_insensitive_arranging_to_produce_text();
					}
					break;
				case 1:
					exit_code = ascending_order.arranging_integers_to_produce_text();
					break;
				case 2:
					exit_code = ascending_order.arranging_doubles_to_produce_text();
					break;
				default:
					exit_code = ascending_order.arranging_to_produce_text();
					break;
				}
			}

			// The tick count covers the ordering stage only when -T kept the stopwatch running.
			stopwatch.Stop();
			if (ticks) {
				Console.Write(stopwatch.ElapsedTicks);
				Console.WriteLine(" ticks");
			}
			// Deletions follow the steps that ran: intermediate-2.tmp only with -B, and
			// intermediate-3.tmp only with a -v notation or -N. File.Delete does not throw when a
			// file is absent.
			if (deleting_temporary) {
				File.Delete("binary.tmp");
				File.Delete("intermediate.tmp");
				if (escaping_brackets) {
					File.Delete("intermediate-2.tmp");
				}
				if (notation > 0) {
					File.Delete("intermediate-3.tmp");
				} else if (nibbles) {
					File.Delete("intermediate-3.tmp");
				}
			}
			Environment.Exit(exit_code);
		}
	}
}
