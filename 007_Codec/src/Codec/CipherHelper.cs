/*
 * Runs one transform over a whole buffer. DecryptBlock refuses to work once
 * TextBufferBase.isClosed is set. Otherwise it builds an AesCipher, applies the key size and PKCS7
 * padding, creates a transform from key and iv, and returns TransformFinalBlock's output over all
 * of data.
 */
namespace Codec {
    internal sealed class CipherHelper {
        internal static char[] CharTable;
        public static byte[] DecryptBlock(byte[] data, byte[] key, byte[] iv, int keySize)
        {
            // Checked before any algorithm is built, so a closed state fails fast with
            // CryptographicException.
            if (TextBufferBase.isClosed)
            {
                throw new
 System.Security.Cryptography.CryptographicException(StringPool.Get(7, 1902179161, 8));
            }
            System.Security.Cryptography.SymmetricAlgorithm algorithm;
            algorithm = new AesCipher();
            XteaEncryptor.ConfigureAlgorithm<System.Security.Cryptography.SymmetricAlgorithm>(algorithm, keySize, 729, 741);
            CipherConfigurator.SetPadding<System.Security.Cryptography.SymmetricAlgorithm>(algorithm, System.Security.Cryptography.PaddingMode.PKCS7, '\u0310', 813);
            object transform;
            transform = RsaKeyLoader.CreateTransform<System.Security.Cryptography.SymmetricAlgorithm>(algorithm, key, iv, 443, 511);
            object result;
            result = (transform as System.Security.Cryptography.ICryptoTransform).TransformFinalBlock(data, 0, data.Length);
            return result as byte[];
        }
    }
}
