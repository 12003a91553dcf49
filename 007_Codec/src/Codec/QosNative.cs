/*
 * Wraps Win32 memory, error and qWAVE QoS calls for .NET sockets, choosing Kernel32 or coredll
 * entry points by platform and throwing a SystemException on any other OS. EnableQosForSocket is
 * the main path. It opens a QoS handle on first use through the caller's ref field, detaches a
 * previous socket from its flow, adds the new socket to a flow and can then set a flow property.
 * The handle and flow id live in the caller's ref variables, so the caller must keep passing the
 * same ones across calls. Failures carry the thread's last Win32 error code, which
 * GetErrorMessageText turns into text.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Codec {
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class QosNative {

    /// <summary>
    /// Each native function is declared twice: from Kernel32.dll for desktop Windows and from
    /// coredll.dll for Windows CE. The wrappers below pick one at run time, so the library for the
    /// other platform is never bound.
    /// </summary>
    [DllImport("Kernel32.dll", EntryPoint="LocalAlloc")]
    private static extern IntPtr LocalAllocNt(int a1, int a2);
    [DllImport("coredll.dll", EntryPoint="LocalAlloc")]
    private static extern IntPtr LocalAllocCe(int a1, int a2);
    [DllImport("Kernel32.dll", EntryPoint="LocalFree")]
    private static extern IntPtr LocalFreeNt(IntPtr a1);
    [DllImport("coredll.dll", EntryPoint="LocalFree")]
    private static extern IntPtr LocalFreeCe(IntPtr a1);
    [DllImport("Kernel32.dll", EntryPoint="GetLastError")]
    private static extern int GetLastErrorNt();
    [DllImport("coredll.dll", EntryPoint="GetLastError")]
    private static extern int GetLastErrorCe();
    [DllImport("Kernel32.dll", EntryPoint="FormatMessage", CharSet=CharSet.Auto)]
    private static extern int FormatMessageNt(int a1, IntPtr a2, int a3, int a4, ref IntPtr a5, int a6, IntPtr a7);
    [DllImport("coredll.dll", EntryPoint="FormatMessage", CharSet=CharSet.Auto)]
    private static extern int FormatMessageCe(int a1, IntPtr a2, int a3, int a4, ref IntPtr a5, int a6, IntPtr a7);
    /// <summary>
    /// The qWAVE functions exist only on Windows NT 6.0 and later, which is why each wrapper for
    /// them checks Major &gt;= 6 before calling.
    /// </summary>
    [DllImport("qwave.dll", EntryPoint="QOSCreateHandle", CharSet=CharSet.Auto)]
    private static extern bool QOSCreateHandle(ref QosVersion a1, ref IntPtr a2);
    [DllImport("qwave.dll", EntryPoint="QOSCloseHandle", CharSet=CharSet.Auto)]
    private static extern bool QOSCloseHandle(IntPtr a1);
    [DllImport("qwave.dll", EntryPoint="QOSAddSocketToFlow", CharSet=CharSet.Auto)]
    private static extern bool QOSAddSocketToFlow(IntPtr a1, IntPtr a2, byte[] a3, short a4, int a5, ref int a6);
    [DllImport("qwave.dll", EntryPoint="QOSRemoveSocketFromFlow", CharSet=CharSet.Auto)]
    private static extern bool QOSRemoveSocketFromFlow(IntPtr a1, IntPtr a2, int a3, int a4);
    [DllImport("qwave.dll", EntryPoint="QOSSetFlow", CharSet=CharSet.Auto)]
    private static extern bool QOSSetFlow(IntPtr a1, int a2, int a3, int a4, byte[] a5, int a6, IntPtr a7);
    /// <summary>
    /// Passed by reference to QOSCreateHandle; EnableQosForSocket asks for version 1.0.
    /// </summary>
    internal struct QosVersion {
      public UInt16 MajorVersion;
      public UInt16 MinorVersion;
    }

    /// <summary>
    /// Flag 64 is LMEM_ZEROINIT, so the e bytes come back as a zero-filled fixed block. A null
    /// result becomes an exception carrying the last error code.
    /// </summary>
    internal static IntPtr AllocLocalMemory(int e) {
      IntPtr result = IntPtr.Zero;
      switch (Environment.OSVersion.Platform) {
        case PlatformID.Win32NT:
          result = LocalAllocNt(64, e);
          break;
        case PlatformID.WinCE:
          result = LocalAllocCe(64, e);
          break;
        default:
          throw new SystemException(string.Format(ByteArrayStream.Ⴀ(1654763282, null, 4), Environment.OSVersion.ToString()));
      }
      if (result == IntPtr.Zero) {
        throw new RandomFillException(GetWin32ErrorCode());
      }
      return result;
    }

    /// <summary>
    /// LocalFree returns null on success and the original handle on failure, so e is overwritten
    /// with that result. After a normal return e is IntPtr.Zero; a non-null value means the free
    /// failed and an exception is thrown.
    /// </summary>
    internal static void FreeLocalMemory(ref IntPtr e) {
      switch (Environment.OSVersion.Platform) {
        case PlatformID.Win32NT:
          e = LocalFreeNt(e);
          break;
        case PlatformID.WinCE:
          e = LocalFreeCe(e);
          break;
        default:
          throw new SystemException(string.Format(nsoftware.core.GenCertDlg.Ⴈ(988553111, 9, 5), Environment.OSVersion.ToString()));
      }
      if (e != IntPtr.Zero) {
        throw new RandomFillException(GetWin32ErrorCode());
      }
    }

    /// <summary>
    /// Reads the calling thread's last-error value, so it must be called right after the failing
    /// native call, before any other call can change it.
    /// </summary>
    internal static int GetWin32ErrorCode() {
      int result;
      switch (Environment.OSVersion.Platform) {
        case PlatformID.Win32NT:
          result = GetLastErrorNt();
          break;
        case PlatformID.WinCE:
          result = GetLastErrorCe();
          break;
        default:
          throw new SystemException(string.Format(Config.Ⴃ(1542652933, null, 3, typeof(DataTypeFour)), Environment.OSVersion.ToString()));
      }
      return result;
    }

    /// <summary>
    /// Passes all seven arguments straight to FormatMessage. With the allocate-buffer flag, a5
    /// receives a pointer to a system-allocated string instead of filling a caller buffer.
    /// </summary>
    internal static int FormatErrorMessage(int a1, IntPtr a2, int a3, int a4, ref IntPtr a5, int a6, IntPtr a7) {
      int result;
      switch (Environment.OSVersion.Platform) {
        case PlatformID.Win32NT:
          result = FormatMessageNt(a1, a2, a3, a4, ref a5, a6, a7);
          break;
        case PlatformID.WinCE:
          result = FormatMessageCe(a1, a2, a3, a4, ref a5, a6, a7);
          break;
        default:
          throw new SystemException(string.Format(FormatTable.Ⴅ(typeof(CodePageSettings), 732809389, 4, '3'), Environment.OSVersion.ToString()));
      }
      return result;
    }

    internal static bool TryCreateQosHandle(ref QosVersion e, ref IntPtr p) {
      if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT) {
        return QOSCreateHandle(ref e, ref p);
      }
      throw new SystemException(string.Format(Config.Ⴃ(1542653911, null, 5, typeof(nsoftware.core.IUdpportEvents)), Environment.OSVersion.ToString()));
    }

    internal static bool CloseQosHandle(IntPtr e) {
      if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT) {
        return QOSCloseHandle(e);
      }
      throw new SystemException(string.Format(nsoftware.ZenviRio.UIBinder.Ⴓ(1397095748, typeof(CipherParameters), 2), Environment.OSVersion.ToString()));
    }

    internal static bool AddSocketToQosFlow(IntPtr e, Socket p, SocketAddress a3, short a4, int a5, ref int a6) {
      if (!(Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)) {
        throw new SystemException(string.Format(ByteArrayStream.Ⴀ(1654763349, null, 2), Environment.OSVersion.ToString()));
      }
      // The native call takes raw sockaddr bytes, so the SocketAddress is copied byte by byte into
      // an array of its Size; for an IPv4 endpoint that is 16 bytes.
      byte[] address = new byte[a3.Size];
      for (int i = 0; i < address.Length; i++) {
        address[i] = a3[i];
      }
      return QOSAddSocketToFlow(e, p.Handle, address, a4, a5, ref a6);
    }

    internal static bool RemoveSocketFromQosFlow(IntPtr e, Socket p, int a3, int a4) {
      if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT) {
        return QOSRemoveSocketFromFlow(e, p.Handle, a3, a4);
      }
      throw new SystemException(string.Format(FormatTable.Ⴅ(typeof(ႤႷႤ), 732809324, 4, '¯'), Environment.OSVersion.ToString()));
    }

    /// <summary>
    /// a4.Length is passed as the buffer size, so a4 must not be null. The trailing 0 and
    /// IntPtr.Zero pass no flags and no overlapped structure, which makes the call synchronous.
    /// </summary>
    internal static bool SetQosFlow(IntPtr e, int p, int a3, byte[] a4) {
      if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT) {
        return QOSSetFlow(e, p, a3, a4.Length, a4, 0, IntPtr.Zero);
      }
      throw new SystemException(string.Format(ByteArrayStream.Ⴀ(1654763407, null, 6), Environment.OSVersion.ToString()));
    }

    /// <summary>
    /// e is the socket currently attached and p the one to attach now. a4 holds the shared QoS
    /// handle and a6 the flow id, both kept by the caller between calls. a5 goes on as the traffic
    /// type and a7 as a value for QOSSetFlow.
    /// </summary>
    internal static void EnableQosForSocket(Socket e, Socket p, EndPoint a3, ref IntPtr a4, short a5, ref int a6, int a7) {
      // With both a5 and a7 zero nothing changes, not even for a socket already in a flow.
      if (a5 == 0 && a7 == 0) {
        return;
      }
      // The handle is created once and reused; after the first call a4 is non-zero, so later calls
      // skip this block.
      if (a4 == IntPtr.Zero) {
        QosVersion version = default(QosVersion);
        version.MajorVersion = 1;
        if (!TryCreateQosHandle(ref version, ref a4)) {
          throw new Exception(string.Concat(ByteArrayStream.Ⴀ(1654763466, null, 1), GetWin32ErrorCode(), nsoftware.core.GenCertDlg.Ⴈ(988553169, 30, 5)));
        }
      }
      // The old socket's flow is dropped before a new one is added. The removal result is ignored,
      // and a6 is reset to 0 so the add below starts a fresh flow.
      if (e != null && a6 != 0) {
        RemoveSocketFromQosFlow(a4, e, a6, 0);
        a6 = 0;
      }
      // A null p leaves the handle open and no flow active, which detaches e without attaching
      // anything.
      if (p == null) {
        return;
      }
      // An explicit destination a3 wins; otherwise the address is taken from p itself.
      SocketAddress socketAddress = a3 != null ? a3.Serialize() : ExpectedType.Ⴄ<Socket>(p, 11, 36).Serialize();
      if (!AddSocketToQosFlow(a4, p, socketAddress, a5, 2, ref a6)) {
        // a6 is cleared so a failed add never leaves a stale flow id for the next call's removal
        // step.
        a6 = 0;
        throw new Exception(string.Concat(Config.Ⴃ(1542653847, null, 0, typeof(NativeForwarder)), GetWin32ErrorCode(), nsoftware.core.GenCertDlg.Ⴈ(988553175, 31, 3)));
      }
      // A zero or negative a7 leaves the flow as added.
      if (a7 <= 0) {
        return;
      }
      // a7 is turned into a byte array and passed as the value for operation 2 on flow a6.
      if (!SetQosFlow(a4, a6, 2, ErrorFactory.ႣႨ(a7, 401, 433))) {
        throw new Exception(string.Concat(nsoftware.ZenviRio.UIBinder.Ⴓ(1397095680, typeof(ChunkReader), 4), GetWin32ErrorCode(), nsoftware.core.GenCertDlg.Ⴈ(988553173, 0, 1)));
      }
    }

    /// <summary>
    /// Looks up the text for the current last error, so it must run before another native call
    /// resets that value.
    /// </summary>
    internal static string GetLastErrorMessage() {
      IConvertible convertible;
      convertible = GetErrorMessageText(GetWin32ErrorCode());
      return convertible as string;
    }

    internal static string GetErrorMessageText(int e) {
      // 4864 is 0x1300: FORMAT_MESSAGE_FROM_SYSTEM, IGNORE_INSERTS and ALLOCATE_BUFFER. The system
      // therefore allocates the text with LocalAlloc, and it is released here with
      // FreeLocalMemory.
      int num = 4864;
      string lpMsgBuf = Resources.Ⴓ(1631142469, null, 1);
      IntPtr buffer = IntPtr.Zero;
      // The return value is the message length in characters, not counting the terminating null,
      // or 0 on failure.
      int nBufferSize = FormatErrorMessage(num, IntPtr.Zero, e, 0, ref buffer, 0, IntPtr.Zero);
      if (buffer != IntPtr.Zero) {
        lpMsgBuf = Marshal.PtrToStringAuto(buffer);
        FreeLocalMemory(ref buffer);
      }
      // If no text came back or the length is not positive, a fixed fallback string is used
      // instead.
      if (lpMsgBuf == null || nBufferSize <= 0) {
        lpMsgBuf = ListHandle.ႭႷ(29, 415822097, 4, typeof(ႣႤႷ));
      } else {
        // System messages end with a line break, so the length is walked back over trailing CR and
        // LF. For example, a 25-character message ending in \r\n gives 23, and the string is cut
        // to that length.
        while (lpMsgBuf[nBufferSize - 1] == '\r' || lpMsgBuf[nBufferSize - 1] == '\n') {
          nBufferSize--;
        }
        lpMsgBuf = lpMsgBuf.Substring(0, nBufferSize);
      }
      // The result combines the message text with the numeric code e.
      return string.Format(ExceptionFormatter.Ⴃ(1743226267, 5, 3, e), (object)lpMsgBuf, (object)e);
    }
  }
}
