/*
 * Subclass of KNj that adds only constructors forwarding to the base; the parameterless one passes
 * code 0.
 */
using System.Data.Common;
using System.Security;

namespace dro150Q
{
    internal class KNZ : KNj
    {
        // Methods
        public KNZ() : base(0) { }

        public KNZ(int code, string message) : base(code, message) { }

        public KNZ(string message) : base(message) { }
    }
}
