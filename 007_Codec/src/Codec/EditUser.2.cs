/*
 * Defines three StreamDecoder subclasses and several static helpers that pass straight through to
 * platform calls, ignoring their trailing key and check arguments. CertificateWorker and
 * FileDialogHelper write their Payload as an octet string or a bit string, passing their own Level
 * to the write. ProtocolHandlerBase is an abstract container that decodes a run of children. It
 * keeps creating or resuming children until its Pending flag is set, either because the consumed
 * byte count reaches Length or, when Escaped, because two zero bytes follow. Each class's static
 * constructor calls EnsureInitialized before the class is first used.
 */
namespace Codec {
    using System;
    using System.Windows.Forms;

    internal sealed class CertificateWorker : StreamDecoder {
        public CertificateWorker() {
            Level = 12;
        }
        public override void WriteTo(ByteCursor e) {
            e.WriteOctetString(Payload, Level);
        }
        static CertificateWorker() {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
        internal static DateTime GetCurrentTime(char key, int check) {
            DateTime result = DateTime.Now;
            return result;
        }
        internal static DateTime GetCertificateExpiry<T0>(T0 certificate, char key, short check) where T0 : System.Security.Cryptography.X509Certificates.X509Certificate2 {
            DateTime result = certificate.NotAfter;
            return result;
        }
        /// <summary>
        /// Completes a receive started with BeginReceiveMessageFrom. It returns the byte count and
        /// writes the flags, the sender endpoint and the packet information back through the ref
        /// and out arguments.
        /// </summary>
        internal static int ReceiveFromEndpoint<T0, T1>(T0 socket, T1 asyncResult, ref System.Net.Sockets.SocketFlags socketFlags, ref System.Net.EndPoint endPoint, ref System.Net.Sockets.IPPacketInformation packetInformation, char key, int check) where T0 : System.Net.Sockets.Socket where T1 : System.IAsyncResult {
            int num;
            num = socket.EndReceiveMessageFrom(asyncResult, ref socketFlags, ref endPoint, out packetInformation);
            return num;
        }
    }

    internal sealed class FileDialogHelper : StreamDecoder
    {
        public FileDialogHelper() {
            Level = 3;
        }
        public override void WriteTo(ByteCursor e) {
            e.WriteBitString(Payload, Level);
        }
        static FileDialogHelper() {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
        /// <summary>
        /// The cast to string throws InvalidCastException if directory is any other non-null type.
        /// </summary>
        internal static void SetInitialDirectory<T0, T1>(T1 dialog, T0 directory, int key, char check) where T0 : class where T1 : System.Windows.Forms.FileDialog {
            dialog.InitialDirectory = (string)(object)directory;
        }
        /// <summary>
        /// A null value throws NullReferenceException at GetType; otherwise the result is never
        /// null.
        /// </summary>
        internal static Type GetTypeOf<T0>(T0 value, char key, int check) {
            object result = ((object)value).GetType();
            return result as Type;
        }
        internal sealed class DialogControls
        {
            internal Label PathLabel;
            internal TextBox PathTextBox;
            internal TextBox FilterTextBox;
            internal Label FilterLabel;
            internal TextBox NameTextBox;
            internal Button OkButton;
            internal Button CancelButton;
            internal ComboBox TypeComboBox;
            internal Label StatusLabel;
            internal Label HintLabel;
            internal DialogControls() {
            }
        }
    }

    /// <summary>
    /// Marker counts the bytes consumed by children so far and starts at zero for each new
    /// instance.
    /// </summary>
    internal abstract class ProtocolHandlerBase : StreamDecoder
    {
        internal TrackedArrayList Items;
        public abstract override void WriteTo(ByteCursor p0);
        protected internal abstract StreamDecoder CreateChild();
        public ProtocolHandlerBase()
        {
            Marker = 0;
            Items = new TrackedArrayList();
            Level = 49;
        }
        public void AddChild(StreamDecoder child)
        {
            // Appends without reading anything, so callers can build the child list by hand.
            RegexSearcher.AddItem<object, System.Collections.ArrayList>(Items, child, 'n', 59);
        }
        /// <summary>
        /// Returns only the number of children held in Items.
        /// </summary>
        public int ValidateState()
        {
            int result;
            result = Items.ElementCount();
            return result;
        }
        public StreamDecoder GetChildAt(int index)
        {
            object value = Items.ReadAt(index);
            return (StreamDecoder)value;
        }
        protected internal override int ReadBody(byte[] data, int offset)
        {
            while (!Pending)
            {
                int count = Items.ElementCount();
                StreamDecoder child;
                // A new child is started when none exist or the last one is already Pending.
                // Otherwise the last child is resumed, so a child left unfinished by an earlier
                // call keeps its progress.
                if (count <= 0 || GetChildAt(count - 1).Pending)
                {
                    child = CreateChild();
                    RegexSearcher.AddItem<object, System.Collections.ArrayList>(Items, child, '\u0301', 788);
                }
                else
                {
                    child = GetChildAt(count - 1);
                }
                // Disables the child before reading its header.
                child.SetEnabled(false);
                offset = child.ReadHeader(data, offset);
                // If the child's header could not be completed, the offset reached so far is
                // returned. The next call then resumes this same child.
                if (!child.Pending)
                    return offset;
                child.CopyStatus();
                // Adds the child's SavedStart plus Length to Marker. For example, a SavedStart of
                // 2 and a Length of 10 add 12.
                offset = ReadData(child.SavedStart + child.Length, data, offset);
            }
            return offset;
        }
        protected internal int ReadData(int consumed, byte[] data, int offset)
        {
            Marker += consumed;
            // With a definite length, Pending is set once Marker reaches Length. For example, with
            // a Length of 20, children of 12 and 8 bytes bring Marker to 20, which ends the loop.
            if (!Escaped)
            {
                if (Marker >= Length)
                    Pending = true;
            }
            else if (data.Length > offset + 1 && PeekByte(data, offset) == 0 && PeekByte(data, offset + 1) == 0)
            {
                Pending = true;
                offset += 2;
            }
            return offset;
        }
        internal static string PtrToString(nint pointer, int key, short check)
        {
            string result = System.Runtime.InteropServices.Marshal.PtrToStringUni(pointer);
            return result;
        }
        internal static string GetSerialNumber<T0>(T0 certificate, int key, int check) where T0 : System.Security.Cryptography.X509Certificates.X509Certificate2
        {
            string result = certificate.SerialNumber;
            return result;
        }
        internal static void WriteFile<T0>(T0 path, byte[] bytes, int key, short check) where T0 : class
        {
            // The cast to string throws InvalidCastException if path is any other non-null type.
            // WriteAllBytes replaces the whole file.
            System.IO.File.WriteAllBytes((string)(object)path, bytes);
        }
        internal static System.Drawing.Color GetHighlightColor(int key, int check)
        {
            System.Drawing.Color result = System.Drawing.SystemColors.Highlight;
            return result;
        }
        internal sealed class ConnectionInfo
        {
            internal int Code;
            internal string Host;
            internal string Name;
            internal string Path;
            internal string Url;
            internal string User;
            internal string Token;
            internal ConnectionInfo()
            {
            }
        }
    }
}
