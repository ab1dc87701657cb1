/*
 * Loads a byte mapping table from a binary file into a flat array and serves single bytes from it.
 * setting probes five locations in a fixed order, stops at the first that opens, and reads 7882
 * four-byte records into the array. working reads a byte back, and clear zeroes the array. Every
 * failed probe calls Error.handler, which rewrites error.txt, so after a search only the last
 * failure is kept there.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Dayu
{
    class SparseSJIS
    {
        delegate string OpenCloseFunction();

        /// <summary>
        /// Returned by working when reading the array throws, including an out-of-range offset.
        /// </summary>
        const byte ERROR_CODE = 0xFF;
        const int DOUBLE_KANJI = 4;
        const int FIRST_KANJI = 0x9F;
        const int FINAL_LINE = 16;
        const int RECORD_COUNT = 7882;
        const int SEARCH_COUNT = 5;
        const int SEARCH_COUNT_1 = 4;
        const int SJIS_KANJI_SIZE = 2;
        const int SJIS_KANJI_SIZE_1 = 3;
        const int YEN_SIZE = 1;
        const string C_MS932_SJIS_BIN = "C:\\sortkCS\\MS932~Shift_JIS.bin";
        const string EMPTY = "";
        const string SETTING_TEXT = "twenty.txt";
        const string MS932_SJIS_BIN = "MS932~Shift_JIS.bin";
        const string YEN = "\\";
        private byte[] sparse;
        private int size;

        private int inverted(byte[] c)
        {
            // Joins the first two record bytes big-endian: {0x88, 0x9F} gives 0x889F, which is
            // 34975.
            int result = c[0];

            result <<= 8;
            result += c[1];
            return result;
        }

        private void populated(int index, int place, byte c)
        {
            try
            {
                // The offset is index*3+place, so index 34975 with place 1 gives 104926. An
                // out-of-range offset is logged and the byte is dropped, so no slot changes.
                int mark = index * SJIS_KANJI_SIZE_1 + place;

                sparse[mark] = c;
            }
            catch (IndexOutOfRangeException e)
            {
                Error.handler(e.ToString());
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
            }
        }

        public bool setting(SearchTable s)
        {
            byte[] record = new byte[DOUBLE_KANJI];
            int i, j;
            // Probe order: fixed install path, current directory, Path entries, the assembly's
            // folder, then the file named in twenty.txt.
            OpenCloseFunction[] o = new OpenCloseFunction[SEARCH_COUNT];
            string file_name = EMPTY;

            i = 0;

            o[0] =
             new OpenCloseFunction(binary_file_in_installed_directory);
            o[1] = new OpenCloseFunction(binary_file_in_current_directory);
            o[2] = new OpenCloseFunction(binary_file_in_path_directory);
            o[3] = new OpenCloseFunction(locateBinaryAssembly);
            o[SEARCH_COUNT_1] =
             new OpenCloseFunction(binary_file_in_selected_directory);

            // With priority set, the loop starts at the last probe, so only the file named in
            // twenty.txt is tried.
            if (s.priority())
            {
                i = SEARCH_COUNT_1;
            }

            for (j = i; j < SEARCH_COUNT; ++j)
            {
                file_name = o[j]();
                if (file_name.Length > 0)
                {
                    // Announces the chosen file once and clears the flag on the shared
                    // SearchTable, so a later setting call with it prints nothing.
                    if (s.whichTable())
                    {
                        Console.WriteLine(file_name +
                         " is primarily accessible to Dayu.");
                        s.whichTable(false);
                    }

                    break;
                }

                // After a miss at probe 0 with noSearching, the search fails at once. A miss at
                // the last probe fails too, so reaching the read below means a file was found.
                switch (j)
                {
                case 0:
                    if (s.noSearching())
                    {
                        Console.Error.Write("openClose[");
                        Console.Error.Write(j);
                        Console.Error.Write("]() error: ");
                        Console.Error.WriteLine(MS932_SJIS_BIN);
                        return false;
                    }

                    break;
                case SEARCH_COUNT_1:
                    Console.Error.Write("openClose[");
                    Console.Error.Write(j);
                    Console.Error.Write("]() error: ");
                    Console.Error.WriteLine(MS932_SJIS_BIN);
                    return false;
                }
            }

            Stream sjis_ms932_bin = File.OpenRead(file_name);
            for (j = 1; j <= RECORD_COUNT; ++j)
            {
                sjis_ms932_bin.Read(record, 0, DOUBLE_KANJI);

                // Records 1 to 158 (j below 0x9F) store byte 2 at place 0 of the index given by
                // byte 0 alone. Each later record stores bytes 2 and 3 at places 0 and 1 of the
                // index formed from bytes 0 and 1.
                if (j < FIRST_KANJI)
                {
                    i = record[0];
                    populated(i, 0, record[SJIS_KANJI_SIZE]);
                }
                else
                {
                    populated(inverted(record), 0,
                     record[SJIS_KANJI_SIZE]);
                    populated(inverted(record), 1,
                     record[SJIS_KANJI_SIZE_1]);
                }
            }

            sjis_ms932_bin.Close();
            return true;
        }

        /// <summary>
        /// setting does not call this, so any entry the next load does not write keeps its earlier
        /// value.
        /// </summary>
        public void clear()
        {
            for (int i = 0; i < sparse.Length; ++i)
            {
                sparse[i] = 0x00;
            }
        }

        public SparseSJIS()
        {
            // 193764 bytes hold 64588 indexes of three bytes each, so the largest index that fits
            // is 64587 (0xFC4B).
            size = 193764;
            sparse = new byte[size];
        }

        public byte working(int index, int place)
        {
            // Uses the same index*3+place offset as populated. An out-of-range offset is logged,
            // printed to standard output as at least four hex digits, and answered with
            // ERROR_CODE.
            int draft = index * SJIS_KANJI_SIZE_1 + place;
            byte write = 0x00;

            try
            {
                write = sparse[draft];
            }
            catch (IndexOutOfRangeException e)
            {
                Error.handler(e.ToString());
                Console.Write("sparse[] error: ");
                Console.WriteLine(
					string.Format("{0:X4}", draft));
                write = ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                write = ERROR_CODE;
            }

            return write;
        }

		/// <summary>
		/// Looks for the table under its bare name, resolved against the working directory. It
		/// returns the name if the file opens, or an empty string after logging.
		/// </summary>
		private string binary_file_in_current_directory() {
			string file_name = EMPTY;

			try {
				Stream file = File.OpenRead(MS932_SJIS_BIN);
				file_name = MS932_SJIS_BIN;
				file.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
			} catch (Exception e)
			{
				Error.handler(e.ToString());
			}

			return file_name;
		}

		private string binary_file_in_installed_directory() {
			string file_name = EMPTY;

			try {
				Stream file = File.OpenRead(C_MS932_SJIS_BIN);
				file_name = C_MS932_SJIS_BIN;
				file.Close();
			} catch (IOException e) {
				Error.handler(e.ToString());
			} catch (Exception e)
			{
				Error.handler(e.ToString());
			}

			return file_name;
		}

		/// <summary>
		/// Failures inside CommandPath are kept in its own exception field and are not written to
		/// error.txt.
		/// </summary>
		private string binary_file_in_path_directory() {
			CommandPath path = new CommandPath();
			string file_name = path.pathName(MS932_SJIS_BIN);
			return file_name;
		}

		private string binary_file_in_selected_directory() {
			string file_name = EMPTY, line;
			StreamReader text;
			int read_line_count;

			try {
				line = EMPTY;
				text = new StreamReader(SETTING_TEXT, Encoding.Default);

				for (read_line_count = 1; read_line_count <= FINAL_LINE; ++read_line_count) {
					line = text.ReadLine();
					if (line == null)
						break;

					switch (read_line_count) {
					case 1:
						file_name = line;
						break;
					case FINAL_LINE:
						file_name = line;
						break;
					}
				}

				text.Close();
			} catch (IOException e)
			{
				Error.handler(e.ToString());
			} catch (Exception e)
			{
				Error.handler(e.ToString());
			}

			// An empty name is only logged. A non-empty one is opened as a check and reset to
			// empty if that fails.
			if (0 == file_name.Length) {
				Error.handler("binary_file_in_selected_directory() error: table.Length == 0");
			} else {
				try {
					Stream file = File.OpenRead(file_name);
					file.Close();
				} catch (IOException e) {
					Error.handler(e.ToString());
					file_name = EMPTY;
				} catch (Exception e)
				{
					Error.handler(e.ToString());
					file_name = EMPTY;
				}
			}

			return file_name;
		}

        private string locateBinaryAssembly()
        {
			Assembly myself = Assembly.GetExecutingAssembly();
            int last;
            string file_name;
            string dir = myself.Location;

            // Keeps everything up to and including the last backslash: a location of
            // C:\app\Dayu.dll gives C:\app\MS932~Shift_JIS.bin. With no backslash, last becomes 0
            // and the bare table name is used, relative to the working directory.
            last = dir.LastIndexOf(YEN);
            ++last;
            file_name = dir.Substring(0, last) + MS932_SJIS_BIN;

            try
            {
                Stream file = File.OpenRead(file_name);
                file.Close();
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                file_name = EMPTY;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                file_name = EMPTY;
            }
            return file_name;
        }
    }
}
