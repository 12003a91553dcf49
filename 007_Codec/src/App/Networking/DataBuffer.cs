using System;
using System.Collections;
using System.Text;

namespace App.Networking
{
	/// <summary>
	/// The library's list: an ArrayList under the member names its callers use (AddItem add, ItemCount count,
	/// GetAt/ValueAt get, InsertAt insert, DeleteAt remove at, LastItem last item, IsEmpty empty). The same list stands in
	/// Codec/___.cs (TrackedArrayList) and Hashing/masterpieceC.cs (ItemList) under other names.
	/// </summary>
	internal class DataBuffer : ArrayList
	{
		public DataBuffer() { }
		public DataBuffer(int capacity) : base(capacity) { }

		internal void AddItem(object value) { Add(value); }
		internal int ItemCount() { return base.Count; }
		internal new int Count() { return base.Count; }
		internal int GetCount() { return base.Count; }
		internal object GetAt(int index) { return this[index]; }
		internal object ValueAt(int index) { return this[index]; }
		internal object GetItem(int index) { return this[index]; }
		internal object Item(int index) { return this[index]; }
		internal object ItemAt(int index) { return this[index]; }
		internal void InsertAt(object value, int index) { base.Insert(index, value); }
		internal void Insert(object value, int index) { base.Insert(index, value); }
		internal void DeleteAt(int index) { RemoveAt(index); }
		internal void Remove(int index) { RemoveAt(index); }
		internal void RemoveItem(int index) { RemoveAt(index); }
		internal object LastItem() { return this[base.Count - 1]; }
		internal bool IsEmpty() { return base.Count == 0; }
	}

	/// <summary>The list of strings (the same list as DataBuffer).</summary>
	internal sealed class StringList : DataBuffer
	{
	}

	/// <summary>The list of listeners and values QbSession keeps (the same list as DataBuffer).</summary>
	internal sealed class EventListener : DataBuffer
	{
	}

	/// <summary>A StringBuilder under the names its callers use: Add append, SetLength set the length (SetLength(0) clears), Text text, Length length.</summary>
	internal sealed class TextBuilder
	{
		private readonly StringBuilder text;

		public TextBuilder() { text = new StringBuilder(); }
		public TextBuilder(int capacity) { text = new StringBuilder(capacity); }
		public TextBuilder(string value) { text = new StringBuilder(value); }

		internal void Add(string value) { text.Append(value); }
		internal void Add(char value) { text.Append(value); }
		internal void Add(object value) { text.Append(value is byte[] ? ByteUtil.DecodeLatin1((byte[])value) : value); }
		internal void Append(char value) { text.Append(value); }
		internal void SetLength(int length) { text.Length = length; }
		internal string Text() { return text.ToString(); }
		internal string GetText() { return text.ToString(); }
		internal byte[] ToBytes() { return ByteUtil.EncodeLatin1(text.ToString()); }
		internal int Length() { return text.Length; }
		public override string ToString() { return text.ToString(); }
	}

	/// <summary>
	/// One "Name[index]=value" config line: a get when there is no '=', a set otherwise. The
	/// library reads it under three sets of names (NameEquals/HasNoValue/ValueAsBool/ValueAsInt/Value…, Matches/IsQuery/GetBool…,
	/// NameIs/IsGet/GetBoolean…).
	/// </summary>
	internal sealed class ConfigProperty
	{
		private readonly string name;
		private readonly string index;
		private readonly string value;

		public ConfigProperty(string text)
		{
			int equals = text.IndexOf('=');
			name = (equals < 0 ? text : text.Substring(0, equals)).Trim();
			value = equals < 0 ? null : text.Substring(equals + 1);
			index = "";
			int open = name.IndexOf('[');
			if (open >= 0 && name.EndsWith("]"))
			{
				index = name.Substring(open + 1, name.Length - open - 2);
				name = name.Substring(0, open);
			}
		}

		internal bool NameEquals(string other) { return string.Equals(name, other, StringComparison.OrdinalIgnoreCase); }
		internal bool Matches(string other) { return NameEquals(other); }
		internal bool NameIs(string other) { return NameEquals(other); }
		internal bool Is(string other) { return NameEquals(other); }
		internal string Name() { return name; }
		internal string GetName() { return name; }
		internal int IndexNumber() { return index.Length == 0 ? -1 : int.Parse(index); }
		internal string IndexText() { return index; }

		internal bool HasNoValue() { return value == null; }
		internal bool IsQuery() { return HasNoValue(); }
		internal bool IsGet() { return HasNoValue(); }

		internal string Value() { return value; }
		internal string ValueText() { return value; }
		internal string GetString() { return value; }
		internal string GetRaw() { return value; }
		internal string GetValue() { return value; }
		internal string StringValue() { return value; }
		internal bool ValueAsBool() { string v = value.Trim(); return v.Equals("true", StringComparison.OrdinalIgnoreCase) || v == "1"; }
		internal bool GetBool() { return ValueAsBool(); }
		internal bool GetBoolean() { return ValueAsBool(); }
		internal bool GetBoolValue() { return ValueAsBool(); }
		internal bool BoolValue() { return ValueAsBool(); }
		internal int ValueAsInt() { return int.Parse(value.Trim()); }
		internal int GetInt() { return ValueAsInt(); }
		internal int GetInt32() { return ValueAsInt(); }
		internal int GetIntValue() { return ValueAsInt(); }
		internal int IntValue() { return ValueAsInt(); }
		internal long ValueAsLong() { return long.Parse(value.Trim()); }
	}
}
