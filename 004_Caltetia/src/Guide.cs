/*
 * Prints the version number and the list of command forms to standard error, with a short
 * explanation after each form when comments is true. It returns 1, which Program passes straight
 * to Environment.Exit for -V, -VC and --help.
 */
using System;

namespace Caltetia {

  class Guide {

    private const string EMPTY = "";

    /// <summary>
    /// Returned for every call, so version and help requests end with exit status 1.
    /// </summary>
    private const int ERROR_CODE = 1;

    public int versionGuide( double versionNumber, bool comments) {


      Console.Error.Write("Caltetia C# Version ");
      // Written with the current culture's default double formatting, so trailing zeros are
      // dropped and the decimal separator may differ.
      Console.Error.WriteLine( versionNumber );
      Console.Error.WriteLine( EMPTY );
      
      // Both branches list the same forms in the same order, so a new option needs a line in each.
      if (comments) {
        Console.Error.WriteLine("caltetia -m csv        # Remove a separator from every end of line. ");
        Console.Error.WriteLine("caltetia -u3 text      # Remove 3 unnecessary characters from every end of line. ");
        Console.Error.WriteLine("caltetia -u3 text new  # Read text to produce a new file. ");
        Console.Error.WriteLine("caltetia -u3 -r text   # Every line includes 0Dh. ");
        Console.Error.WriteLine("caltetia -u3 -y text   # Do not remove binary.tmp ");
        Console.Error.WriteLine("caltetia -u3 -w2 text  # Read a double-spaced text to produce a draft. ");
        Console.Error.WriteLine("caltetia -x2 text      # Read a double-spaced text to produce a draft. ");
        Console.Error.WriteLine("caltetia -V            # version ");
        Console.Error.WriteLine("caltetia -VC           # version with comments ");
        Console.Error.WriteLine("caltetia --help        # version with comments ");
      }
      else {
        Console.Error.WriteLine("caltetia -m csv        ");
        Console.Error.WriteLine("caltetia -u3 text      ");
        Console.Error.WriteLine("caltetia -u3 text new  ");
        Console.Error.WriteLine("caltetia -u3 -r text   ");
        Console.Error.WriteLine("caltetia -u3 -y text   ");
        Console.Error.WriteLine("caltetia -u3 -w2 text  ");
        Console.Error.WriteLine("caltetia -x2 text      ");
        Console.Error.WriteLine("caltetia -V            ");
        Console.Error.WriteLine("caltetia -VC           ");
        Console.Error.WriteLine("caltetia --help        ");
      }
      
      return ERROR_CODE;
    }
  }
}
