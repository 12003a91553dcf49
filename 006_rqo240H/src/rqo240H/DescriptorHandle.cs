/*
 * Implements the ODBC descriptor calls for one descriptor handle: SQLCopyDesc, SQLFreeHandle,
 * SQLGetDescField/Rec and SQLSetDescField/Rec. Each call writes a trace entry when the owning
 * connection has a trace, then brackets its work with BeginCall and EndCall, passing a diagnostic
 * to EndCall on failure or null on success. Record fields are reached through GetRecord, which
 * creates the record list on first use. Set calls notify any listener registered with SetListener,
 * passing the record number they touched. Reads of records past Count return SQL_NO_DATA straight
 * away, before EndCall is reached.
 */
using System;
using System.Collections;
using ZenraRa;
using TTW = OdbcRuntime.DiagnosticsHandle;
using TTj = OdbcRuntime.ConnectionHandle;
using TTy = OdbcRuntime.OdbcError;

namespace rqo240H
{
	/// <summary>
	/// Holds one ODBC descriptor: header fields live here, per-record fields live in the DescriptorRecordList
	/// collection, and every public entry point starts with base.V() and returns its result through
	/// F.
	/// </summary>
	internal sealed class DescriptorHandle : TTW
	{
		/// <summary>
		/// Returned as the call result, without EndCall, when a record past Count is asked for.
		/// </summary>
		private const int SQL_NO_DATA = 100;
		/// <summary>
		/// Source of Trace and the object told to detach this handle when it is freed; it may be
		/// null, in which case nothing is traced.
		/// </summary>
		private TTj connection;
		/// <summary>
		/// Stays null until Records, GetRecord or CopyFrom sets it; while it is null, Count is 0.
		/// </summary>
		private DescriptorRecordList records;
		/// <summary>
		/// Told the record number after every SetDescField and SetDescRec call; null means no one
		/// is told.
		/// </summary>
		private DescriptorRecordListener listener;
		private short allocType;
		private int arraySize;
		private int bindType;
		private int usage;
		private IntPtr arrayStatusPtr;
		private IntPtr bindOffsetPtr;
		private IntPtr rowsProcessedPtr;

		public short AllocType
		{
			get
			{
				short result = allocType;
				return result;
			}
			set
			{
				allocType = value;
			}
		}

		public int ArraySize
		{
			get
			{
				int result = arraySize;
				return result;
			}
			set
			{
				arraySize = value;
			}
		}

		public int BindType
		{
			get
			{
				int result = bindType;
				return result;
			}
			set
			{
				bindType = value;
			}
		}

		public int Usage
		{
			get
			{
				int result = usage;
				return result;
			}
			set
			{
				usage = value;
			}
		}

		public int Count
		{
			get
			{
				// The highest record number held in the list, not a count of the records that are
				// filled in.
				int result = records != null ? records.HighestRecord : 0;
				return result;
			}
		}

		public IntPtr ArrayStatusPtr
		{
			get
			{
				IntPtr result = arrayStatusPtr;
				return result;
			}
			set
			{
				arrayStatusPtr = value;
			}
		}

		public IntPtr BindOffsetPtr
		{
			get
			{
				IntPtr result = bindOffsetPtr;
				return result;
			}
			set
			{
				bindOffsetPtr = value;
			}
		}

		public IntPtr RowsProcessedPtr
		{
			get
			{
				IntPtr result = rowsProcessedPtr;
				return result;
			}
			set
			{
				rowsProcessedPtr = value;
			}
		}

		public IEnumerable Records
		{
			get
			{
				IEnumerable result;
				// Creates the list on first read, so callers always get a non-null sequence.
				if (records == null)
				{
					records = new DescriptorRecordList(this);
				}
				result = records;
				return result;
			}
		}

		internal TTj Connection => connection;

		override internal ConnectionTrace Trace
		{
			get
			{
				ConnectionTrace result;
				// Null when there is no connection, which is why every traced call checks Trace
				// before writing.
				if (connection != null)
				{
					result = connection.Trace;
				}
				else
				{
					result = null;
				}
				return result;
			}
		}

		public DescriptorHandle(TTj owner)
		{
			connection = owner;
			// Header fields get their defaults here; the record list is still not created.
			Initialize();
		}

		public int CopyDesc(DescriptorHandle target)
		{
			int result;
			if (Trace != null)
			{
				Trace.Write(ConnectionTrace.DefaultLevel, "SQLCopyDesc", "targetDescHandle: {0}", target);
			}
			base.BeginCall();
			// A null target is ignored, and the call still ends with success.
			Copy(this, target);
			result = base.EndCall(null);
			return result;
		}

		/// <summary>
		/// The descriptor is detached from its connection before base.ReleaseHandle releases it; a descriptor
		/// with no connection is only released.
		/// </summary>
		public int FreeHandle()
		{
			int result;
			if (Trace != null)
			{
				Trace.i(ConnectionTrace.DefaultLevel, "SQLFreeHandle", "handleType: SQL_HANDLE_DESC(4)");
			}
			base.BeginCall();
			if (connection != null)
			{
				connection.DetachDescriptor(this);
			}
			// The result of ReleaseHandle is returned directly; EndCall is not called on this
			// path.
			result = base.ReleaseHandle();
			return result;
		}

		public int GetDescField(short recNumber, short fieldIdentifier, IntPtr value, long bufferLength, IntPtr stringLength, int encoding)
		{
			if (Trace != null)
			{
				Trace.V(ConnectionTrace.DefaultLevel, "SQLGetDescField", "recNumber: {0}, fieldIdentifier: {1}, value: {2}, bufferLength: {3}, stringLength: {4}", recNumber, fieldIdentifier, value, bufferLength, stringLength);
			}
			base.BeginCall();
			TTy diagnostic = null;
			DescriptorFieldValue field = null;
			// A record field of a record beyond the count reads as no data; a header field ignores
			// recNumber, and reading creates no record.
			if (recNumber > Count && fieldIdentifier != 1099 && fieldIdentifier != 20 && fieldIdentifier != 21 && fieldIdentifier != 24 && fieldIdentifier != 25 && fieldIdentifier != 1001 && fieldIdentifier != 34)
			{
				return SQL_NO_DATA;
			}
			// Records are created only for numbers within Count, so a header field read with a
			// large recNumber may get a null record; the header cases never touch it.
			DescriptorRecord record = GetRecord(recNumber, recNumber <= Count);
			switch (fieldIdentifier)
			{
				// An unknown field identifier returns the diagnostic DescriptorErrors.InvalidFieldIdentifier and writes nothing to
				// value or stringLength.
				default:
					{
						diagnostic = DescriptorErrors.InvalidFieldIdentifier;
						break;
					}
				case 1099:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, allocType);
					break;
				case 20:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, arraySize);
					break;
				case 21:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.Kw, arrayStatusPtr);
					break;
				case 24:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.Kw, bindOffsetPtr);
					break;
				case 25:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, bindType);
					break;
				case 1001:
					// The record list is non-null here because GetRecord just above creates it.
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, records.HighestRecord);
					break;
				case 34:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.Kw, rowsProcessedPtr);
					break;
				case 11:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, record.AutoUniqueValue);
					break;
				case 22:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.BaseColumnName);
					break;
				case 23:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.BaseTableName);
					break;
				case 12:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, record.CaseSensitive);
					break;
				case 17:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.CatalogName);
					break;
				case 2:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.ConciseType);
					break;
				case 1010:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.Kw, record.DataPtr);
					break;
				case 1007:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.DatetimeIntervalCode);
					break;
				case 26:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.GetDatetimeIntervalPrecision());
					break;
				case 6:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, record.DisplaySize);
					break;
				case 9:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.FixedPrecScale);
					break;
				case 1009:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.Kw, record.GetIndicatorPtr());
					break;
				case 18:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.Label);
					break;
				case 1003:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, record.Length);
					break;
				case 27:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.LiteralPrefix);
					break;
				case 28:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.LiteralSuffix);
					break;
				case 29:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.LocalTypeName);
					break;
				case 1011:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.Name);
					break;
				case 1008:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Nullable);
					break;
				case 32:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, record.GetNumPrecRadix());
					break;
				case 1013:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.tiz, record.OctetLength);
					break;
				case 1004:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.Kw, record.OctetLengthPtr);
					break;
				case 33:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.ParameterType);
					break;
				case 1005:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.GetPrecision());
					break;
				case 35:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Rowver);
					break;
				case 1006:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Scale);
					break;
				case 16:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.SchemaName);
					break;
				case 13:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Searchable);
					break;
				case 15:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.TableName);
					break;
				case 1002:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Type);
					break;
				case 14:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.biY, record.TypeName);
					break;
				case 1012:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Unnamed);
					break;
				case 8:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.FlagValue(record.Unsigned, 0));
					break;
				case 10:
					field = new DescriptorFieldValue(fieldIdentifier, DescriptorFieldKind.X, record.Updatable);
					break;
			}
			int result;
			if (diagnostic != null)
			{
				result = EndCall(diagnostic);
			}
			else
			{
				if (field != null)
				{
					// bufferLength is cut to a short before it is passed on; a null field means
					// nothing is written and the call succeeds.
					diagnostic = BufferMarshal.WriteField(field, value, (short)bufferLength, stringLength, typeof(int), encoding);
				}
				result = EndCall(diagnostic);
			}
			return result;
		}

		public int GetDescRec(short recNumber, IntPtr name, short bufferLength, IntPtr stringLength, IntPtr type, IntPtr subType, IntPtr length, IntPtr precision, IntPtr scale, IntPtr nullable, int encoding)
		{
			if (Trace != null)
			{
				Trace.q(ConnectionTrace.DefaultLevel, "SQLGetDescRec", "recNumber: {0}, name: {1}, bufferLength: {2}, stringLength: {3}, type: {4}, subType: {5}, length: {6}, precision: {7}, scale: {8}, nullable: {9}", recNumber, name, bufferLength, stringLength, type, subType, length, precision, scale, nullable);
			}
			base.BeginCall();
			TTy diagnostic = null;
			// Unlike GetDescField, this returns no data for any recNumber past Count.
			if (recNumber > Count)
			{
				return SQL_NO_DATA;
			}
			DescriptorRecord record = GetRecord(recNumber, true);
			int result;
			// The outputs are written in order: name, type, subtype, octet length, precision,
			// scale and nullable. The first one that returns a diagnostic ends the call, so the
			// outputs after it are left untouched.
			if ((diagnostic = BufferMarshal.WriteString(record.Name, name, bufferLength, stringLength, typeof(int), true, encoding)) != null)
			{
				result = EndCall(diagnostic);
			}
			else
			{
				if ((diagnostic = BufferMarshal.WriteShort(record.Type, type)) != null)
				{
					result = EndCall(diagnostic);
				}
				else
				{
					if ((diagnostic = BufferMarshal.WriteShort(record.DatetimeIntervalCode, subType)) != null)
					{
						result = EndCall(diagnostic);
					}
					else
					{
						if ((diagnostic = BufferMarshal.WriteLen(record.OctetLength, length)) != null)
						{
							result = EndCall(diagnostic);
						}
						else
						{
							if ((diagnostic = BufferMarshal.WriteShort(record.GetPrecision(), precision)) != null)
							{
								result = EndCall(diagnostic);
							}
							else
							{
								if ((diagnostic = BufferMarshal.WriteShort(record.Scale, scale)) != null)
								{
									result = EndCall(diagnostic);
								}
								else
								{
									if ((diagnostic = BufferMarshal.WriteShort(record.Nullable, nullable)) != null)
									{
										result = EndCall(diagnostic);
									}
									else
									{
										result = base.EndCall(null);
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		public int SetDescField(short recNumber, short fieldIdentifier, IntPtr value, long bufferLength, int encoding)
		{
			if (Trace != null)
			{
				Trace.Write(ConnectionTrace.DefaultLevel, "SQLSetDescField", "recNumber: {0}, fieldIdentifier: {1}, value: {2}, bufferLength: {3}", recNumber, fieldIdentifier, value, bufferLength);
			}
			base.BeginCall();
			TTy diagnostic = null;
			// The record is created even when only a header field is being set, so setting a
			// header field with recNumber 5 makes a record 5.
			DescriptorRecord record = GetRecord(recNumber, true);
			switch (fieldIdentifier)
			{
				// AllocType cannot be changed through this call; the value is ignored.
				case 1099:
					break;
				case 20:
					arraySize = BufferMarshal.ToInt(value);
					break;
				case 21:
					arrayStatusPtr = value;
					break;
				case 24:
					bindOffsetPtr = value;
					break;
				case 25:
					bindType = BufferMarshal.ToInt(value);
					break;
				case 1001:
					// Changes the list's DescCount, which is separate from the highest record that
					// Count reports.
					records.DescCount = BufferMarshal.ToShort(value);
					break;
				case 34:
					rowsProcessedPtr = value;
					break;
				// This case and the other empty cases accept the value without storing it and
				// without a diagnostic; an identifier with no case at all is also accepted the
				// same way.
				case 11:
				case 12:
				case 17:
				case 22:
				case 23:
					break;
				case 2:
					record.SetConciseType(BufferMarshal.ToShort(value));
					break;
				case 1010:
					record.DataPtr = value;
					break;
				case 1007:
					record.DatetimeIntervalCode = BufferMarshal.ToShort(value);
					break;
				case 26:
					record.SetDatetimeIntervalPrecision(BufferMarshal.ToShort(value));
					break;
				case 6:
				case 9:
					break;
				case 1009:
					record.SetIndicatorPtr(value);
					break;
				case 18:
				case 27:
				case 28:
				case 29:
				case 1003:
					break;
				case 1011:
					// Storing a new name also zeroes Unnamed, the value GetDescField reports for field
					// 1012.
					diagnostic = BufferMarshal.ReadString(value, (int)bufferLength, out record.Name, encoding);
					record.Unnamed = 0;
					break;
				case 1008:
					break;
				case 32:
					record.SetNumPrecRadix(BufferMarshal.ToInt(value));
					break;
				case 1013:
					record.OctetLength = BufferMarshal.ToInt(value);
					break;
				case 1004:
					record.OctetLengthPtr = value;
					break;
				case 33:
					record.ParameterType = BufferMarshal.ToShort(value);
					break;
				case 1005:
					record.SetPrecision(BufferMarshal.ToShort(value));
					break;
				case 35:
					record.Rowver = BufferMarshal.ToShort(value);
					break;
				case 1006:
					record.Scale = BufferMarshal.ToShort(value);
					break;
				case 13:
				case 15:
				case 16:
					break;
				case 1002:
					record.SetType(BufferMarshal.ToShort(value));
					break;
				case 14:
					break;
				case 3:
				case 4:
				case 5:
				case 7:
				case 8:
				case 10:
				case 19:
				case 30:
				case 31:
				case 1012:
					break;
			}
			// Setting any field other than 1004, 1009 or 1010, header and ignored fields included,
			// clears the record's DataPtr. A caller that sets the type after DataPtr must
			// therefore set DataPtr again.
			switch (fieldIdentifier)
			{
				default:
					record.DataPtr = IntPtr.Zero;
					break;
				case 1004:
				case 1009:
				case 1010:
					break;
			}
			if (listener != null)
			{
				listener.n(recNumber);
			}
			int result = EndCall(diagnostic);
			return result;
		}

		public int SetDescRec(short recNumber, short type, short subType, long length, short precision, short scale, IntPtr data, IntPtr stringLength, IntPtr indicator, int encoding)
		{
			if (Trace != null)
			{
				Trace.T(ConnectionTrace.DefaultLevel, "SQLSetDescRec", "recNumber: {0}, type: {1}, subType: {2}, length: {3}, precision: {4}, scale: {5}, data: {6}, stringLength: {7}, indicator: {8}", recNumber, type, subType, length, precision, scale, data, stringLength, indicator);
			}
			base.BeginCall();
			DescriptorRecord record = GetRecord(recNumber, true);
			// Every field is overwritten in one step, and DataPtr is not cleared afterwards as it
			// is in SetDescField; length is cut to an int.
			record.Type = type;
			record.DatetimeIntervalCode = subType;
			record.OctetLength = (int)length;
			record.SetPrecision(precision);
			record.Scale = scale;
			record.DataPtr = data;
			record.OctetLengthPtr = stringLength;
			record.SetIndicatorPtr(indicator);
			if (listener != null)
			{
				listener.n(recNumber);
			}
			int result = base.EndCall(null);
			return result;
		}

		public void ClearRecords()
		{
			if (records != null)
			{
				// Does nothing while no record list exists.
				records.Clear();
			}
		}

		public static void Copy(DescriptorHandle source, DescriptorHandle target)
		{
			if (target != null)
			{
				// A null target is ignored.
				target.CopyFrom(source);
			}
		}

		public void CopyFrom(DescriptorHandle source)
		{
			// The target takes the source's connection as well, so after a copy its Trace tracing
			// follows the source's connection.
			connection = source.connection;
			// The target gets the result of Clone rather than the source's list reference, and a
			// source with no list leaves the target with none. The target's usage and listener are
			// not copied and keep their values.
			records = source.records != null ? source.records.Clone() as DescriptorRecordList : null;
			allocType = source.allocType;
			arraySize = source.arraySize;
			bindType = source.bindType;
			arrayStatusPtr = source.arrayStatusPtr;
			bindOffsetPtr = source.bindOffsetPtr;
			rowsProcessedPtr = source.rowsProcessedPtr;
		}

		internal void RemoveRecord(int recNumber)
		{
			if (records != null)
			{
				// Does nothing while no record list exists.
				records.ResetRecord(recNumber);
			}
		}

		internal DescriptorRecord GetRecord(int recNumber, bool create)
		{
			if (records == null)
			{
				records = new DescriptorRecordList(this);
			}
			// The create flag is passed to the list, which decides whether a missing record number
			// is added or not.
			DescriptorRecord result = records.Get(recNumber, create);
			return result;
		}

		internal void SetListener(DescriptorRecordListener value)
		{
			// Replaces any earlier listener; null stops the notifications.
			listener = value;
		}

		private void Initialize()
		{
			// Defaults: allocType 1, arraySize 1, bindType 0 and usage 1, with all header pointers
			// zero.
			allocType = 1;
			arraySize = 1;
			bindType = 0;
			arrayStatusPtr = IntPtr.Zero;
			bindOffsetPtr = IntPtr.Zero;
			rowsProcessedPtr = IntPtr.Zero;
			usage = 1;
		}
	}
}
