/*
 * Abstract base for nodes that carry a header, a footer and a length, together with small static
 * helpers shared by subclasses. The static constructor calls Session.RegisterResourceResolver
 * once, before any member of the type is first used.
 */
using System;
using System.IO;

namespace Ciphers
{
	internal abstract class NodeBase
	{
		internal sealed class ParseState
		{
			internal RecordList Owner;

			internal int Index;

			internal string Title;

			internal string Label;

			internal string Tag;

			internal string Value;

			internal bool IsActive;

			internal string Key;
		}

		internal sealed class LookupKey
		{
			internal RecordList Context;

			internal string Name;
		}

		protected internal HeadNode Header = null;

		protected internal TailNode Footer = null;

		/// <summary>
		/// Starts at zero here; StreamNodeBase sets it to 1 in its constructor.
		/// </summary>
		protected internal int Length = 0;

		static NodeBase()
		{
			Session.RegisterResourceResolver();
		}

		public abstract int GetCount();

		public HeadNode GetHeader()
		{
			return Header;
		}

		public TailNode GetFooter()
		{
			return Footer;
		}

		public int GetLength()
		{
			return Length;
		}

		protected internal static NodeFactory Resolve(string name, string context)
		{
			// A null context, or one whose count is not above zero, falls back to the
			// single-argument factory overload.
			if (context == null || MessageDispatcher.CountString<string>(context, 380, 'ĳ') <= 0)
			{
				return NodeFactory.Create(name);
			}
			return NodeFactory.Create(name, context);
		}

		internal static long SeekStream<T0>(T0 stream, long offset, SeekOrigin origin, char key, char seed) where T0 : Stream
		{
			// Seeks only when key XOR seed equals 55 (for example key 48 and seed 7). Otherwise
			// the offset comes back unchanged and the stream is not touched.
			if ((key ^ seed) - 55 != 0)
			{
				return offset;
			}
			return stream.Seek(offset, origin);
		}

		internal static byte[] DecodeBase64<T0>(T0 text, int key, char seed) where T0 : class
		{
			// Same kind of gate with 88; for any other pair, null is returned instead of decoded
			// bytes.
			if ((seed ^ key) - 88 != 0)
			{
				return null;
			}
			return Convert.FromBase64String((string)(object)text);
		}
	}
}
