/*
 * Splits one text line into fields at a separator, working on the line's Shift_JIS (code page 932)
 * bytes so that double-byte characters stay whole and separators inside quoted spans do not split.
 * A constructor fixes the line, the separator, the field limit and a 1-based mask of which fields
 * to keep. smashed_to_pieces then fills pieces_list, which pieces, beginning and unite read.
 * fieldsList copies the pieces into fields_list for field, so field needs a fieldsList call first.
 */
using System.Collections.Generic;
using System.Text;

namespace Sortk {
	class Dividing {
		// The quote character; SegmentedSummary sets the one chosen with -w.
		internal char QUOTE = '"';
		private const char SET = '1';
		private const int FIELD_COUNT = 3000;
		private const int ERROR_CODE = 1;

		private bool removeSeparators;
		/// <summary>
		/// selected has fieldCount + 1 slots and slot 0 is never set; slot n says whether field n,
		/// counting from 1, is kept.
		/// </summary>
		private bool[] selected;
		private byte[] buffer;
		private byte[] pieceBytes;
		private byte[] fieldBytes;
		private char separator;
		private int fieldCount;
		private string line;
		private string[] fields_list;

		/// <summary>
		/// Builds a mask of fieldCount '1' characters, so the constructors without bits keep every
		/// field.
		/// </summary>
		private string supplyingBits(int fieldCount) {
			StringBuilder sb = new StringBuilder();

			for (int k = 0; k < fieldCount; k++) {
				sb.Append(SET);
			}

			return sb.ToString();
		}

		private void item_of_fields_list(string s, int k) {
			fields_list[k] = s;
		}

		private void item_of_fields_list(string s, string bond, string extra, int k) {
			StringBuilder sb = new StringBuilder();

			sb.Append(s);
			sb.Append(bond);
			sb.Append(extra);

			fields_list[k] = sb.ToString();
		}

		private List<string> pieces_list = new List<string>();

		public Dividing(string l, char s) {
			fieldCount = FIELD_COUNT;
			line = l;
			removeSeparators = false;
			selected = new bool[fieldCount + 1];
			separator = s;

			char c;
			string b = supplyingBits(fieldCount);
			for (int j = 0; j < fieldCount; j++) {
				c = b[j];
				selected[j + 1] = c == SET ? true : false;
			}
		}

		public Dividing(string l, char s, bool r) {
			fieldCount = FIELD_COUNT;
			line = l;
			removeSeparators = r;
			selected = new bool[fieldCount + 1];
			separator = s;

			char c;
			string b = supplyingBits(fieldCount);
			for (int j = 0; j < fieldCount; j++) {
				c = b[j];
				selected[j + 1] = c == SET ? true : false;
			}
		}

		public Dividing(string l, int f, char s) {
			fieldCount = f;
			line = l;
			removeSeparators = false;
			selected = new bool[fieldCount + 1];
			separator = s;

			char c;
			string d = supplyingBits(fieldCount);
			for (int k = 0; k < fieldCount; k++) {
				c = d[k];
				selected[k + 1] = c == SET ? true : false;
			}
		}

		public Dividing(string l, int f, char s, bool r) {
			fieldCount = f;
			line = l;
			removeSeparators = r;
			selected = new bool[fieldCount + 1];
			separator = s;

			char c;
			string d = supplyingBits(fieldCount);
			for (int k = 0; k < fieldCount; k++) {
				c = d[k];
				selected[k + 1] = c == SET ? true : false;
			}
		}

		/// <summary>
		/// bits needs at least f characters, and its kth character governs field k + 1. With f = 3,
		/// "101" keeps fields 1 and 3 and drops field 2; any character other than '1' drops its
		/// field.
		/// </summary>
		public Dividing(string l, string bits, int f, char s) {
			fieldCount = f;
			line = l;
			removeSeparators = false;
			selected = new bool[fieldCount + 1];
			separator = s;

			char c;
			for (int k = 0; k < fieldCount; k++) {
				c = bits[k];
				selected[k + 1] = c==SET ? true : false;
			}
		}

		public Dividing(string l, string bits, int f, char s, bool r) {
			fieldCount = f;
			line = l;
			removeSeparators = r;
			selected = new bool[fieldCount + 1];
			separator = s;

			char c;
			for (int k = 0; k < fieldCount; k++) {
				c = bits[k];
				selected[k + 1] = c==SET ? true : false;
			}
		}

		/// <summary>
		/// Returns the number of pieces kept and overwrites fieldCount with it, which fieldsList
		/// uses to size fields_list. Quote characters stay in the piece text. A separator inside
		/// quotes is kept, or dropped without splitting when removeSeparators is set. Unselected
		/// fields still advance index, but their bytes are thrown away. Example: a,"b,c",d with all
		/// fields selected gives a, "b,c" and d.
		/// </summary>
		public int smashed_to_pieces() {
			bool quoting = false;
			Encoding sjis = Encoding.GetEncoding(932);
			int fieldLength = 0;
			int i = 0;
			int index = 1;
			int l = sjis.GetByteCount(line);

			buffer = sjis.GetBytes(line);
			fieldBytes = new byte[l];
			pieces_list.Clear();

			char ch;

			for (i = 0; i < l; i++) {
				// Bytes are read as chars 0 to 255, so a separator or quote matches only as a
				// single byte.
				ch = (char)buffer[i];
				// A double-byte character is copied whole, so its second byte is never taken for a
				// separator or a quote.
				if ((ch >= 0x81 && ch <= 0x9F) || (ch >= 0xE0 && ch <= 0xFC)) {
					if (selected[index]) { fieldBytes[fieldLength++] = buffer[i]; fieldBytes[fieldLength++] = buffer[i + 1]; }
					i++;
					continue;
				}
				// 引用指定の場合
				if (quoting) {
					if (ch == QUOTE) {
						quoting = false;
						if (selected[index]) { fieldBytes[fieldLength++] = buffer[i]; }
						continue;
					}
					if (ch == separator) {
						if (!removeSeparators && selected[index]) { fieldBytes[fieldLength++] = buffer[i]; }
						continue;
					}
					if (selected[index]) { fieldBytes[fieldLength++] = buffer[i]; }
					continue;
				}

				// 引用指定の開始
				if (ch == QUOTE) {
					quoting = true;
					if (selected[index]) { fieldBytes[fieldLength++] = buffer[i]; }
					continue;
				}

				// フィールド区切りの認識
				if (ch == separator) {
					// An empty selected field between two separators is added as "", so a,,b
					// yields three pieces.
					if (selected[index]) {
						pieceBytes = new byte[fieldLength];
						for (int k = 0; k < fieldLength; k++) { pieceBytes[k] = fieldBytes[k]; }
						pieces_list.Add(sjis.GetString(pieceBytes));
					}
					fieldLength = 0; index++;
					// Stops after the constructor's field count; anything beyond that is discarded.
					if (index>=selected.Length) { break; }
					continue;
				}

				if (selected[index]) { fieldBytes[fieldLength++] = buffer[i]; }
			}

			// Only a non-empty last field is added, so a,b, yields two pieces, not three. After
			// the break above, fieldLength is 0, so selected is not read past its end here.
			if (fieldLength > 0) {
				if (selected[index]) {
					pieceBytes = new byte[fieldLength];
					for (int k = 0; k < fieldLength; k++) { pieceBytes[k] = fieldBytes[k]; }
					pieces_list.Add(sjis.GetString(pieceBytes));
				}
			}

			fieldCount = pieces_list.Count;
			return fieldCount;
		}

		public int fieldsList() {
			int k = 0;

			smashed_to_pieces();
			Encoding.GetEncoding(932);

			fields_list = new string[fieldCount];
			k = 0;
			// Each call runs smashed_to_pieces again, which starts pieces_list anew.
			pieces_list.ForEach(s => item_of_fields_list(s, k++));

			return k;
		}

		/// <summary>
		/// Stores each piece as piece + bond + extra: with bond ';' and extra "x", piece a becomes
		/// "a;x". Returns the count stored.
		/// </summary>
		public int fieldsList(string extra, char bond) {
			int k = 0;
			byte[] buffer = new byte[1];

			// Keeps only the low byte of the char, read as one Shift_JIS byte.
			buffer[0] = (byte)(255 & bond);
			string BOND = Encoding.GetEncoding(932).GetString(buffer);

			smashed_to_pieces();

			fields_list = new string[fieldCount];
			k = 0;
			pieces_list.ForEach(s => item_of_fields_list(s, BOND, extra, k++));

			return k;
		}

		public List<string> pieces() {
			return pieces_list;
		}

		public string beginning() {
			return pieces_list[0];
		}

		public string field(int index) {
			return fields_list[index];
		}

		/// <summary>
		/// Re-splits the line and writes a separator after every piece, the trailing one included,
		/// so pieces a and b give "a,b,". The separator string is rebuilt from its low byte through
		/// Shift_JIS.
		/// </summary>
		public string unite() {
			byte[] b = new byte[1];
			b[0] = (byte)(255 & separator);
			string SEPARATOR = Encoding.GetEncoding(932).GetString(b);

			smashed_to_pieces();

			StringBuilder p = new StringBuilder();
			pieces_list.ForEach(s => p.Append(s + SEPARATOR));
			return p.ToString();
		}
	}
}
