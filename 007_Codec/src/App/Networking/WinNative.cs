/*
 * Wraps Win32 native calls for memory, timing, last-error handling, message formatting and qWAVE
 * socket QoS, so callers never touch the raw imports. For the first group, each wrapper checks
 * Environment.OSVersion.Platform at call time. It sends the call to the Kernel32 import on Win32NT
 * or the coredll import on WinCE, and throws SystemException on any other platform; the two
 * counter queries return false instead. The QoS wrappers run only on Win32NT with major version 6
 * or later. ApplySocketQos strings them together: it creates the QoS handle if needed, takes the
 * old socket out of its flow, adds the new socket and can then set a DSCP value.
 * FormatErrorMessage turns error codes into text, using a buffer the system allocates and
 * FreeHLocal releases.
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class WinNative
    {
        /// <summary>
        /// These are OR'd together only in FormatErrorMessage: the system allocates the output
        /// buffer, the text comes from the system message table, and insert placeholders are left
        /// as they are.
        /// </summary>
        private const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        private const int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

        /// <summary>
        /// Each native entry point is declared twice, once for Kernel32.dll (desktop NT) and once
        /// for coredll.dll (WinCE). P/Invoke binds a DLL on first call, so the import that is never
        /// selected is never loaded.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "LocalAlloc")]
        private static extern IntPtr Kernel32LocalAlloc(int flags, int numBytes);

        [DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
        private static extern IntPtr CoreDllLocalAlloc(int flags, int numBytes);

        [DllImport("Kernel32.dll", EntryPoint = "LocalFree")]
        private static extern IntPtr Kernel32LocalFree(IntPtr hMem);

        [DllImport("coredll.dll", EntryPoint = "LocalFree")]
        private static extern IntPtr CoreDllLocalFree(IntPtr hMem);

        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern bool Kernel32QueryPerformanceCounter(ref long lpPerformanceCount);

        [DllImport("coredll.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern bool CoreDllQueryPerformanceCounter(ref long lpPerformanceCount);

        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern bool Kernel32QueryPerformanceFrequency(ref long lpFrequency);

        [DllImport("coredll.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern bool CoreDllQueryPerformanceFrequency(ref long lpFrequency);

        [DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
        private static extern int Kernel32GetLastError();

        [DllImport("coredll.dll", EntryPoint = "GetLastError")]
        private static extern int CoreDllGetLastError();

        [DllImport("Kernel32.dll", EntryPoint = "SetLastError")]
        private static extern void Kernel32SetLastError(int dwErrorCode);

        [DllImport("coredll.dll", EntryPoint = "SetLastError")]
        private static extern void CoreDllSetLastError(int dwErrorCode);

        /// <summary>
        /// With ALLOCATE_BUFFER the native call writes a pointer into lpBuffer, which the
        /// caller reads as a string and frees with LocalFree.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private static extern int Kernel32FormatMessage(
            int dwFlags,
            IntPtr lpSource,
            int dwMessageId,
            int dwLanguageId,
            ref IntPtr lpBuffer,
            int nSize,
            IntPtr nullPtr);

        /// <summary>
        /// WinCE twin of Kernel32FormatMessage, with the same ALLOCATE_BUFFER contract for
        /// lpBuffer.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private static extern int CoreDllFormatMessage(
            int dwFlags,
            IntPtr lpSource,
            int dwMessageId,
            int dwLanguageId,
            ref IntPtr lpBuffer,
            int nSize,
            IntPtr nullPtr);

        // QOS related DLL declarations
        [DllImport("qwave.dll", EntryPoint = "QOSCreateHandle", CharSet = CharSet.Auto)]
        private static extern bool QOSCreateHandle(
            ref QosVersion QOSVersion,
            ref IntPtr QOSHandle);

        /// <summary>
        /// Closes a handle obtained from QOSCreateHandle; it is reached only through
        /// CloseQosHandleChecked.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSCloseHandle", CharSet = CharSet.Auto)]
        private static extern bool QOSCloseHandle(
            IntPtr QOSHandle);

        /// <summary>
        /// DestAddr carries raw socket-address bytes, built from a SocketAddress in
        /// AddSocketToQosFlowChecked. FlowID receives the identifier of the flow the socket joins.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSAddSocketToFlow", CharSet = CharSet.Auto)]
        private static extern bool QOSAddSocketToFlow(
            IntPtr hLayering,
            IntPtr hSocket,
            byte[] DestAddr,
            Int16 TrafficType,
            Int32 Flags,
            ref Int32 FlowID);

        /// <summary>
        /// FlowID must be the value that QOSAddSocketToFlow returned for this socket.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSRemoveSocketFromFlow", CharSet = CharSet.Auto)]
        private static extern bool QOSRemoveSocketFromFlow(
            IntPtr hLayering,
            IntPtr hSocket,
            Int32 FlowID,
            Int32 Flags);


        /// <summary>
        /// Size is always the byte length of Buffer. The only caller passes zero flags and no
        /// overlapped structure.
        /// </summary>
        [DllImport("qwave.dll", EntryPoint = "QOSSetFlow", CharSet = CharSet.Auto)]
        private static extern bool QOSSetFlow(
            IntPtr hLayering,
            Int32 FlowID,
            Int32 operation,
            Int32 Size,
            byte[] Buffer,
            Int32 Flags,
            IntPtr pOverlapped);

        /// <summary>
        /// Allocates a block of native local memory of numBytes. Release it with FreeHLocal, the
        /// counterpart that picks the matching DLL.
        /// </summary>
        internal static IntPtr AllocHLocal(int numBytes)
        {
            IntPtr ptr = IntPtr.Zero;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    ptr = Kernel32LocalAlloc(0x0040, numBytes);
                    break;
                case PlatformID.WinCE:
                    ptr = CoreDllLocalAlloc(0x0040, numBytes);
                    break;
                default:
                    string msg = String.Format("AllocHLocal not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                    throw new SystemException(msg);
            }
            // A zero pointer means the allocation failed. The error code is read at once, before
            // any other native call can overwrite it.
            if (ptr == IntPtr.Zero)
                throw new CSystemException(GetLastErrorCode());
            return ptr;
        }

        /// <summary>
        /// Frees memory from AllocHLocal or a system-allocated buffer. A zero handle is skipped.
        /// The native call's return value is written back into hMem, so on success the caller's
        /// variable is cleared.
        /// </summary>
        internal static void FreeHLocal(ref IntPtr hMem)
        {
            if (hMem != IntPtr.Zero)
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT:
                        hMem = Kernel32LocalFree(hMem);
                        break;
                    case PlatformID.WinCE:
                        hMem = CoreDllLocalFree(hMem);
                        break;
                    default:
                        string msg = String.Format("FreeHLocal not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                        throw new SystemException(msg);
                }
            }
            // A non-zero hMem at this point means the native free handed the handle back, which is
            // how it reports failure, so the last error is raised.
            if (hMem != IntPtr.Zero)
                throw new CSystemException(GetLastErrorCode());
        }

        /// <summary>
        /// Unlike the other wrappers, this returns false on an unsupported platform rather than
        /// throwing, so callers can fall back to another clock.
        /// </summary>
        internal static bool TryQueryPerformanceCounter(ref long lpPerformanceCount)
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return Kernel32QueryPerformanceCounter(ref lpPerformanceCount);
                case PlatformID.WinCE:
                    return CoreDllQueryPerformanceCounter(ref lpPerformanceCount);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pair this with TryQueryPerformanceCounter: elapsed seconds are the counter difference
        /// divided by this frequency. For example, 3,000,000 ticks at 10,000,000 per second is 0.3
        /// s.
        /// </summary>
        internal static bool TryQueryPerformanceFrequency(ref long lpFrequency)
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return Kernel32QueryPerformanceFrequency(ref lpFrequency);
                case PlatformID.WinCE:
                    return CoreDllQueryPerformanceFrequency(ref lpFrequency);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Read this right after the failing native call, since later calls can replace the
        /// thread's last-error value.
        /// </summary>
        internal static int GetLastErrorCode()
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return Kernel32GetLastError();
                case PlatformID.WinCE:
                    return CoreDllGetLastError();
                default:
                    string msg = String.Format("GetLastError not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                    throw new SystemException(msg);
            }
        }

        internal static void SetLastErrorCode(int dwErrorCode)
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    Kernel32SetLastError(dwErrorCode);
                    break;
                case PlatformID.WinCE:
                    CoreDllSetLastError(dwErrorCode);
                    break;
                default:
                    string msg = String.Format("SetLastError not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                    throw new SystemException(msg);
            }
        }

        /// <summary>
        /// Writes zero only when an error is actually pending, which avoids a native set call in
        /// the common case.
        /// </summary>
        internal static void ClearLastError()
        {
            if (GetLastErrorCode() != 0)
                SetLastErrorCode(0);
        }

        /// <summary>
        /// Passes straight through to the platform's FormatMessage import. On success the return
        /// value is the character count written.
        /// </summary>
        internal static int FormatSystemMessage(
            int dwFlags,
            IntPtr lpSource,
            int dwMessageId,
            int dwLanguageId,
            ref IntPtr lpBuffer,
            int nSize,
            IntPtr nullPtr)
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return Kernel32FormatMessage(
                        dwFlags,
                        lpSource,
                        dwMessageId,
                        dwLanguageId,
                        ref lpBuffer,
                        nSize,
                        nullPtr);
                case PlatformID.WinCE:
                    return CoreDllFormatMessage(
                        dwFlags,
                        lpSource,
                        dwMessageId,
                        dwLanguageId,
                        ref lpBuffer,
                        nSize,
                        nullPtr);
                default:
                    string msg = String.Format("FormatMessage not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                    throw new SystemException(msg);
            }
        }

        /// <summary>
        /// Every QoS wrapper uses the same gate: Win32NT with major version 6 or later, otherwise a
        /// SystemException. A false return therefore always means the native call itself failed.
        /// </summary>
        internal static bool CreateQosHandleChecked(ref QosVersion QOSVersion, ref IntPtr QOSHandle)
        {
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (Environment.OSVersion.Platform == PlatformID.Win32NT))
            {
                return QOSCreateHandle(ref QOSVersion, ref QOSHandle);
            }
            else
            {
                string msg = String.Format("QOSCreateHandle not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                throw new SystemException(msg);
            }
        }

        internal static bool CloseQosHandleChecked(IntPtr QOSHandle)
        {
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (Environment.OSVersion.Platform == PlatformID.Win32NT))
            {
                return QOSCloseHandle(QOSHandle);
            }
            else
            {
                string msg = String.Format("QOSCloseHandle not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                throw new SystemException(msg);
            }
        }

        /// <summary>
        /// The SocketAddress is copied byte by byte through its indexer into a plain array of
        /// sa.Size bytes, because the native call takes a contiguous buffer.
        /// </summary>
        internal static bool AddSocketToQosFlowChecked(IntPtr hLayering, Socket s, System.Net.SocketAddress sa, Int16 TrafficType, Int32 Flags, ref Int32 FlowID)
        {
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (Environment.OSVersion.Platform == PlatformID.Win32NT))
            {
                byte[] destAddr = new byte[sa.Size];
                for (int ctr = 0; ctr < destAddr.Length; ctr++)
                {
                    destAddr[ctr] = sa[ctr];
                }
                return QOSAddSocketToFlow(hLayering, s.Handle, destAddr, TrafficType, Flags, ref FlowID);
            }
            else
            {
                string msg = String.Format("QOSAddSocketToFlow not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                throw new SystemException(msg);
            }
        }

        internal static bool RemoveSocketFromQosFlowChecked(IntPtr hLayering, Socket s, Int32 FlowID, Int32 Flags)
        {
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (Environment.OSVersion.Platform == PlatformID.Win32NT))
            {
                return QOSRemoveSocketFromFlow(hLayering, s.Handle, FlowID, Flags);
            }
            else
            {
                string msg = String.Format("QOSRemoveSocketFromFlow not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                throw new SystemException(msg);
            }
        }

        /// <summary>
        /// Buffer.Length supplies the size, so Buffer must not be null. The call runs with zero
        /// flags and no overlapped structure.
        /// </summary>
        internal static bool SetQosFlowChecked(IntPtr hLayering, Int32 FlowID, Int32 operation, byte[] Buffer)
        {
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (Environment.OSVersion.Platform == PlatformID.Win32NT))
            {
                return QOSSetFlow(hLayering, FlowID, operation, Buffer.Length, Buffer, 0, IntPtr.Zero);
            }
            else
            {
                string msg = String.Format("QOSSetFlow not supported on current operating system ({0}).", Environment.OSVersion.ToString());
                throw new SystemException(msg);
            }
        }

        // traffic control related helper methods

        internal static void ConfigureSocketQos(Socket s, Socket sr, ref IntPtr hLayering, short trafficFlow, ref int flowHandle)
        {
            // A null endpoint makes ApplySocketQos use sr.RemoteEndPoint as the destination. A
            // zero dscp skips the DSCP step.
            ConfigureSocketQosWithEndPoint(s, sr, null, ref hLayering, trafficFlow, ref flowHandle);
        }

        internal static void ConfigureSocketQosWithEndPoint(Socket s, Socket sr, System.Net.EndPoint ep, ref IntPtr hLayering, short trafficFlow, ref int flowHandle)
        {
            ApplySocketQos(s, sr, ep, ref hLayering, trafficFlow, ref flowHandle, 0);
        }
        /// <summary>
        /// This method will remove the old socket from the flow and add the new socket
        /// to the flow. flowHandle will contain the new flow handle or 0 for a failure.
        /// Exception will be thrown if the flow cannot be established.
        /// </summary>
        /// <param name="s">Old socket to remove from flow.</param>
        /// <param name="sr">New socket to add to flow.</param>
        /// <param name="flowHandle">Will contain the new flowHandle that
        /// is either 0 for a failure or a the handle flow identifier for the new flow.</param>
        internal static void ApplySocketQos(
            Socket s,
            Socket sr,
            System.Net.EndPoint ep,
            ref IntPtr hLayering,
            short trafficFlow,
            ref int flowHandle,
            int dscp)
        {
            // With no traffic type and no DSCP there is nothing to do. No handle is created and
            // any existing flow is left untouched.
            if (!(trafficFlow != 0 || dscp != 0))
            {
                return;
            }
            // The handle is created lazily at version 1.0 and returned through the ref parameter,
            // so later calls reuse it. Nothing in this method closes it.
            if (hLayering == IntPtr.Zero)
            {
                QosVersion version = new QosVersion();
                version.MajorVersion = 1;
                version.MinorVersion = 0;
                if (!CreateQosHandleChecked(ref version, ref hLayering))
                {
                    throw new Exception("Could not initialize the QOS/QWave subsystem (error " + GetLastErrorCode() + ").");
                }
            }
            // The result of the removal is ignored, and flowHandle is zeroed either way, so a
            // stale identifier is never reused.
            if (((s != null) && (flowHandle != 0)))
            {
                RemoveSocketFromQosFlowChecked(hLayering, s, flowHandle, 0);
                flowHandle = 0;
            }
            // Passing a null sr only tears down the old flow.
            if (sr == null)
            {
                return;
            }
            // Without ep, the destination comes from sr.RemoteEndPoint. An unconnected socket
            // returns null there, which fails on Serialize, so sr must be connected in that case.
            if (!AddSocketToQosFlowChecked(hLayering, sr, ((ep != null) ? ep.Serialize() : sr.RemoteEndPoint.Serialize()), trafficFlow, 0x00000002, ref flowHandle))
            {
                flowHandle = 0;
                throw new Exception("Could not set QOS parameters on socket (error " + GetLastErrorCode() + ").");
            }
            // DSCP is applied only for positive values. BitConverter produces four bytes in
            // machine order; for example, 46 gives {46,0,0,0} on little-endian hardware. If this
            // step fails, flowHandle still holds the flow that was just added.
            if (dscp > 0)
            {
                if (!SetQosFlowChecked(hLayering, flowHandle, 0x00000002, BitConverter.GetBytes(dscp)))
                {
                    throw new Exception("Could not set QOS DSCP Value on socket (error " + GetLastErrorCode() + ").");
                }
            }

        }

        /// <summary>
        /// Captures the last error before any formatting call can change it.
        /// </summary>
        internal static string GetLastErrorMessage()
        {
            return FormatErrorMessage(GetLastErrorCode());
        }

        /// <summary>
        /// Produces "text (0xCODE)". If the system lookup fails, it produces "Unknown error.
        /// (0xCODE)" instead, so some string is always returned.
        /// </summary>
        internal static string FormatErrorMessage(int errCode)
        {
            string s = "";
            IntPtr buffer = IntPtr.Zero;
            int i = FormatSystemMessage(
                FORMAT_MESSAGE_ALLOCATE_BUFFER
                | FORMAT_MESSAGE_FROM_SYSTEM
                | FORMAT_MESSAGE_IGNORE_INSERTS,
                IntPtr.Zero,
                errCode,
                0,
                ref buffer,
                0,
                IntPtr.Zero);
            // The system-allocated buffer is copied into a managed string and then freed right
            // away, so no native memory escapes this method.
            if (buffer != IntPtr.Zero)
            {
                s = Marshal.PtrToStringAuto(buffer);
                FreeHLocal(ref buffer);
            }
            // i is the character count from FormatMessage. Trailing CR and LF characters are
            // trimmed by stepping i back: "Access is denied.\r\n" has i = 19 and ends at 17.
            if (s != null && i > 0)
            {
                while ((s[i-1] == '\r') || (s[i-1] == '\n')) { i--; }
                s = s.Substring(0,i);
            }
            else
            {
                s = "Unknown error.";
            }
            return string.Format("{0} (0x{1:X})", s, errCode);
        }

        /// <summary>
        /// Returns null for a zero pointer. Otherwise it copies exactly len bytes, so the caller
        /// must know that ptr covers that many.
        /// </summary>
        internal static byte[] CopyUnmanagedBytes(IntPtr ptr, int len)
        {
            if (ptr == IntPtr.Zero)
                return null;
            byte[] data = new byte[len];
            Marshal.Copy(ptr, data, 0, len);
            return data;
        }

        /// <summary>
        /// Two 16-bit fields in declaration order, passed by reference to QOSCreateHandle.
        /// ApplySocketQos fills them with 1 and 0.
        /// </summary>
        internal struct QosVersion
        {
            public ushort MajorVersion;
            public ushort MinorVersion;
        }
    }
}
