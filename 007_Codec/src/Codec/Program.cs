/*
 * Entry point that either handles a relaunch request or starts the connector window. With two or
 * more arguments whose first matches a decoded marker, Main passes the second argument to
 * StartProcess in non-elevating mode and returns its code. Otherwise it records whether the user
 * is an administrator. It exits with 1 when other services or instances are found, config loading
 * fails, or the app is already running. If none of these stop it, it creates an event handle, runs
 * ConnectorUI, and closes the handle in finally. StartProcess can also relaunch the executable
 * elevated and return the child's exit code.
 */
using Codec;
using nsoftware.core;
using nsoftware.ZenviRio;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Security.Principal;

namespace Codec
{
    sealed class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            bool relaunched;
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
            // The relaunch path reads both args[0] and args[1], so fewer than two arguments is
            // always treated as a normal start.
            if (args.Length >= 2)
            {
                relaunched = args[0].Equals(TripleDesTransform.DecodeString(null, 424079030, 5, typeof(ISyslogEvents)));
            }
            else 
            {
                relaunched = false;
            }

            if (relaunched)
            {
                return Program.StartProcess(false, args[1], args);
            }

            try
            {
                // If this throws, IsElevated keeps the false set by the static constructor, so
                // StartProcess will still attempt an elevated relaunch.
                WindowsPrincipal principal = new WindowsPrincipal((WindowsIdentity) WindowsIdentity.GetCurrent());
                IsElevated = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                // ignored 
            }

            if (HasOtherServices())
            {
                return 1;
            }

            if (HasOtherInstances())
            {
                return 1;
            }

            try
            {
                Configs.Instance.Load();
            }
            catch (Exception loadError)
            {
                MessageBox.Show((loadError as Exception).Message);
                return 1;
            }

            // When true, the syslog session is reset and the process exits with 1 without showing
            // any UI.
            if (Utils.IsQBAppRunning())
            {
                SyslogClient.GetInstance().ResetSession();
                return 1;
            }

            // The handle is held for the whole Application.Run call and released in finally, even
            // when the UI throws.
            var client = Utils.CreateQBAppRunningEvent();
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ConnectorUI(args));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return 1;
            }
            finally
            {
                Utils.CloseEvent(client);
                client = IntPtr.Zero;
                SyslogClient.GetInstance().EnsureConnected();
            }
            return 0;
        }

        private static bool HasOtherServices()
        {
            bool found;
            var names = Utils.QBGetOtherServicePathFolder(ConnectorUI.QB_SERVICE_NAMES);
            if ((names as List<string>).Count > 0)
            {
                MessageBox.Show(FormatList(TripleDesTransform.DecodeString(null, 424079020, 7, typeof(ResourceAnchor)), names as List<string>), LoginInfo.DecodeString(1162232294, 6, 'Ø'));
                found = true;
            }
            else 
            {
                found = false;
            }

            return found;
        }

        private static bool HasOtherInstances()
        {
            bool found;
            // An already running app reports no conflict here, which leaves the later
            // IsQBAppRunning check in Main to exit. When no executable is running, there is
            // nothing to compare against.
            if (Utils.IsQBAppRunning())
            {
                found = false;
            }
            else 
            {
                if (!Utils.IsQBExeRunning())
                {
                    return false;
                }

                var others = Utils.QBGetOtherRunningInstanceFolders(ConnectorUI.QB_INSTANCE_NAMES);
                if ((others as List<string>).Count > 0)
                {
                    MessageBox.Show(FormatList(CertificateSaveDialog.DecodeString(28, 1902177553, 1), others as List<string>), LoginInfo.DecodeString(1162232294, 6, 'à'));
                    found = true;
                }
                else 
                {
                    found = false;
                }
            }

            return found;
        }

        /// <summary>
        /// Appends each item wrapped in two decoded pieces, then a separator after every item
        /// except the last, which gets a different closing piece. For items A and B this gives
        /// prefix, wrapped A, separator, wrapped B, closing piece. An empty list returns the prefix
        /// unchanged.
        /// </summary>
        private static string FormatList(string prefix, List<string> items)
        {
            string text = prefix;

            for (int index = 0; index < items.Count; index++)
            {
                text = text + ErrorText.DecodeString(null, 2, '?', 1841366140) + items[index] + ErrorText.DecodeString(null, 5, 'À', 1841366139);
                if (index != items.Count - 1)
                {
                    text = text + ErrorFormatter.DecodeString(prefix, 915543723, 7);
                }
                else
                {
                    text = text + ErrorFormatter.DecodeString(null, 915542217, 8);
                }
            }

            return text;
        }
        /// <summary>
        /// With elevate true, it returns 1 if the process is already elevated or cannot be started;
        /// otherwise it blocks until the relaunched copy exits and returns that exit code. With
        /// elevate false, it refreshes the config file when typeName matches a decoded name,
        /// returning 1 on any exception and 0 otherwise.
        /// </summary>
        internal static int StartProcess(bool elevate, string typeName, string[] args)
        {
            if (elevate)
            {
                if (IsElevated)
                {
                    return 1;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = Application.StartupPath;
                startInfo.FileName = Application.ExecutablePath;
                startInfo.Verb = CertificateSaveDialog.DecodeString(23, 1902181935, 4);
                // The command line starts with a decoded prefix, typeName and a decoded piece,
                // followed by every original argument wrapped in decoded pieces.
                string arguments = CertificateTransform.DecodeString(699240281, null, 26, 0) + typeName + LoginInfo.DecodeString(1162233750, 3, '~');
                for (int index = 0; index < args.Length; index++)
                {
                    arguments = arguments + ErrorText.DecodeString(null, 3, 'o', 1841366141) + args[index] + CertificateTransform.DecodeString(699240279, null, 19, 7);
                }

                startInfo.Arguments = arguments;
                Process process;
                try
                {
                    process = Process.Start(startInfo);
                }
                catch (Exception)
                {
                    return 1;
                }
                process.WaitForExit();
                return process.ExitCode;
            }

            try
            {
                // args[2] and args[3] are read only here, and an out-of-range index is caught and
                // becomes exit code 1.
                if (typeName.Equals(NativeStrings.DecodeString(7, 818733054, typeof(RequestHandler))))
                {
                    Configs.RefreshConfigFile(args[2], args[3]);
                }
            }
            catch (Exception)
            {
                return 1;
            }

            return 0;
        }
        static Program()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
            IsElevated = false;
        }
        /// <summary>
        /// Set in Main from the administrator role check; StartProcess refuses to relaunch elevated
        /// when it is true.
        /// </summary>
        internal static bool IsElevated;
    }
}
