/*
 * Probes a file name for writing or for reading and records the name to use afterwards. In write
 * mode the file is deleted and created again empty; on failure the name passed to the constructor
 * becomes newName and false is returned. In read mode the file is opened with code page 932; a
 * failure is logged and rethrown as a new Exception, so read mode either returns true or throws.
 * Both readable and newName stay null until a call sets them.
 */
using System;
using System.IO;
using System.Text;

namespace Dayu
{
    class OpenClose
    {
        string readable_file;
        string new_name;
        string suggested_name;

        public OpenClose(string s)
        {
            suggested_name = s;
        }

        public bool openClose(string file_name, bool write)
        {
            Stream file;
            bool result = true;
            // On .NET Core and later, code page 932 is only available after the code pages
            // provider is registered, which Program.Main does first.
            Encoding encoding = Encoding.GetEncoding(932);

            if (write)
            {
                try
                {
                    // File.Delete does not throw when the file is absent, so OpenWrite then
                    // creates it. An existing file ends up empty after this pair.
                    File.Delete(file_name);
                    file = File.OpenWrite(file_name);
                    new_name = file_name;
                    file.Close();
                }
                catch (IOException e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    new_name = suggested_name;
                }
                catch (Exception e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    new_name = suggested_name;
                }
            }
            else
            {
                try
                {
                    StreamReader text = new StreamReader(file_name, encoding);
                    readable_file = file_name;
                    text.Close();
                }
                catch (IOException e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    throw new Exception("StreamReader() error:" + file_name);
                }
                catch (Exception e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    throw new Exception("StreamReader() error:" + file_name);
                }
            }

            return result;
        }

        public string readable()
        {
            return readable_file;
        }

        public string newName()
        {
            return new_name;
        }
    }
}
