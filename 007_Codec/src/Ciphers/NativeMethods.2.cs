/*
 * Gives the rest of the program Win32 and Windows CE native calls for memory copy, time conversion
 * and system error text, picking the kernel32.dll or coredll.dll import by the platform reported
 * at each call. Each internal wrapper reads Environment.OSVersion.Platform, calls the desktop
 * import on Win32NT or the mobile import on WinCE, and throws SystemException with the OS version
 * text on any other platform. GetFileTimeMessage chains two of these wrappers, converting a file
 * time to local time and then to calendar fields, and formats those fields with month names that
 * the static constructor fills once. GetLastErrorMessage pairs GetLastErrorCode with the
 * FormatMessage wrapper to turn the current error code into text.
 */
#pragma warning disable RS0005

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Ciphers;

/// <summary>
/// Hidden from editor completion lists; the class holds no instance state, and all its behaviour is
/// static.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class NativeMethods
{
    /// <summary>
    /// Passed to FormatMessage as its flags word together with a zero size and a by-ref buffer
    /// pointer.
    /// </summary>
    private const int SystemMessageFlags = 0x1300;

    /// <summary>
    /// Holds 13 entries, set only by the static constructor, so a Month value from 0 to 12 indexes
    /// it directly.
    /// </summary>
    private static string[] monthNames;

    /// <summary>
    /// On desktop, CopyBytes uses this import rather than a managed loop.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
    private static extern unsafe int MoveMemoryDesktop(byte* destination, byte* source, int length);

    [DllImport("kernel32.dll", EntryPoint = "FileTimeToLocalFileTime")]
    private static extern unsafe bool FileTimeToLocalFileTimeDesktop(FileTime* fileTime, FileTime* localFileTime);

    [DllImport("coredll.dll", EntryPoint = "FileTimeToLocalFileTime")]
    private static extern unsafe bool FileTimeToLocalFileTimeMobile(FileTime* fileTime, FileTime* localFileTime);

    [DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime")]
    private static extern unsafe bool FileTimeToSystemTimeDesktop(FileTime* fileTime, SystemTime* systemTime);

    [DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime")]
    private static extern unsafe bool FileTimeToSystemTimeMobile(FileTime* fileTime, SystemTime* systemTime);

    [DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
    private static extern bool GetSystemTimeDesktop(ref SystemTime systemTime);

    [DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
    private static extern bool GetSystemTimeMobile(ref SystemTime systemTime);

    [DllImport("kernel32.dll", EntryPoint = "SystemTimeToFileTime")]
    private static extern bool SystemTimeToFileTimeDesktop(ref SystemTime systemTime, ref FileTime fileTime);

    [DllImport("coredll.dll", EntryPoint = "SystemTimeToFileTime")]
    private static extern bool SystemTimeToFileTimeMobile(ref SystemTime systemTime, ref FileTime fileTime);

    [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
    private static extern int GetLastErrorDesktop();

    [DllImport("coredll.dll", EntryPoint = "GetLastError")]
    private static extern int GetLastErrorMobile();

    [DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
    private static extern int FormatMessageDesktop(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

    [DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
    private static extern int FormatMessageMobile(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);

    /// <summary>
    /// Fills six placeholders in format: {0} day, {1} month name, {2} year, {3} hour, {4} minute,
    /// {5} second. For example, the format "{0} {1} {2}" yields the day, the month name and the
    /// year, in that order. Each of the two conversion steps has its own fixed failure text, and a
    /// failure returns that text instead of throwing.
    /// </summary>
    internal static unsafe string GetFileTimeMessage(FileTime fileTime, string format)
    {
        FileTime localTime;
        // The parameter is a by-value local copy, so its address can be taken without fixed. The
        // file time is shifted to local time before it is split into fields.
        if (!TryConvertFileTime(&fileTime, &localTime))
        {
            return MessageFormatter.GetText(3, '\u0010', 400652100, 0);
        }

        SystemTime systemTime;
        if (!TryConvertFileTimeToSystemTime(&localTime, &systemTime))
        {
            return MessageFormatter.GetText(0, '\u00AD', 400652098, 6);
        }

        object[] args = new object[6];
        args[0] = systemTime.Day;
        // Casting Month to int indexes the 13-entry table, so a value above 12 would throw
        // IndexOutOfRangeException.
        args[1] = monthNames[(int)systemTime.Month];
        args[2] = systemTime.Year;
        args[3] = systemTime.Hour;
        args[4] = systemTime.Minute;
        args[5] = systemTime.Second;
        return string.Format(format, args);
    }

    /// <summary>
    /// The platform is read again on every call, not cached. On WinCE the copy runs byte by byte
    /// from the lowest address upward, and a length of zero or less copies nothing and returns 0.
    /// </summary>
    internal static unsafe int CopyBytes(byte* destination, byte* source, int length)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return MoveMemoryDesktop(destination, source, length);
        }

        if (platform == PlatformID.WinCE)
        {
            for (int i = 0; i < length; i++)
            {
                destination[i] = source[i];
            }
            return 0;
        }

        // The OS version string is inserted into the message so that the unsupported platform
        // appears in the exception.
        throw new SystemException(string.Format(MessageFormatter.GetText(length, '\u008A', 400650904, 5), Environment.OSVersion.ToString()));
    }

    internal static unsafe bool TryConvertFileTime(FileTime* fileTime, FileTime* localFileTime)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return FileTimeToLocalFileTimeDesktop(fileTime, localFileTime);
        }

        if (platform == PlatformID.WinCE)
        {
            return FileTimeToLocalFileTimeMobile(fileTime, localFileTime);
        }

        throw new SystemException(string.Format(AesCipher.DecodeString(null, 864263633, 1), Environment.OSVersion.ToString()));
    }

    internal static unsafe bool TryConvertFileTimeToSystemTime(FileTime* fileTime, SystemTime* systemTime)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return FileTimeToSystemTimeDesktop(fileTime, systemTime);
        }

        if (platform == PlatformID.WinCE)
        {
            return FileTimeToSystemTimeMobile(fileTime, systemTime);
        }

        throw new SystemException(string.Format(KeyContextHolder.GetText(297990698, 2, null), Environment.OSVersion.ToString()));
    }

    internal static bool TryGetSystemTime(ref SystemTime systemTime)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return GetSystemTimeDesktop(ref systemTime);
        }

        if (platform == PlatformID.WinCE)
        {
            return GetSystemTimeMobile(ref systemTime);
        }

        throw new SystemException(string.Format(ControlHelper.GetText(15, 8, null, 1474340074), Environment.OSVersion.ToString()));
    }

    internal static bool TrySystemTimeToFileTime(ref SystemTime systemTime, ref FileTime fileTime)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return SystemTimeToFileTimeDesktop(ref systemTime, ref fileTime);
        }

        if (platform == PlatformID.WinCE)
        {
            return SystemTimeToFileTimeMobile(ref systemTime, ref fileTime);
        }

        throw new SystemException(string.Format(EnvironmentText.GetText(1064110204, 0, null), Environment.OSVersion.ToString()));
    }

    internal static int GetLastErrorCode()
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return GetLastErrorDesktop();
        }

        if (platform == PlatformID.WinCE)
        {
            return GetLastErrorMobile();
        }

        throw new SystemException(string.Format(BufferReader.DecodeTableString(1935163219, 5, null), Environment.OSVersion.ToString()));
    }

    /// <summary>
    /// Private because the only caller is GetLastErrorMessage, which supplies the flags and a
    /// by-ref buffer for the system to fill.
    /// </summary>
    private static int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        if (platform == PlatformID.Win32NT)
        {
            return FormatMessageDesktop(flags, source, messageId, languageId, ref buffer, size, arguments);
        }

        if (platform == PlatformID.WinCE)
        {
            return FormatMessageMobile(flags, source, messageId, languageId, ref buffer, size, arguments);
        }

        throw new SystemException(string.Format(BufferReader.DecodeKeyedString(null, 1881470995, null, 8), Environment.OSVersion.ToString()));
    }

    internal static string GetLastErrorMessage()
    {
        // The message starts as a default text; the return value of FormatMessage is ignored, so
        // the caller receives the text of the buffer it allocates, if any, and that buffer is freed.
        string message = MessageFormatter.GetText(7, '0', 400652108, 8);
        IntPtr buffer = IntPtr.Zero;
        // 0x1300 combines 0x1000 (take message text from the system), 0x200 (ignore insert
        // sequences) and 0x100 (let the call allocate the buffer). That combination is why the
        // size is 0 and buffer is passed by reference. GetLastErrorCode is evaluated here, after
        // the failing call, so any native call placed before this line could replace the code.
        FormatMessage(SystemMessageFlags, IntPtr.Zero, GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
        // The buffer stays zero when the call allocates nothing, and the default text is returned.
        if (buffer != IntPtr.Zero)
        {
            message = Marshal.PtrToStringAuto(buffer);
            Marshal.FreeHGlobal(buffer);
        }
        return message;
    }

    /// <summary>
    /// Creating an instance gives access to nothing, since every member is static.
    /// </summary>
    public NativeMethods()
    {
    }

    /// <summary>
    /// Runs before the first use of any static member, so monthNames is filled before
    /// GetFileTimeMessage reads it.
    /// </summary>
    [SecuritySafeCritical]
    static NativeMethods()
    {
        // Module setup runs first, before any of the text lookups below.
        ModuleInit.Initialize();
        string[] names = new string[13];
        names[0] = MessageFormatter.GetText(8, '{', 400652100, 0);
        names[1] = ResourceStrings.GetText(1595534084, null, 4);
        names[2] = AesCipher.DecodeString(null, 864263565, 8);
        names[3] = BufferReader.DecodeTableString(1935163286, 0, null);
        names[4] = MessageFormatter.GetText(2, '»', 400650969, 5);
        names[5] = ControlHelper.GetText(8, 0, null, 1474339875);
        names[6] = ResourceStrings.GetText(1595534108, null, 6);
        names[7] = AesCipher.DecodeString(null, 864263543, 8);
        names[8] = BufferReader.DecodeTableString(1935163289, 5, null);
        names[9] = ResourceLookup.GetText(30, 1, typeof(ResourceAnchor), 54518970);
        names[10] = MessageFormatter.GetText(8, 'j', 400650961, 3);
        names[11] = ErrorMessages.GetText(10, 4, 434739519);
        names[12] = ControlHelper.GetText(1, 4, null, 1474339873);
        // The field is assigned only after all 13 entries are set, so no code sees a partly filled
        // table.
        monthNames = names;
    }
}
