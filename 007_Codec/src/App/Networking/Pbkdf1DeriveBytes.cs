using System.Runtime.InteropServices;

namespace App.Networking
{
    internal sealed class Pbkdf1DeriveBytes : ByteTransform
    {
        private string hashName;

        public Pbkdf1DeriveBytes()
        {
            hashName = "SHA1";
        }

        public void SetHashAlgorithmName(string value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            hashName = value;
        }

        public override byte[] Transform(byte[] rgbSeed, int cbReturn)
        {
            if (rgbSeed == null)
            {
                throw new System.ArgumentNullException("rgbSeed");
            }
            if (cbReturn < 0)
            {
                throw new System.ArgumentOutOfRangeException("Argument cannot be neagtive (cbReturn).");
            }
            byte[] rgb = new byte[cbReturn];
            System.Security.Cryptography.HashAlgorithm hash = CryptoHelpers.CreateHashAlgorithm(hashName);

            byte[] rgbCounter = new byte[4];
            int cbHash = CryptoHelpers.GetHashSize(hash) / 8;
            int uCounter = 0;
            int uPos = 0;

            while (uPos < cbReturn)
            {
                rgbCounter[0] = ((byte)(uCounter >> 24));
                rgbCounter[1] = ((byte)(uCounter >> 16));
                rgbCounter[2] = ((byte)(uCounter >> 8));
                rgbCounter[3] = ((byte)uCounter);

                byte[] inbuff = new byte[rgbSeed.Length];
                hash.TransformBlock(rgbSeed, 0, rgbSeed.Length, inbuff, 0);

                hash.TransformFinalBlock(rgbCounter, 0, 4);
                byte[] baHashedCounter = CryptoHelpers.GetHashValue(hash);

                if (cbHash <= cbReturn - uPos)
                {
                    System.Array.Copy(baHashedCounter, 0, rgb, uPos, cbHash);
                }
                else
                {
                    System.Array.Copy(baHashedCounter, 0, rgb, uPos, cbReturn - uPos);
                }
                hash.Initialize();
                uCounter++;
                uPos += cbHash;
            }

            return rgb;
        }
        [StructLayout(LayoutKind.Auto)]
        internal struct StateBlock
        {
            internal uint[] words;
        }
    }
}
