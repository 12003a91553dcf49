/*
 * Starts the program in one of two modes. When the first argument matches a fixed marker, it runs
 * a single command through RunConnectorProcess and exits with that result. Otherwise it opens the
 * main window only after several checks pass: no other service is installed, no other instance is
 * running, and the configuration loads. RunConnectorProcess can also relaunch this executable with
 * a shell verb, passing a command and the caller's arguments, and returns the child's exit code.
 * The static IsAdministrator flag is set in Main and read by that relaunch path.
 */
namespace Ciphers
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Security.Principal;
    using System.Windows.Forms;
    using nsoftware.ZenviRio;

    internal sealed class Launcher
    {
        /// <summary>
        /// Stays false if the role check in Main throws, so a failed check is treated as "not
        /// administrator".
        /// </summary>
        internal static bool IsAdministrator;

        [STAThread]
        private static int Main(string[] args)
        {
            int result = default;

            // Command mode needs at least two arguments, and args[1] is the command. The whole
            // array is passed on, so the command can also read args[2] and later.
            if (args.Length >= 2 && args[0] == "ĳ⭸⬐₍")
            {
                result = RunConnectorProcess(false, args[1], args);
            }
            else
            {
                try
                {
                    IPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    IsAdministrator = ((WindowsPrincipal)principal).IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch (Exception)
                {
                }

                // Each refusal below returns 1. HasOtherServiceInstalled and
                // HasOtherInstanceRunning show their own message before returning true.
                if (HasOtherServiceInstalled())
                {
                    result = 1;
                }
                else
                {
                    if (HasOtherInstanceRunning())
                    {
                        result = 1;
                    }
                    else
                    {
                        try
                        {
                            Configs.Instance.Load();
                        }
                        catch (Exception x)
                        {
                            MessageBox.Show(x.ToString());
                            result = 1;
                            return result;
                        }

                        // The event handle is created only when the running check is false. On the
                        // other branch, the syslog client is initialised and Main returns 1
                        // without a window.
                        if (!Utils.IsQBAppRunning())
                        {
                            IntPtr handle = Utils.CreateQBAppRunningEvent();
                            try
                            {
                                Application.EnableVisualStyles();
                                Application.SetCompatibleTextRenderingDefault(false);
                                Application.Run(new ConnectorUI(args));
                            }
                            catch (Exception x)
                            {
                                MessageBox.Show(x.ToString());
                                result = 1;
                                return result;
                            }
                            finally
                            {
                                // The finally block also runs on the exception path before that
                                // path's return 1. So the event is closed, and ReceiveLoop runs,
                                // whether the window closed normally or threw.
                                Utils.CloseEvent(handle);
                                handle = IntPtr.Zero;
                                SyslogClient.GetInstance().ReceiveLoop();
                            }
                            result = 0;
                        }
                        else
                        {
                            SyslogClient.GetInstance().Initialize();
                            result = 1;
                        }
                    }
                }
            }

            return result;
        }

        private static bool HasOtherServiceInstalled()
        {
            bool found = default;
            List<string> folders = Utils.QBGetOtherServicePathFolder(ConnectorUI.QB_SERVICE_NAMES);
            if (folders.Count > 0)
            {
                MessageBox.Show(BuildFolderList("烺ᯯᩲ輇趜貞䉷䓑ふ䞧䎶䓧剆樶ࠎ㴯趩貞嵳尼", folders), "䍖噑嘴旘╙");
                found = true;
            }
            else
            {
                found = false;
            }
            return found;
        }

        private static bool HasOtherInstanceRunning()
        {
            bool found = default;
            // The folder lookup runs only when one of the two running checks is true. If both are
            // false, the method returns false without a lookup.
            if (Utils.IsQBAppRunning() || Utils.IsQBExeRunning())
            {
                List<string> folders = Utils.QBGetOtherRunningInstanceFolders(ConnectorUI.QB_INSTANCE_NAMES);
                if (folders.Count > 0)
                {
                    MessageBox.Show(BuildFolderList("䏩嵪索一与墺椘䔒弸樆弸䌲椪䊮陼䌲嶆カ⭗", folders), "䍖噑嘴旘╙");
                    found = true;
                }
                else
                {
                    found = false;
                }
            }
            else
            {
                found = false;
            }
            return found;
        }

        private static string BuildFolderList(string message, List<string> folders)
        {
            string text = message;
            // The separator is added between entries, and the decoded tail is added after the last
            // one. For folders A and B, the text is message, "\nA\n", separator, "\nB\n", tail. An
            // empty list returns the message unchanged.
            for (int index = 0; index < folders.Count; index++)
            {
                text += "\n" + folders[index] + "\n";
                if (index != folders.Count - 1)
                {
                    text += "砡\n";
                }
                else
                {
                    text += StringDecoder2.DecodeString(5, 8, 711959662);
                }
            }
            return text;
        }

        internal static int RunConnectorProcess(bool elevate, string command, string[] args)
        {
            int exitCode = default;

            if (elevate)
            {
                // An elevated relaunch is refused with 1 when the process already has the
                // administrator role, so no child is started.
                if (IsAdministrator)
                {
                    exitCode = 1;
                    return exitCode;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = Environment.CurrentDirectory;
                startInfo.FileName = Application.ExecutablePath;
                startInfo.Verb = StringDecoder.DecryptString(1856254369, 4L, 8, null);

                string arguments = "䒛㎭⑭㌧⍿噹广啡" + command + "\nᙡ壺⿴⹱⸽㹠凿上䚰剫文亮㹌㌱剫";
                // Each argument is wrapped in the same fixed prefix and suffix, in order. This
                // includes args[0], and the marker too when called from command mode.
                for (int index = 0; index < args.Length; index++)
                {
                    arguments = arguments + "　㸊ಪ떒댺ქ童殫磨놨ﱳ袾瀆समᖺᗾꗓꗷ瑕꨽垔竌窾" + args[index] + "ቢ";
                }
                startInfo.Arguments = arguments;

                Process process;
                try
                {
                    process = Process.Start(startInfo);
                }
                catch (Exception)
                {
                    exitCode = 1;
                    return exitCode;
                }
                // Blocks until the child exits, then returns the child's exit code as this call's
                // result.
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
            else
            {
                try
                {
                    // An unmatched command does nothing and gives 0. The matched command reads
                    // args[2] and args[3]. If there are too few arguments, the resulting exception
                    // is caught and gives 1.
                    if (command.Equals("㤝〽㴆㰰㬸㨮㜹瘬盿砧祡挣瀣∥㰸㼉〻㜹搶体くㅚㅿ㑖捠"))
                    {
                        Configs.RefreshConfigFile(args[2], args[3]);
                    }
                }
                catch (Exception)
                {
                    exitCode = 1;
                    return exitCode;
                }

                exitCode = 0;
            }

            return exitCode;
        }
    }
}
