using System;
using System.Collections;

namespace App.Networking
{
	/// <summary>
	/// An HTTP/2 connection as the frame classes use it: HeaderFields the header fields of the frame being built,
	/// HeaderBlock the header block fragments received until END_HEADERS, GetState the connection's header compression state.
	/// </summary>
	internal sealed class Connection
	{
		internal DataBuffer HeaderFields = new DataBuffer();
		internal ByteBuffer2 HeaderBlock = new ByteBuffer2();
		private readonly Http2State state = new Http2State();

		internal Http2State GetState() { return state; }
	}

	/// <summary>
	/// The header compression state of an HTTP/2 connection: GetDecodingTable the decoding table, GetEncodingTable the encoding
	/// table, GetSensitiveHeaders the header names never indexed (comma separated), GetHeaderTableSize/SetHeaderTableSize the header table size, AddLog the
	/// connection log.
	/// </summary>
	internal sealed class Http2State
	{
		private readonly HeaderTable decoding = new HeaderTable();
		private readonly HeaderTable encoding = new HeaderTable();
		private int headerTableSize = 4096;
		internal string SensitiveHeaders = "";
		internal readonly ArrayList Log = new ArrayList();

		internal HeaderTable GetDecodingTable() { return decoding; }
		internal HeaderTable GetEncodingTable() { return encoding; }
		internal string GetSensitiveHeaders() { return SensitiveHeaders; }
		internal int GetHeaderTableSize() { return headerTableSize; }
		internal void SetHeaderTableSize(int size) { headerTableSize = size; }
		internal void AddLog(string message, string level) { Log.Add(level + ": " + message); }
	}

	/// <summary>
	/// The HPACK header table (RFC 7541 2.3): the static table (indexes 1-61) and the dynamic table
	/// after it, newest first, evicted to the maximum size (SetMaxSize).
	/// </summary>
	internal sealed class HeaderTable
	{
		private static readonly string[,] Static =
		{
			{ ":authority", "" }, { ":method", "GET" }, { ":method", "POST" }, { ":path", "/" }, { ":path", "/index.html" },
			{ ":scheme", "http" }, { ":scheme", "https" }, { ":status", "200" }, { ":status", "204" }, { ":status", "206" },
			{ ":status", "304" }, { ":status", "400" }, { ":status", "404" }, { ":status", "500" }, { "accept-charset", "" },
			{ "accept-encoding", "gzip, deflate" }, { "accept-language", "" }, { "accept-ranges", "" }, { "accept", "" },
			{ "access-control-allow-origin", "" }, { "age", "" }, { "allow", "" }, { "authorization", "" },
			{ "cache-control", "" }, { "content-disposition", "" }, { "content-encoding", "" }, { "content-language", "" },
			{ "content-length", "" }, { "content-location", "" }, { "content-range", "" }, { "content-type", "" },
			{ "cookie", "" }, { "date", "" }, { "etag", "" }, { "expect", "" }, { "expires", "" }, { "from", "" },
			{ "host", "" }, { "if-match", "" }, { "if-modified-since", "" }, { "if-none-match", "" }, { "if-range", "" },
			{ "if-unmodified-since", "" }, { "last-modified", "" }, { "link", "" }, { "location", "" },
			{ "max-forwards", "" }, { "proxy-authenticate", "" }, { "proxy-authorization", "" }, { "range", "" },
			{ "referer", "" }, { "refresh", "" }, { "retry-after", "" }, { "server", "" }, { "set-cookie", "" },
			{ "strict-transport-security", "" }, { "transfer-encoding", "" }, { "user-agent", "" }, { "vary", "" },
			{ "via", "" }, { "www-authenticate", "" }
		};

		private readonly ArrayList dynamic = new ArrayList();
		private int maxSize = 4096;

		private static int StaticCount { get { return Static.GetLength(0); } }

		/// <summary>The field at an index (1-based, static first).</summary>
		internal HeaderField GetField(int index)
		{
			if (index >= 1 && index <= StaticCount) return new HeaderField(Static[index - 1, 0], Static[index - 1, 1]);
			int i = index - StaticCount - 1;
			if (i < 0 || i >= dynamic.Count) throw new CryptoException(1002, "Invalid header table index: " + index);
			return (HeaderField)dynamic[i];
		}

		/// <summary>Adds a field to the dynamic table.</summary>
		internal void AddField(string name, string value)
		{
			dynamic.Insert(0, new HeaderField(name, value));
			Evict();
		}

		/// <summary>The index of a field with this name and value, or -1.</summary>
		internal int IndexOf(HeaderField field)
		{
			for (int i = 1; i <= StaticCount + dynamic.Count; i++)
			{
				HeaderField entry = GetField(i);
				if (entry.Name() == field.Name() && entry.Value() == field.Value()) return i;
			}
			return -1;
		}

		/// <summary>The index of a field with this name, or -1.</summary>
		internal int IndexOfName(string name)
		{
			for (int i = 1; i <= StaticCount + dynamic.Count; i++)
			{
				if (GetField(i).Name() == name) return i;
			}
			return -1;
		}

		/// <summary>Sets the maximum size of the dynamic table (entries cost name + value + 32 octets).</summary>
		internal void SetMaxSize(int size)
		{
			maxSize = size;
			Evict();
		}

		private void Evict()
		{
			int size = 0;
			foreach (HeaderField field in dynamic) size += field.Name().Length + field.Value().Length + 32;
			while (size > maxSize && dynamic.Count > 0)
			{
				HeaderField last = (HeaderField)dynamic[dynamic.Count - 1];
				size -= last.Name().Length + last.Value().Length + 32;
				dynamic.RemoveAt(dynamic.Count - 1);
			}
		}
	}

	/// <summary>
	/// The HPACK Huffman code (RFC 7541 Appendix B) is not written: encoding and decoding throw the
	/// library's "Not implemented." error (702).
	/// </summary>
	internal sealed class Huffman
	{
		internal static byte[] F(string text) { throw new CryptoException(702, "Not implemented."); }
		internal static string n(byte[] data) { throw new CryptoException(702, "Not implemented."); }
	}
}
