/*
 * Holds a static string-keyed table of kmm instances, and each object owns its own entries.
 */
using System.Data.Common;
using System.Data.SqlTypes;
using System.Security;
using System.Security.Authentication;

namespace rqo150a {
  internal partial class StringEnums {
    private static kmm<string, kmm<string, string>> enumTables;
    private kmm<string, string> entries = new kmm<string, string>();

    /// <summary>
    /// Private, so objects can only be created from code inside StringEnums.
    /// </summary>
    private StringEnums() { }
  }
}
