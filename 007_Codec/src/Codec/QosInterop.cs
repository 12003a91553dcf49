/*
 * Wraps Win32 memory, error-text and qWAVE QoS calls so a socket can be tagged with a traffic type
 * and DSCP value. The memory and error helpers pick Kernel32.dll on Win32NT or coredll.dll on
 * WinCE, and throw SystemException on any other platform. The QoS wrappers accept only Win32NT
 * with major version 6 or later. ApplySocketQos combines them: it lazily opens a QoS handle, moves
 * the flow from an old socket to a new one, then optionally sets DSCP. GetErrorText turns a Win32
 * error code into trimmed text using a system-allocated buffer that FreeLocalMemory releases.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using nsoftware.ZenviRio;

namespace Codec
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class QosInterop
	{
		/// <summary>
		/// Runs EditUser.EnsureInitialized once, before any member of the class is first used.
		/// </summary>
		static QosInterop()
		{
			EditUser.EnsureInitialized();
		}

		[DllImport("Kernel32.dll", EntryPoint = "LocalAlloc")]
		private static extern IntPtr LocalAlloc(int flags, int size);

		[DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
		private static extern IntPtr CeLocalAlloc(int flags, int size);

		[DllImport("Kernel32.dll", EntryPoint = "LocalFree")]
		private static extern IntPtr LocalFree(IntPtr handle);

		[DllImport("coredll.dll", EntryPoint = "LocalFree")]
		private static extern IntPtr CeLocalFree(IntPtr handle);

		[DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastError();

		[DllImport("coredll.dll", EntryPoint = "GetLastError")]
		private static extern int CeGetLastError();

		[DllImport("Kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

		[DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int CeFormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

		[DllImport("qwave.dll", EntryPoint = "QOSCreateHandle", CharSet = CharSet.Auto)]
		private static extern bool QOSCreateHandle(ref QosInterop.QosVersion version, ref IntPtr qosHandle);

		[DllImport("qwave.dll", EntryPoint = "QOSCloseHandle", CharSet = CharSet.Auto)]
		private static extern bool QOSCloseHandle(IntPtr qosHandle);

		[DllImport("qwave.dll", EntryPoint = "QOSAddSocketToFlow", CharSet = CharSet.Auto)]
		private static extern bool QOSAddSocketToFlow(IntPtr qosHandle, IntPtr socket, byte[] destination, short trafficType, int flags, ref int flowId);

		[DllImport("qwave.dll", EntryPoint = "QOSRemoveSocketFromFlow", CharSet = CharSet.Auto)]
		private static extern bool QOSRemoveSocketFromFlow(IntPtr qosHandle, IntPtr socket, int flowId, int flags);

		[DllImport("qwave.dll", EntryPoint = "QOSSetFlow", CharSet = CharSet.Auto)]
		private static extern bool QOSSetFlow(IntPtr qosHandle, int flowId, int operation, int size, byte[] buffer, int flags, IntPtr overlapped);

		/// <summary>
		/// Flags 64 is LMEM_ZEROINIT, so the block comes back zero-filled. A zero result means the
		/// allocation failed, and the last error code is thrown as a ProtocolException.
		/// </summary>
		internal static IntPtr AllocateLocalMemory(int size)
		{
			IntPtr memory = IntPtr.Zero;
			PlatformID platform = Environment.OSVersion.Platform;
			switch (platform)
			{
			case PlatformID.Win32NT:
				memory = LocalAlloc(64, size);
				break;
			case PlatformID.WinCE:
				memory = CeLocalAlloc(64, size);
				break;
			default:
			{
				string text = string.Format(CertificateTransform.DecodeString(699237574, null, 14, 6), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			}
			if (memory == IntPtr.Zero)
			{
				throw new ProtocolException(GetLastErrorCode());
			}
			return memory;
		}

		/// <summary>
		/// A zero handle is a no-op, so freeing twice through the same variable is harmless.
		/// LocalFree returns NULL on success, which also clears the caller's variable. A non-zero
		/// return means the free failed and is thrown with the last error code.
		/// </summary>
		internal static void FreeLocalMemory(ref IntPtr handle)
		{
			if (handle == IntPtr.Zero)
			{
				return;
			}
			PlatformID platform = Environment.OSVersion.Platform;
			switch (platform)
			{
			case PlatformID.Win32NT:
				handle = LocalFree(handle);
				break;
			case PlatformID.WinCE:
				handle = CeLocalFree(handle);
				break;
			default:
			{
				string text = string.Format(NativeStrings.DecodeString(6, 818730806, typeof(TypeTokenD)), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			}
			if (handle != IntPtr.Zero)
			{
				throw new ProtocolException(GetLastErrorCode());
			}
		}

		/// <summary>
		/// Must be called right after the failing native call, before any other call that could
		/// overwrite the thread's last-error value.
		/// </summary>
		internal static int GetLastErrorCode()
		{
			PlatformID platform = Environment.OSVersion.Platform;
			switch (platform)
			{
			case PlatformID.Win32NT:
				return GetLastError();
			case PlatformID.WinCE:
				return CeGetLastError();
			default:
			{
				string text = string.Format(ErrorFormatter.DecodeString(null, 915542811, 4), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			}
		}

		internal static int FormatErrorMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
		{
			PlatformID platform = Environment.OSVersion.Platform;
			switch (platform)
			{
			case PlatformID.Win32NT:
				return FormatMessage(flags, source, messageId, languageId, ref buffer, size, arguments);
			case PlatformID.WinCE:
				return CeFormatMessage(flags, source, messageId, languageId, ref buffer, size, arguments);
			default:
			{
				string text = string.Format(TripleDesTransform.DecodeString(null, 424077023, 8, typeof(SettingsLoader)), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			}
		}

		/// <summary>
		/// qwave.dll exists only on NT 6.0 and later, so the check runs before P/Invoke. Calling on
		/// an older system fails here with a SystemException instead of a missing-DLL error.
		/// </summary>
		internal static bool CreateQosHandle(ref QosInterop.QosVersion version, ref IntPtr qosHandle)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				string text = string.Format(ErrorFormatter.DecodeString(null, 915543268, 1), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			return QOSCreateHandle(ref version, ref qosHandle);
		}

		internal static bool CloseQosHandle(IntPtr qosHandle)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				string text = string.Format(EnumHelper.DecodeString(null, 1536492871, null, 4), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			return QOSCloseHandle(qosHandle);
		}

		/// <summary>
		/// SocketAddress is not a plain buffer, so its Size bytes are copied one by one into an
		/// array. That array is the raw sockaddr that QOSAddSocketToFlow expects as the
		/// destination. flowId is filled in by the native call on success.
		/// </summary>
		internal static bool AddSocketWithAddressToFlow(IntPtr qosHandle, Socket socket, SocketAddress address, short trafficType, int flags, ref int flowId)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				string text = string.Format(CertificateTransform.DecodeString(699237537, null, 12, 4), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			byte[] addressBytes = new byte[address.Size];
			for (int i = 0; i < addressBytes.Length; i++)
			{
				addressBytes[i] = address[i];
			}
			return QOSAddSocketToFlow(qosHandle, socket.Handle, addressBytes, trafficType, flags, ref flowId);
		}

		internal static bool RemoveSocketFromFlow(IntPtr qosHandle, Socket socket, int flowId, int flags)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				string text = string.Format(TripleDesTransform.DecodeString(null, 424077084, 8, typeof(FileKeyReader)), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			return QOSRemoveSocketFromFlow(qosHandle, socket.Handle, flowId, flags);
		}

		/// <summary>
		/// The whole data array is passed as the value buffer, with no flags and no overlapped
		/// structure, so the call completes synchronously.
		/// </summary>
		internal static bool SetFlow(IntPtr qosHandle, int flowId, int operation, byte[] data)
		{
			bool supported = Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT;
			if (!supported)
			{
				string text = string.Format(CertificateTransform.DecodeString(699237402, null, 4, 5), Environment.OSVersion.ToString());
				throw new SystemException(text);
			}
			return QOSSetFlow(qosHandle, flowId, operation, data.Length, data, 0, IntPtr.Zero);
		}

		/// <summary>
		/// Reattaches QoS when a connection's socket changes. Callers keep qosHandle and flowId
		/// between calls, because both are updated in place through ref. Passing a null newSocket
		/// only detaches oldSocket.
		/// </summary>
		internal static void ApplySocketQos(Socket oldSocket, Socket newSocket, EndPoint remoteEndPoint, ref IntPtr qosHandle, short trafficType, ref int flowId, int dscpValue)
		{
			// With no traffic type and no DSCP requested there is nothing to apply, so no QoS
			// handle is even created.
			if (trafficType == 0 && dscpValue == 0)
			{
				return;
			}
			if (qosHandle == IntPtr.Zero)
			{
				// The handle is created once, with version 1.0, and then reused on later calls
				// through the ref parameter.
				QosInterop.QosVersion version = default(QosInterop.QosVersion);
				version.MajorVersion = 1;
				if (!CreateQosHandle(ref version, ref qosHandle))
				{
					throw new Exception(string.Concat(CertificateTransform.DecodeString(699238364, null, 30, 5), GetLastErrorCode(), NativeStrings.DecodeString(1, 818729197, typeof(XteaAlgorithm))));
				}
			}
			// The result of the removal is ignored. flowId is reset either way, so a later add
			// starts a fresh flow instead of reusing a stale id.
			if (oldSocket != null && flowId != 0)
			{
				RemoveSocketFromFlow(qosHandle, oldSocket, flowId, 0);
				flowId = 0;
			}
			if (newSocket == null)
			{
				return;
			}
			// An explicit remote endpoint wins. Otherwise the destination comes from
			// EnumHelper.GetEndPoint on the new socket.
			SocketAddress address = remoteEndPoint != null ? remoteEndPoint.Serialize() : EnumHelper.GetEndPoint(newSocket, 410, 384).Serialize();
			// Flag 2 asks qWAVE for a non-adaptive flow. On failure flowId is zeroed, so the
			// caller never keeps a half-created flow id.
			if (!AddSocketWithAddressToFlow(qosHandle, newSocket, address, trafficType, 2, ref flowId))
			{
				flowId = 0;
				throw new Exception(string.Concat(ErrorFormatter.DecodeString(null, 915543215, 3), GetLastErrorCode(), NativeStrings.DecodeString(7, 818729195, typeof(TypeTokenC))));
			}
			// DSCP is set only for positive values. For example, trafficType 1 with dscpValue 0
			// adds the flow and stops here.
			if (dscpValue <= 0)
			{
				return;
			}
			// Operation 2 sets the outgoing DSCP value. The integer is converted to bytes by
			// ValueConverter.IntToBytes.
			if (!SetFlow(qosHandle, flowId, 2, ValueConverter.IntToBytes(dscpValue, 727, '˪')))
			{
				throw new Exception(string.Concat(EnumHelper.DecodeString(null, 1536492801, null, 4), GetLastErrorCode(), NativeStrings.DecodeString(7, 818729195, typeof(MultiplierBase))));
			}
		}

		internal static string GetLastErrorText()
		{
			return GetErrorText(GetLastErrorCode());
		}

		/// <summary>
		/// Flags 4864 (0x1300) ask FormatMessage to allocate the buffer itself, look the code up in
		/// the system table, and ignore inserts. That system allocation is why the buffer is
		/// released with FreeLocalMemory.
		/// </summary>
		internal static string GetErrorText(int errorCode)
		{
			int flags = 4864;
			string text = CertificateSaveDialog.DecodeString(21, 1902181550, 3);
			IntPtr buffer = IntPtr.Zero;
			int length = FormatErrorMessage(flags, IntPtr.Zero, errorCode, 0, ref buffer, 0, IntPtr.Zero);
			if (buffer != IntPtr.Zero)
			{
				text = Marshal.PtrToStringAuto(buffer);
				FreeLocalMemory(ref buffer);
			}
			// A zero length means FormatMessage found no text, so a fixed fallback string is used
			// instead.
			if (text == null || length <= 0)
			{
				text = ErrorText.DecodeString(null, 3, '\u000E', 1841367214);
			}
			else
			{
				// The returned length excludes the terminator, and system messages end in CR/LF.
				// For example, a length of 19 whose last two characters are "\r\n" is trimmed to
				// 17.
				while (text[length - 1] == '\r' || text[length - 1] == '\n')
				{
					length--;
				}
				text = text.Substring(0, length);
			}
			return string.Format(LoginInfo.DecodeString(1162232596, 6, '\u008F'), text, errorCode);
		}

		/// <summary>
		/// Returns default (empty) parameters unless check XOR salt equals 93. For example, check
		/// 93 with salt 0 gives 93 − 93 = 0, so the key is exported.
		/// </summary>
		internal static DSAParameters ExportDsaParameters<T0>(T0 key, bool includePrivateParameters, int check, short salt) where T0 : DSA
		{
			if (((check ^ salt) - 93) != 0)
			{
				return default(DSAParameters);
			}
			return key.ExportParameters(includePrivateParameters);
		}

		/// <summary>
		/// Two 16-bit fields in the order QOSCreateHandle reads them. ApplySocketQos sets only
		/// MajorVersion, leaving MinorVersion 0.
		/// </summary>
		internal struct QosVersion
		{
			public ushort MajorVersion;

			public ushort MinorVersion;

			static QosVersion()
			{
				EditUser.EnsureInitialized();
			}
		}
	}
}
