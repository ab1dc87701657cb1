/*
 * Logs one message at a time to error.txt; the constructor also keeps it in a static field, which
 * info() returns with any stored write failure.
 */
using System;

namespace Caltetia
{

  public class Error {
    
    private const bool NO_APPENDING = false;

    private static string messages = "";
    private static Exception e;

    public static void handler(string messages) {
      try { 
        // append is false, so each call replaces the file and only the latest message survives.
        System.IO.StreamWriter sw = new System.IO.StreamWriter("error.txt" ,NO_APPENDING , System.Text.Encoding.Default);
        sw.WriteLine(messages);
        sw.Close();
      }
      catch ( Exception e ) {
        Error.e = e;
      }
    }

    public Error(string m) {
      messages = m;
      handler(messages);
    }

    public string info() {
      string a = messages;
      a += " | ";
      // e stays null until a log write has failed.
      if (e != null) {
        a += e.ToString();
      }

      return a;
    }
  }
}
