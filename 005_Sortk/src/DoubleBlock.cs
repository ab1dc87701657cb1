/*
 * Holds one record's text with up to twenty numeric sort keys, and orders records by those keys,
 * optionally breaking ties with the record's line number. A caller builds a block with either
 * constructor and then calls setting to load the keys before any comparison. CompareTo reads
 * summary, while anonymous keeps an untouched copy so a tie-break can alter summary and then put
 * it back. ToString returns the stored text.
 */
using System;

namespace Sortk {
	// double_count は小数の数

   public class DoubleBlock: IComparable<DoubleBlock> {
	   /// <summary>
	   /// Keys sit at indexes 0 to 19 and index 20 holds the line ID, so each array is LINE_ID_1 =
	   /// 21 long; only the first LINE_ID slots are compared.
	   /// </summary>
	   private const int LINE_ID = 20;
	   private const int LINE_ID_1  = LINE_ID + 1;

	   /// <summary>
	   /// Set only by the four-argument constructor; while false, equal keys give 0 and c is never
	   /// used.
	   /// </summary>
	   private bool add_ID;
	   private CheckID c;
	   private string details;

	   private double unique_ID;
	   private int double_count;
	   private int unique_line;

	   /// <summary>
	   /// Filled in setting; CompareTo restores summary from it after a tie-break, so later
	   /// comparisons never see a changed last key.
	   /// </summary>
	   private double[] anonymous = new double[LINE_ID_1];
	   private double[] summary = new double[LINE_ID_1];


		/// <summary>
		/// The first index where u and v differ decides: 1 when u is greater, -1 otherwise, and 0
		/// only when all 20 elements match. Index 20 is never examined. A NaN is neither equal to
		/// nor greater than anything, so u[0] = NaN against v[0] = 1 gives -1, and so does the
		/// swapped call.
		/// </summary>
		private int compare_doubles(Double[] u, Double[] v) {
			int result = -1;
			if (u[0] == v[0]) {
				if (u[1] == v[1]) {
					if (u[2] == v[2]) {
						if (u[3] == v[3]) {
							if (u[4] == v[4]) {
								if (u[5] == v[5]) {
									if (u[6] == v[6]) {
										if (u[7] == v[7]) {
											if (u[8] == v[8]) {
												if (u[9] == v[9]) {
													if (u[10] == v[10]) {
														if (u[11] == v[11]) {
															if (u[12] == v[12]) {
																if (u[13] == v[13]) {
																	if (u[14] == v[14]) {
																		if (u[15] == v[15]) {
																			if (u[16] == v[16]) {
																				if (u[17] == v[17]) {
																					if (u[18] == v[18]) {
																						if (u[19] == v[19]) {
																							result = 0;
																						} else {
																							if (u[19] > v[19]) {
																								result = 1;
																							} else {
																								result = -1;
																							}
																						}
																					} else {
																						if (u[18] > v[18]) {
																							result = 1;
																						} else {
																							result = -1;
																						}
																					}
																				} else {
																					if (u[17] > v[17]) {
																						result = 1;
																					} else {
																						result = -1;
																					}
																				}
																			} else {
																				if (u[16] > v[16]) {
																					result = 1;
																				} else {
																					result = -1;
																				}
																			}
																		} else {
																			if (u[15] > v[15]) {
																				result = 1;
																			} else {
																				result = -1;
																			}
																		}
																	} else {
																		if (u[14] > v[14]) {
																			result = 1;
																		} else {
																			result = -1;
																		}
																	}
																} else {
																	if (u[13] > v[13]) {
																		result = 1;
																	} else {
																		result = -1;
																	}
																}
															} else {
																if (u[12] > v[12]) {
																	result = 1;
																} else {
																	result = -1;
																}
															}
														} else {
															if (u[11] > v[11]) {
																result = 1;
															} else {
																result = -1;
															}
														}
													} else {
														if (u[10] > v[10]) {
															result = 1;
														} else {
															result = -1;
														}
													}
												} else {
													if (u[9] > v[9]) {
														result = 1;
													} else {
														result = -1;
													}
												}
											} else {
												if (u[8] > v[8]) {
													result = 1;
												} else {
													result = -1;
												}
											}
										} else {
											if (u[7] > v[7]) {
												result = 1;
											} else {
												result = -1;
											}
										}
									} else {
										if (u[6] > v[6]) {
											result = 1;
										} else {
											result = -1;
										}
									}
								} else {
									if (u[5] > v[5]) {
										result = 1;
									} else {
										result = -1;
									}
								}
							} else {
								if (u[4] > v[4]) {
									result = 1;
								} else {
									result = -1;
								}
							}
						} else {
							if (u[3] > v[3]) {
								result = 1;
							} else {
								result = -1;
							}
						}
					} else {
						if (u[2] > v[2]) {
							result = 1;
						} else {
							result = -1;
						}
					}
				} else {
					if (u[1] > v[1]) {
						result = 1;
					} else {
						result = -1;
					}
				}
			} else {
				if (u[0] > v[0]) {
					result = 1;
				} else {
					result = -1;
				}
			}
			return result;
		}

		private void anonymousSummary() {
         Array.Copy(anonymous, summary, LINE_ID_1);
      }

		/// <summary>
		/// Reads the base value from anonymous, so a second call does not add the ID twice.
		/// </summary>
		private void uniqueSummary() {
         summary[LINE_ID - 1] = anonymous[LINE_ID - 1] + unique_ID;
      }

		/// <summary>
		/// No tie-break: the ID is 0, c stays null and unique_line keeps its default 0.
		/// </summary>
		public DoubleBlock(String d, int t) {
			details = d;
         double_count = t;
         add_ID = false;
         unique_ID = 0;
		}

		public DoubleBlock(CheckID check_ID, String d, int t, int u) {
			c = check_ID;
			details = d;
         double_count = t;
         unique_line = u;
         unique_ID = u;
         add_ID = true;
		}

		/// <summary>
		/// Equal keys stay 0 unless this block has IDs and the IDs differ. Then it reports the line
		/// through c, adds each block's ID to its key at index 19, compares again and restores both
		/// summaries. Example: all keys equal, 0 at index 19, IDs 3 and 7, so 3 against 7 gives -1.
		/// A sum can still tie, as 1 + 3 against 2 + 2.
		/// </summary>
		public int CompareTo(DoubleBlock b)	{
			int result;
			result = compare_doubles(summary, b.summary);
			if (result == 0) {
            if (add_ID && unique_ID != b.unique_ID) {
               c.check(unique_line);
               uniqueSummary();
               b.uniqueSummary();
               result = compare_doubles(summary, b.summary);
               anonymousSummary();
               b.anonymousSummary();
            }
         }
         return result;
		}

		public override String ToString() {
			return (details);
		}

      /// <summary>
      /// Copies the first double_count values of s, so s needs that many elements and double_count
      /// may be at most 21; later slots keep their earlier values. Index 20 then takes the ID, and
      /// the whole array is mirrored into anonymous.
      /// </summary>
      public void setting(Double[] s) {
         Array.Copy(s, summary, double_count);
         summary[LINE_ID] = unique_ID;
         Array.Copy(summary, anonymous, LINE_ID_1);
      }
   }
}
