/*
 * Static helpers: DecryptPayload runs a PKCS7-padded symmetric transform over a complete buffer.
 * The other methods each wrap a single framework call behind a guard that compares key XOR seed
 * with a fixed constant, returning a default or null when they differ. The static constructor
 * calls EnsureInitialized before any member runs.
 */
namespace Codec {
    internal sealed class CryptoHelpers {
        public static byte[] DecryptPayload(byte[] data, byte[]
 key, byte[] iv)
        {
            object ivCopy;
            System.IDisposable algorithm;
            System.IDisposable transform;
            algorithm = CipherAccess.CreateAlgorithm(Checker.Decode(null, 915542208, 8));
            CipherConfigurator.SetPadding<System.Security.Cryptography.SymmetricAlgorithm>((System.
 Security.Cryptography.SymmetricAlgorithm)algorithm, System.Security.Cryptography.PaddingMode.PKCS7, 'ø', 197);
            // The transform receives a fresh array of iv.Length bytes rather than iv itself; a
            // null iv throws here.
            ivCopy = new byte[iv.Length];
            nsoftware.ZenviRio.UIBinder.BinderItem.CopyArray<System.Array, System.Array>(iv, 0, ivCopy as byte[], 0, iv.Length, 743, 729);
            transform = RsaKeyLoader.CreateTransform<System.Security.Cryptography.SymmetricAlgorithm>(algorithm as
 System.Security.Cryptography.SymmetricAlgorithm, key, ivCopy as byte[], 520, 588);
            object result;
            // Processes data from offset 0 through data.Length in one call, so the whole payload
            // must be present.
            result = (transform as System.Security.Cryptography.ICryptoTransform).TransformFinalBlock(data, 0, data.Length);
            return result as byte[];
        }
        static
 CryptoHelpers()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
        internal static System.DateTime AddHoursTo(ref System.DateTime value, double hours, short key, int seed)
        {
            System.DateTime result;
            // Only proceeds when key ^ seed equals 50, for example key 0 and seed 50; otherwise it
            // returns default(DateTime). value is read but never changed even though it is passed
            // by ref.
            if ((key ^ seed) - 50 != 0)
            {
                result = default(System.DateTime);
                return result;
            }
            result = value.AddHours(hours);
            return result;
        }
        internal
 static System.Reflection.PropertyInfo FindProperty<T0, T1>(T1 type, T0 name, int seed, char key) where T0 : class where T1 : System.Type
        {
            System.Reflection.MemberInfo property;
            // Needs key ^ seed == 105; name is cast to string, so a non-string name throws
            // InvalidCastException on this path.
            if ((key ^ seed) - 105 != 0)
            {
                property = null;
            }
            else
            {
                property = type.GetProperty((string)(object)name);
            }
            return property as System.Reflection.PropertyInfo;
        }
        internal static System.IAsyncResult BeginInvokeOn<T0, T1>(T1 control, T0
 method, int seed, short key) where T0 : System.Delegate where T1 : System.Windows.Forms.Control
        {
            object result;
            // Needs seed ^ key == 114; otherwise null is returned and nothing is queued on the
            // control.
            if ((seed ^ key) - 114 == 0)
            {
                result = control.BeginInvoke((System.Delegate)method);
            }
            else
            {
                result = null;
            }
            return result as System.IAsyncResult;
        }
    }
}
