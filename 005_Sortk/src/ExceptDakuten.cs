using System.Collections.Generic;
using System.Text;

namespace Sortk {
	/// <summary>
	/// A RemoveControl that also leaves out two one-byte characters of Shift_JIS: the voicing
	/// marks (DEh and DFh), or the two letters given instead (-c-, -p, --pic).
	/// </summary>
	class ExceptDakuten : RemoveControl {
		protected Encoding encoding = Encoding.GetEncoding(932);
		private byte dakuten;
		private byte han_dakuten;

		public ExceptDakuten(FieldsList fl, char s, byte c, bool r, char u, char v) : base(fl, s, c, r) {
			dakuten = (byte)u;
			han_dakuten = (byte)v;
		}

		public ExceptDakuten(FieldsList fl, string p, char s, byte c, bool r, char u, char v) : base(fl, p, s, c, r) {
			dakuten = (byte)u;
			han_dakuten = (byte)v;
		}

		public ExceptDakuten(FieldsList fl, string p, int c, char s, bool r, char u, char v) : base(fl, p, c, s, r) {
			dakuten = (byte)u;
			han_dakuten = (byte)v;
		}

		/// <summary>
		/// The one-byte character at b[i], or -1 for a wider one; n is the character's length in
		/// bytes. Shift_JIS lead bytes are 81h-9Fh and E0h-FCh.
		/// </summary>
		protected virtual int single(byte[] b, int i, out int n) {
			byte a = b[i];
			n = (a >= 0x81 && a <= 0x9F) || (a >= 0xE0 && a <= 0xFC) ? 2 : 1;
			return n == 1 ? a : -1;
		}

		protected override string edited(string s) {
			byte[] b = encoding.GetBytes(base.edited(s));
			List<byte> kept = new List<byte>();
			int n;
			for (int i = 0; i < b.Length; i += n) {
				int c = single(b, i, out n);
				if (c == dakuten || c == han_dakuten) { continue; }
				for (int k = i; k < i + n && k < b.Length; k++) { kept.Add(b[k]); }
			}
			return encoding.GetString(kept.ToArray());
		}
	}

	/// <summary>
	/// ExceptDakuten for EUC-JP text (--cope), where a half-width kana is 8Eh and one byte.
	/// </summary>
	class ExceptDakutenEUC : ExceptDakuten {
		public ExceptDakutenEUC(FieldsList fl, char s, byte c, bool r, char u, char v) : base(fl, s, c, r, u, v) {
			encoding = Encoding.GetEncoding("euc-jp");
		}

		public ExceptDakutenEUC(FieldsList fl, string p, char s, byte c, bool r, char u, char v) : base(fl, p, s, c, r, u, v) {
			encoding = Encoding.GetEncoding("euc-jp");
		}

		public ExceptDakutenEUC(FieldsList fl, string p, int c, char s, bool r, char u, char v) : base(fl, p, c, s, r, u, v) {
			encoding = Encoding.GetEncoding("euc-jp");
		}

		/// <summary>
		/// 8Eh and the kana byte, 8Fh and two bytes, A1h-FEh and one more byte, or one byte.
		/// </summary>
		protected override int single(byte[] b, int i, out int n) {
			byte a = b[i];
			n = a == 0x8F ? 3 : (a == 0x8E || a >= 0xA1) ? 2 : 1;
			if (n == 1) { return a; }
			return a == 0x8E && i + 1 < b.Length ? b[i + 1] : -1;
		}
	}
}
