/*
 * Holds a row of up to 21 doubles with a text label, and orders rows by their first 20 values so
 * they can be sorted through IComparable. setting loads the values into summary and keeps a copy
 * in anonymous. CompareTo compares the summaries; for blocks built with the CheckID constructor it
 * breaks a tie by adding each block's unique_ID to slot 19 of both summaries, comparing again and
 * then restoring both from anonymous. setting must run before any comparison, or the arrays
 * compare as all zeros.
 */
namespace Torvotec {
	using System;
	public class DoubleBlock : IComparable<DoubleBlock> {

		/// <summary>
		/// LINE_ID is the slot that setting fills with unique_ID, and LINE_ID_1 is the length of
		/// both arrays and of each restore copy; compare_doubles reads only slots 0 to 19, so slot
		/// 20 never decides an order.
		/// </summary>
		private const int LINE_ID   = 20;
		private const int LINE_ID_1 = 21;

		/// <summary>
		/// The three results that compare_doubles and CompareTo return, following the usual
		/// CompareTo sign rule.
		/// </summary>
		private const int LESS_THAN    = -1;
		private const int EQUAL        = 0;
		private const int GREATER_THAN = 1;

		/// <summary>
		/// True only after the CheckID constructor; it turns on the tie-break in CompareTo and the
		/// call on c.
		/// </summary>
		private bool add_ID;

		private CheckID c;

		/// <summary>
		/// summary is what gets compared; anonymous is the copy taken by setting, used to undo the
		/// temporary change to slot 19 after a tie-break.
		/// </summary>
		private double[] anonymous, summary;
		/// <summary>
		/// The constructor's u as a double, or 0.0; it is stored in slot 20 and added to slot 19
		/// during a tie-break.
		/// </summary>
		private double unique_ID;

		/// <summary>
		/// double_count is how many leading values setting copies from its argument, so it must not
		/// exceed 21 or the argument's length, or Array.Copy throws.
		/// </summary>
		private int double_count, unique_line;

		private string details;

		/// <summary>
		/// Orders u and v lexicographically on slots 0 to 19: the first slot that differs decides,
		/// and all equal gives EQUAL. return_value starts at LESS_THAN and becomes GREATER_THAN
		/// only when u's slot is greater, so a NaN in a differing slot, where both == and &gt; are
		/// false, gives LESS_THAN. For example, u = {4, 2, ...} and v = {4, 3, ...} differ at slot
		/// 1, 2 &gt; 3 fails, and the result is -1.
		/// </summary>
		private int compare_doubles(double[] u, double[] v) {
			int return_value = LESS_THAN;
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
																							return_value = EQUAL;
																						} else {
																							if (u[19] > v[19]) {
																								return_value = GREATER_THAN;
																							}
																						}
																					} else {
																						if (u[18] > v[18]) {
																							return_value = GREATER_THAN;
																						}
																					}
																				} else {
																					if (u[17] > v[17]) {
																						return_value = GREATER_THAN;
																					}
																				}
																			} else {
																				if (u[16] > v[16]) {
																					return_value = GREATER_THAN;
																				}
																			}
																		} else {
																			if (u[15] > v[15]) {
																				return_value = GREATER_THAN;
																			}
																		}
																	} else {
																		if (u[14] > v[14]) {
																			return_value = GREATER_THAN;
																		}
																	}
																} else {
																	if (u[13] > v[13]) {
																		return_value = GREATER_THAN;
																	}
																}
															} else {
																if (u[12] > v[12]) {
																	return_value = GREATER_THAN;
																}
															}
														} else {
															if (u[11] > v[11]) {
																return_value = GREATER_THAN;
															}
														}
													} else {
														if (u[10] > v[10]) {
															return_value = GREATER_THAN;
														}
													}
												} else {
													if (u[9] > v[9]) {
														return_value = GREATER_THAN;
													}
												}
											} else {
												if (u[8] > v[8]) {
													return_value = GREATER_THAN;
												}
											}
										} else {
											if (u[7] > v[7]) {
												return_value = GREATER_THAN;
											}
										}
									} else {
										if (u[6] > v[6]) {
											return_value = GREATER_THAN;
										}
									}
								} else {
									if (u[5] > v[5]) {
										return_value = GREATER_THAN;
									}
								}
							} else {
								if (u[4] > v[4]) {
									return_value = GREATER_THAN;
								}
							}
						} else {
							if (u[3] > v[3]) {
								return_value = GREATER_THAN;
							}
						}
					} else {
						if (u[2] > v[2]) {
							return_value = GREATER_THAN;
						}
					}
				} else {
					if (u[1] > v[1]) {
						return_value = GREATER_THAN;
					}
				}
			} else {
				if (u[0] > v[0]) {
					return_value = GREATER_THAN;
				}
			}
			return return_value;
		}

		/// <summary>
		/// Restores all 21 slots of summary from anonymous, which undoes uniqueSummary.
		/// </summary>
		private void anonymousSummary() {
			Array.Copy(anonymous, summary, LINE_ID_1);
		}

		/// <summary>
		/// Used only after a full tie, so both blocks start from the same slot 19 and the order
		/// follows unique_ID: with slot 19 at 2.5 and IDs 3 and 7, 5.5 against 9.5 gives LESS_THAN.
		/// </summary>
		private void uniqueSummary() {
			summary[19] = anonymous[19] + unique_ID;
		}

		/// <summary>
		/// Plain block: add_ID stays false, so c is never used and ties stay EQUAL.
		/// </summary>
		public DoubleBlock(string d, int t) {
			details = d;
			double_count = t;
			summary = new double[LINE_ID_1];
			anonymous = new double[LINE_ID_1];
			add_ID = false;
			unique_ID = 0.0;
		}

		/// <summary>
		/// The constructor's u is kept both as unique_line, which is passed to c.check, and as
		/// unique_ID.
		/// </summary>
		public DoubleBlock(CheckID check_ID, string d, int t, int u) {
			c = check_ID;
			details = d;
			double_count = t;
			unique_line = u;
			unique_ID = u;
			summary = new double[LINE_ID_1];
			anonymous = new double[LINE_ID_1];
			add_ID = true;
		}

		public int CompareTo(DoubleBlock b) {
			int result = compare_doubles(summary, b.summary);
			// Only this block's add_ID is read; a b built with the first constructor takes part
			// with unique_ID 0.
			if (result == EQUAL && add_ID) {
				if (unique_ID != b.unique_ID) {
					// c.check is called only for a tie between different IDs, and with this
					// block's unique_line.
					c.check(unique_line);
					// Both summaries are raised, compared and then restored; without the restore,
					// slot 19 would stay raised for every later comparison.
					uniqueSummary();
					b.uniqueSummary();
					result = compare_doubles(summary, b.summary);
					anonymousSummary();
					b.anonymousSummary();
				}
			}
			return result;
		}

		public override string ToString() {
			return details;
		}

		/// <summary>
		/// Slots between double_count and 19 keep what they held, which is zeros on a new block.
		/// Slot 20 is stamped after the copy, so it holds unique_ID even when double_count is 21.
		/// </summary>
		public void setting(double[] s) {
			Array.Copy(s, summary, double_count);
			summary[LINE_ID] = unique_ID;
			Array.Copy(summary, anonymous, LINE_ID_1);
		}
	}
}
