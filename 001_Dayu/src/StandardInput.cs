using System;
using System.IO;

namespace Dayu
{
    /// <summary>
    /// Converts standard input through the table to standard output. Every line written ends with
    /// 0Dh 0Ah.
    /// </summary>
    class StandardInput
    {
        const byte CR = 0x0D;
        const byte LF = 0x0A;
        const int DEL = 0x7F;
        const int ERROR_CODE = 1;
        const int KANA_KUTEN = 0xA1;
        const int KANA_HANDAKUTEN = 0xDF;
        const int LEAD_BYTE_FIRST = 0x81;
        const int LEAD_BYTE_FINAL = 0xFC;
        const int SPACE = 0x20;
        private SearchTable search_table;

        public StandardInput(SearchTable s)
        {
            search_table = s;
        }

        /// <summary>
        /// Writes text through the table to output_stream and returns the number of lines, a last
        /// line without 0Ah included. A byte in 0x81..0xFC outside the half-width kana 0xA1..0xDF
        /// leads a two-byte code. A code the table holds no value for (control characters, the
        /// user area F040..F9FC) is written unchanged; a value with 00h as its second byte gives
        /// one byte. Each 0Ah is written as 0Dh 0Ah when carriage_return is set and as 0Ah
        /// otherwise, and a 0Dh right before it is dropped. With skipping set, the other control
        /// characters are dropped too.
        /// </summary>
        public static int converting(SparseSJIS sjis, byte[] text, Stream output_stream, bool carriage_return, bool skipping)
        {
            MemoryStream output = new MemoryStream();
            int code, value;
            int length = text.Length;
            int read_line_count = 0;

            for (int i = 0; i < length; ++i)
            {
                code = text[i];

                if (code == LF)
                {
                    if (carriage_return)
                    {
                        output.WriteByte(CR);
                    }

                    output.WriteByte(LF);
                    ++read_line_count;
                }
                else if (code == CR && i + 1 < length && text[i + 1] == LF)
                {
                    continue;
                }
                else if (code < SPACE || code == DEL)
                {
                    if (!skipping)
                    {
                        output.WriteByte((byte)code);
                    }
                }
                else if (LEAD_BYTE_FIRST <= code && code <= LEAD_BYTE_FINAL &&
                 (code < KANA_KUTEN || KANA_HANDAKUTEN < code) && i + 1 < length)
                {
                    code = (code << 8) + text[++i];
                    value = sjis.working(code, 0);

                    if (value == 0)
                    {
                        output.WriteByte(text[i - 1]);
                        output.WriteByte(text[i]);
                        continue;
                    }

                    output.WriteByte((byte)value);
                    value = sjis.working(code, 1);

                    if (value != 0)
                    {
                        output.WriteByte((byte)value);
                    }
                }
                else
                {
                    value = sjis.working(code, 0);
                    output.WriteByte(value == 0 ? (byte)code : (byte)value);
                }
            }

            if (length > 0 && text[length - 1] != LF)
            {
                ++read_line_count;
            }

            output.WriteTo(output_stream);
            return read_line_count;
        }

        public int standard_input_output()
        {
            return standard_input_output(false);
        }

        public int standard_input_output_skipping()
        {
            return standard_input_output(true);
        }

        /// <summary>
        /// Returns the number of lines read, or ERROR_CODE when no table loads or a stream fails.
        /// </summary>
        private int standard_input_output(bool skipping)
        {
            int read_line_count = ERROR_CODE;
            MemoryStream text = new MemoryStream();
            SparseSJIS sjis = new SparseSJIS();

            if (!sjis.setting(search_table))
            {
                return ERROR_CODE;
            }

            try
            {
                Console.OpenStandardInput().CopyTo(text);

                Stream output_stream = Console.OpenStandardOutput();
                read_line_count =
                 converting(sjis, text.ToArray(), output_stream, true, skipping);
                output_stream.Flush();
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
