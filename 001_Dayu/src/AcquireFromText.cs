namespace Dayu
  {
   using System;
   using System.IO;

   internal class AcquireFromText
     {
      /// <summary>
      /// One of the four characters at which removeComments ends a line.
      /// </summary>
      const char SINGLE_QUOTE = '\'';

      const int FINAL_LINE = 16;
      const int NOT_CONVERTED = -1;
      const string CRLF = "-CRLF";
      const string DO_NOT_REMOVE_0DH = "-L-";
      const string DO_NOT_REMOVE_TEMPORARY_BINARY_FILE = "-y";
      const string DO_NOT_SEARCH_TABLE = "-d";
      const string EMPTY = "";
      const string IDENTICAL_TIME = "-t";
      const string LF = "-LF";
      const string LINE_FEED = "-L";
      const string NO_EDITING = "-e-";
      const string NO_READING = "-r-";
      const string SKIPPING = "-i";
      const string TEMPORARY_BINARY_FILE = "-b";
      const string WHICH_TABLE = "-w";
      const string ZERO = "0";

      bool carriage_return;
      bool edit_table;
      bool identical_time;
      bool no_reading;
      bool no_removing;
      bool no_searching;
      bool produce_binary_file;
      bool skip_control_characters;
      bool which_table;

      string binary_name;
      string binary_name_has_priority;
      string document_name;
      string new_name;
      string normal;
      /// <summary>
      /// Path of the parameter file; acquiring reads it and nothing overwrites it.
      /// </summary>
      string parametersText;
      string substitute;
      string text_of_substitutes_list;

      public AcquireFromText(string parameters_text, string binary, string priority_binary, string text, string new_text,
                             string normal_character, string substitute_character, string substitutes_list,
                             bool produce_binary, bool carriage, bool no_search, bool edit, bool skip,
                             bool no_read, bool identical, bool which, bool no_remove)
        {
         parametersText = parameters_text;
         binary_name = binary;
         binary_name_has_priority = priority_binary;
         document_name = text;
         new_name = new_text;
         normal = normal_character;
         substitute = substitute_character;
         text_of_substitutes_list = substitutes_list;
         produce_binary_file = produce_binary;
         carriage_return = carriage;
         no_searching = no_search;
         edit_table = edit;
         skip_control_characters = skip;
         no_reading = no_read;
         identical_time = identical;
         which_table = which;
         no_removing = no_remove;
        }

      /// <summary>
      /// Turns the character at position q of p into a char. A backslash followed by A or Í gives
      /// '&lt;', l gives '|', s gives a space, t gives a tab, v gives '&gt;', and x gives the value
      /// of the three characters starting at the x. Any other escaped letter gives a comma, and a
      /// plain character gives its position in symbol.
      /// </summary>
      private char punctuation(string p, int q)
        {
         int RC;
         int pLength = p.Length;

         string hexadecimal;
         string symbol = "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~);                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";

         char comma = ',';
         char leftButtress = '<';
         char punctuation;
         char rightButtress = '>';

         // A negative or past-the-end index falls back to a comma rather than throwing.
         if(q < 0)
           {
            return comma;
           }
         else if(q < pLength)
           {
            punctuation = p[q];
           }
         else
           {
            return comma;
           }         

         if(punctuation == '\\')
           {
            // q now points at the escape letter, and for x the Substring starts at the x itself,
            // so "\x41" passes "x41" to hexadecimal_to_integer, which yields 65, the code of 'A'.
            q++;
            punctuation = p[q];

            switch(punctuation)
              {
               case 'A' :
                  return leftButtress;
               case 'Í' :
                  return leftButtress;
               case 'l' :
                  return '|';
               case 's' :
                  return ' ';
               case 't' :
                  return '\t';
               case 'v' :
                  return rightButtress;
               case 'x' :
                  hexadecimal = p.Substring(q, 3);
                  RC = hexadecimal_to_integer(hexadecimal);
                  RC &= 0xFFFF;
                  return (char)RC;
               default :
                  return comma;
              }
           }
         else
           {
            // The result is the index of the character's first occurrence in symbol, not its code
            // point. Every leading space therefore maps to 0, and a character absent from symbol
            // gives -1, which the mask turns into 0xFFFF.
            RC = symbol.IndexOf(punctuation);
            RC &= 0xFFFF;
            return (char)RC;
           }
        }

      /// <summary>
      /// Looks s up in a table of three-character entries "x00" to "xFF" and divides the match
      /// position by 3: "x1A" is found at 78, giving 26. Because 'x' appears only at the start of
      /// each entry, a query beginning with x can match only on an entry boundary. Only upper-case
      /// hex digits match, and an unmatched s gives IndexOf -1, which -1 / 3 truncates to 0.
      /// </summary>
      private int hexadecimal_to_integer(string s)
        {
         string charact =
      "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0F" +
      "x10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1F" +
      "x20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2F" +
      "x30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3F" +
      "x40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4F" +
      "x50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5F" +
      "x60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6F" +
      "x70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7F" +
      "x80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8F" +
      "x90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9F" +
      "xA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAF" +
      "xB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBF" +
      "xC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCF" +
      "xD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDF" +
      "xE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEF" +
      "xF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";

         int numeric = charact.IndexOf(s);
         int RC = numeric / 3;

         return RC;
        }

      /// <summary>
      /// Parses s as a decimal int with Convert.ToInt32, which returns 0 for null. On a format
      /// error or any other failure, such as overflow, it passes the exception text to
      /// Error.handler and returns NOT_CONVERTED (-1).
      /// </summary>
      private int sequence_to_integer(string s)
        {
         int numeric = NOT_CONVERTED;

         try
           {
            numeric = Convert.ToInt32(s);
           }
         catch(FormatException ex)
           {
            Error.handler(ex.ToString());
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
           }

         return numeric;
        }

      /// <summary>
      /// Cuts the line at the first tab, newline, '|' or single quote.
      /// </summary>
      private string removeComments(string p)
        {
         // adjustedParagraph is re-cut from p after each kept character, so at any stop it holds
         // exactly the characters before the stopping one. For example, "name.bin'x" returns
         // "name.bin", and an empty p or one that starts with a stop character returns EMPTY.
         int pLengthMinusOne = p.Length - 1;
         string adjustedParagraph = EMPTY;
         char aCharacter;

         for(int k = 0; k <= pLengthMinusOne; ++k)
           {
            aCharacter = p[k];

            if(aCharacter == '\t')
              {
               return adjustedParagraph;
              }
            else if(aCharacter == '\n')
              {
               return adjustedParagraph;
              }
            else if(aCharacter == '|')
              {
               return adjustedParagraph;
              }
            else if(aCharacter == SINGLE_QUOTE)
              {
               return adjustedParagraph;
              }

            adjustedParagraph = p.Substring(0, k + 1);
           }

         return adjustedParagraph;
        }

      /// <summary>
      /// Assigns each trimmed line to a field chosen by its position. If opening or reading fails,
      /// it reports through Error.handler and returns false, and fields already assigned from
      /// earlier lines keep their new values.
      /// </summary>
      public bool acquiring()
        {
         bool result = true;

         System.Text.Encoding ms932 = System.Text.Encoding.GetEncoding(932);

         int count = 0;
         string line;
          
         try
           {
            StreamReader stream = new StreamReader(parametersText, ms932);

            while(true)
              {
               line = stream.ReadLine();

               if(line == null)
                 {
                  break;
                 }

               line = removeComments(line);

               // Lines after the sixteenth are still read but match no case, so they change
               // nothing.
               count++;

               switch(count)
                 {
                  case 1 :
                     binary_name = line;
                     break;
                  case 2 :
                     document_name = line;
                     break;
                  case 3 :
                     new_name = line;
                     break;
                  case 4 :
                     normal = line;
                     break;
                  case 5 :
                     substitute = line;
                     break;
                  case 6 :
                     text_of_substitutes_list = line;
                     break;
                  case 7 :
                     if(TEMPORARY_BINARY_FILE.CompareTo(line) == 0)
                       {
                        produce_binary_file = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        produce_binary_file = false;
                       }
                     else
                       {
                        produce_binary_file = true;
                       }
                     break;
                  case 8 :
                     if(CRLF.CompareTo(line) == 0)
                       {
                        carriage_return = true;
                       }
                     else if(DO_NOT_REMOVE_0DH.CompareTo(line) == 0)
                       {
                        carriage_return = true;
                       }
                     else if(LF.CompareTo(line) == 0)
                       {
                        carriage_return = false;
                       }
                     else if(LINE_FEED.CompareTo(line) == 0)
                       {
                        carriage_return = false;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        carriage_return = false;
                       }
                     else
                       {
                        carriage_return = true;
                       }
                     break;
                  case 9 :
                     if(DO_NOT_SEARCH_TABLE.CompareTo(line) == 0)
                       {
                        no_searching = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        no_searching = false;
                       }
                     else
                       {
                        no_searching = true;
                       }
                     break;
                  case 10 :
                     if(NO_EDITING.CompareTo(line) == 0)
                       {
                        edit_table = false;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        edit_table = true;
                       }
                     else
                       {
                        edit_table = false;
                       }
                     break;
                  case 11 :
                     if(SKIPPING.CompareTo(line) == 0)
                       {
                        skip_control_characters = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        skip_control_characters = false;
                       }
                     else
                       {
                        skip_control_characters = true;
                       }
                     break;
                  case 12 :
                     if(NO_READING.CompareTo(line) == 0)
                       {
                        no_reading = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        no_reading = false;
                       }
                     else
                       {
                        no_reading = true;
                       }
                     break;
                  case 13 :
                     if(IDENTICAL_TIME.CompareTo(line) == 0)
                       {
                        identical_time = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        identical_time = false;
                       }
                     else
                       {
                        identical_time = true;
                       }
                     break;
                  case 14 :
                     if(WHICH_TABLE.CompareTo(line) == 0)
                       {
                        which_table = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        which_table = false;
                       }
                     else
                       {
                        which_table = true;
                       }
                     break;
                  case 15 :
                     if(DO_NOT_REMOVE_TEMPORARY_BINARY_FILE.CompareTo(line) == 0)
                       {
                        no_removing = true;
                       }
                     else if(ZERO.CompareTo(line) == 0)
                       {
                        no_removing = false;
                       }
                     else
                       {
                        no_removing = true;
                       }
                     break;
                  case 16 :
                     binary_name_has_priority = line;
                     break;
                 }
              }
           
            stream.Close();
           }
         catch(IOException ex)
           {
            Error.handler(ex.ToString());
            result = false;
           }
         catch(Exception ex)
           {
            Error.handler(ex.ToString());
            result = false;
           }

         return result;
        }

      /// <summary>
      /// The getters return current field values, so they reflect the file only after acquiring has
      /// run.
      /// </summary>
      public string binaryName()
        {
         return binary_name;
        }

      public string priority()
        {
         return binary_name_has_priority;
        }

      public string textName()
        {
         return document_name;
        }

      public string newName()
        {
         return new_name;
        }

      public string normalCharacter()
        {
         return normal;
        }

      public string substituteCharacter()
        {
         return substitute;
        }

      public string substitutesList()
        {
         return text_of_substitutes_list;
        }


      public bool produceBinary()
        {
         return produce_binary_file;
        }

      public bool carriageReturn()
        {
         return carriage_return;
        }

      public bool noSearching()
        {
         return no_searching;
        }

      public bool editTable()
        {
         return edit_table;
        }

      public bool skipping()
        {
         return skip_control_characters;
        }

      public bool noReading()
        {
         return no_reading;
        }

      public bool identicalTime()
        {
         return identical_time;
        }

      public bool whichTable()
        {
         return which_table;
        }

      public bool noRemoving()
        {
         return no_removing;
        }

      } // end AcquireFromText
   }  // end namespace Dayu
