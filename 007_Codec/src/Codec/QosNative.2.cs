/*
 * Wraps native Windows local-memory, error-reporting and qWAVE QoS functions so that a socket's
 * traffic can be tagged with a traffic type and an optional DSCP value. ConfigureSocketFlow is the
 * main path: it opens a QoS handle when none exists, detaches an earlier socket from its flow,
 * adds the current socket to a new flow and then sets the DSCP value on that flow. The caller
 * keeps the QoS handle and flow id, which are passed by ref so they carry over between calls. Each
 * native wrapper checks the platform first and throws SystemException where the call is not
 * available. Native failures are reported with the last Win32 error code, which FormatErrorMessage
 * turns into readable text.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using nsoftware.core;

namespace Codec
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class QosNative
	{
		/// <summary>
		/// Holds a single IUdpportEvents reference in a struct whose field layout is left to the
		/// runtime.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		internal struct EventsHolder
		{
			internal IUdpportEvents Events;
		}

		/// <summary>
		/// Passed by ref to QOSCreateHandle as the requested QoS API version, as two 16-bit fields.
		/// </summary>
		internal struct QosVersion
		{
			public ushort MajorVersion;

			public ushort MinorVersion;

			[SecuritySafeCritical]
			static QosVersion()
			{
				ResourceDecoder.RegisterResourceResolver();
			}
		}

		/// <summary>
		/// Calls ResourceDecoder.RegisterResourceResolver once, before any static member of this
		/// type runs.
		/// </summary>
		[SecuritySafeCritical]
		static QosNative()
		{
			ResourceDecoder.RegisterResourceResolver();
		}

		/// <summary>
		/// Each native function is imported twice, from the desktop and the CE system library; the
		/// wrappers below pick one by Environment.OSVersion.Platform.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "LocalAlloc")]
		private static extern IntPtr LocalAllocNT(int flags, int size);

		[DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
		private static extern IntPtr LocalAllocCE(int flags, int size);

		[DllImport("Kernel32.dll", EntryPoint = "LocalFree")]
		private static extern IntPtr LocalFreeNT(IntPtr memory);

		[DllImport("coredll.dll", EntryPoint = "LocalFree")]
		private static extern IntPtr LocalFreeCE(IntPtr memory);

		[DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastErrorNT();

		[DllImport("coredll.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastErrorCE();

		[DllImport("Kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessageNT(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

		[DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessageCE(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

		/// <summary>
		/// qWAVE entry points, reached only through wrappers that first require an NT platform with
		/// major version 6 or later.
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
		private static extern bool QOSSetFlow(IntPtr qosHandle, int flowId, int operation, uint size, byte[] buffer, int flags, IntPtr overlapped);

		/// <summary>
		/// Returns a non-zero block from LocalAlloc; a zero result becomes a NativeException
		/// carrying the last Win32 error, so callers never receive IntPtr.Zero.
		/// </summary>
		internal static IntPtr AllocateLocalMemory(int size)
		{
			IntPtr memory;
			switch (Environment.OSVersion.Platform)
			{
			case PlatformID.Win32NT:
				memory = LocalAllocNT(64, size);
				break;
			case PlatformID.WinCE:
				memory = LocalAllocCE(64, size);
				break;
			default:
				throw new SystemException(string.Format(StringHelper.GetString(695704213, size, 'X', 4), Environment.OSVersion.ToString()));
			}
			if (memory == IntPtr.Zero)
			{
				throw new NativeException(GetLastWin32Error());
			}
			return memory;
		}

		/// <summary>
		/// A zero pointer is treated as already freed and ignored.
		/// </summary>
		internal static void FreeLocalMemory(ref IntPtr memory)
		{
			if (memory == IntPtr.Zero)
			{
				return;
			}
			switch (Environment.OSVersion.Platform)
			{
			case PlatformID.Win32NT:
				// LocalFree returns zero on success, so the caller's variable is cleared through
				// the ref parameter; a non-zero result means the block was not freed.
				memory = LocalFreeNT(memory);
				break;
			case PlatformID.WinCE:
				memory = LocalFreeCE(memory);
				break;
			default:
				throw new SystemException(string.Format(PacketSerializer.LookupString('ë', 2, 60406107, 3), Environment.OSVersion.ToString()));
			}
			if (memory != IntPtr.Zero)
			{
				throw new NativeException(GetLastWin32Error());
			}
		}

		/// <summary>
		/// Reads the calling thread's last native error from the matching system library, so call
		/// it right after the failing native call.
		/// </summary>
		internal static int GetLastWin32Error()
		{
			switch (Environment.OSVersion.Platform)
			{
			case PlatformID.Win32NT:
				return GetLastErrorNT();
			case PlatformID.WinCE:
				return GetLastErrorCE();
			default:
				throw new SystemException(string.Format(ChunkWriter.GetString(11L, 85629771, 2, 30), Environment.OSVersion.ToString()));
			}
		}

		/// <summary>
		/// Forwards all arguments unchanged to FormatMessage; the buffer is passed by ref so the
		/// system can hand back a pointer to the text it produced.
		/// </summary>
		internal static int FormatSystemMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
		{
			switch (Environment.OSVersion.Platform)
			{
			case PlatformID.Win32NT:
				return FormatMessageNT(flags, source, messageId, languageId, ref buffer, size, arguments);
			case PlatformID.WinCE:
				return FormatMessageCE(flags, source, messageId, languageId, ref buffer, size, arguments);
			default:
				throw new SystemException(string.Format(ArgumentErrors.GetString(null, 8, 1955131654, 'ä'), Environment.OSVersion.ToString()));
			}
		}

		/// <summary>
		/// Example: an NT system reporting version 5.1 fails the major-version test and throws
		/// instead of calling into qwave.dll.
		/// </summary>
		internal static bool CreateQosHandle(ref QosVersion version, ref IntPtr qosHandle)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				throw new SystemException(string.Format(ArrayHelper.GetString(1387975000, 23, 0), Environment.OSVersion.ToString()));
			}
			return QOSCreateHandle(ref version, ref qosHandle);
		}

		internal static bool CloseQosHandle(IntPtr qosHandle)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				throw new SystemException(string.Format(StringFactory.GetString(1, 766304862, null), Environment.OSVersion.ToString()));
			}
			return QOSCloseHandle(qosHandle);
		}

		/// <summary>
		/// SocketAddress cannot be marshalled directly, so its bytes are copied one by one into a
		/// plain array that the native call reads as the destination address.
		/// </summary>
		internal static bool AddSocketToFlowWithAddress(IntPtr qosHandle, Socket socket, SocketAddress address, short trafficType, int flags, ref int flowId)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				throw new SystemException(string.Format(ResourceLookup.GetString(1476010259, null, 8), Environment.OSVersion.ToString()));
			}
			byte[] destination = new byte[address.Size];
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = address[i];
			}
			return QOSAddSocketToFlow(qosHandle, socket.Handle, destination, trafficType, flags, ref flowId);
		}

		internal static bool RemoveSocket(IntPtr qosHandle, Socket socket, int flowId, int flags)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				throw new SystemException(string.Format(StringHelper.GetString(695704402, flags, '@', 4), Environment.OSVersion.ToString()));
			}
			return QOSRemoveSocketFromFlow(qosHandle, socket.Handle, flowId, flags);
		}

		/// <summary>
		/// The whole buffer is sent, with its length as the size argument, no flags and no
		/// overlapped structure, so the call completes synchronously.
		/// </summary>
		internal static bool SetQosFlow(IntPtr qosHandle, int flowId, int operation, byte[] buffer)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				throw new SystemException(string.Format(ResourceLookup.GetString(1476010310, null, 7), Environment.OSVersion.ToString()));
			}
			return QOSSetFlow(qosHandle, flowId, operation, (uint)buffer.Length, buffer, 0, IntPtr.Zero);
		}

		/// <summary>
		/// Both trafficType and dscpValue being zero means no QoS is wanted, so nothing is created
		/// or changed and any existing flow is left as it is.
		/// </summary>
		internal static void ConfigureSocketFlow(Socket previousSocket, Socket socket, EndPoint remoteEndPoint, ref IntPtr qosHandle, short trafficType, ref int flowId, int dscpValue)
		{
			if (trafficType == 0 && dscpValue == 0)
			{
				return;
			}
			// The handle is created only when the caller's variable is zero, with version 1.0
			// requested; the created handle is written back through the ref parameter for reuse.
			if (qosHandle == IntPtr.Zero)
			{
				QosVersion version = default(QosVersion);
				version.MajorVersion = 1;
				if (!CreateQosHandle(ref version, ref qosHandle))
				{
					throw new Exception(string.Concat((object)ResourceLookup.GetString(1476010374, null, 1), (object)GetLastWin32Error(), (object)ChunkWriter.GetString(3L, 85629889, 3, 22)));
				}
			}
			// The earlier socket is removed only when a flow id is recorded, and the id is cleared
			// so a later failure does not leave a stale value.
			if (previousSocket != null && flowId != 0)
			{
				RemoveSocket(qosHandle, previousSocket, flowId, 0);
				flowId = 0;
			}
			// A null socket lets the method only detach the previous socket without adding a new
			// one.
			if (socket == null)
			{
				return;
			}
			// An explicit remote endpoint takes precedence; otherwise the socket must already be
			// connected so its RemoteEndPoint can be serialized.
			SocketAddress address = remoteEndPoint != null ? remoteEndPoint.Serialize() : socket.RemoteEndPoint.Serialize();
			if (!AddSocketToFlowWithAddress(qosHandle, socket, address, trafficType, 2, ref flowId))
			{
				// The flow id is reset before throwing so the caller does not later try to remove
				// a flow that was never added.
				flowId = 0;
				throw new Exception(string.Concat((object)ArgumentErrors.GetString(null, 7, 1955131726, '}'), (object)GetLastWin32Error(), (object)ChunkWriter.GetString(12L, 85629892, 6, 7)));
			}
			// The socket stays in its flow with only the traffic type applied when dscpValue is
			// zero or negative.
			if (dscpValue <= 0)
			{
				return;
			}
			// The DSCP value is sent as the 4 bytes of an int in machine byte order, so 46 becomes
			// a 4-byte buffer with size 4.
			if (!SetQosFlow(qosHandle, flowId, 2, BitConverter.GetBytes(dscpValue)))
			{
				throw new Exception(string.Concat((object)StringHelper.GetString(695704350, 9, 'ü', 5), (object)GetLastWin32Error(), (object)ChunkWriter.GetString(15L, 85629898, 8, 18)));
			}
		}

		internal static string GetLastErrorMessage()
		{
			return FormatErrorMessage(GetLastWin32Error());
		}

		/// <summary>
		/// The default message stays in use when the system returns a length but no buffer; a null
		/// message or non-positive length switches to the second fallback text.
		/// </summary>
		internal static string FormatErrorMessage(int errorCode)
		{
			int flags = 4864;
			string message = ErrorMessages.GetString('\u0013', errorCode, 2043365927, 8);
			IntPtr buffer = IntPtr.Zero;
			int length = FormatSystemMessage(flags, IntPtr.Zero, errorCode, 0, ref buffer, 0, IntPtr.Zero);
			if (buffer != IntPtr.Zero)
			{
				// The system-allocated buffer is copied into a managed string and then released
				// through FreeLocalMemory, which clears the pointer.
				message = Marshal.PtrToStringAuto(buffer);
				FreeLocalMemory(ref buffer);
			}
			if (message == null || length <= 0)
			{
				message = ChunkWriter.GetString(9L, 85629896, 7, 12);
			}
			else
			{
				// Trailing carriage returns and line feeds are trimmed; for example, a
				// 19-character "Access is denied.\r\n" shrinks to 17 characters.
				while (message[length - 1] == '\r' || message[length - 1] == '\n')
				{
					length--;
				}
				message = message.Substring(0, length);
			}
			return string.Format(HostResolver.DecodeString(typeof(TextEntry), 1792542422, 2, null), (object)message, (object)errorCode);
		}

		/// <summary>
		/// Invokes the method on target only when salt XOR key equals 67; for example key 64 and
		/// salt 3 give 67, and any other pair returns null.
		/// </summary>
		[SecuritySafeCritical]
		internal static object InvokeMethod<T0, T1>(T1 method, T0 target, object[] arguments, int key, short salt) where T1 : MethodBase
		{
			if (((salt ^ key) - 67) != 0)
			{
				return null;
			}
			return method.Invoke((object)target, arguments);
		}

		/// <summary>
		/// Returns the current time zone only when the two characters XOR to 13, and null
		/// otherwise.
		/// </summary>
		[SecuritySafeCritical]
		internal static TimeZone GetCurrentTimeZone(char first, char second)
		{
			if (((second ^ first) - 13) != 0)
			{
				return null;
			}
			return TimeZone.CurrentTimeZone;
		}
	}
}
