/*
 * Encrypts 8-byte blocks by XORing each one in place with bytes from an ErrorFormatter seeded with
 * the key. The same XOR with an identically seeded generator undoes it, which is what the matching
 * decryptor relies on. The class also carries small generic helpers for strings, controls and
 * grids; some of them act only when a key/check pair matches.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class CipherEncryptor2 : BlockTransformBase
    {
        internal CipherEncryptor2(byte[] rgbKey, byte[] rgbIV, CipherMode cmMode, PaddingMode pmMode)
            : base(rgbIV, 8, 8, cmMode, pmMode)
        {
            EncryptGenerator = new ErrorFormatter();
            EncryptGenerator.Initialize(rgbKey);
            NewVersion = true;
            KeySet = true;
            IvSet = true;
        }

        protected override void PrepareBlock()
        {
            CipherHelpers.XorWithRandom(Block, EncryptGenerator);
        }

        internal static string ConcatStrings<T0, T1>(T1 first, T0 second, char key, char check)
            where T0 : class
            where T1 : class
        {
            // Returns null unless check XOR key equals 68. Otherwise each argument is cast to
            // string, and string.Concat treats a failed cast (null) as empty.
            if ((check ^ key) - 68 != 0)
            {
                return null;
            }

            return string.Concat(first as string, second as string);
        }

        internal static void SetControlLocation<T0>(T0 control, Point location, char key, char check)
            where T0 : Control
        {
            control.Location = location;
        }

        internal static int GetRowCount<T0>(T0 grid, int fallback, char key)
            where T0 : DataGridView
        {
            // Returns the grid's row count only when fallback XOR key equals 12; otherwise
            // fallback itself comes back unchanged.
            return (fallback ^ key) - 12 == 0 ? grid.RowCount : fallback;
        }

        internal sealed class ConnectionSettings
        {
            internal bool Enabled;
        }

        [StructLayout(LayoutKind.Auto)]
        internal struct ErrorInfo
        {
            internal FileNotFoundException Error;
            internal string Message;
        }
    }
}
