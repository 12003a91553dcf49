/*
 * Holds the settings of one request session and routes each request to one of three transports: an
 * online post, the local request processor, or a connector URL. Settings come from a connection
 * string: SetConnectionString rewrites it into double-quoted form, and ParseConnectionString
 * splits it into fields. SendToQuickBooks parses the string again before every send and uses a
 * busy flag to refuse overlapping calls. Request text is GetRequestHeader plus the caller's body
 * plus GetRequestFooter. The header picks the root element and version line and adds a sign-on
 * block or a message set ID. Transport errors become driver error codes, and warnings, log lines
 * and certificate prompts go to an optional events object.
 */
using System;
using System.Runtime.InteropServices;

namespace rqo240H
{
	/// <summary>
	/// Gets its timeout field and any Config names it does not claim from ConfigurableComponent.
	/// Its point-of-sale flag is held by the transport object, not by this class.
	/// </summary>
	internal class QbxmlSession : ConfigurableComponent
	{
		/// <summary>
		/// Connection mode values stored in connectionMode. ParseConnectionString maps the text
		/// values dontcare, singleusermode and multiusermode onto them, and the constructor starts
		/// with the don't-care mode.
		/// </summary>
		private const int ModeSingleUser = 1;
		private const int ModeMultiUser = 2;
		private const int ModeDontCare = 3;

		/// <summary>
		/// When this mode value is passed to GetRequestHeader, the newMessageSetID attribute is
		/// left out of that one header.
		/// </summary>
		private const int OmitMsgSetId = 3;

		/// <summary>
		/// May stay null. Every Report method and Log check it first, so with no handler attached
		/// those notifications are dropped.
		/// </summary>
		public QbxmlSessionEvents events;
		private string applicationName;
		private string applicationId;
		private string companyFile;
		private int connectionMode;
		/// <summary>
		/// An empty value turns message set IDs off. RenewMessageSetId only replaces a nonempty ID,
		/// so an empty ID stays empty until SetMessageSetId stores something else.
		/// </summary>
		protected internal string messageSetId;

		public string connectorUrl;
		private string remoteUser;
		private string remotePassword;

		/// <summary>
		/// Created in the constructor with this session. Root names, headers, footers and status
		/// mapping all ask it whether point of sale is on.
		/// </summary>
		public QbxmlTransport transport;

		/// <summary>
		/// Starts at 3.0. GetXmlHeader raises it to 2.0 when online, and OpenConnection raises it
		/// to 3.0 online, so reading it after those calls can give a different value than was set.
		/// </summary>
		public string qbxmlVersion = "3.0";
		protected internal bool stopOnError = true;
		public bool useNewRateUpdatePriority = true;
		protected internal bool useRds = false;
		/// <summary>
		/// Cleared by every connection string change and set only at the very end of a parse that
		/// succeeds. While it is false, IsOnline, GetRequestHeader and Lb parse before they read
		/// any fields.
		/// </summary>
		private bool connectionStringParsed = false;
		/// <summary>
		/// Set for the length of one SendToQuickBooks call. A second call made during that time,
		/// such as one from an event handler, fails with 732.
		/// </summary>
		private bool busy = false;
		/// <summary>
		/// True only after a parse that found uselocalconnection=true. It is passed on to the
		/// connector transport.
		/// </summary>
		private bool useLocalConnection = false;
		internal int delayAfterClose = 0;
		/// <summary>
		/// Always stored in the double-quoted form that SetConnectionString produces, and
		/// SetConnectionStringValue appends to it in that same form.
		/// </summary>
		private string connectionString = "";
		/// <summary>
		/// Certificate bytes passed to the connector transport. They can be set from Config text,
		/// from a file, or from a certificate store.
		/// </summary>
		protected internal byte[] acceptedServerCert = null;
		protected internal int certStoreType = 0;
		protected internal string certStore = "";
		protected internal string certStorePassword = "";
		protected internal string certSubject = "";
		protected internal string qboePostUrl = "https://apps.quickbooks.com/j/AppGateway";
		protected internal string qboeLoginUrl = "https://login.quickbooks.com/j/qbn/sdkapp/connauth";
		/// <summary>
		/// When nonempty, ObtainFinalSessionTicket uses this as the whole request URL, with no
		/// query string added.
		/// </summary>
		protected internal string qboeAbsoluteLoginUrl = "";
		/// <summary>
		/// The three online tickets decide IsOnline: the session is online when any one of them is
		/// nonempty.
		/// </summary>
		protected internal string qboeSessionTicket = "";
		protected internal string qboeFinalSessionTicket = "";
		private string qboeLogin = "";
		private string qboeConnectionTicket = "";
		/// <summary>
		/// Either "*", meaning every status code is a warning, or a comma-separated list of decimal
		/// codes.
		/// </summary>
		private string warningCodes = "";
		protected internal bool ignoreQboeWarnings = false;
		private bool useHkcu = false;
		private bool debugTrace = false;
		private bool enforceMaxLength = true;
		public string firewallHost = "";
		public string firewallPassword = "";
		public int firewallPort = 0;
		public int firewallType = 0;
		public string firewallUser = "";
		public string proxyAuthorization = "";
		public string proxyPassword = "";
		public int proxyPort = 0;
		public int proxySsl = 0;
		public string proxyServer = "";
		public string proxyUser = "";
		public string localHost = "";
		public int localPort = 0;

		/// <summary>
		/// The message set ID is made before the transport exists. GenNewMsgSetID needs only this
		/// object's hash code and the static counter.
		/// </summary>
		public QbxmlSession(object connEx)
			: base(connEx)
		{
			applicationName = "Unnamed Application";
			applicationId = "";
			companyFile = "";
			connectorUrl = "";
			remoteUser = "";
			remotePassword = "";

			// The first ID comes from the shared counter, so two sessions created one after the
			// other get different trailing numbers.
			messageSetId = GenNewMsgSetID();

			connectionMode = ModeDontCare;
			useRds = false;

			transport = new QbxmlTransport(connEx, this);
		}

		/// <summary>
		/// Each Report method and Log pass their arguments straight to events when it is attached
		/// and otherwise do nothing. Callers never need their own null check.
		/// </summary>
		public void ReportWarning(int code, string message)
		{
			if (events != null)
			{
				events.OnWarning(code, message);
			}
		}

		public override void Log(int level, string message)
		{
			if (events != null)
			{
				events.OnLog(level, message);
			}
		}

		public void ReportRequestText(string xml)
		{
			if (events != null)
			{
				events.OnRequestText(xml);
			}
		}

		public void ReportStatus(string xml)
		{
			if (events != null)
			{
				events.OnStatus(xml);
			}
		}

		/// <summary>
		/// The handler gets the same array object, so whatever it writes into accept is what the
		/// caller reads back.
		/// </summary>
		public void ReportServerCertificate(byte[] certificate, string fingerprint, string details, string status, bool[] accept)
		{
			if (events != null)
			{
				events.OnServerCertificate(certificate, fingerprint, details, status, accept);
			}
		}

		/// <summary>
		/// Predefined root key handles used by the native registry branch of ReadRegistryValue.
		/// useHkcu, through ReadRegistryValue's flag, picks between them.
		/// </summary>
		private static UIntPtr hkeyLocalMachine = new UIntPtr(0x80000002u);
		private static UIntPtr hkeyCurrentUser = new UIntPtr(0x80000001u);
		/// <summary>
		/// Passed as the access mask when the native branch opens the key.
		/// </summary>
		private static int registryAccess = 0x101;
		/// <summary>
		/// The native registry calls return zero on success. Any other result makes
		/// ReadRegistryValue's native branch throw.
		/// </summary>
		private static int errorSuccess = 0x0;
		
		/// <summary>
		/// N is bound to RegOpenKeyEx and F to RegCloseKey. ReadRegistryValue uses them together
		/// with RegQueryValueEx when the process runs under WOW64.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int N(UIntPtr root, string subKey, int options, int access, out UIntPtr result);
		
		[DllImport("advapi32.dll", EntryPoint = "RegCloseKey", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int F(UIntPtr key);
		
		[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint RegQueryValueEx(UIntPtr key, string valueName, int reserved, ref Microsoft.Win32.RegistryValueKind valueKind, IntPtr data, ref int dataSize);

		/// <summary>
		/// IsWow64Process reports whether the current process is a 32-bit process running on a
		/// 64-bit system.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "IsWow64Process")]
		private static extern bool IsWow64Process(IntPtr process, out bool isWow64);

		/// <summary>
		/// True only when the OS version passes the gate, the native call succeeds, and it reports
		/// WOW64. Every other case gives false, so the managed registry branch is used.
		/// </summary>
		static bool IsWow64()
		{
			var version = Environment.OSVersion.Version;
			// The gate allows 5.1 or later within major 5, and any major of 6 or above. For
			// example, 5.0 gives false without calling the native function.
			var supported = (version.Major == 5 && version.Minor >= 1) || (version.Major >= 6);
			var isWow64 = false;

			if (supported)
			{
				// The Process object is disposed once the handle has been used.
				using (var process = System.Diagnostics.Process.GetCurrentProcess())
				{
					supported = IsWow64Process(process.Handle, out isWow64);
					return supported ? isWow64 : false;
				}
			}

			return false;
		}

		/// <summary>
		/// output must have at least three slots: slot 0 gets standard output, slot 1 standard
		/// error, and slot 2 the exception message if starting or reading fails. It returns true
		/// only when the process exits with code 0.
		/// </summary>
		static bool RunProcess(string fileName, string arguments, string[] output)
		{
			var process = new System.Diagnostics.Process();
													
			try
			{
				process.StartInfo.FileName = fileName;
				process.StartInfo.Arguments = arguments;
				process.StartInfo.CreateNoWindow = true;
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.RedirectStandardOutput = true;
				process.StartInfo.RedirectStandardError = true;

				process.Start();

				// Both streams are read to the end before WaitForExit, so the output slots are
				// filled by the time the exit code is checked.
				output[0] = process.StandardOutput.ReadToEnd();
				output[1] = process.StandardError.ReadToEnd();

				process.WaitForExit();

				return process.ExitCode == 0;
			}
			catch (Exception e)
			{
				output[2] = e.Message;

				return false;
			}
			finally
			{
				// Kill runs even after a normal exit. The exception it then throws is ignored, and
				// Close releases the Process object either way.
				try { process.Kill(); }
				catch (Exception) { /* ignore */ }

				process.Close();
			}
		}

		/// <summary>
		/// Reads the Path value and throws a ComponentException in three cases: the read fails, the
		/// value is empty, or no file exists at that path.
		/// </summary>
		static string GetRemoteConnectorPath(bool currentUser)
		{
			var path = "";

			// A value that is not a string fails the cast, and that failure is rewrapped by this
			// catch into the same error.
			try { path = (string)ReadRegistryValue(currentUser, "Path"); }
			catch (Exception ex) { throw new ComponentException(0, "Failed to get the path of Remote Connector Service from the registry: " + ex.Message); }

			if (string.IsNullOrEmpty(path))
			{
				throw new ComponentException(0, "Failed to get the path of Remote Connector Service from the registry.");
			}

			if (!(System.IO.File.Exists(path)))
			{
				throw new ComponentException(0, "Remote Connector service cannot be found at \"" + path + "\".");
			}

			return path;
		}
		
		/// <summary>
		/// Pass null for path to look it up first. EnsureRemoteConnectorStarted passes a known path
		/// so the registry is read only once.
		/// </summary>
		static string GetServiceState(bool currentUser, string path)
		{
			if (path == null)
				path = GetRemoteConnectorPath(currentUser);

			var output = new string[3];

			// The error text is chosen in order: the exception message, then standard error, then
			// standard output, so the most specific nonempty text is reported.
			if (!(RunProcess(path, "/service state", output)))
			{
				var error = output[2];
				if (string.IsNullOrEmpty(error))
					error = output[1];
				if (string.IsNullOrEmpty(error))
					error = output[0];
				
				throw new ComponentException(0, "Failed to check state of Remote Connector: " + error);
			}

			var state = output[0];
			
			// Keeps only the text between the last colon and the last dot, trimmed and lowercased.
			// For example, "Service state: Started." gives "started". Output without both
			// characters is returned unchanged.
			if (!(string.IsNullOrEmpty(state))
				&& state.LastIndexOf(":", StringComparison.Ordinal) > 0
				&& state.LastIndexOf(".", StringComparison.Ordinal) > 0
			)
			{
				var colon = state.LastIndexOf(":", StringComparison.Ordinal);
				var dot = state.LastIndexOf(".", StringComparison.Ordinal);
				
				state = state.Substring(colon + 1, dot - colon - 1);
				state = state.Trim().ToLower();
			}

			return state;
		}

		/// <summary>
		/// Returns a string for string values and an int for DWORD values. Other kinds, and any
		/// failure in the native branch, give null because that branch swallows its own exceptions.
		/// In the managed branch, a missing key gives null, and other exceptions become a
		/// ComponentException naming the value.
		/// </summary>
		static object ReadRegistryValue(bool currentUser, string valueName)
		{
			try
			{
				// Under WOW64 the native API is used with a fixed buffer instead of
				// Microsoft.Win32.Registry.
				if (IsWow64())
				{
					int access = registryAccess;

					var key = UIntPtr.Zero;
					var kind = Microsoft.Win32.RegistryValueKind.Unknown;

					// size starts at 128 and matches the buffer. A value that does not fit makes
					// the query return nonzero, which throws, is caught, and leads to null.
					var size = 128;
					var buffer = new byte[128];
					// The buffer is pinned so the address given to native code stays valid until
					// the finally block frees the pin.
					var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
					var data = handle.AddrOfPinnedObject();

					try
					{
						if (N(currentUser ? hkeyCurrentUser : hkeyLocalMachine, "SOFTWARE\\RemoteConnector", 0, access, out key) != errorSuccess)
							throw new Exception("Failed to invoke 'RegOpenKeyEx'.");

						if (RegQueryValueEx(key, valueName, 0, ref kind, data, ref size) != errorSuccess)
							throw new Exception("Failed to invoke 'RegQueryValueEx'.");
						
						// PtrToStringAuto reads the string up to its first null character.
						if (kind == Microsoft.Win32.RegistryValueKind.String)
							return Marshal.PtrToStringAuto(data);

						if (kind == Microsoft.Win32.RegistryValueKind.DWord)
							return Marshal.PtrToStructure(data, typeof(int));
					}
					catch (Exception)
					{
					}
					finally
					{
						// The key is closed only if it was opened, and the pin is freed even when
						// the open or the query failed.
						if (key != UIntPtr.Zero)
							F(key);
						if (handle.IsAllocated)
							handle.Free();
					}
				}
				else
				{
					// The key is opened read-only. GetValue gives null for a missing value, and a
					// missing key skips down to the final return null.
					var root = currentUser ? Microsoft.Win32.Registry.CurrentUser : Microsoft.Win32.Registry.LocalMachine;
					var registryKey = root.OpenSubKey("SOFTWARE\\RemoteConnector", false);
					if (registryKey != null)
						return registryKey.GetValue(valueName);
				}
			}
			catch (Exception ex)
			{
				throw new ComponentException(0, "Failed to read 'SOFTWARE\\RemoteConnector\\" + valueName + "' value from the registry (error: " + ex.Message + ").");
			}

			// Reached when no branch returned a value, for example for an unsupported value kind.
			return null;
		}

		/// <summary>
		/// Null and empty both throw. A non-string value fails the cast in ReadRegistryValue's
		/// caller context with an InvalidCastException.
		/// </summary>
		public static string ReadLocalAuth(bool currentUser)
		{
			var localAuth = (string)ReadRegistryValue(currentUser, "LocalAuth");
			if (string.IsNullOrEmpty(localAuth))
				throw new ComponentException(0, "Failed to read 'SOFTWARE\\RemoteConnector\\LocalAuth' value from the registry.");
			return localAuth;
		}

		/// <summary>
		/// The result is unboxed to int, so only a DWORD value works. Only a negative number is
		/// treated as a read failure.
		/// </summary>
		public static int ReadPort(bool currentUser)
		{
			var port = (int)ReadRegistryValue(currentUser, "Port");
			if (port < 0)
				throw new ComponentException(0, "Failed to read 'SOFTWARE\\RemoteConnector\\Port' value from the registry.");
			return port;
		}

		/// <summary>
		/// Any nonzero DWORD counts as enabled. ParseConnectionString uses the result to choose
		/// https or http for the local URL.
		/// </summary>
		public static bool ReadSslEnabled(bool currentUser)
		{
			var sslEnabled = (int)ReadRegistryValue(currentUser, "SSLEnabled");
			return sslEnabled != 0;
		}

		/// <summary>
		/// Uses the state text from GetServiceState. "started" returns at once, any state other
		/// than "stopped" throws, and "stopped" runs the start command and then polls.
		/// </summary>
		public static void EnsureRemoteConnectorStarted(bool currentUser)
		{
			var path = GetRemoteConnectorPath(currentUser);
			var state = GetServiceState(currentUser, path);

			// The comparisons are exact and rely on GetServiceState having trimmed and lowercased
			// the text.
			if (state.Equals("started"))
			{
				return;
			}
			else if (!state.Equals("stopped"))
			{
				throw new ComponentException(0, "Remote Connector Windows service is not started (State: " + state + ").");
			}
			else
			{
				var output = new string[3];

				if (!(RunProcess(path, "/service start", output)))
				{
					var error = output[2];
					if (string.IsNullOrEmpty(error))
						error = output[1];
					if (string.IsNullOrEmpty(error))
						error = output[0];

					throw new ComponentException(0, "Failed to start Remote Connector Windows service: " + error);
				}

				// Checks up to five times, sleeping one second after each miss. That means about
				// five seconds of waiting in the worst case, and the last state seen is put in the
				// error.
				for (int attempt = 0; attempt < 5; attempt++)
				{
					state = GetServiceState(currentUser, path);
					if (state.Equals("started"))
					{
						return;
					}

					System.Threading.Thread.Sleep(1000); //Wait 1sec.
				}
				
				throw new ComponentException(0, "Remote Connector Windows service is not started (State: " + state + ").");
			}
		}

		/// <summary>
		/// Point of sale uses QBPOSXML, and everything else uses QBXML. The header, footer and
		/// sign-on response paths all build on this name.
		/// </summary>
		public string GetXmlRootName()
		{
			return IsPointOfSale() ? "QBPOSXML" : "QBXML";
		}

		/// <summary>
		/// Online requests need at least 2.0, so a lower version is raised to 2.0 and kept in qbxmlVersion.
		/// Exact legacy versions are matched first. After that, versions at or below 3.1 keep any
		/// regional prefix, and higher ones lose it. For example, CA3.0 stays CA3.0 and CA5.0
		/// becomes 5.0.
		/// </summary>
		private string GetXmlHeader()
		{
			// This changes qbxmlVersion itself, so after one online header, GetQbxmlVersion also
			// returns the raised value.
			if (IsOnline())
			{
				if (!IsVersionAtLeast("2.0"))
					qbxmlVersion = "2.0";
			}
			
			if (!IsPointOfSale())
			{
				// Only 1.0 and 1.1 use a DOCTYPE line. Every later version uses the processing
				// instruction form.
				if (qbxmlVersion.Equals("1.0"))
					return "<?xml version=\"1.0\" ?>\n<!DOCTYPE QBXML PUBLIC \"-//INTUIT//DTD QBXML QBD 1.0//EN\" >\n<QBXML>";
				else if (qbxmlVersion.Equals("1.1"))
					return "<?xml version=\"1.0\" ?>\n<!DOCTYPE QBXML PUBLIC \"-//INTUIT//DTD QBXML QBD 1.1//EN\" >\n<QBXML>";
				else if (qbxmlVersion.Equals("2.0"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"2.0\"?>\n<QBXML>";
				else if (qbxmlVersion.Equals("CA2.0"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"CA2.0\"?>\n<QBXML>";
				else if (IsVersionAtMost("3.1"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"" + qbxmlVersion + "\"?>\n<QBXML>";
				else if (qbxmlVersion.StartsWith("CA", StringComparison.Ordinal) || qbxmlVersion.StartsWith("OZ", StringComparison.Ordinal)
					|| qbxmlVersion.StartsWith("AU", StringComparison.Ordinal) || qbxmlVersion.StartsWith("UK", StringComparison.Ordinal))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"" + qbxmlVersion.Substring(2) + "\"?>\n<QBXML>";
				else
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"" + qbxmlVersion + "\"?>\n<QBXML>";
			}
			else
			{
				// The point-of-sale header uses the version as it stands, with no prefix removed
				// and no online raise check.
				return "<?xml version=\"1.0\" ?>\n<?qbposxml version=\"" + qbxmlVersion + "\"?>\n<QBPOSXML>";
			}
		}

		/// <summary>
		/// Compares the session's current version with the argument, using the static rules below.
		/// </summary>
		public bool IsVersionAtLeast(string version)
		{
			return IsVersionAtLeast(qbxmlVersion, version);
		}

		/// <summary>
		/// Online means that at least one of the three online tickets is set after parsing.
		/// </summary>
		public bool IsOnline()
		{
			if (!connectionStringParsed)
			{
				try
				{
					// A parse can have side effects: with uselocalconnection it reads the registry
					// and may start the connector service. A parse failure here is turned into
					// false instead of being thrown.
					RebuildFromConnectionString(false);
				}
				catch (Exception)
				{
					return false;
				}
			}

			// For example, a connection string that holds only QBOEConnectionTicket is already
			// online, even before a final ticket is obtained.
			return !qboeSessionTicket.Equals("") || !qboeConnectionTicket.Equals("") || !qboeFinalSessionTicket.Equals("");
		}

		/// <summary>
		/// True when the current version qbxmlVersion is at or below the given version. A regional prefix on
		/// either side is ignored. An empty argument, or any version that fails to parse, also
		/// counts as true. For example, with qbxmlVersion = "CA3.0", IsVersionAtMost("3.1") compares 3.0 with 3.1 and
		/// returns true.
		/// </summary>
		public bool IsVersionAtMost(string version)
		{
			// The prefix checks below are case-sensitive, so a lowercase prefix such as ca3.0 is
			// not removed and then fails to parse, which counts as true.
			if (version.Length == 0)
				return true;

			var current = qbxmlVersion;

			if (current.StartsWith("CA", StringComparison.Ordinal) || current.StartsWith("OZ", StringComparison.Ordinal)
				|| current.StartsWith("AU", StringComparison.Ordinal) || current.StartsWith("UK", StringComparison.Ordinal))
				current = current.Substring(2);

			if (version.StartsWith("CA", StringComparison.Ordinal) || version.StartsWith("OZ", StringComparison.Ordinal)
				|| version.StartsWith("AU", StringComparison.Ordinal) || version.StartsWith("UK", StringComparison.Ordinal))
				version = version.Substring(2);

			int currentMajor, currentMinor, major, minor;

			try
			{
				// A part with no dot makes Substring(0, -1) throw, and the catch turns that into
				// true. For example, a current version of "3" is treated as at or below anything.
				var dot = current.IndexOf(".", StringComparison.Ordinal);
				currentMajor = int.Parse(current.Substring(0, dot));
				currentMinor = int.Parse(current.Substring(dot + 1));

				dot = version.IndexOf(".", StringComparison.Ordinal);
				major = int.Parse(version.Substring(0, dot));
				minor = int.Parse(version.Substring(dot + 1));
			}
			catch (Exception)
			{
				return true;
			}

			// The major parts decide first. For example, 4.0 against 3.1 is false at once, and 3.0
			// against 3.1 goes on to compare the minor parts, 0 and 1.
			if (currentMajor > major)
				return false;
			if (currentMajor != major)
				return true;

			if (currentMinor > minor)
				return false;
			return true;
		}

		/// <summary>
		/// True when version is at or above required. When required has a regional prefix, version
		/// must have one as well, otherwise the result is false. Only the two-letter prefix is
		/// removed, and the prefix codes themselves are not compared. For example, IsVersionAtLeast("CA2.0",
		/// "CA3.0") compares 2.0 with 3.0 and returns false. A value without a dot returns false. A
		/// part that is not a number throws.
		/// </summary>
		public static bool IsVersionAtLeast(string version, string required)
		{
			// An empty requirement is met by any version.
			if (required.Equals(""))
				return true;

			if (required.StartsWith("CA", StringComparison.Ordinal) || required.StartsWith("OZ", StringComparison.Ordinal)
				|| required.StartsWith("AU", StringComparison.Ordinal) || required.StartsWith("UK", StringComparison.Ordinal))
			{
				if (version.StartsWith("CA", StringComparison.Ordinal) || version.StartsWith("OZ", StringComparison.Ordinal)
					|| version.StartsWith("AU", StringComparison.Ordinal) || version.StartsWith("UK", StringComparison.Ordinal))
				{
					version = version.Substring(2);
					required = required.Substring(2);
				}
				else
				{
					return false;
				}
			}

			// A prefix on version alone is also removed. For example, ("UK4.0", "3.0") compares
			// 4.0 with 3.0 and returns true.
			if (version.StartsWith("CA", StringComparison.Ordinal) || version.StartsWith("OZ", StringComparison.Ordinal) 
				|| version.StartsWith("AU", StringComparison.Ordinal) || version.StartsWith("UK", StringComparison.Ordinal))
				version = version.Substring(2);

			// For example, ("3", "2.0") returns false here without trying to parse.
			if (version.IndexOf(".", StringComparison.Ordinal) == -1
				|| required.IndexOf(".", StringComparison.Ordinal) == -1)
			{
				return false;
			}

			int dot = version.IndexOf(".", StringComparison.Ordinal);

			if (dot == -1)
				return false;

			int major = int.Parse(version.Substring(0, dot));
			int minor = int.Parse(version.Substring(dot + 1));

			dot = required.IndexOf(".", StringComparison.Ordinal);

			if (dot == -1)
				return false;

			int requiredMajor = int.Parse(required.Substring(0, dot));
			int requiredMinor = int.Parse(required.Substring(dot + 1));

			// For example, 3.1 against 3.0: the majors are equal and minor 1 is at least 0, so the
			// result is true.
			if (major > requiredMajor)
				return true;
			if (major != requiredMajor)
				return false;

			if (minor >= requiredMinor)
				return true;
			return false;
		}

		/// <summary>
		/// -1 is not OmitMsgSetId, so the current message set ID is used.
		/// </summary>
		protected internal string GetRequestHeader()
		{
			return GetRequestHeader(-1);
		}

		protected internal string GetRequestHeader(int mode)
		{
			// This is recorded before the ID is cleared, so the finally block knows whether a real
			// ID was in use.
			var msgSetIdWasEmpty = GetMessageSetId().Equals("");

			// Clearing the ID makes BuildMsgsRqOpenTag leave the attribute out of this header.
			if (mode == OmitMsgSetId)
				SetMessageSetId("");

			try
			{
				var request = GetXmlHeader();

				// The final session ticket check below needs parsed fields.
				if (!connectionStringParsed)
					RebuildFromConnectionString(false);

				// With a final session ticket, the sign-on block goes between the version line and
				// the messages open tag.
				if (!qboeFinalSessionTicket.Equals(""))
					request += BuildSignonTicketRequest();
				
				request += BuildMsgsRqOpenTag();

				return request;
			}
			finally
			{
				// The old ID is not put back. Setting "*" gets past RenewMessageSetId's empty
				// check, so a fresh ID replaces it. An ID that was already empty stays empty.
				if (mode == OmitMsgSetId && !msgSetIdWasEmpty)
				{
					SetMessageSetId("*");
					RenewMessageSetId();
				}
			}
		}
		
		/// <summary>
		/// Closes the two elements that GetRequestHeader opens. The caller's request body goes
		/// between the two.
		/// </summary>
		protected internal string GetRequestFooter()
		{
			return IsPointOfSale() ? "</QBPOSXMLMsgsRq></QBPOSXML>" : "</QBXMLMsgsRq></QBXML>";
		}

		public void SetDebugTrace(bool value)
		{
			debugTrace = value;
		}

		public void SetEnforceMaxLength(bool value)
		{
			enforceMaxLength = value;
		}

		public bool GetDebugTrace()
		{
			return debugTrace;
		}

		public bool GetEnforceMaxLength()
		{
			return enforceMaxLength;
		}

		/// <summary>
		/// The flag lives in the transport. Root names, headers, footers, status mapping and
		/// response checks all read it from there.
		/// </summary>
		public void SetPointOfSale(bool value)
		{
			transport.SetPointOfSale(value);
		}

		public bool IsPointOfSale()
		{
			return transport.IsPointOfSale();
		}

		public void T(string value)
		{
		}

		/// <summary>
		/// Reads the whole file into acceptedServerCert. Only an IOException is translated, into
		/// 181 with the certificate cleared. Other exceptions pass through.
		/// </summary>
		protected internal void LoadAcceptedServerCertFile(string fileName)
		{
			try
			{
				var file = new InputFile(fileName);
				acceptedServerCert = new byte[file.GetLength()];
				file.Read(acceptedServerCert, 0, acceptedServerCert.Length);
				file.Close();
			}
			catch (System.IO.IOException)
			{
				acceptedServerCert = null;
				throw new QbxmlException(181, "Could not open certificate file.");
			}
		}
		
		/// <summary>
		/// Splits the stored connection string into lowercase keys and raw values. Outside quotes,
		/// '=' ends a key. Inside quotes, '=' is kept as text. A value is captured only when its
		/// closing quote is reached. For example, name="a=b" user="x" gives the keys name and user
		/// with the values a=b and x. Two double quotes inside a value stand for one. Text between a closing quote and the next '=' becomes part of
		/// the next key and is then trimmed. Any imbalance between keys and values is reported as
		/// error 110.
		/// </summary>
		public void ParseConnectionString()
		{
			var keys = new StringList();
			var values = new StringList();

			try
			{
				// The scan works on UTF-8 bytes cast to char. Bytes of multibyte characters are
				// all 0x80 or above, so they never match '=' or '"'.
				var bytes = StringHelpers.ToUtf8Bytes(connectionString);

				var start = 0;
				var pos = 0;
				var inQuotes = false;

				while (pos < bytes.Length)
				{
					switch ((char)bytes[pos])
					{
						case '=':
							if (inQuotes)
								break;
							// The key is everything from the last start point up to '=', trimmed
							// and lowercased with the invariant culture.
							keys.Add(StringHelpers.ow(bytes, start, pos - start).Trim().ToLower(System.Globalization.CultureInfo.InvariantCulture));
							start = pos + 1;
							inQuotes = false;
							break;
						case '"':
							// Inside quotes, two quote bytes in a row are skipped together, so
							// they do not close the value. The pair is turned into one quote when
							// the value is captured.
							if (inQuotes && pos + 1 < bytes.Length && bytes[pos + 1] == '"')
							{
								pos++;
								break;
							}
							// An opening quote only moves start past itself. A closing quote
							// captures the text since then as a value.
							if (inQuotes)
								values.Add(StringHelpers.ow(bytes, start, pos - start).Replace("\"\"", "\""));
							start = pos + 1;
							inQuotes = !inQuotes;
							break;
						default:
							break;
					}

					pos++;
				}

				// Only quoted values are counted. For example, a=1 gives one key and no value, so
				// it fails here with 110.
				if (keys.Count() != values.Count())
				{
					throw new QbxmlException(110, "Invalid value for QBConnectionString.");
				}

				// A missing key gives "" through GetValue. Only the application name falls back to
				// a default text.
				applicationName = GetValue(keys, values, "applicationname");
				if (applicationName.Equals(""))
				{
					applicationName = "Unnamed Application";
				}

				applicationId = GetValue(keys, values, "applicationid");
				companyFile = GetValue(keys, values, "companyfile");

				connectorUrl = GetValue(keys, values, "url");
				remoteUser = GetValue(keys, values, "user");
				remotePassword = GetValue(keys, values, "password");

				// Missing or non-numeric numbers become 0 through GetIntValue, so timeout=abc sets
				// the timeout to 0 without an error.
				base.timeout = GetIntValue(keys, values, "timeout");
				delayAfterClose = GetIntValue(keys, values, "delayafterclose");
				useRds = CompareIgnoreCase(GetValue(keys, values, "userds"), "true") == 0;

				qboeSessionTicket = GetValue(keys, values, "qboesessionticket");
				qboeFinalSessionTicket = GetValue(keys, values, "qboefinalsessionticket");
				qboeConnectionTicket = GetValue(keys, values, "qboeconnectionticket");
				qboeLogin = GetValue(keys, values, "qboelogin");

				firewallHost = GetValue(keys, values, "firewallhost");
				firewallPassword = GetValue(keys, values, "firewallpassword");
				firewallPort = GetIntValue(keys, values, "firewallport");
				firewallType = GetIntValue(keys, values, "firewalltype");
				firewallUser = GetValue(keys, values, "firewalluser");

				proxyAuthorization = GetValue(keys, values, "proxyauthorization");
				proxyPassword = GetValue(keys, values, "proxypassword");
				proxyPort = GetIntValue(keys, values, "proxyport");
				proxySsl = GetIntValue(keys, values, "proxyssl");
				proxyServer = GetValue(keys, values, "proxyserver");
				proxyUser = GetValue(keys, values, "proxyuser");

				localHost = GetValue(keys, values, "localhost");
				localPort = GetIntValue(keys, values, "localport");

				var version = GetValue(keys, values, "qbxmlversion");
				// The mode is lowercased, so SingleUserMode matches. Text that matches no mode
				// leaves connectionMode as it was.
				var mode = GetValue(keys, values, "qbconnectionmode").ToLower(System.Globalization.CultureInfo.InvariantCulture);

				// An empty or missing version keeps the current qbxmlVersion.
				if (!(version.Equals("")))
				{
					SetQbxmlVersion(version);
				}
				if (mode.Equals("dontcare"))
				{
					SetConnectionMode(ModeDontCare);
				}
				else if (mode.Equals("singleusermode"))
				{
					SetConnectionMode(ModeSingleUser);
				}
				else if (mode.Equals("multiusermode"))
				{
					SetConnectionMode(ModeMultiUser);
				}

				// The local connection replaces the URL, user and password read above with values
				// from the registry hive that useHkcu selects. It then makes sure the connector
				// service is running.
				if (CompareIgnoreCase(GetValue(keys, values, "uselocalconnection"), "true") == 0)
				{
					remoteUser = "\\localuser\\";
					remotePassword = ReadLocalAuth(useHkcu);
					connectorUrl = (ReadSslEnabled(useHkcu) ? "https://localhost:" : "http://localhost:") + ReadPort(useHkcu);

					EnsureRemoteConnectorStarted(useHkcu);
					useLocalConnection = true;
				}
				else
				{
					useLocalConnection = false;
				}

				// The flag is set only after every field and the local connection setup succeed.
				// Any failure leaves it false, so the next access parses again.
				connectionStringParsed = true;
			}
			catch (Exception ex)
			{
				// A ComponentException, such as one from the registry or service steps, keeps its
				// own text. Any other failure resets six fields and reports 110, while other
				// fields keep whatever this parse had already assigned.
				if (ex is ComponentException)
				{
					throw (ComponentException)ex;
				}

				applicationName = "Unnamed Application";
				applicationId = "";
				companyFile = "";
				connectorUrl = "";
				delayAfterClose = 0;
				useRds = false;
				throw new QbxmlException(110, "Invalid value for QBConnectionString.");
			}
		}

		/// <summary>
		/// Keys are already lowercase, so name must be lowercase too. With duplicate keys, IndexOf
		/// finds the first one, so the first value wins.
		/// </summary>
		string GetValue(StringList keys, StringList values, string name)
		{
			int index = keys.IndexOf(name);

			if (index == -1)
				return "";
			else
				return values.Get(index);
		}

		/// <summary>
		/// Returns 0 for a missing, empty or non-numeric value and never throws.
		/// </summary>
		int GetIntValue(StringList keys, StringList values, string name)
		{
			try
			{
				String value = GetValue(keys, values, name);
				return value.Length == 0 ? 0 : int.Parse(value);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Every call does a full parse of the stored string. None of the fields are reset before
		/// the parse.
		/// </summary>
		public void RebuildFromConnectionString(bool Initialize)
		{
			ParseConnectionString();    //Rebuild from connection string.
		}

		void RemoveConnectionTicket()
		{
			RemoveConnectionStringValue("QBConnectionTicket");
		}
		
		/// <summary>
		/// Removes any earlier value, then appends a space and name="value". The parsed flag is
		/// cleared through RemoveConnectionStringValue.
		/// </summary>
		void SetConnectionStringValue(string name, string value)
		{
			RemoveConnectionStringValue(name);
			connectionString = connectionString + " " + name + "=\"" + value + "\"";
		}

		/// <summary>
		/// Matches the first case-sensitive occurrence of name anywhere in the string. It removes
		/// from that point through the closing quote that follows, and keeps the text before and
		/// after. On any exception the string is left as it was.
		/// </summary>
		void RemoveConnectionStringValue(string name)
		{
			connectionStringParsed = false;

			// The parsed flag was cleared above even when the name is not found, so the next
			// access parses again.
			var keyIndex = connectionString.IndexOf(name, StringComparison.Ordinal);
			
			if (keyIndex != -1)
			{
				try
				{
					// A single quote anywhere after the name is checked before a double quote.
					var singleQuote = connectionString.IndexOf("'", keyIndex, StringComparison.Ordinal);
					var doubleQuote = connectionString.IndexOf("\"", keyIndex, StringComparison.Ordinal);

					if (singleQuote != -1)
					{
						var closing = connectionString.IndexOf("'", singleQuote + 1, StringComparison.Ordinal);
						var result = StringHelpers.Slice(connectionString, 0, keyIndex);

						if (closing < connectionString.Length)
							result += StringHelpers.SliceFrom(connectionString, closing + 1);

						connectionString = result;
					}
					else if (doubleQuote != -1)
					{
						var closing = connectionString.IndexOf("\"", doubleQuote + 1, StringComparison.Ordinal);
						var result = StringHelpers.Slice(connectionString, 0, keyIndex);

						if (closing < connectionString.Length)
							result += StringHelpers.SliceFrom(connectionString, closing + 1);

						connectionString = result;
					}
				}
				catch (Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// Stores a new connection string after changing it to double quotes. Single-quoted values
		/// become double-quoted. A quote of the other kind inside a value is kept as a literal
		/// character; a double quote is doubled. A closing quote must be the last character or be
		/// followed by a space. For example, Url='a"b' becomes Url="a""b", which reads back as a"b.
		/// </summary>
		public void SetConnectionString(string value)
		{
			// Cleared first, so even a call that returns early makes the next access parse again.
			connectionStringParsed = false;

			if (!value.Equals(connectionString))
			{
				// A new value that differs from the current one may not contain the ticket name,
				// because the ticket can only be managed internally.
				if (value.IndexOf("QBConnectionTicket", StringComparison.Ordinal) != -1)
				{
					throw new QbxmlException(871, "You may not set QBConnectionTicket. This value is readonly.");
				}
				// When the current string holds a connection ticket, any different value closes
				// the connection instead, and the new value is not stored.
				if (connectionString.IndexOf("QBConnectionTicket", StringComparison.Ordinal) != -1)
				{
					CloseConnection();
					return;
				}
			}

			// The text "interrupt" is a command, not a connection string. It stops the transport's
			// current exchange, gets a new message set ID, and leaves the stored string as it was.
			if (value.Equals("interrupt"))
			{
				transport.Interrupt();
				RenewMessageSetId();
				return;
			}

			var builder = new TextBuffer();
			// 0 means outside quotes, 1 inside a single-quoted value, and 2 inside a double-quoted
			// value.
			var quoteState = 0;

			for (int index = 0; index < value.Length; index++)
			{
				switch (value[index])
				{
					case '\'':
						switch (quoteState)
						{
							case 0:
								builder.Append('\"');
								quoteState = 1;
								break;
							case 1:
								// A quote of the same kind closes the value only at the end or
								// before a space. For example, Url='a'b throws 110.
								if (index == value.Length - 1 || value[index + 1] == ' ')
								{
									builder.Append('\"');
									quoteState = 0;
								}
								else
								{
									throw new QbxmlException(110, "Invalid value for QBConnectionString (single quotes are not allowed inside single-quoted values - use double quotes instead).");
								}
								break;
							default:
								// Inside a double-quoted value a single quote is ordinary text and
								// is copied as it is.
								builder.Append(value[index]);
								break;
						}
						break;
					case '\"':
						switch (quoteState)
						{
							case 0:
								builder.Append('\"');
								quoteState = 2;
								break;
							case 2:
								if (index == value.Length - 1 || value[index + 1] == ' ')
								{
									builder.Append('\"');
									quoteState = 0;
								}
								else
								{
									throw new QbxmlException(110, "Invalid value for QBConnectionString (double quotes are not allowed inside double-quoted values - use single quotes instead).");
								}
								break;
							default:
								// Inside a single-quoted value a double quote is doubled.
								// ParseConnectionString then reads it back as one quote.
								builder.Append('\"');
								builder.Append('\"');
								break;
						}
						break;
					default:
						builder.Append(value[index]);
						break;
				}
			}

			connectionString = builder.GetText();
		}

		public string GetConnectionString()
		{
			return connectionString;
		}
		
		public string GetQbxmlVersion()
		{
			return qbxmlVersion;
		}

		public virtual void SetQbxmlVersion(string version)
		{
			// An operation whose version input is empty keeps the session's version (3.0 unless set).
			if (!TextHelper.IsEmpty(version))
				qbxmlVersion = version;
		}

		/// <summary>
		/// "" turns message set IDs off. Any other value is used as is until RenewMessageSetId
		/// replaces it after the next send.
		/// </summary>
		public void SetMessageSetId(string msgSetId)
		{
			messageSetId = msgSetId;
		}

		public string GetMessageSetId()
		{
			return messageSetId;
		}

		public int GetConnectionMode()
		{
			return connectionMode;
		}

		/// <summary>
		/// Config and SetSpecialField pass any integer through, with no range check.
		/// </summary>
		public void SetConnectionMode(int mode)
		{
			connectionMode = mode;
		}

		/// <summary>
		/// Gives the local date only, as a four-digit year, month and day joined by hyphens.
		/// </summary>
		private string GetClientDate()
		{
			try
			{
				var now = System.DateTime.Now;
				return now.ToString("yyyy-MM-dd");
			}
			catch (Exception)
			{
				throw new QbxmlException(999, "Unable to create date string.");
			}
		}

		/// <summary>
		/// Needs the final session ticket and the application ID, and throws 201 without either.
		/// Language and application version are fixed texts.
		/// </summary>
		string BuildSignonTicketRequest()
		{
			if (qboeFinalSessionTicket.Equals(""))
			{
				throw new QbxmlException(201, "You have not connected to QuickBooks Online.");
			}

			if (applicationId.Equals(""))
			{
				throw new QbxmlException(201, "Application ID not specified.");
			}

			var request = "";
			request += "<SignonMsgsRq><SignonTicketRq>";
			request += "<ClientDateTime>" + GetClientDate() + "</ClientDateTime>";
			request += "<SessionTicket>" + qboeFinalSessionTicket + "</SessionTicket>";
			request += "<Language>English</Language>";
			request += "<AppID>" + applicationId + "</AppID>";
			request += "<AppVer>1.0</AppVer>";
			request += "</SignonTicketRq></SignonMsgsRq>";

			return request;
		}

		/// <summary>
		/// Needs the application ID and the login. The connection ticket is sent even when it is
		/// empty.
		/// </summary>
		string BuildSignonDesktopRequest()
		{
			if (applicationId.Equals(""))
			{
				throw new QbxmlException(201, "Application ID not specified.");
			}

			if (qboeLogin.Equals(""))
			{
				throw new QbxmlException(201, "QBOE login not specified.");
			}
			var request = "";
			request += "<SignonMsgsRq><SignonDesktopRq>";
			request += "<ClientDateTime>" + GetClientDate() + "</ClientDateTime>";
			request += "<ApplicationLogin>" + qboeLogin + "</ApplicationLogin>";
			request += "<ConnectionTicket>" + qboeConnectionTicket + "</ConnectionTicket>";
			request += "<Language>English</Language>";
			request += "<AppID>" + applicationId + "</AppID>";
			request += "<AppVer>1.0</AppVer>";
			request += "</SignonDesktopRq></SignonMsgsRq>";

			return request;
		}

		/// <summary>
		/// Sends a request made of only the sign-on block, with no messages element. On success it
		/// stores the returned session ticket as the final ticket.
		/// </summary>
		void SignonDesktop()
		{
			// Cleared first, so a failed sign-on leaves no final ticket in the field.
			qboeFinalSessionTicket = "";
			var request = GetXmlHeader() + BuildSignonDesktopRequest() + "</" + this.GetXmlRootName() + ">";
			var response = SendRequest(request);

			ComponentException error = null;
			ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();

			try
			{
				parser.Reset();
				parser.SetBuildDom(true);

				parser.Parse(response);

				// null means success, or a status code listed as a warning that has already been
				// reported.
				error = GetStatusError(parser, 0, "/" + this.GetXmlRootName() + "/SignonMsgsRs/SignonDesktopRs");

				if (error == null)
				{
					parser.SelectPath("/" + this.GetXmlRootName() + "/SignonMsgsRs/SignonDesktopRs/SessionTicket");
					qboeFinalSessionTicket = parser.GetElementText();
					// Also written into the connection string, because SendToQuickBooks parses the
					// string before every send and would otherwise reset the field.
					SetConnectionStringValue("QBOEFinalSessionTicket", qboeFinalSessionTicket);
				}
			}
			catch (Exception)
			{
				throw new QbxmlException(901, "Internal error in XML Parser (ParseForReturnedObject)");
			}

			// Thrown outside the try block, so the specific status error is not replaced by the
			// generic 901.
			if (error != null)
			{
				throw error;
			}
		}

		/// <summary>
		/// Turns the preliminary session ticket into a final one with an HTTP GET. Each of the
		/// three required values throws 651 when it is empty.
		/// </summary>
		void ObtainFinalSessionTicket()
		{
			if (qboeSessionTicket.Equals(""))
			{
				throw new QbxmlException(651, "You do not have a preliminary QBOE session ticket.");
			}
			if (qboeConnectionTicket.Equals(""))
			{
				throw new QbxmlException(651, "You do not have a QBOE connection ticket.");
			}
			if (applicationId.Equals(""))
			{
				throw new QbxmlException(651, "You have not specified your ApplicationID.");
			}

			// The HTTP client gets an events object that ignores its notifications.
			var client = new HttpComponent(new IgnoredTransportEvents(), new object());

			var url = qboeLoginUrl;
			// The IDs and tickets are appended to the login URL as query parameters.
			url = url + "?serviceid=2004&appid=" + applicationId + "&conntkt=" + qboeConnectionTicket + "&sessiontkt=" + qboeSessionTicket;

			// An absolute login URL replaces the built URL entirely, query string included.
			if (!(qboeAbsoluteLoginUrl.Equals("")))
			{
				url = qboeAbsoluteLoginUrl;
			}

			client.SetStartByte(0);
			client.Get(url);

			var bytes = client.GetResponseBody();
			var reply = StringHelpers.FromUtf8Bytes(bytes);

			// The reply must be a three-character status followed by at least one ticket
			// character. For example, "000abc" gives the ticket "abc", and "000" alone is
			// rejected.
			if (reply.Length < 4)
			{
				throw new QbxmlException(651, "Unable to connect to QuickBooks Online. (Could not obtain final session ticket.)");
			}

			var status = reply.Substring(0, 3);
			if (!(status.Equals("000")))
			{
				throw new QbxmlException(651, "Unable to connect to QuickBooks Online. (Could not obtain final session ticket.)");
			}

			// Stored in the connection string for the same reason as in SignonDesktop: the parse
			// before each send would otherwise lose it.
			qboeFinalSessionTicket = StringHelpers.SliceFrom(reply, 3);
			SetConnectionStringValue("QBOEFinalSessionTicket", qboeFinalSessionTicket);
		}

		/// <summary>
		/// Reloads the accepted server certificate after any store setting changes. If loading
		/// fails with a ComponentException error, the earlier certificate is kept.
		/// </summary>
		void LoadServerCertFromStore()
		{
			try
			{
				StoreCertificate store = new StoreCertificate(certStoreType, certStore, certStorePassword, certSubject);
				acceptedServerCert = store.GetEncoded();
			}
			catch (ComponentException)
			{

			}
		}
		
		/// <summary>
		/// Compares the decimal text of code with each listed entry. For example, with "520,530",
		/// 530 is a warning and 500 is not.
		/// </summary>
		public bool IsWarningCode(int code)
		{
			if (warningCodes.Equals("*"))
			{
				return true;
			}
			else
			{
				// The list is split on commas before the comparison.
				var codes = StringHelpers.Split(warningCodes, ",", true);

				for (int index = 0; index < codes.Length; index++)
				{
					if (codes[index].Equals(code + ""))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Reads the status of the element at path. MapStatusCode turns the code into an error,
		/// where code 0 means none. A code listed in warningCodes is reported as a warning instead
		/// of returned. Any exception becomes 901.
		/// </summary>
		protected internal QbxmlException GetStatusError(ExpandedXmlStreamParser parser, int requestType, string path)
		{
			int code;

			try
			{
				parser.SelectPath(path);

				// The code and message are taken by attribute position, the first and second
				// attributes, not by name.
				code = int.Parse(parser.GetAttributeValue(0));
				
				var error = MapStatusCode(code, "QuickBooks Online login failed: " + ExpandedXmlStreamParser.Decode(parser.GetAttributeValue(1)), requestType);

				if (error.GetCode() == 0)
				{
					return null;
				}
				else if (this.IsWarningCode(code))
				{
					// The warning check uses the raw status code, but the warning is reported with
					// the mapped driver code.
					ReportWarning(error.GetCode(), error.GetErrorMessage());
					return null;
				}

				return error;
			}
			catch (Exception)
			{
				throw new QbxmlException(901, "Internal error in XML Parser (ParseForReturnedObject)");
			}
		}

		/// <summary>
		/// For example, with ID "5-7-1" offline the tag is QBXMLMsgsRq newMessageSetID = "5-7-1"
		/// onError="stopOnError". Online, or with an empty ID, the attribute is left out.
		/// </summary>
		string BuildMsgsRqOpenTag()
		{
			var onError = stopOnError ? "stopOnError" : "continueOnError";

			string tag;

			// IsOnline can parse the connection string here if it has not been parsed yet.
			if (messageSetId.Equals("") || IsOnline())
			{
				tag = "<" + this.GetXmlRootName() + "MsgsRq onError=\"" + onError + "\">";
			}
			else
			{
				tag = "<" + this.GetXmlRootName() + "MsgsRq newMessageSetID = \"" + messageSetId + "\" onError=\"" + onError + "\">";
			}

			return tag;
		}

		/// <summary>
		/// Only a nonempty ID is replaced, which keeps the "off" state. GetRequestHeader relies on
		/// this with its "*" value.
		/// </summary>
		protected internal void RenewMessageSetId()
		{
			if (!(messageSetId.Equals("")))
			{
				messageSetId = GenNewMsgSetID();
			}
		}

		/// <summary>
		/// Builds the ID from this object's hash code, the current ticks modulo 100000000, and the
		/// shared counter.
		/// </summary>
		private string GenNewMsgSetID()
		{
			// The counter runs from 1 to 9999. At 9999 it is reset to 0 and then incremented, so
			// the next ID ends in 1.
			if (messageSetCounter > 9998)
			{
				messageSetCounter = 0;
			}

			return GetHashCode() + "-" + (DateTime.Now.Ticks % 100000000L) + "-" + (++messageSetCounter);
		}

		/// <summary>
		/// Maps a status code to a driver error, where code 0 means no error. For point of sale,
		/// every nonzero code becomes 660. For the desktop, 2020 and codes of 1000 or more are
		/// mapped through QbxmlException. 520 is only a warning. 530 is a warning only when online with the
		/// ignore flag set, otherwise it is 211. Other codes of 500 or more are unrecognized
		/// warnings, and codes below 500 are success.
		/// </summary>
		protected internal QbxmlException MapStatusCode(int code, string message, int requestType)
		{
			int mapped;

			// For point of sale, only code 0 is success. The point-of-sale branch does no warning
			// handling.
			if (IsPointOfSale())
			{
				if (code != 0)
				{
					return new QbxmlException(660, message);
				}
			}
			else
			{
				// Checked before the general 1000-or-more rule, so 2020 gets its own explanation
				// text.
				if (code == 2020)
				{
					mapped = QbxmlException.MapQuickBooksCode(code);
					return new QbxmlException(mapped, "Session authentication required for this connection: you must specify QBOESessionTicket before connecting.");
				}

				if (code >= 1000)
				{
					mapped = QbxmlException.MapQuickBooksCode(code);
					return new QbxmlException(mapped, message);
				}

				switch (code)
				{
					case 500:
						return new QbxmlException(702, message);
					case 510:
						return new QbxmlException(510, message);
					// This warning is reported here. The code-0 result then makes GetStatusError
					// return null, so it is not reported again.
					case 520:
						ReportWarning(520, message);
						break;
					case 530:
						if (IsOnline() && ignoreQboeWarnings)
						{
							ReportWarning(530, message);
						}
						else
						{
							return new QbxmlException(211, message);
						}
						break;
					default:
						if (code >= 500)
						{
							return new QbxmlException(999, "Unrecognized QuickBooks warning: " + code + ": " + message);
						}
						break;
				}
			}

			// A code of 0 on the returned exception means success. Callers test GetCode and do not
			// throw it.
			return new QbxmlException(0);
		}

		/// <summary>
		/// Turns native request processor codes into driver error codes. An empty message lets QbxmlException
		/// supply its default text for that code.
		/// </summary>
		QbxmlException MapConnectionError(int code, string response)
		{
			int errorCode = 0;
			string message = "";

			// The explicit cases are checked before the range test in the default branch, so only
			// codes with no case fall through to the generic 699.
			switch (code)
			{
				case 12345:
					errorCode = 880;
					message = "Communication was manually interrupted.";
					break;
				case -2147220480:
					errorCode = 901;
					message = "XML Generation Error. The request that was issued could not be understood by the Quickbooks request processor. Please check the QBXML Version to make sure your request is supported.";
					break;
				case -2147220479:
					errorCode = 601;
					break;
				case -2147220477:
					errorCode = 602;
					break;
				case -2147220476:
					errorCode = 603;
					break;
				case -2147220475:
					errorCode = 604;
					message = "The software to support QuickBooks interaction has not been installed on your system.";
					break;
				case -2147220474:
					errorCode = 605;
					message = "Company file does not exist, or is of an incorrect version.";
					break;
				case -2147220473:
					errorCode = 604;
					message = "The installation of QuickBooks is incomplete.";
					break;
				case -2147220472:
					errorCode = 606;
					break;
				case -2147220471:
					errorCode = 605;
					message = "The version of QuickBooks currently running cannot work with the specified file.";
					break;
				case -2147220470:
					errorCode = 602;
					message = "There is a different file open.";
					break;
				case -2147220464:
					errorCode = 607;
					break;
				case -2147220460:
					errorCode = 608;
					break;
				case -2147220459:
					errorCode = 609;
					break;
				case -2147220458:
					errorCode = 610;
					message = "If QuickBooks is not running, a file must be specified.";
					break;
				case -2147220457:
					errorCode = 610;
					message = "If no file is open in QuickBooks, a file must be specified.";
					break;
				case -2147220456:
					errorCode = 611;
					message = "This application has not accessed this QuickBooks company data file before. The QuickBooks administrator must grant permission to access this file for the first time.";
					break;
				case -2147220455:
					errorCode = 611;
					message = "The application's certificate is invalid.";
					break;
				case -2147220454:
					errorCode = 611;
					message = "Access denied. This application does not have permission to access this QuickBooks company data file. The QuickBooks administrator may grant permission through the Integrated Application preferences.";
					break;
				case -2147220451:
					errorCode = 611;
					message = "Automatic login access denied. If automatic login is required, the QuickBooks administrator may grant permission through the Integrated Application preferences.";
					break;
				case -2147220450:
					errorCode = 611;
					message = "The application's certificate is expired. If you want to allow automatic access, log on to QuickBooks, try again, and click \"Allow Always\" when you are notified that the certificate has expired.";
					break;
				case -2147220445:
					errorCode = 751;
					message = "This instance of QuickBooks does not support the requested QBXMLVersion. Please ensure that the QBXMLVersion property is set for the correct version of Quickbooks.";
					break;
				case -2147220449:
					errorCode = 603;
					message = "QuickBooks Basic does not support integrated applications.";
					break;
				case -2147220448:
					errorCode = 611;
					message = "Access denied by the user.";
					break;
				case -2147220446:
					errorCode = 612;
					message = "QuickBooks cannot be accessed at this time. Another application is interacting with QuickBooks and both cannot run simultaneously.";
					break;
				case -2147220452:
					errorCode = 820;
					message = "A QuickBooks internal error has occurred. (Suggested workaround: Try setting DelayAfterClose in QBConnectionString.)";
					break;
				case -2147220468:
					errorCode = 821;
					message = "An attempt was made to use a session that was not properly initiated.";
					break;
				case -2147220467:
					errorCode = 822;
					message = "An attempt was made to use a connection that is invalid or was previously closed.";
					break;
				case -2147220465:
					errorCode = 821;
					message = "An attempt was made to use a connection that was not properly initiated.";
					break;
				case -2147220466:
					errorCode = 823;
					message = "Not enough memory.";
					break;
				case -2147220453:
					errorCode = 824;
					message = "Unable to lock the necessary information to allow this application access to the company file. Try again later.";
					break;
				case -2147220442:
					errorCode = 699;
					message = "Scripts are not allowed to call QBXMLRP.";
					break;
				case -2147220441:
					errorCode = 699;
					message = "Unregistered QuickBooks.";
					break;
				case -2147220440:
					errorCode = 699;
					message = "The current request processor does not support the request.";
					break;
				case -2147220439:
					errorCode = 699;
					message = "The current messageset is not supported.";
					break;
				case -2147220438:
					errorCode = 699;
					message = "Remote access is not allowed.";
					break;
				case -2147220437:
					errorCode = 699;
					message = "Unsupported interface.";
					break;
				case -2147220436:
					errorCode = 699;
					message = "Certificate has been revoked.";
					break;
				case -2147220478:
					errorCode = 699;
					message = "Unexpected error. Check the qbsdklog.txt file for possible, additional information.";
					break;
				case -2147220469:
					errorCode = 699;
					message = "Could not get the name of the current QuickBooks company data file. ";
					break;
				case -2147220463:
					errorCode = 699;
					message = "Before calling the BeginSession method, you must call the EndSession method to terminate the current session.";
					break;
				case -2147220462:
					errorCode = 699;
					message = "You cannot make multiple successive calls to the OpenConnection method. Call CloseConnection before calling OpenConnection again. ";
					break;
				case -2147220461:
					errorCode = 699;
					message = "QuickBooks does not support the rollbackOnError value of the onError attribute. ";
					break;
				case -2147220444:
					errorCode = 699;
					message = "QuickBooks did not finish its initialization. Please try again later. ";
					break;
				case -2147220443:
					errorCode = 699;
					message = "Invalid parameter.";
					break;
				case -2147220447:
					errorCode = -2147220447;
					message = "The response from the Quickbooks request processor was not a valid QBXML response. Please check the qbsdklog.txt file on your machine for more details concerning this error.";
					break;

				default:
					// A code inside this range that has no case of its own gets 699 with the code
					// in the text.
					if (code >= -2147220480 && code <= -2147220443)
					{
						errorCode = 699;
						message = "The connection to QuickBooks failed, due to an error of type " + code + ".";
					}
					else if (code == -2)
					{
						errorCode = 850;
						message = "A required update to QuickBooks must be installed. Please download and run the latest QuickBooks update from Intuit, and try again.";
					}
					else if (code == -1)
					{
						errorCode = 699;
						message = "The connection to QuickBooks failed for an unknown reason.";
					}
					else if (code == -4)
					{
						errorCode = 881;
						message = "HTTP protocol error. 517 Server Error.";
					}
					else if (code == -3)
					{
						errorCode = 851;
						message = "The Remote Connector was unable to communicate with QuickBooks on the remote machine. Please ensure that QuickBooks 2002 Pro or higher is installed on the remote machine, with all available updates.";
					}
					else
					{
						errorCode = 851;
						message = "Unable to find the QuickBooks Request Processor on your system. Please make sure your application is running a 32-bit process and that QuickBooks 2002 Pro or higher is installed on your system, or use the Remote Connector.";
					}
					
					// Only default-branch messages get the hex code and the transport's last error
					// text added.
					message += " (Error: " + StringHelpers.ToHexCode(code);
					if (transport.lastErrorText.Length > 0)
						message += " - " + transport.lastErrorText;
					message += ").";
					break;
			}

			// An empty message uses the single-argument constructor, so QbxmlException supplies
			// the text.
			if (message.Equals(""))
				return new QbxmlException(errorCode);
			else
				return new QbxmlException(errorCode, message);
		}

		/// <summary>
		/// Names are checked in order. Reads return the value, and most writes fall through to the
		/// final empty string. Names not handled here go to the base class.
		/// </summary>
		protected internal override string Config(ConfigLine property)
		{
			// Both names set the same flag. MapStatusCode uses it to decide whether code 530
			// online is a warning.
			if (property.IsNamed("IgnoreQBOEWarnings") || property.IsNamed("QBOEIgnoreUnsupportedFields"))
			{
				if (!property.IsRead())
				{
					ignoreQboeWarnings = property.GetBool();
				}
				else
				{
					return "" + ignoreQboeWarnings;
				}
			}
			else if (property.IsNamed("sslacceptservercert"))
			{
				if (!property.IsRead())
				{
					// The text value is stored as its UTF-8 bytes and returned the same way on
					// read.
					acceptedServerCert = StringHelpers.ToUtf8Bytes(property.C());
				}
				else
				{
					return StringHelpers.FromUtf8Bytes(acceptedServerCert);
				}
			}
			else if (property.IsNamed("QBOpenCompanyFile"))
			{
				// Asks the running application on every access. Writes are handled the same way as
				// reads, and errors give an empty string.
				return GetOpenCompanyFile();
			}
			else if (property.IsNamed("sslacceptservercertfile"))
			{
				if (!property.IsRead())
				{
					LoadAcceptedServerCertFile(property.C());
				}
				else
				{
					// The file name itself is not kept, so reading this setting always gives "".
					return "";
				}
			}
			else if (property.IsNamed("SSLAcceptServerCertStoreType"))
			{
				// Each of the four store settings reloads the certificate at once. When they are
				// set one by one, the early loads can fail and keep the old certificate, and the
				// last setting loads with the full set.
				if (property.IsRead())
				{
					return "" + certStoreType;
				}
				certStoreType = property.GetInt();
				LoadServerCertFromStore();

				return "";
			}
			else if (property.IsNamed("SSLAcceptServerCertStore"))
			{
				if (property.IsRead())
				{
					return certStore;
				}
				certStore = property.GetValue();
				LoadServerCertFromStore();

				return "";
			}
			else if (property.IsNamed("SSLAcceptServerCertStorePassword"))
			{
				if (property.IsRead())
				{
					return certStorePassword;
				}
				certStorePassword = property.GetValue();
				LoadServerCertFromStore();

				return "";
			}
			else if (property.IsNamed("SSLAcceptServerCertSubject"))
			{
				if (property.IsRead())
				{
					return certSubject;
				}
				certSubject = property.GetValue();
				LoadServerCertFromStore();

				return "";
			}
			else if (property.IsNamed("DebugTrace"))
			{
				if (!property.IsRead())
				{
					SetDebugTrace(property.GetBool());
				}
				else
				{
					return (GetDebugTrace() ? "True" : "False");
				}
			}
			else if (property.IsNamed("EnforceMaxLength"))
			{
				if (!property.IsRead())
				{
					SetEnforceMaxLength(property.GetBool());
				}
				else
				{
					return (GetEnforceMaxLength() ? "True" : "False");
				}
			}
			else if (property.IsNamed("qboeposturl"))
			{
				if (!property.IsRead())
				{
					qboePostUrl = property.GetValue();
				}
				else
				{
					return qboePostUrl;
				}
			}
			else if (property.IsNamed("qboeloginurl"))
			{
				if (!property.IsRead())
				{
					qboeLoginUrl = property.GetValue();
				}
				else
				{
					return qboeLoginUrl;
				}
			}
			else if (property.IsNamed("qboeabsoluteloginurl"))
			{
				if (!property.IsRead())
				{
					qboeAbsoluteLoginUrl = property.GetValue();
				}
				else
				{
					return qboeAbsoluteLoginUrl;
				}
			}
			else if (property.IsNamed("qbconnectionmode"))
			{
				if (!property.IsRead())
				{
					SetConnectionMode(property.GetInt());
				}
				else
				{
					return "" + GetConnectionMode();
				}
			}
			else if (property.IsNamed("UseNewRateUpdatePriority"))
			{
				if (!property.IsRead())
				{
					useNewRateUpdatePriority = property.GetBool();
				}
				else
				{
					return useNewRateUpdatePriority ? "True" : "False";
				}
			}
			else if (property.IsNamed("GetHighestVersion"))
			{
				// Gives the last line of the trimmed version list. For example, "1.0\n2.0\n13.0"
				// gives "13.0".
				var versions = GetSupportedVersions();
				versions = versions.Trim();
				var lastLine = versions.LastIndexOf("\n", StringComparison.Ordinal);
				return StringHelpers.SliceFrom(versions, lastLine + 1);
			}
			else if (property.IsNamed("GetRequestProcessorDLLVersion"))
			{
				return GetRequestProcessorVersion();
			}
			else if (property.IsNamed("GetSupportedVersions"))
			{
				return GetSupportedVersions();
			}
			else if (property.IsNamed("AuthFlags"))
			{
				if (property.IsRead())
				{
					return "" + transport.GetAuthFlags();
				}
				transport.SetAuthFlags(property.GetInt());
				return "";
			}
			else if (property.IsNamed("IsReadOnly"))
			{
				if (property.IsRead())
				{
					return transport.GetReadOnly() ? "True" : "False";
				}
				transport.SetReadOnly(property.GetBool());
				return "";
			}
			else if (property.IsNamed("UnattendedModePref"))
			{
				if (property.IsRead())
				{
					return transport.GetUnattendedModePref();
				}
				transport.SetUnattendedModePref(property.GetValue());
				return "";
			}
			else if (property.IsNamed("PersonalDataPref"))
			{
				if (property.IsRead())
				{
					return transport.GetPersonalDataPref();
				}
				transport.SetPersonalDataPref(property.GetValue());
				return "";
			}
			else if (property.IsNamed("StopOnError"))
			{
				if (property.IsRead())
				{
					return stopOnError ? "True" : "False";
				}
				stopOnError = property.GetBool();
				return "";
			}
			else if (property.IsNamed("RecordToFile"))
			{
				if (property.IsRead())
				{
					return transport.GetRecordToFile();
				}
				// Like the other write branches below, this falls through to the final empty
				// string.
				transport.SetRecordToFile(property.GetValue());
			}
			else if (property.IsNamed("QBOEFinalSessionTicket"))
			{
				if (property.IsRead())
				{
					return qboeFinalSessionTicket;
				}
				qboeFinalSessionTicket = property.GetValue();
				// Also written into the connection string so the parse before each send keeps it.
				// Setting it makes IsOnline true.
				SetConnectionStringValue("QBOEFinalSessionTicket", qboeFinalSessionTicket);
			}
			else if (property.IsNamed("QBPOS"))
			{
				if (property.IsRead())
				{
					return "" + IsPointOfSale();
				}
				SetPointOfSale(property.GetBool());
			}
			else if (property.IsNamed("QBPOSVersion"))
			{
				if (property.IsRead())
				{
					var version = transport.GetPosVersion();
					if (version == null)
						return "";
					return version;
				}
				transport.SetPosVersion(property.GetValue());
			}
			else if (property.IsNamed("QBPOSPractice"))
			{
				if (property.IsRead())
				{
					return "" + transport.GetPosPractice();
				}
				transport.SetPosPractice(property.GetBool());
			}
			else if (property.IsNamed("DelayAfterOpen"))
			{
				if (property.IsRead())
				{
					return "" + transport.GetDelayAfterOpen();
				}
				transport.SetDelayAfterOpen(property.GetInt());
			}
			else if (property.IsNamed("AllowForceClose"))
			{
				if (property.IsRead())
				{
					return "" + transport.GetAllowForceClose();
				}
				transport.SetAllowForceClose(property.GetBool());
			}
			else if (property.IsNamed("UserAgent"))
			{
				if (property.IsRead())
				{
					return transport.GetUserAgent();
				}
				transport.SetUserAgent(property.GetValue());
			}
			else if (property.IsNamed("UseHKCU"))
			{
				if (property.IsRead())
				{
					return useHkcu ? "True" : "False";
				}
				else
				{
					useHkcu = property.GetBool();
				}
			}
			else if (property.IsNamed("WarningCodes"))
			{
				if (property.IsRead())
				{
					return warningCodes;
				}
				// Stored as given. IsWarningCode reads it as "*" or a comma list.
				warningCodes = property.GetValue();
			}
			else
			{
				return base.Config(property);
			}

			return "";
		}

		/// <summary>
		/// Names are matched without regard to case. qbconnectionmode can be set here but cannot be
		/// read through GetSpecialField, and any other name throws 401.
		/// </summary>
		public virtual void SetSpecialField(string name, string value)
		{
			if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qboeposturl"))
			{
				qboePostUrl = value;
			}
			else if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qboeloginurl"))
			{
				qboeLoginUrl = value;
			}
			else if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qboeabsoluteloginurl"))
			{
				qboeAbsoluteLoginUrl = value;
			}
			else if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qbconnectionmode"))
			{
				SetConnectionMode(StringHelpers.ParseInt(value));
			}
			else
			{
				throw new QbxmlException(401, name + " may not be accessed by SetSpecialField");
			}
		}

		/// <summary>
		/// Only the three URL fields can be read here. Any other name, including qbconnectionmode,
		/// throws 401.
		/// </summary>
		public virtual string GetSpecialField(string name)
		{
			if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qboeposturl"))
			{
				return qboePostUrl;
			}
			else if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qboeloginurl"))
			{
				return qboeLoginUrl;
			}
			else if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("qboeabsoluteloginurl"))
			{
				return qboeAbsoluteLoginUrl;
			}
			else
			{
				throw new QbxmlException(401, name + " may not be accessed by GetSpecialField");
			}
		}

		/// <summary>
		/// Sends request type 1 with a placeholder body. A ComponentException becomes an empty
		/// name, and Config and Lb both use this.
		/// </summary>
		public string GetOpenCompanyFile()
		{
			string companyFileName = "";

			try
			{
				companyFileName = SendToQuickBooks("x", 1);
			}
			catch (ComponentException)
			{
				companyFileName = "";
			}

			return companyFileName;
		}

		public string GetCompanyFile()
		{
			return companyFile;
		}

		/// <summary>
		/// Returns 0 when the open company file matches companyFile and 1 otherwise. The comparison
		/// is exact and case-sensitive, after forward slashes on both sides are turned into
		/// backslashes.
		/// </summary>
		public int Lb()
		{
			if (!connectionStringParsed)
			{
				RebuildFromConnectionString(false);
			}

			var openFile = GetOpenCompanyFile();
			// For example, "C:/data/a" and "C:\data\a" compare equal after this step.
			var requestedFile = companyFile.Replace('/', '\\');
			openFile = openFile.Replace('/', '\\');

			if (!(openFile.Equals(requestedFile)))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Both queries go through SendToQuickBooks with their own request types, so they follow
		/// the busy rule and the parse before each send.
		/// </summary>
		internal string GetRequestProcessorVersion()
		{
			var version = SendToQuickBooks("GET DLL VERSION", 103);
			return version;
		}
		
		internal string GetSupportedVersions()
		{
			var versions = SendToQuickBooks("GET QBXML VERSION LIST", 104).Trim();
			return versions;
		}

		/// <summary>
		/// Renews the message set ID only after a send that succeeded. A thrown error leaves the
		/// old ID for a retry.
		/// </summary>
		protected internal string SendRequest(string request)
		{
			string response = SendToQuickBooks(request, 0);
			RenewMessageSetId();
			return response;
		}
		
		/// <summary>
		/// Only a response that starts with "Error:" is checked. The code is read from the eighth
		/// character on, so position six is taken as a separator. For example, "Error: -1" becomes
		/// MapConnectionError(-1).
		/// </summary>
		void CheckQbxmlResponse(string response, int requestType)
		{
			if (response == null)
				return;
			if (response.Equals(""))
				return;
			if (response.Length < 6)
				return;

			/* Only check responses for confirmed errors. */
			var prefix = StringHelpers.Slice(response, 0, 6);
			// Normal responses, and responses shorter than six characters, pass through unchanged.
			if (prefix.Equals("Error:"))
			{
				int code;
				try
				{
					// Text that is not a number after the prefix becomes 777, not a mapped
					// connection error.
					code = int.Parse(StringHelpers.SliceFrom(response, 7));
				}
				catch (Exception)
				{
					throw new QbxmlException(777, "parsing error");
				}
				throw MapConnectionError(code, response);
			}
		}
		
		/// <summary>
		/// Point-of-sale errors keep their own code, except -4. The text after the first space
		/// following the code becomes the message.
		/// </summary>
		void CheckQbposResponse(string response, int requestType)
		{
			if (response == null)
				return;
			if (response.Equals(""))
				return;
			if (response.Length < 6)
				return;

			var prefix = StringHelpers.Slice(response, 0, 6);

			if (prefix.Equals("Error:"))
			{
				var message = "";
				int code;

				try
				{
					// For example, "Error: 5 Not found" gives code 5 and message "Not found". With
					// no space, the message becomes "Unknown error."
					var space = response.IndexOf(" ", 7, StringComparison.Ordinal);

					if (space == -1)
					{
						code = int.Parse(StringHelpers.SliceFrom(response, 7));
						message = "Unknown error.";
					}
					else
					{
						code = int.Parse(StringHelpers.Slice(response, 7, space));
						message = StringHelpers.SliceFrom(response, space + 1);
					}

					// code is set to 660 before the message is built, so the message shows 660
					// followed by the transport's last error text.
					if (code == -4)
					{
						code = 660;
						message = "QBPOS Error: " + code + " (" + transport.lastErrorText + ").";
					}
				}
				catch (Exception)
				{
					throw new QbxmlException(777, "parsing error");
				}
				throw new QbxmlException(code, message);
			}
		}

		/// <summary>
		/// Offline, this sends an open request through the chosen transport. Online, it gets a
		/// final ticket: by desktop sign-on when there is no preliminary session ticket, or else by
		/// the HTTP exchange.
		/// </summary>
		public void OpenConnection()
		{
			if (!IsOnline())
			{
				SendToQuickBooks(".", 101);
			}
			else
			{
				if (qboeSessionTicket.Equals(""))
				{
					SignonDesktop();
				}
				else
				{
					ObtainFinalSessionTicket();
				}

				// Online versions without a CA, UK or OZ marker are raised to at least 3.0.
				if (GetQbxmlVersion().IndexOf("CA", StringComparison.Ordinal) == -1)
				{
					if (GetQbxmlVersion().IndexOf("UK", StringComparison.Ordinal) == -1)
					{
						if (GetQbxmlVersion().IndexOf("OZ", StringComparison.Ordinal) == -1)
						{
							if (!IsVersionAtLeast("3.0"))
							{
								SetQbxmlVersion("3.0");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing online. Offline, it sends the close request type.
		/// </summary>
		public void CloseConnection()
		{
			if (IsOnline())
			{
				return;
			}

			SendToQuickBooks(".", 102);

			// Only a local request processor connection, one with no connector URL, has its
			// connection ticket removed from the string.
			if (connectorUrl.Equals(""))
			{
				RemoveConnectionTicket();
			}
		}

		/// <summary>
		/// Runs one exchange with the transport that the parsed settings choose, then checks the
		/// response for an error prefix in point-of-sale or QBXML form. The busy flag is always
		/// cleared in finally, even when the parse or the transport throws.
		/// </summary>
		protected internal string SendToQuickBooks(string request, int requestType)
		{
			// The busy flag guards against overlapping or re-entrant calls, not against concurrent
			// threads.
			if (busy)
			{
				throw new QbxmlException(732, "Busy interacting with QuickBooks.");
			}
			
			var response = "";

			try
			{
				busy = true;
				// The connection string is parsed again on every request, so edits made through SetConnectionString
				// or SetConnectionStringValue take effect on the next call. A parse error throws
				// here, before any transport is used.
				RebuildFromConnectionString(false);

				// Online requests go to qboePostUrl. The request processor and the connector are
				// used only offline.
				if (IsOnline())
				{
					response = transport.SendOnline(request, qboePostUrl);
				}
				else
				{
					// An empty connector URL selects the local request processor. Any URL,
					// including the localhost one built for uselocalconnection, selects the
					// connector with its credentials and certificate.
					if (connectorUrl.Equals(""))
					{
						response = transport.SendToRequestProcessor(request, requestType, applicationId, applicationName, companyFile, connectionMode, useRds, delayAfterClose, qbxmlVersion);
					}
					else
					{
						response = transport.SendToRemoteConnector(request, requestType, connectorUrl, remoteUser, remotePassword, base.timeout, applicationId, applicationName, companyFile, connectionMode, delayAfterClose, qbxmlVersion, acceptedServerCert, useLocalConnection);
					}
				}

				// Error responses make these checks throw, so the caller gets only responses
				// without an error prefix.
				if (IsPointOfSale())
				{
					CheckQbposResponse(response, requestType);
				}
				else
				{
					CheckQbxmlResponse(response, requestType);
				}
			}
			finally
			{
				busy = false;
			}

			return response;
		}
		
		/// <summary>
		/// Static, so every session shares one counter. This keeps the trailing numbers of IDs
		/// apart across sessions.
		/// </summary>
		protected internal static int messageSetCounter = 0;
	}
}
