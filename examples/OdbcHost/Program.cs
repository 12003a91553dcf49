using System;
using System.Runtime.InteropServices;
using System.Text;
using ZenraRa;

namespace OdbcHost
{
	/// <summary>
	/// Does the Driver Manager's part for the driver's entry layer: allocates the handle slots,
	/// calls MelmeTroOdbcImp as a Driver Manager would and prints what comes back.
	/// Usage: OdbcHost "connection string" "SQL" ["SQL" ...]
	/// </summary>
	public static class Program
	{
		private const short SQL_HANDLE_ENV = 1, SQL_HANDLE_DBC = 2, SQL_HANDLE_STMT = 3;
		private const short SQL_NTS = -3, SQL_C_CHAR = 1;
		private static readonly MelmeTroOdbcImp driver = new MelmeTroOdbcImp();

		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("usage: OdbcHost \"connection string\" \"SQL\" [\"SQL\" ...]");
				return 2;
			}
			IntPtr env = Alloc(SQL_HANDLE_ENV, IntPtr.Zero);
			IntPtr dbc = Alloc(SQL_HANDLE_DBC, env);
			IntPtr text = Text(args[0]), outText = Marshal.AllocHGlobal(1024), outLength = Marshal.AllocHGlobal(8);
			int rc = driver.SQLDriverConnect(dbc, IntPtr.Zero, text, SQL_NTS, outText, 1024, outLength, 0);
			Console.WriteLine("SQLDriverConnect: " + rc);
			if (rc < 0)
			{
				Diagnostics(SQL_HANDLE_DBC, dbc);
				return 1;
			}
			for (int i = 1; i < args.Length; i++)
			{
				IntPtr stmt = Alloc(SQL_HANDLE_STMT, dbc);
				rc = driver.SQLExecDirect(stmt, Text(args[i]), SQL_NTS);
				Console.WriteLine("SQLExecDirect: " + rc + "  " + args[i]);
				if (rc < 0)
				{
					Diagnostics(SQL_HANDLE_STMT, stmt);
				}
				else
				{
					Rows(stmt);
				}
				driver.SQLFreeHandle(SQL_HANDLE_STMT, stmt);
			}
			IntPtr tables = Alloc(SQL_HANDLE_STMT, dbc);
			rc = driver.SQLTables(tables, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, 0);
			Console.WriteLine("SQLTables: " + rc);
			string first = rc < 0 ? Diagnostics(SQL_HANDLE_STMT, tables) : Rows(tables);
			driver.SQLFreeHandle(SQL_HANDLE_STMT, tables);
			if (first != null)
			{
				IntPtr columns = Alloc(SQL_HANDLE_STMT, dbc);
				rc = driver.SQLColumns(columns, IntPtr.Zero, 0, IntPtr.Zero, 0, Text(first), SQL_NTS, IntPtr.Zero, 0);
				Console.WriteLine("SQLColumns " + first + ": " + rc);
				if (rc < 0)
				{
					Diagnostics(SQL_HANDLE_STMT, columns);
				}
				else
				{
					Rows(columns);
				}
				driver.SQLFreeHandle(SQL_HANDLE_STMT, columns);
			}
			driver.SQLDisconnect(dbc);
			driver.SQLFreeHandle(SQL_HANDLE_DBC, dbc);
			driver.SQLFreeHandle(SQL_HANDLE_ENV, env);
			return 0;
		}

		/// <summary>SQLAllocHandle into a slot of the host's memory; the slot then holds the handle.</summary>
		private static IntPtr Alloc(short handleType, IntPtr parent)
		{
			IntPtr slot = Marshal.AllocHGlobal(IntPtr.Size);
			int rc = driver.SQLAllocHandle(handleType, parent, slot);
			if (rc < 0)
			{
				Console.WriteLine("SQLAllocHandle(" + handleType + "): " + rc);
				Diagnostics((short)(handleType - 1), parent);
			}
			return Marshal.ReadIntPtr(slot);
		}

		private static IntPtr Text(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value + "\0");
			IntPtr buffer = Marshal.AllocHGlobal(bytes.Length);
			Marshal.Copy(bytes, 0, buffer, bytes.Length);
			return buffer;
		}

		/// <summary>Prints the column names, then every row (SQLFetch, SQLGetData); returns the third column of the first row.</summary>
		private static string Rows(IntPtr stmt)
		{
			IntPtr count = Marshal.AllocHGlobal(8), name = Marshal.AllocHGlobal(256), value = Marshal.AllocHGlobal(4096), length = Marshal.AllocHGlobal(8);
			IntPtr type = Marshal.AllocHGlobal(8), size = Marshal.AllocHGlobal(8), digits = Marshal.AllocHGlobal(8), nullable = Marshal.AllocHGlobal(8);
			driver.SQLNumResultCols(stmt, count);
			short columns = Marshal.ReadInt16(count);
			if (columns == 0)
			{
				driver.SQLRowCount(stmt, count);
				Console.WriteLine("  rows affected: " + Marshal.ReadInt64(count));
				return null;
			}
			StringBuilder line = new StringBuilder(" ");
			for (ushort i = 1; i <= columns; i++)
			{
				driver.SQLDescribeCol(stmt, i, name, 256, length, type, size, digits, nullable);
				line.Append(" | " + Marshal.PtrToStringAnsi(name));
			}
			Console.WriteLine(line);
			string first = null;
			int rc;
			while ((rc = driver.SQLFetch(stmt)) == 0 || rc == 1)
			{
				line = new StringBuilder(" ");
				for (ushort i = 1; i <= columns; i++)
				{
					driver.SQLGetData(stmt, i, SQL_C_CHAR, value, 4096, length);
					string cell = Marshal.ReadInt64(length) == -1 ? "NULL" : Encoding.UTF8.GetString(Bytes(value));
					line.Append(" | " + cell);
					if (first == null && i == 3)
					{
						first = cell;
					}
				}
				Console.WriteLine(line);
			}
			if (rc < 0)
			{
				Diagnostics(SQL_HANDLE_STMT, stmt);
			}
			return first;
		}

		/// <summary>Prints the handle's diagnostic records (SQLGetDiagRec: SQLSTATE and message).</summary>
		private static string Diagnostics(short handleType, IntPtr handle)
		{
			IntPtr state = Marshal.AllocHGlobal(6), native = Marshal.AllocHGlobal(4), message = Marshal.AllocHGlobal(1024), length = Marshal.AllocHGlobal(2);
			int rc;
			for (short rec = 1; (rc = driver.SQLGetDiagRec(handleType, handle, rec, state, native, message, 1024, length)) == 0 || rc == 1; rec++)
			{
				Console.WriteLine("  diagnostic " + rec + ": SQLSTATE " + Encoding.UTF8.GetString(Bytes(state)) + ": " + Encoding.UTF8.GetString(Bytes(message)));
			}
			return null;
		}

		private static byte[] Bytes(IntPtr text)
		{
			int n = 0;
			while (Marshal.ReadByte(text, n) != 0)
			{
				n++;
			}
			byte[] bytes = new byte[n];
			Marshal.Copy(text, bytes, 0, n);
			return bytes;
		}
	}
}
