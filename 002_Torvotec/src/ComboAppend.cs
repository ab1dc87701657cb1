/*
 * Accumulates text in a StringBuilder, appending values either bare or followed by a separator,
 * which is a tab unless the constructor is given one. built and toString both return everything
 * appended so far.
 */
using System.Text;

namespace Torvotec
{
  internal class ComboAppend
  {
    char separator;
    StringBuilder combo;

    public ComboAppend()
    {
      separator = '\t';
      combo = new StringBuilder();
    }

    public ComboAppend(char s)
    {
      separator = s;
      combo = new StringBuilder();
    }
    public string built()
    {
      return combo.ToString();
    }
    public string toString()
    {
      return combo.ToString();
    }
    public void append(byte b)
    {
      combo.Append(b);
    }

    public void append(char c)
    {
      combo.Append(c);
    }

    public void append(double d)
    {
      combo.Append(d);
    }

    public void append(int n)
    {
      combo.Append(n);
    }
    public void append(string s)
    {
      combo.Append(s);
    }

    /// <summary>
    /// StringBuilder.Append(byte) writes the number's digits, so 65 adds "65", not a character.
    /// </summary>
    public void separatorFollows(byte b)
    {
      combo.Append(b);
      combo.Append(separator);
    }

    public void separatorFollows(char c)
    {
      combo.Append(c);
      combo.Append(separator);
    }

    /// <summary>
    /// Doubles are formatted with the current culture, so 1.5 may appear as "1,5".
    /// </summary>
    public void separatorFollows(double d)
    {
      combo.Append(d);
      combo.Append(separator);
    }

    public void separatorFollows(int n)
    {
      combo.Append(n);
      combo.Append(separator);
    }

    /// <summary>
    /// The separator follows every item, the last one included: "a" and "b" with '\n' give
    /// "a\nb\n".
    /// </summary>
    public void separatorFollows(string s)
    {
      combo.Append(s);
      combo.Append(separator);
    }
  }
}
