/*
 * Wraps Windows time and error functions so that one entry point works on both desktop Windows NT
 * and Windows CE: each wrapper checks Environment.OSVersion.Platform, calls the kernel32 import on
 * Win32NT or the coredll import on WinCE, and throws SystemException naming the OS version on any
 * other platform. DescribeFileTime chains two of these wrappers, file time to local file time and
 * then to a broken-down system time, and formats the result with month names from a static table.
 * The static constructor fills that table before any method can read it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Codec
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class SystemTimeNative
	{
		/// <summary>
		/// Its fields are laid out in declaration order, and Text is marshaled as an inline fixed
		/// buffer of 128 characters rather than as a pointer to a string.
		/// </summary>
		internal struct ErrorBuffer
		{
			public int ErrorCode;

			public int Flags;

			public int Offset;

			public int Length;

			public int Status;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string Text;

			/// <summary>
			/// Runs the shared initialization routine before the struct is first used, as the outer
			/// class's static constructor also does.
			/// </summary>
			static ErrorBuffer()
			{
				nsoftware.ZenviRio.EditUser.EnsureInitialized();
			}
		}

		/// <summary>
		/// Holds 13 entries set once by the static constructor. DescribeFileTime indexes it
		/// directly by the Month field, which the native conversion fills with 1 through 12, so
		/// entry 0 is never reached on that path.
		/// </summary>
		private static string[] monthNames;

		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		private static extern unsafe int MoveMemory(byte* destination, byte* source, int length);

		[DllImport("kernel32.dll", EntryPoint = "FileTimeToLocalFileTime")]
		private static extern unsafe bool FileTimeToLocalFileTime(FileTime* fileTime, FileTime* localFileTime);

		[DllImport("coredll.dll", EntryPoint = "FileTimeToLocalFileTime")]
		private static extern unsafe bool FileTimeToLocalFileTimeCe(FileTime* fileTime, FileTime* localFileTime);

		[DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime")]
		private static extern unsafe bool FileTimeToSystemTime(FileTime* fileTime, SystemTime* systemTime);

		[DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime")]
		private static extern unsafe bool FileTimeToSystemTimeCe(FileTime* fileTime, SystemTime* systemTime);

		[DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
		private static extern bool GetSystemTime(ref SystemTime systemTime);

		[DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
		private static extern bool GetSystemTimeCe(ref SystemTime systemTime);

		[DllImport("kernel32.dll", EntryPoint = "SystemTimeToFileTime")]
		private static extern bool SystemTimeToFileTime(ref SystemTime systemTime, ref FileTime fileTime);

		[DllImport("coredll.dll", EntryPoint = "SystemTimeToFileTime")]
		private static extern bool SystemTimeToFileTimeCe(ref SystemTime systemTime, ref FileTime fileTime);

		[DllImport("kernel32.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastError();

		[DllImport("coredll.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastErrorCe();

		[DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

		[DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
		private static extern int FormatMessageCe(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

		/// <summary>
		/// The file time is treated as UTC and shifted to local time before being split into
		/// fields. If either native conversion returns false, a fixed message is returned at once;
		/// a different message is returned for each of the two failures.
		/// </summary>
		internal unsafe static string DescribeFileTime(FileTime fileTime, string format)
		{
			SystemTime systemTime = default(SystemTime);
			FileTime localFileTime = default(FileTime);
			if (!ConvertFileTimeToLocal(&fileTime, &localFileTime))
			{
				return CertificateSaveDialog.DecodeString(16, 1902181550, 3);
			}
			if (!ConvertFileTimeToSystem(&localFileTime, &systemTime))
			{
				return CertificateSaveDialog.DecodeString(2, 1902181548, 1);
			}
			// The order of this array fixes the placeholder indexes that format must use: 0 is
			// Day, 1 the month name, 2 Year, 3 Hour, 4 Minute and 5 Second. For example, a local
			// time of 3 March 2021, 14:05:09 gives Day 3, monthNames[3], 2021, 14, 5, 9.
			object[] args = new object[]
			{
				systemTime.Day,
				monthNames[(int)systemTime.Month],
				systemTime.Year,
				systemTime.Hour,
				systemTime.Minute,
				systemTime.Second
			};
			return StringDecoder.FormatText<string>(format, args, 'ɞ', 'ɳ');
		}

		/// <summary>
		/// On NT, the value returned is whatever the native import yields. On CE, the length bytes
		/// are copied one at a time from the lowest address upward, and 0 is returned.
		/// </summary>
		internal unsafe static int MoveMemoryChecked(byte* destination, byte* source, int length)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return MoveMemory(destination, source, length);
			}
			// Any platform other than Win32NT and WinCE, including older Win32Windows systems,
			// falls through to the exception below.
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				for (int i = 0; i < length; i++)
				{
					destination[i] = source[i];
				}
				return 0;
			}
			throw new SystemException(string.Format(ErrorText.DecodeString(null, 0, 'c', 1841368882), Environment.OSVersion.ToString()));
		}

		internal unsafe static bool ConvertFileTimeToLocal(FileTime* fileTime, FileTime* localFileTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FileTimeToLocalFileTime(fileTime, localFileTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FileTimeToLocalFileTimeCe(fileTime, localFileTime);
			}
			throw new SystemException(string.Format(StringDecoder.DecryptString(null, 6, 1527739885), Environment.OSVersion.ToString()));
		}

		internal unsafe static bool ConvertFileTimeToSystem(FileTime* fileTime, SystemTime* systemTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FileTimeToSystemTime(fileTime, systemTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FileTimeToSystemTimeCe(fileTime, systemTime);
			}
			throw new SystemException(string.Format(LoginInfo.DecodeString(1162232704, 2, '\u0099'), Environment.OSVersion.ToString()));
		}

		/// <summary>
		/// Fills systemTime with the current time as reported by the platform's GetSystemTime
		/// import.
		/// </summary>
		internal static bool GetSystemTimeSafe(ref SystemTime systemTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return GetSystemTime(ref systemTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return GetSystemTimeCe(ref systemTime);
			}
			throw new SystemException(string.Format(StringTables.DecodeString(8L, 1978553124, 4, 3), Environment.OSVersion.ToString()));
		}

		internal static bool ConvertSystemToFileTime(ref SystemTime systemTime, ref FileTime fileTime)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return SystemTimeToFileTime(ref systemTime, ref fileTime);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return SystemTimeToFileTimeCe(ref systemTime, ref fileTime);
			}
			throw new SystemException(string.Format(EnumHelper.DecodeString(null, 1536492680, null, 3), Environment.OSVersion.ToString()));
		}

		/// <summary>
		/// Reads the last native error code at the moment of the call, so it has to run before any
		/// other native call that could overwrite that code.
		/// </summary>
		internal static int GetLastErrorCode()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return GetLastError();
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return GetLastErrorCe();
			}
			throw new SystemException(string.Format(ErrorFormatter.DecodeString(null, 915542811, 4), Environment.OSVersion.ToString()));
		}

		/// <summary>
		/// Private, because it is reached only through GetLastErrorMessage, which supplies the
		/// flags and receives a buffer pointer that the native call allocates.
		/// </summary>
		private static int FormatMessageText(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FormatMessage(flags, source, messageId, languageId, ref buffer, size, arguments);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FormatMessageCe(flags, source, messageId, languageId, ref buffer, size, arguments);
			}
			throw new SystemException(string.Format(TripleDesTransform.DecodeString(null, 424077015, 0, typeof(CodedException)), Environment.OSVersion.ToString()));
		}

		/// <summary>
		/// Begins with a fixed default text and replaces it only when the native call hands back a
		/// non-null buffer. The flags value is passed unchanged to FormatMessage, and the size
		/// argument of 0 leaves the buffer length to the native call.
		/// </summary>
		internal static string GetLastErrorMessage()
		{
			int flags = 4864;
			string text = CertificateSaveDialog.DecodeString(16, 1902181546, 7);
			IntPtr buffer = IntPtr.Zero;
			FormatMessageText(flags, IntPtr.Zero, GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
			if (buffer != IntPtr.Zero)
			{
				// The string is copied out before the native buffer is freed, so the returned text
				// does not depend on that memory.
				text = Marshal.PtrToStringAuto(buffer);
				Marshal.FreeHGlobal(buffer);
			}
			return text;
		}

		public SystemTimeNative()
		{
		}

		/// <summary>
		/// Runs the shared initialization before the table is built. The table is assigned to
		/// monthNames only once all 13 entries are filled.
		/// </summary>
		static SystemTimeNative()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			string[] names = new string[13];
			names[0] = CertificateSaveDialog.DecodeString(9, 1902181547, 6);
			names[1] = CertificateTransform.DecodeString(699237511, null, 23, 6);
			names[2] = StringDecoder.DecryptString(null, 5, 1527738971);
			names[3] = ErrorFormatter.DecodeString(null, 915543256, 7);
			names[4] = ErrorText.DecodeString(null, 6, 'Ô', 1841368910);
			names[5] = StringTables.DecodeString(5L, 1978553056, 9, 6);
			names[6] = CertificateTransform.DecodeString(699237537, null, 26, 2);
			names[7] = StringDecoder.DecryptString(null, 5, 1527738973);
			names[8] = ErrorFormatter.DecodeString(null, 915543203, 5);
			names[9] = NativeStrings.DecodeString(8, 818729214, typeof(BatchProcessor));
			names[10] = ErrorText.DecodeString(null, 4, 'w', 1841368915);
			names[11] = CertificateSaveDialog.DecodeString(18, 1902180429, 2);
			names[12] = StringTables.DecodeString(3L, 1978553038, 9, 8);
			monthNames = names;
		}
	}
}
