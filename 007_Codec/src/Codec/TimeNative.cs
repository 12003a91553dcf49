/*
 * Routes Windows time-conversion, memory-copy and error-message calls to kernel32 on NT-family
 * systems or coredll on Windows CE. The library is chosen at each call from
 * Environment.OSVersion.Platform, and any other platform gets a SystemException that includes the
 * OS description. FormatFileTime chains two of these wrappers: a FileTime is shifted to local
 * time, split into SystemTime fields, and written through a caller-supplied format string with the
 * month taken from a name table. The static constructor fills that 13-slot table once, and
 * GetLastErrorMessage pairs the last-error wrapper with FormatMessage to produce readable text.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class TimeNative
{
    /// <summary>
    /// Indexed directly by SystemTime.Month, which Windows sets in the range 1 to 12, so slot 0 is
    /// not selected for a valid date. It is filled once by the static constructor and only read
    /// afterwards.
    /// </summary>
    private static string[] monthNames;

	/// <summary>
	/// Each native entry point is declared twice, once against kernel32 and once against coredll.
	/// The private wrappers below choose between each pair by platform.
	/// </summary>
	[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
	private unsafe static extern int MoveMemory(byte* p0, byte* p1, int p2);

	[DllImport("kernel32.dll", EntryPoint = "FileTimeToLocalFileTime")]
	private unsafe static extern bool FileTimeToLocalFileTimeNt(FileTime* p0, FileTime* p1);

	[DllImport("coredll.dll", EntryPoint = "FileTimeToLocalFileTime")]
	private unsafe static extern bool FileTimeToLocalFileTimeCe(FileTime* p0, FileTime* p1);

	[DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime")]
	private unsafe static extern bool FileTimeToSystemTimeNt(FileTime* p0, SystemTime* p1);

	[DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime")]
	private unsafe static extern bool FileTimeToSystemTimeCe(FileTime* p0, SystemTime* p1);

	[DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
	private static extern bool GetSystemTimeNt(ref SystemTime p0);

	[DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
	private static extern bool GetSystemTimeCe(ref SystemTime p0);

	[DllImport("kernel32.dll", EntryPoint = "SystemTimeToFileTime")]
	private static extern bool SystemTimeToFileTimeNt(ref SystemTime p0, ref FileTime p1);

	[DllImport("coredll.dll", EntryPoint = "SystemTimeToFileTime")]
	private static extern bool SystemTimeToFileTimeCe(ref SystemTime p0, ref FileTime p1);

	[DllImport("kernel32.dll", EntryPoint = "GetLastError")]
	private static extern int GetLastErrorNt();

	[DllImport("coredll.dll", EntryPoint = "GetLastError")]
	private static extern int GetLastErrorCe();

	[DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
	private static extern int FormatMessageNt(int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6);

	[DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
	private static extern int FormatMessageCe(int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6);

	/// <summary>
	/// Returns text in the local time zone, or a fixed string from ErrorMessages when either
	/// conversion step reports failure, so a bad FileTime yields a string rather than an exception;
	/// unsupported platforms still throw from the wrappers. The format receives six arguments in
	/// order: year, month name, day, hour, minute, second. For a local date in March, placeholder
	/// {1} yields monthNames[3].
	/// </summary>
	internal unsafe static string FormatFileTime(FileTime fileTime, string format)
	{
        FileTime localTime;
        // fileTime is a by-value parameter, so taking its address is valid here; localTime is
        // written by the native call before it is read.
        if (!ConvertFileTimeToLocal(&fileTime, &localTime))
        {
            return ErrorMessages.Get('®', 14, 2043365931, 4);
        }
        SystemTime systemTime = default(SystemTime);
        if (!ConvertFileTimeToSystem(&localTime, &systemTime))
        {
            return ErrorMessages.Get('\u000f', 10, 2043365930, 5);
        }
        return string.Format(format, systemTime.Year, monthNames[systemTime.Month], systemTime.Day, systemTime.Hour, systemTime.Minute, systemTime.Second);
	}

	/// <summary>
	/// On NT this calls RtlMoveMemory and returns that call's result. On CE it copies forward one
	/// byte at a time and returns 0, and a count of zero or less copies nothing on that path.
	/// </summary>
	internal unsafe static int CopyBytes(byte* destination, byte* source, int count)
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return MoveMemory(destination, source, count);
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(ErrorMessages.Get('v', count, 2043367275, 5), Environment.OSVersion.ToString()));
        }
        for (int i = 0; i < count; i++)
        {
            destination[i] = source[i];
        }
        return 0;
	}

	/// <summary>
	/// Both pointers must refer to valid FileTime storage; the Win32 result is returned unchanged,
	/// with false meaning the conversion failed.
	/// </summary>
	internal unsafe static bool ConvertFileTimeToLocal(FileTime* fileTime, FileTime* localTime)
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return FileTimeToLocalFileTimeNt(fileTime, localTime);
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(StringFactory.Get(1, 766304757, null), Environment.OSVersion.ToString()));
        }
        return FileTimeToLocalFileTimeCe(fileTime, localTime);
	}

	internal unsafe static bool ConvertFileTimeToSystem(FileTime* fileTime, SystemTime* systemTime)
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return FileTimeToSystemTimeNt(fileTime, systemTime);
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(ResourceLookup.Get(1476010203, null, 8), Environment.OSVersion.ToString()));
        }
        return FileTimeToSystemTimeCe(fileTime, systemTime);
	}

	/// <summary>
	/// Fills systemTime with the current UTC time, as GetSystemTime reports it.
	/// </summary>
	internal static bool GetSystemTimeChecked(ref SystemTime systemTime)
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return GetSystemTimeNt(ref systemTime);
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(ResourceLoader.DecryptString(6, null, 8, 813307289), Environment.OSVersion.ToString()));
        }
        return GetSystemTimeCe(ref systemTime);
	}

	internal static bool ConvertSystemToFileTime(ref SystemTime systemTime, ref FileTime fileTime)
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return SystemTimeToFileTimeNt(ref systemTime, ref fileTime);
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(ArrayHelper.Get(1387974933, 6, 5), Environment.OSVersion.ToString()));
        }
        return SystemTimeToFileTimeCe(ref systemTime, ref fileTime);
	}

	internal static int GetLastErrorCode()
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return GetLastErrorNt();
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(ChunkWriter.GetString(13L, 85629769, 0, 29), Environment.OSVersion.ToString()));
        }
        return GetLastErrorCe();
	}

	private static int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
	{
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return FormatMessageNt(flags, source, messageId, languageId, ref buffer, size, arguments);
        }
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            throw new SystemException(string.Format(ArgumentErrors.Get(null, 4, 1955131658, '7'), Environment.OSVersion.ToString()));
        }
        return FormatMessageCe(flags, source, messageId, languageId, ref buffer, size, arguments);
	}

	/// <summary>
	/// Turns the last Win32 error code into text. If FormatMessage hands back no buffer, the
	/// default message fetched before the call is returned instead.
	/// </summary>
	internal static string GetLastErrorMessage()
	{
        // 4864 is 0x1300, which is FORMAT_MESSAGE_FROM_SYSTEM (0x1000) plus IGNORE_INSERTS (0x200)
        // plus ALLOCATE_BUFFER (0x100). Windows looks up the system message, leaves insert markers
        // unexpanded and allocates the output itself, which is why size is 0 and buffer is passed
        // by ref.
        int flags = 4864;
        string message = ErrorMessages.Get('¹', 9, 2043365932, 3);
        IntPtr buffer = IntPtr.Zero;
        // GetLastErrorCode runs as an argument, so the code is read before FormatMessage executes.
        // The returned length is ignored, and success is judged from the buffer pointer alone.
        FormatMessage(flags, IntPtr.Zero, GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
        if (buffer != IntPtr.Zero)
        {
            message = Marshal.PtrToStringAuto(buffer);
            // The text is copied into a managed string first, and only then is the
            // system-allocated buffer released.
            Marshal.FreeHGlobal(buffer);
        }
        return message;
	}

    /// <summary>
    /// Runs once before the class is first used, so monthNames is populated before FormatFileTime
    /// can index it.
    /// </summary>
    [SecuritySafeCritical]
	static TimeNative()
	{
        // Called first, ahead of the month-name lookups that follow.
        ResourceDecoder.RegisterResourceResolver();
        // Thirteen slots let Month values 1 through 12 index directly without subtracting one.
        monthNames = new string[13];
        monthNames[0] = ErrorMessages.Get('\u0011', 4, 2043365927, 8);
        monthNames[1] = StringHelper.Get(695704202, 12, '\b', 7);
        monthNames[2] = StringFactory.Get(8, 766304843, null);
        monthNames[3] = ChunkWriter.GetString(9L, 85629710, 7, 10);
        monthNames[4] = ErrorMessages.Get('y', 13, 2043367215, 0);
        monthNames[5] = ResourceLoader.DecryptString(8, null, 22, 813307222);
        monthNames[6] = StringHelper.Get(695704195, 13, '\u0017', 8);
        monthNames[7] = StringFactory.Get(6, 766304835, null);
        monthNames[8] = ChunkWriter.GetString(5L, 85629748, 7, 25);
        monthNames[9] = PacketSerializer.LookupString('f', 4, 60406107, 20);
        monthNames[10] = ErrorMessages.Get('ô', 0, 2043367188, 5);
        monthNames[11] = HostResolver.DecodeString(typeof(TimeNativeStrings), 1792542431, 5, null);
        monthNames[12] = ResourceLoader.DecryptString(2, null, 0, 813307222);
	}
}
