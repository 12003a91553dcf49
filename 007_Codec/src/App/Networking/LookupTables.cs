/*
 * Groups two nested uint-array holders and three static string-to-int dictionaries; the
 * dictionaries start null and must be assigned before any lookup.
 */
using System.ServiceProcess;
namespace App.Networking {
  internal sealed class LookupTables {
    internal sealed class KeySchedule {
      internal uint[] Key;
      internal uint[] Table;
    }

    internal sealed class RoundKeys {
      internal uint[] Block;
    }

    internal static System.Collections.Generic.Dictionary<string, int> ReservedWords;
    internal static System.Collections.Generic.Dictionary<string, int> FunctionNames;
    internal static System.Collections.Generic.Dictionary<string, int> TypeNames;
  }
}
