/*
 * Main starts a Windows Forms program, or runs a single command without any UI when the first
 * argument matches a fixed command and at least two arguments are given. On the UI path it records
 * whether the user holds the Administrator role and refuses to start if another service or running
 * instance is found. It then loads Configs, marks itself running with a native event and runs
 * ConnectorUI. IsAdministrator is set here and read later by StartConnectorProcess to decide
 * whether an elevation request is needed. Exit code 0 means the UI ran and closed; 1 marks any
 * refusal or failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using nsoftware.ZenviRio;

namespace Codec
{
    internal sealed class ConnectorApp
    {
        /// <summary>
        /// Stays false if the role check throws. When it is true, StartConnectorProcess returns 1
        /// for an elevation request.
        /// </summary>
        internal static bool IsAdministrator;

        [STAThread]
        private static int Main(string[] args)
        {
            // The command path skips the role check, the instance checks and the config load.
            // args[1] is taken as the command name.
            if (args.Length >= 2 && ControlUtilities.TextMatches(args[0], ArgumentErrors.GetMessage(null, 1, 1955131617, 'ê'), 626, 'ȸ'))
            {
                return StartConnectorProcess(false, args[1], args);
            }
            try
            {
                // If the identity is not a WindowsIdentity, the cast gives null and the principal
                // constructor throws. That exception and any other are swallowed, and start-up
                // goes on as non-administrator.
                IDisposable identity = ParseOptions.GetCurrentIdentity('˫', 684);
                object target = new WindowsPrincipal(identity as WindowsIdentity);
                IsAdministrator = ResourceChecker.CheckRole((WindowsPrincipal)target, WindowsBuiltInRole.Administrator, 746, 752);
            }
            catch (Exception)
            {
            }
            if (IsOtherServiceInstalled())
            {
                return 1;
            }
            if (IsOtherInstanceRunning())
            {
                return 1;
            }
            try
            {
                // Configs must load before the UI starts. A load failure is reported and the
                // program exits with 1.
                Configs.Instance.Load();
            }
            catch (Exception ex)
            {
                ErrorReporter.Report(Formatter.GetMessage(ex, 71, 60), 355, 'ą');
                return 1;
            }
            // This is reached even when IsOtherInstanceRunning saw a running app but found no
            // folders. In that case the syslog session is reset and the program exits with 1
            // before any event is created.
            if (Utils.IsQBAppRunning())
            {
                SyslogService.Instance().ResetSession();
                return 1;
            }
            // The handle is closed in the finally below even when the catch returns 1. Reconnect
            // runs after every exit from the UI.
            IntPtr runningEvent = Utils.CreateQBAppRunningEvent();
            try
            {
                try
                {
                    SocketAppHelper.InitializeApp(55, 7);
                    Sha1Algorithm.SetTextRenderingCompatibility(false, 697, 688);
                    // Blocks until the main form closes.
                    Application.Run(new ConnectorUI(args));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Formatter.GetMessage(ex, 61, 70));
                    return 1;
                }
            }
            finally
            {
                Utils.CloseEvent(runningEvent);
                runningEvent = IntPtr.Zero;
                SyslogService.Instance().Reconnect();
            }
            return 0;
        }

        /// <summary>
        /// Returns true after showing the found folders. An empty list lets start-up continue.
        /// </summary>
        private static bool IsOtherServiceInstalled()
        {
            List<string> folders = Utils.QBGetOtherServicePathFolder(ConnectorUI.QB_SERVICE_NAMES) as List<string>;
            if (folders.Count <= 0)
            {
                return false;
            }
            ReportGenerator.ShowMessage(BuildListMessage(ArgumentErrors.GetMessage(null, 5, 1955131629, 'a'), folders), ResourceLookup.GetString(1476011034, null, 1), 630, 'Ȫ');
            return true;
        }

        /// <summary>
        /// Folders are looked up only when an app or exe is reported running. If both checks are
        /// false, no other instance counts as running.
        /// </summary>
        private static bool IsOtherInstanceRunning()
        {
            if (!Utils.IsQBAppRunning() && !Utils.IsQBExeRunning())
            {
                return false;
            }
            List<string> folders = (List<string>)Utils.QBGetOtherRunningInstanceFolders(ConnectorUI.QB_INSTANCE_NAMES);
            if (folders.Count <= 0)
            {
                return false;
            }
            ReportGenerator.ShowMessage(BuildListMessage(ErrorMessages.Get('Q', 9, 2043366511, 8), folders), ResourceLookup.GetString(1476011036, null, 7), 570, 'ɦ');
            return true;
        }

        /// <summary>
        /// Each name is wrapped between two fixed strings and then followed by a separator, with a
        /// different one after the last name. An empty list returns the header unchanged. For names
        /// A and B the result is header, pre, A, post, sep, pre, B, post, end.
        /// </summary>
        private static string BuildListMessage(string header, List<string> names)
        {
            string text = header;
            for (int i = 0; i < names.Count; i++)
            {
                text = ExceptionHelper.Concat(text, ResourceLookup.GetString(1476010570, null, 8), names[i], ResourceLookup.GetString(1476010565, null, 7), 360, 309);
                if (i != names.Count - 1)
                {
                    text = ContentMessage.CombinePaths(text, StringFactory.Create(4, 766304759, null), 762, '˝');
                }
                else
                {
                    text = ContentMessage.CombinePaths(text, StringHelper.GetString(695704779, 9, '\u000B', 8), 671, 'ʸ');
                }
            }
            return text;
        }

        /// <summary>
        /// With elevate set, this relaunches the program with a built argument string and returns
        /// the child's exit code. If the user is already administrator it returns 1 at once.
        /// Without elevate, only one command is acted on, and any other command returns 0.
        /// </summary>
        internal static int StartConnectorProcess(bool elevate, string command, string[] args)
        {
            if (elevate)
            {
                if (IsAdministrator)
                {
                    return 1;
                }
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                ForwardingProcessor.SetOption(processStartInfo, true, 294, 293);
                NestedHolderD.SetValue(processStartInfo, TextBlock.BuildText('\u0087', 189), 908, 923);
                NestedHolderD.SetValue(processStartInfo, FileFilterReader.GetExecutablePath(698, '˷'), 473, 463);
                NestedHolderD.SetValue(processStartInfo, HostResolver.DecodeString(typeof(ByteEncoder), 1792541465, 7, null), 377, 353);
                string arguments = CertManagerBridge.BuildConcatenatedString(StringHelper.GetString(695702607, 14, 'Ø', 7), command, ChunkWriter.GetText(5L, 85629122, 2, 3), 326, 372);
                // Every original argument, including the command itself, is appended after the
                // command. Each one is wrapped in two fixed strings.
                for (int i = 0; i < args.Length; i++)
                {
                    arguments = ExceptionHelper.Concat(arguments, ResourceLookup.GetString(1476010560, null, 2), args[i], StringHelper.GetString(695702608, 9, '¬', 3), 332, 273);
                }
                NativeHelpers.SetText(processStartInfo, arguments, 149, 'É');
                Process process = (Process)Matcher.Launch(processStartInfo, 498, 460);
                // Waits for the child to finish, so the exit code read next is final.
                ProcessWaiter.Wait(process, '²', 'Ô');
                return ProcessHelper.GetExitCode(process, 669, 683);
            }
            try
            {
                if (command.Equals(ResourceLoader.DecryptString(0, null, 2, 813307059)))
                {
                    // Needs at least four arguments. A shorter array throws, and the catch below
                    // turns that into exit code 1.
                    Configs.RefreshConfigFile(args[2], args[3]);
                }
            }
            catch (Exception)
            {
                return 1;
            }
            return 0;
        }
    }
}
