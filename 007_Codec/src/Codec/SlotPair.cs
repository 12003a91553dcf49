/*
 * Carries four BigNumber values as request arguments, with left and right in fields and the other
 * two in a CipherContext's Buffer and Keys. It also offers two static helpers, one for reading a
 * character and one for an address's scope id.
 */
using System.Net;

namespace Codec
{
    internal sealed class SlotPair : IRequestArgs
    {
        private BigNumber left;

        private BigNumber right;

        private XteaDecryptor.CipherContext context;

        /// <summary>
        /// Argument order matters: left and right come first, then the two values that GetFirstItem
        /// and GetSecondItem return.
        /// </summary>
        public SlotPair(BigNumber leftValue, BigNumber rightValue, BigNumber firstItem, BigNumber secondItem)
        {
            this.context = new XteaDecryptor.CipherContext();
            this.left = null;
            this.right = null;
            this.context.Buffer = null;
            this.context.Keys = null;
            this.left = leftValue;
            this.right = rightValue;
            this.context.Buffer = firstItem;
            this.context.Keys = secondItem;
        }

        public BigNumber GetLeft()
        {
            return this.left;
        }

        public BigNumber GetRight()
        {
            return this.right;
        }

        public BigNumber GetFirstItem()
        {
            return this.context.Buffer;
        }

        public BigNumber GetSecondItem()
        {
            return this.context.Keys as BigNumber;
        }

        static SlotPair()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// The cast goes through object to string, so a T that is not a string throws
        /// InvalidCastException. An index outside 0 to Length-1 throws IndexOutOfRangeException.
        /// </summary>
        internal static char ReadChar<T>(T text, int index, char key1, char key2) where T : class
        {
            return ((string)(object)text)[index];
        }

        /// <summary>
        /// ScopeId applies to IPv6 addresses, and IPAddress throws SocketException when it is read
        /// on an IPv4 address.
        /// </summary>
        internal static long GetScopeId<T>(T address, short key1, int key2) where T : IPAddress
        {
            return address.ScopeId;
        }
    }
}
