/*
 * Builds a key holder from a DSAParameters structure. It copies P, Q, G, Y and X into Prime,
 * SubPrime, Generator, PublicKey and PrivateKey when each is present, then attaches the name.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace Codec
{
    internal sealed class DsaKeyImporter : KeyHolderBase
    {
        [System.Security.SecuritySafeCritical]
        static DsaKeyImporter()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        public DsaKeyImporter(DSAParameters parameters, string name)
        {
            try
            {
                // A null or empty array leaves the field at its null default. For example,
                // parameters without X give a holder whose PrivateKey is null, and a missing P
                // makes GetLength return 0.
                if (parameters.P != null && parameters.P.Length > 0)
                {
                    Prime = new BigNumber(1, parameters.P);
                }

                if (parameters.Q != null && parameters.Q.Length > 0)
                {
                    SubPrime = new BigNumber(1, parameters.Q);
                }

                if (parameters.G != null && parameters.G.Length > 0)
                {
                    Generator = new BigNumber(1, parameters.G);
                }

                if (parameters.Y != null && parameters.Y.Length > 0)
                {
                    PublicKey = new BigNumber(1, parameters.Y);
                }

                if (parameters.X != null && parameters.X.Length > 0)
                {
                    PrivateKey = new BigNumber(1, parameters.X);
                }
            }
            catch (Exception)
            {
                // Any conversion failure becomes a single WrappedException, and Attach is skipped.
                throw new WrappedException(280, ErrorMessages.Get('¢', 15, 2043366604, 3));
            }

            this.Attach(name);
        }

        [System.Security.SecuritySafeCritical]
        internal static int GetDayOfMonth(ref DateTime date, int key1, char key2)
        {
            // Returns the day of the month of the referenced date, from 1 to 31.
            return date.Day;
        }

        [System.Security.SecuritySafeCritical]
        internal static void RemoveItems<T>(T list, int index, int count, char key1, int key2) where T : ArrayList
        {
            list.RemoveRange(index, count);
        }
    }
}
