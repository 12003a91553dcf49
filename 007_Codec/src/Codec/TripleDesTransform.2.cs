/*
 * Three-key block transform over 8-byte blocks. The constructor loads three 32-word subkey arrays
 * from 8-byte slices of the key, and ProcessBlock sends bj through DesBlockProcessor with them. It
 * also contains static wrappers for copying chars from unmanaged memory and for checking whether a
 * stream can seek.
 */
namespace Codec {
    using System;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Runtime.InteropServices;

    internal sealed class TripleDesTransform : BlockCipherBase {
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        internal struct KeySchedule {
            internal uint[] Subkeys;
        }

        private uint[] firstSubkeys;
        private uint[] thirdSubkeys;
        internal TripleDesTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, 8, 8, mode, padding) {
            firstSubkeys = new uint[32];
            Ⴍ = new uint[32];
            thirdSubkeys = new uint[32];
            KeyLoader.Ⴄ(key, 0, firstSubkeys);
            KeyLoader.Ⴄ(key, 8, Ⴍ);
            // A 24-byte key gives three separate schedules from offsets 0, 8 and 16; any other
            // length, such as 16 bytes, reuses the first schedule as the third.
            if (key.Length == 24) {
                thirdSubkeys = new uint[32];
                KeyLoader.Ⴄ(key, 16, thirdSubkeys);
            }
            else
                thirdSubkeys = firstSubkeys;
            bf = true;
            bg = true;
        }

        protected override void ProcessBlock() {
            // CFB and OFB go through the forward EncryptBlock path; every other mode goes through
            // DecryptBlock.
            if (bl == CipherMode.CFB || bl == CipherMode.OFB) {
                DesBlockProcessor.EncryptBlock(bj, firstSubkeys, Ⴍ, thirdSubkeys);
            }
            else {
                DesBlockProcessor.DecryptBlock(bj, firstSubkeys, Ⴍ, thirdSubkeys);
            }
        }

        [System.Security.SecuritySafeCritical]
        static TripleDesTransform() { ResourceDecoder.RegisterResourceResolver(); }

        [System.Security.SecuritySafeCritical]
        internal static void CopyFromPointer(IntPtr source, char[] destination, int startIndex, int length, char tag1, char tag2) {
            Marshal.Copy(source, destination, startIndex, length);
        }

        [System.Security.SecuritySafeCritical]
        internal static bool CheckSeekable<T>(T stream, char tag1, char tag2) where T : Stream {
            return stream.CanSeek;
        }
    }
}
