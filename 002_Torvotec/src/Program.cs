/*
 * Sorts the records of an XML source into a text file. Settings are taken first from an
 * AcquireFromText object built around the name manager.txt, and command-line arguments then
 * override them. The chosen source passes through a chain of Intermediate steps, each of which may
 * write a temporary file. An AscendingOrder or DescendingOrder object then sorts from binary.tmp
 * into the target name, and the temporary files are deleted unless -y was given. The exit code is
 * the sorter's result, or 1 when a preprocessing step throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using Torvotec;

namespace Torvotec {
    class Program {
        static void Main(string[] args) {
            // On .NET Core the code pages for 932 and euc-jp are not built in, so without this
            // registration the GetEncoding calls below would throw before any work starts.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            bool IDadding = false;
            bool lessThanGreaterThan = false;
            // Start-up defaults; each is overwritten from the AcquireFromText getters before
            // arguments are parsed, so these values matter only as constructor input.
            bool carriage = true;
            bool case_sensitively = true;
            bool descending = false;
            bool countingTicks = false;
            bool erasingTemporaryFiles = true;
            bool outputNameFollows = false; // -o flag
            bool loud = true;
            bool bytesAndNibbles = false; // -N flag
            bool substituteAmpersand = true; // -A flag
            bool reportIDs = false; // -! flag
            bool strictCheck = false; // -S flag
            char jointCharacter = '!';
            System.Text.Encoding ms932 = System.Text.Encoding.GetEncoding(932);
            System.Text.Encoding encoding = ms932;
            System.Text.Encoding euc = System.Text.Encoding.GetEncoding("euc-jp");
            System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
            Guide helping = new Guide();
            // Encoding selector read back from settings: 1 is EUC-JP, 2 is code page 932 and 3 is
            // UTF-8.
            int codes = 2;
            int exitCode = 0;
            // Selects the extra conversion step after the ampersand and angle-bracket steps: 2
            // runs hexadecimal, 1 runs nibble, and anything else falls back to the -N choice.
            int joint = 0;
            int lines = 0;
            int managementMode = 0;
            // Get elapsed ticks.
            Stopwatch sw = Stopwatch.StartNew();
            string sourceName = "sutai.xml";
            string targetName = "";
            // The current defaults are handed to the constructor, and acquiring() is called before
            // any getter, so every value below is read only after acquisition has run.
            AcquireFromText fromText = new AcquireFromText("manager.txt", targetName,
                  sourceName, codes, joint, lines, managementMode, jointCharacter, IDadding, lessThanGreaterThan, carriage,
                  case_sensitively, descending, bytesAndNibbles, loud, substituteAmpersand, reportIDs,
                  strictCheck);
            fromText.acquiring();
            IDadding = fromText.addID();
            lessThanGreaterThan = fromText.lessThanGreaterThan();
            carriage = fromText.carriageReturn();
            case_sensitively = fromText.caseSensitive();
            descending = fromText.descendingOrder();
            codes = fromText.encodingMethod();
            bytesAndNibbles = fromText.bytesNibbles();
            jointCharacter = fromText.jointValue();
            joint = fromText.jointType();
            lines = fromText.lineCount();
            loud = fromText.notSilent();
            managementMode = fromText.management();
            targetName = fromText.newName();
            substituteAmpersand = fromText.substituteForAmpersand();
            reportIDs = fromText.reportID();
            strictCheck = fromText.strictFunction();
            sourceName = fromText.XML();

            // A code outside 1 to 3 leaves encoding at its initial value, code page 932.
            switch (codes) {
                case 1:
                    encoding = euc;
                    break;
                case 2:
                    encoding = ms932;
                    break;
                case 3:
                    encoding = utf8;
                    break;
            }
            // Main
            foreach (string option in args) {
                // Arguments are applied in order after the settings, so a later option overrides
                // both an earlier one and the settings. For example, "-r -r-" ends in ascending
                // order.
                switch (option) {
                    case "-A":
                        substituteAmpersand = true;
                        break;
                    case "-A-":
                        substituteAmpersand = false;
                        break;
                    case "-B":
                        lessThanGreaterThan = true;
                        break;
                    case "-B-":
                        lessThanGreaterThan = false;
                        break;
                    case "-CRLF":
                        carriage = true;
                        break;
                    case "-e":
                        encoding = euc;
                        break;
                    case "--help":
                        // --help and -VC make the same call, and the process ends here, so options
                        // after either one are never read.
                        exitCode = helping.versionGuide(1.01, true, loud);
                        Environment.Exit(exitCode);
                        break;
                    case "-LF":
                        carriage = false;
                        break;
                    case "-L":
                        carriage = false;
                        break;
                    case "-L-":
                        carriage = true;
                        break;
                    // Only marks that the next unrecognised argument is the target. With "-o
                    // out.txt in.xml", out.txt becomes the target and in.xml the source. A
                    // recognised option placed between -o and its name does not clear the mark.
                    case "-o":
                        outputNameFollows = true;
                        break;
                    case "-f":
                        case_sensitively = false;
                        break;
                    case "-f-":
                        case_sensitively = true;
                        break;
                    case "-r":
                        descending = true;
                        break;
                    case "-r-":
                        descending = false;
                        break;
                    case "-!":
                        reportIDs = true;
                        break;
                    case "-s":
                        loud = false;
                        break;
                    // Resets the target to its empty starting value, discarding a name set by
                    // settings or an earlier -o.
                    case "-o-":
                        targetName = "";
                        break;
                    case "-S":
                        strictCheck = true;
                        break;
                    case "-S-":
                        strictCheck = false;
                        break;
                    case "-T":
                        countingTicks = true;
                        break;
                    case "-T-":
                        countingTicks = false;
                        break;
                    case "--tick":
                        countingTicks = true;
                        break;
                    case "-y":
                        erasingTemporaryFiles = false;
                        break;
                    case "-8":
                        encoding = utf8;
                        break;
                    case "-N":
                        bytesAndNibbles = true;
                        break;
                    case "-VC":
                        exitCode = helping.versionGuide(1.01, true, loud);
                        Environment.Exit(exitCode);
                        break;
                    case "-V":
                        exitCode = helping.versionGuide(1.01, false, loud);
                        Environment.Exit(exitCode);
                        break;
                    default:
                        // Every argument that is not a known option is a file name. Without a
                        // pending -o it replaces the source, so the last such argument wins.
                        if (outputNameFollows) {
                            targetName = option;
                            outputNameFollows = false;
                            break;
                        }
                        sourceName = option;
                        break;
                }
            }
            // The watch is stopped now when ticks are not wanted. The later Stop call then does
            // nothing, because stopping a stopped Stopwatch is allowed.
            if (!countingTicks) {
                sw.Stop();
            }
            {
                Intermediate mediary = new Intermediate(sourceName, 524288);
                {
                    {
                        {
                            // Only the preprocessing steps are guarded. An exception from the
                            // sorters below is not caught here and does not reach Error.handler.
                            try {
                                // Insert LF
                                if (strictCheck) {
                                    mediary.insert_LF_strictly();
                                }
                                else {
                                    mediary.insertLF();
                                }
                                // Without ampersand substitution, the state after LF insertion is
                                // written straight to intermediate.tmp.
                                if (substituteAmpersand) {
                                    mediary.ampersand();
                                }
                                else {
                                    mediary.produceBinaryFile("intermediate.tmp", true);
                                }
                                // lessThan runs before greaterThan. Only this step is matched by
                                // the later deletion of intermediate-2.tmp.
                                if (lessThanGreaterThan) {
                                    mediary.lessThan();
                                    mediary.greaterThan();
                                }
                                switch (joint) {
                                    case 2:
                                        mediary.hexadecimal();
                                        mediary.produceBinaryFile("intermediate-3.tmp", true);
                                        break;
                                    case 1:
                                        mediary.nibble();
                                        mediary.produceBinaryFile("intermediate-3.tmp", true);
                                        break;
                                    // With joint 0, or a negative value, and no -N, no conversion
                                    // step runs and nothing is written to intermediate-3.tmp.
                                    default:
                                        if (bytesAndNibbles) {
                                            mediary.hexadecimal();
                                            mediary.inserting_nibbles_to_produce_binary_file();
                                        }
                                        break;
                                }
                            } catch (Exception ex) {
                                Error.handler(ex.ToString());
                                exitCode = 1;
                                Environment.Exit(exitCode);
                            }
                            {
                                if (descending) {
                                    // Both sorters are given the same arguments and read
                                    // binary.tmp. The choice between them depends only on
                                    // descending.
                                    DescendingOrder sort_d = new DescendingOrder(encoding, targetName,
                                        "binary.tmp", lines, jointCharacter, IDadding, carriage, reportIDs);
                                    // A management mode of 0 sorts as text, honouring -f for case.
                                    // Mode 1 sorts as integers and mode 2 as decimals. Any other
                                    // mode sorts nothing and leaves exitCode unchanged.
                                    switch (managementMode) {
                                        case 0:
                                            if (case_sensitively) {
                                                exitCode = sort_d.arranging_to_produce_text();
                                                break;
                                            }
                                            exitCode = sort_d.case_insensitive_arranging_to_produce_text();
                                            break;
                                        case 1:
                                            exitCode = sort_d.arranging_integers_to_produce_text();
                                            break;
                                        case 2:
                                            exitCode = sort_d.arranging_doubles_to_produce_text();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else {
                                    AscendingOrder sortA = new AscendingOrder(encoding, targetName,
                                        "binary.tmp", lines, jointCharacter, IDadding, carriage, reportIDs);
                                    // This switch matches the descending branch but has no default
                                    // case. A management mode outside 0 to 2 still sorts nothing
                                    // and leaves exitCode at 0.
                                    switch (managementMode) {
                                        case 0:
                                            if (case_sensitively) {
                                                exitCode = sortA.arranging_to_produce_text();
                                            }
                                            else {
                                                exitCode = sortA.case_insensitive_arranging_to_produce_text();
                                            }
                                            break;
                                        case 1:
                                            exitCode = sortA.arranging_integers_to_produce_text();
                                            break;
                                        case 2:
                                            exitCode = sortA.arranging_doubles_to_produce_text();
                                            break;
                                    }
                                }
                            }
                            // Get 終了
                            sw.Stop();
                            // ElapsedTicks is raw Stopwatch ticks, not milliseconds. The tick rate
                            // is Stopwatch.Frequency per second.
                            if (countingTicks) {
                                Console.Write(sw.ElapsedTicks);
                                Console.WriteLine(" ticks");
                            }
                            // File.Delete does not throw when a file is absent. binary.tmp and
                            // intermediate.tmp are removed unconditionally, while the other two
                            // files are removed only under the conditions that led to their
                            // creation.
                            if (erasingTemporaryFiles) {
                                File.Delete("binary.tmp");
                                File.Delete("intermediate.tmp");
                                if (lessThanGreaterThan) {
                                    File.Delete("intermediate-2.tmp");
                                }
                                // Mirrors the joint switch above: joint 1 or 2 wrote
                                // intermediate-3.tmp, and so did the default branch with -N. A
                                // joint of 0 or a negative value without -N skips the deletion.
                                if (joint > 0) {
                                    File.Delete("intermediate-3.tmp");
                                }
                                else {
                                    if (bytesAndNibbles) {
                                        File.Delete("intermediate-3.tmp");
                                    }
                                }
                            }
                            // Reached only after a full run, so the code is whatever the chosen
                            // sorter returned, or 0 if no sort ran.
                            Environment.Exit(exitCode);
                        }
                    }
                }
            }
        }
    }
}
