using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace nsoftware.ZenviRio
{
    /// <summary>
    /// Registry, process and settings-text helpers of the connector application. The settings live
    /// under SOFTWARE\RemoteConnector of HKLM, or of HKCU in HKCU mode. The running mark of the
    /// application is a file in the temp folder holding the process id, which ends with the process.
    /// </summary>
    public static class Utils
    {
        public static readonly string[] QB_POS_VERSIONS = new string[] { User.DEFAULT_SOFTWARE, "QBPOS V11", "QBPOS V12" };

        /// <summary>
        /// The connector server's file name, next to this application unless the setting gives a path.
        /// </summary>
        internal static readonly string QB_EXE_FILE = ConfigurationManager.AppSettings["ConnectorExe"] ?? "RemoteConnectorService.exe";

        private static bool m_HKCU = false;

        public static void SetHKCU(bool hkcu) { m_HKCU = hkcu; }

        public static bool GetHKCU() { return m_HKCU; }

        public static string GetKeyPath() { return "SOFTWARE\\RemoteConnector"; }

        private static RegistryKey Root { get { return m_HKCU ? Registry.CurrentUser : Registry.LocalMachine; } }

        #region Registry
        public static object RegReadValue(string keyPath, string name, object defaultValue)
        {
            using (RegistryKey key = Root.OpenSubKey(keyPath))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        public static void RegWriteValue(string keyPath, string name, object value)
        {
            using (RegistryKey key = Root.CreateSubKey(keyPath))
            {
                key.SetValue(name, value);
            }
        }

        public static string[] RegGetValueNames(string keyPath)
        {
            using (RegistryKey key = Root.OpenSubKey(keyPath))
            {
                return key == null ? null : key.GetValueNames();
            }
        }

        public static string[] RegGetSubKeyNames(string keyPath)
        {
            using (RegistryKey key = Root.OpenSubKey(keyPath))
            {
                return key == null ? null : key.GetSubKeyNames();
            }
        }

        public static void RegCreateKeyPath(string keyPath)
        {
            Root.CreateSubKey(keyPath).Close();
        }

        public static void RegCreateSubFolder(string name)
        {
            RegCreateKeyPath(GetKeyPath() + "\\" + name);
        }

        public static void RegDeleteQBConnectorTree()
        {
            Root.DeleteSubKeyTree(GetKeyPath());
        }

        public static bool HasReadPermission()
        {
            try
            {
                using (RegistryKey key = Root.OpenSubKey(GetKeyPath(), false)) return true;
            }
            catch (Exception) { return false; }
        }

        public static bool HasWritePermission()
        {
            try
            {
                using (RegistryKey key = Root.CreateSubKey(GetKeyPath())) return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Gives the user full control of the settings key.
        /// </summary>
        public static void ModifyPermission(string user)
        {
            using (RegistryKey key = Root.CreateSubKey(GetKeyPath()))
            {
                System.Security.AccessControl.RegistrySecurity security = key.GetAccessControl();
                security.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(user, System.Security.AccessControl.RegistryRights.FullControl,
                    System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow));
                key.SetAccessControl(security);
            }
        }

        public static bool SavePromptRegPermission(string prompt)
        {
            return SavePromptRegPermission(Convert.ToBoolean(prompt));
        }

        public static bool SavePromptRegPermission(bool prompt)
        {
            try
            {
                RegWriteValue(GetKeyPath(), Configs.CFG_PROMPTFORREGPERMISSIONS, Convert.ToInt32(prompt));
                return true;
            }
            catch (Exception) { return false; }
        }

        public static bool OlderThanVista()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6;
        }
        #endregion

        #region Settings text
        /// <summary>
        /// Reads one line: "[name]" gives the section, "key = value" the key (also as uniqueID) and
        /// the value, both trimmed. Empty lines and lines starting with ';' give nothing.
        /// </summary>
        public static void QBParseConfig(string line, out string section, out string key, out string uniqueID, out string val)
        {
            section = key = uniqueID = val = "";
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith(";")) return;
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                section = line.Substring(1, line.Length - 2).Trim();
                return;
            }
            int eq = line.IndexOf('=');
            if (eq <= 0) return;
            key = uniqueID = line.Substring(0, eq).Trim();
            val = line.Substring(eq + 1).Trim();
        }

        public static string QBWriteConfig(string key, string val)
        {
            return QBWriteConfig(key, val, false);
        }

        /// <summary>
        /// Gives "key = value" and a new line; an empty value gives nothing unless writeEmpty is set.
        /// </summary>
        public static string QBWriteConfig(string key, string val, bool writeEmpty)
        {
            if (string.IsNullOrEmpty(val) && !writeEmpty) return "";
            return key + " = " + val + Environment.NewLine;
        }

        public static string GetSha256Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(text))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public static bool QBFindExeFile(ref string exeFilePath)
        {
            exeFilePath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, QB_EXE_FILE));
            return File.Exists(exeFilePath);
        }

        public static bool QBFindIniFile(ref string iniFilePath, ref string exeFilePath)
        {
            if (!QBFindExeFile(ref exeFilePath)) return false;
            iniFilePath = Path.ChangeExtension(exeFilePath, ".ini");
            return File.Exists(iniFilePath);
        }

        public static string QBGetFileName(string filePath)
        {
            return Path.GetFileName(filePath);
        }
        #endregion

        #region Running mark and processes
        private static string RunningFile
        {
            get { return Path.Combine(Path.GetTempPath(), "QBConnectorAppRunning" + (m_HKCU ? "-" + Environment.UserName : "")); }
        }

        private static bool IsAlive(int pid)
        {
            try { return !Process.GetProcessById(pid).HasExited; }
            catch (Exception) { return false; }
        }

        public static bool IsQBAppRunning()
        {
            int pid;
            return File.Exists(RunningFile) && int.TryParse(File.ReadAllText(RunningFile).Trim(), out pid) && IsAlive(pid);
        }

        public static IntPtr CreateQBAppRunningEvent()
        {
            int pid = Process.GetCurrentProcess().Id;
            File.WriteAllText(RunningFile, pid.ToString());
            return new IntPtr(pid);
        }

        public static void CloseEvent(IntPtr handle)
        {
            if (File.Exists(RunningFile) && File.ReadAllText(RunningFile).Trim() == handle.ToString()) File.Delete(RunningFile);
        }

        private static string ProcessName(string exeFileName)
        {
            return Path.GetFileNameWithoutExtension(exeFileName);
        }

        public static bool IsQBExeRunning()
        {
            return GetQBConnectorProcId(Configs.Instance.ExeFileName) != -1;
        }

        public static int GetQBConnectorProcId(string exeFileName)
        {
            if (string.IsNullOrEmpty(exeFileName)) return -1;
            List<Process> list = GetProcesses(ProcessName(exeFileName));
            return list.Count == 0 ? -1 : list[0].Id;
        }

        public static void WaitForQBExeRunning(int seconds, bool running)
        {
            for (int i = 0; i < seconds * 10 && IsQBExeRunning() != running; i++) Wait(100);
        }

        public static void TerminateQBExe()
        {
            foreach (Process p in GetProcesses(ProcessName(Configs.Instance.ExeFileName)))
            {
                try { p.Kill(); } catch (Exception) { }
            }
        }

        public static void Wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        public static int Run(string filePath, string arguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo(filePath, arguments);
            psi.UseShellExecute = false;
            psi.WorkingDirectory = Path.GetDirectoryName(filePath);
            return Process.Start(psi).Id;
        }

        /// <summary>
        /// Runs the command and waits for it; gives its output, or the error text if it could not run.
        /// </summary>
        public static string ExeCommandAs(string filePath, string arguments)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(filePath, arguments);
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return output;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Asks the connector executable for its service state ("Service state: Started." and the
        /// like); a connector that cannot be run counts as a service not found.
        /// </summary>
        public static string QueryServiceState(string serviceName)
        {
            if (!File.Exists(Configs.Instance.ExeFilePath)) return "not found";
            return ExeCommandAs(Configs.Instance.ExeFilePath, "/service state").ToLower();
        }

        /// <summary>
        /// Folders of the installed services of these names other than this application's folder.
        /// </summary>
        public static List<string> QBGetOtherServicePathFolder(string[] serviceNames)
        {
            List<string> list = new List<string>();
            foreach (string name in serviceNames)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + name))
                {
                    string image = key == null ? null : key.GetValue("ImagePath") as string;
                    if (string.IsNullOrEmpty(image)) continue;
                    AddOtherFolder(list, Path.GetDirectoryName(image.Trim('"')));
                }
            }
            return list;
        }

        /// <summary>
        /// Folders of the running processes of these names other than this application's folder.
        /// </summary>
        public static List<string> QBGetOtherRunningInstanceFolders(string[] instanceNames)
        {
            List<string> list = new List<string>();
            int self = Process.GetCurrentProcess().Id;
            foreach (string name in instanceNames)
            {
                foreach (Process p in GetProcesses(name))
                {
                    if (p.Id != self) AddOtherFolder(list, Path.GetDirectoryName(GetProcessFile(p, name)));
                }
            }
            return list;
        }

        private static void AddOtherFolder(List<string> list, string folder)
        {
            string mine = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar);
            folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            if (!folder.Equals(mine, StringComparison.OrdinalIgnoreCase) && !list.Contains(folder)) list.Add(folder);
        }

        /// <summary>
        /// The running processes of this program name.
        /// </summary>
        private static List<Process> GetProcesses(string name)
        {
            List<Process> list = new List<Process>();
            foreach (Process p in Process.GetProcesses())
            {
                if (GetProcessFile(p, name) != null) list.Add(p);
                else p.Dispose();
            }
            return list;
        }

        /// <summary>
        /// The program file of the process if it has this name, else null. Where the system shows
        /// the command line (/proc), the program is its first word, or for a runtime that hosts the
        /// program (as Mono does) its first word after the runtime's options.
        /// </summary>
        private static string GetProcessFile(Process p, string name)
        {
            try
            {
                string procDir = "/proc/" + p.Id + "/";
                if (!File.Exists(procDir + "cmdline"))
                {
                    string file = p.MainModule.FileName;
                    return ProcessName(file).Equals(name, StringComparison.OrdinalIgnoreCase) ? file : null;
                }
                string[] args = File.ReadAllText(procDir + "cmdline").Split('\0');
                string hosted = null;
                for (int i = 1; i < args.Length && hosted == null; i++) if (!args[i].StartsWith("-")) hosted = args[i];
                foreach (string arg in new string[] { args[0], hosted })
                {
                    if (string.IsNullOrEmpty(arg) || !ProcessName(arg).Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
                    byte[] cwd = new byte[4096];
                    int n = readlink(procDir + "cwd", cwd, cwd.Length);
                    string file = Path.Combine(Encoding.UTF8.GetString(cwd, 0, Math.Max(n, 0)), arg);
                    if (File.Exists(file)) return file;
                }
            }
            catch (Exception) { }
            return null;
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);
        #endregion
    }
}
