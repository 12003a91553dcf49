using System;
using System.Collections.Generic;
using System.Text;
using rqo240H;

namespace OdbcRuntime
{
	/// <summary>An ODBC environment: its attributes and the connections made from it.</summary>
	internal sealed class EnvironmentHandle : DiagnosticsHandle
	{
		/// <summary>Code page of the wide ("W") calls: SQLWCHAR is UTF-16 under unixODBC.</summary>
		public static int UnicodeCodePage = -2;
		/// <summary>Code page of the narrow calls.</summary>
		public static int DefaultCodePage = Encoding.Default.CodePage;

		private readonly Dictionary<int, int> attributes = new Dictionary<int, int>();

		public EnvironmentHandle()
		{
			attributes[200] = 3; // SQL_ATTR_ODBC_VERSION: SQL_OV_ODBC3
			attributes[201] = 0; // SQL_ATTR_CONNECTION_POOLING: off
			attributes[202] = 0; // SQL_ATTR_CP_MATCH: strict
			attributes[10001] = 1; // SQL_ATTR_OUTPUT_NTS: true
		}

		internal override ConnectionTrace Trace
		{
			get { return null; }
		}

		public int AllocConnect(IntPtr outputHandle)
		{
			BeginCall();
			ConnectionHandle connection = new ConnectionHandle(this);
			HandleError error = HandleManager.Register(connection, outputHandle);
			return error != null ? error.GetReturnCode() : EndCall(null);
		}

		/// <summary>The Driver Manager answers SQLDataSources and SQLDrivers itself.</summary>
		public int DataSources(ushort direction, IntPtr serverName, short bufferLength1, IntPtr nameLength1, IntPtr description, short bufferLength2, IntPtr nameLength2, int codepage)
		{
			BeginCall();
			return EndCall(OdbcError.NotSupported);
		}

		public int Drivers(ushort direction, IntPtr driverDesc, short driverDescMax, IntPtr driverDescLength, IntPtr driverAttributes, short driverAttributesMax, IntPtr driverAttributesLength, int codepage)
		{
			BeginCall();
			return EndCall(OdbcError.NotSupported);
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

		public int FreeHandle()
		{
			BeginCall();
			return ReleaseHandle();
		}

		public int GetEnvAttr(int attribute, IntPtr value, int bufferLength, IntPtr stringLength, int codepage)
		{
			BeginCall();
			int current;
			if (!attributes.TryGetValue(attribute, out current))
			{
				return EndCall(new OdbcError("HY092", "Invalid attribute/option identifier"));
			}
			return EndCall(BufferMarshal.WriteField(new DescriptorFieldValue((short)attribute, DescriptorFieldKind.tiz, current), value, bufferLength, stringLength, typeof(int), codepage));
		}

		public int SetEnvAttr(int attribute, IntPtr value, int stringLength)
		{
			BeginCall();
			if (!attributes.ContainsKey(attribute))
			{
				return EndCall(new OdbcError("HY092", "Invalid attribute/option identifier"));
			}
			attributes[attribute] = BufferMarshal.ToInt(value);
			return EndCall(null);
		}
	}
}
