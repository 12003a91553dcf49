/*
 * Keeps a level of 0 or 1 along with a host string and a key Name string, and derives a URL, host
 * and user name from them. The same two strings also feed BufferCopier's decoding and encoding.
 * The level comes from the default encoding's code page when detect is true, or from a direct
 * Configure call. ParseEndpoint can later overwrite host and Name without changing the level.
 */
using System.Text;

namespace Ciphers
{
	internal sealed class ProxyClient : BufferCopier
	{
		private static RecordList defaultItems;

		private int level;

		private string host;

		private NodeBase.LookupKey key;

		static ProxyClient()
		{
			Session.RegisterResourceResolver();
			// Filled once per type with two fixed entries, before any instance exists.
			defaultItems = new RecordList();
			defaultItems.AppendItem(ErrorFormatter.GetString(1038540415, null, null, 1));
			defaultItems.AppendItem(Reader.GetString(8, 1252260676, typeof(DisposableBase)));
		}

		public ProxyClient(bool detect)
		{
			this.key = new NodeBase.LookupKey();
			this.key.Context = new RecordList();
			// With detect false, Configure is never called: level stays 0, host and Name stay
			// null, and Context is empty.
			if (detect)
			{
				// Code page 932 selects level 1, and every other code page selects level 0.
				bool isJapanese = TeaCore.GetCodePage<Encoding>(BufferCopier.GetDefaultEncoding(), 462, 'Ơ') == 932;
				if (isJapanese)
				{
					this.Configure(1);
				}
				else
				{
					this.Configure(0);
				}
			}
		}

		public ProxyClient()
			: this(true)
		{
		}

		internal void Configure(int value)
		{
			// Values outside 0 to 1 fall back to 0, for example Configure(5) acts like
			// Configure(0).
			this.level = (value >= 0 && value < 2) ? value : 0;
			// A fresh Context on every call stops items from earlier calls building up.
			this.key.Context = new RecordList();
			switch (this.level)
			{
			case 0:
				this.host = null;
				this.key.Name = null;
				break;
			case 1:
				this.host = ErrorFormatter.GetString(1038540406, null, null, 8);
				this.key.Context.AppendItem(ErrorFormatter.GetString(1038540409, null, null, 7));
				this.key.Context.AppendItem(Reader.GetString(0, 1252260684, typeof(MessageHelper)));
				this.key.Name = Reader.GetString(6, 1252259060, typeof(ByteBuffer2)) as string;
				this.key.Context.AppendItem(ErrorFormatter.GetString(1038540415, null, null, 1));
				this.key.Context.AppendItem(Reader.GetString(5, 1252260681, typeof(RasEntryLayout)));
				this.key.Context.AppendItem(Reader.GetString(7, 1252259061, typeof(TextResource)));
				break;
			}
		}

		internal int GetLevel()
		{
			return this.level;
		}

		internal string GetUrl()
		{
			string result = this.host ?? ErrorFormatter.GetString(1038540411, null, null, 5);
			// A null or empty Name leaves only the host, or the fallback string when host is null.
			if (this.key.Name == null || MessageDispatcher.CountString<string>(this.key.Name, 644, 'ˋ') <= 0)
			{
				return result;
			}
			if (QosNative.ValuesEqual<string, string>(result, this.key.Name, '̆', 891))
			{
				return result;
			}
			// The separator goes in only when the host part is non-empty, so an empty host gives
			// the Name alone.
			if (MessageDispatcher.CountString<string>(result, 900, 'ϋ') > 0)
			{
				result = MessageDecoder.JoinText<string, string>(result, StringDecoder2.DecodeString(6, 13, 711961314), 282, 358);
			}
			return result + this.key.Name;
		}

		internal void ParseEndpoint(string value)
		{
			if (value == null)
			{
				value = ErrorFormatter.GetString(1038540409, null, null, 7);
			}
			int index = RegexTokenizer.IndexOfValue<string, string>(value, StringDecoder2.DecodeString(0, 5, 711961316), 948, 998);
			// Without the delimiter, host and Name both get the whole value. Otherwise a delimiter
			// at index 4 gives host the first 4 characters and Name everything from index 5.
			this.host = index == -1 ? value : BufferCopier.Substring(value, 0, index);
			this.key.Name = index == -1 ? value : BufferCopier.Substring(value, index + 1);
		}

		internal string GetHost()
		{
			if (this.host == null)
			{
				return ErrorFormatter.GetString(1038540414, null, null, 0);
			}
			return this.host;
		}

		internal string GetUserName()
		{
			if (this.key.Name == null)
			{
				return ErrorFormatter.GetString(1038540410, null, null, 4);
			}
			return this.key.Name;
		}

		internal string DecodeText(byte[] data)
		{
			// A non-empty host is passed as the second argument to BufferCopier.GetString.
			// Otherwise the one-argument overload is used.
			if (this.host != null && MessageDispatcher.CountString<string>(this.host, 73, '\u0006') > 0)
			{
				return BufferCopier.GetString(data, this.host);
			}
			return BufferCopier.GetString(data);
		}

		internal byte[] EncodeText(string text)
		{
			// This mirrors DecodeText but uses key.Name, so after ParseEndpoint the decoding and
			// encoding may use different values.
			if (this.key.Name != null && MessageDispatcher.CountString<string>(this.key.Name, 86, '\u0019') > 0)
			{
				return BufferCopier.GetBytes(text, this.key.Name);
			}
			return BufferCopier.GetBytes(text);
		}
	}
}
