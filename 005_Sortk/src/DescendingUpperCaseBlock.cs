/*
 * Sorts text blocks by an upper-cased summary in descending order, while ToString yields the
 * details. On a tie between blocks with different unique IDs, CompareTo passes this block's ID to
 * its CheckID, appends each ID to its summary, compares again and restores both summaries.
 */
using System;

namespace Sortk
{
	public class DescendingUpperCaseBlock : IComparable<DescendingUpperCaseBlock>
	{
		const string EMPTY = "";
		bool add_ID;
		CheckID c;
		string details, anonymous, summary, unique_ID;
		void anonymousSummary ()
		{
			summary = anonymous;
		}

		void uniqueSummary ()
		{
			summary = anonymous + unique_ID;
		}
		
		public DescendingUpperCaseBlock (string d, string s)
		{
			details = d;
			summary = s.ToUpper ();
			add_ID = false;
			anonymous = summary;
			unique_ID = EMPTY;
		}
		
		public DescendingUpperCaseBlock (CheckID check_ID, string d, string s, string u)
		{
			c = check_ID;
			details = d;
			summary = s.ToUpper ();
			unique_ID = u;
			add_ID = true;
			anonymous = summary;
		}
		
		public int CompareTo (DescendingUpperCaseBlock b)
		{
			// Negating String.Compare reverses the order, so "B" sorts ahead of "A".
			int result = - 1 * String.Compare (summary, b.summary);
			if (result == 0 && add_ID && unique_ID != b.unique_ID) {
				this.c.check (unique_ID);
				uniqueSummary ();
				b.uniqueSummary ();
				result = - 1 * String.Compare (summary, b.summary);
				anonymousSummary ();
				b.anonymousSummary ();
			}
			return result;            
		}
		
		public override string ToString ()
		{
			return details;
		}
	}
}
