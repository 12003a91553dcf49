/*
 * Holds one setting as four strings (Name, Path, Value and Tag) and gives it equality, hashing,
 * text output and shallow cloning on top of CacheBase. Equals treats a string argument as a lookup
 * key passed to Matches, and treats another entry as equal when Path and Name compare equal.
 * GetHashCode uses only Name. Two static helpers read an Int32 from unmanaged memory and enumerate
 * an ArrayList.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Codec
{
	internal sealed class SettingEntry : CacheBase
	{
		internal string Name;

		internal string Path;

		internal string Value;

		internal string Tag;

		public SettingEntry(string name, string path, string value, string tag)
		{
			this.Name = name;
			this.Path = path;
			this.Value = value;
			this.Tag = tag;
		}

		public SettingEntry()
		{
			// The parameterless form takes all four field values from StringDecoder2 instead of
			// from arguments.
			this.Name = StringDecoder2.Ⴃ(857408696, '{', 7);
			this.Path = StringDecoder2.Ⴃ(857408701, '\u001b', 2);
			this.Value = StringDecoder2.Ⴃ(857408701, '\u0083', 2);
			this.Tag = StringDecoder2.Ⴃ(857408695, 'ý', 8);
		}

		public string GetName()
		{
			return this.Name as string;
		}

		public string GetValue()
		{
			return this.Value as string;
		}

		public string GetTag()
		{
			return this.Tag as string;
		}

		public bool Matches(string key)
		{
			// The branch depends on how key compares with a ResourceLookup result. In the first
			// branch key must equal Name by ordinal, case-sensitive string equality, and a null
			// key throws NullReferenceException.
			if (ListHelper.Ⴗ<string, string>(key, ResourceLookup.Ⴅ(1359359138, null, null, 4), '\u0081', 156) <= 0)
			{
				return key.Equals(this.Name);
			}
			// Otherwise key is compared with a string that FileHandle builds from Value, a second
			// lookup result and Name.
			return Hash224Algorithm.AreEqual<string, string>(key, FileHandle.Ⴗ<string, string, string>(this.Value, ResourceLookup.Ⴅ(1359359139, null, null, 5), this.Name, 53, 1), 418, 492);
		}

		public override bool Equals(object obj)
		{
			if (obj is string)
			{
				return this.Matches((string)obj);
			}
			if (obj is SettingEntry)
			{
				SettingEntry other = (SettingEntry)obj;
				// Value and Tag play no part in this comparison.
				return Hash224Algorithm.AreEqual<string, string>(this.Path, other.Path, 801, 879) && Hash224Algorithm.AreEqual<string, string>(this.Name, other.Name, 1022, 944);
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// Entries that differ only in Path share a hash, and a null Name throws
			// NullReferenceException here.
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			TextBuilder builder = new TextBuilder();
			// A prefix derived from Value is written only when the checksum call on Value returns
			// a positive number.
			if (DsaKeyPair.ComputeChecksum<string>(this.Value, 535, 'ȝ') > 0)
			{
				builder.ႠႨ(GenericStrings.Ⴍ<string, string>(this.Value, ResourceLookup.Ⴅ(1359359140, null, null, 2), 'ɼ', 581));
			}
			// Tag is wrapped in single quotes when its comparison result is positive, and in
			// double quotes otherwise.
			char quote = (ListHelper.Ⴗ<string, string>(this.Tag, StringDecoder.Decode(typeof(DateHelper), 195684035, 28, 8), '§', 186) > 0) ? '\'' : '"';
			builder.ႠႨ(string.Concat(new object[]
			{
				this.Name,
				DataHelper.Ⴍ(4L, 6, 1907220449),
				quote,
				this.Tag,
				quote
			}));
			return builder.ႰႰ();
		}

		public override object Clone()
		{
			// The clone refers to the same string instances, which neither object can change
			// because strings are immutable.
			return base.MemberwiseClone();
		}

		static SettingEntry()
		{
			// The runtime runs this once, before the first instance is created or any static
			// member is used.
			StaticInitializer.Ⴃ();
		}

		internal static int ReadIntAt(IntPtr pointer, int offset, char first, char second)
		{
			// The offset counts bytes, not Int32 elements.
			return Marshal.ReadInt32(pointer, offset);
		}

		internal static IEnumerator EnumerateItems<T0>(T0 list, char first, char second) where T0 : ArrayList
		{
			return list.GetEnumerator();
		}
	}
}
