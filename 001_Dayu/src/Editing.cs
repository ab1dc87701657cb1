/*
 * Rewrites a table of 7882 four-byte records, read from an MS932~Shift_JIS.bin file, so that the
 * record for one character carries another character's code. editRecord handles one
 * normal/substitute pair, and editManyRecords handles a list of pairs read from a text file. Both
 * first set up a SparseSJIS from the SearchTable, then call locator methods from a delegate array
 * until one returns a non-empty path. The edited copy goes to binary.tmp in the current directory,
 * and renameBinaryFile copies it over the target name, deleting binary.tmp unless told to keep it.
 * The data array is an instance field that each editManyRecords call refills.
 */
namespace Dayu
  {
   using System;
   using System.IO;
   using System.Reflection;

   internal class Editing
     {
      /// <summary>
      /// Fixed absolute path probed by binary_file_in_installed_directory; it also seeds sjisBin,
      /// but the search loop always runs at least once and overwrites it.
      /// </summary>
      const string C_MS932_SJIS_BIN = @"C:\sortkCS\MS932~Shift_JIS.bin";
      const string EMPTY = "";
      /// <summary>
      /// twenty.txt and binary.tmp are both relative to the current directory.
      /// </summary>
      const string SETTING_TEXT = "twenty.txt";
      const string TEMPORARY_BINARY = "binary.tmp";
      const string RIGHT_ARROW = " ⇒ ";
      const string MS932_SJIS_BIN = "MS932~Shift_JIS.bin";
      const string YEN = "\\";

      const bool PLEASE_CHECK = true;

      const int BLOCK_SIZE = 1024;
      /// <summary>
      /// Maximum number of pairs editManyRecords reads; lines after the 906th are ignored.
      /// </summary>
      const int DATA_ARRAY_LIMIT = 906;
      const int DOUBLE_KANJI = 4;
      const int ERROR_CODE = 1;
      const int FILE_ERROR_CODE = -2;
      const int FINAL_LINE = 16;
      /// <summary>
      /// Records numbered 1 to 158 are keyed by their first byte alone, and records from 159 on by
      /// their first two bytes as a big-endian number.
      /// </summary>
      const int FIRST_KANJI = 159;
      /// <summary>
      /// kanjiCode treats bytes from 161 to 223 inclusive as complete one-byte characters, even
      /// though they lie inside its 129–252 lead-byte range.
      /// </summary>
      const int KANA_KUTEN = 161;
      const int KANA_HANDAKUTEN = 223;
      /// <summary>
      /// The table is read as exactly 7882 records of DOUBLE_KANJI (4) bytes, 31528 bytes in all.
      /// </summary>
      const int RECORD_COUNT = 7882;
      /// <summary>
      /// Five locators exist; SEARCH_COUNT_1 is the index of the last one, the twenty.txt locator,
      /// where a priority search starts.
      /// </summary>
      const int SEARCH_COUNT = 5;
      const int SEARCH_COUNT_1 = 4;
      const int SJIS_KANJI_SIZE = 2;
      const int YEN_SIZE = 1;

      /// <summary>
      /// Pairs from the latest editManyRecords list; only indices up to that call's theLastLine are
      /// valid.
      /// </summary>
      NormalSubstitute[] data = new NormalSubstitute[DATA_ARRAY_LIMIT];

      /// <summary>
      /// Signature shared by the five locators: each returns a path it could open, or EMPTY.
      /// </summary>
      private delegate string OpenCloseFunction();

      /// <summary>
      /// Joins the first two bytes big-endian: {0x88, 0x9F} gives 0x889F = 34975. Byte values are
      /// unsigned, so no sign extension occurs.
      /// </summary>
      private int inverted(byte[] c)
        {
         int a = c[0];
         a <<= 8;
         a += c[1];
         return a;
        }

      /// <summary>
      /// Returns the code of the first character of line, encoded in code page 932. A first byte
      /// outside 129–252, or inside 161–223, is returned alone; otherwise it is a lead byte and is
      /// joined with the next byte through inverted. An empty line yields 0, as does a line whose
      /// bytes end on a lead byte; "A" yields 65.
      /// </summary>
      private int kanjiCode(string line)
        {
         bool hittingKanji = false;

         System.Text.Encoding ms932 = System.Text.Encoding.GetEncoding(932);
         byte[] data = ms932.GetBytes(line);
         byte[] doubleKanji = new byte[DOUBLE_KANJI];

         int leadByteIndex = 0;
         int currentByte = 0;
         int kanji = 0;
         int byteCount = ms932.GetByteCount(line);

         for(int k = 0; k < byteCount; ++k)
           {
            currentByte = data[k];

            // Reached on the byte right after the lead byte, so leadByteIndex is always k - 1
            // here.
            if(hittingKanji)
              {
               doubleKanji[0] = data[leadByteIndex];
               doubleKanji[1] = data[k];
               kanji = inverted(doubleKanji);

               break;
              }
            else
              {
               if((129 <= currentByte) && (currentByte <= 252))
                 {
                  if((KANA_KUTEN <= currentByte) && (currentByte <= KANA_HANDAKUTEN))
                    {
                     kanji = currentByte;

                     break;
                    }

                  leadByteIndex = k;

                  hittingKanji = true;
                 }
               else
                 {
                  kanji = currentByte;

                  break;
                 }
              }
           }

         return kanji;
        }

      /// <summary>
      /// Copies the mapping table into binary.tmp with the four-byte record for normal rewritten to
      /// take substitute's code, then copies binary.tmp onto binaryName. Returns false if
      /// sjis.setting fails, no table is found or the copy onto binaryName fails.
      /// </summary>
      public bool editRecord(SearchTable s, string normal, string substitute, string binaryName, bool no_removing)
        {
         // Bytes 0–1 of each record are the key and are copied through unchanged; bytes 2–3 are
         // the value that may be replaced.
         byte[] code = new byte[2 * SJIS_KANJI_SIZE];
         byte[] output_buffer = new byte[2 * SJIS_KANJI_SIZE];

         int recordKey = 0;
         int normalSJIS   = 0;
         int firstSearch = 0;
         int substituteSJIS = 0;

         OpenCloseFunction[] openClose = new OpenCloseFunction[SEARCH_COUNT];

         string sjisBin = C_MS932_SJIS_BIN; 

         SparseSJIS sjis = new SparseSJIS();

         // SparseSJIS must be set from s before working is used in the copy loop, so a failure
         // here returns before any file is touched.
         if(!sjis.setting(s))
           {
            Console.Error.Write("editRecord() error: ");
            Console.Error.WriteLine("sjis.setting(s)");
            return false;
           }

         openClose[0] = new OpenCloseFunction(binary_file_in_installed_directory);
         openClose[1] = new OpenCloseFunction(binary_file_in_current_directory);
         openClose[2] = new OpenCloseFunction(binary_file_in_path_directory);
         openClose[3] = new OpenCloseFunction(locateBinaryAssembly);
         openClose[4] = new OpenCloseFunction(binary_file_in_selected_directory);

         // With priority set, only the twenty.txt locator is tried.
         if(s.priority())
           {
            firstSearch = SEARCH_COUNT_1;
           }

         // Stops at the first locator that returns a non-empty path; when s.whichTable() is true,
         // the chosen path is printed and the flag is cleared on s. If the first locator fails and
         // s.noSearching() is set, the method returns false without trying the others. If the last
         // locator fails, it returns false.
         for(int k = firstSearch; k < SEARCH_COUNT; ++k)
           {
            sjisBin = openClose[k]();

            if(sjisBin.Length > 0)
              {
               if(!s.whichTable())
                 {
                  break;
                 }

               Console.WriteLine(sjisBin + " is primarily accessible to Dayu.");
               s.whichTable(false);
               break;
              }

            switch(k)
              {
               case 0 :
                  if(s.noSearching())
                    {
                     Console.Error.Write("openClose[");
                     Console.Error.Write(k);
                     Console.Error.Write("]() error: ");
                     Console.Error.WriteLine(MS932_SJIS_BIN);

                     return false;
                    }
                  break;
               case SEARCH_COUNT_1 :
                  Console.Error.Write("openClose[");
                  Console.Error.Write(k);
                  Console.Error.Write("]() error: ");
                  Console.Error.WriteLine(MS932_SJIS_BIN);

                  return false;
              }
           }

         // Both codes come from the first character of each string and print as four hex digits,
         // so "A" and "B" show as 0041 ⇒ 0042.
         normalSJIS = kanjiCode(normal); 
         Console.Write(String.Format("{0:X4}", normalSJIS));

         Console.Write(RIGHT_ARROW);

         substituteSJIS = kanjiCode(substitute);
         Console.WriteLine(String.Format("{0:X4}", substituteSJIS));

         try
           {
            // File.OpenWrite does not truncate an existing file, so the old binary.tmp is deleted
            // first; deleting a missing file does not throw.
            File.Delete(TEMPORARY_BINARY);
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
           }

         using Stream inFile  = File.OpenRead(sjisBin);
         using Stream outFile = File.OpenWrite(TEMPORARY_BINARY);

         // Each record keeps its first two bytes; when its key equals normalSJIS, the last two are
         // replaced by the bytes sjis.working gives for substituteSJIS. A normal of "A" gives 65,
         // which is compared with the first byte of records 1–158 and with the two-byte key of
         // later records.
         for(int y = 1; y <= RECORD_COUNT; ++y)
           {
            inFile.Read(code, 0, DOUBLE_KANJI);

            if(y < FIRST_KANJI)
              {
               recordKey = code[0];
              }
            else
              {
               recordKey = inverted(code);
              }

            output_buffer[0] = code[0];
            output_buffer[1] = code[1];

            if(recordKey == normalSJIS)
              {
               output_buffer[SJIS_KANJI_SIZE] = sjis.working(substituteSJIS, 0);
               output_buffer[3] = sjis.working(substituteSJIS, 1);
              }
            else
              {
               output_buffer[2] = code[2];
               output_buffer[3] = code[3];
              }

            outFile.Write(output_buffer, 0, DOUBLE_KANJI);
           }

         // Closed here because renameBinaryFile reopens binary.tmp next; the using declarations
         // would release the streams only when the method returns.
         inFile.Close();
         outFile.Close();

         // A FILE_ERROR_CODE from the copy makes editRecord return false, although binary.tmp has
         // already been written.
         if(renameBinaryFile(binaryName, no_removing) != 0)
           {
            return false;
           }

         return true;
        }

      /// <summary>
      /// Reads up to 906 pairs from text, taking the first character of each line as the normal
      /// character and the second as its substitute. It then writes the table copy in one pass,
      /// rewriting every matching record. Returns false if the list read fails, the table is not
      /// found or the copy fails; a list read failure does not stop the editing, which uses the
      /// pairs stored so far.
      /// </summary>
      public bool editManyRecords(SearchTable s, string text, string binaryName, bool no_removing)
        {
         bool status = true;
         bool substituting  = false;

         byte[] code = new byte[2 * SJIS_KANJI_SIZE];
         byte[] output_buffer = new byte[2 * SJIS_KANJI_SIZE];

         int recordKey = 0;
         int normalSJIS   = 0;
         int firstSearch = 0;
         int substituteSJIS = 22352;
         int theLastLine = -1;

         OpenCloseFunction[] openClose = new OpenCloseFunction[SEARCH_COUNT];

         string sjisBin = C_MS932_SJIS_BIN; 
         string japaneseLine = EMPTY; 
         string normalQuery = EMPTY; 
         string substituteQuery = EMPTY; 


         StreamReader list_source = null;

         try
           {
            list_source = new StreamReader(text, System.Text.Encoding.Default);

            // If the file is empty, theLastLine stays -1 and no pair is tried.
            for(int k = 0; k < DATA_ARRAY_LIMIT; ++k)
              {
               japaneseLine = list_source.ReadLine();

               if(japaneseLine == null)
                 {
                  break;
                 }

               // Substring takes single UTF-16 characters, so a line shorter than two characters
               // throws; the catch below ends the read, keeping the pairs stored so far.
               normalQuery     = japaneseLine.Substring(0, 1);
               substituteQuery = japaneseLine.Substring(1, 1);

               // PLEASE_CHECK makes the pair take part in matching; the copy loop compares only
               // pairs whose pleaseCheck() is true.
               data[k] = new NormalSubstitute(normalQuery, substituteQuery, PLEASE_CHECK);
               theLastLine = k;
              }

            list_source.Close();
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());

            Console.Error.Write("StreamReader() error: ");
            Console.Error.WriteLine(text);

            status = false;
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
            status = false;
           }
         finally
           {
            // Closing again in finally covers the exception paths; the try has already closed the
            // reader on success.
            if(list_source != null)
              {
               list_source.Close();
              }
           }

         SparseSJIS sjis = new SparseSJIS();

         if(!sjis.setting(s))
           {
            Console.Error.Write("editManyRecords() error: ");
            Console.Error.WriteLine("sjis.setting(s)");
            return false;
           }

         openClose[0] = new OpenCloseFunction(binary_file_in_installed_directory);
         openClose[1] = new OpenCloseFunction(binary_file_in_current_directory);
         openClose[2] = new OpenCloseFunction(binary_file_in_path_directory);
         openClose[3] = new OpenCloseFunction(locateBinaryAssembly);
         openClose[4] = new OpenCloseFunction(binary_file_in_selected_directory);

         if(s.priority())
           {
            firstSearch = SEARCH_COUNT_1;
           }

         for(int k = firstSearch; k < SEARCH_COUNT; ++k)
           {
            sjisBin = openClose[k]();

            if(sjisBin.Length > 0)
              {
               if(!s.whichTable())
                 {
                  break;
                 }

               Console.WriteLine(sjisBin + " is primarily accessible to Dayu.");
               s.whichTable(false);
               break;
              }

            switch(k)
              {
               case 0 :
                  if(s.noSearching())
                    {
                     Console.Error.Write("openClose[");
                     Console.Error.Write(k);
                     Console.Error.Write("]() error: ");
                     Console.Error.WriteLine(MS932_SJIS_BIN);

                     return false;
                    }
                  break;
               case SEARCH_COUNT_1 :
                  Console.Error.Write("openClose[");
                  Console.Error.Write(k);
                  Console.Error.Write("]() error: ");
                  Console.Error.WriteLine(MS932_SJIS_BIN);

                  return false;
              }
           }

         // A failure in the delete, the copy or the rename is reported and sets status to false.
         try
           {
            File.Delete(TEMPORARY_BINARY);

            using Stream inFile  = File.OpenRead(sjisBin);
            using Stream outFile = File.OpenWrite(TEMPORARY_BINARY);

            for(int y = 1; y <= RECORD_COUNT; ++y)
              {
               inFile.Read(code, 0, DOUBLE_KANJI);

               if(y < FIRST_KANJI)
                 {
                  recordKey = code[0];
                 }
               else
                 {
                  recordKey = inverted(code);
                 }

               output_buffer[0] = code[0];
               output_buffer[1] = code[1];

               // Pairs are tried in list order, and the first checked pair whose normal code
               // equals recordKey wins, after sure() is called on it. substituting reflects only
               // the last pair examined, so a record that no pair matches keeps its original bytes
               // 2–3. kanjiCode is recomputed for every pair on each of the 7882 records.
               for(int k = 0; k <= theLastLine; ++k)
                 {
                  if(data[k].pleaseCheck())
                    {
                     normalSJIS = kanjiCode(data[k].normalCharacter());

                     if(recordKey == normalSJIS)
                       {
                        substituteSJIS = kanjiCode(data[k].substituteCharacter());
                        substituting   = true;

                        data[k].sure();

                        break;
                       }
                     else
                       {
                        substituting = false;
                       }
                    }
                  else
                    {
                     substituting = false;
                    }
                 }

               if(substituting)
                 {
                  output_buffer[SJIS_KANJI_SIZE] = sjis.working(substituteSJIS, 0);
                  output_buffer[3] = sjis.working(substituteSJIS, 1);
                 }
               else
                 {
                  output_buffer[2] = code[2];
                  output_buffer[3] = code[3];
                 }

               outFile.Write(output_buffer, 0, DOUBLE_KANJI);
              }

            inFile.Close();
            outFile.Close();

            if(renameBinaryFile(binaryName, no_removing) != 0)
              {
               status = false;
              }
           } // end try
         catch(IOException ex)
           {
            Error.handler(ex.ToString());

            Console.Error.WriteLine(text);

            status = false;
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
            status = false;
           }

         return status;
        }

      /// <summary>
      /// Copies binary.tmp onto name in 1024-byte blocks, deleting name first because
      /// File.OpenWrite would otherwise keep the tail of a longer old file. Returns 0 on success,
      /// or FILE_ERROR_CODE (-2) after reporting any exception. binary.tmp is deleted only when
      /// no_removing is false and the copy succeeded.
      /// </summary>
      public int renameBinaryFile(string name, bool no_removing)
        {
         int result = 0;
         int bufferSize;

         byte[] dataBuffer = new byte[BLOCK_SIZE];

         try
           {
            File.Delete(name);

            using Stream inFile  = File.OpenRead(TEMPORARY_BINARY);
            using Stream outFile = File.OpenWrite(name);

            while((bufferSize = inFile.Read(dataBuffer, 0, BLOCK_SIZE)) > 0)
              {
               outFile.Write(dataBuffer, 0, bufferSize);
              }

            // Both streams are closed before the delete, so binary.tmp is no longer open when it
            // is removed.
            outFile.Close();
            inFile.Close();

            if(!no_removing)
              {
               File.Delete(TEMPORARY_BINARY);
              }
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
            result = FILE_ERROR_CODE;
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
            result = FILE_ERROR_CODE;
           }

         return result;
        }

      /// <summary>
      /// Returns MS932~Shift_JIS.bin, relative to the current directory, if it opens for reading;
      /// otherwise it reports the exception and returns EMPTY. The contents are not checked.
      /// </summary>
      private string binary_file_in_current_directory()
        {
         string sjis = EMPTY;

         try
           {
            Stream testExistence = File.OpenRead(MS932_SJIS_BIN);
            sjis = MS932_SJIS_BIN;
            testExistence.Close();
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
           }

         return sjis;
        }

      /// <summary>
      /// Same open-for-reading probe, applied to the fixed absolute path.
      /// </summary>
      private string binary_file_in_installed_directory()
        {
         string sjis = EMPTY;

         try
           {
            Stream testExistence = File.OpenRead(C_MS932_SJIS_BIN);
            sjis = C_MS932_SJIS_BIN;
            testExistence.Close();
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
           }

         return sjis;
        }

      /// <summary>
      /// Delegates the lookup of the file name to CommandPath.pathName; the search loop treats an
      /// empty result as not found.
      /// </summary>
      private string binary_file_in_path_directory()
        {
         CommandPath cp = new CommandPath();
         string sjis = cp.pathName(MS932_SJIS_BIN);

         return sjis;
        }

      private string binary_file_in_selected_directory()
        {
         string sjis = EMPTY;
         string table = EMPTY;

         StreamReader table_source;

         try
           {
            table = EMPTY;
            table_source = new StreamReader(SETTING_TEXT, System.Text.Encoding.Default);

            for(int y = 1; y <= FINAL_LINE; ++y)
              {
               table = table_source.ReadLine();

               if(table == null)
                 {
                  break;
                 }

               switch(y)
                 {
                  case 1 :
                     sjis = table;
                     break;
                  case FINAL_LINE :
                     sjis = table;
                     break;
                 }
              }

              table_source.Close();
            }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
           }

         if(sjis.Length == 0)
           {
            Error.handler("binary_file_in_selected_directory() error: table.Length == 0");
           }
         else
           {
            try
              {
               Stream testExistence = File.OpenRead(sjis);
               testExistence.Close();
              }
            catch(IOException ex)
              {
               Error.handler(ex.ToString());
               sjis = EMPTY;
              }
            catch(Exception ex)
              {
               Error.handler(ex.ToString());
               sjis = EMPTY;
              }
           }

         return sjis;
        }

      /// <summary>
      /// Builds a path to MS932~Shift_JIS.bin beside the executing assembly by keeping its location
      /// up to and including the last backslash, so D:\tools\dayu.dll gives
      /// D:\tools\MS932~Shift_JIS.bin. With no backslash, LastIndexOf returns -1, the cut length
      /// becomes 0 and the bare file name is used. EMPTY is returned if the built path does not
      /// open.
      /// </summary>
      private string locateBinaryAssembly()
        {
         Assembly executing = Assembly.GetExecutingAssembly();

         int showsAt;
         string path_and_yen_and_MS932_SJIS_BIN;
         string theLocation = executing.Location;

         showsAt = theLocation.LastIndexOf(YEN);

         showsAt += YEN_SIZE;

         path_and_yen_and_MS932_SJIS_BIN = theLocation.Substring(0, showsAt) + MS932_SJIS_BIN;

         try
           {
            Stream rehearsal = File.OpenRead(path_and_yen_and_MS932_SJIS_BIN);
            rehearsal.Close();
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
            path_and_yen_and_MS932_SJIS_BIN = EMPTY;
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
            path_and_yen_and_MS932_SJIS_BIN = EMPTY;
           }

         return path_and_yen_and_MS932_SJIS_BIN;
        }

      } // end Editing
   }  // end namespace Dayu
