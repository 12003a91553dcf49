/*
 * Defines an exception type that carries an integer error code beside its message, plus a holder
 * for a native context and a second native handle. SendWithFlags frees anything held, turns the
 * spec string into a numeric code and asks the platform for a new context. Notify and WriteBuffer
 * then pass that context to native calls that fill the holder's handle. Release frees the context
 * and then the handle, and the finalizer calls Release. Native failures become ProtocolException
 * or ProtocolStateException, with native error text appended to the message.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Codec {
/* helper classes */

    class ProtocolException : Exception {
        internal static char[] delimiters;

        public static string FormatMessage(Exception e) {object text; text = ChunkAccessor.GetExceptionMessage<Exception>(e, 662, 'ʎ'); return (string)text; }

        /// <summary>
        /// A ProtocolException keeps its own code, a SocketException gets a code from FieldBinding,
        /// and anything else falls back to 700.
        /// </summary>
        static int GetErrorCodeFor(Exception e) {
            int code;
            if (e is ProtocolException) {code = ((ProtocolException)e).GetErrorCode();}
            else if (e is SocketException) {code = FieldBinding.GetExternalErrorCode<ExternalException>((SocketException)e, 'Þ', 135);}
            else {code = 700;}
            return code;
            }

        /// <summary>
        /// A wrapped ProtocolException keeps its message text; for any other exception, a resource
        /// prefix is joined to FormatMessage's text.
        /// </summary>
        static string BuildMessage(Exception e) {
            IEquatable<string> message;
            if (e is ProtocolException) {message = ((ProtocolException)e).GetMessageText();}
            else {message = Formatter2.Concat<string, string>(Resources.GetText(1631143203, null, 3), FormatMessage(e), 282, 344);}
            return (string)(object)message;
            }

        /// <summary>
        /// Every constructor chains into the three-argument one, so the string-only constructor
        /// leaves the code at 0 with no inner exception.
        /// </summary>
        int errorCode = 0;
        public ProtocolException(Exception e, int code, string message) : base(message, e) {errorCode = code;}
        public ProtocolException(int e, string message) : this(null, e, message) { }
        public ProtocolException(string e) : this(0, e) { }
        /// <summary>
        /// The code comes from the inner exception, so wrapping a ProtocolException with code 221
        /// keeps 221.
        /// </summary>
        public ProtocolException(Exception e, string message) : this(e, GetErrorCodeFor(e), message) { }
        public ProtocolException(Exception e) : this(e, BuildMessage(e)) { }
        public virtual int GetErrorCode() {
            int code = errorCode;
            return code;
            }
        public virtual string GetMessageText() {
            string text = ChunkAccessor.GetExceptionMessage<Exception>(this, 885, 'ͭ');
            return text;
            }
        }

    sealed class ProtocolStateException : ProtocolException {
        public ProtocolStateException(int e, string message) : base(e, message) { }
        }

    sealed class NativeModuleLoader {
        /// <summary>
        /// A zero handle throws code 271 with the native error text appended, so any handle
        /// returned is nonzero.
        /// </summary>
        internal static IntPtr OpenModule(int flags, string name) {
            IntPtr handle = Platform.OpenNamedHandle(10, 0, IntPtr.Zero, flags, name);
            if ((long)handle == 0) {
                object message = Formatter2.Concat<string, string>(nsoftware.ZenviRio.UIBinder.GetText(1397096263, typeof(ErrorTypes.ErrorRecord), 7), NativeHelpers.GetStringResult(), 33, 99);
                throw new ProtocolException(271, message as string);
                }
            return handle;
            }
        }

    sealed class NativeResource {
        /// <summary>
        /// IntPtr.Zero means no context is held; SendWithFlags fills it by ref.
        /// </summary>
        IntPtr context;
        ConnectionEntry.NativeHandleHolder holder = new ConnectionEntry.NativeHandleHolder();

        internal NativeResource() {
            context = IntPtr.Zero;
            holder.Handle = IntPtr.Zero;
            }

        /// <summary>
        /// Calls Release, so native resources held at collection are freed even without an explicit
        /// call.
        /// </summary>
        ~NativeResource(){
            Release();
            }

        internal IntPtr GetHandle() {IntPtr handle; handle = context; return handle; }
        /// <summary>
        /// Each step frees only nonzero values and then zeroes them, so calling Release again does
        /// nothing.
        /// </summary>
        internal void Release() {FreeContext();
                                 FreeHandle();}

        void FreeContext() {
            if (context != IntPtr.Zero) {
                Platform.ExtendedSecondary(context, 0);
                context = IntPtr.Zero;
                }
            }

        void FreeHandle() {
            if (holder.Handle != IntPtr.Zero) {
                Platform.AlternateHandlers(holder.Handle);
                holder.Handle = IntPtr.Zero;
                }
            }

/* primitive embedded interop routines */

        public static uint MapErrorCode(ref string e) {
            if (CodecHelper.IsEmptyString(e)) {return 1;}
            int index = TextSearch.IndexOf<string>(e, ':', 934, 905);
            if (index > 0) {
                try {
                    uint parsed = NumberParser.ParseUInt32<string>(TextSlice.From<string>(e, index + 1, 136, 133), 733, 712);
                    e = ChunkDecoder.ExtractString<string>(e, 0, index, 'ʡ', 734);
                    return parsed;
                    }
                catch (Exception) {
                    }
                }
            // The checks ignore case and the first match wins; two different names both give 13,
            // and anything unmatched gives 1.
            if (ComparisonDecoder.CompareStrings<string, string>(e, ExceptionFormatter.GetText(1743226248, 10, 0, 2), true, '\u009F', 236) == 0) {return 13;}
            if (ComparisonDecoder.CompareStrings<string, string>(e, nsoftware.core.GenCertDlg.GetText(988553177, 9, 8), true, 'ĕ', 358) == 0) {return 3;}
            if (ComparisonDecoder.CompareStrings<string, string>(e, Labels2.GetText(null, 806254402, 5, null), true, 'ʺ', 713) == 0) {return 18;}
            if (ComparisonDecoder.CompareStrings<string, string>(e, FormatTable.GetText(typeof(Config), 732809248, 5, 'ß'), true, 'Ȏ', 637) == 0) {return 13;}
            if (ComparisonDecoder.CompareStrings<string, string>(e, ByteArrayStream.GetText(1654763032, null, 4), true, 'ǝ', 430) == 0) {return 24;}
            if (string.Compare(e, ExceptionFormatter.GetText(1743225931, 10, 2, 9), true) == 0) {return 12;}
            return 1;
            }

        internal void Send(string spec, string container) {SendWithFlags(spec, container, 0);}

        internal void SendWithFlags(string spec, string container, uint flags) {
            object message;
            // Frees any context and handle already held before asking for a new one.
            Release();
            // When the helper returns 0 for spec, spec becomes null, so MapErrorCode returns 1.
            if (spec != null && SignedDataReader.ComputeHash<string>(spec, 435, 474) == 0) {spec = null;}
            uint code = MapErrorCode(ref spec);
            if (Platform.ExtendedHandlers(ref context, container, spec, code, flags)) {return;}
            // Unless bit 16 is set in flags, this one native error value triggers a single retry
            // with bit 8 added. A failed retry throws code 221, as the other failure path does.
            if ((flags & 16u) != 16u && -2146893802 == NativeHelpers.GetCountResult()) {
                if (Platform.ExtendedHandlers(ref context, container, spec, code, 8u | flags)) {return;}
                message = MessageJoiner.Join<object, string>(ExceptionFormatter.GetText(1743225899, 3, 1, 4), NativeHelpers.GetStringResult(), 719, 'ʹ');
                throw new ProtocolException(221, (string)message);
                }
            message = MessageJoiner.Join<object, string>(ErrorFactory.GetText(5, 1004557768, typeof(CryptoHelper)), NativeHelpers.GetStringResult(), 760, 'ʎ');
            throw new ProtocolException(221, (string)message);
            }

        internal void Notify(int e, uint length) { NotifyWithMode(e, length, 1); }
        /// <summary>
        /// Length sits in the upper 16 bits and mode in the lower 16: length 2048 with mode 1 gives
        /// 134217729. Bits of length above the lowest 16 are shifted out.
        /// </summary>
        internal void NotifyWithMode(int e, uint length, int mode) {
            if (!Platform.ExtendedTertiary(context, e, (length << 16) | (uint)mode, ref holder.Handle)) {throw new ProtocolException(222, ErrorFactory.GetText(4, 1004557782, typeof(LinkChainPair)));}
            }

        /// <summary>
        /// data must not be null. A failure throws ProtocolStateException whose code is the native
        /// count result.
        /// </summary>
        internal void WriteBuffer(byte[] data, uint flags) {
            if (!Platform.LegacyTertiary(context, data, data.Length, IntPtr.Zero, flags, ref holder.Handle)) {throw new ProtocolStateException(NativeHelpers.GetCountResult(), Resources.GetText(1631143362, null, 4));}
            }

        /// <summary>
        /// key and check are unused. value must be a string, and long.Parse throws on null, badly
        /// formatted or out-of-range text.
        /// </summary>
        internal static long ParseLong<T0>(T0 value, int key, char check) where T0 : class {
            return long.Parse((string)(object)value);
            }

        /// <summary>
        /// key and check are unused; the items go straight to AddRange.
        /// </summary>
        internal static void AddColumns<T0>(T0 columns, DataGridViewColumn[] items, short key, char check) where T0 : DataGridViewColumnCollection {
            columns.AddRange(items);
            }
        }
}
