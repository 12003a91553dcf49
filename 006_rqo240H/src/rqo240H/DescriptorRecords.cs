using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using OdbcRuntime;
using ZenraRa;

namespace rqo240H
{
	/// <summary>Kind of a descriptor field value: SQLSMALLINT, integer, pointer-sized, string.</summary>
	internal enum DescriptorFieldKind
	{
		X,
		tiz,
		Kw,
		biY
	}

	/// <summary>One field value read from a descriptor, with its kind.</summary>
	internal sealed class DescriptorFieldValue
	{
		public readonly short Id;
		public readonly DescriptorFieldKind Kind;
		public readonly object Value;

		public DescriptorFieldValue(short id, DescriptorFieldKind kind, object value)
		{
			Id = id;
			Kind = kind;
			Value = value;
		}
	}

	/// <summary>Diagnostics the descriptor reports.</summary>
	internal static class DescriptorErrors
	{
		public static readonly OdbcError InvalidFieldIdentifier = new OdbcError("HY091", "Invalid descriptor field identifier");
	}

	/// <summary>Told of every record a descriptor changes.</summary>
	internal interface DescriptorRecordListener
	{
		void n(short recNumber);
	}

	/// <summary>The connection's trace: one line a call into the Logfile setting, when it is set.</summary>
	internal sealed class ConnectionTrace
	{
		public static readonly LogLevel DefaultLevel = LogLevel.Trace;
		private readonly string path;

		public ConnectionTrace(string path)
		{
			this.path = path;
		}

		public void Write(LogLevel level, string fn, string format, params object[] args)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			lock (this)
			{
				File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + fn + ": " + Messages.Format(format, args) + Environment.NewLine);
			}
		}

		public void i(LogLevel level, string fn, string format, params object[] args)
		{
			Write(level, fn, format, args);
		}

		public void V(LogLevel level, string fn, string format, params object[] args)
		{
			Write(level, fn, format, args);
		}

		public void q(LogLevel level, string fn, string format, params object[] args)
		{
			Write(level, fn, format, args);
		}

		public void T(LogLevel level, string fn, string format, params object[] args)
		{
			Write(level, fn, format, args);
		}
	}

	/// <summary>One descriptor record (the SQL_DESC_* record fields).</summary>
	internal sealed class DescriptorRecord : ICloneable
	{
		public int AutoUniqueValue;
		public string BaseColumnName;
		public string BaseTableName;
		public int CaseSensitive;
		public string CatalogName;
		public short ConciseType;
		public IntPtr DataPtr;
		public short DatetimeIntervalCode;
		public int DisplaySize;
		public short FixedPrecScale;
		public string Label;
		public int Length;
		public string LiteralPrefix;
		public string LiteralSuffix;
		public string LocalTypeName;
		public string Name;
		public short Nullable;
		public int OctetLength;
		public IntPtr OctetLengthPtr;
		public short ParameterType;
		public short Rowver;
		public short Scale;
		public string SchemaName;
		public short Searchable;
		public string TableName;
		public short Type;
		public string TypeName;
		public short Unnamed;
		public bool Unsigned;
		public short Updatable;
		private short intervalPrecision;
		private IntPtr indicator;
		private int radix;
		private short precision;

		public short GetDatetimeIntervalPrecision()
		{
			return intervalPrecision;
		}

		public short FlagValue(bool value, short otherwise)
		{
			return value ? (short)1 : otherwise;
		}

		public void SetDatetimeIntervalPrecision(short value)
		{
			intervalPrecision = value;
		}

		public short GetPrecision()
		{
			return precision;
		}

		public void SetPrecision(short value)
		{
			precision = value;
		}

		public IntPtr GetIndicatorPtr()
		{
			return indicator;
		}

		public void SetIndicatorPtr(IntPtr value)
		{
			indicator = value;
		}

		public int GetNumPrecRadix()
		{
			return radix;
		}

		public void SetNumPrecRadix(int value)
		{
			radix = value;
		}

		/// <summary>Concise type: for the non-interval types it is the type too; a date, time or timestamp is SQL_DATETIME with its code.</summary>
		public void SetConciseType(short value)
		{
			ConciseType = value;
			Type = value >= 91 && value <= 93 ? (short)9 : value;
			DatetimeIntervalCode = value >= 91 && value <= 93 ? (short)(value - 90) : (short)0;
		}

		public void SetType(short value)
		{
			Type = value;
			ConciseType = value;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>The records of a descriptor, numbered from 1 (0 is the bookmark record).</summary>
	internal sealed class DescriptorRecordList : IEnumerable, ICloneable
	{
		private readonly DescriptorHandle owner;
		private List<DescriptorRecord> items = new List<DescriptorRecord>();

		public DescriptorRecordList(DescriptorHandle owner)
		{
			this.owner = owner;
		}

		/// <summary>SQL_DESC_COUNT: the highest record number.</summary>
		public int HighestRecord
		{
			get { return items.Count == 0 ? 0 : items.Count - 1; }
		}

		public short DescCount
		{
			get { return (short)HighestRecord; }
			set
			{
				if (value < HighestRecord)
				{
					items.RemoveRange(value + 1, items.Count - value - 1);
				}
				else if (value > HighestRecord)
				{
					Get(value, true);
				}
			}
		}

		public DescriptorRecord Get(int recNumber, bool create)
		{
			if (recNumber < 0)
			{
				return null;
			}
			while (create && items.Count <= recNumber)
			{
				items.Add(new DescriptorRecord());
			}
			return recNumber < items.Count ? items[recNumber] : null;
		}

		public void ResetRecord(int recNumber)
		{
			if (recNumber < items.Count)
			{
				items[recNumber] = new DescriptorRecord();
				while (items.Count > 1 && items[items.Count - 1].DataPtr == IntPtr.Zero && items[items.Count - 1].Type == 0)
				{
					items.RemoveAt(items.Count - 1);
				}
			}
		}

		public void Clear()
		{
			items.Clear();
		}

		public object Clone()
		{
			DescriptorRecordList copy = new DescriptorRecordList(owner);
			foreach (DescriptorRecord item in items)
			{
				copy.items.Add((DescriptorRecord)item.Clone());
			}
			return copy;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>
	/// Moves values between the application's buffers and the driver: numbers by size, strings in
	/// the code page of the call (OdbcEncoding tells the Unicode ones apart).
	/// </summary>
	internal static class BufferMarshal
	{
		internal static Encoding Encoding(int encoding)
		{
			switch (encoding)
			{
				case -2:
					return System.Text.Encoding.Unicode;
				case -4:
					return new UTF32Encoding(false, false);
				case -1:
					return new UTF8Encoding(false);
				case 0:
					return System.Text.Encoding.Default;
			}
			return System.Text.Encoding.GetEncoding(encoding);
		}

		internal static int UnitSize(int encoding)
		{
			return encoding == -2 ? OdbcEncoding.UCS2_SIZE : encoding == -4 ? OdbcEncoding.UCS4_SIZE : 1;
		}

		public static int ToInt(IntPtr value)
		{
			return (int)value.ToInt64();
		}

		public static short ToShort(IntPtr value)
		{
			return (short)value.ToInt64();
		}

		public static OdbcError WriteShort(short value, IntPtr target)
		{
			if (target != IntPtr.Zero)
			{
				Marshal.WriteInt16(target, value);
			}
			return null;
		}

		/// <summary>Writes a SQLLEN.</summary>
		public static OdbcError WriteLen(long value, IntPtr target)
		{
			if (target != IntPtr.Zero)
			{
				Marshal.WriteInt64(target, value);
			}
			return null;
		}

		public static OdbcError WriteField(DescriptorFieldValue field, IntPtr value, int bufferLength, IntPtr stringLength, Type lengthType, int encoding)
		{
			if (field.Kind == DescriptorFieldKind.biY)
			{
				return WriteString((string)field.Value, value, bufferLength, stringLength, lengthType, false, encoding);
			}
			if (value == IntPtr.Zero)
			{
				return null;
			}
			switch (field.Kind)
			{
				case DescriptorFieldKind.X:
					Marshal.WriteInt16(value, Convert.ToInt16(field.Value));
					break;
				case DescriptorFieldKind.tiz:
					Marshal.WriteInt32(value, Convert.ToInt32(field.Value));
					break;
				default:
					Marshal.WriteIntPtr(value, field.Value is IntPtr ? (IntPtr)field.Value : new IntPtr(Convert.ToInt64(field.Value)));
					break;
			}
			return null;
		}

		/// <summary>
		/// Writes a string with its terminator, cut to the buffer; the full length goes to
		/// stringLength (in characters when inCharacters, else in bytes) and a cut gives 01004.
		/// </summary>
		public static OdbcError WriteString(string text, IntPtr buffer, int bufferLength, IntPtr stringLength, Type lengthType, bool inCharacters, int encoding)
		{
			text = text ?? "";
			int unit = UnitSize(encoding);
			byte[] bytes = Encoding(encoding).GetBytes(text);
			int capacity = inCharacters ? bufferLength * unit : bufferLength;
			long total = inCharacters ? bytes.Length / unit : bytes.Length;
			if (stringLength != IntPtr.Zero)
			{
				if (lengthType == typeof(short))
				{
					Marshal.WriteInt16(stringLength, (short)total);
				}
				else if (lengthType == typeof(long))
				{
					Marshal.WriteInt64(stringLength, total);
				}
				else
				{
					Marshal.WriteInt32(stringLength, (int)total);
				}
			}
			if (buffer == IntPtr.Zero || capacity <= 0)
			{
				return null;
			}
			int room = (capacity - unit) / unit * unit;
			if (room < 0)
			{
				room = 0;
			}
			int count = Math.Min(room, bytes.Length);
			Marshal.Copy(bytes, 0, buffer, count);
			for (int i = 0; i < unit && count + i < capacity; i++)
			{
				Marshal.WriteByte(buffer, count + i, 0);
			}
			return count < bytes.Length ? OdbcError.Truncated : null;
		}

		/// <summary>Reads a string of the given length (SQL_NTS: -3, up to the terminator).</summary>
		public static OdbcError ReadString(IntPtr value, int length, out string text, int encoding)
		{
			if (value == IntPtr.Zero)
			{
				text = null;
				return null;
			}
			int unit = UnitSize(encoding);
			if (length == -3)
			{
				length = unit == 2 ? OdbcEncoding.GetCharCountUCS2(value) : unit == 4 ? OdbcEncoding.GetCharCountUCS4(value) : OdbcEncoding.GetCharCountA(value);
			}
			else if (unit > 1)
			{
				length = length / unit;
			}
			byte[] bytes = new byte[length * unit];
			Marshal.Copy(value, bytes, 0, bytes.Length);
			text = Encoding(encoding).GetString(bytes);
			return null;
		}
	}
}
