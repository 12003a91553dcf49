using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace OdbcRuntime
{
	/// <summary>
	/// Ties handle objects to the handle values the Driver Manager holds: Register writes a new value
	/// into the caller's output slot, Lookup turns a value back into its object.
	/// </summary>
	internal static class HandleManager
	{
		private static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		private static long next = 0x1000;

		public static HandleError Register(object handle, IntPtr outputHandle)
		{
			if (outputHandle == IntPtr.Zero)
			{
				return new HandleError(-1);
			}
			lock (handles)
			{
				IntPtr value = new IntPtr(next += 16);
				handles[value] = handle;
				((DiagnosticsHandle)handle).Value = value;
				Marshal.WriteIntPtr(outputHandle, value);
			}
			return null;
		}

		public static object Lookup(IntPtr handle)
		{
			lock (handles)
			{
				object result;
				return handles.TryGetValue(handle, out result) ? result : null;
			}
		}

		internal static void Unregister(IntPtr handle)
		{
			lock (handles)
			{
				handles.Remove(handle);
			}
		}
	}

	/// <summary>A failed registration; its return code goes back to the Driver Manager as is.</summary>
	internal sealed class HandleError
	{
		private readonly int returnCode;

		public HandleError(int returnCode)
		{
			this.returnCode = returnCode;
		}

		public int GetReturnCode()
		{
			return returnCode;
		}
	}

	internal enum LogLevel
	{
		Trace
	}

	/// <summary>Marks the entry to each standard call.</summary>
	internal static class Tracer
	{
		public static void Enter(string fn)
		{
			System.Diagnostics.Trace.WriteLine(fn, "ODBC");
		}
	}

	internal static class Messages
	{
		public static string Format(string format, object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}

	/// <summary>One diagnostic record: SQLSTATE, native error and message text.</summary>
	internal sealed class OdbcError
	{
		public static readonly OdbcError General = new OdbcError("HY000", "General error");
		internal static readonly OdbcError Truncated = new OdbcError("01004", "String data, right truncated");
		internal static readonly OdbcError NotSupported = new OdbcError("HYC00", "Optional feature not implemented");
		internal static readonly OdbcError InvalidColumn = new OdbcError("07009", "Invalid descriptor index");
		internal static readonly OdbcError InvalidCursorState = new OdbcError("24000", "Invalid cursor state");
		internal static readonly OdbcError SequenceError = new OdbcError("HY010", "Function sequence error");
		internal static readonly OdbcError NotConnected = new OdbcError("08003", "Connection does not exist");

		public readonly string SqlState;
		public readonly int NativeError;
		public readonly string Message;

		public OdbcError(string sqlState, string message)
		{
			SqlState = sqlState;
			Message = message;
		}

		internal bool IsWarning
		{
			get { return SqlState.StartsWith("01"); }
		}

		public OdbcError FromMessage(string message)
		{
			return new OdbcError(SqlState, message);
		}
	}
}
