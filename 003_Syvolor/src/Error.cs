/*
 * Writes a message to error.txt in the working directory, replacing the file each time so only the
 * latest message remains. The last message and the last write failure are kept in static fields,
 * which info joins for reporting.
 */
using System;
using System.IO;
using System.Text;

namespace Syvolor
{
	public class Error
	{
		private const bool NO_APPENDING=false;
		
		static string messages="";
		static private Exception e;
		
		public static void handler( string messages )
		{
			try
			{
				StreamWriter streamWriter=new StreamWriter("error.txt", NO_APPENDING, Encoding.Default);
				streamWriter.WriteLine(messages);
				streamWriter.Close();
			}
			catch( Exception e )
			{
				Error.e=e;
			}
		}
		
		public Error( string m )
		{
			Error.messages=m;
			handler(Error.messages);
		}

		public string info()
		{
			string s=messages;
			s+=" | ";
			// e stays null until a log write has failed.
			if( e!=null )
			{
				s+=e.ToString();
			}
			return s;
	   }
	}
}
