using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace rqo240H
{
	/// <summary>
	/// The QuickBooks request processor, reached by late binding through its COM ProgID: open the
	/// connection, begin a session on a company file, process requests, read the current file and
	/// the versions, end the session and close. A failure is kept as its HRESULT (GetLastError) and message
	/// (GetLastMessage), not thrown; a ProgID that is not registered gives REGDB_E_CLASSNOTREG.
	/// </summary>
	internal abstract class RequestProcessor
	{
		private readonly string progId;
		protected object processor;
		protected int lastError;
		protected string lastMessage = "";
		protected int authFlags;
		protected bool readOnly;
		protected int unattendedModePref = 2;
		protected int personalDataPref = 2;
		protected bool remote;
		protected string posVersion = "";
		protected bool practice;
		protected string computerName = Environment.MachineName;

		protected RequestProcessor(string progId)
		{
			this.progId = progId;
		}

		public void SetAuthFlags(int flags) { authFlags = flags; }
		public void SetReadOnly(bool value) { readOnly = value; }
		public void SetUnattendedModePref(int pref) { unattendedModePref = pref; }
		public void SetPersonalDataPref(int pref) { personalDataPref = pref; }
		public void SetRemote(bool value) { remote = value; }
		public void SetPosVersion(string version) { posVersion = version; }
		public void SetPractice(bool value) { practice = value; }
		public void SetComputerName(string name) { computerName = name; }

		public int GetLastError() { return lastError; }
		public string GetLastMessage() { return lastMessage; }

		protected object Invoke(object target, string name, BindingFlags kind, params object[] args)
		{
			try
			{
				if (processor == null)
				{
					Type type = Type.GetTypeFromProgID(progId);
					if (type == null)
					{
						lastError = unchecked((int) 0x80040154);
						lastMessage = "Class not registered: " + progId;
						return null;
					}
					processor = Activator.CreateInstance(type);
				}
				object on = target ?? processor;
				return on.GetType().InvokeMember(name, kind, null, on, args);
			}
			catch (Exception ex)
			{
				Exception cause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
				lastError = cause is COMException ? ((COMException) cause).ErrorCode : -1;
				lastMessage = cause.Message;
				return null;
			}
		}

		protected object Call(string name, params object[] args)
		{
			return Invoke(null, name, BindingFlags.InvokeMethod, args);
		}

		public virtual void OpenConnection(string appId, string appName)
		{
			lastError = 0;
			Call("OpenConnection", appId, appName);
		}

		/// <summary>Modes 1 single user, 2 multi user, 3 either become the processor's 0, 1, 2.</summary>
		public virtual string BeginSession(string companyFile, int mode)
		{
			return Call("BeginSession", companyFile, mode - 1) as string ?? "";
		}

		public string ProcessRequest(string ticket, string request)
		{
			return Call("ProcessRequest", ticket, request) as string ?? "";
		}

		public string GetCurrentCompanyFileName(string ticket)
		{
			return Call("GetCurrentCompanyFileName", ticket) as string ?? "";
		}

		public void gg(string ticket)
		{
			Call("EndSession", ticket);
		}

		public void CloseConnection()
		{
			Call("CloseConnection");
		}

		public void Release()
		{
			if (processor != null && Marshal.IsComObject(processor))
			{
				Marshal.ReleaseComObject(processor);
			}
			processor = null;
		}

		public int GetMajorVersion()
		{
			object major = Invoke(null, "MajorVersion", BindingFlags.GetProperty);
			return major == null ? -1 : Convert.ToInt32(major);
		}

		public int GetMinorVersion()
		{
			object minor = Invoke(null, "MinorVersion", BindingFlags.GetProperty);
			return minor == null ? -1 : Convert.ToInt32(minor);
		}

		/// <summary>The versions the session supports, each followed by '\n'.</summary>
		public string GetVersionsForSession(string ticket)
		{
			string lines = "";
			string[] versions = Call("QBXMLVersionsForSession", ticket) as string[];
			if (versions != null)
			{
				foreach (string version in versions)
				{
					lines = lines + version + '\n';
				}
			}
			return lines;
		}
	}
}
