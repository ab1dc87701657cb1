/*
 * Holds one line's fields with a numeric key parsed from one of them, so that List.Sort orders
 * whole lines by that key. The constructor copies the fields, picks the key field and parses it.
 * CompareTo orders ascending when factor is 1 and descending otherwise, and join rebuilds the line
 * for output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Sortk {
	public class DoubleContainer: IComparable<DoubleContainer> {
		private const char QUOTE = '"';
		private const double NOT_CONVERTED = 0;
		private const string N_0TO9_DOT_MINUS_QUOTE = "0123456789.-\"";

		private char separator;
		private double factor;
		private double value;
		private int fieldCount;
		private int fieldCount_1;
		private int from;
		private string phrase;
		private string[] fields_list;

		/// <summary>
		/// Keeps the leading run of digits, dots, minus signs and quotes and drops the quotes:
		/// "\"-3.5\"m" becomes -3.5. Commas end the run, so "1,234.5" parses as 1. The dot is read as
		/// the decimal point in any culture; failures give 0.
		/// </summary>
		private double sequence_to_double() {
			char c;
			double number = NOT_CONVERTED;
			int index = -1;
			StringBuilder p = new StringBuilder();

			for (int k = 0; k < phrase.Length; k++) {
				c = phrase[k];
				index = N_0TO9_DOT_MINUS_QUOTE.IndexOf(c);

				if (index < 0) { break; }

				switch (c) {
					case QUOTE: continue;
				}

				p.Append(c);
			}

			// phrase is replaced by the filtered text, so ToString gives "-3.5" rather than the
			// raw field.
			phrase = p.ToString();

			// A field with no leading digits leaves an empty string, which fails to parse, is
			// reported through Error.handler and keeps 0.
			try {
				number = Convert.ToDouble(phrase, CultureInfo.InvariantCulture);
			}
			catch (FormatException e) {
				Error.handler(e.ToString());
			}

			return number;
		}

		private void item_of_fields_list(string s, int k) {
			fields_list[k] = s;
		}

		public bool Equals(DoubleContainer f) { 
			return this.value == f.value;
		}

		public int CompareTo(DoubleContainer f) {
			int result = factor == 1 ? this.value.CompareTo(f.value) :
										f.value.CompareTo(this.value);

			return result;
		}

		public DoubleContainer(List<string> a, int r, int f, char s) {
			factor = r;
			fieldCount = a.Count;
			fieldCount_1 = fieldCount - 1;

			fields_list = new string[fieldCount];

			int k = 0;
			a.ForEach(g => item_of_fields_list(g, k++));

			separator = s;
			from = f;

			// from is a zero-based field index; past the end it falls back to the last field, so
			// with 3 fields, from 5 reads a[2].
			if (from > fieldCount_1) { from = fieldCount_1; }

			phrase = a[from];
			value = sequence_to_double();
		}

		public override string ToString() {
			return phrase;
		}

		/// <summary>
		/// Appends the separator after every field, the last one included: a and b give "a,b,".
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
