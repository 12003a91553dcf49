/*
 * Checks an EdDSA algorithm code and keeps it for the Ed key classes, which use the code to pick
 * the OID they encode.
 */
namespace App.Networking
{
    internal sealed class EdDsaAlgorithm
    {
        private WindowUpdateFrame.ErrorInfo algorithmInfo = new WindowUpdateFrame.ErrorInfo();
        /// <summary>
        /// Only codes 3 through 6 are accepted; anything else throws CryptoException 280 before any
        /// state is set.
        /// </summary>
        public EdDsaAlgorithm(int algorithm)
        {
            if (algorithm != 3 && algorithm != 4 && algorithm != 5 && algorithm != 6)
            {
                throw new CryptoException(280, "Invalid EdDSA algorithm.");
            }

            this.algorithmInfo.Code = algorithm;
        }

        public int GetAlgorithm()
        {
            return this.algorithmInfo.Code;
        }

        internal sealed class KeyBytes
        {
            internal byte[] Data;
        }
    }
}
