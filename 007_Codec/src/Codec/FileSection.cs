/*
 * Builds a key object from a binary blob: after skipping a leading 32-bit integer, it reads six
 * values with ReadBits and stores them in the numbered fields, then calls Initialize with the
 * identifier. Any read or conversion failure becomes a WrappedException with code 280. Each static
 * helper makes its framework call only when key XOR selector equals a fixed value, and otherwise
 * returns null.
 */
namespace Codec {
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security;

    internal sealed class FileSection : ExtendedHandler {
        public FileSection(byte[] data, string identifier) {
            try {
                BinaryBuffer reader = new BinaryBuffer(data);
                // The leading integer is read only to move past it, so that the six values below
                // start at the right offset.
                reader.ReadInt32();
                // The order of the fields matters: the values are read in this order and stored
                // out of their numbered order, so changing it would swap which number goes into
                // which field.
                this.Secondary = new BigNumber(1, reader.ReadBits());
                this.Tertiary = new BigNumber(1, reader.ReadBits());
                base.Primary = new BigNumber(1, reader.ReadBits());
                base.Octonary = new BigNumber(1, reader.ReadBits());
                this.Quinary = new BigNumber(1, reader.ReadBits());
                base.Quaternary = new BigNumber(1, reader.ReadBits());
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get('ì', 10, 2043366606, 1));
            }
            // Initialize runs only after all fields are set, and it is outside the try, so its
            // exceptions are not wrapped.
            this.Initialize(identifier);
        }

        [SecuritySafeCritical]
        internal static string ReadUnicodeString(IntPtr pointer, char key, int selector) {
            // Worked check: a key of ' ' (32) with selector 6 gives 32 ^ 6 = 38, so the pointer is
            // read. Any other pair returns null.
            if ((selector ^ key) == 38) {
                return Marshal.PtrToStringUni(pointer);
            }
            return null;
        }

        [SecuritySafeCritical]
        internal static FileStream OpenFile<TPath>(TPath path, FileMode mode, FileAccess access, FileShare share, char key, int selector) where TPath : class {
            // The path is cast to string at run time, so a TPath that is not a string throws
            // InvalidCastException.
            if ((selector ^ key) == 24) {
                return File.Open((string) (object) path, mode, access, share);
            }
            return null;
        }

        [SecuritySafeCritical]
        static FileSection() {
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
