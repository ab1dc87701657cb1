using System.Text;

namespace Sortk {
	/// <summary>
	/// A SegmentedSummary whose selected fields lose their control characters (-i).
	/// </summary>
	class RemoveControl : SegmentedSummary {
		public RemoveControl(FieldsList fl, char s, byte c, bool r) : base(fl, s, c, r) { }

		public RemoveControl(FieldsList fl, string p, char s, byte c, bool r) : base(fl, p, s, c, r) { }

		public RemoveControl(FieldsList fl, string p, int c, char s, bool r) : base(fl, p, c, s, r) { }

		protected virtual string edited(string s) {
			StringBuilder sb = new StringBuilder();
			foreach (char c in s) {
				if (c >= ' ' && c != '\u007F') { sb.Append(c); }
			}
			return sb.ToString();
		}

		/// <summary>
		/// Splits the line and edits every selected field.
		/// </summary>
		public void editing(string line) {
			segmented_summary(line);
			for (int k = 0; k < selected; k++) {
				fields.fieldsList(edited(fields.fieldsList(k)), k);
			}
		}

		/// <summary>
		/// The edited fields joined by joint.
		/// </summary>
		public string unite() {
			return united(false, ' ');
		}

		/// <summary>
		/// Like unite, with the skip characters at the beginning of each field left out.
		/// </summary>
		public string unite(char skip) {
			return united(true, skip);
		}
	}
}
