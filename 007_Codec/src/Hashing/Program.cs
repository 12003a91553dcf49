/*
 * Main is the entry point of a Windows Forms connector. Given "/install" and a command, it runs
 * only that helper action and exits. Otherwise it records administrator status and refuses to
 * start when another service or running instance is found in other folders. It then loads the
 * configuration and runs the UI while holding an app-running event. With elevate set,
 * LaunchProcess restarts this executable with the "runas" verb and a "/install" prefix, so the
 * elevated copy takes Main's first branch and its exit code is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Security.Principal;
using System.Diagnostics;

namespace Hashing
{
    sealed class Launcher
    {
        /// <summary>
        /// Set once in Main; LaunchProcess returns 1 instead of relaunching when this is already
        /// true.
        /// </summary>
        internal static bool IsAdministrator = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(String[] args)
        {
            if (args.Length >= 2 &&
                args[0].Equals("/install", StringComparison.InvariantCultureIgnoreCase))
            {
                // The elevated copy started by LaunchProcess arrives here, and elevate is false so
                // it does not relaunch again.
                return LaunchProcess(false, args[1], args);
            }

            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                IsAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
            }

            if (IsServiceInstalledElsewhere())
                return 1;

            if (IsOtherInstanceRunning())
                return 1;

            try
            {
                nsoftware.ZenviRio.Configs.Instance.Load();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return 1;
            }

            // If this check is true, only the syslog listener is configured before exiting with 1.
            if (nsoftware.ZenviRio.Utils.IsQBAppRunning())
            {
                SyslogListener2.GetInstance().Configure();
                return 1;
            }

            // Created before the form runs, and closed in the finally block whether the form exits
            // normally or throws.
            IntPtr ev = nsoftware.ZenviRio.Utils.CreateQBAppRunningEvent();

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new nsoftware.ZenviRio.ConnectorUI(args));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return 1;
            }
            finally
            {
                nsoftware.ZenviRio.Utils.CloseEvent(ev);
                ev = IntPtr.Zero;
                SyslogListener2.GetInstance().ReceiveLoop();
            }

            return 0;
        }

        private static bool IsServiceInstalledElsewhere()
        {
            List<string> folders = nsoftware.ZenviRio.Utils.QBGetOtherServicePathFolder(nsoftware.ZenviRio.ConnectorUI.QB_SERVICE_NAMES);
            if (folders.Count <= 0)
                return false;

            MessageBox.Show(BuildFolderList("Another Remote Connector service is installed in:", folders), "Remote Connector");
            return true;
        }

        private static bool IsOtherInstanceRunning()
        {
            if (!nsoftware.ZenviRio.Utils.IsQBAppRunning() && !nsoftware.ZenviRio.Utils.IsQBExeRunning())
                return false;

            List<string> folders = nsoftware.ZenviRio.Utils.QBGetOtherRunningInstanceFolders(nsoftware.ZenviRio.ConnectorUI.QB_INSTANCE_NAMES);
            if (folders.Count <= 0)
                return false;

            MessageBox.Show(BuildFolderList("Another Remote Connector instance is running from:", folders), "Remote Connector");
            return true;
        }

        /// <summary>
        /// Example: header H with folders a and b gives H "a", "b". An empty list returns the
        /// header alone.
        /// </summary>
        private static string BuildFolderList(string header, List<string> folders)
        {
            string result = header;
            for (int i = 0; i < folders.Count; i++)
            {
                result = result + " \"" + folders[i] + "\"";
                if (i == folders.Count - 1)
                    result = result + ".";
                else
                    result = result + ",";
            }
            return result;
        }

        internal static int LaunchProcess(bool elevate, string command, string[] args)
        {
            if (!elevate)
            {
                try
                {
                    // Only the WCF_SVC_FILE command does any work. Any exception, including too
                    // few arguments, gives exit code 1, and every other command returns 0.
                    if (command.Equals(nsoftware.ZenviRio.ConnectorUI.WCF_SVC_FILE))
                        nsoftware.ZenviRio.Configs.RefreshConfigFile(args[3], args[4]);
                }
                catch (Exception)
                {
                    return 1;
                }

                return 0;
            }

            if (IsAdministrator)
                return 1;

            ProcessStartInfo directoryInfo = new ProcessStartInfo();
            directoryInfo.UseShellExecute = true;
            directoryInfo.WorkingDirectory = Environment.CurrentDirectory;
            directoryInfo.FileName = Application.ExecutablePath;
            directoryInfo.Verb = "runas";
            // In the elevated copy, args[0] is /install and args[1] is the command, so the
            // original args begin at index 2. Its args[3] and args[4] are therefore the original
            // args[1] and args[2].
            string arguments = "/install \"" + command + "\"";
            for (int i = 0; i < args.Length; i++)
                arguments = arguments + " \"" + args[i] + "\"";
            directoryInfo.Arguments = arguments;
            Process process;
            try
            {
                // A failure to start the process, such as a declined elevation prompt, is reported
                // as exit code 1.
                process = Process.Start(directoryInfo);
            }
            catch (Exception)
            {
                return 1;
            }
            // Blocks until the elevated copy finishes so that its exit code can be returned.
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
