using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using rqo240H;

namespace OdbcRuntime
{
	/// <summary>
	/// An ODBC statement. Its four descriptors are the driver's own DescriptorHandle: the IRD holds the result
	/// columns, the ARD the bound columns, the APD/IPD the bound parameters. A result is held as
	/// rows of values, read by Fetch, GetData and the bound columns.
	/// </summary>
	internal sealed partial class StatementHandle : DiagnosticsHandle
	{
		private const int SQL_NO_DATA = 100;
		private const int SQL_NULL_DATA = -1;
		private const int SQL_NTS = -3;
		private const int SQL_NEED_DATA = 99;
		private const int SQL_DATA_AT_EXEC = -2;
		private const int SQL_LEN_DATA_AT_EXEC_OFFSET = -100;
		/// <summary>The descriptor fields that DescriptorHandle writes as SQLSMALLINT and as SQLINTEGER.</summary>
		private static readonly ushort[] SmallFields = { 2, 8, 9, 10, 13, 26, 33, 35, 1001, 1002, 1005, 1006, 1007, 1008, 1012, 1099 };
		private static readonly ushort[] IntegerFields = { 6, 11, 12, 20, 25, 32, 1003, 1013 };

		private readonly ConnectionHandle connection;
		private readonly DescriptorHandle ard;
		private readonly DescriptorHandle apd;
		private readonly DescriptorHandle ird;
		private readonly DescriptorHandle ipd;
		private readonly Dictionary<int, long> attributes = new Dictionary<int, long>();
		private string cursorName;
		private string sql;
		private List<object[]> rows;
		private int position;
		private long rowCount = -1;
		private int dataColumn;
		private int dataOffset;
		private bool prepared;
		private bool described;
		/// <summary>Data at execution: the values taken so far (set after set, markers a set), the one taking data now (0: none yet) and its data.</summary>
		private object[] atExec;
		private int markers;
		private int needData;
		private List<byte> piece;

		public StatementHandle(ConnectionHandle connection)
		{
			this.connection = connection;
			ard = new DescriptorHandle(connection);
			apd = new DescriptorHandle(connection);
			ird = new DescriptorHandle(connection);
			ipd = new DescriptorHandle(connection);
			foreach (DescriptorHandle descriptor in new[] { ard, apd, ird, ipd })
			{
				descriptor.GetRecord(0, true); // the bookmark record: the records exist from here on
			}
			attributes[0] = 0; // SQL_ATTR_QUERY_TIMEOUT
			attributes[1] = 0; // SQL_ATTR_MAX_ROWS
			attributes[2] = 0; // SQL_ATTR_NOSCAN
			attributes[3] = 0; // SQL_ATTR_MAX_LENGTH
			attributes[4] = 0; // SQL_ATTR_ASYNC_ENABLE
			attributes[5] = 0; // SQL_ATTR_ROW_BIND_TYPE
			attributes[6] = 0; // SQL_ATTR_CURSOR_TYPE: forward only
			attributes[7] = 1; // SQL_ATTR_CONCURRENCY: read only
			attributes[8] = 0; // SQL_ATTR_KEYSET_SIZE
			attributes[9] = 1; // SQL_ROWSET_SIZE
			attributes[10] = 0; // SQL_ATTR_SIMULATE_CURSOR
			attributes[11] = 0; // SQL_ATTR_RETRIEVE_DATA
			attributes[12] = 0; // SQL_ATTR_USE_BOOKMARKS
			attributes[14] = 0; // SQL_ATTR_ROW_NUMBER
			attributes[15] = 0; // SQL_ATTR_ENABLE_AUTO_IPD
			attributes[25] = 0; // SQL_ATTR_ROW_STATUS_PTR
			attributes[26] = 0; // SQL_ATTR_ROWS_FETCHED_PTR
			attributes[27] = 1; // SQL_ATTR_ROW_ARRAY_SIZE
			attributes[22] = 1; // SQL_ATTR_PARAMSET_SIZE
			attributes[18] = 0; // SQL_ATTR_PARAM_BIND_TYPE: column-wise
			attributes[21] = 0; // SQL_ATTR_PARAMS_PROCESSED_PTR
			attributes[-1] = 0; // SQL_ATTR_CURSOR_SCROLLABLE
			attributes[-2] = 0; // SQL_ATTR_CURSOR_SENSITIVITY
			attributes[10014] = connection.Attribute(10014); // SQL_ATTR_METADATA_ID: the connection's
			cursorName = "SQL_CUR" + GetHashCode().ToString("X");
		}

		internal override ConnectionTrace Trace
		{
			get { return connection.Trace; }
		}

		// ---- preparing and running ----

		public int Prepare(IntPtr statementText, int textLength, int codepage)
		{
			BeginCall();
			Close();
			BufferMarshal.ReadString(statementText, ConnectionHandle.Bytes(textLength, codepage), out sql, codepage);
			prepared = true;
			return EndCall(null);
		}

		public int ExecDirect(IntPtr statementText, int textLength, int codepage)
		{
			int result = Prepare(statementText, textLength, codepage);
			prepared = false; // a statement run at once is not described before it runs
			return result == 0 ? Execute() : result;
		}

		public int Execute()
		{
			BeginCall();
			if (sql == null)
			{
				return EndCall(OdbcError.SequenceError);
			}
			Close();
			atExec = null;
			markers = Math.Min(apd.Count, new StatementCommand(sql).Content().Statement().ParameterCount());
			for (int i = 0; i < markers * attributes[22]; i++)
			{
				if (AtExec(Marker(i), i / markers))
				{
					// SQLParamData and SQLPutData give the values of the data-at-execution parameters, set by set.
					atExec = new object[markers * attributes[22]];
					needData = 0;
					return SQL_NEED_DATA;
				}
			}
			return Execute(null);
		}

		/// <summary>
		/// Runs the statement once a set of parameters (SQL_ATTR_PARAMSET_SIZE) and counts the sets processed. A set that
		/// fails ends the run; SQL_ATTR_PARAM_STATUS_PTR (the IPD's array status) gets each set's status.
		/// </summary>
		private int Execute(object[] given)
		{
			long affected = 0;
			OdbcError error = null;
			for (int set = 0; set < attributes[22]; set++)
			{
				IntPtr status = Offset(ipd.ArrayStatusPtr, set * 2);
				if (error != null || Ignored(set))
				{
					BufferMarshal.WriteShort(7, status); // SQL_PARAM_UNUSED
					continue;
				}
				object[] parameters = new object[apd.Count];
				for (int i = 1; i <= parameters.Length; i++)
				{
					DescriptorRecord parameter = apd.GetRecord(i, true);
					parameters[i - 1] = !AtExec(parameter, set) ? ReadParameter(parameter, set) : given != null && i <= markers ? given[set * markers + i - 1] : null;
				}
				BufferMarshal.WriteLen(set + 1, new IntPtr(attributes[21])); // SQL_ATTR_PARAMS_PROCESSED_PTR
				try
				{
					error = Run(sql, parameters);
					affected += rowCount;
				}
				catch (Exception ex)
				{
					error = OdbcError.General.FromMessage(ex.Message);
				}
				BufferMarshal.WriteShort((short)(error == null ? 0 : 5), status); // SQL_PARAM_SUCCESS, SQL_PARAM_ERROR
			}
			rowCount = rowCount < 0 ? rowCount : affected;
			return EndCall(error);
		}

		/// <summary>Whether a bound parameter's length in a set that runs is SQL_DATA_AT_EXEC or SQL_LEN_DATA_AT_EXEC(length).</summary>
		private bool AtExec(DescriptorRecord parameter, int set)
		{
			IntPtr indicator = Element(parameter.GetIndicatorPtr(), set, attributes[18], 8, apd.BindOffsetPtr);
			long length = indicator != IntPtr.Zero ? Marshal.ReadInt64(indicator) : 0;
			return !Ignored(set) && (length == SQL_DATA_AT_EXEC || length <= SQL_LEN_DATA_AT_EXEC_OFFSET);
		}

		/// <summary>The parameter of a data-at-execution value: the values lie set after set, markers a set.</summary>
		private DescriptorRecord Marker(int index)
		{
			return apd.GetRecord(index % markers + 1, true);
		}

		/// <summary>Whether SQL_ATTR_PARAM_OPERATION_PTR (the APD's array status) marks a set SQL_PARAM_IGNORE.</summary>
		private bool Ignored(int set)
		{
			return apd.ArrayStatusPtr != IntPtr.Zero && Marshal.ReadInt16(apd.ArrayStatusPtr, set * 2) == 1;
		}

		public int BindParameter(ushort parameterNumber, short inputOutputType, short valueType, short parameterType, ulong columnSize, short decimalDigits, IntPtr parameterValue, long bufferLength, IntPtr strLen_or_Ind)
		{
			BeginCall();
			if (parameterNumber < 1)
			{
				return EndCall(OdbcError.InvalidColumn);
			}
			DescriptorRecord app = apd.GetRecord(parameterNumber, true);
			app.SetConciseType(valueType);
			app.DataPtr = parameterValue;
			app.OctetLength = (int)bufferLength;
			app.OctetLengthPtr = strLen_or_Ind;
			app.SetIndicatorPtr(strLen_or_Ind);
			DescriptorRecord implementation = ipd.GetRecord(parameterNumber, true);
			implementation.SetConciseType(parameterType);
			implementation.Length = (int)columnSize;
			implementation.Scale = decimalDigits;
			implementation.ParameterType = inputOutputType;
			return EndCall(null);
		}

		public int NumParams(IntPtr parameterCount)
		{
			BeginCall();
			int count = sql == null ? 0 : new StatementCommand(sql).Content().Statement().ParameterCount();
			return EndCall(BufferMarshal.WriteShort((short)count, parameterCount));
		}

		public int DescribeParam(ushort parameterNumber, IntPtr dataType, IntPtr parameterSize, IntPtr decimalDigits, IntPtr nullable)
		{
			BeginCall();
			return EndCall(OdbcError.NotSupported);
		}

		/// <summary>Takes the data of the parameter before and names the next data-at-execution one (its element of the set); after the last one the statement runs.</summary>
		public int ParamData(IntPtr value)
		{
			BeginCall();
			if (atExec == null)
			{
				return EndCall(OdbcError.SequenceError);
			}
			if (needData > 0 && piece != null)
			{
				IntPtr data = Marshal.AllocHGlobal(piece.Count + 1);
				try
				{
					Marshal.Copy(piece.ToArray(), 0, data, piece.Count);
					atExec[needData - 1] = ReadParameter(Marker(needData - 1), data, piece.Count);
				}
				finally
				{
					Marshal.FreeHGlobal(data);
				}
			}
			while (++needData <= atExec.Length)
			{
				int set = (needData - 1) / markers;
				DescriptorRecord parameter = Marker(needData - 1);
				if (AtExec(parameter, set))
				{
					piece = null;
					if (value != IntPtr.Zero)
					{
						Marshal.WriteIntPtr(value, Element(parameter.DataPtr, set, attributes[18], Size(parameter.ConciseType, parameter.OctetLength), apd.BindOffsetPtr));
					}
					return SQL_NEED_DATA;
				}
			}
			object[] given = atExec;
			atExec = null;
			return Execute(given);
		}

		/// <summary>A piece of the data of the parameter that SQLParamData named: text and binary pieces are joined.</summary>
		public int PutData(IntPtr data, long strLen_or_Ind)
		{
			BeginCall();
			if (atExec == null || needData < 1 || needData > atExec.Length)
			{
				return EndCall(OdbcError.SequenceError);
			}
			short type = Marker(needData - 1).ConciseType;
			if (strLen_or_Ind == SQL_NULL_DATA)
			{
				piece = null;
				return EndCall(null);
			}
			byte[] bytes;
			if (strLen_or_Ind == SQL_NTS && (type == 1 || type == -8))
			{
				string text;
				int codepage = type == -8 ? EnvironmentHandle.UnicodeCodePage : EnvironmentHandle.DefaultCodePage;
				BufferMarshal.ReadString(data, SQL_NTS, out text, codepage);
				bytes = BufferMarshal.Encoding(codepage).GetBytes(text);
			}
			else
			{
				bytes = new byte[type == 1 || type == -8 || type == -2 ? strLen_or_Ind : Size(type, strLen_or_Ind)];
				Marshal.Copy(data, bytes, 0, bytes.Length);
			}
			piece = piece ?? new List<byte>();
			piece.AddRange(bytes);
			return EndCall(null);
		}

		public int Cancel()
		{
			BeginCall();
			atExec = null; // data still owed: the statement is not run
			return EndCall(null);
		}

		public int MoreResults()
		{
			BeginCall();
			Close();
			return SQL_NO_DATA;
		}

		public int RowCount(IntPtr count)
		{
			BeginCall();
			return EndCall(BufferMarshal.WriteLen(rowCount, count));
		}

		// ---- result columns ----

		public int NumResultCols(IntPtr columnCount)
		{
			BeginCall();
			OdbcError error = Describe();
			return EndCall(error ?? BufferMarshal.WriteShort((short)(rows == null && !described ? 0 : ird.Count), columnCount));
		}

		public int DescribeCol(ushort columnNumber, IntPtr columnName, short bufferLength, IntPtr nameLength, IntPtr dataType, IntPtr columnSize, IntPtr decimalDigits, IntPtr nullable, int codepage)
		{
			BeginCall();
			OdbcError error = Describe();
			if (error != null)
			{
				return EndCall(error);
			}
			DescriptorRecord column = Column(columnNumber);
			if (column == null)
			{
				return EndCall(OdbcError.InvalidColumn);
			}
			OdbcError truncated = BufferMarshal.WriteString(column.Name, columnName, bufferLength, nameLength, typeof(short), true, codepage);
			BufferMarshal.WriteShort(column.ConciseType, dataType);
			BufferMarshal.WriteLen(column.Length, columnSize);
			BufferMarshal.WriteShort(column.Scale, decimalDigits);
			BufferMarshal.WriteShort(column.Nullable, nullable);
			return EndCall(truncated);
		}

		/// <summary>The column's IRD field, read the way SQLGetDescField reads it.</summary>
		public int ColAttribute(ushort columnNumber, ushort fieldIdentifier, IntPtr characterAttribute, short bufferLength, IntPtr stringLength, IntPtr numericAttribute, int codepage)
		{
			BeginCall();
			OdbcError error = Describe();
			if (error != null)
			{
				return EndCall(error);
			}
			if (fieldIdentifier != 1001 && Column(columnNumber) == null)
			{
				return EndCall(OdbcError.InvalidColumn);
			}
			bool text = fieldIdentifier == 1011 || fieldIdentifier == 18 || fieldIdentifier == 22 || fieldIdentifier == 23 || (fieldIdentifier >= 14 && fieldIdentifier <= 17) || (fieldIdentifier >= 27 && fieldIdentifier <= 29);
			if (!text && numericAttribute != IntPtr.Zero)
			{
				Marshal.WriteInt64(numericAttribute, 0);
			}
			// The descriptor writes a SQLINTEGER length; this call's length is a SQLSMALLINT.
			IntPtr length = Marshal.AllocHGlobal(4);
			try
			{
				int result = ird.GetDescField((short)columnNumber, (short)fieldIdentifier, text ? characterAttribute : numericAttribute, bufferLength, text ? length : IntPtr.Zero, codepage);
				if (text)
				{
					BufferMarshal.WriteShort((short)Marshal.ReadInt32(length), stringLength);
				}
				else if (numericAttribute != IntPtr.Zero)
				{
					// The descriptor writes its SQLSMALLINT and SQLINTEGER fields into the low bytes of this SQLLEN: widen them with their sign.
					long number = Marshal.ReadInt64(numericAttribute);
					Marshal.WriteInt64(numericAttribute, Array.IndexOf(SmallFields, fieldIdentifier) >= 0 ? (short)number : Array.IndexOf(IntegerFields, fieldIdentifier) >= 0 ? (int)number : number);
				}
				return result == -1 ? EndCall(DescriptorErrors.InvalidFieldIdentifier) : EndCall(result == 1 ? OdbcError.Truncated : null);
			}
			finally
			{
				Marshal.FreeHGlobal(length);
			}
		}

		/// <summary>SQLColAttributes (ODBC 1.0): the old field numbers mapped onto the new ones.</summary>
		public int ColAttributes(ushort columnNumber, ushort fieldIdentifier, IntPtr characterAttribute, short bufferLength, IntPtr stringLength, IntPtr numericAttribute, int codepage)
		{
			ushort[] map = { 1001, 1011, 2, 1003, 1005, 1006, 6, 1008 };
			return ColAttribute(columnNumber, fieldIdentifier < map.Length ? map[fieldIdentifier] : fieldIdentifier, characterAttribute, bufferLength, stringLength, numericAttribute, codepage);
		}

		// ---- fetching ----

		public int BindCol(ushort columnNumber, short targetType, IntPtr targetValue, long bufferLength, IntPtr strLen_or_Ind)
		{
			BeginCall();
			if (targetValue == IntPtr.Zero)
			{
				ard.RemoveRecord(columnNumber);
				return EndCall(null);
			}
			DescriptorRecord bound = ard.GetRecord(columnNumber, true);
			bound.SetConciseType(targetType);
			bound.DataPtr = targetValue;
			bound.OctetLength = (int)bufferLength;
			bound.OctetLengthPtr = strLen_or_Ind;
			bound.SetIndicatorPtr(strLen_or_Ind);
			return EndCall(null);
		}

		public int Fetch()
		{
			return FetchScroll(1, 0);
		}

		public int FetchScroll(short fetchOrientation, long fetchOffset)
		{
			BeginCall();
			if (rows == null)
			{
				return EndCall(OdbcError.InvalidCursorState);
			}
			long next;
			long size = attributes[27]; // SQL_ATTR_ROW_ARRAY_SIZE: the rows of a rowset; position is its first
			switch (fetchOrientation)
			{
				case 1: next = position < 1 ? 1 : position + size; break;  // SQL_FETCH_NEXT
				case 2: next = 1; break;  // SQL_FETCH_FIRST
				case 3: next = Math.Max(1, rows.Count - size + 1); break;  // SQL_FETCH_LAST
				case 4: next = position > rows.Count ? Math.Max(1, rows.Count - size + 1) : position > 1 ? Math.Max(1, position - size) : 0; break;  // SQL_FETCH_PRIOR
				case 5: next = fetchOffset < 0 ? rows.Count + fetchOffset + 1 : fetchOffset; break;  // SQL_FETCH_ABSOLUTE
				case 6: next = position + fetchOffset; break;  // SQL_FETCH_RELATIVE
				default: return EndCall(new OdbcError("HY106", "Fetch type out of range"));
			}
			if (fetchOrientation != 1 && attributes[6] == 0)
			{
				return EndCall(new OdbcError("HY106", "Fetch type out of range"));
			}
			dataColumn = 0;
			IntPtr fetched = new IntPtr(attributes[26]);
			if (next < 1 || next > rows.Count)
			{
				position = next < 1 ? 0 : rows.Count + 1;
				BufferMarshal.WriteLen(0, fetched);
				return SQL_NO_DATA;
			}
			position = (int)next;
			int count = (int)Math.Min(size, rows.Count - position + 1);
			BufferMarshal.WriteLen(count, fetched);
			// SQL_ATTR_ROW_BIND_TYPE: 0 binds column-wise (arrays of values and of lengths), else it is the size of a bound row.
			long bindType = attributes[5];
			OdbcError warning = null;
			for (int row = 0; row < size; row++)
			{
				OdbcError rowWarning = null;
				for (int i = 1; row < count && i <= ard.Count; i++)
				{
					DescriptorRecord bound = ard.GetRecord(i, false);
					if (bound != null && bound.DataPtr != IntPtr.Zero && i <= ird.Count)
					{
						dataOffset = 0;
						OdbcError error = Write(position + row, i, bound.ConciseType, Element(bound.DataPtr, row, bindType, Size(bound.ConciseType, bound.OctetLength), ard.BindOffsetPtr), bound.OctetLength, Element(bound.GetIndicatorPtr(), row, bindType, 8, ard.BindOffsetPtr), EnvironmentHandle.DefaultCodePage);
						if (error != null && !error.IsWarning)
						{
							BufferMarshal.WriteShort(5, Offset(new IntPtr(attributes[25]), row * 2)); // SQL_ROW_ERROR
							return EndCall(error);
						}
						rowWarning = rowWarning ?? error;
					}
				}
				// SQL_ATTR_ROW_STATUS_PTR: SQL_ROW_SUCCESS, SQL_ROW_SUCCESS_WITH_INFO, or SQL_ROW_NOROW past the last row.
				BufferMarshal.WriteShort((short)(row >= count ? 3 : rowWarning != null ? 6 : 0), Offset(new IntPtr(attributes[25]), row * 2));
				warning = warning ?? rowWarning;
			}
			dataColumn = 0;
			return EndCall(warning);
		}

		/// <summary>SQLExtendedFetch (ODBC 2.0): SQLFetchScroll with the rowset size of SQL_ROWSET_SIZE and its own count and status array.</summary>
		public int ExtendedFetch(ushort fetchType, long rowNumber, IntPtr rowCountPtr, IntPtr rowStatusArray)
		{
			long fetched = attributes[26];
			long status = attributes[25];
			long size = attributes[27];
			attributes[26] = rowCountPtr.ToInt64();
			attributes[25] = rowStatusArray.ToInt64();
			attributes[27] = attributes[9];
			int result = FetchScroll((short)fetchType, rowNumber);
			attributes[26] = fetched;
			attributes[25] = status;
			attributes[27] = size;
			return result;
		}

		public int GetData(ushort columnNumber, short targetType, IntPtr targetValue, long bufferLength, IntPtr strLen_or_Ind, int codepage)
		{
			BeginCall();
			if (rows == null || position < 1 || position > rows.Count)
			{
				return EndCall(OdbcError.InvalidCursorState);
			}
			if (Column(columnNumber) == null)
			{
				return EndCall(OdbcError.InvalidColumn);
			}
			if (dataColumn != columnNumber)
			{
				dataColumn = columnNumber;
				dataOffset = 0;
			}
			else if (dataOffset < 0)
			{
				return SQL_NO_DATA;
			}
			return EndCall(Write(position, columnNumber, targetType, targetValue, bufferLength, strLen_or_Ind, codepage));
		}

		public int SetPos(ulong rowNumber, ushort operation, ushort lockType)
		{
			BeginCall();
			if (operation == 0 && rowNumber <= 1) // SQL_POSITION on the current row
			{
				return EndCall(null);
			}
			return EndCall(OdbcError.NotSupported);
		}

		public int BulkOperations(short operation)
		{
			BeginCall();
			return EndCall(OdbcError.NotSupported);
		}

		public int CloseCursor()
		{
			BeginCall();
			if (rows == null)
			{
				return EndCall(OdbcError.InvalidCursorState);
			}
			Close();
			return EndCall(null);
		}

		public int FreeStmt(ushort option)
		{
			BeginCall();
			switch (option)
			{
				case 0: // SQL_CLOSE
					Close();
					break;
				case 1: // SQL_DROP
					return FreeHandle();
				case 2: // SQL_UNBIND
					ard.ClearRecords();
					break;
				case 3: // SQL_RESET_PARAMS
					apd.ClearRecords();
					ipd.ClearRecords();
					break;
			}
			return EndCall(null);
		}

		public int FreeHandle()
		{
			BeginCall();
			Close();
			foreach (DescriptorHandle descriptor in new[] { ard, apd, ird, ipd })
			{
				HandleManager.Unregister(descriptor.Value);
			}
			return ReleaseHandle();
		}

		// ---- attributes and cursor ----

		public int GetStmtAttr(int attribute, IntPtr value, int bufferLength, IntPtr stringLength, int codepage)
		{
			BeginCall();
			long current;
			if (attribute >= 10010 && attribute <= 10013) // SQL_ATTR_APP_ROW_DESC .. SQL_ATTR_IMP_PARAM_DESC
			{
				DescriptorHandle descriptor = new[] { ard, apd, ird, ipd }[attribute - 10010];
				if (descriptor.Value == IntPtr.Zero)
				{
					IntPtr slot = Marshal.AllocHGlobal(IntPtr.Size);
					HandleManager.Register(descriptor, slot);
					Marshal.FreeHGlobal(slot);
				}
				current = descriptor.Value.ToInt64();
			}
			else if (attribute == 17 || attribute == 19 || attribute == 20 || attribute == 23)
			{
				current = (attribute == 17 ? apd.BindOffsetPtr : attribute == 23 ? ard.BindOffsetPtr : attribute == 19 ? apd.ArrayStatusPtr : ipd.ArrayStatusPtr).ToInt64();
			}
			else if (!attributes.TryGetValue(attribute, out current))
			{
				return EndCall(new OdbcError("HY092", "Invalid attribute/option identifier"));
			}
			if (attribute == 14)
			{
				current = rows != null && position >= 1 && position <= rows.Count ? position : 0;
			}
			return EndCall(BufferMarshal.WriteField(new DescriptorFieldValue((short)attribute, DescriptorFieldKind.Kw, current), value, bufferLength, stringLength, typeof(int), codepage));
		}

		public int SetStmtAttr(int attribute, IntPtr value, int stringLength, int codepage)
		{
			BeginCall();
			if (attribute == 17 || attribute == 23) // SQL_ATTR_PARAM_BIND_OFFSET_PTR, SQL_ATTR_ROW_BIND_OFFSET_PTR: the APD's and the ARD's SQL_DESC_BIND_OFFSET_PTR
			{
				(attribute == 17 ? apd : ard).BindOffsetPtr = value;
				return EndCall(null);
			}
			if (attribute == 19 || attribute == 20) // SQL_ATTR_PARAM_OPERATION_PTR, SQL_ATTR_PARAM_STATUS_PTR: the APD's and the IPD's SQL_DESC_ARRAY_STATUS_PTR
			{
				(attribute == 19 ? apd : ipd).ArrayStatusPtr = value;
				return EndCall(null);
			}
			if (!attributes.ContainsKey(attribute) || attribute == 14)
			{
				return EndCall(new OdbcError("HY092", "Invalid attribute/option identifier"));
			}
			long given = value.ToInt64();
			if ((attribute == 27 || attribute == 9 || attribute == 22) && given < 1)
			{
				return EndCall(new OdbcError("HY024", "Invalid attribute value"));
			}
			if (attribute == 6 && given != 0)
			{
				given = 3; // SQL_CURSOR_STATIC: the rows are held by the driver
			}
			attributes[attribute] = given;
			return EndCall(given == value.ToInt64() ? null : new OdbcError("01S02", "Option value changed"));
		}

		public int SetScrollOptions(ushort concurrency, long keysetSize, ushort rowsetSize, int codepage)
		{
			BeginCall();
			attributes[7] = concurrency;
			attributes[6] = keysetSize == 0 ? 0 : 3;
			attributes[9] = Math.Max((int)rowsetSize, 1); // SQL_ROWSET_SIZE
			return EndCall(rowsetSize >= 1 ? null : new OdbcError("01S02", "Option value changed"));
		}

		public int GetCursorName(IntPtr name, short bufferLength, IntPtr nameLength, int codepage)
		{
			BeginCall();
			return EndCall(BufferMarshal.WriteString(cursorName, name, bufferLength, nameLength, typeof(short), true, codepage));
		}

		public int SetCursorName(IntPtr name, short nameLength, int codepage)
		{
			BeginCall();
			BufferMarshal.ReadString(name, ConnectionHandle.Bytes(nameLength, codepage), out cursorName, codepage);
			return EndCall(null);
		}

		// ---- the result ----

		private DescriptorRecord Column(int columnNumber)
		{
			return (rows != null || described) && columnNumber >= 1 && columnNumber <= ird.Count ? ird.GetRecord(columnNumber, false) : null;
		}

		private void Close()
		{
			rows = null;
			described = false;
			position = 0;
			dataColumn = 0;
			ird.ClearRecords();
		}

		/// <summary>The result columns of a prepared SELECT that has not run: the engine gives them without running it.</summary>
		private OdbcError Describe()
		{
			if (rows != null || described || !prepared || new StatementCommand(sql).Content().Statement().Statement().GetType() != typeof(SelectStatement))
			{
				return null;
			}
			OdbcError error = Run(sql, new object[0], 2);
			rows = null;
			described = error == null;
			return error;
		}

		/// <summary>Sets the result columns (IRD) from "NAME:type" pairs: s varchar, h smallint, i integer.</summary>
		private void SetColumns(string columns)
		{
			Close();
			rows = new List<object[]>();
			string[] names = columns == null ? new string[0] : columns.Split(',');
			for (int i = 0; i < names.Length; i++)
			{
				string[] pair = names[i].Split(':');
				short type = pair[1] == "h" ? (short)5 : pair[1] == "i" ? (short)4 : (short)12;
				AddColumn(pair[0], type, type == 5 ? 5 : type == 4 ? 10 : 128, 0, 1, null, type == 5 ? "SMALLINT" : type == 4 ? "INTEGER" : "VARCHAR");
			}
		}

		private void AddColumn(string name, short sqlType, int size, short scale, short nullable, string table, string typeName)
		{
			DescriptorRecord column = ird.GetRecord(ird.Count + 1, true);
			column.Name = name;
			column.Label = name;
			column.BaseColumnName = name;
			column.TableName = table ?? "";
			column.BaseTableName = table ?? "";
			column.SetConciseType(sqlType);
			column.Length = size;
			column.OctetLength = sqlType >= -10 && sqlType <= -8 ? size * BufferMarshal.UnitSize(EnvironmentHandle.UnicodeCodePage) : size; // wide text: its length in bytes
			column.DisplaySize = size;
			column.SetPrecision((short)size);
			column.Scale = scale;
			column.Nullable = nullable;
			column.TypeName = typeName;
			column.Searchable = 3; // SQL_PRED_SEARCHABLE
			column.Unnamed = 0; // SQL_NAMED
		}

		/// <summary>
		/// Writes a row's value of a column as the C type asked for. Text and binary
		/// come out in pieces over several calls (dataOffset); a piece cut short gives 01004.
		/// </summary>
		private OdbcError Write(int row, int columnNumber, short targetType, IntPtr target, long bufferLength, IntPtr indicator, int codepage)
		{
			object value = rows[row - 1][columnNumber - 1];
			short sqlType = ird.GetRecord(columnNumber, false).ConciseType;
			bool flag;
			if (value is string && sqlType != 1 && sqlType != 12 && sqlType != -1 && (sqlType < -10 || sqlType > -8))
			{
				// The engine hands on values as text: in a column that is not text an empty one is no value, and a bit is true or false.
				value = (string)value == "" ? null : sqlType == -7 && bool.TryParse((string)value, out flag) ? flag : value;
			}
			if (value == null || value is DBNull)
			{
				dataOffset = -1;
				if (indicator == IntPtr.Zero)
				{
					return new OdbcError("22002", "Indicator variable required but not supplied");
				}
				BufferMarshal.WriteLen(SQL_NULL_DATA, indicator);
				return null;
			}
			if (targetType == 99) // SQL_C_DEFAULT
			{
				targetType = value is byte[] ? (short)-2 : value is int ? (short)4 : value is short ? (short)5 : value is long ? (short)-25 : value is double ? (short)8 : (short)1;
			}
			try
			{
				switch (targetType)
				{
					case 1: // SQL_C_CHAR
					case -8: // SQL_C_WCHAR
					case -2: // SQL_C_BINARY
						int unit = targetType == -8 ? BufferMarshal.UnitSize(EnvironmentHandle.UnicodeCodePage) : targetType == 1 ? BufferMarshal.UnitSize(codepage) : 0;
						byte[] bytes = value as byte[] ?? BufferMarshal.Encoding(targetType == -8 ? EnvironmentHandle.UnicodeCodePage : codepage).GetBytes(Text(value));
						int left = bytes.Length - dataOffset;
						BufferMarshal.WriteLen(left, indicator);
						int room = (int)Math.Max(0, bufferLength - unit) / Math.Max(unit, 1) * Math.Max(unit, 1);
						int count = Math.Min(room, left);
						if (target != IntPtr.Zero)
						{
							Marshal.Copy(bytes, dataOffset, target, count);
							for (int i = 0; i < unit && count + i < bufferLength; i++)
							{
								Marshal.WriteByte(target, count + i, 0);
							}
						}
						if (count < left)
						{
							dataOffset += count;
							return OdbcError.Truncated;
						}
						dataOffset = -1;
						return null;
					case 4: case -16: case -18: // SQL_C_LONG, SLONG, ULONG
						Marshal.WriteInt32(target, Convert.ToInt32(value, CultureInfo.InvariantCulture));
						BufferMarshal.WriteLen(4, indicator);
						break;
					case 5: case -15: case -17: // SQL_C_SHORT, SSHORT, USHORT
						Marshal.WriteInt16(target, Convert.ToInt16(value, CultureInfo.InvariantCulture));
						BufferMarshal.WriteLen(2, indicator);
						break;
					case -25: case -27: // SQL_C_SBIGINT, UBIGINT
						Marshal.WriteInt64(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
						BufferMarshal.WriteLen(8, indicator);
						break;
					case -7: case -6: case -26: case -28: // SQL_C_BIT, TINYINT
						Marshal.WriteByte(target, Convert.ToByte(value, CultureInfo.InvariantCulture));
						BufferMarshal.WriteLen(1, indicator);
						break;
					case 8: // SQL_C_DOUBLE
						Marshal.Copy(new[] { Convert.ToDouble(value, CultureInfo.InvariantCulture) }, 0, target, 1);
						BufferMarshal.WriteLen(8, indicator);
						break;
					case 7: // SQL_C_FLOAT
						Marshal.Copy(new[] { Convert.ToSingle(value, CultureInfo.InvariantCulture) }, 0, target, 1);
						BufferMarshal.WriteLen(4, indicator);
						break;
					case 9: case 91: case 10: case 92: case 11: case 93: // date, time, timestamp
						DateTime time = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
						short[] parts = targetType == 9 || targetType == 91 ? new short[] { (short)time.Year, (short)time.Month, (short)time.Day }
							: targetType == 10 || targetType == 92 ? new short[] { (short)time.Hour, (short)time.Minute, (short)time.Second }
							: new short[] { (short)time.Year, (short)time.Month, (short)time.Day, (short)time.Hour, (short)time.Minute, (short)time.Second };
						Marshal.Copy(parts, 0, target, parts.Length);
						if (parts.Length == 6)
						{
							Marshal.WriteInt32(target, 12, (int)(time.Ticks % TimeSpan.TicksPerSecond * 100));
						}
						BufferMarshal.WriteLen(parts.Length == 6 ? 16 : 6, indicator);
						break;
					default:
						return new OdbcError("07006", "Restricted data type attribute violation");
				}
			}
			catch (FormatException)
			{
				return new OdbcError("22018", "Invalid character value for cast specification");
			}
			catch (OverflowException)
			{
				return new OdbcError("22003", "Numeric value out of range");
			}
			catch (InvalidCastException)
			{
				return new OdbcError("07006", "Restricted data type attribute violation");
			}
			dataOffset = -1;
			return null;
		}

		private static string Text(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if (value is bool)
			{
				return (bool)value ? "1" : "0";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A bound parameter's value in a set of the parameter array, read from the application's buffer. SQL_ATTR_PARAM_BIND_TYPE:
		/// 0 binds column-wise (arrays of values and of lengths), else it is the size of a bound row.
		/// </summary>
		private object ReadParameter(DescriptorRecord parameter, int set)
		{
			long bindType = attributes[18];
			IntPtr indicator = Element(parameter.GetIndicatorPtr(), set, bindType, 8, apd.BindOffsetPtr);
			return ReadParameter(parameter, Element(parameter.DataPtr, set, bindType, Size(parameter.ConciseType, parameter.OctetLength), apd.BindOffsetPtr), indicator != IntPtr.Zero ? Marshal.ReadInt64(indicator) : SQL_NTS);
		}

		private object ReadParameter(DescriptorRecord parameter, IntPtr data, long length)
		{
			if (length == SQL_NULL_DATA || data == IntPtr.Zero)
			{
				return null;
			}
			switch (parameter.ConciseType)
			{
				case 1:
				case -8:
					string text;
					int codepage = parameter.Type == -8 ? EnvironmentHandle.UnicodeCodePage : EnvironmentHandle.DefaultCodePage;
					BufferMarshal.ReadString(data, length == SQL_NTS ? SQL_NTS : (int)length, out text, codepage);
					return text;
				case 4: case -16: case -18: return Marshal.ReadInt32(data);
				case 5: case -15: case -17: return Marshal.ReadInt16(data);
				case -25: case -27: return Marshal.ReadInt64(data);
				case -7: return Marshal.ReadByte(data) != 0;
				case -6: case -26: case -28: return Marshal.ReadByte(data);
				case 8:
					double[] number = new double[1];
					Marshal.Copy(data, number, 0, 1);
					return number[0];
				case 7:
					float[] single = new float[1];
					Marshal.Copy(data, single, 0, 1);
					return (double)single[0];
				case 9: case 91: case 11: case 93:
					short[] parts = new short[6];
					Marshal.Copy(data, parts, 0, parameter.ConciseType == 9 || parameter.ConciseType == 91 ? 3 : 6);
					return new DateTime(parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
				case -2:
					byte[] bytes = new byte[length < 0 ? parameter.OctetLength : length];
					Marshal.Copy(data, bytes, 0, bytes.Length);
					return bytes;
			}
			throw new InvalidOperationException(Messages.Format("Unsupported C type {0} of a parameter.", new object[] { parameter.ConciseType }));
		}

		/// <summary>The size of a value of a C type in an array: a fixed-size type's own, else the buffer length.</summary>
		private static long Size(short type, long bufferLength)
		{
			switch (type)
			{
				case 4: case -16: case -18: case 7: return 4;
				case 5: case -15: case -17: return 2;
				case -25: case -27: case 8: return 8;
				case -7: case -6: case -26: case -28: return 1;
				case 9: case 91: case 10: case 92: return 6;
				case 11: case 93: return 16;
			}
			return bufferLength;
		}

		/// <summary>
		/// The element of a bound array for a row or a parameter set: column-wise (bind type 0) the elements lie their own size
		/// apart, row-wise the bind type (the size of a bound row) apart; the value that the bind offset pointer (SQL_DESC_BIND_OFFSET_PTR) holds is added.
		/// </summary>
		private static IntPtr Element(IntPtr pointer, long index, long bindType, long elementSize, IntPtr bindOffset)
		{
			return Offset(pointer, index * (bindType == 0 ? elementSize : bindType) + (bindOffset != IntPtr.Zero ? Marshal.ReadInt64(bindOffset) : 0));
		}

		private static IntPtr Offset(IntPtr pointer, long bytes)
		{
			return pointer == IntPtr.Zero ? pointer : new IntPtr(pointer.ToInt64() + bytes);
		}
	}
}
