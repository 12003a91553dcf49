/*
 * Subclass of KNj whose only constructor passes a code and message to the base.
 */
using System.Data.Common;
using System.Security;

namespace dro150Q
{
    internal class KNf : KNj
    {
        // Methods
        public KNf(int code, string message) : base(code, message) { }
    }
}
