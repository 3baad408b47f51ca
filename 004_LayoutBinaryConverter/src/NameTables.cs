/*
 * Two shared static string-to-int lookup tables, both null until something assigns them.
 */
using System.Collections.Generic;

internal class NameTables
{
    internal static Dictionary<string, int> FormatIds;

    internal static Dictionary<string, int> NameIds;
}
