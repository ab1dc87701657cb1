/*
 * Command-line entry point that converts text using a mapping table. Main loads its settings
 * through AcquireFromText, lets the command-line arguments override them and builds one
 * SearchTable from the result. When table editing is on, Editing runs first and can end the
 * process. Input then comes from standard input through StandardInput when no text name is set, or
 * from the named file through Regulate. The value the chosen conversion returns becomes the exit
 * code.
 */
namespace Dayu
{
    using System;

    class Program
    {
        static void Main(string[] args)
        {
            // Must run before any code page 932 lookup, such as the one in OpenClose.openClose.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // Initial values handed to AcquireFromText. After acquiring, every one except
            // text_name_expected, substitutes_follow, selected_directory_has_priority and edited
            // is replaced by what it returns.
            bool carriage_return = true;
            bool text_name_expected = true;
            bool edit_table = true;
            bool substitutes_follow = false;
            bool identicalTime = false;
            bool no_removing = false;
            bool no_searching = false;
            bool produce_binary = false;
            bool edited = true;
            bool no_reading = false;
            bool selected_directory_has_priority = false;
            bool skipping = false;
            bool whichTable = false;

            Guide guide = new Guide();
            int read_line_count = 0;
            string binary_name = "MS932~Shift_JIS.bin";
            string priority_binary = "MS932~Shift_JIS.bin";
            string txt_name = "";
            string prefix = "";
            string out_name = "Dayu.txt";
            string substitutes_list = "";
            string normal = "⑳";
            string substitute = "廿";

            AcquireFromText getTableArgs =
             new AcquireFromText("twenty.txt", binary_name, priority_binary, txt_name,
             out_name, normal, substitute, substitutes_list, produce_binary, carriage_return,
             no_searching, edit_table, skipping, no_reading,
             identicalTime, whichTable, no_removing);

            // acquiring has to run before these getters. What they return is the base that the
            // switches below override.
            getTableArgs.acquiring();
            priority_binary = getTableArgs.priority();
            binary_name = getTableArgs.binaryName();
            carriage_return = getTableArgs.carriageReturn();
            txt_name = getTableArgs.textName();
            edit_table = getTableArgs.editTable();
            identicalTime = getTableArgs.identicalTime();
            out_name = getTableArgs.newName();
            no_reading = getTableArgs.noReading();
            no_removing = getTableArgs.noRemoving();
            no_searching = getTableArgs.noSearching();
            normal = getTableArgs.normalCharacter();
            produce_binary = getTableArgs.produceBinary();
            skipping = getTableArgs.skipping();
            substitute = getTableArgs.substituteCharacter();
            substitutes_list = getTableArgs.substitutesList();
            whichTable = getTableArgs.whichTable();

            // Arguments are applied left to right, so a later switch beats an earlier contrary
            // one: "-t -t-" leaves identicalTime false. "-L-" sets carriage_return to true just
            // like "-CRLF", while "-L" and "-LF" set it to false.
            foreach (string a in args)
            {
                switch (a)
                {
                // selected_directory_has_priority is only ever passed on to SearchTable.
                case "-q":
                    selected_directory_has_priority = true;
                    break;
                case "-CRLF":
                    carriage_return = true;
                    break;
                case "-t-":
                    identicalTime = false;
                    break;
                case "-L-":
                    carriage_return = true;
                    break;
                case "-y":
                    no_removing = true;
                    break;
                // no_searching makes SparseSJIS.setting give up after the fixed install path;
                // "-d-" clears it again.
                case "-d":
                    no_searching = true;
                    break;
                case "-w-":
                    whichTable = false;
                    break;
                case "-t":
                    identicalTime = true;
                    break;
                case "-L":
                    carriage_return = false;
                    break;
                case "-LF":
                    carriage_return = false;
                    break;
                case "-f":
                    substitutes_follow = true;
                    break;
                case "-e-":
                    edit_table = false;
                    break;
                // "-r-" sets no_reading to true; no switch here sets it back to false.
                case "-r-":
                    no_reading = true;
                    break;
                case "-i-":
                    skipping = false;
                    break;
                case "-d-":
                    no_searching = false;
                    break;
                case "-i":
                    skipping = true;
                    break;
                // produce_binary only affects conversion of a named text file; the standard input
                // path ignores it.
                case "-b":
                    produce_binary = true;
                    break;
                case "-VC":
                    // "-V" and "-VC" differ only in the flag passed to versionGuide. Both exit at
                    // once with its result, so any later arguments are never looked at.
                    read_line_count = guide.versionGuide(1.02, true);
                    Environment.Exit(read_line_count);
                    break;
                case "-V":
                    read_line_count = guide.versionGuide(1.02, false);
                    Environment.Exit(read_line_count);
                    break;
                case "-w":
                    whichTable = true;
                    break;
                default:
                    // Any other argument is classified by its first two characters. A
                    // one-character argument is compared whole, so "x" lands in the inner default
                    // as a positional argument.
                    prefix = a.Length >= 2 ? a.Substring(0, 2) : a;
                    switch (prefix)
                    {
                    case "-a":
                        // Only the single character right after the two-letter prefix is used.
                        // Anything after it is ignored, and a bare prefix leaves the character
                        // unchanged.
                        substitute = a.Length > 2 ? a.Substring(2, 1) : substitute;
                        substitutes_follow = false;
                        break;
                    // "-s" sets the substitute exactly as "-a" does, and "-k" and "-m" below set
                    // the normal character the same way. Each of them also cancels a pending "-f".
                    case "-s":
                        substitute = a.Length > 2 ? a.Substring(2, 1) : substitute;
                        substitutes_follow = false;
                        break;
                    case "-k":
                        normal = a.Length > 2 ? a.Substring(2, 1) : normal;
                        substitutes_follow = false;
                        break;
                    case "-m":
                        normal = a.Length > 2 ? a.Substring(2, 1) : normal;
                        substitutes_follow = false;
                        break;
                    default:
                        // Right after "-f", an argument becomes the substitutes list. Otherwise
                        // the first positional argument becomes the text name and each later one
                        // overwrites the output name: for "in.txt a.txt b.txt", txt_name is in.txt
                        // and out_name is b.txt. Because text_name_expected starts true, the first
                        // positional argument always replaces the text name returned by
                        // AcquireFromText.
                        if (substitutes_follow)
                        {
                            substitutes_list = a;
                            substitutes_follow = false;
                        }
                        else if (text_name_expected)
                        {
                            txt_name = a;
                            text_name_expected = false;
                        }
                        else
                        {
                            out_name = a;
                        }

                        break;
                    }

                    break;
                }
            }

            // This one SearchTable, carrying the table name and the three search flags, is handed
            // to Editing, StandardInput and Regulate.
            SearchTable search_table =
             new SearchTable(binary_name, no_searching, selected_directory_has_priority, whichTable);

            if (edit_table)
            {
                Editing edit = new Editing();
                // With no substitutes list, the normal/substitute pair is edited; otherwise the whole
                // list is handed to editManyRecords.
                if (substitutes_list.Length == 0)
                {
                    edited =
                     edit.editRecord(search_table, normal, substitute, binary_name,
                      no_removing);
                }
                else
                {
                    edited =
                     edit.editManyRecords(search_table, substitutes_list,
                      binary_name, no_removing);
                }

                // A failed edit exits with 1 before any conversion. A successful one goes on to
                // conversion unless no_reading is set, in which case the process ends with 0.
                if (edited)
                {
                    if (no_reading)
                    {
                        Environment.Exit(0);
                    }
                }
                else
                {
                    Environment.Exit(1);
                }
            }

            // An empty text name selects standard input through StandardInput. skipping chooses
            // standard_input_output_skipping over standard_input_output.
            if (txt_name.Length == 0)
            {
                StandardInput standard_input = new StandardInput(search_table);

                if (skipping)
                {
                    read_line_count =
                     standard_input.standard_input_output_skipping();
                }
                else
                {
                    read_line_count = standard_input.standard_input_output();
                }
            }
            else
            {
                Regulate text = new Regulate(search_table, txt_name);

                // With identicalTime, produceBinaryFile and renameBinaryFile run on the text name
                // before any conversion, and their return values are ignored.
                if (identicalTime)
                {
                    text.produceBinaryFile(txt_name, false);
                    text.renameBinaryFile(txt_name, no_removing);
                }

                // carriage_return chooses the methods without the _LF suffix, and skipping chooses
                // the skippingControlCharacters variants. produce_binary writes to binary.tmp
                // first and then passes out_name to renameBinaryFile. For example, "-LF -b -i"
                // calls skippingControlCharactersToProduceSJIS_LF("binary.tmp") and then
                // renameBinaryFile(out_name, no_removing).
                if (carriage_return)
                {
                    if (produce_binary)
                    {
                        if (skipping)
                        {
                            read_line_count =
                             text.skippingControlCharactersToProduceSJIS
                             ("binary.tmp");
                        }
                        else
                        {
                            read_line_count =
                             text.readingToProduceSJIS("binary.tmp");
                        }

                        if (text.renameBinaryFile(out_name, no_removing) != 0)
                        {
                            read_line_count = 1;
                        }
                    }
                    else if (skipping)
                    {
                        read_line_count =
                         text.skippingControlCharactersToProduceSJIS(out_name);
                    }
                    else
                    {
                        read_line_count =
                         text.readingToProduceSJIS(out_name);
                    }
                }
                else if (produce_binary)
                {
                    if (skipping)
                    {
                        read_line_count =
                         text.skippingControlCharactersToProduceSJIS_LF
                         ("binary.tmp");
                    }
                    else
                    {
                        read_line_count =
                         text.readingToProduceSJIS_LF("binary.tmp");
                    }

                    if (text.renameBinaryFile(out_name, no_removing) != 0)
                    {
                        read_line_count = 1;
                    }
                }
                else if (skipping)
                {
                    read_line_count =
                     text.skippingControlCharactersToProduceSJIS_LF(out_name);
                }
                else
                {
                    read_line_count = text.readingToProduceSJIS_LF(out_name);
                }
            }

            // The process exit code is the value returned by the conversion that ran, or 1 when
            // binary.tmp could not be copied to the output.
            Environment.Exit(read_line_count);
        }
    }
}
