using System;

namespace Caltetia {

  class Program {

    /// <summary>
    /// Options may appear in any order; the first argument that is not an option is the input file
    /// and any later one replaces the output name, which is draft.txt by default.
    /// </summary>
    static void Main(string[] args) {
      bool crlf = false;
      bool no_file_name = true;
      bool no_removing = false;
      bool binary_written = true;
      Guide guide = new Guide();
      int buffer_size = 524288;
      int return_code = 0;
      int fullLevel = 1;
      int k = -1;
      int unnecessary = 1;
      Numbered numbered;
      string fileName = "";
      string result = "draft.txt";
      RemoveFromLine removeFromLine;
      
      foreach (string s in args) {

        switch (s) {
        case "-r": 
          crlf = true;
          continue;

        case "-CRLF": 
          crlf = true;
          continue;

        case "-y": 
          no_removing = true;
          continue;

        case "--help": 
          return_code = guide.versionGuide(1.02, true);
          Environment.Exit(return_code);
          continue;
          
        case "-m": 
          // -m sets unnecessary to 2, so the separator and the CR before each line feed go, and it
          // switches on CRLF output.
          crlf = true;
          unnecessary = 2;
          continue;

        case "-VC": 
          return_code = guide.versionGuide(1.02, true);
          Environment.Exit(return_code);
          continue;
          
        case "-V": 
          return_code = guide.versionGuide(1.02, false);
          Environment.Exit(return_code);
          continue;
        }
        
        // Only a token that starts with "-x" counts; "-x" with no digits means 1. unnecessary is
        // 2n-1, so -x2 merges two CR LF ends into one.
        k = s.IndexOf( "-x" );
        if (k == 0) {
          numbered = new Numbered(s);
          fullLevel = numbered.number();
          // A token like "-xy" fails this check, resets fullLevel and falls through to the other
          // checks and then to the file name.
          if ( "-x".CompareTo( numbered.parameter() ) == 0 ) {
            if (fullLevel == -1) fullLevel = 1;
            crlf = true;
            unnecessary = fullLevel * 2 - 1;
            continue;
          }
          else {
            fullLevel = 1;
	  }
        }

        k = s.IndexOf( "-w" );
        if (k == 0) {
          numbered = new Numbered(s);
          fullLevel = numbered.number();
          if ( "-w".CompareTo( numbered.parameter() ) == 0 ) {
            if (fullLevel == -1) fullLevel = 1;
            continue;
          }
          else {
            fullLevel = 1;
	  }
        }

        k = s.IndexOf( "-u" );
        if (k == 0) {
          numbered = new Numbered(s);
          // unnecessary is set before the prefix is checked, so an unrelated token starting with
          // "-u" resets unnecessary to 1.
          unnecessary = numbered.number();
          if ( "-u".CompareTo( numbered.parameter() ) == 0 ) {
            if (unnecessary == -1) unnecessary = 1;
            continue;
          }
          else {
            unnecessary = 1;
          }
        }

        if ( no_file_name ) {
          fileName = s;
          no_file_name = false;
        }
        else {
          result = s;
        }
      }

      // Without an input file nothing is read and the exit code is 1.
      if (fileName.Length == 0) {
        Console.Error.WriteLine("fileName.Length == 0 error");
        Environment.Exit(1);
      }

      // fullLevel becomes the line-feed count per output line ending and unnecessary the number of
      // bytes dropped before each one.
      removeFromLine = new RemoveFromLine(fileName, buffer_size, fullLevel, unnecessary);
      if ( crlf ) {
        binary_written = removeFromLine.insertCRLF();
      }
      else {
        binary_written = removeFromLine.insertLF();
      }

      // The output file is written only when the temporary file was produced.
      if ( binary_written ) {
        return_code = removeFromLine.renameBinaryFile(result, no_removing);
      }
      else {
        return_code = 1;
      }

      Environment.Exit(return_code);
    }
  }
}
