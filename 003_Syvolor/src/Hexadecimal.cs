/*
 * Dumps the start of a file as two-digit uppercase hex, with the separator after each byte and
 * fieldCount bytes to a row. It reads once, up to bufferSize bytes, and stops early after
 * upperLimit line-feed bytes or after maximumRowNumber rows. Errors are logged and make the return
 * value 1.
 */
using System;
using System.IO;

namespace Syvolor
{
	class Hexadecimal
	{
		const int FIELD_COUNT=20;
		const int ERROR_CODE=1;		
		const int FIELD_SIZE=3;		
		
		const string EMPTY="";

		byte[] buffer;
		char fieldSeparator;
		int bufferSize;
		int fieldCount;
		int lineCount;
		int maximumRowNumber;
		int upperLimit;	
		string fileName;
		
		public int run()
		{
			byte b;
			int returnValue=0;			
			int i=0;
			int rowNumber=1;
			
			try{
				Stream inStream=File.OpenRead(fileName);	
				
				// A single Read call, so no more than bufferSize bytes are ever dumped, for
				// example 640 by default.
				int readLength=inStream.Read(buffer,0,bufferSize);
				
				while( i<readLength )
				{				
					for(int j=0 ; j<fieldCount ; j++)
					{
						b=buffer[i++];
						Console.Write("{0:X2}",b);											
						Console.Write(fieldSeparator);
						if( b == 10 ) 
						{
							lineCount++;
							// With upperLimit 3, the third 0x0A byte is still printed; i then
							// jumps to readLength, which ends the row and the dump.
							if( lineCount >= upperLimit )
							{
								i=readLength;
							}
						}
						if ( i >= readLength )
						{
							break;					
						}
					}
					Console.WriteLine(EMPTY);
					// rowNumber starts at 1 and rises after each row, so a maximumRowNumber of 20
					// allows exactly 20 rows.
					rowNumber++;
					if ( rowNumber > maximumRowNumber )
					{
						break;					
						
					}

				}

				inStream.Close();
			}            
			catch( IOException e )
			{
				Console.Error.Write("OpenRead() error: ");
				Console.Error.WriteLine(fileName);
				Error.handler(e.ToString());											
				returnValue=ERROR_CODE;
			} 
			catch( Exception me )
			{
				Error.handler(me.ToString());											
				returnValue=ERROR_CODE;
			}
			return returnValue;
		}
		
		public Hexadecimal( string f, int b, int c, int m, int u, char s )
		{
			fileName=f;
			bufferSize=b;
			fieldCount=c;
			maximumRowNumber=m;
			upperLimit=u;
			fieldSeparator=s;
			
			buffer=new byte[bufferSize];
		}
	}
}
