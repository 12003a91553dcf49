using System;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using System.Security.Principal;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace Ciphers
{
    /// <summary>
    /// Class provides the ability to logon as a user using alternate credentials.
    /// </summary>
    internal sealed class ImpersonationGuard
    {
        // Obtains user token
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string pszUserName,
            string pszDomain,
            string pszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out IntPtr phToken);

        // Closes open handes returned by LogonUser
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        internal extern static bool CloseHandle(IntPtr handle);

        // Object for impersonation
        WindowsImpersonationContext impersonationContext; 

        IntPtr tokenHandle = IntPtr.Zero;

        ~ImpersonationGuard() {
            this.EndImpersonation();
        }        

        // Pulls out username and domain from method parameters and impersonates that user
        internal void BeginImpersonation(string sCredentials, string sPassword) {            
            // Any earlier sign-in is undone and its token closed first, so calling this twice
            // never leaves the first token open.
            this.EndImpersonation();
            int index = sCredentials.IndexOf('\\');
            string sDomain = String.Empty;
            string user_pass = sCredentials;
            // Without a backslash the whole string is taken as the user name and the domain stays
            // empty; only the first backslash splits, so "a\b\c" gives domain "a" and user "b\c".
            if (index > -1) {
                sDomain = sCredentials.Substring(0, index);
                user_pass = sCredentials.Substring(index + 1);
            }
            LogonUser(user_pass, sDomain, sPassword, 3, 0, out tokenHandle);
            // Failure is detected by the token still being zero rather than by the returned flag.
            if(tokenHandle == IntPtr.Zero)
                throw new InteropException(); // throw exception if the creds aren't valid
            // From here until EndImpersonation the current thread runs as the signed-in account.
            impersonationContext = WindowsIdentity.Impersonate(tokenHandle);
        }

        internal void EndImpersonation() {
            // stop impersonation if we currently are
            if (impersonationContext != null) {
                impersonationContext.Undo();
            }
            // Both fields are reset after release so that a second EndImpersonation call,
            // including the one from the finalizer, does nothing.
            this.impersonationContext = null;                

            // always close the token if we hold one
            if(this.tokenHandle != IntPtr.Zero) {
                CloseHandle(this.tokenHandle);
            }            
            this.tokenHandle = IntPtr.Zero;                
        }
    }
}
