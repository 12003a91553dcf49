/*
 * Declares CertificateContext, an IntegerDecoder subtype with only a parameterless constructor,
 * and its nested field holder CertificateState.
 */
using Hashing;
using System.Security;
using System.Security.Cryptography;
using System.Net.Sockets;


namespace Hashing
{

    #region Auxillary Types

    internal sealed class CertificateContext : IntegerDecoder
    {
        public CertificateContext()
        {
        }

        [SecuritySafeCritical]
        static CertificateContext()
        {
            // Being in a static constructor, this runs once, before the type is first used.
            ControlPropertySetters.HookResourceResolve();
        }

        /// <summary>
        /// Plain field bag with no behaviour; every field starts at its default: null, zero or
        /// false.
        /// </summary>
        internal sealed class CertificateState
        {
            internal CryptoRecord Session;
            internal int Length;
            internal int Offset;
            internal int Index;
            internal int Count;
            internal string Subject;
            internal string Issuer;
            internal string Thumbprint;
            internal string Serial;
            internal string Alias;
            internal bool IsValid;
            internal byte[] Signature;
            internal nsoftware.core.ICertmgrEvents Events;

            internal CertificateState()
            {
            }
        }
    }
    #endregion //Auxillary Types
}
