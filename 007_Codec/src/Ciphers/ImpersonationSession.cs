/*
 * Logs a user on through the Win32 LogonUser call and impersonates the returned token until the
 * session is ended. BeginImpersonation ends any earlier session, splits a backslash-qualified name
 * into domain and user, logs on and impersonates. EndImpersonation undoes the impersonation
 * context and then closes the token handle. Both methods share one holder whose Ⴃ field keeps the
 * token handle and whose Ⴐ field keeps the context.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Ciphers
{
    /// <summary>
    /// Logs a user on and impersonates that user until the session is ended.
    /// </summary>
    internal sealed class ImpersonationSession
    {
        private TokenHandleHolder ha;

        public ImpersonationSession()
        {
            ha = new TokenHandleHolder();
            ha.Ⴃ = IntPtr.Zero;
        }

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto)]
        internal static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
        public static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        internal void BeginImpersonation(string userName, string password)
        {
            // Ending first undoes and closes any earlier session before its handle is overwritten.
            EndImpersonation();
            string domain = MessageFormatter.Ⴓ(14, '\u0007', 400652096, 4) as string;
            // For "CORP\alice" the index is 4, so the domain becomes "CORP" and the user "alice".
            // Without a backslash, the domain from the line above is kept.
            var nn = userName.IndexOf('\\');
            if (nn >= 0)
            {
                domain = userName.Substring(0, nn);
                userName = userName.Substring(nn + 1);
            }
            // The return value is ignored, so a failed logon is detected only by the handle
            // staying zero.
            LogonUser(userName, domain, password, 3, 0, out ha.Ⴃ);
            if (ha.Ⴃ == IntPtr.Zero)
                throw new ImpersonationException();
            ha.Ⴐ = WindowsIdentity.Impersonate(ha.Ⴃ);
        }

        internal void EndImpersonation()
        {
            // The context is undone before the token is closed, and each field is reset, so
            // repeated calls do nothing.
            if (ha.Ⴐ != null)
            {
                ha.Ⴐ.Undo();
                ha.Ⴐ = null;
            }
            if (ha.Ⴃ != IntPtr.Zero)
            {
                CloseHandle(ha.Ⴃ);
                ha.Ⴃ = IntPtr.Zero;
            }
        }

        [System.Security.SecuritySafeCritical]
        static ImpersonationSession()
        {
            ModuleInit.Ⴗ();
        }

        [System.Security.SecuritySafeCritical]
        internal static int MeasureSize<T0>(T0 value, char p, short q)
        {
            // Only the boxed value sets the result; p and q are unused.
            return Marshal.SizeOf((object)value);
        }

        internal sealed class Credentials
        {
            internal int LogonType;

            internal string Domain;

            internal string UserName;

            internal string Password;

            internal string ClientName;

            internal string ServerName;

            internal string ProfileName;

            internal string ServiceName;

            internal string ErrorText;

            internal bool IsEnabled;

            internal Credentials()
            {
            }
        }
    }
}
