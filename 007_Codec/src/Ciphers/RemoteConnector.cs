/*
 * Loads key values (P, Q, G, public Y and, where present, private X) into DiagnosticLog-derived
 * objects from several encodings: tagged block streams read with BlockReader, length-prefixed
 * fields read with BinaryBuffer, and a DSAParameters structure. Each constructor fills the
 * inherited big-number fields, turns any read failure into a DecodeException with code 280, and
 * calls Initialize with the given name only after every field has been read. Each class's static
 * constructor calls Session.RegisterResourceResolver before the class is first used. The small
 * static helpers run one framework call only when the XOR of their last two arguments equals a
 * fixed constant, and otherwise return a fixed fallback.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace Ciphers
{
    /// <summary>
    /// Decodes a block-encoded key that carries the parameters P, Q and G, an optional Y, and X.
    /// </summary>
    internal sealed class IdentityLoader : DiagnosticLog
    {
        internal IdentityLoader(byte[] data, string name)
        {
            int length;
            try
            {
                var reader = new BlockReader(data);
                var inner = reader;
                try
                {
                    // A failure while resetting or reading the leading length gets its own
                    // message, separate from the message used for later failures.
                    reader.ResetBuffer();
                    length = reader.ReadLength();
                }
                catch (Exception)
                {
                    throw new DecodeException(280, ErrorFormatter.GetMessage(1038539192, null, null, 6));
                }
                var block = reader.ReadBlock();
                // Bit 16 on the current byte marks a wrapped form: the block holds a string label
                // followed by an inner block, and P, Q and G are read from that inner block
                // instead.
                if ((reader.GetCurrentByte() & 16) == 16)
                {
                    var wrapper = new BlockReader((byte[])block);
                    var label = wrapper.ReadString();
                    inner = new BlockReader(wrapper.ReadBlock());
                    block = inner.ReadBlock();
                }
                // The block that becomes P must carry bit 2; otherwise decoding stops.
                if ((inner.GetCurrentByte() & 2) != 2)
                    throw new DecodeException(280, SecureChannel.LookupString(262694132, 5, '\x98', typeof(TextLoader)));
                // P, Q and G come from the inner reader in that order, while the remaining values
                // come from the outer reader.
                P = new BigNumber(1, ((byte[])block));
                Q = new BigNumber(1, inner.ReadBlock());
                G = new BigNumber(1, inner.ReadBlock());
                block = reader.ReadBlock();
                // Bit 4 means the next block is itself a container, so the reader is replaced by
                // one over its contents and the key values are read from there.
                if ((reader.GetCurrentByte() & 4) == 4)
                {
                    reader = new BlockReader(((byte[])block));
                    block = reader.ReadBlock();
                }
                if ((reader.GetCurrentByte() & 2) != 2)
                    throw new DecodeException(280, SecureChannel.LookupString(262694129, 0, '\a', typeof(PacketReader)));
                // If another block follows, the current block is Y and the next one is X; if not,
                // the only block is X and Y stays unset.
                if (reader.CanReadBlock())
                {
                    Y = new BigNumber(1, (byte[])block);
                    block = reader.ReadBlock();
                    if ((reader.GetCurrentByte() & 2) != 2)
                        throw new DecodeException(280, SecureChannel.LookupString(262694128, 1, '\u0092', typeof(GridLayoutReader)));
                }
                X = new BigNumber(1, (byte[])block);
            }
            catch (Exception)
            {
                throw new DecodeException(280, ErrorFormatter.GetMessage(1038539190, null, null, 8));
            }

            Initialize(name);
        }

        static IdentityLoader()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Returns the current Windows identity only when key XOR salt equals 65, for example key
        /// 65 with salt '\0'; any other pair gives null.
        /// </summary>
        internal static WindowsIdentity GetCurrentIdentity(int key, char salt)
        {
            if ((key ^ salt) - 65 != 0)
                return null;
            return WindowsIdentity.GetCurrent();
        }
    }

    /// <summary>
    /// Decodes a block-encoded public key, so only P, Q, G and Y are set and X is never assigned.
    /// </summary>
    internal sealed class KeyBlobReader : DiagnosticLog
    {
        internal sealed class RotationState
        {
            internal int Offset;
            internal RotationState()
            {
            }
        }

        internal KeyBlobReader(byte[] data, string name)
        {
            {
                try
                {
                    var reader = new BlockReader(data);
                    var inner = reader;
                    object block = null;
                    try
                    {
                        reader.ResetBuffer();
                        block = reader.ReadBlock();
                    }
                    catch (Exception)
                    {
                        throw new DecodeException(280, ErrorFormatter.GetMessage(1038539196, null, null, 2));
                    }

                    // Same wrapped-form handling as in IdentityLoader: a label string, then an
                    // inner block holding P, Q and G.
                    if ((reader.GetCurrentByte() & 16) == 16)
                    {
                        var wrapper = new BlockReader(((byte[])block));
                        var label = wrapper.ReadString();
                        inner = new BlockReader(wrapper.ReadBlock());
                        block = inner.ReadBlock();
                    }
                    if ((inner.GetCurrentByte() & 2) != 2)
                        throw new DecodeException(280, SecureChannel.LookupString(262694133, 4, '\x19', typeof(nsoftware.ZenviRio.Utils.ServiceInfo)));
                    P = new BigNumber(1, ((byte[])block));
                    Q = new BigNumber(1, inner.ReadBlock());
                    G = new BigNumber(1, inner.ReadBlock());
                    block = reader.ReadBlock();
                    // Bit pattern 3 marks a block whose first byte is a count of unused bits; that
                    // byte is dropped and the rest is parsed as a block. For example, {0x00, b1,
                    // …, bn} is re-read as b1…bn.
                    if ((reader.GetCurrentByte() & 3) == 3)
                    {
                        var unusedBits = ((byte[])block)[0];
                        reader = new BlockReader(BufferCopier.Copy(((byte[])block), 1, ((byte[])block).Length - 1));
                        block = reader.ReadBlock();
                    }
                    if ((reader.GetCurrentByte() & 2) != 2)
                        throw new DecodeException(280, SecureChannel.LookupString(262694137, 8, '\xB2', typeof(RasConnectionLayout)));
                    // The only value left after P, Q and G is Y.
                    Y = new BigNumber(1, ((byte[])block));
                }
                catch (Exception)
                {
                    throw new DecodeException(280, ErrorFormatter.GetMessage(1038539192, null, null, 6));
                }

                Initialize(name);
            }
        }

        static KeyBlobReader()
        {
            Session.RegisterResourceResolver();
        }
    }

    /// <summary>
    /// Reads a fixed-order binary layout: two 32-bit integers that are skipped, then five bit
    /// arrays.
    /// </summary>
    internal sealed class TextLoader : DiagnosticLog
    {
        public TextLoader(byte[] data, string name)
        {
            {
                var reader = new BinaryBuffer(data);
                try
                {
                    reader.ReadInt32();
                    reader.ReadInt32();
                    // The order here is P, G, Q, Y, X, which differs from the P, Q, G order of the
                    // block-encoded loaders.
                    P = new BigNumber(1, reader.ReadBitArray());
                    G = new BigNumber(1, reader.ReadBitArray());
                    Q = new BigNumber(1, reader.ReadBitArray());
                    Y = new BigNumber(1, reader.ReadBitArray());
                    X = new BigNumber(1, reader.ReadBitArray());
                }
                catch (Exception)
                {
                    throw new DecodeException(280, ErrorFormatter.GetMessage(1038539190, null, null, 8));
                }

                Initialize(name);
            }
        }

        static TextLoader()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Sets the password mask character only when key XOR salt equals 79; otherwise the box is
        /// left unchanged.
        /// </summary>
        internal static void MaskText<T0>(T0 box, char passwordChar, short key, char salt) where T0 : TextBox
        {
            if ((key ^ salt) - 79 == 0)
                box.PasswordChar = passwordChar;
        }

        internal sealed class BuilderHolder
        {
            internal StringBuilder Builder;
            internal BuilderHolder()
            {
            }
        }
    }

    /// <summary>
    /// Reads P, Q, G and Y in sequence from a length-prefixed buffer supplied by the caller; no
    /// private value is read.
    /// </summary>
    internal sealed class FolderLoader : DiagnosticLog
    {
        public FolderLoader(BinaryBuffer data, string name)
        {
            try
            {
                P = new BigNumber(1, data.ReadByteArray());
                Q = new BigNumber(1, data.ReadByteArray());
                G = new BigNumber(1, data.ReadByteArray());
                Y = new BigNumber(1, data.ReadByteArray());
            }
            catch (Exception)
            {
                throw new DecodeException(280, ErrorFormatter.GetMessage(1038539195, null, null, 5));
            }

            Initialize(name);
        }

        static FolderLoader()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Returns the process working directory when key XOR salt equals 36, and null otherwise.
        /// </summary>
        internal static string GetWorkingFolder(char key, short salt)
        {
            if ((key ^ salt) - 36 != 0)
                return null;
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// The argument is cast to string, so passing any other reference type throws
        /// InvalidCastException once the XOR check passes.
        /// </summary>
        internal static string Slice<T0>(T0 text, int start, int length, short key, char salt) where T0 : class
        {
            if ((salt ^ key) - 56 != 0)
                return null;
            return ((string)(object)text).Substring(start, length);
        }

        /// <summary>
        /// A failed check returns true, so on that path callers see the box as read-only.
        /// </summary>
        internal static bool IsReadOnly<T0>(T0 box, short key, int salt) where T0 : TextBoxBase
        {
            if ((key ^ salt) - 111 != 0)
                return true;
            return box.ReadOnly;
        }

        /// <summary>
        /// A failed check returns 0, which GetWeekOfYear never returns for a valid week.
        /// </summary>
        internal static int GetWeekNumber<T0>(T0 calendar, DateTime date, CalendarWeekRule rule, DayOfWeek firstDay, short key, int salt) where T0 : Calendar
        {
            if ((salt ^ key) - 105 != 0)
                return 0;
            return calendar.GetWeekOfYear(date, rule, firstDay);
        }

        /// <summary>
        /// A failed check returns salt itself. For example, key 0 with salt 5 gives 5 XOR 0 = 5,
        /// which is not 118, so the result is 5 and looks like an ordinary comparison result.
        /// </summary>
        internal static int CompareNames<T0, T1>(T0 first, T1 second, bool ignoreCase, short key, int salt) where T0 : class where T1 : class
        {
            if ((key ^ salt) - 118 != 0)
                return salt;
            return string.Compare((string)(object)first, (string)(object)second, ignoreCase);
        }

        /// <summary>
        /// A failed check returns key in place of the hash.
        /// </summary>
        internal static int HashOf<T0>(T0 value, int key, int salt)
        {
            if ((key ^ salt) - 31 != 0)
                return key;
            return ((object)value).GetHashCode();
        }

        internal sealed class ValuePair
        {
            internal BigNumber Primary;
            internal IHandleProvider Secondary;
            internal ValuePair()
            {
            }
        }
    }

    /// <summary>
    /// Public values come from one buffer and X from a second buffer, so a key split across two
    /// sources can be loaded in one step.
    /// </summary>
    internal sealed class LineLoader : DiagnosticLog
    {
        public LineLoader(BinaryBuffer data, BinaryBuffer privateData, string name)
        {
            try
            {
                P = new BigNumber(1, data.ReadByteArray());
                Q = new BigNumber(1, data.ReadByteArray());
                G = new BigNumber(1, data.ReadByteArray());
                Y = new BigNumber(1, data.ReadByteArray());
                X = new BigNumber(1, privateData.ReadByteArray());
            }
            catch (Exception)
            {
                throw new DecodeException(280, ErrorFormatter.GetMessage(1038539194, null, null, 4));
            }

            Initialize(name);
        }

        static LineLoader()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Reads every line of the file at the given path when salt XOR key equals 125, and returns
        /// null otherwise.
        /// </summary>
        internal static string[] ReadLines<T0>(T0 path, int key, char salt) where T0 : class
        {
            if ((salt ^ key) - 125 != 0)
                return null;
            return File.ReadAllLines((string)(object)path);
        }
    }

    /// <summary>
    /// Copies values from a DSAParameters structure. Any field that is null or empty is skipped and
    /// keeps its default, so partial sets, such as public-only keys, are accepted.
    /// </summary>
    internal sealed class KeyParamsLoader : DiagnosticLog
    {
        public KeyParamsLoader(DSAParameters parameters, string name)
        {
            try
            {
                if (parameters.P != null && parameters.P.Length > 0)
                    P = new BigNumber(1, parameters.P);
                if (parameters.Q != null && parameters.Q.Length > 0)
                    Q = new BigNumber(1, parameters.Q);
                if (parameters.G != null && parameters.G.Length > 0)
                    G = new BigNumber(1, parameters.G);
                if (parameters.Y != null && parameters.Y.Length > 0)
                    Y = new BigNumber(1, parameters.Y);
                if (parameters.X != null && parameters.X.Length > 0)
                    X = new BigNumber(1, parameters.X);
            }
            catch (Exception)
            {
                throw new DecodeException(280, ErrorFormatter.GetMessage(1038539193, null, null, 7));
            }

            Initialize(name);
        }

        static KeyParamsLoader()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Looks up a method by name and parameter types on the given type when salt XOR key equals
        /// 62, and returns null otherwise.
        /// </summary>
        internal static MethodInfo FindMethod<T0, T1>(T0 type, T1 name, Type[] types, char key, char salt) where T0 : Type where T1 : class
        {
            if ((salt ^ key) - 62 != 0)
                return null;
            return type.GetMethod((string)(object)name, types);
        }

        /// <summary>
        /// Moves the tab page only when salt XOR key equals 97; otherwise the page keeps its
        /// location.
        /// </summary>
        internal static void SetLocation<T0>(T0 page, Point location, char key, int salt) where T0 : TabPage
        {
            if ((salt ^ key) - 97 == 0)
                page.Location = location;
        }
    }
}
