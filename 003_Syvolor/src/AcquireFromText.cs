/*
 * Loads run settings from a Shift-JIS (code page 932) text file whose lines are read by position:
 * file name, buffer size, line limit, separator code, field count and row cap. The constructor
 * stores a default for every setting, and acquiring then overwrites the ones the file supplies.
 * The getters return whichever value is current, so file values appear only after acquiring has
 * run. Before a line is used, anything from a tab, bar or apostrophe onward is cut off, and a
 * number that fails to convert becomes -1.
 */
using System;
using System.Text;
using System.IO;

namespace Syvolor
{
	class AcquireFromText
	{
		const char SINGLE_QUOTE='\'';
		
		const int NOT_CONVERTED=-1;		
		
		const string EMPTY="";
				
		char fieldSeparator;


		int bufferSize;
		int fieldCount;
		int maximumRowNumber;
		int upperLimit;

		string fileName;
		string head;
		string parametersText;
		string sequence;
		
		
		
		private char punctuation( string s, int q)
		{
			char c;
						
			if( q<0)
			{
				return ',';
			}
			
		   if( q<s.Length )
		   {
				c=s[q];
			}
			else 
			{
				return ',';
			}
			int p;
			
			if( c == '\\' ) 
			{
				q++;
				c=s[q];
				switch( c ) 
				{
				case 'A':
				case 'Í':
					return '<';
				case 'l':
					return '|';
				case 's':
					return ' ';								
				case 't':
					return '\t';								
				case 'v':
					return '>';								
				case 'x':
					s=s.Substring(q,3);				
					p=65535 & hexadecimal_to_integer(s);
					return (char)p;
				default:
					return ',';								
				}
			}

			p=65535 & "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~);                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ".IndexOf(c);
			return (char)p;
		}
		
		/// <summary>
		/// Looks s up, ignoring case, in a table of three-character entries "x00" to "xFF", then
		/// divides the match position by three, so "x41" found at 195 gives 65.
		/// </summary>
		private int hexadecimal_to_integer( string s )
		{
			string t="x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
			
			int r=t.IndexOf(s, StringComparison.OrdinalIgnoreCase);
			if( r<0 )
			{
				return ',';
			}
			
			return r/3;
		}	
		
		/// <summary>
		/// Empty, non-numeric or out-of-range text is logged through Error.handler and gives -1.
		/// </summary>
		private int sequence_to_integer( string s )
		{
			int q=NOT_CONVERTED;			
			try
			{
				q=Convert.ToInt32(s);
			}
			catch( System.FormatException e)
			{
				Error.handler(e.ToString());									
			}			
			catch( Exception e )
			{
				Error.handler(e.ToString());								
			}
			return q;
		}
		
		/// <summary>
		/// r is rebuilt as the prefix up to i on each pass, so "2048\t' buffer" yields "2048" and a
		/// line starting with a bar yields an empty string.
		/// </summary>
		private string removeComments( string p )
		{			
			int n=p.Length;			
			string r=EMPTY;
			
			for(int i=0;i<n;i++)
			{
				switch(p[i])
				{
				case '\t':
					return r;
				case '\n':
					return r;
				case '|':
					return r;								
				case SINGLE_QUOTE:
					return r;								
				}
				r=p.Substring(0, i+1);
			}
			return r;
		}

		/// <summary>
		/// p is the settings file path; the other values remain the results for any setting the
		/// file leaves out or cannot supply.
		/// </summary>
		public AcquireFromText( string p, string f, int b, int u, int c, int m, char s )
		{
			parametersText=p;
			
			fileName=f;
			bufferSize=b;			
			upperLimit=u;
			fieldCount=c;
			maximumRowNumber=m;			
			fieldSeparator=s;	
		}

		public bool acquiring()
		{
			const int FIRST = 1; 
			const int SECOND = 2;
			const int THIRD = 3;			
			const int FOURTH = 4;
			const int FIFTH = 5;
			const int SIXTH = 6;
			
			bool completed=true;
		    Encoding encode=Encoding.GetEncoding(932);
		    int n=0;
		   
		    try
		    {
	       		using StreamReader streamReader=new StreamReader(parametersText, encode);
	    	   	string s;
				while(true)
				{
					s=streamReader.ReadLine();
					if(s==null)
					{
						break;
					}
					s=removeComments(s);
				    // n also counts skipped blank lines, so a blank second line leaves bufferSize
				    // at its default and the next line is still read as the upper limit.
				    n++;
					// An empty or comment-only line keeps its value; only the file name is taken
					// even when empty.
					if( s.Length==0 && n>FIRST )
					{
						continue;
					}
					switch(n)
					{
					case FIRST:						
						fileName=s;						
						break;
					case SECOND:
						bufferSize=sequence_to_integer(s);
						break;
					case THIRD:
						upperLimit=sequence_to_integer(s);												
						break;						
					case FOURTH:
						// A fourth line shorter than "x2C" or "2C" makes Substring throw, and the
						// catch below ends reading with the later settings unread.
						head=s.Substring(0,1);
						if( head.CompareTo("x") == 0 )
						{
							sequence=s.Substring(0,3);
						}
						else
						{
							// "2C" becomes "x2C", the format the table entries use.
							sequence="x";
							sequence+=s.Substring(0,2);
						}
						// A code not found in the table gives a comma.
						fieldSeparator=(char)(65535 & hexadecimal_to_integer(sequence));
						break;						
					case FIFTH:
						fieldCount=sequence_to_integer(s);
						break;
					case SIXTH:
						maximumRowNumber=sequence_to_integer(s);
						break;
					default:
						break;
					}
				}				
			    streamReader.Close();
		    }
		    catch( IOException e )
		    {
				Error.handler(e.ToString());
				completed=false;
	   		}		    
		    catch( Exception e )
		    {
				Error.handler(e.ToString());
				completed=false;
	    	}
			return completed;
		} 
		
		public char separator()
		{
			return this.fieldSeparator;
		}
		
		public int count()
		{
			return this.fieldCount;
		}

		public int limit()
		{
			return this.upperLimit;
		}

		public int rowNumber()
		{
			return this.maximumRowNumber;
		}

		public int size()
		{
			return this.bufferSize;
		}

		public string name()
		{
			return this.fileName;
		}

		public string text()
		{
			return this.parametersText;
		}
	}
}
