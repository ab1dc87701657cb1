/*
 * Entry point of a hex dump tool. Settings start as built-in defaults, are overwritten from
 * set_syvolor.txt through AcquireFromText, and then by each command-line argument in order, so a
 * later argument wins over an earlier one and over the file. -V and -VC print the guide and exit
 * at once. -b, -c, -m and -r take a trailing number, -s takes a separator, and any other argument
 * is the file name. The final values go to Hexadecimal, whose result becomes the exit code.
 */
using System;

namespace Syvolor
{
	class Program
	{
		static int hexadecimal_to_integer( string s )
		{
			string t="x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
			
			// Each entry is three characters, so "x2C" or "x2c" found at index 132 gives 132/3 = 44;
			// a miss gives a comma.
			int r=t.IndexOf(s, StringComparison.OrdinalIgnoreCase);
			if( r<0 )
			{
				return ',';
			}
			
			return r/3;
		}	
		
		/// <summary>
		/// Example: for "-s\x2C" with q 2, the backslash is followed by 'x', the three characters
		/// "x2C" fit, and the table gives 44, a comma. "-s" alone gives a comma because q is past
		/// the end.
		/// </summary>
		static char punctuation( string s, int q)
		{
			char c;
			int n=s.Length;		
						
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
			
			// A trailing backslash has no following character and is taken as itself.
			if( c == '\\' && q+1<n ) 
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
					// Needs three characters from the 'x' onward, as in "-s\x2C"; fewer give a comma.
					if( q+3>n )
					{
						return ',';
					}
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

		static void Main( string[] args )
		{
			// Makes code page 932, which AcquireFromText asks for, available through
			// Encoding.GetEncoding on .NET Core and later.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
			char fieldSeparator=' ';
			Guide guide=new Guide();
			int bufferSize=640;
			int exitCode=0;
			int fieldCount=20;
			int maximumRowNumber=int.MaxValue;
			int limit=3;
			int i=-1;
			Numbered numbered;			
			string fileName="Syvolor.exe";
			// カレントディレクトリにset_syvolor.txtを作成して、shift-jis
			// (M$932)に変換方法についてを書く
			AcquireFromText set=new AcquireFromText("set_syvolor.txt", fileName, bufferSize, limit, fieldCount, maximumRowNumber, fieldSeparator );
			// take in set_syvolor.txt that defines your set
			set.acquiring();

			// These hold file values, or the defaults passed in wherever the file left a line
			// blank or could not be read.
			fileName=set.name();
			bufferSize=set.size();
			limit=set.limit();
			fieldSeparator=set.separator();
			fieldCount=set.count();				
			maximumRowNumber=set.rowNumber();

			// command message
			foreach(string s in args)
			{							
				// one menu at a time
				switch(s)
				{
				case "-VC":
					exitCode=guide.versionGuide(1.03, true);
					System.Environment.Exit(exitCode);
					continue;						
				case "-V":
					exitCode=guide.versionGuide(1.03, false);					
					System.Environment.Exit(exitCode);
					continue;						
				}
				
				// the number is optional
				// without the number, omit have -m, -c
				
				i=s.IndexOf("-b");
				if( i==0 )
				{
					// "-b4096" gives parameter "-b" and number 4096, while "-b" alone gives -1, so
					// 640 is restored.
					numbered=new Numbered(s);
					bufferSize=numbered.number();
					if( "-b".CompareTo(numbered.parameter()) == 0 )
					{						
						if( bufferSize!= -1 )
						{
							continue;
						}
						else
						{
							bufferSize=640;
							continue;
						}
					}
					else
					{
						// An argument such as "-bx" has parameter "-bx", so bufferSize returns to
						// 640 and the argument falls through the later checks, ending as the file
						// name.
						bufferSize=640;
					}
				}

				i=s.IndexOf("-c");
				if( i==0 )
				{
					numbered=new Numbered(s);
					fieldCount=numbered.number();
					if( "-c".CompareTo(numbered.parameter()) == 0 )
					{
						if( fieldCount!= -1 )
						{
							continue;
						}
						else
						{
							fieldCount=20;
							continue;
						}
					}
					else
					{
						fieldCount=20;
					}
				}
				
				i=s.IndexOf("-m");				
				if( i==0 )
				{
					numbered=new Numbered(s);
					// limit is the number of line-feed bytes after which Hexadecimal stops.
					limit=numbered.number();
					if( "-m".CompareTo(numbered.parameter()) == 0 )
					{
						if( limit!= -1 )
						{
							continue;
						}
						else
						{
							limit=3;
							continue;
						}
					}
					else
					{
						limit=3;
					}
				}
				
				i=s.IndexOf("-r");
				if( i==0 )
				{
					numbered=new Numbered(s);
					maximumRowNumber=numbered.number();
					if( "-r".CompareTo(numbered.parameter()) == 0 )
					{
						if( maximumRowNumber!= -1 )
						{
							continue;
						}
						else
						{
							// int.MaxValue means rows are not capped.
							maximumRowNumber=int.MaxValue;
							continue;
						}
					}
					else
					{
						maximumRowNumber=int.MaxValue;
					}
				}
				
				i=s.IndexOf("-s");
				if( i==0 )
				{
					// Index 2 is the first character after "-s".
					fieldSeparator=punctuation(s,2);
				}
				else
				{
					// If several arguments match no option, the last one is the file that gets
					// dumped.
					fileName=s;
				}
			}

			// Reached, for example, when set_syvolor.txt has an empty first line and no name
			// argument is given.
			if( fileName.Length == 0 )
			{
				Console.WriteLine("fileName.Length == 0 error");
				System.Environment.Exit(1);			
			}
		
			{						
				Hexadecimal hexadecimal=new Hexadecimal(fileName, bufferSize, fieldCount, maximumRowNumber, limit, fieldSeparator);                
				exitCode=hexadecimal.run();
				System.Environment.Exit(exitCode);			
			}
		}
	}
}
