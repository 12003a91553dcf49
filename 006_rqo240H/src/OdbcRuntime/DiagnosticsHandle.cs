using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using rqo240H;

namespace OdbcRuntime
{
	/// <summary>
	/// What every handle has: its diagnostic records, cleared at the start of each call (BeginCall) and read
	/// through SQLGetDiagRec/SQLGetDiagField/SQLError, and its trace (Trace).
	/// </summary>
	internal abstract class DiagnosticsHandle
	{
		private const int SQL_NO_DATA = 100;
		private readonly List<OdbcError> errors = new List<OdbcError>();

		/// <summary>The value the Driver Manager holds for this handle.</summary>
		internal IntPtr Value;

		internal abstract ConnectionTrace Trace { get; }

		public void AddError(OdbcError error)
		{
			errors.Add(error);
		}

		public void LogTrace(LogLevel level, string fn, string format, object[] args)
		{
			if (Trace != null)
			{
				Trace.Write(level, fn, format, args);
			}
		}

		/// <summary>Starts a call: the records of the last call go.</summary>
		internal void BeginCall()
		{
			errors.Clear();
		}

		/// <summary>Ends a call: an error gives SQL_ERROR, a warning SQL_SUCCESS_WITH_INFO.</summary>
		internal int EndCall(OdbcError diagnostic)
		{
			if (diagnostic != null)
			{
				AddError(diagnostic);
				if (!diagnostic.IsWarning)
				{
					return -1;
				}
			}
			return errors.Count > 0 ? 1 : 0;
		}

		/// <summary>Releases the handle.</summary>
		internal int ReleaseHandle()
		{
			HandleManager.Unregister(Value);
			return 0;
		}

		public int GetDiagRec(short recNumber, IntPtr sqlstate, IntPtr nativeError, IntPtr messageText, short bufferLength, IntPtr textLength, int codepage)
		{
			if (recNumber < 1 || bufferLength < 0)
			{
				return -1;
			}
			if (recNumber > errors.Count)
			{
				return SQL_NO_DATA;
			}
			OdbcError error = errors[recNumber - 1];
			BufferMarshal.WriteString(error.SqlState, sqlstate, 6, IntPtr.Zero, typeof(short), true, codepage);
			if (nativeError != IntPtr.Zero)
			{
				Marshal.WriteInt32(nativeError, error.NativeError);
			}
			return BufferMarshal.WriteString(error.Message, messageText, bufferLength, textLength, typeof(short), true, codepage) == null ? 0 : 1;
		}

		public int GetDiagField(short recNumber, short diagIdentifier, IntPtr diagInfo, short bufferLength, IntPtr stringLength, int codepage)
		{
			OdbcError truncated = null;
			switch (diagIdentifier)
			{
				case 2: // SQL_DIAG_NUMBER
					BufferMarshal.WriteField(new DescriptorFieldValue(diagIdentifier, DescriptorFieldKind.tiz, errors.Count), diagInfo, bufferLength, stringLength, typeof(short), codepage);
					return 0;
				case 4: // SQL_DIAG_SQLSTATE
				case 5: // SQL_DIAG_NATIVE
				case 6: // SQL_DIAG_MESSAGE_TEXT
					if (recNumber < 1)
					{
						return -1;
					}
					if (recNumber > errors.Count)
					{
						return SQL_NO_DATA;
					}
					OdbcError error = errors[recNumber - 1];
					DescriptorFieldValue field = diagIdentifier == 5 ? new DescriptorFieldValue(diagIdentifier, DescriptorFieldKind.tiz, error.NativeError) : new DescriptorFieldValue(diagIdentifier, DescriptorFieldKind.biY, diagIdentifier == 4 ? error.SqlState : error.Message);
					truncated = BufferMarshal.WriteField(field, diagInfo, bufferLength, stringLength, typeof(short), codepage);
					return truncated == null ? 0 : 1;
			}
			return -1;
		}

		/// <summary>SQLError (ODBC 1.0): hands out the records one a call, oldest first.</summary>
		public int Error(IntPtr sqlstate, IntPtr nativeError, IntPtr messageText, short bufferLength, IntPtr textLength, int codepage)
		{
			int result = GetDiagRec(1, sqlstate, nativeError, messageText, bufferLength, textLength, codepage);
			if (result == 0 || result == 1)
			{
				errors.RemoveAt(0);
			}
			return result;
		}
	}
}
