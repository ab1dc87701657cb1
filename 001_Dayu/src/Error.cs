/*
 * Writes a message to error.txt in the working directory, replacing what was there, and keeps any
 * exception from that write instead of throwing it. Both fields are static. The messages field is
 * set only by the constructor, while e records the last write failure from any handler call, and
 * info joins those two.
 */
using System;
using System.IO;
using System.Text;

namespace Dayu
{
    class Error
    {
        const bool NO_APPENDING = false;
        static string messages = "";
        static Exception e;

        public static void handler(string messages)
        {
            try
            {
                using StreamWriter error_txt = new StreamWriter("error.txt",
                 NO_APPENDING, Encoding.Default);
                error_txt.WriteLine(messages);
                error_txt.Close();
            }
            catch (IOException out_e)
            {
                e = out_e;
            }
            catch (Exception out_e)
            {
                e = out_e;
            }
        }

        public Error(string m)
        {
            messages = m;
            Error.handler(messages);
        }

        public string info()
        {
            string str = messages;
            str += " | ";
            str += e?.ToString();
            return str;
        }
    }
}
