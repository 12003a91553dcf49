/*
 * Shared base for the key importers. It holds the five values that each subclass constructor fills
 * and reports the key size from Prime.
 */
using System.Net;
using System.Windows.Forms;

namespace Codec
{
    internal abstract class KeyHolderBase : HandlerBase
    {
        /// <summary>
        /// Gives the bit length of Prime, or 0 while Prime is still null.
        /// </summary>
        public override int GetLength()
        {
            if (Prime != null)
                return Prime.BitLength();

            return 0;
        }

        protected internal BigNumber PrivateKey = null;

        protected internal BigNumber Prime = null;

        protected internal BigNumber SubPrime = null;

        protected internal BigNumber Generator = null;

        protected internal BigNumber PublicKey = null;

        // <summary>
        // Protected constructor to prevent instantiation.
        // </summary>
        protected internal KeyHolderBase()
            : base()
        {
            // Every holder gets Status 2 before the subclass constructor starts parsing.
            base.Status = (byte)2;
        }

        [System.Security.SecuritySafeCritical]
        internal static string LookupHostName(int key1, char key2)
        {
            return Dns.GetHostName();
        }

        [System.Security.SecuritySafeCritical]
        internal static void SetDialogDirectory<T>(T form, DialogResult result, short key1, char key2) where T : Form
        {
            form.DialogResult = result;
        }
    }
}
