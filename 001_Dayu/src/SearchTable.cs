/*
 * Holds the table file name and three search flags that Program builds once and that
 * SparseSJIS.setting reads. All are set in the constructor. Only which_table can change later,
 * through whichTable(bool), which setting uses to clear it after announcing the chosen file.
 */
namespace Dayu
{
    class SearchTable
    {
        bool no_searching;
        bool selected_directory_has_priority;
        bool which_table;
        string table_name;

        public bool noSearching()
        {
            return no_searching;
        }

        public bool priority()
        {
            return selected_directory_has_priority;
        }

        public bool whichTable()
        {
            return which_table;
        }

        public string tableName()
        {
            return table_name;
        }

        public SearchTable(string t, bool n, bool s, bool w)
        {
            table_name = t;
            no_searching = n;
            selected_directory_has_priority = s;
            which_table = w;
        }

        public void whichTable(bool value)
        {
            which_table = value;
        }
    }
}
