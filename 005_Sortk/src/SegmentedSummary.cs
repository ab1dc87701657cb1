using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Sortk {
	/// <summary>
	/// Splits a line with Dividing, keeps the fields that the pattern selects (every field when
	/// no pattern is given) and builds from them the records that the sorters read back from
	/// sutai.xml: summary_details, an optional unique_id, the keys, then torvotec holding the
	/// whole line.
	/// </summary>
	class SegmentedSummary {
		private const char SET = '1';
		private const char UNSET = '0';
		/// <summary>
		/// The most keys a Block holds.
		/// </summary>
		private const int KEY_COUNT = 20;
		private const string N_0TO9_COMMA_MINUS_QUOTE = "0123456789,-\"";
		private const string N_0TO9_DOT_MINUS_QUOTE = "0123456789.-\"";
		private const string ZERO = "0";

		private bool removeSeparators;
		private char joint = '!';
		private char quote = '"';
		private char separator;
		private int fieldCount_found;
		private int fieldLimit;
		private string pattern;
		/// <summary>
		/// The selected fields, from index 0, in line order.
		/// </summary>
		protected FieldsList fields;
		protected int selected;

		public SegmentedSummary(FieldsList fl, string p, int c, char s, bool r) {
			fields = fl;
			pattern = p;
			fieldLimit = c;
			separator = s;
			removeSeparators = r;
		}

		public SegmentedSummary(char s) : this(null, null, 0, s, false) { }

		public SegmentedSummary(char s, byte c, bool r) : this(new FieldsList(), null, c, s, r) { }

		public SegmentedSummary(string p, char s, byte c, bool r) : this(new FieldsList(), p, c, s, r) { }

		public SegmentedSummary(string p, int c, char s, bool r) : this(new FieldsList(), p, c, s, r) { }

		public SegmentedSummary(FieldsList fl, char s, byte c, bool r) : this(fl, null, c, s, r) { }

		public SegmentedSummary(FieldsList fl, string p, char s, byte c, bool r) : this(fl, p, c, s, r) { }

		/// <summary>
		/// A pattern of count '1' characters: every field is selected.
		/// </summary>
		public string supplying_bits(int count) {
			return new string(SET, count);
		}

		/// <summary>
		/// A pattern of count characters in which fields first to last (from 1) are set.
		/// </summary>
		public string range_of_set_bits(int count, int first, int last) {
			StringBuilder sb = new StringBuilder();
			for (int k = 1; k <= count; k++) {
				sb.Append(k >= first && k <= last ? SET : UNSET);
			}
			return sb.ToString();
		}

		public void setting(char j, char q) {
			joint = j;
			quote = q;
		}

		/// <summary>
		/// Splits the line on the separator, quoted spans kept together, and keeps the selected
		/// fields.
		/// </summary>
		public void segmented_summary(string line) {
			Dividing d = new Dividing(line, fieldLimit, separator, removeSeparators);
			d.QUOTE = quote;
			fieldCount_found = d.smashed_to_pieces();
			List<string> pieces = d.pieces();
			selected = 0;
			for (int k = 0; k < pieces.Count; k++) {
				if (pattern == null || (k < pattern.Length && pattern[k] == SET)) {
					fields.fieldsList(pieces[k], selected++);
				}
			}
		}

		/// <summary>
		/// The number of fields on the line, selected or not.
		/// </summary>
		public int fieldCount() {
			return fieldCount_found;
		}

		/// <summary>
		/// The selected fields joined by joint; with skipping, each field loses the skip
		/// characters at its beginning.
		/// </summary>
		protected string united(bool skipping, char skip) {
			StringBuilder sb = new StringBuilder();
			for (int k = 0; k < selected; k++) {
				if (k > 0) { sb.Append(joint); }
				string s = fields.fieldsList(k);
				sb.Append(skipping ? s.TrimStart(skip) : s);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Removes the skip characters at the beginning of every selected field.
		/// </summary>
		public void compactCombo(char skip) {
			for (int k = 0; k < selected; k++) {
				fields.fieldsList(fields.fieldsList(k).TrimStart(skip), k);
			}
		}

		/// <summary>
		/// True when the set did not hold this combination yet; it holds it afterwards.
		/// </summary>
		public bool uniqueCombo(HashSet<string> set) {
			return set.Add(united(false, joint));
		}

		/// <summary>
		/// Like uniqueCombo, for the values that extracting left in the fields list.
		/// </summary>
		public bool uniqueFieldsList(HashSet<string> set) {
			return uniqueCombo(set);
		}

		/// <summary>
		/// Keeps the leading run of characters found in allowed, without quotes and commas, as
		/// the number of each selected field; a field with no number gives 0.
		/// </summary>
		private void extracting(string line, string allowed, bool integer) {
			segmented_summary(line);
			for (int k = 0; k < selected; k++) {
				string s = fields.fieldsList(k);
				StringBuilder sb = new StringBuilder();
				foreach (char c in s) {
					if (allowed.IndexOf(c) < 0) { break; }
					if (c != '"' && c != ',') { sb.Append(c); }
				}
				int n;
				double d;
				bool number = integer ? int.TryParse(sb.ToString(), out n) : double.TryParse(sb.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
				fields.fieldsList(number ? sb.ToString() : ZERO, k);
			}
		}

		public void extracting_integer_from_field(string line) {
			extracting(line, N_0TO9_COMMA_MINUS_QUOTE, true);
		}

		public void extracting_double_from_field(string line) {
			extracting(line, N_0TO9_DOT_MINUS_QUOTE, false);
		}

		/// <summary>
		/// Every element is written with an end tag, even when empty, because the sorters look
		/// for the end tags.
		/// </summary>
		private void element(XmlDocument x, XmlElement parent, string name, string text) {
			XmlElement e = x.CreateElement(name);
			e.InnerText = text;
			e.IsEmpty = false;
			parent.AppendChild(e);
		}

		private XmlElement summaryDetails(XmlDocument x, string id) {
			XmlElement r = x.CreateElement("summary_details");
			if (id != null) { element(x, r, "unique_id", id); }
			return r;
		}

		private XmlElement phrase(XmlDocument x, string line, string id, string summary) {
			XmlElement r = summaryDetails(x, id);
			element(x, r, "string_length", summary.Length.ToString());
			element(x, r, "string", summary);
			element(x, r, "torvotec", line);
			return r;
		}

		/// <summary>
		/// At most KEY_COUNT values; a line without any selected field gets the single value 0,
		/// so that the sorters still find its record.
		/// </summary>
		private XmlElement numbers(XmlDocument x, string line, string id, string name) {
			XmlElement r = summaryDetails(x, id);
			int n = Math.Min(selected, KEY_COUNT);
			element(x, r, name + "_count", Math.Max(n, 1).ToString());
			for (int k = 0; k < n; k++) {
				element(x, r, name, fields.fieldsList(k));
			}
			if (n == 0) { element(x, r, name, ZERO); }
			element(x, r, "torvotec", line);
			return r;
		}

		public XmlElement phraseElement(XmlDocument x, string line) {
			return phrase(x, line, null, united(false, joint));
		}

		public XmlElement phraseElement(XmlDocument x, string line, int id) {
			return phrase(x, line, id.ToString(), united(false, joint));
		}

		public XmlElement phraseElement(XmlDocument x, string line, char skip) {
			return phrase(x, line, null, united(true, skip));
		}

		public XmlElement phraseElement(XmlDocument x, string line, int id, char skip) {
			return phrase(x, line, id.ToString(), united(true, skip));
		}

		public XmlElement integerElement(XmlDocument x, string line) {
			return numbers(x, line, null, "integer");
		}

		public XmlElement integerElement(XmlDocument x, string line, int id) {
			return numbers(x, line, id.ToString(), "integer");
		}

		public XmlElement doubleElement(XmlDocument x, string line) {
			return numbers(x, line, null, "double");
		}

		public XmlElement doubleElement(XmlDocument x, string line, int id) {
			return numbers(x, line, id.ToString(), "double");
		}
	}
}
