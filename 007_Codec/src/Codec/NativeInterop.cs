/*
 * Routes Win32 calls for memory copying, FILETIME/SYSTEMTIME conversion, the current system time
 * and last-error text to kernel32.dll on Win32NT or coredll.dll on WinCE. Each wrapper checks
 * Environment.OSVersion.Platform at call time and throws SystemException, with the OS version in
 * the message, on any other platform. FormatErrorMessage chains TryFileTimeToLocal and
 * TryFileTimeToSystem, then formats the resulting fields with a 13-entry month table built once in
 * the static constructor. GetErrorText pairs GetLastErrorCode with FormatMessage to turn the last
 * error code into text.
 */
using System;
using System.ComponentModel;
using nsoftware.core;
using System.Runtime.InteropServices;

#pragma warning disable 1591
namespace Codec
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class NativeInterop
	{
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		private unsafe static extern int MoveMemoryNt(byte* p0, byte* p1, int p2);

		[DllImport("kernel32.dll", EntryPoint = "FileTimeToLocalFileTime")]
		private unsafe static extern bool FileTimeToLocalFileTimeNt(FileTime* p0, FileTime* p1);

		[DllImport("coredll.dll", EntryPoint = "FileTimeToLocalFileTime")]
		private unsafe static extern bool FileTimeToLocalFileTimeCe(FileTime* p0, FileTime* p1);

		[DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime")]
		private unsafe static extern bool FileTimeToSystemTimeNt(FileTime* p0, ShortBlock* p1);

		[DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime")]
		private unsafe static extern bool FileTimeToSystemTimeCe(FileTime* p0, ShortBlock* p1);

		[DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
		private static extern void GetSystemTimeNt(ref ShortBlock p0);

		[DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
		private static extern void GetSystemTimeCe(ref ShortBlock p0);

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
		/// Thirteen entries indexed directly by a field of the converted time block, so that field
		/// must be 0 to 12 or FormatErrorMessage throws IndexOutOfRangeException.
		/// </summary>
		private static string[] MonthNames;

		static NativeInterop()
		{
			// Runs before any table entry is fetched, so this call must stay first.
			Bootstrap.Ⴗ();
			string[] obj = new string[13];
			obj[0] = Resources.Ⴓ(1631142469, null, 1);
			obj[1] = ByteArrayStream.Ⴀ(1654763291, null, 1);
			obj[2] = Labels2.Ⴍ(null, 806254415, 4, null);
			obj[3] = Config.Ⴃ(1542653892, null, 2, typeof(Platform.ႤႥ));
			obj[4] = ListHandle.ႭႷ(10, 415822107, 2, typeof(ႣႠႳ));
			obj[5] = ErrorFactory.Ⴅ(6, 1004557679, typeof(ႤႼႨ));
			obj[6] = ByteArrayStream.Ⴀ(1654763288, null, 4);
			obj[7] = Labels2.Ⴍ(null, 806254404, 5, null);
			obj[8] = Config.Ⴃ(1542653904, null, 8, typeof(nsoftware.core.IUdpportEvents));
			obj[9] = nsoftware.core.GenCertDlg.Ⴈ(988553101, 5, 5);
			obj[10] = ListHandle.ႭႷ(18, 415822096, 3, typeof(ValueMath));
			obj[11] = Resources.Ⴓ(1631143175, null, 0);
			obj[12] = ErrorFactory.Ⴅ(1, 1004557670, typeof(TypeErrors));
			MonthNames = obj;
		}

		/// <summary>
		/// Treats e as a FILETIME, converts it to local time and then to broken-down fields, and
		/// fills pattern p with six of those fields. Each failed conversion returns its own
		/// fallback string built from p instead of throwing.
		/// </summary>
		internal unsafe static string FormatErrorMessage(FileTime e, string p)
		{
			ShortBlock v = default(ShortBlock);
			FileTime local = default(FileTime);
			if (!TryFileTimeToLocal(&e, &local))
			{
				return Resources.Ⴓ(1631142468, p, 0);
			}
			if (!TryFileTimeToSystem(&local, &v))
			{
				return Resources.Ⴓ(1631142476, p, 8);
			}
			object[] array = new object[6];
			array[0] = v.Depth;
			// The month slot is a name looked up in MonthNames, not a number like the other five
			// values.
			array[1] = MonthNames[(int)v.Width];
			array[2] = v.Flags;
			array[3] = v.Left;
			array[4] = v.Top;
			array[5] = v.Right;
			return ႤႣႠ.Ⴄ<string>(p, array, 'ī', 'į');
		}

		/// <summary>
		/// Copies max bytes from p to e, so e is the destination. On NT the copy goes to
		/// RtlMoveMemory. On CE it copies forward one byte at a time and returns 0. A max of zero
		/// or less copies nothing on CE.
		/// </summary>
		internal unsafe static int CopyMemory(byte* e, byte* p, int max)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return MoveMemoryNt(e, p, max);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				int index = 0;
				while (index < max)
				{
					e[index] = p[index];
					index++;
				}
				return 0;
			}
			string text = string.Format(ListHandle.ႭႷ(25, 415822300, 4, typeof(ArgumentTypes.ႰႨ)), Environment.OSVersion.ToString());
			throw new SystemException(text);
		}

		internal unsafe static bool TryFileTimeToLocal(FileTime* e, FileTime* p)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FileTimeToLocalFileTimeNt(e, p);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FileTimeToLocalFileTimeCe(e, p);
			}
			string text = string.Format(Labels2.Ⴍ(null, 806254364, 2, null), Environment.OSVersion.ToString());
			throw new SystemException(text);
		}

		internal unsafe static bool TryFileTimeToSystem(FileTime* e, ShortBlock* p)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FileTimeToSystemTimeNt(e, p);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FileTimeToSystemTimeCe(e, p);
			}
			string text = string.Format(ExceptionFormatter.Ⴃ(1743226326, 13, 6, 13), Environment.OSVersion.ToString());
			throw new SystemException(text);
		}

		/// <summary>
		/// Returns true on both supported platforms because GetSystemTime gives no status. The only
		/// failure is the exception for any other platform.
		/// </summary>
		internal static bool TryGetSystemTime(ref ShortBlock e)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				GetSystemTimeNt(ref e);
				return true;
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				GetSystemTimeCe(ref e);
				return true;
			}
			string text = string.Format(ErrorFactory.Ⴅ(1, 1004556969, typeof(Config)), Environment.OSVersion.ToString());
			throw new SystemException(text);
		}

		internal static bool TrySystemTimeToFileTime(ref ShortBlock e, ref FileTime p)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return SystemTimeToFileTimeNt(ref e, ref p);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return SystemTimeToFileTimeCe(ref e, ref p);
			}
			string text = string.Format(nsoftware.ZenviRio.UIBinder.Ⴓ(1397096187, typeof(DsaKeyHolder), 5), Environment.OSVersion.ToString());
			throw new SystemException(text);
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
			string text = string.Format(Config.Ⴃ(1542652930, null, 4, typeof(FileWriter)), Environment.OSVersion.ToString());
			throw new SystemException(text);
		}

		/// <summary>
		/// Private, so GetErrorText is its only caller here. With a buffer-allocating flag, p4
		/// receives a pointer allocated by the system rather than filling a caller buffer.
		/// </summary>
		private static int FormatMessage(int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return FormatMessageNt(p0, p1, p2, p3, ref p4, p5, p6);
			}
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return FormatMessageCe(p0, p1, p2, p3, ref p4, p5, p6);
			}
			string text = string.Format(FormatTable.Ⴅ(typeof(CodePageSettings), 732809377, 8, 'z'), Environment.OSVersion.ToString());
			throw new SystemException(text);
		}

		internal static string GetErrorText()
		{
			// 4864 is 0x1300: allocate the buffer (0x100), ignore inserts (0x200) and take the
			// text from the system message table (0x1000).
			int p = 4864;
			// Fallback text, returned unchanged when FormatMessage leaves the buffer at zero.
			string text = Resources.Ⴓ(1631142476, null, 8);
			IntPtr buffer = IntPtr.Zero;
			// The return value is ignored. Success is judged only by whether buffer was set.
			FormatMessage(p, IntPtr.Zero, GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
			if (buffer != IntPtr.Zero)
			{
				text = Marshal.PtrToStringAuto(buffer);
				// The buffer is freed right after it is copied into a managed string, so it is
				// never read again.
				Marshal.FreeHGlobal(buffer);
			}
			return text;
		}
	}
}
