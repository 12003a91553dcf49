using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.InteropServices;
using rqo240H;
using ZenraRa;

namespace OdbcRuntime
{
	/// <summary>
	/// An ODBC connection: the settings of its connection string, the QuickBooks session they
	/// open, its attributes and GetInfo, and the statements and descriptors made from it.
	/// </summary>
	internal sealed class ConnectionHandle : DiagnosticsHandle
	{
		private readonly EnvironmentHandle environment;
		private readonly List<DescriptorHandle> descriptors = new List<DescriptorHandle>();
		private readonly Dictionary<int, object> attributes = new Dictionary<int, object>();
		private ConnectionTrace trace;
		private string connectionString;
		private bool connected;
		private ProviderConnection session;
		private ScriptProvider provider;
		private QbxmlSession quickBooks;

		public ConnectionHandle(EnvironmentHandle environment)
		{
			this.environment = environment;
			attributes[101] = 0; // SQL_ATTR_ACCESS_MODE: read/write
			attributes[102] = 1; // SQL_ATTR_AUTOCOMMIT: on
			attributes[103] = 0; // SQL_ATTR_LOGIN_TIMEOUT
			attributes[113] = 0; // SQL_ATTR_CONNECTION_TIMEOUT
			attributes[108] = 8; // SQL_ATTR_TXN_ISOLATION: serializable
			attributes[109] = ""; // SQL_ATTR_CURRENT_CATALOG
			attributes[110] = 0; // SQL_ATTR_ODBC_CURSORS
			attributes[112] = 4096; // SQL_ATTR_PACKET_SIZE
			attributes[10014] = 0; // SQL_ATTR_METADATA_ID: the default of its statements
		}

		internal override ConnectionTrace Trace
		{
			get { return trace; }
		}

		/// <summary>The driver's connection (its settings) and its metadata and statement provider.</summary>
		internal ProviderConnection Session
		{
			get { return session; }
		}

		internal ScriptProvider Provider
		{
			get { return provider; }
		}

		/// <summary>A connection attribute that is a number.</summary>
		internal long Attribute(int attribute)
		{
			return Convert.ToInt64(attributes[attribute]);
		}

		public int AllocHandle(short handleType, IntPtr outputHandle)
		{
			BeginCall();
			DiagnosticsHandle handle;
			if (handleType == 4)
			{
				DescriptorHandle descriptor = new DescriptorHandle(this);
				descriptor.AllocType = 2; // SQL_DESC_ALLOC_USER
				descriptors.Add(descriptor);
				handle = descriptor;
			}
			else
			{
				if (!connected)
				{
					return EndCall(OdbcError.NotConnected);
				}
				handle = new StatementHandle(this);
			}
			LogTrace(LogLevel.Trace, "SQLAllocHandle", "handleType: {0}, outputHandle: {1}", new object[] { handleType, outputHandle });
			HandleError error = HandleManager.Register(handle, outputHandle);
			return error != null ? error.GetReturnCode() : EndCall(null);
		}

		/// <summary>Detaches a descriptor that is being freed.</summary>
		internal void DetachDescriptor(DescriptorHandle descriptor)
		{
			descriptors.Remove(descriptor);
		}

		public int Connect(IntPtr serverName, short nameLength1, IntPtr userName, short nameLength2, IntPtr authentication, short nameLength3, int codepage)
		{
			BeginCall();
			string dsn, user, password;
			BufferMarshal.ReadString(serverName, Bytes(nameLength1, codepage), out dsn, codepage);
			BufferMarshal.ReadString(userName, Bytes(nameLength2, codepage), out user, codepage);
			BufferMarshal.ReadString(authentication, Bytes(nameLength3, codepage), out password, codepage);
			DbConnectionStringBuilder settings = new DbConnectionStringBuilder();
			settings["DSN"] = dsn;
			if (!string.IsNullOrEmpty(user))
			{
				settings["User"] = user;
			}
			if (!string.IsNullOrEmpty(password))
			{
				settings["Password"] = password;
			}
			return EndCall(Open(settings.ConnectionString));
		}

		public int DriverConnect(IntPtr hwnd, IntPtr connStrIn, short connStrInLength, IntPtr connStrOut, short connStrOutMax, IntPtr connStrOutLength, ushort driverCompletion, int codepage)
		{
			BeginCall();
			string text;
			BufferMarshal.ReadString(connStrIn, Bytes(connStrInLength, codepage), out text, codepage);
			OdbcError error = Open(text);
			if (error == null)
			{
				error = BufferMarshal.WriteString(text, connStrOut, connStrOutMax, connStrOutLength, typeof(short), true, codepage);
			}
			return EndCall(error);
		}

		/// <summary>Every setting has a default, so one round connects with what is given.</summary>
		public int BrowseConnect(IntPtr connStrIn, short connStrInLength, IntPtr connStrOut, short connStrOutMax, IntPtr connStrOutLength, int codepage)
		{
			return DriverConnect(IntPtr.Zero, connStrIn, connStrInLength, connStrOut, connStrOutMax, connStrOutLength, 0, codepage);
		}

		public int Disconnect()
		{
			BeginCall();
			if (!connected)
			{
				return EndCall(OdbcError.NotConnected);
			}
			Close();
			connected = false;
			return EndCall(null);
		}

		public int FreeConnect()
		{
			BeginCall();
			if (connected)
			{
				return EndCall(OdbcError.SequenceError);
			}
			return ReleaseHandle();
		}

		/// <summary>
		/// QuickBooks has no transactions (SQL_TXN_CAPABLE 0): every statement is committed when it
		/// runs, so a commit has nothing left to do and a rollback can't be done (HYC00).
		/// </summary>
		public int EndTran(short completionType)
		{
			BeginCall();
			return EndCall(completionType == 1 ? OdbcError.NotSupported : null); // SQL_ROLLBACK
		}

		public int GetConnectAttr(int attribute, IntPtr value, int bufferLength, IntPtr stringLength, int codepage)
		{
			BeginCall();
			object current;
			if (attribute == 1209) // SQL_ATTR_CONNECTION_DEAD
			{
				current = connected ? 0 : 1;
			}
			else if (!attributes.TryGetValue(attribute, out current))
			{
				return EndCall(new OdbcError("HY092", "Invalid attribute/option identifier"));
			}
			DescriptorFieldValue field = current is string ? new DescriptorFieldValue(0, DescriptorFieldKind.biY, current) : new DescriptorFieldValue(0, DescriptorFieldKind.tiz, current);
			return EndCall(BufferMarshal.WriteField(field, value, bufferLength, stringLength, typeof(int), codepage));
		}

		public int SetConnectAttr(int attribute, IntPtr value, int stringLength, int codepage)
		{
			BeginCall();
			object current;
			if (!attributes.TryGetValue(attribute, out current))
			{
				return EndCall(new OdbcError("HY092", "Invalid attribute/option identifier"));
			}
			if (current is string)
			{
				string text;
				BufferMarshal.ReadString(value, Bytes(stringLength, codepage), out text, codepage);
				attributes[attribute] = text;
			}
			else
			{
				attributes[attribute] = BufferMarshal.ToInt(value);
			}
			return EndCall(null);
		}

		public int NativeSql(IntPtr sqlIn, int sqlInLength, IntPtr sqlOut, int sqlOutMax, IntPtr sqlOutLength, int codepage)
		{
			BeginCall();
			string text;
			BufferMarshal.ReadString(sqlIn, Bytes(sqlInLength, codepage), out text, codepage);
			return EndCall(BufferMarshal.WriteString(text, sqlOut, sqlOutMax, sqlOutLength, typeof(int), true, codepage));
		}

		public int GetInfo(ushort infoType, IntPtr infoValue, short bufferLength, IntPtr stringLength, int codepage)
		{
			BeginCall();
			DescriptorFieldValue field = Info(infoType);
			if (field == null)
			{
				return EndCall(new OdbcError("HY096", "Information type out of range"));
			}
			return EndCall(BufferMarshal.WriteField(field, infoValue, bufferLength, stringLength, typeof(short), codepage));
		}

		/// <summary>The SQLGetInfo answers: strings, SQLUSMALLINT (X) and SQLUINTEGER bitmasks (tiz).</summary>
		private DescriptorFieldValue Info(ushort infoType)
		{
			short id = (short)infoType;
			switch (infoType)
			{
				case 2: // SQL_DATA_SOURCE_NAME
				case 16: // SQL_DATABASE_NAME
				case 13: // SQL_SERVER_NAME
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "QuickBooks");
				case 6: // SQL_DRIVER_NAME
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "rqo240H.dll");
				case 7: // SQL_DRIVER_VER
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "24.00.0000");
				case 77: // SQL_DRIVER_ODBC_VER
				case 10: // SQL_ODBC_VER
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "03.80");
				case 17: // SQL_DBMS_NAME
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "QuickBooks");
				case 18: // SQL_DBMS_VER
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "24.00.0000");
				case 25: // SQL_DATA_SOURCE_READ_ONLY
				case 20: // SQL_ACCESSIBLE_PROCEDURES
				case 19: // SQL_ACCESSIBLE_TABLES
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, infoType == 25 ? "N" : "Y");
				case 21: // SQL_PROCEDURES
				case 36: // SQL_MULT_RESULT_SETS
				case 37: // SQL_MULTIPLE_ACTIVE_TXN
				case 73: // SQL_INTEGRITY
				case 111: // SQL_NEED_LONG_DATA_LEN
				case 113: // SQL_LIKE_ESCAPE_CLAUSE
				case 90: // SQL_ORDER_BY_COLUMNS_IN_SELECT
				case 87: // SQL_COLUMN_ALIAS: the parser skips a select list's AS name
				case 27: // SQL_EXPRESSIONS_IN_ORDERBY: ORDER BY takes column names
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, infoType == 21 || infoType == 113 ? "Y" : "N");
				case 29: // SQL_IDENTIFIER_QUOTE_CHAR
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "\"");
				case 41: // SQL_CATALOG_NAME_SEPARATOR
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, ".");
				case 14: // SQL_SEARCH_PATTERN_ESCAPE
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "\\");
				case 42: // SQL_CATALOG_TERM
				case 39: // SQL_SCHEMA_TERM
				case 40: // SQL_PROCEDURE_TERM
				case 45: // SQL_TABLE_TERM
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, infoType == 42 ? "catalog" : infoType == 39 ? "schema" : infoType == 40 ? "procedure" : "table");
				case 10003: // SQL_CATALOG_NAME
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "N");
				case 74: // SQL_CORRELATION_NAME: any (a table takes an alias)
				case 85: // SQL_NULL_COLLATION: low (NULL sorts first, last in DESC)
				case 88: // SQL_GROUP_BY: not supported
					return new DescriptorFieldValue(id, DescriptorFieldKind.X, infoType == 74 ? 2 : infoType == 85 ? 1 : 0);
				case 47: // SQL_USER_NAME
				case 94: // SQL_SPECIAL_CHARACTERS
					return new DescriptorFieldValue(id, DescriptorFieldKind.biY, "");
				case 23: // SQL_CURSOR_COMMIT_BEHAVIOR: close
				case 24: // SQL_CURSOR_ROLLBACK_BEHAVIOR
					return new DescriptorFieldValue(id, DescriptorFieldKind.X, 1);
				case 46: // SQL_TXN_CAPABLE: none
				case 0: // SQL_MAX_DRIVER_CONNECTIONS
				case 1: // SQL_MAX_CONCURRENT_ACTIVITIES
				case 30: // SQL_MAX_COLUMN_NAME_LEN
				case 31: // SQL_MAX_CURSOR_NAME_LEN
				case 32: // SQL_MAX_SCHEMA_NAME_LEN
				case 34: // SQL_MAX_CATALOG_NAME_LEN
				case 35: // SQL_MAX_TABLE_NAME_LEN
					return new DescriptorFieldValue(id, DescriptorFieldKind.X, infoType == 30 || infoType == 35 ? 128 : infoType == 31 ? 18 : 0);
				case 28: // SQL_IDENTIFIER_CASE: mixed
				case 93: // SQL_QUOTED_IDENTIFIER_CASE
					return new DescriptorFieldValue(id, DescriptorFieldKind.X, 4);
				case 72: // SQL_TXN_ISOLATION_OPTION
				case 26: // SQL_DEFAULT_TXN_ISOLATION
				case 8: // SQL_FETCH_DIRECTION: next, first, last, prior, absolute, relative
				case 81: // SQL_GETDATA_EXTENSIONS: any column, any order, bound
					return new DescriptorFieldValue(id, DescriptorFieldKind.tiz, infoType == 8 ? 0x3F : infoType == 81 ? 11 : 0);
				case 144: // SQL_DYNAMIC_CURSOR_ATTRIBUTES1
				case 146: // SQL_FORWARD_ONLY_CURSOR_ATTRIBUTES1
				case 150: // SQL_KEYSET_CURSOR_ATTRIBUTES1
				case 167: // SQL_STATIC_CURSOR_ATTRIBUTES1
					return new DescriptorFieldValue(id, DescriptorFieldKind.tiz, infoType == 146 ? 1 : infoType == 167 ? 7 : 0);
				case 152: // SQL_ODBC_INTERFACE_CONFORMANCE: core
				case 15: // SQL_ODBC_SQL_CONFORMANCE
				case 9: // SQL_ODBC_API_CONFORMANCE: level 1
					return infoType == 152 ? new DescriptorFieldValue(id, DescriptorFieldKind.tiz, 1) : new DescriptorFieldValue(id, DescriptorFieldKind.X, 1);
				case 118: // SQL_SQL_CONFORMANCE: entry
					return new DescriptorFieldValue(id, DescriptorFieldKind.tiz, 1);
				case 91: // SQL_SCHEMA_USAGE
				case 92: // SQL_CATALOG_USAGE
				case 44: // SQL_SCROLL_OPTIONS: forward only, static
					return new DescriptorFieldValue(id, DescriptorFieldKind.tiz, infoType == 44 ? 0x11 : 0);
			}
			return null;
		}

		/// <summary>A length in characters of a call in this code page, in bytes; SQL_NTS stays.</summary>
		internal static int Bytes(int length, int codepage)
		{
			return length < 0 ? length : length * BufferMarshal.UnitSize(codepage);
		}

		/// <summary>The POS module's connection-string builder, by assembly-qualified name.</summary>
		private const string PosBuilder = "TorreDex.QuickBooksPOSConnectionStringBuilder, dro150A";

		/// <summary>The settings as the POS builder writes them; its own error when it rejects them (not the reflection wrapper).</summary>
		private static string PosSettings(Type pos, string given)
		{
			try { return ((DbConnectionStringBuilder)Activator.CreateInstance(pos, given)).ConnectionString; }
			catch (System.Reflection.TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>The settings, without the Driver Manager's own keys (DSN, PLAT).</summary>
		internal static string DriverSettings(string text)
		{
			DbConnectionStringBuilder settings = new DbConnectionStringBuilder();
			settings.ConnectionString = text;
			settings.Remove("DSN");
			settings.Remove("PLAT");
			return settings.ConnectionString;
		}

		private OdbcError Open(string text)
		{
			if (connected)
			{
				return new OdbcError("08002", "Connection name in use");
			}
			// The driver's builder checks every key and writes them in its own (lower-case) form. A connection
			// string with the POS builder's keys (QBPOS Version, QBPOSXML Version, QBPOS Practice) is a QuickBooks POS
			// connection: the POS module's builder, shipped beside the driver, checks it instead.
			string given = DriverSettings(text);
			Type pos = Array.Exists(given.Split(';'), pair => pair.Replace(" ", "").TrimStart().StartsWith("QBPOS", StringComparison.OrdinalIgnoreCase)) ? Type.GetType(PosBuilder, true) : null;
			connectionString = pos == null ? new QuickBooksConnectionStringBuilder(given).ConnectionString : PosSettings(pos, given);
			DbConnectionStringBuilder parsed = new DbConnectionStringBuilder();
			parsed.ConnectionString = connectionString;
			Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string key in parsed.Keys)
			{
				// The session reads the settings by their names without spaces ("CompanyFile").
				settings[key.Replace(" ", "")] = Convert.ToString(parsed[key]);
			}
			if (pos != null)
			{
				// The POS module's table scripts serve it (its schema folder beside it, unless a Location is given);
				// the driver's built-in (desktop) scripts do not. CodeBase is where the module ships, also when the
				// assembly is loaded from a shadow copy.
				if (string.IsNullOrEmpty(settings.ContainsKey("Location") ? settings["Location"] : null))
					settings["Location"] = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(pos.Assembly.CodeBase).LocalPath), "QBPOS");
				settings["EnabledScriptTypes"] = "FILE";
			}
			ProviderConnection opened = new ProviderConnection(settings);
			// ConnectionAttributes turns the settings into the session's connection text; the QbxmlSession session is open
			// while the connection is.
			AttributeBag input = new AttributeBag();
			OperationContext context = new OperationContext(input);
			context.SetObject("connection", opened);
			ConnectionAttributes.Add(context, input);
			QbxmlSession client = new QbxmlSession(new object());
			client.SetConnectionString(input.Get("conn"));
			if (pos != null)
			{
				client.Config("QBPOS=True");
			}
			if (!string.IsNullOrEmpty(input.Get("SSLServerCert")))
			{
				client.Config("SSLAcceptServerCert=" + input.Get("SSLServerCert"));
			}
			client.OpenConnection();
			session = opened;
			quickBooks = client;
			trace = new ConnectionTrace(session.GetSetting("Logfile"));
			provider = new ScriptProvider(session, null);
			connected = true;
			return null;
		}

		private void Close()
		{
			quickBooks.CloseConnection();
			quickBooks = null;
			provider = null;
			session = null;
		}
	}
}
