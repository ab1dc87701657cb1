/*
 * Finds the first file that opens among the entries built from the Path environment variable. The
 * constructor reads Path once. pathName hands that value, the requested name, ';' and '\\' to
 * Dividing, which fills a fresh FieldsList and returns how many fields it filled. Each field is
 * then opened and closed in turn, and the first that succeeds is returned, or an empty string if
 * none does.
 */
using System;
using System.IO;

namespace Dayu
{
    class CommandPath
    {
        const int FIELD_COUNT = 3072;
        const string EMPTY = "";
        /// <summary>
        /// Last exception from a failed probe. A later success does not clear it, so info can still
        /// report an earlier failure.
        /// </summary>
        Exception e;
        string line;

        private bool openClose(string fileName)
        {
            bool result = true;

            try
            {
                Stream file = File.OpenRead(fileName);
                file.Close();
            }
            catch (IOException ee)
            {
                result = false;
                e = ee;
            }
            catch (Exception ee)
            {
                result = false;
                e = ee;
            }

            return result;
        }

        public CommandPath()
        {
            line = Environment.GetEnvironmentVariable("Path");
        }

        public string info()
        {
            // Empty when no probe has failed yet.
            return e?.ToString() ?? EMPTY;
        }

        public string pathName(string extra)
        {
            FieldsList fields_list = new FieldsList();
            Dividing divide = new Dividing(fields_list, ';');
            int read_field_count =
             divide.complementing_fields_list(line, extra, '\\');
            string name = EMPTY;

            for (int i = 0; i < read_field_count; ++i)
            {
                name = fields_list.fieldsList(i);

                if (openClose(name))
                {
                    return name;
                }
            }

            return EMPTY;
        }
    }
}
