using System;

namespace Torvotec {
  /// <summary>
  /// Sorts records by a text summary, and can also break ties with a text ordinal. ToString returns
  /// the details unchanged for output.
  /// </summary>
  public class Block : IComparable<Block> {
    const string EMPTY = "" ;

    // Details needed for every record sorted using these Block methods:
    string details ;  // For output details in input order

    bool add_ID ;  // True for a specified unique ordinal number field; otherwise, false
    CheckID c ;  // Check for overflow of unique ordinal number counter

    // Summary fields used by the sort
    string anonymous ;  // Anonymous for the summary
    string summary ;
    string unique_ID ;  // For a specified unique ordinal number field; otherwise, an empty string

    // Block CompareTo method uses a string comparison with these Block summary methods
    void anonymousSummary() {
      summary = anonymous ;
    }

    void uniqueSummary() {
      summary = anonymous + unique_ID ;
    }

    public Block(string d, string s) {  // Constructor no unique ordinal number field
      details = d ;
      summary = s ;
      add_ID = false ;
      // The plain summary is kept so it can be restored after a tie-break changes summary.
      anonymous = summary ;
      unique_ID = EMPTY ;
    }

    public Block(CheckID check_ID, string d, string s, string u) {  // Constructor with a unique ordinal number field
      c = check_ID ;  // For overflow checking of the unique ordinal number counter
      details = d ;
      summary = s ;
      unique_ID = u ;
      add_ID = true ;
      // The plain summary is kept so it can be restored after a tie-break changes summary.
      anonymous = summary ;
    }

    // First method to make Block sortable
    public int CompareTo(Block b) {
      // string.Compare uses the current culture, so the ordering of summaries follows culture
      // rules and not ordinal character codes.
      var result = string.Compare(summary, b.summary) ;
      // The ordinal is used only when summaries tie and this record was built with one. If the
      // other record was built without one, its EMPTY ordinal is still appended.
      if (result == 0 && add_ID && unique_ID != b.unique_ID) {  // Add unique ordinal number(s)
        // Overflow checking is run only on this record's ordinal, and only when a tie actually
        // needs it.
        this.c.check(unique_ID) ;  // Unique ordinal number counter overflow checking

        // The ordinal is appended as text, so the comparison is by string. For example, "ABC" with
        // "0007" sorts before "ABC" with "0012", but without padding "7" would sort after "12".
        uniqueSummary() ;  // Unique summary available just to sort records with duplicate summaries
        b.uniqueSummary() ;

        result = string.Compare(summary, b.summary) ;

        // Both summaries are put back to their plain form so that the tie-break never alters the
        // key seen by later comparisons.
        anonymousSummary() ;
        b.anonymousSummary() ;
        }
      return result ;
      }

    // Second method to make Block sortable
    public override string ToString() {
      return details ;  // Returns details for output
      }
    }  // end Class Block

  /// <summary>
  /// Sorts records by up to twenty doubles in descending order, and can also break ties with an
  /// integer ordinal.
  /// </summary>
  public class DescendingDoubleBlock : IComparable<DescendingDoubleBlock> {
    /// <summary>
    /// This is the index just past the twenty compared positions, and it holds the ordinal.
    /// </summary>
    const int LINE_ID = 20 ;
    /// <summary>
    /// This is the number of positions copied between summary and anonymous, which is all 21.
    /// </summary>
    const int LINE_ID_1 = 21 ;

    /// <summary>
    /// Index 20 holds the ordinal number. Only indices 0 to 19 take part in compare_doubles.
    /// </summary>
    double[] anonymous = new double[LINE_ID_1] ;
    double[] summary = new double[LINE_ID_1] ;

    // Details needed for every record sorted using these DescendingDoubleBlock methods:
    string details ;  // For output details in input order
    int double_count ;  // Number of double values contained in the input record

    // Added last double for the sort
    bool add_ID ;  // True for a specified unique ordinal number field; otherwise, false
    CheckID c ;  // Check for overflow of unique ordinal number counter
    double unique_ID ;  // Specified unique ordinal number field; otherwise, 0.0
    int unique_line ;  // Unused unless the specified unique ordinal number field is needed

    /// <summary>
    /// Compares positions 0 through 19 in turn, and the first unequal position decides. A greater
    /// value returns -1, so larger numbers sort first. A smaller value returns 1, and all twenty
    /// equal returns 0. Position 20 is never compared.
    /// </summary>
    int compare_doubles(double[] u, double[] v) {
      int stat = 1 ;
      if (u[0] == v[0])
        if (u[1] == v[1])
          if (u[2] == v[2])
            if (u[3] == v[3])
              if (u[4] == v[4])
                if (u[5] == v[5])
                  if (u[6] == v[6])
                    if (u[7] == v[7])
                      if (u[8] == v[8])
                        if (u[9] == v[9])
                          if (u[10] == v[10])
                            if (u[11] == v[11])
                              if (u[12] == v[12])
                                if (u[13] == v[13])
                                  if (u[14] == v[14])
                                    if (u[15] == v[15])
                                      if (u[16] == v[16])
                                        if (u[17] == v[17])
                                          if (u[18] == v[18])
                                            if (u[19] == v[19])
                                              stat = 0 ;
                                            else if (u[19] > v[19])
                                              stat = -1 ;
                                            else
                                              ;
                                          else if (u[18] > v[18])
                                            stat = -1 ;
                                          else
                                            ;
                                        else if (u[17] > v[17])
                                          stat = -1 ;
                                        else
                                          ;
                                      else if (u[16] > v[16])
                                        stat = -1 ;
                                      else
                                        ;
                                    else if (u[15] > v[15])
                                      stat = -1 ;
                                    else
                                      ;
                                  else if (u[14] > v[14])
                                    stat = -1 ;
                                  else
                                    ;
                                else if (u[13] > v[13])
                                  stat = -1 ;
                                else
                                  ;
                              else if (u[12] > v[12])
                                stat = -1 ;
                              else
                                ;
                            else if (u[11] > v[11])
                              stat = -1 ;
                            else
                              ;
                          else if (u[10] > v[10])
                            stat = -1 ;
                          else
                            ;
                        else if (u[9] > v[9])
                          stat = -1 ;
                        else
                          ;
                      else if (u[8] > v[8])
                        stat = -1 ;
                      else
                        ;
                    else if (u[7] > v[7])
                      stat = -1 ;
                    else
                      ;
                  else if (u[6] > v[6])
                    stat = -1 ;
                  else
                    ;
                else if (u[5] > v[5])
                  stat = -1 ;
                else
                  ;
              else if (u[4] > v[4])
                stat = -1 ;
              else
                ;
            else if (u[3] > v[3])
              stat = -1 ;
            else
              ;
          else if (u[2] > v[2])
            stat = -1 ;
          else
            ;
        else if (u[1] > v[1])
          stat = -1 ;
        else
          ;
      else if (u[0] > v[0])
        stat = -1 ;
      else
        ;
      return stat ;
      }  // end compare_doubles

    void anonymousSummary() {
      Array.Copy(anonymous, summary, LINE_ID_1) ;
      }

    void uniqueSummary() {
      summary[19] = anonymous[19] + unique_ID ;
      }

    public DescendingDoubleBlock(string d, int t) {  // Constructor no unique ordinal number field
      details = d ;
      double_count = t ;
      add_ID = false ;
      unique_ID = 0.0 ;
      }

    public DescendingDoubleBlock(CheckID check_ID, string d, int t, int u) {  // Constructor with a unique ordinal number field
      c = check_ID ;
      details = d ;
      double_count = t ;
      unique_line = u ;
      unique_ID = u ;
      add_ID = true ;
      }

    // First method to make DescendingDoubleBlock sortable
    public int CompareTo(DescendingDoubleBlock b) {
      var result = compare_doubles(summary, b.summary) ;
      // When two records tie on all twenty compared positions, the ordinal number is folded into
      // position 19 to break the tie, and larger values still come first. For example, position 19
      // equal to 5 with ordinals 3 and 7 gives 8 against 12, so the record with ordinal 7 sorts
      // ahead.
      if (result == 0 && add_ID && unique_ID != b.unique_ID) {  // last double add-on for DESCENDING order
        // The check is given the integer ordinal from the constructor, and not its double copy.
        this.c.check(unique_line) ;

        uniqueSummary() ;  // Unique summary available just to sort records with duplicate summaries
        b.uniqueSummary() ;

        result = compare_doubles(summary, b.summary) ;

        // The summary is restored right after the tie-break, so later comparisons of either record
        // start again from the key set by setting.
        anonymousSummary() ;
        b.anonymousSummary() ;
        }
      return result ;
      }

    // Second method to make DescendingDoubleBlock sortable
    public override string ToString() {
      return details ;
      }

    // Method to set up anonymous summary
    public void setting( double[] s ) {
      Array.Copy(s, summary, double_count) ;
      // Position 20 holds the ordinal number, or 0.0 when there is none, after the first
      // double_count values.
      summary[LINE_ID] = unique_ID ;
      // This keeps a copy of the plain key, so the summary can be restored after each tie-break.
      Array.Copy(summary, anonymous, LINE_ID_1) ;
      }
    }  // end Class DescendingDoubleBlock

  /// <summary>
  /// Sorts records by up to twenty integers in descending order, and can also break ties with an
  /// ordinal.
  /// </summary>
  public class DescendingIntegerBlock : IComparable<DescendingIntegerBlock> {
    const int LINE_ID = 20 ;
    const int LINE_ID_1 = 21 ;

    /// <summary>
    /// Index 20 holds the ordinal number. Only indices 0 to 19 take part in compare_integers.
    /// </summary>
    int[] anonymous = new int[LINE_ID_1] ;
    int[] summary = new int[LINE_ID_1] ;

    // Details needed for every record sorted using these DescendingIntegerBlock methods:
    string details ;
    int integer_count ;

    // Added last integer for the sort
    bool add_ID ;  // True for a specified unique ordinal number field; otherwise, false
    CheckID c ;  // Check for overflow of unique ordinal number counter
    int unique_ID ;  // Specified unique ordinal number field; otherwise, 0

    /// <summary>
    /// Compares positions 0 through 19 in turn, and the first unequal position decides. A greater
    /// value returns -1, so larger numbers sort first. A smaller value returns 1, and all twenty
    /// equal returns 0. Position 20 is never compared.
    /// </summary>
    int compare_integers(int[] u, int[] v) {
      int stat = 1 ;
      if (u[0] == v[0])
        if (u[1] == v[1])
          if (u[2] == v[2])
            if (u[3] == v[3])
              if (u[4] == v[4])
                if (u[5] == v[5])
                  if (u[6] == v[6])
                    if (u[7] == v[7])
                      if (u[8] == v[8])
                        if (u[9] == v[9])
                          if (u[10] == v[10])
                            if (u[11] == v[11])
                              if (u[12] == v[12])
                                if (u[13] == v[13])
                                  if (u[14] == v[14])
                                    if (u[15] == v[15])
                                      if (u[16] == v[16])
                                        if (u[17] == v[17])
                                          if (u[18] == v[18])
                                            if (u[19] == v[19])
                                              stat = 0 ;
                                            else if (u[19] > v[19])
                                              stat = -1 ;
                                            else
                                              ;
                                          else if (u[18] > v[18])
                                            stat = -1 ;
                                          else
                                            ;
                                        else if (u[17] > v[17])
                                          stat = -1 ;
                                        else
                                          ;
                                      else if (u[16] > v[16])
                                        stat = -1 ;
                                      else
                                        ;
                                    else if (u[15] > v[15])
                                      stat = -1 ;
                                    else
                                      ;
                                  else if (u[14] > v[14])
                                    stat = -1 ;
                                  else
                                    ;
                                else if (u[13] > v[13])
                                  stat = -1 ;
                                else
                                  ;
                              else if (u[12] > v[12])
                                stat = -1 ;
                              else
                                ;
                            else if (u[11] > v[11])
                              stat = -1 ;
                            else
                              ;
                          else if (u[10] > v[10])
                            stat = -1 ;
                          else
                            ;
                        else if (u[9] > v[9])
                          stat = -1 ;
                        else
                          ;
                      else if (u[8] > v[8])
                        stat = -1 ;
                      else
                        ;
                    else if (u[7] > v[7])
                      stat = -1 ;
                    else
                      ;
                  else if (u[6] > v[6])
                    stat = -1 ;
                  else
                    ;
                else if (u[5] > v[5])
                  stat = -1 ;
                else
                  ;
              else if (u[4] > v[4])
                stat = -1 ;
              else
                ;
            else if (u[3] > v[3])
              stat = -1 ;
            else
              ;
          else if (u[2] > v[2])
            stat = -1 ;
          else
            ;
        else if (u[1] > v[1])
          stat = -1 ;
        else
          ;
      else if (u[0] > v[0])
        stat = -1 ;
      else
        ;
      return stat ;
      }  // end compare_integers

    void anonymousSummary() {
      Array.Copy(anonymous, summary, LINE_ID_1) ;
      }

    void uniqueSummary() {
      summary[19] = anonymous[19] + unique_ID ;
      }

    public DescendingIntegerBlock(string d, int t) {  // Constructor no unique ordinal number field
      details = d ;
      integer_count = t ;
      add_ID = false ;
      unique_ID = 0 ;
      }

    public DescendingIntegerBlock(CheckID check_ID, string d, int t, int u) {  // Constructor with a unique ordinal number field
      c = check_ID ;  // For overflow checking of the unique ordinal number counter
      details = d ;
      integer_count = t ;
      unique_ID = u ;
      add_ID = true ;
      }

    // First method to make DescendingIntegerBlock sortable
    public int CompareTo(DescendingIntegerBlock b) {
      var result = compare_integers(summary, b.summary) ;
      // When two records tie on all twenty compared positions, the ordinal number is folded into
      // position 19 to break the tie, and larger values still come first. For example, 5 with
      // ordinals 3 and 7 gives 8 against 12, so the record with ordinal 7 sorts ahead.
      if (result == 0 && add_ID && unique_ID != b.unique_ID) {  // last integer add-on for DESCENDING order
        // Overflow checking is run only on this record's ordinal, and only when a tie actually
        // needs it.
        this.c.check(unique_ID) ;

        uniqueSummary() ;  // Unique summary available just to sort records with duplicate summaries
        b.uniqueSummary() ;

        result = compare_integers(summary, b.summary) ;

        // The summary is restored right after the tie-break, so later comparisons of either record
        // start again from the key set by setting.
        anonymousSummary() ;
        b.anonymousSummary() ;
        }
      return result ;
      }

    // Second method to make DescendingIntegerBlock sortable
    public override string ToString() {
      return details ;
      }

    // Method to set up anonymous summary
    public void setting(int[] s) {
      Array.Copy(s, summary, integer_count) ;
      // Position 20 holds the ordinal number, or 0 when there is none, after the first
      // integer_count values.
      summary[LINE_ID] = unique_ID ;
      // This keeps a copy of the plain key, so the summary can be restored after each tie-break.
      Array.Copy(summary, anonymous, LINE_ID_1) ;
      }
    }  // end Class DescendingIntegerBlock

  /// <summary>
  /// Sorts records by an upper-cased text summary, so summaries that differ only in case are
  /// treated as ties.
  /// </summary>
  public class UpperCaseBlock : IComparable<UpperCaseBlock> {
    const string EMPTY = "" ;

    // Details needed for every record sorted using these Block methods:
    string details ;  // For output details in input order
    
    bool add_ID ;  // True for a specified unique ordinal number field; otherwise, false
    CheckID c ;  // Check for overflow of unique ordinal number counter

    // Summary fields used by the sort
    string anonymous ;  // Anonymous
    string summary ;
    string unique_ID ;  // Specified unique ordinal number field; otherwise, an EMPTY string

    // UpperCaseBlock CompareTo method uses a string comparison with these UpperCaseBlock summary methods
    void anonymousSummary() {
      summary = anonymous ;
    }

    void uniqueSummary() {
      summary = anonymous + unique_ID ;
    }

    public UpperCaseBlock(string d, string s) {  // Constructor no unique ordinal number field
      details = d ;
      // ToUpper uses the current culture, so summaries that differ only in case compare equal.
      // Details keep their input form.
      summary = s.ToUpper() ;
      add_ID = false ;
      anonymous = summary ;
      unique_ID = EMPTY ;
    }

    public UpperCaseBlock(CheckID check_ID, string d, string s, string u) {  // Constructor with a unique ordinal number field
      c = check_ID ;  // For overflow checking of the unique ordinal number counter
      details = d ;
      summary = s.ToUpper() ;  // Summaries sort in alphabetic order regardless of case; details keep their input form
      unique_ID = u ;
      add_ID = true ;
      anonymous = summary ;
    }

    // First method to make UpperCaseBlock sortable
    public int CompareTo(UpperCaseBlock b) {
      var result = string.Compare(summary, b.summary) ;
      // The ordinal is used only when the upper-cased summaries tie and this record was built with
      // one.
      if (result == 0 && add_ID && unique_ID != b.unique_ID) {  // Add duplicate summary line resolution decisions
        this.c.check(unique_ID) ;  // Unique ordinal number counter overflow checking

        // The ordinal is appended as text, so equal-width ordinals are needed for numeric order.
        // For example, "ABC0007" sorts before "ABC0012".
        uniqueSummary() ;  // Unique summary available just to sort records with duplicate summaries
        b.uniqueSummary() ;

        result = string.Compare(summary, b.summary) ;

        // The plain upper-cased summary is restored so later comparisons are unaffected by this
        // tie-break.
        anonymousSummary() ;
        b.anonymousSummary() ;
        }
      return result ;
      }

    // Second method to make UpperCaseBlock sortable
    public override string ToString() {
      return details ;  // Returns the details needed for output
      }
    }  // end Class UpperCaseBlock  
  }
