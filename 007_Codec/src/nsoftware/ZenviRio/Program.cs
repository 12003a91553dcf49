/*
 * Starts the desktop application, and the same executable also serves as its own elevated helper.
 * A normal launch checks the admin role and refuses to start if another copy is installed as a
 * service or is already running. It then loads configuration, runs ConnectorUI and cleans up on
 * exit. RunAsAdmin relaunches the executable with the "runas" verb, passing the RunAs marker and a
 * task name. The relaunched process sees that marker in Main, performs only that task and returns
 * an exit code, which the parent waits for. PromptRegPermission asks the user about registry
 * permissions and hands the changes to that elevated helper.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Principal;
using System.Collections.Generic;
using System.Text;

namespace nsoftware.ZenviRio
{
    internal sealed class Program
    {
        /// <summary>
        /// First argument of an elevated relaunch, which Main compares ignoring case.
        /// </summary>
        internal const string RUNAS = "RunAs";
        /// <summary>
        /// Honoured only when it is the sole command-line argument.
        /// </summary>
        internal const string HKCU = "/hkcu";
        internal const int FAILED = 1;
        /// <summary>
        /// Set once by Main and stays false if the role check throws. RunAsAdmin reads it so that
        /// an instance already running as admin does not relaunch itself.
        /// </summary>
        internal static bool IsRunAsAdmin = false;

        [STAThread]
        static int Main(string[] args)
        {
            // Check if this process is run as the admin
            bool isElevated = args.Length >= 2 && args[0].Equals(RUNAS, StringComparison.OrdinalIgnoreCase);
            // The elevated helper returns here, before the instance checks, configuration loading
            // and UI below.
            if (isElevated)
            {
                return RunAsAdmin(false, args[1], args);
            }
				
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                IsRunAsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
            }
			
            if (CheckOtherServiceInstalled()) return FAILED;
            if (CheckOtherRunningInstance()) return FAILED;
			
            try
            {
                // Registry mode is chosen from the arguments before the configuration is loaded.
                Utils.SetHKCU(args.Length == 1 && args[0].Equals(HKCU, StringComparison.OrdinalIgnoreCase));
                Configs.Instance.Load();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return FAILED;
            }
			
            // If the application is already running, its main form is brought forward and this
            // launch exits with FAILED.
            if (Utils.IsQBAppRunning())
            {
                Commander.Instance.ActiveMainForm();
                return FAILED;
            }
			
            // The event exists only while the UI runs, because the finally block closes it.
            IntPtr offlineExitEvent = Utils.CreateQBAppRunningEvent();
			
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
				
                // In HKCU mode, any installed monitor service is stopped and service mode is
                // switched off before the UI starts.
                if (Utils.GetHKCU())
                {
                    if  (MornitorService.Instance.IsInstalled) MornitorService.Instance.Stop();
                    Configs.Instance.RunAsService = false;
                }
				
                Application.Run(new ConnectorUI(args));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return FAILED;
            }
            finally
            {
                // Runs on both the normal and the exception path; the catch still returns FAILED
                // afterwards.
                Utils.CloseEvent(offlineExitEvent);
                offlineExitEvent = IntPtr.Zero;

                Commander.Instance.Stop();
            }
			
            return 0;
        }		

        private static bool CheckOtherServiceInstalled()
        {
            List<string> list = Utils.QBGetOtherServicePathFolder(ConnectorUI.QB_SERVICE_NAMES);
            if(list.Count > 0)
            {
                MessageBox.Show(BuildErrorMessage("Another copy of this application is installed as a Windows Service at: ", list), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }
            return false;
        }

        private static bool CheckOtherRunningInstance()
        {
            // Folders are looked up only when a running copy is detected. An empty list lets
            // startup continue.
            if(Utils.IsQBAppRunning() || Utils.IsQBExeRunning())
            {
                List<string> list = Utils.QBGetOtherRunningInstanceFolders(ConnectorUI.QB_INSTANCE_NAMES);
                if(list.Count > 0)
                {
                    MessageBox.Show(BuildErrorMessage("Another copy of this application is already running at: ", list), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: a prefix with folders ["C:\A", "C:\B"] gives prefix + "\"C:\A\", \"C:\B\"." An
        /// empty list returns the prefix unchanged.
        /// </summary>
        private static string BuildErrorMessage(string error, List<string> folders)
        {
            string msg = error;
            for (int inx = 0; inx < folders.Count; inx++)
            {
                msg += ("\"" + folders[inx] + "\"");
                if (inx == folders.Count - 1)
                {
                    msg += ".";
                }
                else
                {
                    msg += ", ";
                }
            }

            return msg;
        }

        /// <summary>
        /// Quotes an argument so Windows command-line parsing returns it intact. Backslashes are
        /// doubled only when they precede a quote or the closing quote. Example: a\"b becomes
        /// "a\\\"b", because the single counted slash before the quote yields 1*2+1 = 3
        /// backslashes. c:\d\ becomes "c:\d\\".
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg == null) return "\"\"";
            StringBuilder sb = new StringBuilder("\"");
            int slashes = 0;
            foreach (char ch in arg)
            {
                if (ch == '\\') { slashes++; continue; }
                sb.Append('\\', ch == '"' ? slashes * 2 + 1 : slashes);
                sb.Append(ch);
                slashes = 0;
            }
            sb.Append('\\', slashes * 2);
            return sb.Append('"').ToString();
        }

        /// <summary>
        /// invokeByMe true means the calling, non-elevated side. False means the relaunched
        /// elevated side executing taskName.
        /// </summary>
        internal static int RunAsAdmin(bool invokeByMe, string taskName, string[] args)
        {
            if (invokeByMe)
            {
                // Running in de-elevated process, call command line with elevation
                if (IsRunAsAdmin) return FAILED;
				
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.UseShellExecute = true;
                psi.WorkingDirectory = Environment.CurrentDirectory;
                psi.FileName = Application.ExecutablePath;
                psi.Verb = "runas";
                // In the child, args[0] is RunAs, args[1] the task name and args[2] onward the
                // quoted arguments. The task branches below read args[2] and args[3] for this
                // reason.
                string arguments = RUNAS + " " + taskName + " ";
                for (int inx = 0; inx < args.Length; inx++)
                {
                    arguments += (QuoteArgument(args[inx]) + " ");
                }
                psi.Arguments = arguments;
				
                //Start the new process
                Process p;
                try
                {
                    // Process.Start throws if the user declines the elevation prompt, which is
                    // reported as FAILED.
                    p = Process.Start(psi);
                }
                catch (Exception)
                {
                    return FAILED;
                }
                // Blocks the caller until the elevated child exits, then passes on its exit code
                // (0 or FAILED).
                p.WaitForExit();
                return p.ExitCode;
            }
			
            // Running in elevated process, perform the task
            try
            {
                // Each task name is tested independently. An unmatched name returns 0, and missing
                // arguments throw and are caught as FAILED.
                if (taskName.Equals("RefreshConfigFile", StringComparison.OrdinalIgnoreCase)) Configs.RefreshConfigFile(args[2], args[3]);
                if (taskName.Equals("ModifyRegElevated", StringComparison.OrdinalIgnoreCase)) Utils.ModifyPermission(args[2]);
                if (taskName.Equals("SavePromptRegPermission", StringComparison.OrdinalIgnoreCase)) Utils.SavePromptRegPermission(args[2]);
                // The payload is Base64 text, decoded using the system's default encoding.
                if (taskName.Equals("WriteConfigToRegistry", StringComparison.OrdinalIgnoreCase)) Configs.WriteConfigToRegistry(Encoding.Default.GetString(Convert.FromBase64String(args[2])));
            }
            catch (Exception)
            {
                return FAILED;
            }
            return 0;
        }

        internal static void PromptRegPermission(Form parentWindow, bool checkReadOnly)
        {
            // Prompting is on by default if reading the setting throws.
            bool prompt = true;

            try
            {
                prompt = Configs.Instance.PromptForRegPermissions;
            }
            catch
            {
            }

            // With checkReadOnly, the dialog appears only when read access is missing. Otherwise
            // it appears when read or write access is missing. In both cases the stored prompt
            // setting must also be on.
            if ((checkReadOnly ? !Utils.HasReadPermission() : !Utils.HasReadPermission() || !Utils.HasWritePermission()) && prompt)
            {
                bool newChoice = false;
                string user = Environment.UserDomainName + "\\" + Environment.UserName;

                using (ModifyRegDlg dlg = new ModifyRegDlg(user))
                {
                    DialogResult dr = parentWindow == null ? dlg.ShowDialog() : dlg.ShowDialog(parentWindow);

                    if (dr == DialogResult.Yes)
                    {
                        if (RunAsAdmin(true, "ModifyRegElevated", new string[] { user }) != 0)
                        {
                            Log.Error("Exception while running elevated and modifying registry permissions.");
                        }
                    }

                    // The dialog's choice is stored whether or not the user chose Yes.
                    Configs.Instance.PromptForRegPermissions = dlg.PromptRegPermissions;
                    newChoice = dlg.PromptRegPermissions;
                }

                // When the choice changed and write access is missing on Vista or later, the
                // elevated helper saves it. An unchanged choice is saved directly. Without
                // checkReadOnly, nothing further is saved here.
                if (prompt != newChoice && checkReadOnly)
                {
                    if (!Utils.OlderThanVista() && !Utils.HasWritePermission())
                    {
                        if (RunAsAdmin(true, "SavePromptRegPermission", new string[] { newChoice ? "true" : "false" }) != 0)
                        {
                            Log.Error("Exception while trying to save prompt registry permission.");
                        }
                    }
                }
                else if (prompt == newChoice && checkReadOnly)
                {
                    if (!Utils.SavePromptRegPermission(newChoice))
                    {
                        Log.Error("Exception while trying to save prompt registry permission.");
                    }
                }
            }
        }
    }
}
