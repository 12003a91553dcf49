/*
 * Wraps the Win32 and Windows CE native calls for local memory, last-error lookup and message
 * formatting, plus the qWAVE QoS API, behind internal static helpers. The memory, error and
 * formatting helpers pick the Kernel32 or coredll entry point from Environment.OSVersion.Platform
 * and throw for any other platform. The QoS helpers run only on Win32NT with major version 6 or
 * higher. ConfigureSocketQos chains the QoS helpers: it creates a handle lazily, moves a flow from
 * an old socket to a new one and optionally applies dscpValue, returning the handle and flow id
 * through ref parameters. GetErrorMessage turns an error code into bracketed text and frees the
 * native buffer it receives.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Ciphers
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class QosNativeMethods
    {
        /// <summary>
        /// Sequential layout keeps the two ushorts in declared order for the struct passed by
        /// reference to QOSCreateHandle; ConfigureSocketQos sets only MajorVersion to 1, so
        /// MinorVersion stays 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct QosVersion
        {
            public ushort MajorVersion;
            public ushort MinorVersion;
        }

        /// <summary>
        /// Each routine is declared once against Kernel32 and once against coredll. Because
        /// P/Invoke binds on the first call, the dispatching helpers below only ever load the
        /// library for the running platform.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "LocalAlloc")]
        private static extern IntPtr LocalAllocNt(int flags, int size);

        [DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
        private static extern IntPtr LocalAllocCe(int flags, int size);

        [DllImport("Kernel32.dll", EntryPoint = "LocalFree")]
        private static extern IntPtr LocalFreeNt(IntPtr memory);

        [DllImport("coredll.dll", EntryPoint = "LocalFree")]
        private static extern IntPtr LocalFreeCe(IntPtr memory);

        [DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
        private static extern int GetLastErrorNt();

        [DllImport("coredll.dll", EntryPoint = "GetLastError")]
        private static extern int GetLastErrorCe();

        [DllImport("Kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private static extern int FormatMessageNt(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

        [DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private static extern int FormatMessageCe(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

        /// <summary>
        /// These qwave.dll entry points are reached only through wrappers that first check for
        /// Win32NT version 6 or later.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSCreateHandle", CharSet = CharSet.Auto)]
        private static extern bool QOSCreateHandle(ref QosVersion version, ref IntPtr qosHandle);

        [DllImport("qwave.dll", EntryPoint = "QOSCloseHandle", CharSet = CharSet.Auto)]
        private static extern bool QOSCloseHandle(IntPtr qosHandle);

        [DllImport("qwave.dll", EntryPoint = "QOSAddSocketToFlow", CharSet = CharSet.Auto)]
        private static extern bool QOSAddSocketToFlow(IntPtr qosHandle, IntPtr socket, byte[] destination, short trafficType, int flags, ref int flowId);

        [DllImport("qwave.dll", EntryPoint = "QOSRemoveSocketFromFlow", CharSet = CharSet.Auto)]
        private static extern bool QOSRemoveSocketFromFlow(IntPtr qosHandle, IntPtr socket, int flowId, int flags);

        [DllImport("qwave.dll", EntryPoint = "QOSSetFlow", CharSet = CharSet.Auto)]
        private static extern bool QOSSetFlow(IntPtr qosHandle, int flowId, int operation, int size, byte[] buffer, int flags, IntPtr overlapped);

        /// <summary>
        /// Allocates size bytes through the platform's LocalAlloc with flag 64. A zero pointer
        /// becomes an ImpersonationException carrying the native error code. The caller owns the
        /// block and releases it with FreeLocalMemory.
        /// </summary>
        internal static IntPtr AllocateLocalMemory(int size)
        {
            IntPtr memory = IntPtr.Zero;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    memory = LocalAllocNt(64, size);
                    break;
                case PlatformID.WinCE:
                    memory = LocalAllocCe(64, size);
                    break;
                default:
                    throw new SystemException("OS not supported: " + Environment.OSVersion.Platform.ToString() + ".");
            }
            if (memory == IntPtr.Zero)
                throw new ImpersonationException(GetNativeErrorCode());
            return memory;
        }

        /// <summary>
        /// Writes LocalFree's return value back into the caller's variable, so on success it is
        /// left as IntPtr.Zero and a second call does nothing. A non-zero return means the free
        /// failed and raises ImpersonationException with the error code.
        /// </summary>
        internal static void FreeLocalMemory(ref IntPtr memory)
        {
            if (memory != IntPtr.Zero)
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT:
                        memory = LocalFreeNt(memory);
                        break;
                    case PlatformID.WinCE:
                        memory = LocalFreeCe(memory);
                        break;
                    default:
                        throw new SystemException("OS not supported: " + Environment.OSVersion.Platform.ToString() + ".");
                }
                if (memory != IntPtr.Zero)
                    throw new ImpersonationException(GetNativeErrorCode());
            }
        }

        /// <summary>
        /// Reads the last native error through the platform's GetLastError, so it belongs right
        /// after the failing native call, before other native work can replace the value.
        /// </summary>
        internal static int GetNativeErrorCode()
        {
            int errorCode = 0;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    errorCode = GetLastErrorNt();
                    break;
                case PlatformID.WinCE:
                    errorCode = GetLastErrorCe();
                    break;
                default:
                    throw new SystemException("OS not supported: " + Environment.OSVersion.Platform.ToString() + ".");
            }
            return errorCode;
        }

        /// <summary>
        /// Passes every argument straight to the platform's FormatMessage and returns its count of
        /// characters written.
        /// </summary>
        internal static int FormatErrorMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
        {
            int retval = 0;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    retval = FormatMessageNt(flags, source, messageId, languageId, ref buffer, size, arguments);
                    break;
                case PlatformID.WinCE:
                    retval = FormatMessageCe(flags, source, messageId, languageId, ref buffer, size, arguments);
                    break;
                default:
                    throw new SystemException("OS not supported: " + Environment.OSVersion.Platform.ToString() + ".");
            }
            return retval;
        }

        internal static bool TryCreateQosHandle(ref QosVersion version, ref IntPtr qosHandle)
        {
            // Any system other than Win32NT version 6 or higher throws instead of returning false,
            // so callers can tell an unsupported OS from a failed call; the other QoS wrappers use
            // the same gate.
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return QOSCreateHandle(ref version, ref qosHandle);
            }
            throw new SystemException("Operating system (" + Environment.OSVersion.ToString() + ") does not support QOS.");
        }

        internal static bool CloseQosHandle(IntPtr qosHandle)
        {
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return QOSCloseHandle(qosHandle);
            }
            throw new SystemException("Operating system (" + Environment.OSVersion.ToString() + ") does not support QOS.");
        }

        internal static bool AddSocketToQosFlow(IntPtr qosHandle, Socket socket, SocketAddress address, short trafficType, int flags, ref int flowId)
        {
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // SocketAddress exposes its serialized bytes only by index, so they are copied
                // into a new array of address.Size bytes to marshal as the native destination
                // argument.
                byte[] array = new byte[address.Size];
                for (int i = 0; i < array.Length; i = i + 1)
                {
                    array[i] = address[i];
                }
                return QOSAddSocketToFlow(qosHandle, socket.Handle, array, trafficType, flags, ref flowId);
            }
            throw new SystemException("Operating system (" + Environment.OSVersion.ToString() + ") does not support QOS.");
        }

        internal static bool RemoveSocketFromQosFlow(IntPtr qosHandle, Socket socket, int flowId, int flags)
        {
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return QOSRemoveSocketFromFlow(qosHandle, socket.Handle, flowId, flags);
            }
            throw new SystemException("Operating system (" + Environment.OSVersion.ToString() + ") does not support QOS.");
        }

        internal static bool SetQosFlow(IntPtr qosHandle, int flowId, int operation, byte[] buffer)
        {
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // The size argument comes from buffer.Length; flags are 0 and no overlapped
                // pointer is passed.
                return QOSSetFlow(qosHandle, flowId, operation, buffer.Length, buffer, 0, IntPtr.Zero);
            }
            throw new SystemException("Operating system (" + Environment.OSVersion.ToString() + ") does not support QOS.");
        }

        /// <summary>
        /// Prepares QoS for a socket that replaces oldSocket. The caller owns qosHandle and flowId
        /// and this method updates them in place, so repeated calls reuse one handle and track the
        /// current flow.
        /// </summary>
        internal static void ConfigureSocketQos(Socket oldSocket, Socket socket, EndPoint remoteEndPoint, ref IntPtr qosHandle, short trafficType, ref int flowId, int dscpValue)
        {
            // When trafficType and dscpValue are both zero, nothing happens: no handle is created
            // and any existing flow stays attached.
            if ((trafficType != (short)0) || (dscpValue != 0))
            {
                // The handle is created only once and kept in the caller's variable; a false
                // return is reported with the native error code.
                if (qosHandle == IntPtr.Zero)
                {
                    QosVersion version = new QosVersion();
                    version.MajorVersion = 1;

                    if (!TryCreateQosHandle(ref version, ref qosHandle))
                    {
                        throw new Exception("QOSCreateHandle: " + GetNativeErrorCode() + "." + "." + "\r\n");
                    }
                }

                // The old socket's flow is detached first and flowId reset to 0, so the add below
                // starts a new flow; the result of the removal is not checked.
                if ((oldSocket != null) && (flowId != 0))
                {
                    RemoveSocketFromQosFlow(qosHandle, oldSocket, flowId, 0);
                    flowId = 0;
                }

                if (socket != null)
                {
                    // An explicit remoteEndPoint takes precedence; otherwise the socket's own
                    // RemoteEndPoint becomes the flow destination.
                    EndPoint target = (remoteEndPoint != null) ? remoteEndPoint : socket.RemoteEndPoint;
                    if (!AddSocketToQosFlow(qosHandle, socket, target.Serialize(), trafficType, 2, ref flowId))
                    {
                        // flowId is cleared on failure so a later call will not try to remove this
                        // flow from a socket.
                        flowId = 0;
                        throw new Exception("QOSAddSocketToFlow: " + GetNativeErrorCode() + "." + "." + "\r\n");
                    }

                    // dscpValue is sent as the 4 bytes from BitConverter.GetBytes in machine byte
                    // order, for example 46 becomes {46, 0, 0, 0} on a little-endian machine; zero
                    // or negative values skip this step.
                    if (dscpValue > 0)
                    {
                        if (!SetQosFlow(qosHandle, flowId, 2, BitConverter.GetBytes(dscpValue)))
                        {
                            throw new Exception("QOSSetSocketLocalToR" + "emote: " + GetNativeErrorCode() + "." + "." + "\r\n");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Combines the current last-error code with its formatted text.
        /// </summary>
        internal static string GetLastErrorText()
        {
            return GetErrorMessage(GetNativeErrorCode());
        }

        internal static string GetErrorMessage(int errorCode)
        {
            string message = null;
            IntPtr buffer = IntPtr.Zero;
            // The return value is the character count, and buffer comes back as a native pointer
            // that is copied into a managed string and then freed through FreeLocalMemory.
            int length = FormatErrorMessage(4864, IntPtr.Zero, errorCode, 0, ref buffer, 0, IntPtr.Zero);
            if (buffer != IntPtr.Zero)
            {
                message = Marshal.PtrToStringAuto(buffer);
                FreeLocalMemory(ref buffer);
            }
            // Trailing CR and LF characters are dropped by shrinking length rather than the
            // string, so "Text.\r\n" with length 7 ends at 5 and Substring then yields "Text.".
            while ((message != null) && (length > 0) && ((message[length - 1] == '\r') || (message[length - 1] == '\n')))
            {
                length--;
            }
            if ((message != null) && (length > 0))
            {
                message = message.Substring(0, length);
            }
            else
            {
                // With no buffer, or nothing left after trimming, the fixed text Error is used.
                message = "Error";
            }
            // The code is appended in uppercase hex without padding, so 1234 gives "[Text. 0x4D2]"
            // or "[Error 0x4D2]".
            return "[" + message + " 0x" + errorCode.ToString("X") + "]";
        }
    }
}
