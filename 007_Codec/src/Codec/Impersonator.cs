/*
 * Logs a Windows account on and impersonates it, and undoes that later, with five small generic
 * helpers that run a call only when their two key arguments match. ImpersonateUser always calls
 * RevertImpersonation first, so one instance holds at most one token and context at a time. The
 * context and token fields are shared by both methods, so RevertImpersonation must be called to
 * end each impersonation.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class Impersonator
    {
        private WindowsImpersonationContext impersonationContext;
        private IntPtr token = IntPtr.Zero;
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto)]
        internal static extern bool CloseHandle(IntPtr p0);
        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
        public static extern bool LogonUser(string p0, string p1, string p2, int p3, int p4, out IntPtr p5);
        internal void ImpersonateUser(string userName, string password)
        {
            string domain;
            int separatorIndex;
            bool failed;
            // Drops any earlier impersonation before its token field is overwritten by the new
            // logon.
            this.RevertImpersonation();
            domain = StringPool.Ⴅ(5, 1902181545, 4);
            // When the name holds the separator, the text before it becomes the domain and the
            // text after it the user name. Otherwise the domain keeps the value set just above.
            separatorIndex = userName.IndexOf(EndPointHelper.Ⴄ(null, 1536492648, null, 7));
            if (separatorIndex > -1)
            {
                domain = userName.Substring(0, separatorIndex);
                userName = userName.Substring(separatorIndex + 1);
            }
            // Logon type 3 is the Win32 network logon and 0 the default provider. The bool result
            // is ignored, so failure is detected only by the token staying zero.
            LogonUser(userName, domain, password, 3, 0, out this.token);
            failed = this.token == IntPtr.Zero;
            if (failed)
            {
                throw new CodedException(0, null);
            }
            this.impersonationContext = WindowsIdentity.Impersonate(this.token);
        }
        /// <summary>
        /// The token is closed only when a context was active, but the field is always reset to
        /// zero.
        /// </summary>
        internal void RevertImpersonation()
        {
            bool active;
            active = this.impersonationContext != null;
            if (active)
            {
                this.impersonationContext.Undo();
                this.impersonationContext = null;
                if (this.token != IntPtr.Zero)
                {
                    CloseHandle(this.token);
                }
            }
            this.token = IntPtr.Zero;
        }

        static Impersonator() => nsoftware.ZenviRio.EditUser.EnsureInitialized();

        /// <summary>
        /// Creates the instance only when key1 XOR key2 equals 16, for example 0 and 16; other keys
        /// return null.
        /// </summary>
        internal static object CreateInstance<T0>(T0 type, int key1, short key2) where T0 : System.Type
        {
            if (((key1 ^ key2) - 16) != 0)
            {
                return null;
            }
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Returns the code page when the keys XOR to 82, otherwise 3.
        /// </summary>
        internal static int GetCodePage<T0>(T0 encoding, short key1, char key2) where T0 : System.Text.Encoding
        {
            if (((key2 ^ key1) - 82) != 0)
            {
                return 3;
            }
            return encoding.CodePage;
        }
        internal static void ApplyPasswordChar<T0>(T0 textBox, bool useSystemPasswordChar, short key1, char key2) where T0 : System.Windows.Forms.TextBox
        {
            if (((key2 ^ key1) - 82) != 0)
            {
                return;
            }
            textBox.UseSystemPasswordChar = useSystemPasswordChar;
        }
        /// <summary>
        /// Keys not XOR-ing to 93 give IntPtr.Zero with nothing allocated.
        /// </summary>
        internal static IntPtr AllocateNativeMemory(int size, short key1, char key2)
        {
            if (((key2 ^ key1) - 93) != 0)
            {
                return default(IntPtr);
            }
            return Marshal.AllocCoTaskMem(size);
        }
        /// <summary>
        /// Any key pair not XOR-ing to 61 returns DialogResult.None without showing the form.
        /// </summary>
        internal static DialogResult ShowDialogForm<T0, T1>(T0 form, T1 owner, char key1, int key2) where T0 : System.Windows.Forms.Form where T1 : System.Windows.Forms.IWin32Window
        {
            if (((key1 ^ key2) - 61) != 0)
            {
                return DialogResult.None;
            }
            return form.ShowDialog(owner);
        }
    }
}
