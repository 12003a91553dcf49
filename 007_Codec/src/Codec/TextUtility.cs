/*
 * Holds two encrypt and decrypt entry points that always throw System.Exception with a message
 * from CertificateTransform.DecodeString. It also holds a whitespace test that returns true
 * whenever seed ^ key is not 96.
 */
namespace Codec {
    internal sealed class TextUtility {
        public static byte[] EncryptNotImplemented(byte[] data, byte[] key)
        {
            throw new System.Exception(CertificateTransform.DecodeString(699238923,
 null, 20, 6));
        }
        public static byte[] DecryptNotImplemented(byte[] data, byte[] key)
        {
            throw new System.Exception(CertificateTransform.DecodeString(699238920, null
, 5, 5));
        }
        static TextUtility()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
        internal static bool IsWhiteSpaceChar(char value, char key, char seed)
        {
            if ((seed ^ key) - 96 != 0)
            {
                return true;
            }
            return char.IsWhiteSpace(value);
        }
    }
}
