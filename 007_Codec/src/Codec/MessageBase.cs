/*
 * Abstract base for messages that adds byte, text, option, flag and priority fields to
 * PlatformInfo's shared constants. Equals and GetHashCode keep reference identity, ToDisplayString
 * returns null, and CopyFrom does nothing unless a subclass overrides it. Static helpers compare
 * two strings, read a text box's read-only flag, read a date's year and try to parse an IP
 * address.
 */
using System;
using System.Net;
using System.Security;
using System.Windows.Forms;

namespace Codec
{
	internal abstract class MessageBase : PlatformInfo, ICloneable
	{
		internal byte[] Data;

		internal byte[] RawData;

		internal string Name;

		internal string Title;

		internal string Label;

		internal IPackageStore Options;

		internal bool IsEnabled;

		internal bool IsReadOnly;

		internal string Key;

		internal int Priority;

		/// <summary>
		/// The copy is shallow, so the clone shares the Data, RawData and Options references with
		/// the source.
		/// </summary>
		public virtual object Clone()
		{
			object result = MemberwiseClone();
			return result;
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public virtual string ToDisplayString()
		{
			IComparable comparable = null;
			return (string)comparable;
		}

		public virtual void CopyFrom(MessageBase source)
		{
		}

		protected MessageBase()
		{
		}

		[SecuritySafeCritical]
		internal static int CompareText<T0, T1>(T0 first, T1 second, char keyA, short keyB) where T0 : class where T1 : class
		{
			// string.CompareTo uses culture-sensitive rules. A null first argument throws
			// NullReferenceException, while a null second returns 1 (for example "a" against null
			// gives 1).
			int result = ((string)(object)first).CompareTo((string)(object)second);
			return result;
		}

		[SecuritySafeCritical]
		internal static bool IsTextReadOnly<T0>(T0 textBox, char keyA, char keyB) where T0 : TextBoxBase
		{
			bool result = textBox.ReadOnly;
			return result;
		}

		[SecuritySafeCritical]
		internal static int GetYear(ref DateTime date, short keyA, char keyB)
		{
			int result = date.Year;
			return result;
		}

		[SecuritySafeCritical]
		internal static bool TryParseAddress<T0>(T0 text, ref IPAddress address, short keyA, short keyB) where T0 : class
		{
			// On failure TryParse returns false and sets address to null.
			bool result = IPAddress.TryParse((string)(object)text, out address);
			return result;
		}

		internal sealed class WordBuffer
		{
			internal uint[] Words;
		}
	}
}
