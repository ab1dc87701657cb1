using System.IO;
using System.Text;

namespace Sortk {
	/// <summary>
	/// Checks a named input file before its lines are summarised.
	/// </summary>
	class Line {
		private const int ERROR_CODE = -1;

		private Encoding encoded;
		private string name;

		public Line(Encoding e, string n) {
			encoded = e;
			name = n;
		}

		/// <summary>
		/// The size of the file in bytes. When it cannot be read, the failure goes to error.txt
		/// and, with throwing, on to the caller; otherwise ERROR_CODE is returned.
		/// </summary>
		public long checkFileSize(bool throwing) {
			try {
				using (FileStream fs = new FileStream(name, FileMode.Open, FileAccess.Read)) {
					return fs.Length;
				}
			} catch (IOException e) {
				Error.handler(e.ToString());
				if (throwing) { throw; }
				return ERROR_CODE;
			}
		}

		/// <summary>
		/// The number of lines in the file, read in its encoding; failures as in checkFileSize.
		/// </summary>
		public int checkLineCount(bool throwing) {
			int count = 0;
			try {
				using (StreamReader sr = new StreamReader(name, encoded)) {
					while (sr.ReadLine() != null) { count++; }
				}
			} catch (IOException e) {
				Error.handler(e.ToString());
				if (throwing) { throw; }
				return ERROR_CODE;
			}
			return count;
		}
	}
}
