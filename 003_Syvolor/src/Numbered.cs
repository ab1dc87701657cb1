/*
 * Splits a command-line argument such as "-b2048" into its text prefix "-b" and its trailing digit
 * run "2048", which parameter and number return. trimmed_sequence offers a second split that first
 * drops the prefix's last character, and reports the result through parameter and subnumber.
 * number gives -1, after logging, when the argument ends in no digits.
 */
using System;

namespace Syvolor
{
	class Numbered
	{
		const int FINAL=int.MaxValue;
		
		const int NOT_CONVERTED=-1;		
		const int NOT_FOUND=-1;
		const int TRIMMING=1;

		const string FINAL_TERM="2147483647";		
		const string N_0TO9="0123456789";		



		bool trimmed;		
	  	int a_length;		
		int final;
		int non_number_length;
		int span;
		int trimmed_sequence_length;			
		
		string f;
		string ft;
		string pt;
		string s;
		string st;


		/// <summary>
		/// Counts the digits at the start of full up to the first non-digit; "12ab" gives 2.
		/// </summary>
		private int leadingNumbers(string full)
		{
			int n;
			
			int f_length=full.Length;		
			int q;
								
			for( q=0 ; q<f_length ;  q++)
			{									
				string t=full.Substring( q, TRIMMING );				
				n=N_0TO9.IndexOf(t);				
				
				if( n<0)
				{
					break;
				}
			}
			
			return q;			
		}
		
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
		/// Walks backwards from the end; "-b2048" gives 4 and "-b" gives 0.
		/// </summary>
		private int trailingNumbers(string full)
		{
			int n;
			int p;
			
			int f_length=full.Length;		
			int q;
								
			for( q=0 ; q<f_length ;  q++)
			{									
				p=f_length-1-q;
				string t=full.Substring( p, TRIMMING );				
				n=N_0TO9.IndexOf(t);				
				
				if( n<0)
				{
					break;
				}
			}
			
			return q;			
		}


		
		/// <summary>
		/// Drops the last character of f and looks for digits ending there: "-r12x" has f "-r12x",
		/// so pt is "-r12", st becomes "12" and ft "-r". When no digits are found, only a
		/// caller-supplied final switches the values: the old digit text moves to st and final's
		/// text becomes s. f must be non-empty for the Substring call.
		/// </summary>
		public bool trimmed_sequence()
		{			
			trimmed_sequence_length=f.Length-1;			
			pt=f.Substring(0,trimmed_sequence_length);
			
			int sequence=trailingNumbers(pt);

			if( sequence==0 )
			{
				if( final!=FINAL)
				{
					st=s;
					ft=f;
					s=final.ToString();			
					trimmed=true;
				}
				else
				{
					trimmed=false;
				}
			}
			else
			{
				span=sequence;
				non_number_length=trimmed_sequence_length-span;
				st=pt.Substring(non_number_length);
				ft=pt.Substring(0,non_number_length);
				trimmed=true;
			}
			
			return trimmed;
		}
		



		/// <summary>
		/// With "-b2048", span is 4 and non_number_length is 2, giving s "2048" and f "-b". final
		/// stays int.MaxValue, which trimmed_sequence treats as no fallback.
		/// </summary>
		public Numbered( string s )
		{
			trimmed=false;
			final=FINAL;

			a_length=s.Length;			
			span=trailingNumbers(s);
			non_number_length=a_length-span;
			this.s=s.Substring(non_number_length);
			this.f=s.Substring(0,non_number_length);			
		}
		
		public Numbered( string s, int final )
		{
			trimmed=false;
			this.final=final;

			a_length=s.Length;			
			span=trailingNumbers(s);
			non_number_length=a_length-span;
			this.s=s.Substring(non_number_length);			
			this.f=s.Substring(0,non_number_length);
		}

		public string parameter()
		{
			if( trimmed )
			{
				return ft;
			}
			else
			{
				return f;
			}
		}

		public int number()
		{			
			return sequence_to_integer(this.s);
		}
		
		public int subnumber()
		{
			int n=NOT_FOUND;
			if( trimmed )
			{
				n=sequence_to_integer(this.st);
			}
			return n;
		}
	}
}
