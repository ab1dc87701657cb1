/*
 * Orders records by summary in reverse string order and returns the stored details as their text.
 * Blocks built with an id break summary ties by comparing summary plus id, then restore the plain
 * summary so later comparisons start from it again.
 */
using System;

namespace Torvotec
{
  public class DescendingBlock : IComparable<DescendingBlock>
  {
    private const string EMPTY = "";
    private bool add_ID;
    private CheckID c;
    private string details, anonymous, summary, unique_ID;
    private void anonymousSummary()
    {
      summary = anonymous;
    }
    private void uniqueSummary()
    {
      summary = anonymous + unique_ID;
    }
    public DescendingBlock(string d, string s)
    {
      details = d;            summary = s;
      add_ID = false;         anonymous = summary;
      unique_ID = EMPTY;
    }
    public DescendingBlock(CheckID check_ID, string d, string s, string u)
    {
      c = check_ID;            details = d;
      summary = s;             unique_ID = u;
      add_ID = true;           anonymous = summary;
    }
    public int CompareTo(DescendingBlock b)
    {
      int result = -1 * string.Compare(summary, b.summary);
      // For example, equal summaries "x" with ids "7" and "12" compare as "x7" against "x12";
      // negated, the block with id 7 sorts first. Equal ids leave the result at 0.
      if (result == 0 && add_ID && !(unique_ID == b.unique_ID)) {
        c.check(unique_ID);
        uniqueSummary();
        b.uniqueSummary();
        result = -1 * string.Compare(summary, b.summary);
        anonymousSummary();
        b.anonymousSummary();
      }
      return result;
    }
    public override string ToString()
    {
      return details;
    }
  }
}
