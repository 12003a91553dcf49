/*
 * Splits a string into tokens on a set of delimiter characters, and lists local IP addresses read
 * back from a socket control call. ParserBase steps a cursor through an ArrayList; HostNameParser
 * overrides HasMore and ReadNext to walk its input string instead, keeping the scan position in a
 * ChunkState between calls. AddressResolver fills a native buffer from the socket and turns each
 * address entry into an IPAddress.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Hashing
{
    internal class ParserBase
    {
        internal int Length;
        internal string Input;
        internal string Source;
        internal char CurrentChar;
        /// <summary>
        /// Holds the list being enumerated and the next index to read; a null list means there is
        /// nothing to enumerate.
        /// </summary>
        private ItemSource.Cursor cursor = new ItemSource.Cursor();

        internal ParserBase()
        {
            cursor.Index = 0;
            cursor.Items = null;
        }

        public virtual object ReadNext()
        {
            // Throws StorageException when no list has been set, so with the constructor's null
            // list every base ReadNext call throws.
            if (cursor.Items == null || cursor.Index > StructReader.CountItems<ArrayList>(cursor.Items, 570, 596))
            {
                throw new StorageException();
            }
            ArrayList items = cursor.Items;
            int index = cursor.Index;
            // The index is advanced before the item is fetched, so each call consumes one
            // position.
            cursor.Index = index + 1;
            return Decoder.GetListItem<ArrayList>(items, index, 'N', 95);
        }

        public virtual bool HasMore()
        {
            if (cursor.Items == null)
            {
                return false;
            }
            // With no list set this returns false.
            return cursor.Index < StructReader.CountItems<ArrayList>(cursor.Items, 946, 988);
        }

        [System.Security.SecuritySafeCritical]
        static ParserBase()
        {
            // Runs once, before the type is first used.
            ControlPropertySetters.HookResourceResolve();
        }

        [System.Security.SecuritySafeCritical]
        internal static string Concatenate<T0, T1, T2>(T0 first, T2 second, T1 third, short key, char salt)
            where T0 : class
            where T1 : class
            where T2 : class
        {
            // Each argument is cast to string, so a non-string argument throws
            // InvalidCastException; the output order follows the parameter order first, second,
            // third.
            return string.Concat((string)(object)first, (string)(object)second, (string)(object)third);
        }

        internal sealed class ParserState
        {
            internal KeyStreamGenerator Cursor;

            internal ParserState()
            {
            }
        }
    }

    internal sealed class HostNameParser : ParserBase
    {
        /// <summary>
        /// Offset is where scanning resumes, and Length caches the position HasRemaining found
        /// after skipping delimiters, with -1 meaning nothing is cached. IsLast forces a fresh
        /// skip, and IsFirst makes delimiters come back as tokens.
        /// </summary>
        private TrailerReader.ChunkState state;

        /// <summary>
        /// Stores the largest delimiter character in CurrentChar, so scans can reject any character
        /// above it without searching Source.
        /// </summary>
        private void UpdateMaxDelimiter()
        {
            if (Source == null)
            {
                CurrentChar = '\0';
                return;
            }
            char max = '\0';
            for (int i = 0; i < ChunkWriter.ComputeKey<string>(Source, 'ƀ', 390); i++)
            {
                char c = GuardedStream.CharAt<string>(Source, i, 59, 100);
                if (max < c)
                {
                    max = c;
                }
            }
            CurrentChar = max;
        }

        /// <summary>
        /// When returnDelimiters is true, delimiters are not skipped and each one is returned as
        /// its own one-character token.
        /// </summary>
        internal HostNameParser(string text, string delimiters, bool returnDelimiters)
        {
            state.Offset = 0;
            state.Length = -1;
            state.IsLast = false;
            if (text == null)
            {
                text = CbcCipher.DecodeString(4, '$', 1103844200);
            }
            Input = text;
            Length = ChunkWriter.ComputeKey<string>(text, 'ɸ', 638);
            Source = delimiters;
            state.IsFirst = returnDelimiters;
            UpdateMaxDelimiter();
        }

        internal HostNameParser(string text, string delimiters)
            : this(text, delimiters, false) { }

        private int SkipDelimiters(int startPosition)
        {
            if (Source == null)
            {
                // A parser created with null delimiters throws on its first scan.
                throw new NullReferenceException();
            }
            int position = startPosition;
            // When delimiters are returned as tokens, nothing is skipped and the start position
            // comes back unchanged.
            while (!state.IsFirst && position < Length)
            {
                char c = GuardedStream.CharAt<string>(Input, position, 345, 262);
                // The CurrentChar check comes first, so characters above every delimiter skip the
                // Source search.
                if (c > CurrentChar || NativeImports.IndexOf<string>(Source, c, 733, 711) < 0)
                {
                    break;
                }
                position++;
            }
            return position;
        }

        private int ScanToken(int startPosition)
        {
            int position = startPosition;
            while (position < Length)
            {
                char c = GuardedStream.CharAt<string>(Input, position, 403, 460);
                if (c <= CurrentChar && NativeImports.IndexOf<string>(Source, c, 426, 432) >= 0)
                {
                    break;
                }
                position++;
            }
            // An empty scan means the token starts on a delimiter; in delimiter-returning mode
            // that single delimiter becomes the token.
            if (state.IsFirst && startPosition == position)
            {
                char c = GuardedStream.CharAt<string>(Input, position, 165, 250);
                if (c <= CurrentChar && NativeImports.IndexOf<string>(Source, c, 30, 4) >= 0)
                {
                    position++;
                }
            }
            return position;
        }

        internal bool HasRemaining()
        {
            // The position after the skipped delimiters is cached in state.Length, so ReadText can
            // reuse it instead of scanning again.
            state.Length = SkipDelimiters(state.Offset);
            return state.Length < Length;
        }

        internal string ReadText()
        {
            // With text "a,,b" and delimiters ",": the first read uses the cached 0 and scans to
            // 1, giving "a". The next read has no cache, skips from 1 to 3, and scans to 4, giving
            // "b".
            state.Offset = state.Length >= 0 && !state.IsLast ? state.Length : SkipDelimiters(state.Offset);
            state.IsLast = false;
            state.Length = -1;
            if (state.Offset >= Length)
            {
                // Reading past the last token throws a plain Exception, so callers should check
                // HasMore first.
                throw new Exception();
            }
            int start = state.Offset;
            state.Offset = ScanToken(state.Offset);
            return CbcCipher.ExtractSubstring<string>(Input, start, state.Offset - start, 'J', 93);
        }

        public override bool HasMore()
        {
            bool result = HasRemaining();
            return result;
        }

        public override object ReadNext()
        {
            object result = ReadText();
            return result;
        }

        [System.Security.SecuritySafeCritical]
        static HostNameParser()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        [System.Security.SecuritySafeCritical]
        internal static string FormatNumber<T0>(ref int value, T0 format, char key, short salt)
            where T0 : class
        {
            // Formats the referenced int using the given format string; the int itself is not
            // changed.
            return value.ToString((string)(object)format);
        }
    }

    internal sealed class AddressResolver
    {
        internal static ArrayList ResolveAddresses(bool ipv6)
        {
            // The native buffer is freed only at the end of the method.
            IntPtr buffer = FrameReader.AllocateBuffer(2048, 696, 742);
            ArrayList addresses = new ArrayList();
            Socket socket = null;
            if (ipv6)
            {
                socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.IP);
            }
            else
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
            }
            byte[] data = new byte[2048];
            // The control call writes its result into data, which is then copied into the native
            // buffer for pointer-based reading.
            ValueCodec.ControlSocket<Socket>(socket, 1207959574, new byte[0], data, 'Γ', 'υ');
            ReceiveBuffer2.CopyToPointer(data, 0, buffer, data.Length, 40, 'y');
            // The first 32-bit value is the entry count, and the entries begin one pointer width
            // in.
            int count = CipherFactory.ReadInt32(buffer, 0, 104, 108);
            int offset = CipherBase.GetPointerSize(567, 609);
            for (int i = 0; i < count; i++)
            {
                // Each entry starts with a pointer to a socket address structure.
                IntPtr socketAddress = AppException.ReadPointer(
                    new IntPtr(DefaultCodec.ToInt64(ref buffer, 858, '\u0324') + offset),
                    819,
                    893
                );
                IPAddress address;
                if (ipv6)
                {
                    byte[] bytes = new byte[16];
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        // The 16 IPv6 address bytes sit at offset 8 of the structure, and the
                        // scope id is read as a 32-bit value at offset 24.
                        bytes[j] = ServiceStatusBlob.ReadByteAt(socketAddress, 8 + j, 590, 589);
                    }
                    address = new IPAddress(bytes);
                    AddressScopeHelper.SetScope<IPAddress>(
                        address,
                        CipherFactory.ReadInt32(socketAddress, 24, 804, 800),
                        419,
                        447
                    );
                }
                else
                {
                    byte[] bytes = new byte[4];
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        // The 4 IPv4 address bytes sit at offset 4 of the structure.
                        bytes[j] = ServiceStatusBlob.ReadByteAt(socketAddress, 4 + j, 676, 679);
                    }
                    address = new IPAddress(bytes);
                }
                addresses.Add(address);
                // Each entry is two pointer-sized fields, so on a 64-bit process the offset moves
                // by 16 bytes per address.
                offset += IntPtr.Size * 2;
            }
            Marshal.FreeHGlobal(buffer);
            return addresses;
        }

        public AddressResolver() { }

        [System.Security.SecuritySafeCritical]
        static AddressResolver()
        {
            ControlPropertySetters.HookResourceResolve();
        }
    }
}
