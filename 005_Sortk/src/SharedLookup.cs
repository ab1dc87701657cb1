/*
 * Declares one static string-to-integer dictionary shared across the assembly.
 */
using System.Collections.Generic;

class SharedLookup
{
	internal static Dictionary <string, int> counts;
}
