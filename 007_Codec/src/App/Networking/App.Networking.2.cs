/*
 * Holds small networking helpers: proxy settings, a name/value entry, a header parameter parser, a
 * Digest challenge/response builder and a one-slot callback mailbox. ProxySettings refuses most
 * changes while marked connected and rebuilds its authorization string whenever the user or
 * password changes. HeaderParameter.ParseParameters splits a header into name/value pairs, then
 * merges numbered continuations and decodes charset-tagged, percent-encoded values.
 * DigestChallenge must get a ParseChallenge call before BuildAuthorizationHeader, which also
 * advances the nonce count. PendingCallback stores one pending event and delivers it to its
 * PacketWriter under the writer's dispatch lock.
 */
using System;
using System.IO;

namespace App.Networking
{
	//***************************************************************************************
	sealed class ProxySettings : CertificateBase
	{
		/// <summary>
		/// Only SetConnected changes this flag. While it is true, the setters for authorization,
		/// host, password, port, type, user and auto-detect throw CryptoException 211, but
		/// description, bypass list and enabled can still be written.
		/// </summary>
		bool connected;

		int port;
		string description;
		bool enabled;
		eD.ProxyOptions options;

		/// <summary>
		/// Every string starts empty and the port and type start at zero, so Equals can call string
		/// Equals on the fields of a new instance. Enabled starts true.
		/// </summary>
		public ProxySettings()
		{
			options = new eD.ProxyOptions();
			connected = false;

			Subject = "";
			options.B = "";
			Password = "";
			port = 0;
			options.w = 0;
			Issuer = "";
			options.X = false;
			description = "";
			options.F = "";
			enabled = true;
		}

		public string GetAuthorization() { return Subject; }
		/// <summary>
		/// Returns the value stored by SetHost.
		/// </summary>
		public string GetNewLine() { return options.B; }
		public string GetPassword() { return Password; }
		public int GetPort() { return port; }
		public int GetProxyType() { return options.w; }
		public string GetUser() { return Issuer; }
		public bool IsConnected() { return connected; }
		/// <summary>
		/// Returns the flag stored by SetAutoDetect.
		/// </summary>
		public bool GetOsMajorVersion() { return options.X; }
		public string GetDescription() { return description; }
		public string GetBypassList() { return options.F; }

		/// <summary>
		/// Stores the string as given. A later SetUser or SetPassword replaces it with the value
		/// UpdateAuthorization derives.
		/// </summary>
		public void SetAuthorization(string value) { if (connected) throw new CryptoException(211, "Cannot change Firewall Authorization while connected."); Subject = value == null ? "" : value; }
		public void SetHost(string value) { if (connected) throw new CryptoException(211, "Cannot change Firewall Host while connected."); options.B = value == null ? "" : value; }
		public void SetPassword(string value) { if (connected) throw new CryptoException(211, "Cannot change Firewall Password while connected."); Password = value == null ? "" : value; UpdateAuthorization(); }
		public void SetPort(int value) { if (connected) throw new CryptoException(211, "Cannot change Firewall Port while connected."); port = value; }
		/// <summary>
		/// The assignment happens first, and a default port is filled in only when the type is
		/// nonzero and no port is set yet. Type 1 with port 0 gives 80, type 2 with port 0 gives
		/// 1080, and a port already set to 8080 stays 8080.
		/// </summary>
		public void SetProxyType(int value) { if (connected) throw new CryptoException(211, "Cannot change Firewall Type while connected."); if ((options.w = value) == 0 || port != 0) return; port = (value == 1) ? 80 : 1080; }
		public void SetUser(string value) { if (connected) throw new CryptoException(211, "Cannot change Firewall User while connected."); Issuer = value == null ? "" : value; UpdateAuthorization(); }
		public void SetAutoDetect(bool value) { if (connected) throw new CryptoException(211, "Cannot change Firewall AutoDetect while connected."); options.X = value; }
		public void SetDescription(string value) { description = value; }
		public void SetBypassList(string value) { options.F = value; }

		/// <summary>
		/// Rebuilds the authorization string from the user and password, so it tracks the latest
		/// pair set through SetUser and SetPassword.
		/// </summary>
		void UpdateAuthorization()
		{
			// With both user and password empty, no "user:password" text is encoded and the
			// authorization is cleared.
			if (Issuer.Length == 0 && Password.Length == 0)
			{
				Subject = "";
				return;
			}

			Transcoder encoder = new Transcoder(null, new object());
			encoder.SetFormat(1);
			encoder.SetLineLength(65535);
			encoder.WriteBytes(ByteUtil.EncodeLatin1(Issuer + ":" + Password));
			// A CryptoException from Start is swallowed, so Subject becomes whatever GetData holds
			// after the failed run.
			try
			{
				encoder.Start(2);
			}
			catch (CryptoException)
			{
			}
			Subject = ByteUtil.DecodeUtf8(encoder.GetData());
		}

		public bool IsEnabled() { return enabled; }
		public void SetEnabled(bool value) { enabled = value; }
		public void SetConnected(bool value) { connected = value; }

		/// <summary>
		/// Compares every configuration field but not the connected flag, so the same settings
		/// compare equal whether or not they are connected.
		/// </summary>
		public override bool Equals(object other)
		{
			if (this == other) return true;
			if (!(other is ProxySettings)) return false;

			ProxySettings settings = (ProxySettings)other;
			return Subject.Equals(settings.Subject) && options.B.Equals(settings.options.B) && Password.Equals(settings.Password) && Issuer.Equals(settings.Issuer) && description.Equals(settings.description) && options.F.Equals(settings.options.F) && options.X == settings.options.X && port == settings.port && options.w == settings.options.w && enabled == settings.enabled;
		}

		internal sealed class ConnectionSnapshot
		{
			internal Connection connection;
			internal bool isOpen;
			internal int attempts;
			internal int timeoutMs;
			internal int lastCode;
		};
	};



	//***************************************************************************************
	sealed class KeyValueEntry : CertificateBase
	{
		fA.EdKeyState entry;

		public KeyValueEntry() : this("", "") { }
		/// <summary>
		/// The name is kept in the inherited SourcePath and the value in the entry state.
		/// </summary>
		public KeyValueEntry(string name, string value)
		{
			entry = new fA.EdKeyState();
			SourcePath = "";
			entry.T = "";
			SourcePath = name;
			entry.T = value;
		}

		public string GetName() { return SourcePath; }
		public void SetValue(string value) { entry.T = value; }
		public string GetValue() { return entry.T; }

		/// <summary>
		/// Joins with one space only when a value already exists: "a" then "b" gives "a b", while
		/// an empty value then "b" gives "b".
		/// </summary>
		public void AppendValue(string value)
		{
			if (entry.T.Length > 0) entry.T += " ";
			entry.T += value;
		}

		/// <summary>
		/// The name comparison ignores case.
		/// </summary>
		public bool MatchesName(string name) { return ByteUtil.SameIgnoringCase(name, SourcePath); }
	};

	//***************************************************************************************
	sealed class HeaderParameter
	{
		string value;
		ResourceLocation.ResourceOptions options;

		public HeaderParameter(string name, string value)
		{
			options = new ResourceLocation.ResourceOptions();
			options.Label = "";
			this.value = "";
			options.IsActive = false;
			options.Label = name;
			this.value = value;
		}

		/// <summary>
		/// Trimming skips whitespace on both ends. Unquoting then drops at most one quote from each
		/// end, independently, so ` "abc" ` gives abc and `"abc` gives abc.
		/// </summary>
		static string Slice(char[] chars, int start, int end, bool trim, bool unquote)
		{
			if (trim)
			{
				while (start < chars.Length && char.IsWhiteSpace(chars[start]))
					start++;
				while (end > start && char.IsWhiteSpace(chars[end - 1]))
					end--;
			}

			if (unquote)
			{
				if (start < end && chars[start] == '"') start++;
				if (start < end && chars[end - 1] == '"') end--;
			}

			return new string(chars, start, end - start);
		}

		public static DataBuffer ParseHeader(string header)
		{
			return ParseParameters(header, ';');
		}

		/// <summary>
		/// Works on the UTF-8 bytes of the text. Each byte goes into a buffer set to the given
		/// charset, and the buffer's encoded string is the result.
		/// </summary>
		static string DecodePercent(string text, string charset, string language)
		{
			byte[] bytes = ByteUtil.EncodeUtf8(text);
			ByteBuffer2 buffer = new ByteBuffer2();
			buffer.WithEncoding(charset);

			for (int i = 0; i < bytes.Length; )
			{
				byte current = bytes[i++];
				// A '%' takes the next two bytes as one byte through DecodeHexByte, and the index
				// skips past them.
				if (current == '%')
				{
					current = Transcoder.DecodeHexByte(bytes, i);
					i += 2;
				}
				buffer.AppendInt(current);
			}

			return buffer.GetEncodedString();
		}

		/// <summary>
		/// First pass: a state machine that splits text into name/value HeaderParameter items.
		/// Second pass: merges numbered continuations and strips charset and language tags. Third
		/// pass: percent-decodes the flagged values.
		/// </summary>
		public static DataBuffer ParseParameters(string text, char separator)
		{
			DataBuffer result = new DataBuffer();

			// State 0 reads a name up to '='. State 1 reads a value up to an unquoted separator.
			int state = 0;
			int start = 0, pos = 0;

			string name = "";
			string value = "";
			bool quoted = false;

			char[] chars = new char[0];
			if (text != null && text.Length > 0) chars = text.ToCharArray();

			for (start = pos = 0; pos < chars.Length; pos++)
			{
				char ch = chars[pos];

				switch (state)
				{
					case 0:
						// In name state, a ';' restarts the name, so a segment with no '=' is
						// dropped. For "flag; a=1", only a=1 is kept.
						if (ch == ';') start = pos + 1;
						else if (ch == '=')
						{
							name = Slice(chars, start, pos, true, false);
							start = pos + 1;
							state = 1;
						}
						break;
					case 1:
						// Quotes toggle a flag, so separators inside quotes stay in the value.
						// With ';' as separator, `a=1; b="x;y"` gives a=1 and b=x;y.
						if (ch == '"') quoted = !quoted;
						else if (ch == separator && !quoted)
						{
							value = Slice(chars, start, pos, true, true);
							result.AddItem(new HeaderParameter(name, value));
							start = pos + 1;
							state = 0;
						}
						break;
				}
			}

			// A value at the end of the text has no separator after it and is added here.
			if (state == 1)
			{
				value = Slice(chars, start, pos, true, true);
				result.AddItem(new HeaderParameter(name, value));
			}

			string prefix = "";
			string charset = "";
			string language = "";
			HeaderParameter continued = null;

			for (int n = 0; n < result.ItemCount(); ++n)
			{
				HeaderParameter parameter = (HeaderParameter)result.ValueAt(n);
				name = parameter.GetName();
				value = parameter.GetValue();

				// For names such as title*0* and title*1, the first part ("title*0*") has "*0" at
				// 5. That makes the prefix "title*", renames the item to "title" and starts
				// collecting continuations into it.
				int index = name.IndexOf("*0");
				if (index > 0)
				{
					prefix = ByteUtil.Slice(name, 0, index + 1);
					continued = parameter;
					parameter.SetName(ByteUtil.Slice(name, 0, index));
				}

				// A trailing '*' flags the value for percent-decoding. It is stripped from the
				// name here only when no "*0" was found, since the rename above already cut it.
				if (name.EndsWith("*"))
				{
					if (index < 0) parameter.SetName(ByteUtil.Slice(name, 0, name.Length - 1));

					int first = value.IndexOf('\'', 0);
					int second = value.IndexOf('\'', first + 1);
					// The value must contain charset'language' with a non-empty charset. For
					// "utf-8''foo", the charset is utf-8, the language is empty and the value
					// becomes foo.
					if (first > 0 && second > first)
					{
						charset = ByteUtil.Slice(value, 0, first);
						language = ByteUtil.Slice(value, first + 1, second);
						value = ByteUtil.SubstringFrom(value, second + 1);
						parameter.options.Token = charset;
						parameter.options.Path = language;
					}
					parameter.options.IsActive = true;
					parameter.SetValue(value);
				}

				// Later parts whose names start with the prefix are appended to the first part and
				// deleted. For title*1 with value bar after "foo", the value becomes "foobar".
				if (continued != null && index < 0)
				{
					if (name.StartsWith(prefix))
					{
						continued.SetValue(continued.GetValue() + value);
						result.DeleteAt(n);
					}
					else
					{
						continued = null;
						prefix = "";
					}
					// After a delete, this keeps n on the item that moved into the slot. After a
					// prefix mismatch, it revisits the same item with no continuation active.
					n--;
				}
			}

			// Decoding happens only after merging, so escapes are decoded over the joined value
			// rather than piece by piece.
			for (int n = 0; n < result.ItemCount(); n++)
			{
				HeaderParameter parameter = (HeaderParameter)result.ValueAt(n);
				if (parameter.options.IsActive) parameter.DecodeValue();
			}

			return result;
		}

		/// <summary>
		/// Matching ignores case. Use ContainsName to tell an absent name from an empty value,
		/// because FindValue returns "" for both.
		/// </summary>
		public static bool ContainsName(DataBuffer list, string name)
		{
			for (int n = 0; n < list.ItemCount(); ++n)
			{
				HeaderParameter parameter = (HeaderParameter)list.ValueAt(n);
				if (parameter.MatchesName(name)) return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first matching parameter's value, or "" when none matches.
		/// </summary>
		public static string FindValue(DataBuffer list, string name)
		{
			for (int n = 0; n < list.ItemCount(); ++n)
			{
				HeaderParameter parameter = (HeaderParameter)list.ValueAt(n);
				if (parameter.MatchesName(name)) return parameter.GetValue();
			}
			return "";
		}

		public void SetName(string name) { options.Label = name; }
		public string GetName() { return options.Label; }

		public void SetValue(string value) { this.value = value; }
		public string GetValue() { return value; }

		public bool MatchesName(string name) { return ByteUtil.SameIgnoringCase(name, options.Label); }

		public override string ToString() { return options.Label + "=\"" + value + "\""; }

		/// <summary>
		/// Uses the charset stored by ParseParameters. The language is passed along but not used by
		/// DecodePercent.
		/// </summary>
		private void DecodeValue()
		{
			if (!options.IsActive) return;
			value = DecodePercent(value, options.Token, options.Path);
		}
	};



	//***************************************************************************************
	sealed class DigestChallenge
	{
		string nonce;
		/// <summary>
		/// Incremented by each BuildAuthorizationHeader call and reset to zero when ParseChallenge
		/// makes a new client nonce.
		/// </summary>
		int nonceCount;
		string password;
		ManagedHmacSha512.DigestFields fields;

		/// <summary>
		/// Clears only values from the challenge and puts the algorithm back to MD5. Credentials
		/// and request data survive, so a new challenge can reuse them.
		/// </summary>
		public void ResetState()
		{
			fields.t = "";
			fields.h = "";
			nonce = "";
			fields.B = "";
			fields.k = "MD5";
			fields.o = "";
			nonceCount = 0;
		}
		/// <summary>
		/// Clears the credentials and request as well as the challenge values.
		/// </summary>
		public void InitializeFields()
		{
			this.ResetState();
			fields.y = "";
			password = "";
			fields.c = "";
			fields.j = "";
			fields.e = new byte[0];
		}

		public DigestChallenge() { fields = new ManagedHmacSha512.DigestFields(); fields.t = ""; fields.h = ""; nonce = ""; fields.B = ""; fields.k = ""; fields.o = ""; nonceCount = 0; fields.y = ""; password = ""; fields.c = ""; fields.j = ""; fields.e = new byte[0]; InitializeFields(); }

		public void SetCredentials(string user, string password) { fields.y = user; this.password = password; }

		/// <summary>
		/// A null body is stored as an empty array, so auth-int hashing in ComputeResponse always
		/// has bytes to encode.
		/// </summary>
		public void SetRequest(string method, string uri, byte[] body)
		{
			fields.j = method;
			fields.c = uri;
			fields.e = body;
			if (fields.e == null) fields.e = new byte[0];
		}

		/// <summary>
		/// Reads qop, algorithm, realm, nonce and opaque from the challenge text. A missing
		/// algorithm defaults to MD5.
		/// </summary>
		public void ParseChallenge(string challenge)
		{
			this.ResetState();

			fields.h = GetParameter(challenge, "qop");
			fields.k = GetParameter(challenge, "algorithm");
			if (fields.k.Length == 0) fields.k = "MD5";
			fields.t = GetParameter(challenge, "realm");
			nonce = GetParameter(challenge, "nonce");
			fields.B = GetParameter(challenge, "opaque");

			// Keeps the first offered option that is exactly auth or auth-int. For "auth,auth-int"
			// that is auth. With neither offered, qop stays empty and the response omits nc,
			// cnonce and qop.
			if (fields.h.Length > 0)
			{
				string[] qopOptions = ByteUtil.SplitText(fields.h, ",", true);
				fields.h = "";

				for (int i = 0; i < qopOptions.Length; ++i)
					if (qopOptions[i].Equals("auth") || qopOptions[i].Equals("auth-int"))
					{
						fields.h = qopOptions[i];
						break;
					}
			}

			// The client nonce is a hash with type 6 of the challenge values plus the current tick
			// count, so it varies between challenges.
			if (fields.h.Length > 0 && !fields.o.StartsWith("*"))
			{
				//Generate new Client-Nonce

				fields.o = fields.h + fields.k + fields.t + nonce + fields.B + ArrayUtil.TickMilliseconds();
				fields.o = Hash(6, fields.o);

				nonceCount = 0;
			}
		}

		/// <summary>
		/// Builds HA1 from user:realm:password (for MD5-sess, the hash of that plus :nonce:cnonce)
		/// and HA2 from method:uri (plus :hash(body) for auth-int). Returns
		/// hash(hash(HA1):nonce:[nc:cnonce:qop:]hash(HA2)).
		/// </summary>
		public string ComputeResponse()
		{
			int hashType = -1;
			string clientNonce = fields.o;
			if (clientNonce.StartsWith("*")) clientNonce = ByteUtil.SubstringFrom(clientNonce, 1);

			string ha1 = "";
			// Only algorithm names starting with "MD5" set the hash type and HA1.
			if (fields.k.StartsWith("MD5"))
			{
				hashType = 6;

				ha1 = fields.y + ":" + fields.t + ":" + password;
				if (fields.k.Equals("MD5-sess"))
					ha1 = Hash(hashType, ha1) + ":" + nonce + ":" + clientNonce;
			}

			string ha2 = fields.j + ":" + fields.c;
			if (ByteUtil.SameIgnoringCase(fields.h, "auth-int"))
				ha2 += ":" + Hash(hashType, ByteUtil.DecodeLatin1(fields.e));

			string response = nonce + ":";
			if (fields.h.Length > 0)
				response += ByteUtil.DecodeLatin1(ByteUtil.EncodeByFormat(8, ByteUtil.IntToBytes(nonceCount, 4))) + ":" + clientNonce + ":" + fields.h + ":";
			response += Hash(hashType, ha2);

			return Combine(hashType, Hash(hashType, ha1), response);
		}

		/// <summary>
		/// Returns "" when there is no user or no nonce. Each call raises the nonce count before
		/// ComputeResponse, so the nc sent and the nc hashed are the same value.
		/// </summary>
		public string BuildAuthorizationHeader()
		{
			if (fields.y.Length == 0 || nonce.Length == 0) return "";

			TextBuilder header = new TextBuilder("Digest username=\"" + fields.y + "\"");
			header.Add(", realm=\"" + fields.t + "\"");
			if (fields.h.Length > 0)
				header.Add(", qop=\"" + fields.h + "\"");
			header.Add(", algorithm=\"" + fields.k + "\"");
			header.Add(", uri=\"" + fields.c + "\"");
			header.Add(", nonce=\"" + nonce + "\"");
			header.Add(", nc=" + ByteUtil.DecodeLatin1(ByteUtil.EncodeByFormat(8, ByteUtil.IntToBytes(++nonceCount, 4))));

			string clientNonce = fields.o;
			if (clientNonce.StartsWith("*")) clientNonce = ByteUtil.SubstringFrom(clientNonce, 1);
			header.Add(", cnonce=\"" + clientNonce + "\"");

			header.Add(", response=\"" + ComputeResponse() + "\"");

			if (fields.B.Length > 0)
				header.Add(", opaque=\"" + fields.B + "\"");

			return header.Text();
		}

		/// <summary>
		/// Finds the first "name=" and reads to the next comma outside quotes, dropping surrounding
		/// quotes. For name nonce, `nonce="a,b", x=1` gives a,b and `realm="r", nonce="abc"` gives
		/// abc.
		/// </summary>
		static string GetParameter(string text, string name)
		{
			int start = text.IndexOf(name + "=");
			if (start == -1) return "";

			start += name.Length + 1;
			int end = -1;
			int quotes = 0;

			if (text[start] == '"') { quotes++; start++; }
			for (int i = start; end == -1 && i < text.Length; ++i)
			{
				switch (text[i])
				{
					case ',':
						if (quotes == 0) end = i;
						if (end > 0 && text[end - 1] == '"') end--;
						break;
					case '"': quotes--; break;
				}
			}

			// With no ending comma the value runs to the end of the text, and a final closing
			// quote is dropped.
			if (end == -1) { end = text.Length; if (end > start && text[end - 1] == '"') end--; }

			return ByteUtil.Slice(text, start, end);
		}

		/// <summary>
		/// Latin-1 bytes pass through format hashType, then format 8, then back to text as Latin-1.
		/// </summary>
		static string Hash(int hashType, string text)
		{
			byte[] bytes = ByteUtil.EncodeLatin1(text);
			bytes = ByteUtil.EncodeByFormat(hashType, bytes);
			bytes = ByteUtil.EncodeByFormat(8, bytes);
			return ByteUtil.DecodeLatin1(bytes);
		}

		/// <summary>
		/// Hashes "first:second" with the same chain as Hash.
		/// </summary>
		static string Combine(int hashType, string first, string second) { return Hash(hashType, first + ":" + second); }
	}

	//***************************************************************************************
	sealed class PendingCallback
	{
		/// <summary>
		/// Read only when dispatching kind 6, and cleared by QueueFatalError.
		/// </summary>
		object argument1, argument2;
		byte[] data;
		string name;
		/// <summary>
		/// Holds the target writer (Mode), its dispatch lock (Value), the pending kind (Index, 0
		/// meaning none) and the event payload.
		/// </summary>
		CngAesCbcAlgorithm.Diagnostics2 state = new CngAesCbcAlgorithm.Diagnostics2();

		internal PendingCallback(PacketWriter writer)
		{
			state.Mode = writer;
			state.Value = writer.DispatchLock;
		}

		/// <summary>
		/// Each Queue method overwrites the pending kind, so only the last event queued before
		/// Dispatch is delivered.
		/// </summary>
		internal void QueueFailure(CryptoException error)
		{
			state.Index = 4;
			state.Error = error;
		}
		internal void QueueStatusChange(string status, CryptoException error)
		{
			state.Index = 7;
			state.Label = status;
			state.Error = error;
		}
		internal void QueueCancellation(CryptoException error)
		{
			state.Index = 5;
			state.Error = error;
		}
		internal void QueueUpload(byte[] bytes, string fileName, string tag, string text, bool[] flags)
		{
			state.Index = 3;
			data = bytes;
			name = fileName;
			state.Tag = tag;
			state.Name = text;
			state.Flags = flags;
		}
		internal void QueueMessage(string message)
		{
			state.Index = 2;
			state.Name = message;
		}
		internal void QueueFatalError(CryptoException error)
		{
			state.Index = 8;
			state.Error = error;
			argument1 = null;
			argument2 = null;
		}

		/// <summary>
		/// Takes the pending kind under the writer's lock, calls the matching writer method, then
		/// wakes threads waiting on that lock.
		/// </summary>
		internal void Dispatch()
		{
			lock (state.Value)
			{
				int pending = state.Index;
				// The slot is cleared before the callback, so an event queued from inside the
				// callback is kept rather than wiped.
				state.Index = 0;

				switch (pending)
				{
					case 2:
						state.Mode.OnMessage(state.Name);
						break;
					case 3:
						state.Mode.j(data, name, state.Tag, state.Name, state.Flags);
						break;
					case 6:
						state.Mode.R(state.Error, argument1, argument2);
						break;
					case 8:
						state.Mode.OnFatalError(state.Error);
						break;
					case 4:
						state.Mode.OnFailure(state.Error);
						break;
					case 7:
						state.Mode.w(state.Label, state.Error);
						break;
					case 5:
						state.Mode.OnCancellation(state.Error);
						break;
				}

				// Wakes threads waiting on the lock object, such as one polling IsIdle for the
				// slot to empty.
				NetworkHelpers.PulseAllWaiters(state.Value);
			}
		}
		/// <summary>
		/// True when no event is waiting for Dispatch.
		/// </summary>
		internal bool IsIdle()
		{
			return state.Index == 0;
		}

		internal sealed class DispatchBuffer
		{
			internal int offset;
			internal int length;
			internal int depth;
			internal int mark;
			internal int count;
			internal string text;
			internal string prefix;
			internal string suffix;
			internal string separator;
			internal StringWriter writer;
			internal Pkcs11Session sink;
		};
	};
};
