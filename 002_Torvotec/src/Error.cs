namespace Torvotec {
  using System;
  using System.IO;
  using System.Text;

  // Definition of Error class.
  // Standard transmission code to error.txt
  // This class includes following original classes.
  /**
   * handler(string messages); Write messages to [error.txt].
   * Error(m);                 Constructor.
   * info();                   Return added messages & Exception.
   */
  // ファイル出力
  /// <summary>
  /// エラー情報転記標準処理
  /// </summary>
  class Error {
    private const bool NO_APPENDING = false;
    private static string messages = "";
    private static Exception e;
    /// <summary>
    /// 本プログラムにおけるアプリケーション例外処理
    /// </summary>
    /// <param name="messages">文字列</param>
    public static void handler(string messages) {
      try {
        // NO_APPENDING truncates error.txt on every call, so only the most recent message is kept.
        StreamWriter e_file = new StreamWriter("error.txt", NO_APPENDING, Encoding.Default);
        e_file.WriteLine(messages);
        e_file.Close();
      } catch (IOException e1) {
        e = e1;
      } catch (Exception ex) {
        e = ex;
      }
    }
    /// <summary>
    /// エラー情報を付加して転記標準処理を適用するコンストラクタ
    /// </summary>
    /// <param name="m">文字列</param>
    public Error(string m) {
      // The message and the exception are static, so every instance shares the last values.
      messages = m;
      handler(messages);
    }
    /// <summary>
    /// エラー情報にExceptionを付加して返す。
    /// </summary>
    /// <returns>文字列</returns>
    public string info() {
      string message = messages;
      message += " | ";
      if (e != null) {
        message += e.ToString();
      }
      return message;
    }
  }
}
