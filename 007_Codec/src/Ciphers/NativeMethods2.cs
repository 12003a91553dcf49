/*
 * Wraps a set of Win32 time, memory-copy and error-message functions so that each call goes to
 * kernel32.dll on Windows NT and to coredll.dll on Windows CE, throwing SystemException on any
 * other platform. FormatLocalFileTime chains two of these wrappers. It turns a FileTime into local
 * time and then into calendar fields, and renders them with a month name from the table the static
 * constructor fills. GetLastErrorMessage passes the code from GetLastErrorCode to FormatMessage to
 * get readable error text. The month-name table is the only shared state, and it is written once
 * before any member runs.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Ciphers
{
    /// <summary>
    /// Hidden from editor completion lists. The class is internal, and every member, the
    /// constructor included, is static.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed internal class NativeMethods2
    {
        /// <summary>
        /// Most native functions below are declared twice, once against kernel32.dll and once
        /// against coredll.dll, under the same entry point. The wrappers pick one of the pair at
        /// call time, so only the library for the running platform is bound. RtlMoveMemory has only
        /// the NT declaration.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "RtlMoveMemory")]
        unsafe private static extern int MoveMemoryNT(
          byte* p0, byte* p1, int p2);

        [DllImport("kernel32.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "FileTimeToLocalFileTime")]
        unsafe private static extern bool FileTimeToLocalFileTimeNT(
          FileTime* p0, FileTime* p1);

        [DllImport("coredll.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "FileTimeToLocalFileTime")]
        unsafe private static extern bool FileTimeToLocalFileTimeCE(
          FileTime* p0, FileTime* p1);

        [DllImport("kernel32.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "FileTimeToSystemTime")]
        unsafe private static extern bool FileTimeToSystemTimeNT(
          FileTime* p0, ContextRef* p1);

        [DllImport("coredll.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "FileTimeToSystemTime")]
        unsafe private static extern bool FileTimeToSystemTimeCE(
          FileTime* p0, ContextRef* p1);

        [DllImport("kernel32.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "GetSystemTime")]
        private static extern bool GetSystemTimeNT(
          ref ContextRef p0);

        [DllImport("coredll.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "GetSystemTime")]
        private static extern bool GetSystemTimeCE(
          ref ContextRef p0);

        [DllImport("kernel32.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "SystemTimeToFileTime")]
        private static extern bool SystemTimeToFileTimeNT(
          ref ContextRef p0, ref FileTime p1);

        [DllImport("coredll.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "SystemTimeToFileTime")]
        private static extern bool SystemTimeToFileTimeCE(
          ref ContextRef p0, ref FileTime p1);

        [DllImport("kernel32.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "GetLastError")]
        private static extern int GetLastErrorNT();

        [DllImport("coredll.dll", CharSet = CharSet.None,
            ExactSpelling = false, EntryPoint = "GetLastError")]
        private static extern int GetLastErrorCE();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto,
            ExactSpelling = false, EntryPoint = "FormatMessage")]
        private static extern int FormatMessageNT(
          int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6);

        [DllImport("coredll.dll", CharSet = CharSet.Auto,
            ExactSpelling = false, EntryPoint = "FormatMessage")]
        private static extern int FormatMessageCE(
          int p0, IntPtr p1, int p2, int p3, ref IntPtr p4, int p5, IntPtr p6);

        /// <summary>
        /// Indexed directly by the month field that FileTimeToSystemTime sets to 1 through 12. That
        /// is why the array has 13 slots, and slot 0 is not reached from FormatLocalFileTime.
        /// </summary>
        private static string[] monthNames;

        static NativeMethods2()
        {
            // Called before the array initializer, so it runs ahead of every decode call below.
            Session.RegisterResourceResolver();
            monthNames = new string[13]
              {
          ErrorFormatter.DecodeText(1038540406, null, null, 8),
          StringDecoder2.DecodeString(5, 7, 711959339),
          Sha224Algorithm.DecodeString(1, 668914092, null, null),
          Sha224Algorithm.DecodeStringWithKey(4L, 2, 882166397, 3),
          ErrorFormatter.DecodeText(1038539562, null, null, 0),
          Reader.DecodeText(1, 1252259623, typeof (Constants)),
          StringDecoder2.DecodeString(6, 3, 711959334),
          Sha224Algorithm.DecodeString(1, 668914090, null, null),
          Sha224Algorithm.DecodeStringWithKey(5L, 6, 882166399, 3),
          DiagnosticLog.DecodeText(968020268, 3, 18),
          ErrorFormatter.DecodeText(1038539560, null, null, 4),
          StringDecoder.DecryptString(1856254992, 6L, 8, null),
          Reader.DecodeText(4, 1252259620, typeof (IFlushableStream))
              };
        }

        /// <summary>
        /// Takes e by value, so its address can be handed to the native call without pinning. A
        /// failure at either conversion step returns decoded fallback text instead of throwing. The
        /// first fallback is the same text GetLastErrorMessage starts from. p is the pattern given
        /// to ServiceHelper.FormatText with the six values.
        /// </summary>
        internal unsafe static string FormatLocalFileTime(FileTime e, string p)
        {
            ContextRef systemTime = new ContextRef();
            FileTime localTime;
            if (!NativeMethods2.ConvertFileTimeToLocal(&e, &localTime))
                return ErrorFormatter.DecodeText(1038540414, null, null, 0);
            if (!NativeMethods2.ConvertFileTimeToSystem(&localTime, &systemTime))
                return ErrorFormatter.DecodeText(1038540409, null, null, 7);
            // The values go in a fixed order: day, month name, year, hour, minute, second. For
            // example, a time that converts to the 7th of month 3 puts 7 at index 0 and
            // monthNames[3] at index 1. Reordering this array changes the output of every existing
            // pattern.
            object[] values = new object[6];
            values[0] = systemTime.Day;
            values[1] = NativeMethods2.monthNames[(int)systemTime.Month];
            values[2] = systemTime.Year;
            values[3] = systemTime.Hour;
            values[4] = systemTime.Minute;
            values[5] = systemTime.Second;
            return ServiceHelper.FormatText<string>(p, values, 577, 530);
        }

        internal unsafe static int CopyMemory(byte* e, byte* p, int @as)
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(207, 200), 1009, '\u038D') == PlatformID.Win32NT)
                return NativeMethods2.MoveMemoryNT(e, p, @as);
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(7, 0), 206, '²') == PlatformID.WinCE)
            {
                // No native move routine is bound for CE, so the bytes are copied in a managed
                // loop from index 0 upward.
                for (int index = 0; index < @as; ++index)
                    e[index] = p[index];
                return 0;
            }
            // Any platform other than NT or CE ends here. The OS version string fills the decoded
            // message template before the exception is thrown.
            string @do = string.Format(ErrorFormatter.DecodeText(1038539488, null, null, 5), (object)Environment.OSVersion.ToString());
            throw new SystemException(@do);
        }

        /// <summary>
        /// Same dispatch as CopyMemory: it returns the native result on NT or CE and throws
        /// SystemException elsewhere. A false result means the conversion failed, which
        /// FormatLocalFileTime turns into fallback text.
        /// </summary>
        internal unsafe static bool ConvertFileTimeToLocal(FileTime* e, FileTime* p)
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(514, 517), 17, 'm') == PlatformID.Win32NT)
                return NativeMethods2.FileTimeToLocalFileTimeNT(e, p);
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(626, 629), 512, 'ɼ') == PlatformID.WinCE)
                return NativeMethods2.FileTimeToLocalFileTimeCE(e, p);
            string @as = string.Format(Sha224Algorithm.DecodeString(1, 668914169, null, null), (object)Environment.OSVersion.ToString());
            throw new SystemException(@as);
        }

        /// <summary>
        /// Fills p with calendar fields from the FileTime. Its month field is what indexes
        /// monthNames.
        /// </summary>
        internal unsafe static bool ConvertFileTimeToSystem(FileTime* e, ContextRef* p)
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(826, 829), 584, 'ȴ') == PlatformID.Win32NT)
                return NativeMethods2.FileTimeToSystemTimeNT(e, p);
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(1014, 1009), 787, 'ͯ') == PlatformID.WinCE)
                return NativeMethods2.FileTimeToSystemTimeCE(e, p);
            string @as = string.Format(MessageHelper.DecodeText(1335963277, 0, (Type) null), (object)Environment.OSVersion.ToString());
            throw new SystemException(@as);
        }

        /// <summary>
        /// Fills e with the current time from GetSystemTime, which reports UTC. The result can be
        /// passed on to TryConvertSystemToFileTime.
        /// </summary>
        internal static bool TryGetSystemTime(ref ContextRef e)
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(917, 914), 24, 'd') == PlatformID.Win32NT)
                return NativeMethods2.GetSystemTimeNT(ref e);
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(668, 667), 598, 'Ȫ') == PlatformID.WinCE)
                return NativeMethods2.GetSystemTimeCE(ref e);
            string @as = string.Format(Reader.DecodeText(5, 1252258018, typeof (StringResourceAnchor)), (object)Environment.OSVersion.ToString());
            throw new SystemException(@as);
        }

        /// <summary>
        /// Reverse of ConvertFileTimeToSystem: packs the calendar fields in e into the FileTime p.
        /// </summary>
        internal static bool TryConvertSystemToFileTime(ref ContextRef e, ref FileTime p)
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(610, 613), 713, 'ʵ') == PlatformID.Win32NT)
                return NativeMethods2.SystemTimeToFileTimeNT(ref e, ref p);
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(794, 797), 338, 'Į') == PlatformID.WinCE)
                return NativeMethods2.SystemTimeToFileTimeCE(ref e, ref p);
            string @as = string.Format(SecureChannel.LookupString(262695831, 7, 'Q', typeof (TextResourceAnchor)), (object)Environment.OSVersion.ToString());
            throw new SystemException(@as);
        }

        /// <summary>
        /// GetLastErrorMessage evaluates this as an argument, so it runs before the FormatMessage
        /// wrapper performs its own platform check.
        /// </summary>
        internal static int GetLastErrorCode()
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(630, 625), 403, 'ǯ') == PlatformID.Win32NT)
                return NativeMethods2.GetLastErrorNT();
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(716, 715), 424, 'ǔ') == PlatformID.WinCE)
                return NativeMethods2.GetLastErrorCE();
            string local_1 = string.Format(Sha224Algorithm.DecodeStringWithKey(2L, 8, 882166455, 14), (object)Environment.OSVersion.ToString());
            throw new SystemException(local_1);
        }

        private static int FormatMessage(int e, IntPtr p, int @as, int by, ref IntPtr @do, int ex, IntPtr @if)
        {
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(378, 381), 573, 'Ɂ') == PlatformID.Win32NT)
                return NativeMethods2.FormatMessageNT(e, p, @as, by, ref @do, ex, @if);
            if (ChecksumReader.GetPlatform<System.OperatingSystem>(MessageDispatcher.GetOperatingSystem(850, 853), 644, '˸') == PlatformID.WinCE)
                return NativeMethods2.FormatMessageCE(e, p, @as, by, ref @do, ex, @if);
            string @in = string.Format(GenericWriter.DecodeText('V', 1302887006, 0), (object)Environment.OSVersion.ToString());
            throw new SystemException(@in);
        }

        internal static string GetLastErrorMessage()
        {
            int local1 = 4864;
            // Default result, returned unchanged when FormatMessage leaves the buffer null.
            string local2 = ErrorFormatter.DecodeText(1038540414, null, null, 0);
            // The count returned by FormatMessage is ignored. Only the text of the buffer it
            // allocates is used, copied into local2 before the buffer is freed.
            IntPtr buffer = IntPtr.Zero;
            NativeMethods2.FormatMessage(local1, IntPtr.Zero, NativeMethods2.GetLastErrorCode(), 0, ref buffer, 0, IntPtr.Zero);
            // A null buffer means no text was produced, so the default stands and there is nothing
            // to free.
            if (buffer != IntPtr.Zero)
            {
                local2 = Marshal.PtrToStringAuto(buffer);
                Marshal.FreeHGlobal(buffer);
            }
            return local2;
        }
    }
}
