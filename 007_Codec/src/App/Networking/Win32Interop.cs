/*
 * Gathers Win32 helpers that choose between kernel32 and coredll imports at run time by checking
 * Environment.OSVersion.Platform, and throw SystemException on any other platform. They cover
 * copying memory, converting file times and system times, reading and formatting the last error,
 * finding the OS version and whether it is a server, and formatting a file time. Each
 * platform-switching helper checks the platform again on every call. FormatFileTime chains the
 * local-time and system-time conversions and returns an empty string if either fails.
 */
namespace App.Networking
{
    using System.ComponentModel;
    using System;
    using System.Runtime.InteropServices;
    using nsoftware.Sys.Internal.Public;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class Win32Interop
    {
        private const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        private const int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

        /// <summary>
        /// GetOsVersion uses these three to reach RtlGetVersion through a function pointer.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        public static extern IntPtr LoadLibrary(string fileName);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        public static extern IntPtr GetProcAddress(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        public static extern bool FreeLibrary(IntPtr module);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static unsafe extern int RtlMoveMemory(byte* destination, byte* source, int length);
        /// <summary>
        /// On NT the RtlMoveMemory return is passed through. On CE the copy runs forward one byte
        /// at a time and returns 0, so a length of zero or less copies nothing.
        /// </summary>
        internal static unsafe int MoveMemory(byte* destination, byte* source, int length)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return RtlMoveMemory(destination, source, length);
            }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                for (int i = 0; i < length; ++i)
                {
                    destination[i] = source[i];
                }
                return 0;
            }
            else
            {
                // Any other platform value, such as Unix, ends here.
                throw new SystemException(String.Format("RtlMoveMemory not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "FileTimeToLocalFileTime")]
        private static unsafe extern bool FileTimeToLocalFileTimeNt(MYFILETIME* fileTime, MYFILETIME* localFileTime);
        [DllImport("coredll.dll", EntryPoint = "FileTimeToLocalFileTime")]
        private static unsafe extern bool FileTimeToLocalFileTimeCe(MYFILETIME* fileTime, MYFILETIME* localFileTime);
        /// <summary>
        /// Turns a UTC file time into a local file time and returns the native success flag.
        /// </summary>
        internal static unsafe bool FileTimeToLocal(MYFILETIME* a, MYFILETIME* b)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            { return FileTimeToLocalFileTimeNt(a, b); }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            { return FileTimeToLocalFileTimeCe(a, b); }
            else
            {
                throw new SystemException(String.Format("FileTimeToLocalFileTime not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime")]
        private static unsafe extern bool FileTimeToSystemTimeNt(MYFILETIME* fileTime, SYSTEMTIME* systemTime);
        [DllImport("coredll.dll", EntryPoint = "FileTimeToSystemTime")]
        private static unsafe extern bool FileTimeToSystemTimeCe(MYFILETIME* fileTime, SYSTEMTIME* systemTime);
        /// <summary>
        /// Splits a file time into SYSTEMTIME fields and returns the native success flag.
        /// </summary>
        internal static unsafe bool FileTimeToSystem(MYFILETIME* a, SYSTEMTIME* b)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            { return FileTimeToSystemTimeNt(a, b); }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            { return FileTimeToSystemTimeCe(a, b); }
            else
            {
                throw new SystemException(String.Format("FileTimeToSystemTime not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
        private static extern void GetSystemTimeNt(ref SYSTEMTIME lpSystemClock);
        [DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
        private static extern void GetSystemTimeCe(ref SYSTEMTIME lpSystemClock);
        /// <summary>
        /// GetSystemTime reports no failure, so NT and CE always return true and other platforms
        /// throw.
        /// </summary>
        internal static bool ReadSystemTime(ref SYSTEMTIME c)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                GetSystemTimeNt(ref c);
                return true;
            }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                GetSystemTimeCe(ref c);
                return true;
            }
            else
            {
                throw new SystemException(String.Format("GetSystemTime not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "SystemTimeToFileTime")]
        private static extern bool SystemTimeToFileTimeNt(ref SYSTEMTIME systemTime, ref MYFILETIME fileTime);
        [DllImport("coredll.dll", EntryPoint = "SystemTimeToFileTime")]
        private static extern bool SystemTimeToFileTimeCe(ref SYSTEMTIME systemTime, ref MYFILETIME fileTime);
        /// <summary>
        /// Packs SYSTEMTIME fields back into a file time and returns the native success flag.
        /// </summary>
        internal static bool ConvertSystemTimeToFile(ref SYSTEMTIME c, ref MYFILETIME d)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return SystemTimeToFileTimeNt(ref c, ref d);
            }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return SystemTimeToFileTimeCe(ref c, ref d);
            }
            else
            {
                throw new SystemException(String.Format("SystemTimeToFileTime not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        private static extern int GetLastErrorNt();
        [DllImport("coredll.dll", EntryPoint = "GetLastError")]
        private static extern int GetLastErrorCe();
        /// <summary>
        /// The code reflects the most recent failing native call on this thread, so it has to be
        /// read straight after that call.
        /// </summary>
        internal static int GetLastErrorCode()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return GetLastErrorNt();
            }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return GetLastErrorCe();
            }
            else
            {
                throw new SystemException(String.Format("GetLastError not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private static extern int FormatMessageNt(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);
        [DllImport("coredll.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto)]
        private static extern int FormatMessageCe(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);
        private static int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return FormatMessageNt(flags, source, messageId, languageId, ref buffer, size, arguments);
            }
            else if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return FormatMessageCe(flags, source, messageId, languageId, ref buffer, size, arguments);
            }
            else
            {
                throw new SystemException(String.Format("FormatMessage not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }
        /// <summary>
        /// Turns the current last-error code into system text. With the allocate flag,
        /// FormatMessage stores a buffer address in buffer, which is copied into a string and then
        /// freed; when no buffer comes back, the text stays empty.
        /// </summary>
        internal static string GetLastErrorMessage()
        {
            // Allocate lets the system size the buffer, FROM_SYSTEM reads the system message
            // tables, and IGNORE_INSERTS leaves placeholders untouched because no arguments are
            // passed.
            const int Flags = FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS;
            var errorText = "";
            var buffer = IntPtr.Zero;
            // GetLastErrorCode runs as an argument before FormatMessage starts, so the code it
            // reads comes from before this call.
            var bufferSize = FormatMessage(Flags, IntPtr.Zero, GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
            if (buffer != IntPtr.Zero)
            {
                errorText = Marshal.PtrToStringAuto(buffer);
                Marshal.FreeHGlobal(buffer);
            }
            return errorText;
        }

        /// <summary>
        /// Field order and sizes must match the native extended version structure, since
        /// OsVersionInfoSize is taken from Marshal.SizeOf of this layout and ServicePackName is
        /// marshalled as a fixed 128-character buffer.
        /// </summary>
        internal struct VersionInfoEx
        {
            public int OsVersionInfoSize;
            public int MajorVersion;
            public int MinorVersion;
            public int BuildNumber;
            public int PlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string ServicePackName;
            public Int16 ServicePackMajor;
            public Int16 ServicePackMinor;
            public Int16 SuiteMask;
            public byte ProductType;
            public byte Reserved;
        }
        /// <summary>
        /// Shorter layout given to RtlGetVersion, sharing the leading fields of the extended one.
        /// </summary>
        internal struct VersionInfo
        {
            public int OsVersionInfoSize;
            public int MajorVersion;
            public int MinorVersion;
            public int BuildNumber;
            public int PlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string ServicePackName;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        internal static extern bool GetVersionEx(ref VersionInfoEx versionInfo);
        /// <summary>
        /// Delegate shape for calling RtlGetVersion through the pointer from GetProcAddress.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int RtlGetVersionDelegate(ref VersionInfo versionInfo);
        /// <summary>
        /// On NT it asks GetVersionEx for the product type and treats any value other than 1 as a
        /// server. A failed call also answers true, and other platforms throw.
        /// </summary>
        internal static bool IsServerOperatingSystem()
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
            {
                var osInfo = new VersionInfoEx();
                // The size field is set first so the native side knows which layout it is filling.
                osInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(VersionInfoEx));
                if (GetVersionEx(ref osInfo))
                    return (osInfo.ProductType != 1);
                else // GetVersionEx failed
                    return true;
            }
            else
            {
                throw new SystemException(String.Format("FormatMessage not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }
        /// <summary>
        /// Packs major into the high 16 bits and minor into the low 16, so major 6 and minor 1 give
        /// 0x00060001. RtlGetVersion is tried first, and any failure or exception there is
        /// swallowed so that GetVersionEx runs instead. A GetVersionEx failure throws.
        /// </summary>
        internal static int GetOsVersion()
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
            {
                try
                {
                    //Get RtlGetVersion via GetProcAddress
                    IntPtr hVersionLib = LoadLibrary("");
                    if (hVersionLib != IntPtr.Zero)
                    {
                        IntPtr procRtlGetVersion = GetProcAddress(hVersionLib, "RtlGetVersion");
                        if (procRtlGetVersion != IntPtr.Zero)
                        {
                            // Wrapping the pointer in a managed delegate lets the function be
                            // called with a ref VersionInfo.
                            RtlGetVersionDelegate pRtlGetVersion = (RtlGetVersionDelegate)Marshal.GetDelegateForFunctionPointer(procRtlGetVersion, typeof(RtlGetVersionDelegate));
                            if (pRtlGetVersion != null)
                            {
                                var osVerInfo = new VersionInfo();
                                // A zero return means success; any other value falls through to
                                // GetVersionEx.
                                if ((pRtlGetVersion(ref osVerInfo) == 0))
                                {
                                    return (osVerInfo.MajorVersion << 16) | (osVerInfo.MinorVersion & 0xffff);
                                }
                            }
                        }
                        FreeLibrary(hVersionLib);
                    }
                }
                catch (Exception)
                { }

                //Try the GetVersionEx otherwise
                VersionInfoEx osInfo = new VersionInfoEx();
                osInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(VersionInfoEx));
                // The fallback packs major and minor the same way as the first path.
                if (GetVersionEx(ref osInfo))
                    return (osInfo.MajorVersion << 16) | (osInfo.MinorVersion & 0xffff);
                else
                    throw new SystemException(String.Format("Failed to get Win32NT version ({0})",
                                                            System.Environment.OSVersion.ToString())); // GetVersionEx failed
            }
            else
            {
                throw new SystemException(String.Format("FormatMessage not supported on current operating system ({0}).", System.Environment.OSVersion.ToString()));
            }
        }

        /// <summary>
        /// Index 0 is blank so that wMonth, which runs from 1 to 12, indexes its abbreviation
        /// directly: month 3 gives "Mar".
        /// </summary>
        private static string[] MonthNames = new string[13] {"", "Jan",
            "Feb","Mar","Apr","May","Jun","Jul","Aug",
            "Sep","Oct","Nov","Dec"};

        /// <summary>
        /// format is a composite string that receives day, month abbreviation, year, hour, minute
        /// and second as arguments 0 to 5, all in local time. For example, "{0}-{1}" on day 5 of
        /// month 3 yields "5-Mar".
        /// </summary>
        internal static unsafe string FormatFileTime(MYFILETIME fileTime, string format)
        {
            SYSTEMTIME systemTime;
            MYFILETIME localTime;
            // A failed conversion at either step gives an empty string rather than an exception.
            if (!FileTimeToLocal(&fileTime, &localTime))
            {
                return "";
            }
            if (!FileTimeToSystem(&localTime, &systemTime))
            {
                return "";
            }
            else
            {
                return string.Format(format,
                                         systemTime.wDay,
                                         MonthNames[systemTime.wMonth],
                                         systemTime.wYear,
                                         systemTime.wHour,
                                         systemTime.wMinute,
                                         systemTime.wSecond
                                     );
            }
        }
    }

}
