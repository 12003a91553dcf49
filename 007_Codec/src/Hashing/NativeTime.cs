/*
 * Wraps Windows time, memory-copy and error-message calls so the same caller works on desktop
 * Windows and on Windows CE. Each wrapper checks Environment.OSVersion.Platform on every call. It
 * sends Win32NT to the kernel32 import and WinCE to the coredll import of the same entry point,
 * and for any other platform it throws SystemException naming the OS. DescribeFileTime chains two
 * wrappers: it turns a file time into local time, then into calendar fields, and formats them
 * using the month table that the static constructor fills. GetLastErrorMessage pairs the
 * last-error code with the system's text for it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Hashing
{
	/// <summary>
	/// Holds only static members, and the static constructor fills the month table before any of
	/// them runs.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class NativeTime
	{
		/// <summary>
		/// Sequential fields in the order of the Win32 OSVERSIONINFO record, with Size first.
		/// </summary>
		internal struct OsVersionInfo
		{
			public int Size;

			public int MajorVersion;

			public int MinorVersion;

			public int BuildNumber;

			public int PlatformId;

			/// <summary>
			/// Marshalled as an inline array of 128 characters rather than a pointer, so the
			/// struct's native size includes the whole buffer.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string ServicePack;

			/// <summary>
			/// Runs ControlPropertySetters.HookResourceResolve once, when the runtime initializes
			/// this type.
			/// </summary>
			[SecuritySafeCritical]
			static OsVersionInfo()
			{
				ControlPropertySetters.HookResourceResolve();
			}
		}

		/// <summary>
		/// Indexed directly by the month number (1 to 12) that FileTimeToSystemTime writes, so a
		/// valid date never selects entry 0.
		/// </summary>
		private static string[] monthNames;

		/// <summary>
		/// RtlMoveMemory copies correctly even when the two ranges overlap, and the desktop path of
		/// CopyMemory relies on it.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		private static extern unsafe int MoveMemory(byte* p0, byte* p1, int p2);

		/// <summary>
		/// Each native function is imported twice, from kernel32 for desktop Windows and from
		/// coredll for Windows CE. Imports bind on first call, so the library of the other platform
		/// is never loaded.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "FileTimeToLocalFileTime")]
		private unsafe static extern bool FileTimeToLocalFileTimeNt(FileTime* p0, FileTime* p1);

		[DllImport("coredll.dll", EntryPoint = "FileTimeToLocalFileTime")]
		private unsafe static extern bool FileTimeToLocalFileTimeCe(FileTime* p0, FileTime* p1);

		[DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime")]
		private unsafe static extern bool FileTimeToSystemTimeNt(FileTime* p0, ShortBlock* p1);

		[DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime")]
		private unsafe static extern bool FileTimeToSystemTimeCe(FileTime* p0, ShortBlock* p1);

		[DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
		private static extern bool GetSystemTimeNt(ref ShortBlock p0);

		[DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
		private static extern bool GetSystemTimeCe(ref ShortBlock p0);

		[DllImport("kernel32.dll", EntryPoint = "SystemTimeToFileTime")]
		private static extern bool SystemTimeToFileTimeNt(ref ShortBlock p0, ref FileTime p1);

		[DllImport("coredll.dll", EntryPoint = "SystemTimeToFileTime")]
		private static extern bool SystemTimeToFileTimeCe(ref ShortBlock p0, ref FileTime p1);

		[DllImport("kernel32.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastErrorNt();

		[DllImport("coredll.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastErrorCe();

		[DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessageNt(int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6);

		[DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessageCe(int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6);

		/// <summary>
		/// Both conversions write into locals of this frame, whose addresses can be passed directly
		/// because stack locals don't move. If either conversion fails, the method returns a fixed
		/// message instead of throwing.
		/// </summary>
		internal unsafe static string DescribeFileTime(FileTime fileTime, string format)
		{
			FileTime localTime = default(FileTime);
			ShortBlock time = default(ShortBlock);
			if (!ConvertFileTimeToLocal(&fileTime, &localTime))
			{
				return CbcCipher.DecodeString(5, 'B', 1103844201);
			}
			if (!ConvertFileTimeToSystem(&localTime, &time))
			{
				return CbcCipher.DecodeString(4, '\u0085', 1103844200);
			}
			// In format, {0} is the hour, {1} the month name, {2} the year, {3} the minute, {4}
			// the second and {5} the millisecond. For example, "{1} {2} {0}:{3}" yields the month
			// name, the year, then hour:minute. The day is not passed.
			object[] args = new object[6];
			args[0] = time.Hour;
			args[1] = monthNames[(int)time.Month];
			args[2] = time.Year;
			args[3] = time.Minute;
			args[4] = time.Second;
			args[5] = time.Millisecond;
			return string.Format(format, args);
		}

		/// <summary>
		/// On desktop Windows it returns whatever RtlMoveMemory returns. On Windows CE it returns 0
		/// after the loop, and a length of zero or less copies nothing.
		/// </summary>
		internal unsafe static int CopyMemory(byte* destination, byte* source, int length)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return MoveMemory(destination, source, length);
			}
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
			{
				throw new SystemException(string.Format(BlobReaderBase.DecodeString(1284321227, 4, null), Environment.OSVersion.ToString()));
			}
			// Copies forward from the lowest address, one byte at a time.
			for (int i = 0; i < length; i++)
			{
				destination[i] = source[i];
			}
			return 0;
		}

		internal unsafe static bool ConvertFileTimeToLocal(FileTime* fileTime, FileTime* localTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FileTimeToLocalFileTimeNt(fileTime, localTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FileTimeToLocalFileTimeCe(fileTime, localTime);
			}
			throw new SystemException(string.Format(NativeHandle.DecodeString(1883256027, null, 8), Environment.OSVersion.ToString()));
		}

		internal unsafe static bool ConvertFileTimeToSystem(FileTime* fileTime, ShortBlock* systemTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FileTimeToSystemTimeNt(fileTime, systemTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FileTimeToSystemTimeCe(fileTime, systemTime);
			}
			throw new SystemException(string.Format(StringTable.DecodeString(4, null, 730696775), Environment.OSVersion.ToString()));
		}

		/// <summary>
		/// Fills systemTime with the current UTC time as calendar fields, and ref lets the
		/// marshaller pass the caller's struct by address.
		/// </summary>
		internal static bool ReadSystemTime(ref ShortBlock systemTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return GetSystemTimeNt(ref systemTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return GetSystemTimeCe(ref systemTime);
			}
			throw new SystemException(string.Format(ErrorMessages.DecodeString(null, 92631706, 6), Environment.OSVersion.ToString()));
		}

		internal static bool ConvertSystemTimeToFile(ref ShortBlock systemTime, ref FileTime fileTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return SystemTimeToFileTimeNt(ref systemTime, ref fileTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return SystemTimeToFileTimeCe(ref systemTime, ref fileTime);
			}
			throw new SystemException(string.Format(ErrorMessages.DecodeText(null, 1655473372, 1), Environment.OSVersion.ToString()));
		}

		internal static int GetLastErrorCode()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return GetLastErrorNt();
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return GetLastErrorCe();
			}
			throw new SystemException(string.Format(ByteStringFactory.DecodeString(null, 8, null, 755723278), Environment.OSVersion.ToString()));
		}

		private static int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FormatMessageNt(flags, source, messageId, languageId, ref buffer, size, arguments);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FormatMessageCe(flags, source, messageId, languageId, ref buffer, size, arguments);
			}
			throw new SystemException(string.Format(ArgumentHelper.DecodeString(null, 1, 1027068199), Environment.OSVersion.ToString()));
		}

		internal static string GetLastErrorMessage()
		{
			// 4864 is 0x1300: FORMAT_MESSAGE_FROM_SYSTEM (0x1000), IGNORE_INSERTS (0x200) and
			// ALLOCATE_BUFFER (0x100). With these, the system looks up the text for the error
			// code, allocates the buffer itself and returns its address through buffer.
			int flags = 4864;
			string text = CbcCipher.DecodeString(1, '!', 1103844205);
			IntPtr buffer = IntPtr.Zero;
			FormatMessage(flags, IntPtr.Zero, GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
			// If the lookup fails, buffer stays zero and the preset default text is returned.
			if (buffer != IntPtr.Zero)
			{
				text = Marshal.PtrToStringAuto(buffer);
				Marshal.FreeHGlobal(buffer);
			}
			return text;
		}

		[SecuritySafeCritical]
		static NativeTime()
		{
			ControlPropertySetters.HookResourceResolve();
			// Thirteen entries let month numbers 1 to 12 index straight in, and the first entry
			// only fills slot 0.
			monthNames = new string[13]
			{
				CbcCipher.DecodeString(1, 'R', 1103844205),
				ExceptionText.DecodeString(typeof(NativeImports), 12L, 2089790962, 2),
				NativeHandle.DecodeString(1883255907, null, 3),
				ByteStringFactory.DecodeString(null, 8, null, 755722998),
				BlobReaderBase.DecodeString(1284321116, 5, null),
				ErrorMessages.DecodeString(null, 92631321, 0),
				ExceptionText.DecodeString(typeof(TypeMarker2), 10L, 2089790974, 0),
				NativeHandle.DecodeString(1883255899, null, 1),
				ByteStringFactory.DecodeString(null, 8, null, 755722987),
				AlgorithmInitializer.DecodeString(1728600969, typeof(PackedHeader), null, 3),
				BlobReaderBase.DecodeString(1284321056, 3, null),
				CbcCipher.DecodeString(1, '\u0097', 1103843796),
				ErrorMessages.DecodeString(null, 92631523, 4)
			};
		}
	}
}
