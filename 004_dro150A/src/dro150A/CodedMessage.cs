using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Timers;
using System.Web;

namespace dro150A
{
    /// <summary>
    /// Sealed, so it cannot be derived from, and it adds no members beyond this constructor.
    /// </summary>
    sealed class CodedMessage : AS
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor and does no checking of its own.
        /// </summary>
        public CodedMessage(int code, string message) : base(code, message)
        {
        }
    }
}
