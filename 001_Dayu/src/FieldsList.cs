/*
 * Fixed store of 3072 string slots addressed by index. Out-of-range reads and writes are logged
 * through Error.handler instead of thrown. Such a read returns an empty string, while a slot that
 * was never written returns null.
 */
using System;

namespace Dayu
{
    class FieldsList
    {
        const int FIELD_COUNT = 3072;
        const string EMPTY = "";
        private string[] fields_list;

        public FieldsList()
        {
            fields_list = new string[FIELD_COUNT];
        }

        public string fieldsList(int i)
        {
            string field = EMPTY;

            try
            {
                field = fields_list[i];
            }
            catch (IndexOutOfRangeException e)
            {
                Error.handler(e.ToString());
            }

            return field;
        }

        public void fieldsList(string s, int i)
        {
            try
            {
                fields_list[i] = s;
            }
            catch (IndexOutOfRangeException e)
            {
                Error.handler(e.ToString());
            }
        }
    }
}
