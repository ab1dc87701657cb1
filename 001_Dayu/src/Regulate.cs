using System;
using System.IO;

namespace Dayu
{
    /// <summary>
    /// Converts the named MS932 file through the table into a new file. renameBinaryFile comes from
    /// Editing.
    /// </summary>
    class Regulate : Editing
    {
        const int BLOCK_SIZE = 1024;
        const int ERROR_CODE = 1;
        const int FILE_ERROR_CODE = -2;
        const string TEMPORARY_BINARY = "binary.tmp";
        private SearchTable search_table;
        private string input_name;

        public Regulate(SearchTable s, string i)
        {
            search_table = s;
            input_name = i;
        }

        /// <summary>
        /// Copies name into binary.tmp in 1024-byte blocks, replacing an older binary.tmp, and
        /// removes name unless no_removing is set. Returns 0, or -2 after any exception.
        /// </summary>
        public int produceBinaryFile(string name, bool no_removing)
        {
            int result = 0;
            int bufferSize;
            byte[] dataBuffer = new byte[BLOCK_SIZE];

            try
            {
                File.Delete(TEMPORARY_BINARY);

                Stream inFile = File.OpenRead(name);
                Stream outFile = File.OpenWrite(TEMPORARY_BINARY);

                while ((bufferSize = inFile.Read(dataBuffer, 0, BLOCK_SIZE)) > 0)
                {
                    outFile.Write(dataBuffer, 0, bufferSize);
                }

                outFile.Close();
                inFile.Close();

                if (!no_removing)
                {
                    File.Delete(name);
                }
            }
            catch (IOException e)
            {
                Console.Error.Write("OpenRead() error: ");
                Console.Error.WriteLine(name);
                Error.handler(e.ToString());
                result = FILE_ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                result = FILE_ERROR_CODE;
            }

            return result;
        }

        public int readingToProduceSJIS(string new_name)
        {
            return producing(new_name, true, false);
        }

        public int readingToProduceSJIS_LF(string new_name)
        {
            return producing(new_name, false, false);
        }

        public int skippingControlCharactersToProduceSJIS(string new_name)
        {
            return producing(new_name, true, true);
        }

        public int skippingControlCharactersToProduceSJIS_LF(string new_name)
        {
            return producing(new_name, false, true);
        }

        /// <summary>
        /// Returns the number of lines read, or ERROR_CODE when no table loads or a file fails. The
        /// input is read whole before new_name is replaced, so new_name may be the input itself.
        /// </summary>
        private int producing(string new_name, bool carriage_return, bool skipping)
        {
            byte[] text;
            int read_line_count = ERROR_CODE;
            SparseSJIS sjis = new SparseSJIS();

            if (!sjis.setting(search_table))
            {
                return ERROR_CODE;
            }

            try
            {
                text = File.ReadAllBytes(input_name);
                File.Delete(new_name);

                Stream outFile = File.OpenWrite(new_name);
                read_line_count = StandardInput.converting(sjis, text, outFile,
                 carriage_return, skipping);
                outFile.Close();
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                Console.Error.WriteLine(e.Message);
                read_line_count = ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                read_line_count = ERROR_CODE;
            }

            return read_line_count;
        }
    }
}
