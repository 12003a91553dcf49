using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using Ciphers;

namespace Ciphers
{
    internal sealed class NativeHelpers2
    {
        static NativeHelpers2()
        {
            Session.RegisterResourceResolver();
        }

        public NativeHelpers2()
        {
        }

        //Methods
        public static void ProcessSockets(Socket source, Socket target, ref IntPtr handle, short mode, ref int state, int flags)
        {
            // The forward is skipped only when mode and flags are both zero; either one nonzero
            // sends.
            bool skip = mode == 0 && flags == 0;
            if (!skip)
            {
                ServiceHelper.SendToSocket(source, target, null, ref handle, mode, ref state, flags);
            }
        }

        public static void ReleaseSocketHandle(ref IntPtr handle)
        {
            // The handle is released only when ReportWriter.Compare against IntPtr.Zero returns
            // true; otherwise the method returns with the handle unchanged.
            bool skip = !ReportWriter.Compare(handle, IntPtr.Zero, 102, 110);
            if (skip)
            {
                return;
            }
            ServiceHelper.IsReady(handle);
            // The caller's handle is zeroed after the call, so the ref variable no longer holds
            // the value that was passed to ServiceHelper.IsReady.
            handle = IntPtr.Zero;
        }

        internal static string JoinStrings<T>(T separator, string[] values, short key, int check) where T : class
        {
            // Joins only when check XOR key equals 73; otherwise it returns null.
            if (((check ^ key) - 73) == 0)
            {
                return string.Join((string)(object)separator, values);
            }
            return null;
        }

        internal static int CompareStrings<TCulture, TRight, TLeft>(TLeft left, TRight right, bool ignoreCase, TCulture culture, int key, short check) where TCulture : CultureInfo where TRight : class where TLeft : class
        {
            // Compares only when key XOR check equals 41. On a mismatch it returns 4, which a
            // caller could mistake for a result, since string.Compare only promises negative, zero
            // or positive.
            if (((key ^ check) - 41) == 0)
            {
                return string.Compare((string)(object)left, (string)(object)right, ignoreCase, culture);
            }
            return 4;
        }

        /// <summary>
        /// Plain record for one connection; the lists start null and must be created before use.
        /// </summary>
        internal sealed class SessionData
        {
            internal string Host;
            internal string Username;
            internal string Password;
            internal string Path;
            internal string Domain;
            internal string Token;
            internal string Label;
            internal string Address;
            internal string Region;
            internal string Key;
            internal List<nsoftware.ZenviRio.User> Users;
            internal List<string> Names;
            internal List<string> Tags;
            internal List<string> Items;
        }
    }
}
