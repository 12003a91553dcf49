/*
 * Part of a class that keeps its own string entries per instance alongside one static nested table
 * shared by all instances.
 */
namespace rqo150m {
    using rqo100m;

    using ODBCm;

    using System.Runtime.ExceptionServices;

    internal partial class Tyz {
        private static TJf<string, TJf<string, string>> sharedTables;
        private TJf<string, string> entries = new TJf<string, string>();

        /// <summary>
        /// Private, so only code inside this class can create instances.
        /// </summary>
        private Tyz() {
        }
    }
}
