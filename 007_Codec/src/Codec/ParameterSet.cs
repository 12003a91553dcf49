/*
 * Carries four BigNumber values as request arguments. The first two constructor arguments are
 * stored in a XteaDecryptor.CipherContext as Buffer and Keys and are read back through
 * GetFirstItem and GetSecondItem. The last two are plain fields read by GetFirst and GetSecond.
 */
namespace Codec
{
    internal sealed class ParameterSet : IRequestArgs
    {
        private BigNumber first;

        private BigNumber second;

        private XteaDecryptor.CipherContext context;

        public ParameterSet(BigNumber firstItem, BigNumber secondItem, BigNumber firstValue, BigNumber secondValue)
        {
            this.context = new XteaDecryptor.CipherContext();
            this.context.Buffer = null;
            this.context.Keys = null;
            this.first = null;
            this.second = null;
            this.context.Buffer = firstItem;
            this.context.Keys = secondItem;
            this.first = firstValue;
            this.second = secondValue;
        }

        public BigNumber GetFirstItem()
        {
            // The as cast returns null if Buffer holds something other than a BigNumber.
            return this.context.Buffer as BigNumber;
        }

        public BigNumber GetSecondItem()
        {
            return this.context.Keys as BigNumber;
        }

        public BigNumber GetFirst()
        {
            return this.first;
        }

        public BigNumber GetSecond()
        {
            return this.second as BigNumber;
        }

        static ParameterSet()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// A bare holder for one byte array, reached directly through Data.
        /// </summary>
        internal sealed class Holder
        {
            internal byte[] Data;

            internal Holder()
            {
            }
        }
    }
}
