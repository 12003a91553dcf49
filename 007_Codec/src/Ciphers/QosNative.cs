/*
 * Wraps Win32 memory, error-reporting and qWAVE quality-of-service calls so that the rest of the
 * program can tag socket traffic with a traffic type and a DSCP value. Each memory and error
 * wrapper checks Environment.OSVersion.Platform on every call and forwards to the Kernel32 entry
 * point on Win32NT or the coredll entry point on WinCE, throwing SystemException on any other
 * platform. The QoS wrappers first require Win32NT at version 6.0 or higher. ConfigureSocketFlow
 * ties them together: it creates the QoS handle lazily, moves a flow from an old socket to a new
 * one and optionally sets DSCP, keeping the handle and flow id in the caller's ref variables
 * between calls. GetErrorMessage turns an error code into text via FormatMessage and frees the
 * system-allocated buffer through FreeLocalMemory.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Ciphers
{
    /// <summary>
    /// Holds only static helpers; the public constructor does nothing, and the static constructor
    /// registers a resource resolver before any member runs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class QosNative
    {
        /// <summary>
        /// Each native function is declared twice, once from Kernel32 and once from coredll,
        /// because the wrappers below pick one per call by platform.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "LocalAlloc")]
        private extern static IntPtr LocalAlloc(int flags, int size);

        [DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
        private extern static IntPtr LocalAlloc_WindowsCE(int flags, int size);

        [DllImport("Kernel32.dll", EntryPoint = "LocalFree")]
        private extern static IntPtr LocalFree(IntPtr in_Object);

        [DllImport("coredll.dll", EntryPoint = "LocalFree")]
        private extern static IntPtr LocalFree_WindowsCE(IntPtr in_Object);

        [DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
        private extern static int LastError();

        [DllImport("coredll.dll", EntryPoint = "GetLastError")]
        private extern static int LastError_WindowsCE();

        /// <summary>
        /// With the allocate-buffer flag set, the ref buffer receives a pointer that the system
        /// allocates, and the return value is the message length in characters.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private extern static int FormatMessage_Main(
            int out_flag,
            IntPtr in_MessageHandle,
            int in_MessageID,
            int in_LangInfo,
            ref IntPtr operationalBuffer,
            int size,
            IntPtr in_Arguments);

        [DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private extern static int FormatMessage_WindowsCE(
            int out_flag,
            IntPtr in_MessageHandle,
            int in_MessageID,
            int in_LangInfo,
            ref IntPtr operationalBuffer,
            int size,
            IntPtr in_Arguments);

        /// <summary>
        /// The qWAVE functions return false on failure; callers then read the reason with
        /// GetLastWin32Error.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSCreateHandle", CharSet = CharSet.Auto)]
        private extern static bool QOSCreateHandle(ref QosVersion version, ref IntPtr qosHandle);

        [DllImport("qwave.dll", EntryPoint = "QOSCloseHandle", CharSet = CharSet.Auto)]
        private extern static bool QOSCloseHandle(IntPtr qosHandle);

        /// <summary>
        /// destinationAddress is the raw byte form of a SocketAddress, built by AddSocketToFlow.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSAddSocketToFlow", CharSet = CharSet.Auto)]
        private extern static bool QOSAddSocketToFlow(
                IntPtr qosHandle,
                IntPtr socket,
                byte[] destinationAddress,
                short trafficType,
                int flags,
                ref int flowId);

        [DllImport("qwave.dll", EntryPoint = "QOSRemoveSocketFromFlow", CharSet = CharSet.Auto)]
        private extern static bool QOSRemoveSocketFromFlow(IntPtr qosHandle, IntPtr socket, int flowId, int flags);

        [DllImport("qwave.dll", EntryPoint = "QOSSetFlow", CharSet = CharSet.Auto)]
        private extern static bool QOSSetFlow(
            IntPtr qosHandle, int flowId, int operation, int size,
            byte[] buffer, int flags, IntPtr overlapped);

        /// <summary>
        /// Returns a non-zero pointer or throws; an unsupported platform raises SystemException
        /// before any allocation, and a failed allocation raises InteropException carrying the last
        /// error code.
        /// </summary>
        internal static IntPtr AllocateLocalMemory(int in_Needed)
        {
            string error_msg;
            IntPtr returnValue;
            PlatformID _operatingSystem;

            returnValue = IntPtr.Zero;

            _operatingSystem =
                Environment.OSVersion.Platform;

            switch (_operatingSystem)
            {
                case PlatformID.Win32NT:
                    // Flag 64 is LMEM_ZEROINIT, so the block starts zero-filled.
                    returnValue =
                        LocalAlloc(64, in_Needed);
                    break;
                case PlatformID.WinCE:
                    returnValue =
                        LocalAlloc_WindowsCE(64, in_Needed);
                    break;
                default:
                    error_msg = string.Format(
                        StringDecoder2.DecodeString(8, 11, 711961814),
                        Environment.OSVersion.ToString());
                    throw (new SystemException(error_msg));
            }

            if (returnValue == IntPtr.Zero)
            {
                throw (new InteropException(GetLastWin32Error()));
            }

            return returnValue;
        }

        /// <summary>
        /// Does nothing for a zero pointer, so calling it twice on the same variable is harmless
        /// once the first call has cleared it.
        /// </summary>
        internal static void FreeLocalMemory(ref IntPtr in_Object)
        {
            string error_msg;
            PlatformID _operatingSystem;

            if (in_Object != IntPtr.Zero)
            {
                _operatingSystem =
                    Environment.OSVersion.Platform;

                switch (_operatingSystem)
                {
                    case PlatformID.Win32NT:
                        // LocalFree returns zero on success, so a successful free also resets the
                        // caller's variable to IntPtr.Zero through the ref parameter.
                        in_Object =
                            LocalFree(in_Object);
                        break;
                    case PlatformID.WinCE:
                        in_Object =
                            LocalFree_WindowsCE(in_Object);
                        break;
                    default:
                        error_msg = string.Format(
                            DiagnosticLog.DecodeString(968020245, 4, 17),
                            Environment.OSVersion.ToString());
                        throw (new SystemException(error_msg));
                }

                // A non-zero result means LocalFree handed the pointer back unfreed, so the error
                // is raised.
                if (in_Object != IntPtr.Zero)
                {
                    throw (new InteropException(GetLastWin32Error()));
                }
            }
        }

        /// <summary>
        /// Reads the calling thread's last error straight from the native GetLastError of the
        /// current platform.
        /// </summary>
        internal static int GetLastWin32Error()
        {
            string error_msg;
            int returnValue;
            PlatformID _opearingSystem;

            _opearingSystem =
                Environment.OSVersion.Platform;
            switch (_opearingSystem)
            {
                case PlatformID.Win32NT:
                    returnValue =
                        LastError();
                    break;
                case PlatformID.WinCE:
                    returnValue =
                        LastError_WindowsCE();
                    break;
                default:
                    error_msg = string.Format(
                        Sha224Algorithm.DecodeStringWithKey(0L, 2, 882166461, 2),
                        Environment.OSVersion.ToString());
                    throw (new SystemException(error_msg));
            }

            return returnValue;
        }

        /// <summary>
        /// Forwards all arguments unchanged to the platform's FormatMessage; the ref buffer lets
        /// the allocate-buffer mode return its pointer.
        /// </summary>
        internal static int FormatSystemMessage(int out_flag,
            IntPtr in_MessageHandle,
            int in_MessageID,
            int in_LangInfo,
            ref IntPtr operationalBuffer,
            int size,
            IntPtr in_Arguments)
        {
            string error_msg;
            int result;
            PlatformID _operatingSystem;

            _operatingSystem =
                        Environment.OSVersion.Platform;

            switch (_operatingSystem)
            {
                case PlatformID.Win32NT:
                    result =
                        FormatMessage_Main(out_flag,
                        in_MessageHandle,
                        in_MessageID,
                        in_LangInfo,
                        ref operationalBuffer,
                        size, in_Arguments);
                    break;
                case PlatformID.WinCE:
                    result =
                        FormatMessage_WindowsCE(out_flag,
                        in_MessageHandle,
                        in_MessageID,
                        in_LangInfo,
                        ref operationalBuffer,
                        size, in_Arguments);
                    break;
                default:
                    error_msg = string.Format(
                        GenericWriter.DecodeString('+', 1302887000, 6),
                        Environment.OSVersion.ToString());
                    throw (new SystemException(error_msg));
            }

            return result;
        }

        /// <summary>
        /// The version check runs before the native call, so on an unsupported system the call
        /// throws instead of returning false.
        /// </summary>
        internal static bool CreateQosHandle(ref QosVersion version, ref IntPtr qosHandle)
        {
            if ((Environment.OSVersion.Version < new Version(6, 0)) ||
                (Environment.OSVersion.Platform != PlatformID.Win32NT)
                )
            {
                throw (new SystemException(
                    string.Format(Sha224Algorithm.DecodeStringWithKey(5L, 6, 882166366, 15), Environment.OSVersion.ToString())));
            }

            return QOSCreateHandle(ref version, ref qosHandle);
        }

        internal static bool CloseQosHandle(IntPtr qosHandle)
        {
            bool returnValue;

            if ((Environment.OSVersion.Version < new Version(6, 0)) ||
                (Environment.OSVersion.Platform != PlatformID.Win32NT)
                )
            {
                throw (new SystemException(
                    string.Format(SecureChannel.LookupString(262695888, 8, '"', typeof(ReportFooter)), Environment.OSVersion.ToString())));
            }

            returnValue = QOSCloseHandle(qosHandle);

            return returnValue;
        }

        internal static bool AddSocketToFlow(IntPtr qosHandle, Socket socket, SocketAddress address, short trafficType, int flags, ref int flowId)
        {
            byte[] byteArray;
            int i;
            bool returnValue;

            if ((Environment.OSVersion.Version < new Version(6, 0)) ||
                (Environment.OSVersion.Platform != PlatformID.Win32NT)
                )
            {
                throw (new SystemException(
                    string.Format(
                    StringDecoder2.DecodeString(4, flags, 711961755),
                    Environment.OSVersion.ToString())));
            }

            // SocketAddress exposes its bytes only through its indexer, so they are copied one by
            // one into an array of exactly address.Size bytes for the native call.
            byteArray = new byte[address.Size];

            for (i = 0; i < byteArray.Length; i++)
            {
                byteArray[i] = address[i];
            }

            returnValue =
                QOSAddSocketToFlow(qosHandle, socket.Handle, byteArray, trafficType, flags, ref flowId);

            return returnValue;
        }

        internal static bool RemoveSocketFromFlow(IntPtr qosHandle, Socket socket, int flowId, int flags)
        {
            bool returnValue;

            if ((Environment.OSVersion.Version < new Version(6, 0)) ||
                (Environment.OSVersion.Platform != PlatformID.Win32NT)
                )
            {
                throw (new SystemException(
                    string.Format(GenericWriter.DecodeString('U', 1302886960, 0), Environment.OSVersion.ToString())));
            }

            returnValue = QOSRemoveSocketFromFlow(qosHandle, socket.Handle, flowId, flags);

            return returnValue;
        }

        internal static bool SetFlow(IntPtr qosHandle, int flowId, int operation, byte[] buffer)
        {
            bool returnValue;

            if ((Environment.OSVersion.Version < new Version(6, 0)) ||
                (Environment.OSVersion.Platform != PlatformID.Win32NT)
                )
            {
                throw (new SystemException(
                  string.Format(StringDecoder2.DecodeString(8, 12, 711961689), Environment.OSVersion.ToString())));
            }
            // The buffer's length is passed as the size, no flags are given, and a zero overlapped
            // pointer makes the call synchronous.
            returnValue = QOSSetFlow(qosHandle, flowId, operation, buffer.Length, buffer, 0, IntPtr.Zero);

            return returnValue;
        }

        /// <summary>
        /// Does nothing when both trafficType and dscpValue are zero, and no handle is created
        /// then. Otherwise it opens a QoS handle if qosHandle is zero and stores it in the caller's
        /// variable for reuse. The old socket's flow is dropped and the new socket added. On
        /// success flowId holds the new flow; when newSocket is null only the removal happens.
        /// </summary>
        internal static void ConfigureSocketFlow(Socket oldSocket, Socket newSocket, EndPoint remoteEndPoint, ref IntPtr qosHandle, short trafficType, ref int flowId, int dscpValue)
        {
            QosVersion version;
            EndPoint destination;

            if (trafficType == 0 && dscpValue == 0)
            {
                return;
            }

            if (qosHandle == IntPtr.Zero)
            {
                version = new QosVersion();
                // MajorVersion 1 with MinorVersion left at 0 is the version requested from
                // QOSCreateHandle.
                version.MajorVersion = 1;
                if (!CreateQosHandle(ref version, ref qosHandle))
                {
                    // The message embeds the numeric last error between two text parts.
                    throw (new Exception(string.Concat(
                        StringDecoder2.DecodeString(5, 6, 711961622),
                        GetLastWin32Error(),
                        DiagnosticLog.DecodeString(968020315, 8, 25))));
                }
            }

            // The result of the removal is not checked; flowId is set to 0 either way so a later
            // call will not try to remove the same flow again.
            if (oldSocket != null && flowId != 0)
            {
                RemoveSocketFromFlow(qosHandle, oldSocket, flowId, 0);
                flowId = 0;
            }

            if (newSocket == null)
            {
                return;
            }

            // An explicit remoteEndPoint wins; otherwise the new socket's connected peer is used,
            // which requires that socket to be connected.
            destination = (remoteEndPoint != null) ? remoteEndPoint : newSocket.RemoteEndPoint;

            // The flag value 2 is passed to the add call; on failure flowId is reset to 0 so the
            // caller never keeps a half-made flow id.
            if (!AddSocketToFlow(qosHandle, newSocket, destination.Serialize(), trafficType, 2, ref flowId))
            {
                flowId = 0;
                throw (new Exception(string.Concat(
                    Sha224Algorithm.DecodeStringWithKey(9L, 2, 882166279, 15),
                    GetLastWin32Error(),
                    DiagnosticLog.DecodeString(968020306, 1, 31))));
            }

            if (dscpValue > 0)
            {
                // Operation 2 sets the outgoing DSCP value; BitConverter gives the int's 4 bytes
                // in machine order, e.g. 46 becomes 46, 0, 0, 0 on a little-endian machine.
                if (!SetFlow(qosHandle, flowId, 2, BitConverter.GetBytes(dscpValue)))
                {
                    throw (new Exception(string.Concat(
                        SecureChannel.LookupString(262695706, 4, '\0', typeof(DerSequence)),
                        GetLastWin32Error(),
                        DiagnosticLog.DecodeString(968020311, 4, 7))));
                }
            }
        }

        /// <summary>
        /// Must be called right after the failing native call, before anything else can change the
        /// thread's last error.
        /// </summary>
        internal static string GetLastErrorMessage()
        {
            return GetErrorMessage(GetLastWin32Error());
        }

        /// <summary>
        /// Always returns a formatted string containing the error code, even when the system has no
        /// text for it.
        /// </summary>
        internal static string GetErrorMessage(int errorCode)
        {
            int flags;
            int length;
            string message;

            // 4864 is 0x1300, the combination of allocate-buffer (0x100), ignore-inserts (0x200)
            // and from-system (0x1000).
            flags = 4864;
            message = ErrorFormatter.DecodeString(1038540411, null, null, 5);

            IntPtr buffer = IntPtr.Zero;
            length = FormatSystemMessage(flags, IntPtr.Zero, errorCode, 0, ref buffer, 0, IntPtr.Zero);
            // The buffer was allocated by the system, so it is freed here with LocalFree after its
            // text is copied.
            if (buffer != IntPtr.Zero)
            {
                message = Marshal.PtrToStringAuto(buffer);
                FreeLocalMemory(ref buffer);
            }

            // A zero length means FormatMessage failed, so the fallback text replaces whatever was
            // read.
            if (message == null || length <= 0)
            {
                message = ErrorFormatter.DecodeString(1038539640, null, null, 8);
            }
            else
            {
                // System messages end with a line break; for "Access is denied.\r\n" length 19
                // drops to 17, leaving "Access is denied.".
                while (length > 0 &&
                    (message[length - 1] == '\r' || message[length - 1] == '\n'))
                {
                    length--;
                }
                message = message.Substring(0, length);
            }

            // The final string combines the message text and the numeric code.
            return string.Format(MessageHelper.DecodeString(1335963250, 4, null), message, errorCode);
        }

        public QosNative():base()
        {
        }

        static QosNative()
        {
            Session.RegisterResourceResolver();
        }

        /// <summary>
        /// Passed by ref to QOSCreateHandle as its version structure; the two ushort fields sit in
        /// sequence, major before minor.
        /// </summary>
        internal struct QosVersion
        {
            public ushort MajorVersion;
            public ushort MinorVersion;

            static QosVersion()
            {
                Session.RegisterResourceResolver();
            }
        }
    }
}
