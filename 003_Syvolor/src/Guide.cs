/*
 * Prints the version number and a usage table to standard error, then returns 1, which Main passes
 * to Environment.Exit. Both branches list the same eight commands in the same order.
 */
using System;

namespace Syvolor
{
	class Guide
	{
		private const int ERROR_CODE = 1;
		private const string EMPTY = "";

		public int versionGuide(double versionNumber, bool comments)
		{
			Console.Error.Write("Syvolor C# Version ");
			Console.Error.WriteLine(versionNumber);
			Console.Error.WriteLine(EMPTY);			
			// With comments true, each example carries a short explanation of what it produces;
			// otherwise only the bare command lines are shown.
			if( comments )
			{	
				Console.Error.WriteLine("syvolor -b2048 text      # Read 2048 bytes. ");
				Console.Error.WriteLine("syvolor -c20 text        # Produce a table that has 20 fields or less. ");				
				Console.Error.WriteLine("syvolor -m3 text         # 3 lines can be represented in hexadecimal as 20 0D 0A..");
				Console.Error.WriteLine("syvolor -m3 -s\\x2C text  # CSV ");
				Console.Error.WriteLine("syvolor -m45 -r20 text   # Produce a table that has 20 rows or less. ");
				Console.Error.WriteLine("syvolor exe              # EXE can be represented in hexadecimal as 4D 5A... ");				
				Console.Error.WriteLine("syvolor -V               # version ");								
				Console.Error.WriteLine("syvolor -VC              # version with comments ");								
			}
			else
			{
				Console.Error.WriteLine("syvolor -b2048 text      ");
				Console.Error.WriteLine("syvolor -c20 text        ");				
				Console.Error.WriteLine("syvolor -m3 text         ");
				Console.Error.WriteLine("syvolor -m3 -s\\x2C text  ");
				Console.Error.WriteLine("syvolor -m45 -r20 text   ");
				Console.Error.WriteLine("syvolor exe              ");				
				Console.Error.WriteLine("syvolor -V               ");								
				Console.Error.WriteLine("syvolor -VC              ");								
			}
			// The same code is returned for -V and -VC, so the process ends with status 1 after
			// either.
			return ERROR_CODE;
		}
	}
}
