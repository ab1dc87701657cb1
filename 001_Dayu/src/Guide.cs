namespace Dayu
  {
   using System;

   internal class Guide
     {
      const int ERROR_CODE = 1;
      const string EMPTY   = "";

      public int versionGuide(double versionNumber, bool comments)
        {
         Console.Error.Write("Dayu C# Version ");
         Console.Error.WriteLine(versionNumber);
         Console.Error.WriteLine(EMPTY);

         if(comments)
           {
            Console.Error.WriteLine("dayu MS932              # Read MS932 to produce Dayu.txt ");
            Console.Error.WriteLine("dayu MS932 SJIS         # Read MS932 to produce a new file. ");
            Console.Error.WriteLine("dayu < MS932            # Every line includes 0Dh. ");
            Console.Error.WriteLine("dayu -b MS932           # Produce binary.tmp ");
            Console.Error.WriteLine("dayu -b MS932 MS932     # Produce and rename binary.tmp ");
            Console.Error.WriteLine("dayu -b -y MS932        # Do not remove binary.tmp ");
            Console.Error.WriteLine("dayu -d MS932           # Do not search a table. ");
            Console.Error.WriteLine("dayu -e- MS932          # Do not edit MS932~Shift_JIS.bin ");
            Console.Error.WriteLine("dayu -f bars.txt MS932  # Edit MS932~Shift_JIS.bin according to bars.txt ");
            Console.Error.WriteLine("dayu -i MS932           # Skip control characters except 0Ah. ");
            Console.Error.WriteLine("dayu -kﾅ -aN            # ﾅ is subsituted with N. ");
            Console.Error.WriteLine("dayu -L MS932           # 0Dh is removed from every line. ");
            Console.Error.WriteLine("dayu -m① -s１ -r-      # Edit MS932~Shift_JIS.bin without reading MS932 ");
            Console.Error.WriteLine("dayu -m① -s１ MS932    # ① is subsituted with １. ");
            Console.Error.WriteLine("dayu -q MS932           # Acquire a table name from twenty.txt ");
            Console.Error.WriteLine("dayu -t MS932 SJIS      # MS932 has the same time as SJIS. ");
            Console.Error.WriteLine("dayu -w MS932           # -w shows which table dayu uses. ");
            Console.Error.WriteLine("dayu -V                 # version ");
            Console.Error.WriteLine("dayu -VC                # version with comments ");
           }
         else
           {
            Console.Error.WriteLine("dayu MS932              ");
            Console.Error.WriteLine("dayu MS932 SJIS         ");
            Console.Error.WriteLine("dayu < MS932            ");
            Console.Error.WriteLine("dayu -b MS932           ");
            Console.Error.WriteLine("dayu -b MS932 MS932     ");
            Console.Error.WriteLine("dayu -b -y MS932        ");
            Console.Error.WriteLine("dayu -d MS932           ");
            Console.Error.WriteLine("dayu -e- MS932          ");
            Console.Error.WriteLine("dayu -f bars.txt MS932  ");
            Console.Error.WriteLine("dayu -i MS932           ");
            Console.Error.WriteLine("dayu -kﾅ -aN            ");
            Console.Error.WriteLine("dayu -L MS932           ");
            Console.Error.WriteLine("dayu -m① -s１ -r-      ");
            Console.Error.WriteLine("dayu -m① -s１ MS932    ");
            Console.Error.WriteLine("dayu -q MS932           ");
            Console.Error.WriteLine("dayu -t MS932 SJIS      ");
            Console.Error.WriteLine("dayu -w MS932           ");
            Console.Error.WriteLine("dayu -V                 ");
            Console.Error.WriteLine("dayu -VC                ");
           }

         return ERROR_CODE;
        }      

      } // end Guide
   }  // end namespace Dayu
