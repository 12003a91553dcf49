/*
 * Runs XML requests on a dedicated single-threaded-apartment worker thread by one of three routes:
 * a local request processor that can keep a session open, an HTTP post to a remote connector with
 * custom headers, or a plain HTTP post. Each public Send method copies its inputs into fields,
 * starts the worker when needed, sets pendingAction to the code the worker dispatches on, and
 * blocks in WaitForResult until the worker resets that code to 0 and leaves its reply in result.
 * The session ticket, the processor and the timeout deadlines carry over between calls, so a later
 * SendToRequestProcessor can reuse a session an earlier one opened. Failures come back as strings
 * starting with "Error:" rather than as exceptions.
 */
using System;
using System.Threading;
namespace rqo240H
{
	internal sealed class QbxmlTransport: TransportEvents
	{
		/// <summary>
		/// This and the following fields hold the inputs of the current Send call; the calling
		/// thread writes them before setting pendingAction and the worker reads them.
		/// </summary>
		private string requestXml;
		private string applicationId;
		private string applicationName;
		private string companyFile;
		/// <summary>
		/// Reply the worker leaves for WaitForResult; a close action (4) does not assign it, so
		/// that call returns whatever the previous action left here.
		/// </summary>
		private string result;
		/// <summary>
		/// Detail text of the last HTTP failure; both post methods set it whenever they return
		/// "Error: -4".
		/// </summary>
		internal string lastErrorText = "";
		private string qbxmlVersion = "";
		private string recordToFile = "";
		private string postUrl = "";
		private string connectorUrl;
		private string user;
		private string password;
		/// <summary>
		/// Set by Interrupt; WaitForResult then returns a fixed error string instead of result.
		/// </summary>
		private bool cancelled;
		/// <summary>
		/// Remote connector HTTP timeout in seconds; 0 falls back to 30.
		/// </summary>
		private int timeout;
		private int interactionType;
		private int connectionMode;
		/// <summary>
		/// Milliseconds CloseSession sleeps after closing the connection and before Release.
		/// </summary>
		private int closeDelay;
		private ConfigurableComponent component;
		/// <summary>
		/// Certificate that OnServerCertificate accepts, given either as raw bytes or as PEM or
		/// base64 text.
		/// </summary>
		private byte[] trustedCertificate;
		public void SetAuthFlags(int flags)
		{
			authFlags = flags;
		}
		public int GetAuthFlags()
		{
			return authFlags;
		}
		public void SetReadOnly(bool value)
		{
			openFlag = value;
		}
		public bool GetReadOnly()
		{
			return openFlag;
		}
		public void SetUserAgent(string value)
		{
			userAgent = value;
		}
		public string GetUserAgent()
		{
			return userAgent;
		}
		/// <summary>
		/// Lock shared by the caller and the worker; only the two-argument constructor sets it.
		/// </summary>
		private object syncRoot;
		private System.Threading.Thread worker;
		private string userAgent = "Sample Vendor QuickBooks Integrator - www.vendor.example";
		/// <summary>
		/// Work code for the worker: 0 idle, 1 local request, 2 remote connector post, 3 open
		/// session, 4 close session, 5 plain HTTP post; the worker sets it back to 0 when done.
		/// </summary>
		private int pendingAction = 0;
		private int authFlags = 0;
		private bool openFlag = false;
		/// <summary>
		/// 2 means optional and 1 required; OpenSession passes the number to the processor as is.
		/// </summary>
		private int unattendedModePref = 2;
		/// <summary>
		/// Matching ignores case, so "UMPREQUIRED" selects 1; null or any other text leaves the
		/// current value unchanged.
		/// </summary>
		public void SetUnattendedModePref(string value)
		{
			value = value == null ? "" : value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			if (value.Equals("umpoptional"))
			{
				unattendedModePref = 2;
			}
			else if (value.Equals("umprequired"))
			{
				unattendedModePref = 1;
			}
		}
		public string GetUnattendedModePref()
		{
			switch (unattendedModePref)
			{
				case 2:
					return "umpOptional";
				case 1:
					return "umpRequired";
				// Any unrecognized code reads back as optional.
				default:
					return "umpOptional";
			}
		}
		/// <summary>
		/// 3 not needed, 2 optional, 1 required; the setter below parses with the same rules as the
		/// unattended mode setter.
		/// </summary>
		private int personalDataPref = 2;
		public void SetPersonalDataPref(string value)
		{
			value = value == null ? "" : value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			if (value.Equals("pdpnotneeded"))
			{
				personalDataPref = 3;
			}
			else if (value.Equals("pdpoptional"))
			{
				personalDataPref = 2;
			}
			else if (value.Equals("pdprequired"))
			{
				personalDataPref = 1;
			}
		}
		public string GetPersonalDataPref()
		{
			switch (personalDataPref)
			{
				case 3:
					return "pdpNotNeeded";
				case 2:
					return "pdpOptional";
				case 1:
					return "pdpRequired";
				default:
					return "pdpOptional";
			}
		}
		private bool pointOfSale = false;
		public void SetPointOfSale(bool value)
		{
			pointOfSale = value;
		}
		public bool IsPointOfSale()
		{
			return pointOfSale;
		}
		private string posVersion = "11";
		public void SetPosVersion(string value)
		{
			posVersion = value;
		}
		public string GetPosVersion()
		{
			return posVersion;
		}
		private string posComputerName = "";
		public void SetPosComputerName(string value)
		{
			posComputerName = value;
		}
		public string GetPosComputerName()
		{
			return posComputerName;
		}
		private bool posPractice = false;
		public void SetPosPractice(bool value)
		{
			posPractice = value;
		}
		public bool GetPosPractice()
		{
			return posPractice;
		}
		/// <summary>
		/// Passed to processor.SetRemote in OpenSession; comes from the flag argument of
		/// SendToRequestProcessor.
		/// </summary>
		private bool connectFlag = false;
		/// <summary>
		/// When true, OnServerCertificate accepts every server certificate.
		/// </summary>
		private bool acceptAnyCertificate = false;
		/// <summary>
		/// Milliseconds OpenSession sleeps after the session begins; a positive value is also sent
		/// to the remote connector as a header.
		/// </summary>
		private int delayAfterOpen = 0;
		public int GetDelayAfterOpen()
		{
			return delayAfterOpen;
		}
		public void SetDelayAfterOpen(int value)
		{
			delayAfterOpen = value;
		}
		public void SetRecordToFile(string value)
		{
			recordToFile = value;
		}
		public string GetRecordToFile()
		{
			return recordToFile;
		}
		/// <summary>
		/// Used only for the X-AllowForceClose header on remote connector posts.
		/// </summary>
		private bool allowForceClose = false;
		public void SetAllowForceClose(bool value)
		{
			allowForceClose = value;
		}
		public bool GetAllowForceClose()
		{
			return allowForceClose;
		}
		public QbxmlTransport()
		{
		}
		/// <summary>
		/// The lock object is shared with the worker thread; owner becomes component only when it
		/// is a ConfigurableComponent.
		/// </summary>
		public QbxmlTransport(object lockObject, object owner)
		{
			syncRoot = lockObject;
			SetComponent(owner);
		}
		/// <summary>
		/// Both timeouts are stored in milliseconds and exposed in seconds:
		/// SetPersistentTimeout(30) stores 30000 and this getter returns 30.
		/// </summary>
		public int GetPersistentTimeout()
		{
			return persistentTimeout / 1000;
		}
		public void SetPersistentTimeout(int seconds)
		{
			persistentTimeout = seconds * 1000;
		}
		public int GetConnectionTimeout()
		{
			return connectionTimeout / 1000;
		}
		public void SetConnectionTimeout(int seconds)
		{
			connectionTimeout = seconds * 1000;
		}
		/// <summary>
		/// Keeps the worker loop alive; cleared after a reply unless a session ticket stays open.
		/// </summary>
		private bool running = false;
		/// <summary>
		/// Its concrete type follows point-of-sale mode and the qbXML version, as chosen by
		/// EnsureProcessor.
		/// </summary>
		private RequestProcessor processor = null;
		/// <summary>
		/// Empty means no open session; a non-empty ticket keeps the worker running between calls.
		/// </summary>
		private string ticket = "";
		public string GetTicket()
		{
			return ticket;
		}
		/// <summary>
		/// Error string from the last OpenSession attempt, which ProcessRequest returns when
		/// opening fails.
		/// </summary>
		private string lastError = "";
		/// <summary>
		/// Clears pendingAction before the thread starts so the new worker cannot run a stale code;
		/// the caller sets the real code afterwards. The apartment state has to be set before
		/// Start.
		/// </summary>
		private void StartWorker()
		{
			pendingAction = 0;
			running = true;
			worker = new System.Threading.Thread(new System.Threading.ThreadStart(this.RunWorker));
			worker.ApartmentState = System.Threading.ApartmentState.STA;
			worker.Start();
		}
		/// <summary>
		/// Calls PulseAll on syncRoot, then waits in 100 ms slices until the worker has reset
		/// pendingAction to 0, either after finishing the action or after being interrupted.
		/// </summary>
		private string WaitForResult()
		{
			lock (syncRoot)
			{
				WorkerSignal.PulseAll(syncRoot);
				while (pendingAction != 0)
				{
					WorkerSignal.Wait(syncRoot, 100);
				}
			}
			// After Interrupt, a fixed error code replaces whatever the worker produced.
			if (cancelled)
			{
				return "Error: " + 12345;
			}
			return result;
		}
		/// <summary>
		/// Timeout lengths in milliseconds and the TickCount deadlines ResetTimeouts derives from
		/// them; 0 disables each check.
		/// </summary>
		private int persistentTimeout = 0;
		private int persistentDeadline = 0;
		private int connectionTimeout = 0;
		private int connectionDeadline = 0;
		private void SetComponent(object owner)
		{
			if (owner is ConfigurableComponent)
			{
				component = (ConfigurableComponent) owner;
			}
			else
			{
				component = null;
			}
		}
		/// <summary>
		/// Messages reach the owner only when it is a QbxmlSession; otherwise they are dropped.
		/// </summary>
		private void Log(string message)
		{
			if (component != null && component is QbxmlSession)
			{
				((QbxmlSession) component).ReportRequestText(message);
			}
		}
		/// <summary>
		/// Logging of full request and response bodies follows the owner's debug trace setting.
		/// </summary>
		private bool IsVerbose()
		{
			if (component != null && component is QbxmlSession)
			{
				return ((QbxmlSession) component).GetDebugTrace();
			}
			return false;
		}
		/// <summary>
		/// Always starts a fresh worker and stops it after the reply, because a plain post holds no
		/// session.
		/// </summary>
		public string SendOnline(string request, string url)
		{
			cancelled = false;
			requestXml = request;
			postUrl = url;
			StartWorker();
			pendingAction = 5;
			string reply = WaitForResult();
			running = false;
			return reply;
		}
		/// <summary>
		/// Copies every connection setting into fields for PostToRemoteConnector and runs it once
		/// on a fresh worker, which stops after the reply.
		/// </summary>
		public string SendToRemoteConnector(string request, int interaction, string url, string userName, string userPassword, int timeoutSeconds, string appId, string appName, string file, int mode, int delay, string version, byte[] certificate, bool acceptAny)
		{
			cancelled = false;
			requestXml = request;
			interactionType = interaction;
			connectorUrl = url;
			user = userName;
			password = userPassword;
			timeout = timeoutSeconds;
			applicationId = appId;
			applicationName = appName;
			companyFile = file;
			connectionMode = mode;
			closeDelay = delay;
			qbxmlVersion = version;
			trustedCertificate = certificate;
			acceptAnyCertificate = acceptAny;
			StartWorker();
			pendingAction = 2;
			string reply = WaitForResult();
			running = false;
			return reply;
		}
		/// <summary>
		/// Reuses the open session when identity and mode match and closes it first otherwise.
		/// Interaction 101 maps to opening a session, 102 to closing it, and every other value to
		/// ProcessRequest.
		/// </summary>
		public string SendToRequestProcessor(string request, int interaction, string appId, string appName, string file, int mode, bool flag, int delay, string version)
		{
			cancelled = false;
			// This close runs on the calling thread, before the new settings overwrite the fields
			// NeedsReconnect compares against.
			if (NeedsReconnect(interaction, appId, appName, file, mode, version))
			{
				Log("Need to close old persistent connection.");
				this.CloseSession();
			}
			requestXml = request;
			interactionType = interaction;
			applicationId = appId;
			applicationName = appName;
			companyFile = file;
			connectionMode = mode;
			closeDelay = delay;
			qbxmlVersion = version;
			connectFlag = flag;
			// While a ticket is held, the worker from an earlier call is still looping, so only a
			// sessionless call starts a new one.
			if (ticket.Equals(""))
			{
				StartWorker();
			}
			if (interaction == 101)
			{
				pendingAction = 3;
			}
			else if (interaction == 102)
			{
				pendingAction = 4;
			}
			else
			{
				pendingAction = 1;
			}
			string reply = WaitForResult();
			// The ticket is checked again after the action: if the action left a session open the
			// worker keeps running, and if it closed one the worker is stopped.
			if (ticket.Equals(""))
			{
				running = false;
			}
			return reply;
		}
		/// <summary>
		/// Thread.Interrupt makes the worker throw ThreadInterruptedException at its next wait or
		/// sleep, and RunWorker catches that to end the loop.
		/// </summary>
		public void Interrupt()
		{
			cancelled = true;
			if (worker != null)
				worker.Interrupt();
		}
		/// <summary>
		/// Holds syncRoot for the whole loop; each 100 ms wait releases it so WaitForResult can
		/// check pendingAction between passes. Each pass runs at most one action, resets the code
		/// to 0 and pulses the waiting caller.
		/// </summary>
		public void RunWorker()
		{
			try
			{
				lock (syncRoot)
				{
					while (running)
					{
						if (pendingAction != 0)
						{
							switch (pendingAction)
							{
								case 1:
									result = ProcessRequest();
									break;
								case 2:
									result = PostToRemoteConnector();
									break;
								case 3:
									result = OpenSession();
									break;
								case 4:
									this.CloseSession();
									break;
								case 5:
									result = PostHttp();
									break;
							}
							pendingAction = 0;
						}
						WorkerSignal.PulseAll(syncRoot);
						WorkerSignal.Wait(syncRoot, 100);
					}
				}
			}
			catch (System.Threading.ThreadInterruptedException)
			{
				// Clearing the code lets WaitForResult stop waiting; the thread then ends.
				pendingAction = 0;
			}
		}
		/// <summary>
		/// Outside point-of-sale mode, ranks the two desktop processors as level 1 and level 2 and
		/// keeps the current one when its level meets what the version needs. A level 2 processor
		/// therefore also serves versions that need only level 1. A versions IsVersionAtLeast
		/// places at 3.0 or above needs level 2, and a lower level makes it close the session and
		/// create a QbxmlRequestProcessor2.
		/// </summary>
		private void EnsureProcessor()
		{
			if (!pointOfSale)
			{
				int current = 0;
				if (processor != null)
				{
					if (processor is QbxmlRequestProcessor)
					{
						current = 1;
					}
					else if (processor is QbxmlRequestProcessor2)
					{
						current = 2;
					}
				}
				int required = 1;
				if (QbxmlSession.IsVersionAtLeast(qbxmlVersion, "3.0"))
				{
					required = 2;
				}
				// An empty version also needs level 2.
				if (qbxmlVersion.Length == 0)
				{
					required = 2;
				}
				if (current >= required)
				{
					return;
				}
				if (processor != null)
				{
					this.CloseSession();
				}
				if (required == 1)
				{
					processor = new QbxmlRequestProcessor();
				}
				else if (required == 2)
				{
					processor = new QbxmlRequestProcessor2();
				}
			}
			else
			{
				// In point-of-sale mode, a desktop processor is closed and discarded before a
				// PosRequestProcessor is created.
				if (processor != null && !(processor is PosRequestProcessor))
				{
					this.CloseSession();
					processor = null;
				}
				if (processor == null)
				{
					processor = new PosRequestProcessor();
				}
			}
		}
		/// <summary>
		/// Closes the session only when a timeout is configured, a completed interaction has set a
		/// deadline, a ticket is held, and TickCount has passed the deadline.
		/// </summary>
		public void CloseIfPersistentTimedOut()
		{
			if (persistentTimeout != 0 && persistentDeadline != 0 && ticket.Length != 0 && System.Environment.TickCount > persistentDeadline)
			{
				Log("QuickBooks persistent connection timeout. Closing the connection/session.");
				this.CloseSession();
			}
		}
		/// <summary>
		/// Same test as the persistent check, using the connection deadline.
		/// </summary>
		public void CloseIfConnectionTimedOut()
		{
			if (connectionTimeout != 0 && connectionDeadline != 0 && ticket.Length != 0 && System.Environment.TickCount > connectionDeadline)
			{
				Log("QuickBooks connection timeout. Closing the connection/session.");
				this.CloseSession();
			}
		}
		/// <summary>
		/// Returns true when a held session cannot serve the new call. That is the case for a
		/// different application id, name, company file or mode, compared exactly and
		/// case-sensitively, or, outside point-of-sale mode, for a processor below the level the
		/// stored qbXML version needs. With no ticket, or for a close request (102), it returns
		/// false.
		/// </summary>
		private bool NeedsReconnect(int interaction, string appId, string appName, string file, int mode, string version)
		{
			if (ticket.Length == 0)
			{
				return false;
			}
			if (interaction == 102)
			{
				return false;
			}
			if (!appId.Equals(applicationId))
			{
				return true;
			}
			if (!appName.Equals(applicationName))
			{
				return true;
			}
			if (!file.Equals(companyFile))
			{
				return true;
			}
			if (mode != connectionMode)
			{
				return true;
			}
			if (!pointOfSale)
			{
				int current = 0;
				if (processor != null)
				{
					if (processor is QbxmlRequestProcessor)
					{
						current = 1;
					}
					else if (processor is QbxmlRequestProcessor2)
					{
						current = 2;
					}
				}
				int required = 1;
				if (QbxmlSession.IsVersionAtLeast(qbxmlVersion, "3.0"))
				{
					required = 2;
				}
				if (qbxmlVersion.Length == 0)
				{
					required = 2;
				}
				if (current < required)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Moves both deadlines forward from now after each interaction: with persistentTimeout
		/// 60000 and TickCount 1000000 the deadline becomes 1060000. A timeout of 0 clears its
		/// deadline, which disables that check.
		/// </summary>
		private void ResetTimeouts()
		{
			if (persistentTimeout > 0)
			{
				persistentDeadline = System.Environment.TickCount + persistentTimeout;
			}
			else
			{
				persistentDeadline = 0;
			}
			if (connectionTimeout > 0)
			{
				connectionDeadline = System.Environment.TickCount + connectionTimeout;
			}
			else
			{
				connectionDeadline = 0;
			}
		}
		/// <summary>
		/// Configures a processor from the stored preferences, opens the connection, then begins a
		/// session on the company file and keeps the ticket. Returns "" on success, or "Error:
		/// &lt;code&gt;" with the processor's message appended in point-of-sale mode. On failure
		/// the processor is dropped, and a failed session start closes the connection first.
		/// </summary>
		public string OpenSession()
		{
			EnsureProcessor();
			lastError = "";
			processor.SetAuthFlags(authFlags);
			processor.SetReadOnly(openFlag);
			processor.SetUnattendedModePref(unattendedModePref);
			processor.SetPersonalDataPref(personalDataPref);
			processor.SetRemote(connectFlag);
			if (pointOfSale)
			{
				processor.SetPosVersion(posVersion);
				processor.SetPractice(posPractice);
				if (posComputerName.Length > 0)
				{
					processor.SetComputerName(posComputerName);
				}
			}
			string appId = applicationId;
			if (pointOfSale && appId.Length == 0)
			{
				appId = "POSAppID";
			}
			processor.OpenConnection(appId, applicationName);
			if (processor.GetLastError() != 0)
			{
				if (!this.IsPointOfSale())
				{
					lastError = "Error: " + processor.GetLastError();
				}
				else
				{
					lastError = "Error: " + processor.GetLastError() + " " + processor.GetLastMessage();
				}
				processor = null;
				return lastError;
			}
			Log("Connection to QuickBooks opened.");
			ticket = processor.BeginSession(companyFile, connectionMode);
			if (processor.GetLastError() != 0)
			{
				if (!this.IsPointOfSale())
				{
					lastError = "Error: " + processor.GetLastError();
				}
				else
				{
					lastError = "Error: " + processor.GetLastError() + " " + processor.GetLastMessage();
				}
				processor.CloseConnection();
				processor = null;
				return lastError;
			}
			if (delayAfterOpen > 0)
			{
				// Thread.Sleep takes milliseconds, so delayAfterOpen is a millisecond value.
				System.Threading.Thread.Sleep(delayAfterOpen);
			}
			Log("Session with company file opened.");
			return "";
		}
		/// <summary>
		/// Does nothing without a ticket. Otherwise it calls gg with the ticket, closes the
		/// connection, clears the ticket and both deadlines, waits closeDelay ms and releases the
		/// processor, in that order.
		/// </summary>
		public void CloseSession()
		{
			if (!ticket.Equals(""))
			{
				lastError = "";
				processor.gg(ticket);
				Log("Session with company file closed.");
				processor.CloseConnection();
				Log("Connection to QuickBooks closed.");
				ticket = "";
				persistentDeadline = 0;
				connectionDeadline = 0;
				if (closeDelay > 0)
				{
					System.Threading.Thread.Sleep(closeDelay);
				}
				processor.Release();
			}
		}
		/// <summary>
		/// Opens a session on demand and closes it again at the end. The session stays open for
		/// later calls when persistentTimeout is positive and the interaction is 0, 1, 103 or 104.
		/// A processor error replaces the response with "Error: &lt;code&gt;".
		/// </summary>
		private string ProcessRequest()
		{
			string response = "";
			// Only a session this call opens is closed at the end; a session already held is left
			// open.
			bool closeAfter = ticket.Equals("");
			// Interaction 106 runs a nested interaction 1 with the company file cleared, which
			// gets the file currently open. It returns "1" only when that reply is not an error
			// and differs from the requested file after forward slashes become backslashes. For
			// example "C:/Books/a.qbw" against "C:\Books\b.qbw" gives "1". An empty requested file
			// or an error reply gives "0".
			if (interactionType == 106)
			{
				if (companyFile.Length > 0)
				{
					// Both fields are restored after the nested call so the outer call's settings
					// survive it.
					string savedFile = companyFile;
					companyFile = "";
					interactionType = 1;
					string currentFile = ProcessRequest();
					interactionType = 106;
					companyFile = savedFile;
					if (!currentFile.Contains("Error:"))
					{
						savedFile = savedFile.Replace('/', '\\');
						if (!currentFile.Equals(savedFile))
						{
							return "1";
						}
					}
				}
				return "0";
			}
			if (interactionType == 1)
			{
				// Asking for the open file passes no company file to BeginSession.
				companyFile = "";
			}
			EnsureProcessor();
			if (ticket.Equals("") && interactionType != 102)
			{
				if (!OpenSession().Equals(""))
				{
					return lastError;
				}
			}
			Log("Posting data to QuickBooks request processor.");
			switch (interactionType)
			{
				case 0:
					if (IsVerbose())
					{
						Log(requestXml);
					}
					response = processor.ProcessRequest(ticket, requestXml);
					ResetTimeouts();
					if (closeAfter && persistentTimeout > 0)
					{
						closeAfter = false;
					}
					break;
				case 1:
					response = processor.GetCurrentCompanyFileName(ticket);
					ResetTimeouts();
					if (closeAfter && persistentTimeout > 0)
					{
						closeAfter = false;
					}
					break;
				case 103:
					int major = processor.GetMajorVersion();
					int minor = processor.GetMinorVersion();
					// -1 from either getter means the version is unknown; for example, 13 and 0
					// give "13.0".
					if (minor != -1 && major != -1)
					{
						response = major + "." + minor;
					}
					else
					{
						response = "Unable to determine Request Processor DLL version.";
					}
					ResetTimeouts();
					if (closeAfter && persistentTimeout > 0)
					{
						closeAfter = false;
					}
					break;
				case 104:
					response = processor.GetVersionsForSession(ticket);
					ResetTimeouts();
					if (closeAfter && persistentTimeout > 0)
					{
						closeAfter = false;
					}
					break;
				// Unknown interaction codes return an empty response and leave closeAfter set.
				default:
					response = "";
					break;
			}
			Log("Response received from QuickBooks request processor.");
			// The error check follows every case, including 103 and the default case.
			if (processor.GetLastError() != 0)
			{
				response = "Error: " + processor.GetLastError();
			}
			if (closeAfter)
			{
				this.CloseSession();
			}
			if (IsVerbose())
			{
				Log(response);
			}
			return response;
		}
		/// <summary>
		/// Sends requestXml as UTF-8 in one HTTP post to the connector URL, with the connection
		/// settings carried as X- headers, and returns the body as text. Any exception becomes
		/// "Error: -4", with its message kept in lastErrorText.
		/// </summary>
		private string PostToRemoteConnector()
		{
			string response;
			try
			{
				HttpComponent http = new HttpComponent(this, new object());
				try
				{
					http.SetAccept("*");
				}
				catch (ComponentException)
				{
				}
				http.SetUser(user);
				http.SetPassword(password);
				http.SetTimeout(timeout != 0 ? timeout : 30);
				if (userAgent != null && userAgent.Length > 0)
				{
					http.SetUserAgent(userAgent);
				}
				// Each header ends in CRLF up to the MIC line; the headers after it start with
				// CRLF instead, so the block has no trailing line break.
				string headers = "";
				headers += "X-AcctSyncVersion: 1.0.2\r\n";
				headers = headers + "X-AcctSyncInteractionType: " + interactionType + "\r\n";
				if (applicationId != null && !applicationId.Equals(""))
				{
					headers = headers + "X-AcctSyncApplicationId: " + applicationId + "\r\n";
				}
				headers = headers + "X-AcctSyncApplicationName: " + applicationName + "\r\n";
				if (companyFile != null && !companyFile.Equals(""))
				{
					headers = headers + "X-AcctSyncCompanyFile: " + companyFile + "\r\n";
				}
				headers = headers + "X-AcctSyncConnectionMode: " + connectionMode + "\r\n";
				headers = headers + "X-QBXMLVersion: " + qbxmlVersion + "\r\n";
				headers = headers + "X-QBPOS: " + (this.IsPointOfSale() ? "True" : "False") + "\r\n";
				if (this.IsPointOfSale())
				{
					headers = headers + "X-QBPOSPractice: " + (this.GetPosPractice() ? "True" : "False") + "\r\n";
					headers = headers + "X-QBPOSVersion: " + this.GetPosVersion() + "\r\n";
				}
				if (GetDelayAfterOpen() > 0)
				{
					headers = headers + "X-DelayAfterOpen: " + GetDelayAfterOpen() + "\r\n";
				}
				// The MIC is computed over the same request text that is posted as the body.
				headers = headers + "X-AcctSyncMIC: " + MessageIntegrityCode.Compute(requestXml);
				if (authFlags != 0)
				{
					headers = headers + "\r\nX-AcctSyncAuthFlags: " + authFlags;
				}
				headers = headers + "\r\nX-AllowForceClose: " + (GetAllowForceClose() ? "True" : "False");
				http.SetOtherHeaders(headers);
				if (recordToFile != null && !recordToFile.Equals(""))
				{
					http.Config("RecordToFile=\"" + recordToFile + "\"");
				}
				// Firewall, proxy and local binding settings come from the owner only when it is a
				// QbxmlSession.
				if (component != null && component is QbxmlSession)
				{
					http.GetFirewall().SetHost(((QbxmlSession) component).firewallHost);
					http.GetFirewall().SetPassword(((QbxmlSession) component).firewallPassword);
					http.GetFirewall().SetPort(((QbxmlSession) component).firewallPort);
					http.GetFirewall().SetType(((QbxmlSession) component).firewallType);
					http.GetFirewall().SetUser(((QbxmlSession) component).firewallUser);
					http.GetProxy().SetAuthorization(((QbxmlSession) component).proxyAuthorization);
					http.GetProxy().SetPassword(((QbxmlSession) component).proxyPassword);
					http.GetProxy().SetPort(((QbxmlSession) component).proxyPort);
					http.GetProxy().SetSsl(((QbxmlSession) component).proxySsl);
					http.GetProxy().SetServer(((QbxmlSession) component).proxyServer);
					http.GetProxy().SetUser(((QbxmlSession) component).proxyUser);
					http.SetLocalHost(((QbxmlSession) component).localHost);
					http.SetLocalPort(((QbxmlSession) component).localPort);
				}
				http.SetPostData(StringHelpers.ToUtf8Bytes(requestXml));
				http.SetStartByte(0L);
				Log("Posting data to Remote Connector.");
				if (IsVerbose())
				{
					Log(requestXml);
				}
				http.Post(connectorUrl);
				Log("Response received from Remote Connector.");
				byte[] data = http.GetResponseBody();
				if (IsVerbose())
				{
					Log(this.IsPointOfSale() ? StringHelpers.AM(data) : StringHelpers.FromUtf8Bytes(data));
				}
				// A body ending in CR LF (bytes 13 and 10) loses those two bytes before
				// conversion, through oF for desktop and ow for point-of-sale; any other body is
				// converted whole.
				if (data.Length > 1 && data[data.Length - 1] == 10 && data[data.Length - 2] == 13)
				{
					if (!this.IsPointOfSale())
					{
						response = StringHelpers.oF(data, 0, data.Length - 2);
					}
					else
					{
						response = StringHelpers.ow(data, 0, data.Length - 2);
					}
				}
				else if (!this.IsPointOfSale())
				{
					response = StringHelpers.FromUtf8Bytes(data);
				}
				else
				{
					response = StringHelpers.AM(data);
				}
			}
			catch (System.Exception ex)
			{
				string message = ComponentException.MessageOf(ex);
				// The "517 Server Error: " marker is cut out and the text on both sides is kept,
				// so "x 517 Server Error: y" becomes "x y".
				string prefix = "517 Server Error: ";
				int index = message.IndexOf(prefix, System.StringComparison.Ordinal);
				if (index != -1)
				{
					message = StringHelpers.Slice(message, 0, index) + StringHelpers.SliceFrom(message, index + prefix.Length);
				}
				lastErrorText = message;
				response = "Error: -4";
			}
			return response;
		}
		/// <summary>
		/// Posts requestXml as UTF-8 to postUrl with an empty content type and returns the body
		/// decoded as UTF-8. The timeout is the owner's timeout field, or 30 when that is 0 or
		/// there is no owner.
		/// </summary>
		private string PostHttp()
		{
			HttpComponent http = null;
			string response;
			try
			{
				if (IsVerbose())
				{
					Log("Posting Data.");
					Log(requestXml);
				}
				http = new HttpComponent(this, new object());
				http.SetPostData(StringHelpers.ToUtf8Bytes(requestXml));
				http.SetStartByte(0L);
				int httpTimeout = component != null ? component.timeout : 0;
				http.SetTimeout(httpTimeout != 0 ? httpTimeout : 30);
				http.SetContentType("");
				if (recordToFile != null && !recordToFile.Equals(""))
				{
					http.Config("RecordToFile=\"" + recordToFile + "\"");
				}
				if (component != null && component is QbxmlSession)
				{
					http.GetFirewall().SetHost(((QbxmlSession) component).firewallHost);
					http.GetFirewall().SetPassword(((QbxmlSession) component).firewallPassword);
					http.GetFirewall().SetPort(((QbxmlSession) component).firewallPort);
					http.GetFirewall().SetType(((QbxmlSession) component).firewallType);
					http.GetFirewall().SetUser(((QbxmlSession) component).firewallUser);
					http.GetProxy().SetAuthorization(((QbxmlSession) component).proxyAuthorization);
					http.GetProxy().SetPassword(((QbxmlSession) component).proxyPassword);
					http.GetProxy().SetPort(((QbxmlSession) component).proxyPort);
					http.GetProxy().SetSsl(((QbxmlSession) component).proxySsl);
					http.GetProxy().SetServer(((QbxmlSession) component).proxyServer);
					http.GetProxy().SetUser(((QbxmlSession) component).proxyUser);
				}
				http.Post(postUrl);
				if (IsVerbose())
				{
					Log("Received Response.");
					Log(StringHelpers.FromUtf8Bytes(http.GetResponseBody()));
				}
				response = StringHelpers.FromUtf8Bytes(http.GetResponseBody());
			}
			catch (ComponentException ex)
			{
				// On a ComponentException, at most the first 500 characters of the response body
				// follow the error message, and the call returns "Error: -4".
				string text = StringHelpers.FromUtf8Bytes(http.GetResponseBody());
				if (text.Length > 500)
				{
					text = StringHelpers.Slice(text, 0, 500);
				}
				lastErrorText = ex.GetErrorMessage() + ": " + text;
				response = "Error: -4";
			}
			return response;
		}
		/// <summary>
		/// Status events are passed on to the owner when it is a QbxmlSession.
		/// </summary>
		public void OnStatus(string text)
		{
			if (component != null && component is QbxmlSession)
			{
				((QbxmlSession) component).ReportStatus(text);
			}
		}
		/// <summary>The DER bytes of a certificate given as its PEM text or base64 body, or null when it is neither.</summary>
		private static byte[] Der(byte[] trusted)
		{
			// Singleline lets . span lines. The BEGIN and END guards are optional, so a bare
			// base64 body is captured whole, and FromBase64String ignores the line breaks left
			// inside a PEM body.
			System.Text.RegularExpressions.Match pem = System.Text.RegularExpressions.Regex.Match(StringHelpers.FromUtf8Bytes(trusted), "^(?:.*?-----BEGIN [^-]*-----)?(.*?)(?:-----END .*)?$", System.Text.RegularExpressions.RegexOptions.Singleline);
			try
			{
				return Convert.FromBase64String(pem.Groups[1].Value.Trim());
			}
			catch (FormatException)
			{
				return null;
			}
		}
		/// <summary>
		/// accept is a one-element array used as an out flag. It is set when the presented bytes
		/// equal the trusted certificate as given or after PEM or base64 decoding, or when any
		/// certificate is accepted. It is never cleared here, and the owner sees the decision last
		/// and may change it.
		/// </summary>
		public void OnServerCertificate(byte[] certificate, string subject, string issuer, string status, bool[] accept)
		{
			if (trustedCertificate != null && (StringHelpers.BytesEqual(certificate, trustedCertificate) || StringHelpers.BytesEqual(certificate, Der(trustedCertificate))))
			{
				accept[0] = true;
			}
			if (acceptAnyCertificate)
			{
				accept[0] = true;
			}
			if (component != null && component is QbxmlSession)
			{
				((QbxmlSession) component).ReportServerCertificate(certificate, subject, issuer, status, accept);
			}
		}
	}
}
