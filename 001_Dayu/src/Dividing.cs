namespace Dayu
{
    /// <summary>
    /// Splits a line on one separator and stores each field, joined by bond to extra, in a
    /// FieldsList.
    /// </summary>
    class Dividing
    {
        private char separator;
        private FieldsList fields_list;

        public Dividing(FieldsList f, char s)
        {
            fields_list = f;
            separator = s;
        }

        /// <summary>
        /// "a;b" with extra "x.bin" and bond '\\' stores "a\\x.bin" and "b\\x.bin" and returns 2. A
        /// null line stores nothing and returns 0.
        /// </summary>
        public int complementing_fields_list(string line, string extra, char bond)
        {
            int count = 0;

            if (line == null)
            {
                return count;
            }

            foreach (string field in line.Split(separator))
            {
                fields_list.fieldsList(field + bond + extra, count);
                ++count;
            }

            return count;
        }
    }
}
