/*
 * Holds one line's fields with an int key parsed from one of them, so that List.Sort can order
 * whole lines by it. It mirrors DoubleContainer but parses integers and skips commas.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sortk {
	public class IntegerContainer: IComparable<IntegerContainer> {
		private const char COMMA = ',';
		private const char QUOTE = '"';
		private const int NOT_CONVERTED = 0;
		private const string N_0TO9_COMMA_MINUS_QUOTE = "0123456789,-\"";

		private char separator;
		private int factor;
		private int fieldCount;
		private int fieldCount_1;
		private int from;
		private int number;
		private string phrase;
		private string[] fields_list;

		/// <summary>
		/// Takes the leading run of digits, commas, minus signs and quotes, dropping the commas and
		/// quotes: "1,234"kg gives 1234. An empty or malformed run such as "-" or "1-2", or one
		/// outside the int range, is reported through Error.handler and gives 0. phrase keeps the
		/// filtered text for ToString.
		/// </summary>
		private int sequence_to_integer() {
			char c;
			int number = NOT_CONVERTED;
			int index = -1;
			StringBuilder p = new StringBuilder();

			for (int k = 0; k < phrase.Length; k++) {
				c = phrase[k];
				index = N_0TO9_COMMA_MINUS_QUOTE.IndexOf(c);

				if (index < 0) { break; }

				switch (c) {
					case QUOTE: continue;
					case COMMA: continue;
				}

				p.Append(c);
			}

			phrase = p.ToString();

			try {
				number = Convert.ToInt32(phrase);
			}
			catch (FormatException e) {
				Error.handler(e.ToString());
			}
			catch (OverflowException e) {
				Error.handler(e.ToString());
			}

			return number;
		}

		private void item_of_fields_list(string s, int k) {
			fields_list[k] = s;
		}

		public bool Equals(IntegerContainer f) { 
			return this.number == f.number;
		}

		/// <summary>
		/// A factor of 1 sorts ascending; any other value swaps the operands and sorts descending.
		/// </summary>
		public int CompareTo(IntegerContainer f) {
			int result = factor == 1 ? this.number.CompareTo(f.number) :
										f.number.CompareTo(this.number);

			return result;
		}

		public IntegerContainer(List<string> a, int r, int f, char s) {
			factor = r;
			fieldCount = a.Count;
			fieldCount_1 = fieldCount - 1;

			fields_list = new string[fieldCount];

			int k = 0;
			a.ForEach(g => item_of_fields_list(g, k++));

			separator = s;
			from = f;

			if (from > fieldCount_1) { from = fieldCount_1; }

			phrase = a[from];
			number = sequence_to_integer();
		}

		public override string ToString() {
			return phrase;
		}

		/// <summary>
		/// Writes a separator after every field, the last one included, as DoubleContainer does.
		/// </summary>
		public string join() {
			StringBuilder sb = new StringBuilder();
			foreach (string s in fields_list) {
				sb.Append(s);
				sb.Append(separator);
			}

			return sb.ToString();
		}
	}
}
