/*
 * Declares nineteen static string-to-int dictionaries shared across the program; nothing here
 * creates them, so each stays null until other code assigns it.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using System.Net.Sockets;
/// <summary>
/// The class has no access modifier, so it is internal to its assembly.
/// </summary>
class LookupTables
{
    /// <summary>
    /// Reading a key before the map is assigned throws NullReferenceException. In an assigned map,
    /// a missing key makes the indexer throw KeyNotFoundException, while TryGetValue returns false.
    /// </summary>
    internal static Dictionary<string, int> CodeMap1;
    internal static Dictionary<string, int> CodeMap2;
    internal static Dictionary<string, int> CodeMap3;
    internal static Dictionary<string, int> CodeMap4;
    internal static Dictionary<string, int> CodeMap5;
    internal static Dictionary<string, int> CodeMap6;
    internal static Dictionary<string, int> CodeMap7;
    internal static Dictionary<string, int> CodeMap8;
    internal static Dictionary<string, int> CodeMap9;
    internal static Dictionary<string, int> CodeMap10;
    internal static Dictionary<string, int> CodeMap11;
    internal static Dictionary<string, int> CodeMap12;
    internal static Dictionary<string, int> CodeMap13;
    internal static Dictionary<string, int> CodeMap14;
    internal static Dictionary<string, int> CodeMap15;
    internal static Dictionary<string, int> CodeMap16;
    internal static Dictionary<string, int> CodeMap17;
    internal static Dictionary<string, int> CodeMap18;
    internal static Dictionary<string, int> CodeMap19;

}
