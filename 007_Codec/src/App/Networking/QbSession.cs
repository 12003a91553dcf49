/*
 * Manages one session with an XML request processor. It parses a quoted key=value connection
 * string into settings, builds the QBXML or QBPOSXML envelope around caller messages, and sends
 * each request through SessionEngine to a local desktop processor, a remote Url, or an online
 * gateway. ExecuteRequest is the single path for every request: it reparses the connection string,
 * picks the route from the ticket and Url settings, and turns "Error:" replies into QbException
 * values. In online mode, VerifyConnection must obtain a final session ticket before
 * BuildRequestMessage can add a sign-on block. For local connections, port, auth and SSL settings
 * come from the SOFTWARE\RemoteConnector registry key, and the service it names is started.
 * Status, warnings and data go out through the optional Listener.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace App.Networking
{
	internal class QbSession : ExpectSession
	{
		#region Fields
		/// <summary>
		/// Optional receiver of warnings, errors, status and data callbacks; every Raise method and
		/// FireError does nothing while this is null.
		/// </summary>
		public QbEventSink Listener;
		/// <summary>
		/// Version string used to choose the XML prolog. It may carry a two-letter regional prefix
		/// (CA, OZ, AU, UK), which the comparison methods strip before parsing major.minor.
		/// </summary>
		public string Version;
		/// <summary>
		/// Chooses onError="stopOnError" or "continueOnError" in the opening Msgs element built by
		/// GetRequestWrapOpen.
		/// </summary>
		protected internal bool StopOnError;
		public bool UseNewRateUpdatePriority;
		private string applicationName;
		/// <summary>
		/// Identifier placed in the newMessageSetID attribute. An empty value turns the attribute
		/// off, and RenewMessageSetId leaves an empty value empty.
		/// </summary>
		protected string MessageSetId;
		protected bool UserDsMode;
		public string Url;
		/// <summary>
		/// Set only when ParseConnectionString finishes without error; any edit of ConnectionString
		/// clears it, so the next access reparses.
		/// </summary>
		private bool connectionStringParsed;
		internal int DelayAfterClose;
		/// <summary>
		/// Carries out the transport. It also holds the POS-mode flag that GetConfigString reads,
		/// so it must exist before any envelope is built.
		/// </summary>
		public SessionEngine Engine;
		/// <summary>
		/// Server certificate bytes handed to Engine.Send for remote Url connections. They are set
		/// from a raw config value, a file, or a certificate store lookup.
		/// </summary>
		protected internal byte[] CertificateBytes;
		protected internal int SslStoreType;
		protected internal string SslStore;
		protected internal string SslStorePassword;
		protected internal string SslSubject;
		protected internal string PostUrl;
		protected internal string LoginUrl;
		protected internal string AbsoluteLoginUrl;
		/// <summary>
		/// Preliminary and final online tickets. A non-empty PreliminarySessionTicket,
		/// connectionTicket or FinalSessionTicket switches GetRecordToFile, and with it every
		/// request, to the online route.
		/// </summary>
		protected internal string PreliminarySessionTicket;
		protected internal string FinalSessionTicket;
		private string qboeLogin;
		private string connectionTicket;
		/// <summary>
		/// Comma-separated status codes, or "*" for all, that ParseReturnedObject reports as
		/// warnings instead of returning as errors.
		/// </summary>
		private string warningCodes;
		protected internal bool IgnoreQboeWarnings;
		public string FirewallHost;
		public string FirewallPassword;
		public int FirewallPort;
		public int FirewallType;
		public string FirewallUser;
		public string ProxyAuthorization;
		public string ProxyPassword;
		public int ProxyPort;
		public int ProxySsl;
		public string ProxyServer;
		public string ProxyUser;
		public string LocalHost;
		public int LocalPort;
		/// <summary>
		/// Per-session connection settings: Busy guard, application id, company file, credentials,
		/// connection mode, registry hive choice and debug flag.
		/// </summary>
		private nsoftware.Sys.Internal.Public.CRas.ConnectionState connection;

		/// <summary>
		/// Static, so it is shared by all sessions. It cycles from 1 to 9999 inside
		/// CreateMessageSetId.
		/// </summary>
		protected internal static int MessageSetCounter = 0;
		#endregion

		#region Constructors and Destructors 
		/// <summary>
		/// Defaults are set before Engine is created. The connection mode is 3, the value
		/// ParseConnectionString uses for "dontcare". MessageSetId starts non-empty, so requests
		/// carry a newMessageSetID until someone clears it.
		/// </summary>
		public QbSession(Object container) : base(container) 
		{
			Version = "3.0";
			StopOnError = true;
			UseNewRateUpdatePriority = true;
			UserDsMode = false;
			connectionStringParsed = false;
			connection.Busy = false;
			connection.UseLocalConnection = false;

			DelayAfterClose = 0;
			ConnectionString = "";

			CertificateBytes = null;
			SslStoreType = 0;
			SslStore = "";
			SslStorePassword = "";
			SslSubject = "";

			PostUrl = "https://apps.quickbooks.com/j/AppGateway";
			LoginUrl = "https://login.quickbooks.com/j/qbn/sdkapp/connauth";
			AbsoluteLoginUrl = "";
			PreliminarySessionTicket = "";
			FinalSessionTicket = "";
			qboeLogin = "";
			connectionTicket = "";
			warningCodes = "";
			IgnoreQboeWarnings = false;

			connection.UseHkcu = false;
			connection.DebugTrace = false;
			EnforceMaxLength = true;

			FirewallHost = "";
			FirewallPassword = "";
			FirewallPort = 0;
			FirewallType = 0;
			FirewallUser = "";
			ProxyAuthorization = "";
			ProxyPassword = "";
			ProxyPort = 0;
			ProxySsl = 0;
			ProxyServer = "";
			ProxyUser = "";
			LocalHost = "";
			LocalPort = 0;

			applicationName = "Unnamed Application";
			connection.ApplicationId = "";
			connection.CompanyFile = "";
			Url = "";
			connection.User = "";
			connection.Password = "";

			// Uses GetHashCode and the static counter, so two sessions created in the same tick
			// still get different ids.
			MessageSetId = CreateMessageSetId();
			connection.ConnectionMode = 3;
			UserDsMode = false;

			Engine = new SessionEngine(container, this);
		}
		#endregion 		
		
		#region Event Processing Methods
		/// <summary>
		/// RaiseWarning, FireError, RaiseStatus, RaiseInfo and RaiseDataReceived each pass their
		/// arguments straight to Listener and do nothing when it is null. modifyBytes is an array
		/// so the listener can write a flag back to the caller.
		/// </summary>
		public void RaiseWarning(int errorCode, string description)
		{
			if (Listener != null)
			{
				Listener.OnWarning(errorCode, description);
			}
		}

		public override void FireError(int errorCode, string description)
		{
			if (Listener != null)
			{
				Listener.OnError(errorCode, description);
			}
		}

		public void RaiseStatus(string status)
		{
			if (Listener != null)
			{
				Listener.OnStatus(status);
			}
		}

		public void RaiseInfo(string message)
		{
			if (Listener != null)
			{
				Listener.LogMessage(message);
			}
		}

		public void RaiseDataReceived(byte[] xmlRequest, string xmlContent, string xmlObjectType, string xmlType, bool[] modifyBytes)
		{
			if (Listener != null)
			{
				Listener.SaveBytes(xmlRequest, xmlContent, xmlObjectType, xmlType, modifyBytes);
			}
		}

		#endregion

		#region RegistryConnection
		/// <summary>
		/// P/Invoke registry calls used only by GetValueFromRegistry on WOW64, where the managed
		/// Registry class would read the 32-bit view.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		public static extern int RegOpenKeyEx( 
			UIntPtr hKey, 
			string lpSubKey,
			int ulOptions, 
			int samDesired, 
			out UIntPtr hkResult);

		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		public static extern int RegCloseKey(
			UIntPtr hKey );

		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		private static extern uint RegQueryValueEx( 
			UIntPtr hKey, 
			string lpValueName,
			int lpReserved,
			ref RegistryValueKind lpType,
			IntPtr lpData,
			ref int lpcbData);

		[DllImport("kernel32.dll")]
		private static extern bool IsWow64Process(
			IntPtr handle,
			out bool result);

		/// <summary>
		/// Predefined root-key handles passed to RegOpenKeyEx as the hive; the user flag chooses
		/// between them.
		/// </summary>
		private static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(unchecked((uint)0x80000002));
		private static UIntPtr HKEY_CURRENT_USER = new UIntPtr(unchecked((uint)0x80000001));

		private static int ERROR_SUCCESS = 0;
		private static int readRights = 0x101; // QueryValue + WOW64_64Key
				
		/// <summary>
		/// Returns false on Windows versions older than 5.1, without calling IsWow64Process. It
		/// also returns false when that call fails, so the caller falls back to the managed
		/// registry path.
		/// </summary>
		private static bool IsWOW64()
		{
			// It is ok if the platform is unsupported.
			if((Environment.OSVersion.Version.Major != 5 || Environment.OSVersion.Version.Minor < 1)
				&& Environment.OSVersion.Version.Major < 6)
			{
				return false;
			}

			using(Process process = Process.GetCurrentProcess())
			{
				bool result;

				if(!IsWow64Process(process.Handle, out result))
				{
					return false;
				}

				return result;
			}
		}

		/// <summary>
		/// Execute process with invisible window.
		/// </summary>
		/// <param name="path">
		/// Path of process.
		/// </param>
		/// <param name="arguments">
		/// Arguments.
		/// </param>
		/// <returns>
		/// True if the process terminated successfully.
		/// </returns>
		private static bool RunInvisible(string path, string arguments, string[] error)
		{
			// Output is redirected so the caller can read the service tool's reply and its error
			// text. error[0] gets stdout, error[1] gets stderr, and error[2] gets an exception
			// message.
			Process process = new Process();
			process.StartInfo.FileName = path;
			process.StartInfo.Arguments = arguments;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;

			try
			{
				process.Start();
				// Both streams are read to the end before WaitForExit. ExitCode is valid only
				// after the process has finished.
				error[0] = process.StandardOutput.ReadToEnd();
				error[1] = process.StandardError.ReadToEnd();
				process.WaitForExit();

				return (process.ExitCode == 0);
			}
			catch(Exception ex)
			{
				error[2] = ex.Message;

				return false;
			}
			finally
			{
				// Ensure that the process doesn't accumulate as a zombie.
				try
				{
					// Kill normally throws here because the process has already exited. The empty
					// catch absorbs that, and Close then releases the handle.
					process.Kill();
				}
				catch(Exception)
				{
					// Do nothing.
				}

				process.Close();
			}
		}

		/// <summary>
		/// Reads the Path value, then checks it is non-empty and that the file exists. Each failure
		/// becomes a CryptoException, which ParseConnectionString passes through unchanged.
		/// </summary>
		private static string GetRemoteConnectorServicePath(bool user)
		{
			string	return_value="";
			try
			{
				return_value = (string)GetValueFromRegistry(user, "Path");
			}
			catch(Exception ex)
			{
				throw new CryptoException(0, "Failed to get the path of Remote Connector Service from the registry: " + ex.Message);
			}

			if(String.IsNullOrEmpty(return_value))
			{
				throw new CryptoException(0, "Failed to get the path of Remote Connector Service from the registry.");
			}

			if(!File.Exists(return_value))
			{
				throw new CryptoException(0, "Remote Connector service cannot be found at \""+return_value+"\".");
			}

			return(return_value);
		}
		

		/// <summary>
		/// Runs the service tool with "/service state" and reduces its output to one lower-case
		/// word. For example, output "Service state: Started." keeps the text between the last ':'
		/// and the last '.', which gives "started".
		/// </summary>
		private static string GetRemoteConnectorServiceState(bool user, string path)
		{
			if(path==null) path = GetRemoteConnectorServicePath(user);

			string[] error = new string[3];

			if(!RunInvisible(path, "/service state", error))
			{
				// For the error text, prefers the exception message, then stderr, then stdout,
				// taking the first one that is non-empty.
				string str = error[2];
				if(str == null || str.Length==0) str = error[1];
				if(str == null || str.Length==0) str = error[0];

				throw new CryptoException(0, "Failed to check state of Remote Connector: " + str);
			}

			string return_value = error[0];
			// The raw output is returned unchanged when it lacks a colon or a period. The caller's
			// comparisons with "started" and "stopped" will then fail.
			if(return_value!=null && return_value.Length>0 && return_value.LastIndexOf(":")>0 && return_value.LastIndexOf(".")>0)
			{
				int i = return_value.LastIndexOf(":");
				int j = return_value.LastIndexOf(".");
				return_value = return_value.Substring(i+1, j-i-1);
				return_value = return_value.Trim().ToLower();

			}

			return(return_value);
		}

		/// <summary>
		/// Returns the named value from SOFTWARE\RemoteConnector in HKCU when user is true,
		/// otherwise HKLM. The result is a string or int on the WOW64 path, or whatever
		/// RegistryKey.GetValue yields otherwise; it is null when the key is absent.
		/// </summary>
		private static object GetValueFromRegistry(bool user, string valuename)
		{
			try
			{
				if(IsWOW64())
				{
					UIntPtr	key = UIntPtr.Zero;
					RegistryValueKind resultKind = RegistryValueKind.Unknown;
					// Fixed 128-byte buffer, pinned so its address can be passed to
					// RegQueryValueEx; size is passed by reference.
					int size = 128;
					byte[] buffer = new byte[size];
					GCHandle gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
					IntPtr dataPointer = gch.AddrOfPinnedObject();

					try
					{
						if(RegOpenKeyEx(user ? HKEY_CURRENT_USER : HKEY_LOCAL_MACHINE, "SOFTWARE\\RemoteConnector", 0, readRights, out key)!=ERROR_SUCCESS)
						{
							throw new Exception("Failed to invoke 'RegOpenKeyEx'.");
						}

						if(RegQueryValueEx(key, valuename, 0, ref resultKind, dataPointer, ref size)!=ERROR_SUCCESS)
						{
							throw new Exception("Failed to invoke 'RegQueryValueEx'.");
						}

						if(resultKind==RegistryValueKind.String)
						{
							// The string is read from the pinned buffer up to its terminator.
							return Marshal.PtrToStringAuto(dataPointer);
						}

						if(resultKind==RegistryValueKind.DWord)
						{
							return Marshal.PtrToStructure(dataPointer, typeof(int));
						}
					}
					catch(Exception)
					{
					}
					finally
					{
						// Closes the key and frees the pin on every exit, including the early
						// returns above.
						if(key != UIntPtr.Zero)
						{
							RegCloseKey(key);
						}

						if(gch.IsAllocated)
						{
							gch.Free();
						}
					}
				}
				else
				{
					RegistryKey rk = (user ? Registry.CurrentUser : Registry.LocalMachine).OpenSubKey("SOFTWARE\\RemoteConnector", false);
					if(rk!=null)
					{
						return rk.GetValue(valuename);
					}
				}
			}
			catch(Exception ex)
			{
				// Failures on the managed path, such as a denied OpenSubKey, are wrapped with the
				// value name so the caller can see which setting failed.
				throw new CryptoException(0, "Failed to read 'SOFTWARE\\RemoteConnector\\" + valuename + "' value from the registry (error: " + ex.Message + ").");
			}

			return null;
		}

		/// <summary>
		/// LocalAuth becomes the password for local connections. A missing or empty value throws,
		/// which aborts parsing of the connection string.
		/// </summary>
		public static string GetLocalAuth(bool user)
		{
			string ret = (string)GetValueFromRegistry(user, "LocalAuth");
			if(string.IsNullOrEmpty(ret)) throw new CryptoException(0, "Failed to read 'SOFTWARE\\RemoteConnector\\LocalAuth' value from the registry.");
			return ret;
		}

		/// <summary>
		/// Port is expected as a DWORD. A negative value is rejected.
		/// </summary>
		public static int GetPort(bool user)
		{
			int ret = (int)GetValueFromRegistry(user, "Port");
			if(ret<0) throw new CryptoException(0, "Failed to read 'SOFTWARE\\RemoteConnector\\Port' value from the registry.");
			return ret;
		}

		/// <summary>
		/// Any non-zero SSLEnabled DWORD counts as enabled and selects https in the local Url.
		/// </summary>
		public static bool IsSslEnabled(bool user)
		{
			int enabled = (int)GetValueFromRegistry(user, "SSLEnabled");
			return enabled != 0;
		}

		/// <summary>
		/// Makes sure the registered service is running before a local connection is used. It
		/// returns at once when the state is "started" and throws for any state other than
		/// "stopped". Otherwise it starts the service and polls its state up to five times, one
		/// second apart, throwing if it never reports "started".
		/// </summary>
		public static void SetCustomEventQueue(bool user)
		{
			string path = GetRemoteConnectorServicePath(user);
			string state = GetRemoteConnectorServiceState(user, path);

			if(state.Equals("started"))
			{
				return;
			}

			if(!state.Equals("stopped"))
			{
				throw new CryptoException(0, "Remote Connector Windows service is not started (State: "+state+").");
			}
			 
			string[] error = new string[3];

			if(!RunInvisible(path, "/service start", error))
			{
				string str = error[2];
				if(str == null || str.Length==0) str = error[1];
				if(str == null || str.Length==0) str = error[0];

				throw new CryptoException(0, "Failed to start Remote Connector Windows service: " + str);
			}
			 
			for (int i=0; i < 5; i++)
			{
				state = GetRemoteConnectorServiceState(user, path);

				if(state.Equals("started"))
				{
					return;
				}

				Thread.Sleep(1000);
			}
			 
			throw new CryptoException(0, "Remote Connector Windows service is not started (State: "+state+").");
		}
		
		#endregion

		#region QBConnectionString Utility Methods 
		/// <summary>
		/// Returns the root element name, QBXML or QBPOSXML, for the current mode. It is used to
		/// build closing tags and XPath roots.
		/// </summary>
		public string GetAbsoluteTimeout()
		{
			if (!GetConfigString())
				return "QBXML";
			else
				return "QBPOSXML";
		}

		/// <summary>
		/// In online mode (GetRecordToFile) a Version below 2.0 is raised to "2.0" before the
		/// prolog is chosen; this changes Version permanently.
		/// </summary>
		private string GetRequestHeader()
		{
			if (GetRecordToFile())
			{
				if (!IsVersionAtMost("2.0"))
					Version = "2.0";
			}

			if (!GetConfigString())
			{
				// Versions up to 3.1 keep any regional prefix in the qbxml processing instruction,
				// so "CA3.0" is written as "CA3.0". Above 3.1 the prefix is stripped, so "UK4.0"
				// becomes version "4.0".
				if (Version.Equals("1.0"))
					return "<?xml version=\"1.0\" ?>\n<!DOCTYPE QBXML PUBLIC \"-//INTUIT//DTD QBXML QBD 1.0//EN\" >\n<QBXML>";
				else if (Version.Equals("1.1"))
					return "<?xml version=\"1.0\" ?>\n<!DOCTYPE QBXML PUBLIC \"-//INTUIT//DTD QBXML QBD 1.1//EN\" >\n<QBXML>";
				else if (Version.Equals("2.0"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"2.0\"?>\n<QBXML>";
				else if (Version.Equals("CA2.0"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"CA2.0\"?>\n<QBXML>";
				else if (IsSessionVersionAtMost("3.1"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"" + Version + "\"?>\n<QBXML>";
				else if (Version.StartsWith("CA") || Version.StartsWith("OZ")
					|| Version.StartsWith("AU") || Version.StartsWith("UK"))
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"" + ByteUtil.Mid(Version, 2) + "\"?>\n<QBXML>";
				else
					return "<?xml version=\"1.0\" ?>\n<?qbxml version=\"" + Version + "\"?>\n<QBXML>";
			}
			else
			{
				return "<?xml version=\"1.0\" ?>\n<?qbposxml version=\"" + Version + "\"?>\n<QBPOSXML>";
			}
		}

		/// <summary>
		/// True when Version is at least the given value, as computed by VersionIsAtMost.
		/// </summary>
		public bool IsVersionAtMost(string value)
		{
			return (VersionIsAtMost(Version, value));
		}

		/// <summary>
		/// Reports whether the online route is in use: true when a final ticket exists, or when
		/// either the preliminary or connection ticket is non-empty. Parses the connection string
		/// first if needed and returns false if parsing fails.
		/// </summary>
		public bool GetRecordToFile()
		{
			if (!connectionStringParsed)
			{
				try 
				{
					Initialize(false);
				}
				catch (Exception)
				{
					return false;
				}
			}

			// Example: with only QBOESessionTicket set, the first clause is true and the online
			// route is taken.
			return !(PreliminarySessionTicket.Equals("") && connectionTicket.Equals("")) || !FinalSessionTicket.Equals("");
		}

		/// <summary>
		/// True when Version is less than or equal to value. An empty value, or any version that
		/// does not parse, also yields true. Example: Version "13.0" against "3.1" gives 13 &gt; 3,
		/// so the result is false.
		/// </summary>
		public bool IsSessionVersionAtMost(string value)
		{
			if (value.Length == 0)
				return true;

			string version = Version;

			if (version.StartsWith("CA") || version.StartsWith("OZ") 
				|| version.StartsWith("AU") || version.StartsWith("UK"))
				version = ByteUtil.Mid(version, 2);

			if (value.StartsWith("CA") || value.StartsWith("OZ") || value.StartsWith("AU") || value.StartsWith("UK"))
				value = ByteUtil.Mid(value, 2);

			int thisVerMaj;
			int thisVerMin;
			int otherVerMaj;
			int otherVerMin;

			try 
			{
				//compare major numbers
				int dotLocation = version.IndexOf(".");
				thisVerMaj = Int32.Parse(ByteUtil.Range(version, 0, dotLocation));
				//and minor numbers
				thisVerMin = Int32.Parse(ByteUtil.Mid(version, dotLocation + 1));

				//compare major numbers
				dotLocation = value.IndexOf(".");
				otherVerMaj = Int32.Parse(ByteUtil.Range(value, 0, dotLocation));
				//and minor numbers
				otherVerMin = Int32.Parse(ByteUtil.Mid(value, dotLocation + 1));
			}
			catch (Exception)
			{
				return true;
			}

			if (thisVerMaj > otherVerMaj)
				return false;
			if (thisVerMaj == otherVerMaj)
			{
				if (thisVerMin > otherVerMin)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true when value1 is greater than or equal to value2, comparing major, then
		/// minor. If value2 has a regional prefix, value1 must have one too, or the result is
		/// false. Example: ("2.1", "2.0") gives equal majors and 1 &gt;= 0, so true. Parse errors
		/// are not caught.
		/// </summary>
		public static bool VersionIsAtMost(string value1, string value2)
		{
			if (value2.Equals(""))
				return true;

			if (value2.StartsWith("CA") || value2.StartsWith("OZ") || value2.StartsWith("AU") || value2.StartsWith("UK"))
			{
				if (value1.StartsWith("CA") || value1.StartsWith("OZ") || value1.StartsWith("AU") || value1.StartsWith("UK"))
				{
					value1 = ByteUtil.Mid(value1, 2);
					value2 = ByteUtil.Mid(value2, 2);
				}
				else return false;
			}

			if (value1.StartsWith("CA") || value1.StartsWith("OZ") || value1.StartsWith("AU") || value1.StartsWith("UK"))
			{
				value1 = ByteUtil.Mid(value1, 2);
			}
			
			// A version without a dot cannot be compared, so the result is false.
			if (value1.IndexOf(".") == -1 || value2.IndexOf(".") == -1)
				return false;
			
			//compare major numbers
			int dotLocation = value1.IndexOf(".");
			if (dotLocation == -1)
				return false;
			int thisVerMaj = Int32.Parse(ByteUtil.Range(value1, 0, dotLocation));
			//and minor numbers
			int thisVerMin = Int32.Parse(ByteUtil.Mid(value1, dotLocation + 1));

			//compare major numbers
			dotLocation = value2.IndexOf(".");
			if (dotLocation == -1)
				return false;
			int otherVerMaj = Int32.Parse(ByteUtil.Range(value2, 0, dotLocation));
			//and minor numbers
			int otherVerMin = Int32.Parse(ByteUtil.Mid(value2, dotLocation + 1));

			if (thisVerMaj > otherVerMaj)
				return true;
			if (thisVerMaj == otherVerMaj)
			{
				if (thisVerMin >= otherVerMin)
					return true;
			}

			return false;
		}

		protected internal string BuildRequestMessage()
		{
			return BuildRequestMessageOptions(-1);
		}

		/// <summary>
		/// Builds the prolog, the optional sign-on block and the opening Msgs element; the caller
		/// appends messages and GetRequestFooter. With options 3, the request is built with an
		/// empty message set id, so it carries no newMessageSetID attribute.
		/// </summary>
		protected internal string BuildRequestMessageOptions(int options)
		{
			// True when the id was empty before this call. In that case the finally block does not
			// restore one.
			bool hadNoMessageSetId = HasFlags().Equals("");
			string result;

			if (options == 3)
				SetMessageSetId("");

			try
			{
				string request = GetRequestHeader();
				if (!connectionStringParsed)
					Initialize(false);
				// A sign-on ticket block is added only after VerifyConnection has stored a final
				// session ticket.
				if (!FinalSessionTicket.Equals(""))
					request = request + GetSignonTicketTag();
				request = request + GetRequestWrapOpen();
				result = request;
			}
			finally
			{
				// Restores an id that existed before the call. "*" is non-empty, so
				// RenewMessageSetId then replaces it with a freshly generated id instead of the
				// old one.
				if (options == 3 && !hadNoMessageSetId)
				{
					SetMessageSetId("*");
					RenewMessageSetId();
				}
			}

			return result;
		}

		/// <summary>
		/// Closes the Msgs element and root opened by BuildRequestMessageOptions; the choice
		/// between QBXML and QBPOSXML must match the header.
		/// </summary>
		protected internal string GetRequestFooter()
		{
			if (!GetConfigString())
				return "</QBXMLMsgsRq></QBXML>";
			else
				return "</QBPOSXMLMsgsRq></QBPOSXML>";
		}
		#endregion 

		#region Option Accessor Methods 
		public void SetDebugTrace(bool value)
		{
			connection.DebugTrace = value;
		}

		public void SetEnforceMaxLength(bool value)
		{
			EnforceMaxLength = value;
		}

		/// <summary>
		/// Returns the debug trace flag, and is the getter paired with SetDebugTrace in
		/// ReadProperty.
		/// </summary>
		public bool ApplyMasterThread()
		{
			return connection.DebugTrace;
		}

		/// <summary>
		/// Returns EnforceMaxLength, and is the getter paired with SetEnforceMaxLength in
		/// ReadProperty.
		/// </summary>
		public bool RethrowPendingError()
		{
			return EnforceMaxLength;
		}

		public void SetQbPosMode(bool value)
		{
			Engine.SetQbPos(value);
		}

		/// <summary>
		/// True when Engine is in POS mode. This one flag chooses the QBPOSXML envelope, error
		/// mapping and response checking.
		/// </summary>
		public bool GetConfigString()
		{
			return Engine.IsQbPos();
		}

		public void DoNothing(string value)
		{
		}

		/// <summary>
		/// Reads the whole file into CertificateBytes. On an IO failure the bytes are cleared
		/// before error 181 is thrown.
		/// </summary>
		protected internal void LoadCertificateFile(string path)
		{
			try
			{
				ByteArraySource stream = new ByteArraySource(path);
				CertificateBytes = new byte[stream.GetRemaining()];
				stream.ReadChunk(CertificateBytes, 0, CertificateBytes.Length);
				stream.Close();
			}
			catch (IOException)
			{
				CertificateBytes = null;
				throw new QbException(181, "Could not open certificate file.");
			}
		}
		#endregion

		#region QBConnectionString Parsing Methods
		/// <summary>
		/// Scans ConnectionString for key="value" pairs. Keys are trimmed and lower-cased; values
		/// keep their case and lose their quotes. Example: a="1" b="2" gives key "a" at the first
		/// '=' and value "1" between the quotes. The next key is read from just after the closing
		/// quote, so " b" trims to "b".
		/// </summary>
		public void ParseConnectionString()
		{
			EventListener keys = new EventListener();
			EventListener values = new EventListener();

			try
			{
				byte[] data = ByteUtil.ToBytes(ConnectionString);
				bool inQuotes = false;
				int start = 0;

				for (int i = 0; i < data.Length; i++)
				{
					switch ((char)data[i])
					{
						case '=':
							if (inQuotes)
								break;
							keys.Add(ByteUtil.GetString(data, start, i - start).Trim().ToLower());
							start = i + 1;
							inQuotes = false;
							break;
						case '"':
							// Inside quotes, a doubled quote is skipped as one escaped quote; the
							// Replace below then collapses it in the stored value.
							if (inQuotes && i + 1 < data.Length && data[i + 1] == '"')
							{
								i++;
								break;
							}
							if (inQuotes)
								values.Add(ByteUtil.GetString(data, start, i - start).Replace("\"\"", "\""));
							start = i + 1;
							inQuotes = !inQuotes;
							break;
					}
				}

				// Every key needs exactly one quoted value; a missing or extra quote shifts the
				// counts and the string is rejected.
				if (keys.GetCount() != values.GetCount())
					throw new QbException(110, "Invalid value for QBConnectionString.");

				applicationName = GetConnectionValue(keys, values, "applicationname");
				if (applicationName.Equals(""))
					applicationName = "Unnamed Application";
				connection.ApplicationId = GetConnectionValue(keys, values, "applicationid");
				connection.CompanyFile = GetConnectionValue(keys, values, "companyfile");
				Url = GetConnectionValue(keys, values, "url");
				connection.User = GetConnectionValue(keys, values, "user");
				connection.Password = GetConnectionValue(keys, values, "password");
				TimeoutMs = GetConnectionIntValue(keys, values, "timeout");
				DelayAfterClose = GetConnectionIntValue(keys, values, "delayafterclose");
				UserDsMode = CompareIgnoreCase(GetConnectionValue(keys, values, "userds"), "true") == 0;
				PreliminarySessionTicket = GetConnectionValue(keys, values, "qboesessionticket");
				FinalSessionTicket = GetConnectionValue(keys, values, "qboefinalsessionticket");
				connectionTicket = GetConnectionValue(keys, values, "qboeconnectionticket");
				qboeLogin = GetConnectionValue(keys, values, "qboelogin");
				FirewallHost = GetConnectionValue(keys, values, "firewallhost");
				FirewallPassword = GetConnectionValue(keys, values, "firewallpassword");
				FirewallPort = GetConnectionIntValue(keys, values, "firewallport");
				FirewallType = GetConnectionIntValue(keys, values, "firewalltype");
				FirewallUser = GetConnectionValue(keys, values, "firewalluser");
				ProxyAuthorization = GetConnectionValue(keys, values, "proxyauthorization");
				ProxyPassword = GetConnectionValue(keys, values, "proxypassword");
				ProxyPort = GetConnectionIntValue(keys, values, "proxyport");
				ProxySsl = GetConnectionIntValue(keys, values, "proxyssl");
				ProxyServer = GetConnectionValue(keys, values, "proxyserver");
				ProxyUser = GetConnectionValue(keys, values, "proxyuser");
				LocalHost = GetConnectionValue(keys, values, "localhost");
				LocalPort = GetConnectionIntValue(keys, values, "localport");

				string version = GetConnectionValue(keys, values, "qbxmlversion");
				// Only the three known mode words change the connection mode; any other word
				// leaves the current mode as it is.
				string mode = GetConnectionValue(keys, values, "qbconnectionmode").ToLower();

				if (!version.Equals(""))
					SetVersion(version);

				if (mode.Equals("dontcare"))
					SetConnectionMode(3);
				else if (mode.Equals("singleusermode"))
					SetConnectionMode(1);
				else if (mode.Equals("multiusermode"))
					SetConnectionMode(2);

				// A local connection replaces any User, Password and Url read above with the fixed
				// local user, the registry LocalAuth and a localhost Url built from SSLEnabled and
				// Port. It also starts the service if it is stopped.
				if (CompareIgnoreCase(GetConnectionValue(keys, values, "uselocalconnection"), "true") == 0)
				{
					connection.User = "\\localuser\\";
					connection.Password = GetLocalAuth(connection.UseHkcu);
					Url = (IsSslEnabled(connection.UseHkcu) ? "https://localhost:" : "http://localhost:") + GetPort(connection.UseHkcu);
					SetCustomEventQueue(connection.UseHkcu);
					connection.UseLocalConnection = true;
				}
				else
				{
					connection.UseLocalConnection = false;
				}

				// Set last, so a string that fails to parse is reparsed on the next access.
				connectionStringParsed = true;
			}
			catch (Exception ex)
			{
				// Registry and service failures pass through with their own message. Other
				// failures reset the main connection fields and become error 110.
				if (ex is CryptoException)
					throw;

				applicationName = "Unnamed Application";
				connection.ApplicationId = "";
				connection.CompanyFile = "";
				Url = "";
				DelayAfterClose = 0;
				UserDsMode = false;
				throw new QbException(110, "Invalid value for QBConnectionString.");
			}
		}

		/// <summary>
		/// Names must be given in lower case because keys are stored lower-cased. A key that is
		/// absent yields "".
		/// </summary>
		private string GetConnectionValue(EventListener keys, EventListener values, string name)
		{
			int index = keys.IndexOf(name);
			if (index == -1)
				return "";
			return values.ItemAt(index);
		}

		/// <summary>
		/// A missing value and an unparsable one both yield 0. For example, timeout="abc" sets
		/// TimeoutMs to 0 without any error.
		/// </summary>
		private int GetConnectionIntValue(EventListener keys, EventListener values, string name)
		{
			try
			{
				string value = GetConnectionValue(keys, values, name);
				return value.Length == 0 ? 0 : Int32.Parse(value);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// The argument is not used. Every call parses ConnectionString again, which ExecuteRequest
		/// does for each request.
		/// </summary>
		public void Initialize(bool value)
		{
			ParseConnectionString();
		}

		private void RemoveConnectionTicket()
		{
			RemoveConnectionStringValue("QBConnectionTicket");
		}

		/// <summary>
		/// Replaces any earlier value for name and appends it double-quoted at the end, so the next
		/// parse picks up the new value.
		/// </summary>
		private void SetConnectionStringValue(string name, string value)
		{
			RemoveConnectionStringValue(name);
			ConnectionString = ConnectionString + " " + name + "=\"" + value + "\"";
		}

		/// <summary>
		/// Cuts from the start of name through the closing quote of its value. If a single quote
		/// appears anywhere after the name, the value is treated as single-quoted; otherwise the
		/// double-quote form is used. The match is case-sensitive and any error is ignored.
		/// </summary>
		private void RemoveConnectionStringValue(string name)
		{
			connectionStringParsed = false;
			int index = ConnectionString.IndexOf(name);

			if (index != -1)
			{
				try
				{
					int singleQuote = ConnectionString.IndexOf("'", index);
					int doubleQuote = ConnectionString.IndexOf("\"", index);

					if (singleQuote != -1)
					{
						int end = ConnectionString.IndexOf("'", singleQuote + 1);
						string result = ByteUtil.Range(ConnectionString, 0, index);
						if (end < ConnectionString.Length)
							result = result + ByteUtil.Mid(ConnectionString, end + 1);
						ConnectionString = result;
					}
					else if (doubleQuote != -1)
					{
						int end = ConnectionString.IndexOf("\"", doubleQuote + 1);
						string result = ByteUtil.Range(ConnectionString, 0, index);
						if (end < ConnectionString.Length)
							result = result + ByteUtil.Mid(ConnectionString, end + 1);
						ConnectionString = result;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Normalises the caller's string so that every value is double-quoted. A double quote
		/// inside a single-quoted value is doubled. A closing quote must be followed by a space or
		/// by the end of the string. Example: User='a"b' becomes User="a""b".
		/// </summary>
		public void SetConnectionString(string value)
		{
			connectionStringParsed = false;

			if (!value.Equals(ConnectionString))
			{
				// A ticket in the new value is refused. If the stored string already holds a
				// ticket and a different value arrives, the connection is closed and the new value
				// is not stored.
				if (value.IndexOf("QBConnectionTicket") != -1)
					throw new QbException(871, "You may not set QBConnectionTicket. This value is readonly.");

				if (ConnectionString.IndexOf("QBConnectionTicket") != -1)
				{
					CloseConnection();
					return;
				}
			}

			// The literal value "interrupt" is a command, not a connection string: it interrupts
			// the engine, renews the message set id and leaves ConnectionString unchanged.
			if (value.Equals("interrupt"))
			{
				Engine.Interrupt();
				RenewMessageSetId();
			}
			else
			{
				TextBuilder builder = new TextBuilder();
				int quoteState = 0;

				for (int i = 0; i < value.Length; i++)
				{
					switch (value[i])
					{
						case '\'':
							switch (quoteState)
							{
								case 0:
									builder.Append('"');
									quoteState = 1;
									break;
								case 1:
									// A closing quote is accepted only before a space or at the
									// end of the string; anywhere else it would make the value
									// ambiguous, so error 110 is thrown.
									if (i == value.Length - 1 || value[i + 1] == ' ')
									{
										builder.Append('"');
										quoteState = 0;
									}
									else
										throw new QbException(110, "Invalid value for QBConnectionString (single quotes are not allowed inside single-quoted values - use double quotes instead).");
									break;
								default:
									// Inside a double-quoted value a single quote is copied as it
									// is.
									builder.Append(value[i]);
									break;
							}
							break;
						case '"':
							switch (quoteState)
							{
								case 0:
									builder.Append('"');
									quoteState = 2;
									break;
								case 2:
									if (i == value.Length - 1 || value[i + 1] == ' ')
									{
										builder.Append('"');
										quoteState = 0;
									}
									else
										throw new QbException(110, "Invalid value for QBConnectionString (double quotes are not allowed inside double-quoted values - use single quotes instead).");
									break;
								// Inside a single-quoted value a double quote is written twice,
								// matching the escape that ParseConnectionString undoes.
								default:
									builder.Append('"');
									builder.Append('"');
									break;
							}
							break;
						default:
							builder.Append(value[i]);
							break;
					}
				}

				ConnectionString = builder.GetText();
			}
		}

		public string GetVersion()
		{
			return Version;
		}

		public virtual void SetVersion(string value)
		{
			Version = value;
		}

		public void SetMessageSetId(string value)
		{
			MessageSetId = value;
		}

		/// <summary>
		/// Returns the current message set id; an empty result means requests are built without
		/// newMessageSetID.
		/// </summary>
		public string HasFlags()
		{
			return MessageSetId;
		}

		public int GetConnectionMode()
		{
			return connection.ConnectionMode;
		}

		public void SetConnectionMode(int value)
		{
			connection.ConnectionMode = value;
		}
		#endregion

		#region Online Sign-on Methods
		/// <summary>
		/// Formats the current local date as yyyy-MM-dd with the invariant culture, so the result
		/// does not depend on the machine's regional settings.
		/// </summary>
		private string GetOpenDate()
		{
			try
			{
				DateTime now = DateTime.Now;
				
				return now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				throw new QbException(999, "Unable to create date string.");
			}
		}

		/// <summary>
		/// Sign-on block for ordinary online requests. It needs the final session ticket and an
		/// application id, and throws 201 when either is empty.
		/// </summary>
		private string GetSignonTicketTag()
		{
			if (FinalSessionTicket.Equals(""))
				throw new QbException(201, "You have not connected to QuickBooks Online.");

			if (connection.ApplicationId.Equals(""))
				throw new QbException(201, "Application ID not specified.");

			string temp="";
			temp = temp + "<SignonMsgsRq><SignonTicketRq>";
			temp = temp + "<ClientDateTime>"+GetOpenDate()+"</ClientDateTime>";
			temp = temp + "<SessionTicket>"+FinalSessionTicket+"</SessionTicket>";
			temp = temp + "<Language>English</Language>";
			temp = temp + "<AppID>"+connection.ApplicationId+"</AppID>";
			temp = temp + "<AppVer>1.0</AppVer>";
			temp = temp + "</SignonTicketRq></SignonMsgsRq>";
			
			return temp;
		}
      
		/// <summary>
		/// Sign-on block for the first online exchange. It exchanges the login and connection
		/// ticket for a session ticket, and needs both an application id and the QBOELogin value.
		/// </summary>
		private string GetSignonDesktopTag()
		{
			if (connection.ApplicationId.Equals(""))
				throw new QbException(201, "Application ID not specified.");

			if (qboeLogin.Equals(""))
				throw new QbException(201, "QBOE login not specified.");

			string temp="";
			temp = temp + "<SignonMsgsRq><SignonDesktopRq>";
			temp = temp + "<ClientDateTime>"+GetOpenDate()+"</ClientDateTime>";
			temp = temp + "<ApplicationLogin>"+qboeLogin+"</ApplicationLogin>";
			temp = temp + "<ConnectionTicket>"+connectionTicket+"</ConnectionTicket>";
			temp = temp + "<Language>English</Language>";
			temp = temp + "<AppID>"+connection.ApplicationId+"</AppID>";
			temp = temp + "<AppVer>1.0</AppVer>";
			temp = temp + "</SignonDesktopRq></SignonMsgsRq>";

			return temp;
		}

		/// <summary>
		/// Clears any final ticket, sends a header and desktop sign-on with no Msgs element, and
		/// reads SessionTicket from the reply. The ticket is stored both in FinalSessionTicket and
		/// in the connection string. A status error from the reply is thrown only after parsing is
		/// finished.
		/// </summary>
		private void RequestSessionTicket()
		{
			FinalSessionTicket = "";
			string request = GetRequestHeader() + GetSignonDesktopTag() + "</" + GetAbsoluteTimeout() + ">";
			// Goes through ExecuteRequest. GetRecordToFile is already true here, so the request
			// takes the online post route.
			string response = ProcessRequest(request);
			QbException e = null;
			XmlText x = new XmlText();

			try
			{
				x.ResetNodeState();
				x.SetBuildDom(true);
				x.AppendText(response);
				e = ParseReturnedObject(x, 0, "/" + GetAbsoluteTimeout() + "/SignonMsgsRs/SignonDesktopRs");
				if (e == null)
				{
					x.ValidateXPath("/" + GetAbsoluteTimeout() + "/SignonMsgsRs/SignonDesktopRs/SessionTicket");
					FinalSessionTicket = x.GetNodeContent();
					SetConnectionStringValue("QBOEFinalSessionTicket", FinalSessionTicket);
				}
			}
			catch (Exception)
			{
				throw new QbException(901, "Internal error in XML Parser (ParseForReturnedObject)");
			}

			if (e != null)
				throw e;
		}

		/// <summary>
		/// Fetches the final ticket over HTTP GET. The reply must be at least four characters and
		/// start with "000"; the rest is the ticket. Example: "000XYZ" gives the ticket "XYZ".
		/// </summary>
		private void RequestFinalSessionTicket()
		{
			if (PreliminarySessionTicket.Equals(""))
				throw new QbException(651, "You do not have a preliminary QBOE session ticket.");
			if (connectionTicket.Equals(""))
				throw new QbException(651, "You do not have a QBOE connection ticket.");
			if (connection.ApplicationId.Equals(""))
				throw new QbException(651, "You have not specified your ApplicationID.");

			HttpTransport http = new HttpTransport(new NullReporter(), new object());

			string url = LoginUrl +
				"?serviceid=2004&appid=" +
				connection.ApplicationId +
				"&conntkt=" + connectionTicket +
				"&sessiontkt=" + PreliminarySessionTicket;

			// A non-empty AbsoluteLoginUrl replaces the whole built URL, query parameters
			// included.
			if (!AbsoluteLoginUrl.Equals(""))
				url = AbsoluteLoginUrl;

			http.SetTimeout(0L);
			http.Get(url);
			byte[] body = http.GetResponseBody();
			string response = ByteUtil.GetString(body);

			if (response.Length < 4)
				throw new QbException(651, "Unable to connect to QuickBooks Online. (Could not obtain final session ticket.)");

			string firstChars = ByteUtil.Range(response, 0, 3);
			if (!firstChars.Equals("000"))
				throw new QbException(651, "Unable to connect to QuickBooks Online. (Could not obtain final session ticket.)");

			FinalSessionTicket = ByteUtil.Mid(response, 3);
			SetConnectionStringValue("QBOEFinalSessionTicket", FinalSessionTicket);
		}

		/// <summary>
		/// Looks up the certificate from the current store settings. A CryptoException is ignored,
		/// which leaves CertificateBytes as it was, for example while the store settings are still
		/// being filled in one at a time.
		/// </summary>
		private void LoadServerCertificate()
		{
			try 
			{
				Certificate certificate = new Certificate(SslStoreType, SslStore, SslStorePassword, SslSubject);
				CertificateBytes = certificate.GetDataBytes();
			}
			catch (CryptoException)
			{
			}		
		}

		/// <summary>
		/// "*" matches every code. Otherwise the code must equal one entry of the comma list
		/// exactly. Example: with "520,530", code 530 is ignored and code 53 is not.
		/// </summary>
		public bool IsIgnoredWarning(int code)
		{
			if (warningCodes.Equals("*"))
				return true;

			string[] toParse = ByteUtil.Split(warningCodes, ",", true);
			for (int i = 0; i < toParse.Length; i++)
				if (toParse[i].Equals("" + code))
					return true;

			return false;
		}

		/// <summary>
		/// Reads the status code from the first attribute and the message from the second attribute
		/// of the node at startTag. Returns null for success or an ignored warning, which is raised
		/// to the Listener instead. Otherwise returns the error for the caller to throw. Any
		/// failure becomes error 901.
		/// </summary>
		protected internal QbException ParseReturnedObject(XmlText x, int counter, string startTag)
		{
			try
			{
				x.ValidateXPath(startTag);
				int statusCode = Int32.Parse(x.GetAttributeValueAt(0));
				QbException e = CreateErrorForStatus(statusCode, "QuickBooks Online login failed: " + XmlText.UnescapeXml(x.GetAttributeValueAt(1)), counter);

				if (e.GetErrorCode() == 0)
					return null;

				if (IsIgnoredWarning(statusCode))
				{
					RaiseWarning(e.GetErrorCode(), e.GetMessageText());
					return null;
				}

				return e;
			}
			catch (Exception)
			{
				throw new QbException(901, "Internal error in XML Parser (ParseForReturnedObject)");
			}
		}

		/// <summary>
		/// The newMessageSetID attribute is left out in online mode and when the id is empty.
		/// </summary>
		private string GetRequestWrapOpen()
		{
			string onError = StopOnError ? "stopOnError" : "continueOnError";

			if (MessageSetId.Equals("") || GetRecordToFile())
				return "<" + GetAbsoluteTimeout() + "MsgsRq onError=\"" + onError + "\">";
			else
				return "<" + GetAbsoluteTimeout() + "MsgsRq newMessageSetID = \"" + MessageSetId + "\" onError=\"" + onError + "\">";
		}

		/// <summary>
		/// A new id is generated only when one is in use, so an empty id stays empty.
		/// </summary>
		protected internal void RenewMessageSetId()
		{
			if (!MessageSetId.Equals(""))
				MessageSetId = CreateMessageSetId();
		}

		/// <summary>
		/// Builds hash-ticks-counter. The counter resets once it passes 9998, so ids run ...-9999
		/// and then ...-1. The ticks part is reduced modulo 100000000.
		/// </summary>
		private string CreateMessageSetId()
		{
			if (MessageSetCounter > 9998)
				MessageSetCounter = 0;
			return "" + GetHashCode() + "-" + DateTime.Now.Ticks % 100000000L + "-" + ++MessageSetCounter;
		}
		#endregion

		#region Error Mapping Methods
		/// <summary>
		/// Turns a status code into a QbException; a code of 0 means "no error" to the callers. In
		/// POS mode any non-zero status becomes 660. Otherwise 2020 and codes of 1000 and above are
		/// mapped, 500 to 599 have the cases below, and codes under 500 succeed.
		/// </summary>
		protected internal QbException CreateErrorForStatus(int statusCode, string statusText, int counter)
		{
			if (GetConfigString())
			{
				if (statusCode != 0)
					return new QbException(660, statusText);
			}
			else
			{
				if (statusCode == 2020)
					return new QbException(QbException.MapStatusCode(statusCode), "Session authentication required for this connection: you must specify QBOESessionTicket before connecting.");

				if (statusCode >= 1000)
					return new QbException(QbException.MapStatusCode(statusCode), statusText);

				switch (statusCode)
				{
					case 500:
						return new QbException(702, statusText);
					case 510:
						return new QbException(510, statusText);
					case 520:
						// 520 is raised as a warning, and the status is then treated as success.
						RaiseWarning(520, statusText);
						break;
					case 530:
						// 530 is downgraded to a warning only on the online route with
						// IgnoreQboeWarnings set; otherwise it becomes error 211.
						if (GetRecordToFile() && IgnoreQboeWarnings)
							RaiseWarning(530, statusText);
						else
							return new QbException(211, statusText);
						break;
					default:
						if (statusCode >= 500)
							return new QbException(999, "Unrecognized QuickBooks warning: " + statusCode + ": " + statusText);
						break;
				}
			}

			return new QbException(0);
		}

		/// <summary>
		/// Maps a numeric code from an "Error:" reply to a library code and message. Cases that set
		/// no message use the QbException default text for their code.
		/// </summary>
		private QbException CreateErrorForCode(int errorCode, string additional)
		{
			int newCode = 0;
			string message = "";

			switch (errorCode)
			{
				case 12345:
					newCode = 880;
					message = "Communication was manually interrupted.";
					break;
				case -2147220480:
					newCode = 901;
					message = "XML Generation Error. The request that was issued could not be understood by the Quickbooks request processor. Please check the QBXML Version to make sure your request is supported.";
					break;
				case -2147220479:
					newCode = 601;
					break;
				case -2147220477:
					newCode = 602;
					break;
				case -2147220476:
					newCode = 603;
					break;
				case -2147220475:
					newCode = 604;
					message = "The software to support QuickBooks interaction has not been installed on your system.";
					break;
				case -2147220474:
					newCode = 605;
					message = "Company file does not exist, or is of an incorrect version.";
					break;
				case -2147220473:
					newCode = 604;
					message = "The installation of QuickBooks is incomplete.";
					break;
				case -2147220472:
					newCode = 606;
					break;
				case -2147220471:
					newCode = 605;
					message = "The version of QuickBooks currently running cannot work with the specified file.";
					break;
				case -2147220470:
					newCode = 602;
					message = "There is a different file open.";
					break;
				case -2147220464:
					newCode = 607;
					break;
				case -2147220460:
					newCode = 608;
					break;
				case -2147220459:
					newCode = 609;
					break;
				case -2147220458:
					newCode = 610;
					message = "If QuickBooks is not running, a file must be specified.";
					break;
				case -2147220457:
					newCode = 610;
					message = "If no file is open in QuickBooks, a file must be specified.";
					break;
				case -2147220456:
					newCode = 611;
					message = "This application has not accessed this QuickBooks company data file before. The QuickBooks administrator must grant permission to access this file for the first time.";
					break;
				case -2147220455:
					newCode = 611;
					message = "The application's certificate is invalid.";
					break;
				case -2147220454:
					newCode = 611;
					message = "Access denied. This application does not have permission to access this QuickBooks company data file. The QuickBooks administrator may grant permission through the Integrated Application preferences.";
					break;
				case -2147220451:
					newCode = 611;
					message = "Automatic login access denied. If automatic login is required, the QuickBooks administrator may grant permission through the Integrated Application preferences.";
					break;
				case -2147220450:
					newCode = 611;
					message = "The application's certificate is expired. If you want to allow automatic access, log on to QuickBooks, try again, and click \"Allow Always\" when you are notified that the certificate has expired.";
					break;
				case -2147220445:
					newCode = 751;
					message = "This instance of QuickBooks does not support the requested QBXMLVersion. Please ensure that the QBXMLVersion property is set for the correct version of Quickbooks.";
					break;
				case -2147220449:
					newCode = 603;
					message = "QuickBooks Basic does not support integrated applications.";
					break;
				case -2147220448:
					newCode = 611;
					message = "Access denied by the user.";
					break;
				case -2147220446:
					newCode = 612;
					message = "QuickBooks cannot be accessed at this time. Another application is interacting with QuickBooks and both cannot run simultaneously.";
					break;
				case -2147220452:
					newCode = 820;
					message = "A QuickBooks internal error has occurred. (Suggested workaround: Try setting DelayAfterClose in QBConnectionString.)";
					break;
				case -2147220468:
					newCode = 821;
					message = "An attempt was made to use a session that was not properly initiated.";
					break;
				case -2147220467:
					newCode = 822;
					message = "An attempt was made to use a connection that is invalid or was previously closed.";
					break;
				case -2147220465:
					newCode = 821;
					message = "An attempt was made to use a connection that was not properly initiated.";
					break;
				case -2147220466:
					newCode = 823;
					message = "Not enough memory.";
					break;
				case -2147220453:
					newCode = 824;
					message = "Unable to lock the necessary information to allow this application access to the company file. Try again later.";
					break;
				case -2147220442:
					newCode = 699;
					message = "Scripts are not allowed to call QBXMLRP.";
					break;
				case -2147220441:
					newCode = 699;
					message = "Unregistered QuickBooks.";
					break;
				case -2147220440:
					newCode = 699;
					message = "The current request processor does not support the request.";
					break;
				case -2147220439:
					newCode = 699;
					message = "The current messageset is not supported.";
					break;
				case -2147220438:
					newCode = 699;
					message = "Remote access is not allowed.";
					break;
				case -2147220437:
					newCode = 699;
					message = "Unsupported interface.";
					break;
				case -2147220436:
					newCode = 699;
					message = "Certificate has been revoked.";
					break;
				case -2147220478:
					newCode = 699;
					message = "Unexpected error. Check the qbsdklog.txt file for possible, additional information.";
					break;
				case -2147220469:
					newCode = 699;
					message = "Could not get the name of the current QuickBooks company data file. ";
					break;
				case -2147220463:
					newCode = 699;
					message = "Before calling the BeginSession method, you must call the EndSession method to terminate the current session.";
					break;
				case -2147220462:
					newCode = 699;
					message = "You cannot make multiple successive calls to the OpenConnection method. Call CloseConnection before calling OpenConnection again. ";
					break;
				case -2147220461:
					newCode = 699;
					message = "QuickBooks does not support the rollbackOnError value of the onError attribute. ";
					break;
				case -2147220444:
					newCode = 699;
					message = "QuickBooks did not finish its initialization. Please try again later. ";
					break;
				case -2147220443:
					newCode = 699;
					message = "Invalid parameter.";
					break;
				case -2147220447:
					newCode = -2147220447;
					message = "The response from the Quickbooks request processor was not a valid QBXML response. Please check the qbsdklog.txt file on your machine for more details concerning this error.";
					break;
				default:
				{
					// Unlisted codes in the range -2147220480..-2147220443 become 699. The small
					// negatives -1 to -4 have their own meanings, and anything else is reported as
					// the request processor not being found.
					if (errorCode >= -2147220480 && errorCode <= -2147220443)
					{
						newCode = 699;
						message = "The connection to QuickBooks failed, due to an error of type " + errorCode + ".";
					}
					else if (errorCode == -2)
					{
						newCode = 850;
						message = "A required update to QuickBooks must be installed. Please download and run the latest QuickBooks update from Intuit, and try again.";
					}
					else if (errorCode == -1)
					{
						newCode = 699;
						message = "The connection to QuickBooks failed for an unknown reason.";
					}
					else if (errorCode == -4)
					{
						newCode = 881;
						message = "HTTP protocol error. 517 Server Error.";
					}
					else if (errorCode == -3)
					{
						newCode = 851;
						message = "The Remote Connector was unable to communicate with QuickBooks on the remote machine. Please ensure that QuickBooks 2002 Pro or higher is installed on the remote machine, with all available updates.";
					}
					else
					{
						newCode = 851;
						message = "Unable to find the QuickBooks Request Processor on your system. Please make sure your application is running a 32-bit process and that QuickBooks 2002 Pro or higher is installed on your system, or use the Remote Connector.";
					}

					//Add the HRESULT to the end of all of these
					message = message + " (Error: " + ByteUtil.ToHex(errorCode);

					// Engine.MessageText is appended when it is non-empty.
					if (Engine.MessageText.Length > 0)
					{
						message = message + " - " + Engine.MessageText;
					}

					message = message + ").";

					break;
				}
			}

			if (message.Equals(""))
				return new QbException(newCode);
			else
				return new QbException(newCode, message);
		}
		#endregion

		#region Configuration Methods
		/// <summary>
		/// Handles configuration settings by name: a query returns the current value, and an
		/// assignment stores it and returns "". Names not handled here go to the base class.
		/// Several names only have a query form, or behave the same for query and assignment.
		/// </summary>
		protected internal override string ReadProperty(ConfigProperty property)
		{
			if (property.Matches("IgnoreQBOEWarnings") || property.Matches("QBOEIgnoreUnsupportedFields"))
			{
				if (!property.IsQuery())
					IgnoreQboeWarnings = property.GetBool();
				else
					return "" + IgnoreQboeWarnings;
			}
			else if (property.Matches("sslacceptservercert"))
			{
				// The raw string is stored as certificate bytes; the query converts the bytes back
				// to a string.
				if (!property.IsQuery())
					CertificateBytes = ByteUtil.ToBytes(property.GetRaw());
				else
					return ByteUtil.GetString(CertificateBytes);
			}
			else if (property.Matches("QBOpenCompanyFile"))
			{
				return GetCompanyFile();
			}
			else if (property.Matches("sslacceptservercertfile"))
			{
				if (!property.IsQuery())
					LoadCertificateFile(property.GetRaw());
				else
					return "";
			}
			else if (property.Matches("SSLAcceptServerCertStoreType"))
			{
				// Each certificate-store setting reloads the certificate as soon as it is
				// assigned, using whatever other store settings are current.
				if (property.IsQuery())
					return "" + SslStoreType;

				SslStoreType = property.GetInt();
				LoadServerCertificate();

				return "";
			}
			else if (property.Matches("SSLAcceptServerCertStore"))
			{
				if (property.IsQuery())
					return SslStore;

				SslStore = property.GetString();
				LoadServerCertificate();

				return "";
			}
			else if (property.Matches("SSLAcceptServerCertStorePassword"))
			{
				if (property.IsQuery())
					return SslStorePassword;

				SslStorePassword = property.GetString();
				LoadServerCertificate();

				return "";
			}
			else if (property.Matches("SSLAcceptServerCertSubject"))
			{
				if (property.IsQuery())
					return SslSubject;

				SslSubject = property.GetString();
				LoadServerCertificate();

				return "";
			}
			else if (property.Matches("DebugTrace"))
			{
				if (!property.IsQuery())
					SetDebugTrace(property.GetBool());
				else
					return (ApplyMasterThread() ? "True" : "False");
			}
			else if (property.Matches("EnforceMaxLength"))
			{
				if (!property.IsQuery())
					SetEnforceMaxLength(property.GetBool());
				else
					return (RethrowPendingError() ? "True" : "False");
			}
			else if (property.Matches("qboeposturl"))
			{
				if (!property.IsQuery())
					PostUrl = property.GetString();
				else
					return PostUrl;
			}
			else if (property.Matches("qboeloginurl"))
			{
				if (!property.IsQuery())
					LoginUrl = property.GetString();
				else
					return LoginUrl;
			}
			else if (property.Matches("qboeabsoluteloginurl"))
			{
				if (!property.IsQuery())
					AbsoluteLoginUrl = property.GetString();
				else
					return AbsoluteLoginUrl;
			}
			else if (property.Matches("qbconnectionmode"))
			{
				if (!property.IsQuery())
					SetConnectionMode(property.GetInt());
				else
					return "" + GetConnectionMode();
			}
			else if (property.Matches("UseNewRateUpdatePriority"))
			{
				if (!property.IsQuery())
					UseNewRateUpdatePriority = property.GetBool();
				else
					return UseNewRateUpdatePriority ? "True" : "False";
			}
			else if (property.Matches("GetHighestVersion"))
			{
				// Takes the last line of the trimmed version list as the highest version. This
				// relies on the list being in ascending order, one version per line.
				string supportedVersions = GetSupportedQbxmlVersions();
				supportedVersions = supportedVersions.Trim();
				int lnTmp = supportedVersions.LastIndexOf("\n");
				return ByteUtil.Mid(supportedVersions, lnTmp + 1);
			}
			else if (property.Matches("GetRequestProcessorDLLVersion"))
			{
				return GetRequestProcessorDllVersion();
			}
			else if (property.Matches("GetSupportedVersions"))
			{
				return GetSupportedQbxmlVersions();
			}
			else if (property.Matches("AuthFlags"))
			{
				if (property.IsQuery())
					return "" + Engine.GetAuthFlags();

				Engine.SetAuthFlags(property.GetInt());
				return "";
			}
			else if (property.Matches("IsReadOnly"))
			{
				if (property.IsQuery())
					return Engine.GetReadOnly() ? "True" : "False";

				Engine.SetReadOnly(property.GetBool());
				return "";
			}
			else if (property.Matches("UnattendedModePref"))
			{
				if (property.IsQuery())
					return Engine.GetUnattendedModePref();

				Engine.SetUnattendedModePref(property.GetString());
				return "";
			}
			else if (property.Matches("PersonalDataPref"))
			{
				if (property.IsQuery())
					return Engine.GetPersonalDataPref();

				Engine.SetPersonalDataPref(property.GetString());
				return "";
			}
			else if (property.Matches("StopOnError"))
			{
				if (property.IsQuery())
					return StopOnError ? "True" : "False";

				StopOnError = property.GetBool();
				return "";
			}
			else if (property.Matches("RecordToFile"))
			{
				if (property.IsQuery())
					return Engine.GetRecordToFile();

				Engine.SetRecordToFile(property.GetString());
			}
			else if (property.Matches("QBOEFinalSessionTicket"))
			{
				if (property.IsQuery())
					return FinalSessionTicket;

				// Setting the final ticket also writes it into the connection string, which
				// switches later requests to the online route.
				FinalSessionTicket = property.GetString();
				SetConnectionStringValue("QBOEFinalSessionTicket", FinalSessionTicket);
			}
			else if (property.Matches("QBPOS"))
			{
				if (property.IsQuery())
					return "" + GetConfigString();

				SetQbPosMode(property.GetBool());
			}
			else if (property.Matches("QBPOSVersion"))
			{
				if (property.IsQuery())
					return "" + Engine.GetQbPosVersion();

				Engine.SetQbPosVersion(property.GetString());
			}
			else if (property.Matches("QBPOSPractice"))
			{
				if (property.IsQuery())
					return "" + Engine.GetQbPosPractice();

				Engine.SetQbPosPractice(property.GetBool());
			}
			else if (property.Matches("DelayAfterOpen"))
			{
				if (property.IsQuery())
					return "" + Engine.GetDelayAfterOpen();

				Engine.SetDelayAfterOpen(property.GetInt());
			}
			else if (property.Matches("AllowForceClose"))
			{
				if (property.IsQuery())
					return "" + Engine.GetAllowForceClose();

				Engine.SetAllowForceClose(property.GetBool());
			}
			else if (property.Matches("UserAgent"))
			{
				if (property.IsQuery())
					return Engine.GetUserAgent();

				Engine.SetUserAgent(property.GetString());
			}
			else if (property.Matches("UseHKCU"))
			{
				if (property.IsQuery())
					return connection.UseHkcu ? "True" : "False";

				// Chooses HKCU instead of HKLM for the registry lookups made during
				// local-connection parsing.
				connection.UseHkcu = property.GetBool();
			}
			else if (property.Matches("WarningCodes"))
			{
				if (property.IsQuery())
					return warningCodes;

				warningCodes = property.GetString();
			}
			else
				return base.ReadProperty(property);

			return "";
		}

		/// <summary>
		/// Sets one of four fields by case-insensitive name. Any other name throws 401. The
		/// connection mode value is converted with ByteUtil.ToInt.
		/// </summary>
		public virtual void SetSpecialField(string field, string value)
		{
			if (field.ToLower().Equals("qboeposturl"))
			{
				PostUrl = value;
			}
			else if (field.ToLower().Equals("qboeloginurl"))
			{
				LoginUrl = value;
			}
			else if (field.ToLower().Equals("qboeabsoluteloginurl"))
			{
				AbsoluteLoginUrl = value;
			}
			else if (field.ToLower().Equals("qbconnectionmode"))
			{
				SetConnectionMode(ByteUtil.ToInt(value)); 
			}
			else
				throw new QbException(401, field + " may not be accessed by SetSpecialField");
		}

		/// <summary>
		/// Only the three URL fields can be read here; any other name, including qbconnectionmode,
		/// throws 401.
		/// </summary>
		public virtual string GetSpecialField(string field)
		{
			if (field.ToLower().Equals("qboeposturl"))
				return PostUrl;
			else if (field.ToLower().Equals("qboeloginurl"))
				return LoginUrl;
			else if (field.ToLower().Equals("qboeabsoluteloginurl"))
				return AbsoluteLoginUrl;
			else
				throw new QbException(401, field + " may not be accessed by GetSpecialField");
		}
		#endregion

		#region Connection Management Methods
		/// <summary>
		/// Counter 1 asks the engine for the open company file. A CryptoException gives "", while
		/// other exceptions still reach the caller.
		/// </summary>
		public string GetCompanyFile()
		{
			string openFileName = "";

			try
			{
				openFileName = ExecuteRequest("x", 1);
			}
			catch (CryptoException)
			{
				openFileName = "";
			}

			return openFileName;
		}

		internal string GetRequestProcessorDllVersion()
		{
			string dllVersion = ExecuteRequest("GET DLL VERSION", 103);
			return dllVersion;
		}

		internal string GetSupportedQbxmlVersions()
		{
			string versionList = ExecuteRequest("GET QBXML VERSION LIST", 104).Trim();
			return versionList;
		}

		/// <summary>
		/// Renews the message set id only after a request succeeds, so a failed request keeps its
		/// id.
		/// </summary>
		protected internal string ProcessRequest(string request)
		{
			string response = ExecuteRequest(request, 0);
			RenewMessageSetId();

			return response;
		}

		/// <summary>
		/// Replies that start with "Error:" carry a numeric code after the prefix; it is mapped by
		/// CreateErrorForCode and thrown. An unparsable code becomes 777. Null, empty or short
		/// replies are accepted as data.
		/// </summary>
		private void CheckResponse(string response, int counter)
		{
			if (response == null)
				return;
			if (response.Equals(""))
				return;
			if (response.Length < 6)
				return;

			if (ByteUtil.Range(response, 0, 6).Equals("Error:"))
			{
				int errorCode;
				try
				{
					errorCode = Int32.Parse(ByteUtil.Mid(response, 7));
				}
				catch (Exception)
				{
					throw new QbException(777, "parsing error");
				}

				throw CreateErrorForCode(errorCode, response);
			}
		}

		/// <summary>
		/// POS replies have the form "Error: &lt;code&gt; &lt;message&gt;"; when there is no space
		/// after the code, the message is "Unknown error.". Code -4 is turned into 660 with
		/// Engine.MessageText.
		/// </summary>
		private void CheckPosResponse(string response, int counter)
		{
			if (response == null)
				return;
			if (response.Equals(""))
				return;
			if (response.Length < 6)
				return;

			if (ByteUtil.Range(response, 0, 6).Equals("Error:"))
			{
				string posError = "";
				int errorCode;
				try
				{
					int newSpace = response.IndexOf(" ", 7);
					if (newSpace == -1)
					{
						errorCode = Int32.Parse(ByteUtil.Mid(response, 7));
						posError = "Unknown error.";
					}
					else
					{
						errorCode = Int32.Parse(ByteUtil.Range(response, 7, newSpace));
						posError = ByteUtil.Mid(response, newSpace + 1);
					}

					if (errorCode == -4)
					{
						errorCode = 660;
						posError = "QBPOS Error: " + errorCode + " (" + Engine.MessageText + ").";
					}
				}
				catch (Exception)
				{
					throw new QbException(777, "parsing error");
				}

				throw new QbException(errorCode, posError);
			}
		}

		/// <summary>
		/// Desktop and remote routes open the connection with counter 101. The online route gets a
		/// ticket instead: a desktop sign-on when no preliminary ticket exists, otherwise the HTTP
		/// exchange for the final ticket.
		/// </summary>
		public void VerifyConnection()
		{
			if (!GetRecordToFile())
			{
				ExecuteRequest(".", 101);
			}
			else
			{
				if (PreliminarySessionTicket.Equals(""))
					RequestSessionTicket();
				else
					RequestFinalSessionTicket();

				if (GetVersion().IndexOf("CA") != -1 && GetVersion().IndexOf("UK") != -1
					&& GetVersion().IndexOf("OZ") != -1)
				{
					if (!IsVersionAtMost("3.0"))
						SetVersion("3.0");
				}
			}
		}

		/// <summary>
		/// Does nothing on the online route. Otherwise it closes with counter 102, and on the local
		/// desktop route (no Url) it also removes the connection ticket from the connection string.
		/// </summary>
		public void CloseConnection()
		{
			if (GetRecordToFile())
				return;

			ExecuteRequest(".", 102);
			if (Url.Equals(""))
				RemoveConnectionTicket();
		}

		/// <summary>
		/// Refuses a nested call while Busy is set, and clears Busy in finally so a failure does
		/// not leave the session locked. Each call reparses the connection string, chooses the
		/// online, local desktop or remote Url route, and then checks the reply in the matching
		/// mode.
		/// </summary>
		protected internal string ExecuteRequest(string request, int counter)
		{
			if (connection.Busy)
				throw new QbException(732, "Busy interacting with QuickBooks.");

			string response = "";

			try
			{
				connection.Busy = true;
				Initialize(false);

				if (GetRecordToFile())
				{
					response = Engine.PostOnline(request, PostUrl);
				}
				else if (Url.Equals(""))
				{
					// The local desktop route passes UserDsMode and no credentials.
					response = Engine.Send(request, counter, connection.ApplicationId, applicationName,
						connection.CompanyFile, connection.ConnectionMode, UserDsMode, DelayAfterClose, Version);
				}
				else
				{
					// The remote route adds credentials, timeout, certificate and the
					// local-connection flag.
					response = Engine.Send(request, counter, Url, connection.User, connection.Password, TimeoutMs,
						connection.ApplicationId, applicationName, connection.CompanyFile, connection.ConnectionMode,
						DelayAfterClose, Version, CertificateBytes, connection.UseLocalConnection);
				}

				if (GetConfigString())
					CheckPosResponse(response, counter);
				else
					CheckResponse(response, counter);
			}
			finally
			{
				connection.Busy = false;
			}

			return response;
		}
		#endregion
	}
}
