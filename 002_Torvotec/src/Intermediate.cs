/*
 * Rewrites text files byte by byte through a sliding window, one pass per kind of change, and each
 * pass reads one fixed temporary file and writes another. insertLF or insert_LF_strictly copies
 * the input to intermediate.tmp with a line feed before each closing tag. ampersand turns that
 * into binary.tmp, lessThan into intermediate-2.tmp and greaterThan back into binary.tmp, each
 * replacing one character entity with a single byte; hexadecimal or nibble then decodes "&#x"
 * entities into intermediate-3.tmp, and inserting_nibbles_to_produce_binary_file decodes that file
 * into binary.tmp. produceBinaryFile and renameBinaryFile copy a named file into and out of
 * binary.tmp. All passes share buffer, combo, file_size and the window fields: each pass resets
 * the window, the two line-feed passes use the constructor's sizes, and every other pass re-sizes
 * buffer and combo from its own source file, which must exist before the pass runs.
 */
namespace Torvotec {
	using System;
	using System.IO;
	using System.Text;
	using System.Collections.Generic;
	internal class Intermediate {

		private const int ERROR_CODE = 1;
		/// <summary>
		/// combo gets FACTOR bytes of room per buffer byte, for what is written between two flushes
		/// in nextBuffer.
		/// </summary>
		private const int FACTOR = 8;
		private const int FILE_ERROR_CODE = -2;

		/// <summary>
		/// BLOCK_SIZE is the chunk size for the plain file copies; BUFFER_SIZE is the starting
		/// buffer length of the re-sizing passes, before it is capped at the source length.
		/// </summary>
		private const int BLOCK_SIZE = 2560;
		private const int BUFFER_SIZE = 524288;

		/// <summary>
		/// fileSize returns FILE_ERROR when the file cannot be opened or cannot seek.
		/// </summary>
		private const long FILE_ERROR = -1L;

		/// <summary>
		/// The ASCII codes of '&amp;', '&gt;', '&lt;' and ';', which begin or end the sequences the
		/// passes look for.
		/// </summary>
		private const byte AMPERSAND = 38;
		private const byte GREATER_THAN = 62;
		private const byte LESS_THAN = 60;
		private const byte SEMICOLON = 59;

		private byte BELL = 7;
		/// <summary>
		/// The oldest window byte as last peeked; the branch of each pass that finds no match
		/// writes it out.
		/// </summary>
		private byte ring_peek;

		/// <summary>
		/// buffer holds the current chunk of the source file, indexed by m % bufferSize; combo
		/// gathers output until nextBuffer or the end of a pass writes it.
		/// </summary>
		private byte[] buffer;
		private byte[] combo;

		private int bufferSize;
		/// <summary>
		/// ring_count is the window length for the current pass and is set just before prepareRing;
		/// ring_empty counts the BELL markers still at the front of the window.
		/// </summary>
		private int ring_count;
		private int ring_empty;

		/// <summary>
		/// The length of the current pass's source file; each loop runs once per byte of it.
		/// </summary>
		private long file_size;

		private Encoding UTF_8 = Encoding.UTF8;

		private Queue<byte> ring = new Queue<byte>();

		private string fileName;

		/// <summary>
		/// Window lengths, equal to the byte lengths of the sequences the passes match: "&amp;amp;"
		/// 5, "&amp;gt;" 4, "&amp;#xHH;" 6, "&amp;lt;" 4 and "&amp;#xH;" 5. XML_TAG_SIZE, 7, is
		/// used only as the length of the entity arrays in the three decoding passes.
		/// </summary>
		private const int AMPERSAND_SIZE = 5;
		private const int GREATER_THAN_SIZE = 4;
		private const int HEXADECIMAL_SIZE = 6;
		private const int LESS_THAN_SIZE = 4;
		private const int NIBBLE_SIZE = 5;
		private const int XML_TAG_SIZE = 7;

		private const string EMPTY = "";

		private const string LF = "\n";

		/// <summary>
		/// Fixed names in the working directory; every pass deletes its output name before it opens
		/// it.
		/// </summary>
		private const string INTERMEDIATE_FILE = "intermediate.tmp";
		private const string INTERMEDIATE_FILE_2 = "intermediate-2.tmp";
		private const string INTERMEDIATE_FILE_3 = "intermediate-3.tmp";
		private const string TEMPORARY_BINARY = "binary.tmp";

		private const string XML_TAG = "</torvotec>";

		/// <summary>
		/// Decodes the whole window and compares it with XML_TAG; a window that still holds BELL
		/// markers cannot match, because each marker decodes to a control character.
		/// </summary>
		private bool ringHoldsTag() {
			return UTF_8.GetString(ring.ToArray()) == XML_TAG;
		}

		/// <summary>
		/// Called once after each slide that prepareRing does not follow: that slide pushed one empty
		/// slot out, and the oldest slot is empty while any are left. A data byte equal to BELL is
		/// therefore not taken for an empty slot.
		/// </summary>
		private bool ringBeginsWithBell() {
			bool b = false;
			// ring_peek is set before the count is checked, so on a false return it holds the byte
			// the caller writes.
			ring_peek = ring.Peek();
			if (ring_empty > 0) {
				ring_empty--;
			}
			if (ring_empty > 0) {
				b = true;
			}
			return b;
		}

		/// <summary>
		/// Finds s, three characters of the form "xHH" with upper-case digits, in a table of 256
		/// three-character entries and divides the position by 3: "x0A" sits at 30, which gives 10.
		/// Every 'x' in the table starts an entry, so a hit cannot straddle two entries. A string
		/// that is not in the table, such as one with lower-case digits, gives IndexOf -1, and -1 /
		/// 3 truncates to 0.
		/// </summary>
		private int hexadecimal_to_integer(string s) {
			const string ALPHABET = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0F" +
				"x10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1F" +
				"x20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2F" +
				"x30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3F" +
				"x40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4F" +
				"x50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5F" +
				"x60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6F" +
				"x70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7F" +
				"x80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8F" +
				"x90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9F" +
				"xA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAF" +
				"xB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBF" +
				"xC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCF" +
				"xD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDF" +
				"xE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEF" +
				"xF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
			return ALPHABET.IndexOf(s) / 3;
		}

		/// <summary>
		/// Same lookup for "xH" in a table of 16 two-character entries: "xA" is at 20, which gives
		/// 10. A string that is not found gives -1 / 2, which truncates to 0.
		/// </summary>
		private int nibble_to_integer(string s) {
			const string ALPHABET = "x0" +
									"x1" +
									"x2" +
									"x3" +
									"x4" +
									"x5" +
									"x6" +
									"x7" +
									"x8" +
									"x9" +
									"xA" +
									"xB" +
									"xC" +
									"xD" +
									"xE" +
									"xF";
			return ALPHABET.IndexOf(s) / 2;
		}

		/// <summary>
		/// The read buffer is capped at the file length, and combo gets FACTOR (8) times that room
		/// for output, and one byte more for the line feed that ends it even for an empty file. If
		/// the size lookup fails, both arrays stay unassigned.
		/// </summary>
		public Intermediate(string f, int b) {
			bufferSize = b;
			fileName = f;
			file_size = fileSize(fileName);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
				return;
			}
			int size = (int) file_size;
			if (bufferSize > size) {
				bufferSize = size;
			}
			buffer = new byte[bufferSize];
			combo = new byte[bufferSize * FACTOR + 1];
		}

		/// <summary>
		/// Copies the named file into binary.tmp in BLOCK_SIZE chunks through a local array, then
		/// deletes the named file after both streams are closed, unless no_removing is set. Returns
		/// 0, or FILE_ERROR_CODE (-2) after reporting any exception.
		/// </summary>
		public int produceBinaryFile(string name, bool no_removing) {
			int exit_code = 0;
			int count;
			byte[] buffer = new byte[BLOCK_SIZE];
			try {
				// File.OpenWrite does not truncate an existing file, so the old output is deleted
				// first; otherwise a shorter copy would leave the old tail behind. File.Delete
				// does nothing when the file is absent.
				File.Delete(TEMPORARY_BINARY);

				Stream inputStream = File.OpenRead(name);
				Stream outputStream = File.OpenWrite(TEMPORARY_BINARY);

				// Read returns 0 only at end of file, and only count bytes are written from each
				// chunk, so a short last chunk is copied exactly.
				while ((count = inputStream.Read(buffer, 0, BLOCK_SIZE)) > 0) {
					outputStream.Write(buffer, 0, count);
				}

				outputStream.Close();
				inputStream.Close();
				if (!no_removing) {
					File.Delete(name);
				}
			} catch (System.IO.IOException x) {
				Console.Error.Write("OpenRead() error: ");
				Console.Error.WriteLine(name);
				Error.handler(x.ToString());
				exit_code = FILE_ERROR_CODE;
			} catch (Exception x) {
				Error.handler(x.ToString());
				exit_code = FILE_ERROR_CODE;
			}
			return exit_code;
		}

		/// <summary>
		/// Copies binary.tmp back to name and then removes binary.tmp unless no_removing is set.
		/// The copy runs through the shared buffer field, replacing the array that the constructor
		/// or the last pass sized with a BLOCK_SIZE one. Returns 0 or FILE_ERROR_CODE.
		/// </summary>
		public int renameBinaryFile(string name, bool no_removing) {
			int exit_code = 0;
			buffer = new byte[BLOCK_SIZE];
			try {
				File.Delete(name);

				int count;

				Stream inputStream = File.OpenRead(TEMPORARY_BINARY);
				Stream outputStream = File.OpenWrite(name);

				while ((count = inputStream.Read(buffer, 0, BLOCK_SIZE)) > 0) {
					outputStream.Write(buffer, 0, count);
				}

				outputStream.Close();
				inputStream.Close();
				if (!no_removing) {
					File.Delete(TEMPORARY_BINARY);
				}
			} catch (System.IO.IOException x) {
				Error.handler(x.ToString());
				exit_code = FILE_ERROR_CODE;
			} catch (Exception x) {
				Error.handler(x.ToString());
				exit_code = FILE_ERROR_CODE;
			}
			return exit_code;
		}

		/// <summary>
		/// Fills the window with ring_count BELL bytes. BELL marks an empty slot, so the window
		/// always holds exactly ring_count bytes and nothing is emitted until real data has pushed
		/// the markers out. ring_empty counts the markers still in the window.
		/// </summary>
		private void prepareRing() {
			ring.Clear();
			ring_empty = ring_count;
			for (int n = 0; n < ring_count; n++) {
				ring.Enqueue(BELL);
			}
		}

		/// <summary>
		/// Opens the file only to read its Length; any exception, or a stream that cannot seek, is
		/// reported and leaves FILE_ERROR (-1).
		/// </summary>
		private long fileSize(string file_name) {
			long size = FILE_ERROR;
			try {
			FileStream fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);

				if (fs.CanSeek) {
					size = fs.Length;
				} else {
					Error.handler("stream.CanSeek error: false");
				}
				fs.Close();
			} catch (System.IO.IOException x) {
				Error.handler(x.ToString());
			} catch (Exception x) {
				Error.handler(x.ToString());
			}
			return size;
		}

		/// <summary>
		/// Once the loop has used a whole buffer, writes what combo holds and reads the next buffer
		/// of a file longer than one. Returns combo's new count.
		/// </summary>
		private int nextBuffer(int m, int n, Stream inputStream, Stream outputStream) {
			// The test is true at m = bufferSize, 2 × bufferSize and so on, just before the byte
			// at that position is used. With bufferSize 4 and a 10-byte file, the first chunk is
			// read before the loop and the next ones at m = 4 and m = 8. combo is written before
			// the read, so n restarts at 0, and bytes still in the window go into the refilled
			// combo later.
			if (m > 0 && m % bufferSize == 0) {
				outputStream.Write(combo, 0, n);
				n = 0;
				inputStream.Read(buffer, 0, bufferSize);
			}
			return n;
		}

		/// <summary>
		/// Once the window is full, its oldest byte was emitted at the last step, so it is taken
		/// back; then the window, less its empty slots, is added to combo. Returns combo's new count.
		/// </summary>
		private int flushRing(int n) {
			// When the last byte completed a match, prepareRing has just refilled the window with
			// markers, so this branch is skipped and the loop below drops every slot.
			if (ring_empty == 0) {
				n--;
			}
			// Markers sit at the front of the window, so dropping ring_empty slots leaves only
			// data: a 3-byte file in an 11-slot window ends with ring_empty 8, and its 3 bytes
			// remain.
			for (; ring_empty > 0; ring_empty--) {
				ring.Dequeue();
			}
			while (ring.Count != 0) {
				combo[n++] = ring.Dequeue();
			}
			return n;
		}

		/// <summary>
		/// Reads the input into intermediate.tmp through a window as long as XML_TAG. When a
		/// '&gt;' arrives and the window holds exactly XML_TAG, a line feed is written before it,
		/// so each closing tag starts a new line.
		/// </summary>
		public bool insertLF() {
			bool perfect = false;
			int n = 0;
			byte b;
			try {
				File.Delete(INTERMEDIATE_FILE);

				using Stream outputStream = File.OpenWrite(INTERMEDIATE_FILE);
				using Stream inputStream = File.OpenRead(fileName);

				// The window is as long as XML_TAG, 11 bytes, so a tag fills it exactly.
				ring_count = XML_TAG.Length;
				prepareRing();

				// The first chunk is read here; nextBuffer reads the rest.
				inputStream.Read(buffer, 0, bufferSize);

				// Each step slides one byte in; the byte pushed out was already written at the
				// step before, through ring_peek.
				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					b = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue(b);

					// The window is decoded only when '>', the last byte of XML_TAG, arrives.
					if (b == GREATER_THAN) {
						if (ringHoldsTag()) {
							perfect = true;
						}
					}

					// None of the tag's bytes has been written yet, because only the oldest window
					// byte is written per step and the tag fills the window. Writing XML_TAG from
					// the constant and then refilling the window with markers puts the line feed
					// before the tag and keeps the tag from being written twice.
					if (perfect) {
						combo[n++] = (byte) '\n';
						foreach (byte t in UTF_8.GetBytes(XML_TAG)) {
							combo[n++] = t;
						}
						prepareRing();
						perfect = false;
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				// Bytes still in the window have not been written yet; flushRing adds them to
				// combo before the last write.
				n = flushRing(n);
				combo[n++] = (byte) '\n';
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: " + fileName;
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // insertLF

		/// <summary>
		/// Same scan as insertLF, but every closing tag as long as XML_TAG is taken, and the window
		/// itself is written after the line feed. The window must read "&lt;/torvotec&gt;": any
		/// other closing tag of that length ends the run with an exception.
		/// </summary>
		public bool insert_LF_strictly() {
			bool perfect_1 = false;
			bool perfect_2 = false;
			int n = 0;
			byte b;
			try {
				File.Delete(INTERMEDIATE_FILE);

				using Stream outputStream = File.OpenWrite(INTERMEDIATE_FILE);
				using Stream inputStream = File.OpenRead(fileName);

				ring_count = XML_TAG.Length;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					b = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue(b);

					if (b == GREATER_THAN) {
						ring_peek = ring.Peek();
						// ToArray()[1] is the second-oldest byte. Markers only sit at the front,
						// so when the oldest byte is '<' the window holds 11 data bytes.
						if (ring_peek == LESS_THAN && ring.ToArray()[1] == (byte) '/') {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						combo[n++] = (byte) '\n';
						// Drains the window into combo after the line feed and leaves it empty for
						// prepareRing.
						do {
							combo[n++] = ring.Dequeue();
						} while (ring.Count != 0);
						// The last 11 bytes written are the window just drained, so this compares
						// the window's text with XML_TAG.
						if (UTF_8.GetString(combo, n - XML_TAG.Length, XML_TAG.Length) == XML_TAG) {
							perfect_2 = true;
							}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: XML_TAG = " + XML_TAG;
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				n = flushRing(n);
				combo[n++] = (byte) '\n';
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: " + fileName;
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // insert_LF_strictly

		public bool ampersand() {
			bool perfect_1 = false;
			bool perfect_2 = false;

			// ring_alt is the byte just read and ring_alt_2 is the one before it; both start as
			// spaces so the first comparisons have a value.
			byte ring_alt = (byte) ' ';
			byte[] entity = new byte[AMPERSAND_SIZE];

			int n = 0, k = 0, size;

			byte ring_alt_2 = (byte) ' ';

			// bufferSize is reset and then capped at the source length, so a short file gets a
			// buffer of its own length. When the size lookup fails, buffer and combo keep the
			// arrays from the step before.
			bufferSize = BUFFER_SIZE;
			string source_file, new_file;

			source_file = INTERMEDIATE_FILE;
			new_file = TEMPORARY_BINARY;

			file_size = fileSize(source_file);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
			} else {
				size = (int) file_size;
				if (bufferSize > size) {
					bufferSize = size;
				}
				buffer = new byte[bufferSize];
				// No spare byte here, because this pass adds nothing after the window at the end.
				combo = new byte[bufferSize * FACTOR];
			}

			try {
				File.Delete(new_file);

				using Stream outputStream = File.OpenWrite(new_file);
				using Stream inputStream = File.OpenRead(source_file);

				ring_count = AMPERSAND_SIZE;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					ring_alt_2 = ring_alt;
					ring_alt = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue(ring_alt);

					// A match needs ';' as the newest byte, '&' as the oldest, four bytes back,
					// and 'p' just before ';'.
					if (ring_alt == SEMICOLON) {
						ring_peek = ring.Peek();
						if ((ring_peek == AMPERSAND) && (ring_alt_2 == (byte) 'p')) {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						// A single '&' replaces the five bytes "&amp;"; all five were still in the
						// window, so none was written.
						combo[n++] = AMPERSAND;
						k = 0;
						do {
							entity[k++] = ring.Dequeue();
						} while (ring.Count != 0);
						// k is 5 after draining, so entity[1] and entity[2] must be 'a' and 'm',
						// which completes "&amp;". Any other "&..p;" of this length throws.
						if (entity[k-4] == (byte) 'a' &&
							entity[k-3] == (byte) 'm') {
							perfect_2 = true;
						}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: AMPERSAND_SIZE = 5";
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				// Unlike the line-feed passes, nothing is added after the window, so the output
				// ends with the last input byte.
				n = flushRing(n);
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: intermediate.tmp";
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // ampersand

		public bool lessThan() {
			bool perfect_1 = false;
			bool perfect_2 = false;

			byte ring_alt = (byte) ' ';
			byte[] entity = new byte[AMPERSAND_SIZE];

			int n = 0, k = 0, size;

			byte ring_alt_2 = (byte) ' ';
			byte ring_alt_3 = (byte) ' ';

			bufferSize = BUFFER_SIZE;
			string source_file, new_file;

			// Reads the binary.tmp that ampersand writes, and writes intermediate-2.tmp, which
			// greaterThan reads.
			source_file = TEMPORARY_BINARY;
			new_file = INTERMEDIATE_FILE_2;

			file_size = fileSize(source_file);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
			} else {
				size = (int) file_size;
				if (bufferSize > size) {
					bufferSize = size;
				}
				buffer = new byte[bufferSize];
				combo = new byte[bufferSize * FACTOR];
			}

			try {
				File.Delete(new_file);

				using Stream outputStream = File.OpenWrite(new_file);
				using Stream inputStream = File.OpenRead(source_file);

				ring_count = LESS_THAN_SIZE;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					// A three-byte history: ring_alt_2 ends up two bytes before the current one.
					// For "&lt;" it holds 'l' when ';' arrives.
					ring_alt_2 = ring_alt_3;
					ring_alt_3 = ring_alt;
					ring_alt = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue(ring_alt);

					if (ring_alt == SEMICOLON) {
						ring_peek = ring.Peek();
						if ((ring_peek == AMPERSAND) && (ring_alt_2 == (byte) 'l')) {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						// A single '<' replaces the four bytes "&lt;", which were all still
						// unwritten in the window.
						combo[n++] = LESS_THAN;
						k = 0;
						do {
							entity[k++] = ring.Dequeue();
						} while (ring.Count != 0);
						// k is 4 after draining, so entity[2] is the byte just before ';' and must
						// be 't'.
						if (entity[k-2] == (byte) 't') {
							perfect_2 = true;
						}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: LESS_THAN_SIZE = 4";
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				n = flushRing(n);
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: binary.tmp";
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // lessThan

		public bool greaterThan() {
			bool perfect_1 = false;
			bool perfect_2 = false;

			byte ring_alt = (byte) ' ';
			byte[] entity = new byte[AMPERSAND_SIZE];

			int n = 0, k = 0, size;

			byte ring_alt_2 = (byte) ' ';
			byte ring_alt_3 = (byte) ' ';

			bufferSize = BUFFER_SIZE;
			string source_file, new_file;

			// Reads intermediate-2.tmp and writes binary.tmp again, replacing ampersand's output.
			source_file = INTERMEDIATE_FILE_2;
			new_file = TEMPORARY_BINARY;

			file_size = fileSize(source_file);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
			} else {
				size = (int) file_size;
				if (bufferSize > size) {
					bufferSize = size;
				}
				buffer = new byte[bufferSize];
				combo = new byte[bufferSize * FACTOR];
			}

			try {
				File.Delete(new_file);

				using Stream outputStream = File.OpenWrite(new_file);
				using Stream inputStream = File.OpenRead(source_file);

				ring_count = GREATER_THAN_SIZE;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					// As in lessThan, ring_alt_2 ends up two bytes back, so it holds 'g' when the
					// ';' of "&gt;" arrives.
					ring_alt_2 = ring_alt_3;
					ring_alt_3 = ring_alt;
					ring_alt = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue(ring_alt);

					if (ring_alt == SEMICOLON) {
						ring_peek = ring.Peek();
						if ((ring_peek == AMPERSAND) && (ring_alt_2 == (byte) 'g')) {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						// A single '>' replaces "&gt;". k is 4 after draining, so entity[2] must
						// be 't' or the pass throws.
						combo[n++] = GREATER_THAN;
						k = 0;
						do {
							entity[k++] = ring.Dequeue();
						} while (ring.Count != 0);
						if (entity[k-2] == (byte) 't') {
							perfect_2 = true;
						}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: GREATER_THAN_SIZE = 4";
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				n = flushRing(n);
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: intermediate-2.tmp";
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // greaterThan

		/// <summary>
		/// Turns each 6-byte "&amp;#xHH;" (HEXADECIMAL_SIZE) in binary.tmp into one byte and writes
		/// it to intermediate-3.tmp. entity has 7 slots, so the last slot stays 0 and the string
		/// decoded from it is 7 characters long.
		/// </summary>
		public bool hexadecimal() {
			bool perfect_1 = false;
			bool perfect_2 = false;

			byte[] entity = new byte[XML_TAG_SIZE];

			int n = 0, k = 0, size;

			int value;

			string s;

			bufferSize = BUFFER_SIZE;

			file_size = fileSize(TEMPORARY_BINARY);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
			} else {
				size = (int) file_size;
				if (bufferSize > size) {
					bufferSize = size;
				}
				buffer = new byte[bufferSize];
				combo = new byte[bufferSize * FACTOR];
			}

			try {
				File.Delete(INTERMEDIATE_FILE_3);

				using Stream outputStream = File.OpenWrite(INTERMEDIATE_FILE_3);
				using Stream inputStream = File.OpenRead(TEMPORARY_BINARY);

				ring_count = HEXADECIMAL_SIZE;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					// value first holds the input byte and is reused below for the decoded number.
					value = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue((byte) value);

					// Any ';' with '&' five bytes back starts a match; the '#' and 'x' checks
					// below decide between decoding and throwing.
					if (value == SEMICOLON) {
						ring_peek = ring.Peek();
						if (ring_peek == AMPERSAND) {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						k = 0;
						do {
							entity[k++] = ring.Dequeue();
						} while (ring.Count != 0);
						// k is 6, so entity[1] must be '#' and entity[2] must be 'x'. Any other
						// 6-byte "&...;" throws.
						if (entity[k-5] == (byte) '#' &&
						    entity[k-4] == (byte) 'x') {
							s = UTF_8.GetString(entity);
							// Characters 2 to 4 are "xHH". For example, "&#x41;" gives "x41" and
							// then 65.
							value = hexadecimal_to_integer(s.Substring(2, 3));
							// One byte replaces all six; the table index divided by 3 is at most
							// 255, so the cast keeps the value.
							combo[n++] = (byte) value;
							perfect_2 = true;
						}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: HEXADECIMAL_SIZE = 6";
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				n = flushRing(n);
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: binary.tmp";
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // hexadecimal

		/// <summary>
		/// Decodes each five-byte "&amp;#xH;" in binary.tmp to one byte from 0 to 15 and writes
		/// intermediate-3.tmp; apart from the window length and the table, the scan is the same as
		/// in hexadecimal.
		/// </summary>
		public bool nibble() {
			bool perfect_1 = false;
			bool perfect_2 = false;

			// Five slots are filled per match, so slots 5 and 6 stay 0 and the decoded string is 7
			// characters long; only characters 2 and 3 are used.
			byte[] entity = new byte[XML_TAG_SIZE];

			int n = 0, k = 0, size;

			int value;

			string s;

			bufferSize = BUFFER_SIZE;

			file_size = fileSize(TEMPORARY_BINARY);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
			} else {
				size = (int) file_size;
				if (bufferSize > size) {
					bufferSize = size;
				}
				buffer = new byte[bufferSize];
				combo = new byte[bufferSize * FACTOR];
			}

			try {
				File.Delete(INTERMEDIATE_FILE_3);

				using Stream outputStream = File.OpenWrite(INTERMEDIATE_FILE_3);
				using Stream inputStream = File.OpenRead(TEMPORARY_BINARY);

				ring_count = NIBBLE_SIZE;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					value = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue((byte) value);

					if (value == SEMICOLON) {
						ring_peek = ring.Peek();
						if (ring_peek == AMPERSAND) {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						k = 0;
						do {
							entity[k++] = ring.Dequeue();
						} while (ring.Count != 0);
						// k is 5, so entity[1] must be '#' and entity[2] must be 'x'. Substring(2,
						// 2) then yields "xH".
						if (entity[k-4] == (byte) '#' &&
							entity[k-3] == (byte) 'x') {
							s = UTF_8.GetString(entity);
							// For "&#xA;", Substring(2, 2) is "xA" and the byte written is 10.
							value = nibble_to_integer(s.Substring(2, 2));
							combo[n++] = (byte) value;
							perfect_2 = true;
						}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: NIBBLE_SIZE = 5";
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				n = flushRing(n);
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: binary.tmp";
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // nibble

		/// <summary>
		/// Same decoding as nibble, but it reads intermediate-3.tmp and writes binary.tmp. The buffers
		/// are sized by intermediate-3.tmp, and binary.tmp is deleted first.
		/// </summary>
		public bool inserting_nibbles_to_produce_binary_file() {
			bool perfect_1 = false;
			bool perfect_2 = false;

			byte[] entity = new byte[XML_TAG_SIZE];

			int n = 0, k = 0, size;

			int value;

			string s;

			bufferSize = BUFFER_SIZE;

			file_size = fileSize(INTERMEDIATE_FILE_3);
			if (file_size == FILE_ERROR) {
				Error.handler("file_size == FILE_ERROR");
			} else {
				size = (int) file_size;
				if (bufferSize > size) {
					bufferSize = size;
				}
				buffer = new byte[bufferSize];
				combo = new byte[bufferSize * FACTOR];
			}

			try {
				// binary.tmp is this pass's output and also the input of hexadecimal and nibble,
				// so running this pass replaces that input.
				File.Delete(TEMPORARY_BINARY);

				using Stream outputStream = File.OpenWrite(TEMPORARY_BINARY);
				using Stream inputStream = File.OpenRead(INTERMEDIATE_FILE_3);

				ring_count = NIBBLE_SIZE;
				prepareRing();

				inputStream.Read(buffer, 0, bufferSize);

				for (int m = 0; m < file_size; m++) {
					n = nextBuffer(m, n, inputStream, outputStream);
					value = buffer[m % bufferSize];

					ring.Dequeue();
					ring.Enqueue((byte) value);

					if (value == SEMICOLON) {
						ring_peek = ring.Peek();
						if (ring_peek == AMPERSAND) {
							perfect_1 = true;
						}
					}

					if (perfect_1) {
						k = 0;
						do {
							entity[k++] = ring.Dequeue();
						} while (ring.Count != 0);
						// Same checks as in nibble: k is 5, entity[1] must be '#' and entity[2]
						// must be 'x'.
						if (entity[k-4] == (byte) '#' &&
							entity[k-3] == (byte) 'x') {
							s = UTF_8.GetString(entity);
							value = nibble_to_integer(s.Substring(2, 2));
							combo[n++] = (byte) value;
							perfect_2 = true;
						}
						if (perfect_2) {
							prepareRing();
							perfect_1 = false;
							perfect_2 = false;
						} else {
							string msg = "perfect = false error: NIBBLE_SIZE = 5";
							Console.Error.WriteLine(msg);
							Error.handler(msg);
							throw new Exception(msg);
						}
					} else if (!ringBeginsWithBell()) {
						combo[n++] = ring_peek;
					}
				} //m

				n = flushRing(n);
				outputStream.Write(combo, 0, n);

				outputStream.Close();
				inputStream.Close();

			} catch (System.IO.IOException IO_ex) {
				string msg = "OpenRead() error: binary.tmp";
				Console.Error.WriteLine(msg);
				Error.handler(IO_ex.ToString());
				throw new Exception(msg);
			} catch (Exception ex) {
				string msg = ex.ToString();
				Error.handler(msg);
				throw new Exception(msg);
			}
			return true;
		} // inserting_nibbles_to_produce_binary_file
	}
}
