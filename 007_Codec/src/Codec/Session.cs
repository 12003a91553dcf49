/*
 * Wraps a stored item described by a numeric type, a payload, a user label and a host description,
 * and picks a handler object for that type that later answers listing, existence, address and hash
 * requests. Byte and text views come from either that handler or a SettingsStore, and the key
 * bytes are cached in keyMaterial on first read. Named binary entries live in an Owner list
 * fetched lazily from the store: LoadBytes reads them, while SendItem, SetCode and ProcessArgument
 * write them and require IsCompressed to be true. One entry holds a flag byte that the static
 * BitMasks and FlagNames tables turn into text and back.
 */
using nsoftware.core;
using System;
using System.Collections;

namespace Codec
{
	internal sealed class Session : DataItemBase, ISelfDescriptor, IDisposable
	{
		/// <summary>
		/// Eight single-bit masks, index-aligned with FlagNames; BuildOutput and ProcessArgument
		/// index both arrays with the same counter, so they must keep equal lengths.
		/// </summary>
		protected internal static int[] BitMasks;
		protected internal static string[] FlagNames;
		private string storeName;
		private int storeType;
		private SettingsStore settings;
		/// <summary>
		/// Iv holds the payload returned by GetPayload, Key caches the bytes computed by ReadBytes,
		/// and Size caches ProcessStatus, where -1 means not yet computed.
		/// </summary>
		private XteaCore3.KeyMaterial keyMaterial;

		/// <summary>
		/// Builds a new four-element array on every call.
		/// </summary>
		string[] ISelfDescriptor.GetDescriptiveProps()
		{
			return new string[]
			{
				StringPool.Ⴅ(30, 1902179637, 7),
				CertificateTransform.DecodeString(699237737, null, 30, 5),
				StringPool.Ⴅ(8, 1902179789, 3),
				StringDecoder.DecryptString(null, 8, 1527738683)
			};
		}

		bool ISelfDescriptor.GetShouldSerialize()
		{
			return true;
		}

		/// <summary>
		/// Only flushes the handler; with no handler, as after either non-initializing constructor,
		/// it does nothing.
		/// </summary>
		public void Dispose()
		{
			if (base.Details != null)
			{
				base.Details.Flush();
			}
		}

		/// <summary>
		/// Ends with an empty key, Size -1, type 0, a new empty SettingsStore, no handler and
		/// IsCompressed true, so writes through SendItem are allowed.
		/// </summary>
		public Session()
		{
			keyMaterial.Key = NewlineConstants.EmptyBytes;
			keyMaterial.Iv = ByteCopier.ႷႥ(LoginInfo.DecodeString(1162233204, 1, 'ª'));
			this.Name = StringPool.Ⴅ(8, 1902181545, 4);
			storeName = StringPool.Ⴅ(20, 1902181545, 4);
			base.Label = StringPool.Ⴅ(30, 1902181549, 0);
			base.Description = StringPool.Ⴅ(24, 1902181549, 0);
			keyMaterial.Size = -1;
			storeType = 0;
			settings = new SettingsStore();
			Owner = null;
			base.Details = null;
			IsCompressed = false;
			IsLocked = false;
			IsCompressed = true;
		}

		/// <summary>
		/// Ends with IsCompressed false and no handler, so SendItem, SetCode and ProcessArgument
		/// throw code 202 until SetIsActive(true), and handler-based getters return their
		/// fallbacks.
		/// </summary>
		public Session(SettingsStore store)
		{
			keyMaterial.Key = NewlineConstants.EmptyBytes;
			keyMaterial.Iv = ByteCopier.ႷႥ(LoginInfo.DecodeString(1162233204, 1, '\u00AD'));
			this.Name = StringPool.Ⴅ(4, 1902181548, 1);
			storeName = StringPool.Ⴅ(2, 1902181551, 2);
			base.Label = StringPool.Ⴅ(2, 1902181546, 7);
			base.Description = StringPool.Ⴅ(19, 1902181549, 0);
			keyMaterial.Size = -1;
			storeType = 0;
			settings = null;
			Owner = null;
			base.Details = null;
			IsCompressed = false;
			IsLocked = false;
			settings = store;
			IsCompressed = false;
		}

		/// <summary>
		/// this() runs first to set defaults, then IsCompressed is cleared before Initialize, so
		/// the result is locked and refuses writes until SetIsActive(true).
		/// </summary>
		public Session(int type, byte[] encoded, string user, string host, byte[] key) : this()
		{
			IsCompressed = false;
			Initialize(type, encoded, user, host, key);
		}

		public Session(int type, byte[] encoded, string user, string host) : this(type, encoded, user, host, NewlineConstants.EmptyBytes)
		{
			
		}

		public Session(int type, string text, string user, string host) : this(type, ByteCopier.ႷႥ(text), user, host, NewlineConstants.EmptyBytes)
		{
			
		}

		/// <summary>
		/// Type 9 maps to CertificateParser in CreateHandler and, being neither 6 nor 8, copies a
		/// non-empty payload into Key.
		/// </summary>
		public Session(byte[] encoded) : this(9, encoded, StringPool.Ⴅ(0, 1902181549, 0), ErrorText.Ⴃ(null, 7, 'C', 1841368687), NewlineConstants.EmptyBytes)
		{
			
		}

		/// <summary>
		/// Type 8 also maps to CertificateParser, but CreateHandler does not copy the payload into
		/// Key for it.
		/// </summary>
		public Session(string text) : this(8, ByteCopier.ႷႥ(text), StringPool.Ⴅ(24, 1902181541, 8), ErrorText.Ⴃ(null, 1, 'y', 1841368681), NewlineConstants.EmptyBytes)
		{
			
		}

		/// <summary>
		/// Order matters: storeType, Iv and Label must be set before CreateHandler, which chooses
		/// by storeType and passes Iv and Label to Patch, and Details must exist before Write is
		/// called on it.
		/// </summary>
		private void Initialize(int type, byte[] encoded, string user, string host, byte[] key)
		{
			storeType = type;
			keyMaterial.Iv = ByteCopier.ႰႷ(encoded) as byte[];
			base.Label = user;
			base.Description = host;
			keyMaterial.Key = ByteCopier.ႰႷ(key) as byte[];
			this.Name = user;
			this.CreateHandler();
			// Replaces the store created by the parameterless constructor with whatever the
			// handler's Write returns for this host and key.
			settings = base.Details.Write(host, key);
			storeName = host;
			IsLocked = true;
		}

		/// <summary>
		/// Checks run in order, so types 11 and 12 win before the global TextBufferBase.isActive
		/// flag, which then overrides every other type. Example with the flag off: type 7 gives
		/// CertificateParser and replaces Key with the payload if it is non-empty, type 10 also
		/// reaches CertificateParser, and types 4, 5 or any negative value throw code 271.
		/// </summary>
		private void CreateHandler()
		{
			if (storeType == 11 || storeType == 12)
			{
				base.Details = new PayloadDecoder();
			}
			else if (TextBufferBase.isActive)
			{
				base.Details = new ႥႥႼ();
			}
			else if (storeType == 0 || storeType == 1)
			{
				base.Details = new ListViewOps();
			}
			else if (storeType >= 6)
			{
				base.Details = new CertificateParser();
				if (keyMaterial.Iv.Length > 0 && storeType != 6 && storeType != 8)
				{
					keyMaterial.Key = ByteCopier.ႰႷ(keyMaterial.Iv) as byte[];
				}
			}
			else if (storeType == 3 || storeType == 2)
			{
				base.Details = new EnumHelper();
			}
			else
			{
				throw new CodedException(271, StringPool.Ⴅ(2, 1902181290, 5));
			}
			// Every chosen handler is patched with the type, the payload and the label.
			base.Details.Patch(storeType, keyMaterial.Iv, base.Label);
		}

		public IArchive GetHandler()
		{
			return base.Details as IArchive;
		}

		public bool GetIsActive()
		{
			return IsCompressed;
		}

		public void SetIsActive(bool value)
		{
			IsCompressed = value;
		}

		public byte[] GetPayload()
		{
			return keyMaterial.Iv;
		}

		public string GetName()
		{
			return base.Label;
		}

		public int GetState()
		{
			return storeType;
		}

		/// <summary>
		/// Returns null with no handler. Any exception from List, including one from a null
		/// settings, is rethrown as code 274 with the original message appended, and a result that
		/// is not a Session[] becomes null.
		/// </summary>
		public Session[] GetChildren()
		{
			if (base.Details == null)
			{
				return null;
			}
			object children;
			try
			{
				children = base.Details.List(settings.GetHost());
			}
			catch (Exception ex)
			{
				throw new CodedException(274, CipherEncryptor2.ConcatStrings<string, string>(TripleDesTransform.DecodeString(null, 424075580, 2, typeof(ControlSizer)), CodedException.FormatMessage(ex), 'Ǒ', 'ƕ'));
			}
			return children as Session[];
		}

		/// <summary>
		/// A Counter of 1 gives the text-based bytes from GetRawBytes; any other value gives the
		/// cached key bytes.
		/// </summary>
		public byte[] GetBuffer()
		{
			switch (AsymmetricKeyExporter.Counter)
			{
			case 1:
				return this.GetRawBytes();
			}
			return this.ReadBytes();
		}

		/// <summary>
		/// Computes only when Key is null or empty. Types 13 and 10 take the stored bytes
		/// unchanged, other types pass them through ByteCopier.Ⴜ, and empty stored data leaves Key
		/// unset, so the next call tries again.
		/// </summary>
		public byte[] ReadBytes()
		{
			if (keyMaterial.Key == null || keyMaterial.Key.Length == 0)
			{
				byte[] data = GetStoredBytes();
				if (storeType == 13 || storeType == 10)
				{
					keyMaterial.Key = data;
				}
				else if (data.Length > 0)
				{
					keyMaterial.Key = ByteCopier.Ⴜ(data, TripleDesTransform.DecodeString(null, 424075607, 0, typeof(MatchCursor))) as byte[];
				}
			}
			return keyMaterial.Key;
		}

		public byte[] GetRawBytes()
		{
			return this.ConvertToBytes(true);
		}

		/// <summary>
		/// Returns empty bytes without settings. When the store is not enabled and holds bytes, the
		/// text is a prefix, an encoding of those bytes, and a suffix. Otherwise the title is used
		/// if requested, with the description as fallback whenever ByteCopier.ႠႠ accepts the text.
		/// </summary>
		public byte[] ConvertToBytes(bool useTitle)
		{
			if (settings == null)
			{
				return NewlineConstants.EmptyBytes;
			}
			byte[] stored = this.GetStoredBytes();
			string text = StringPool.Ⴅ(9, 1902181547, 6);
			if (!settings.IsEnabled() && stored != null && stored.Length > 0)
			{
				text = StringTables.DecodeString(13L, 1978553621, 10, 7);
				text = CipherEncryptor2.ConcatStrings<string, string>(text, ByteCopier.ႷႠ(ByteCopier.Ⴗ(stored, 0, stored.Length, true, 72)), 'ʏ', 'ˋ');
				text = CipherEncryptor2.ConcatStrings<string, string>(text, StringPool.Ⴅ(10, 1902179803, 5), 'ɭ', 'ȩ');
			}
			else
			{
				if (useTitle)
				{
					text = this.GetTitle();
				}
				if (ByteCopier.ႠႠ(text))
				{
					text = this.GetDescription();
				}
			}
			return ByteCopier.ႷႥ(text);
		}

		public byte[] GetStoredBytes()
		{
			if (settings == null)
			{
				return NewlineConstants.EmptyBytes;
			}
			return settings.GetKey();
		}

		/// <summary>
		/// Formats the named entry only when LoadBytes finds a non-empty one, otherwise returns a
		/// fixed string.
		/// </summary>
		public string GetStringValue()
		{
			byte[] array = this.LoadBytes(StringDecoder.DecryptString(null, 1, 1527738680));
			if (array is byte[])
			{
				if ((array as byte[]).Length > 0)
				{
					return AsymmetricKeyExporter.Format(array);
				}
			}
			return StringPool.Ⴅ(14, 1902181547, 6);
		}

		/// <summary>
		/// Stores the parsed record through SendItem, so it throws code 202 unless IsCompressed is
		/// true.
		/// </summary>
		public void LoadFromString(string text)
		{
			ProtocolHandlerBase record = AsymmetricKeyExporter.Parse(text);
			this.SendItem(StringDecoder.DecryptString(text, 3, 1527738682), ((StreamPacketFactory)(object)record).ႭႭ());
		}

		/// <summary>
		/// Linear scan that stops at the first block whose text value matches name. It returns that
		/// block's BuildVersionText as bytes, or an empty array when no Owner can be obtained or
		/// nothing matches.
		/// </summary>
		public byte[] LoadBytes(string name)
		{
			object result = NewlineConstants.EmptyBytes;
			if (Owner == null)
			{
				this.GetClient();
			}
			if (Owner != null)
			{
				var block = default(MemoryBlock);
				for (int i = 0; i < Owner.ElementCount(); i++)
				{
					block = (MemoryBlock)Owner.GetItem(i);
					if (nsoftware.core.AboutBox.Ⴓ<string, string>(name, block.GetTextValue(), 'Ȣ', 552))
					{
						result = block.BuildVersionText();
						break;
					}
				}
			}
			return result as byte[];
		}

		/// <summary>
		/// Overwrites the first matching block's payload; otherwise appends a new block. Without
		/// settings no Owner exists, and the call silently does nothing.
		/// </summary>
		public void SendItem(string name, byte[] result)
		{
			if (!IsCompressed)
			{
				throw new CodedException(202, NativeStrings.DecodeString(0, 818729560, typeof(ObjectCaster)));
			}
			if (Owner == null)
			{
				this.GetClient();
			}
			if (Owner != null)
			{
				for (int i = 0; i < Owner.ElementCount(); i++)
				{
					var block = (MemoryBlock)Owner.GetItem(i);
					if (nsoftware.core.AboutBox.Ⴓ<string, string>(name, block.GetTextValue(), '˒', 728))
					{
						block.SetPayload(result);
						return;
					}
				}
				RegexSearcher.AddItem<object, ArrayList>(Owner, new MemoryBlock(name, ByteCopier.ႰႷ(result), false), '˙', 652);
			}
		}

		/// <summary>
		/// Owner is fetched from settings only once; later calls reuse it, and the result is null
		/// if it is not a TrackedArrayList.
		/// </summary>
		public TrackedArrayList GetClient()
		{
			if (Owner == null && settings != null)
			{
				Owner = settings.GetState();
			}
			return Owner as TrackedArrayList;
		}

		public string GetHost()
		{
			if (settings != null)
			{
				return settings.GetTag();
			}
			return StringPool.Ⴅ(28, 1902181545, 4);
		}

		public string GetUser()
		{
			if (settings != null)
			{
				return settings.GetUserName();
			}
			return StringPool.Ⴅ(27, 1902181547, 6);
		}

		/// <summary>
		/// Returns the store's GetNickname value and falls back to Description when there is no
		/// store.
		/// </summary>
		public string GetPassword()
		{
			if (settings != null)
			{
				return settings.GetNickname();
			}
			return base.Description;
		}

		/// <summary>
		/// Returns the store's GetPassword value, or a fixed string when there is no store.
		/// </summary>
		public string GetServer()
		{
			if (settings != null)
			{
				return settings.GetPassword();
			}
			return StringPool.Ⴅ(20, 1902181551, 2);
		}

		/// <summary>
		/// GetTitle depends on this; it is false with no handler.
		/// </summary>
		public bool HasItems()
		{
			if (base.Details != null)
			{
				return base.Details.Exists(settings.GetHost());
			}
			return false;
		}

		/// <summary>
		/// Same Counter test as GetBuffer: a value of 1 gives the title, anything else the
		/// handler's address.
		/// </summary>
		public string GetLabel()
		{
			object result;
			if (AsymmetricKeyExporter.Counter != 1)
			{
				result = this.GetAddress();
			}
			else
			{
				result = this.GetTitle();
			}
			return result as string;
		}

		public string GetAddress()
		{
			if (base.Details == null)
			{
				return StringPool.Ⴅ(3, 1902181541, 8);
			}
			return base.Details.Combine(settings.GetHost(), this.Name);
		}

		public string GetHeader()
		{
			if (base.Details == null)
			{
				return StringPool.Ⴅ(7, 1902181546, 7);
			}
			return base.Details.Hash(base.Description, keyMaterial.Key);
		}

		/// <summary>
		/// Exports with the flag true only when a handler exists and reports items; otherwise
		/// returns a fixed string.
		/// </summary>
		public string GetTitle()
		{
			if (base.Details != null && this.HasItems())
			{
				return AsymmetricKeyExporter.ExportKeyString(this, true);
			}
			return StringPool.Ⴅ(22, 1902181550, 3);
		}

		/// <summary>
		/// Exports with the flag false whenever a handler exists, regardless of HasItems.
		/// </summary>
		public string GetDescription()
		{
			object result = StringPool.Ⴅ(19, 1902181545, 4);
			if (base.Details != null)
			{
				return AsymmetricKeyExporter.ExportKeyString(this, false);
			}
			return result as string;
		}

		/// <summary>
		/// Returns 0 without caching when there is no handler. Otherwise it asks the handler once
		/// and caches the result. If the handler gives -1, the message decides: null, or a zero
		/// result from ႣႣႥ.Ⴗ, gives 0, the first match gives 1, the second gives 2, and anything
		/// else gives 255.
		/// </summary>
		public int ProcessStatus()
		{
			if (base.Details == null)
			{
				return 0;
			}
			if (keyMaterial.Size == -1)
			{
				keyMaterial.Size = base.Details.GetCount();
				if (keyMaterial.Size == -1)
				{
					string message = this.GetMessage();
					if (message != null && ႣႣႥ.Ⴗ<string>(message, 427, 502) != 0)
					{
						if (nsoftware.core.AboutBox.Ⴓ<string, string>(message, EnumHelper.Ⴄ(null, 1536492561, null, 3), '\u0379', 883))
						{
							keyMaterial.Size = 1;
						}
						else if (nsoftware.core.AboutBox.Ⴓ<string, string>(message, LoginInfo.DecodeString(1162232981, 8, '\u0088'), 'ů', 357))
						{
							keyMaterial.Size = 2;
						}
						else
						{
							keyMaterial.Size = 255;
						}
					}
					else
					{
						keyMaterial.Size = 0;
					}
				}
			}
			return keyMaterial.Size;
		}

		public string GetMessage()
		{
			if (settings != null)
			{
				return settings.GetToken();
			}
			return StringPool.Ⴅ(20, 1902181550, 3);
		}

		public string GetCategory()
		{
			if (settings != null)
			{
				return settings.GetDomain();
			}
			return StringPool.Ⴅ(12, 1902181545, 4);
		}

		/// <summary>
		/// Calls settings directly, so it requires a store to be set.
		/// </summary>
		public string GetTag()
		{
			return settings.GetSecret() as string;
		}

		/// <summary>
		/// Example: a checksum of 65 has the 64 and 1 bits, giving FlagNames[1], a separator and
		/// FlagNames[7]. Each mask is cleared after it is tested, so only bits outside the eight
		/// masks reach the trailing numeric suffix.
		/// </summary>
		public string BuildOutput()
		{
			int flags = this.ComputeChecksum();
			string text = StringPool.Ⴅ(5, 1902181549, 0);
			if (flags != 0)
			{
				for (int i = 0; i < BitMasks.Length; i++)
				{
					if ((flags & BitMasks[i]) == BitMasks[i])
					{
						if (ႣႣႥ.Ⴗ<string>(text, 124, 33) > 0)
						{
							text = CipherEncryptor2.ConcatStrings<string, string>(text, ErrorFormatter.Ⴅ(null, 915543724, 0), '̻', 'Ϳ');
						}
						text = CipherEncryptor2.ConcatStrings<string, string>(text, FlagNames[i], 'ş', 'ě');
					}
					flags &= ~BitMasks[i];
				}
			}
			if (flags != 0)
			{
				if (ႣႣႥ.Ⴗ<string>(text, 350, 259) > 0)
				{
					text = CipherEncryptor2.ConcatStrings<string, string>(text, ErrorFormatter.Ⴅ(null, 915543720, 4), 'ȧ', 'ɣ');
				}
				text = text + CertificateTransform.DecodeString(699238730, null, 9, 3) + ByteCopier.ႤႷ(flags, 4);
			}
			return text;
		}

		/// <summary>
		/// Throws code 202 unless IsCompressed. Each trimmed piece ORs in the mask of every
		/// FlagNames entry that ByteCopier.ႤႣ matches, and unknown pieces are ignored. Input with
		/// no known name yields 0, which SetCode treats as removal.
		/// </summary>
		public void ProcessArgument(string value)
		{
			if (!IsCompressed)
			{
				throw new CodedException(202, NativeStrings.DecodeString(7, 818729567, typeof(RecordLayout)));
			}
			int num = 0;
			string[] array = ByteCopier.ႤႭ(value, ErrorFormatter.Ⴅ(null, 915543953, 3)) as string[];
			string name;
			for (int i = 0; i < array.Length; i++)
			{
				name = XteaDecryptor2.TrimText<string>(array[i], '\u0018', 110) as string;
				for (int j = 0; j < FlagNames.Length; j++)
				{
					if (ByteCopier.ႤႣ(name, FlagNames[j]))
					{
						num |= BitMasks[j];
					}
				}
			}
			this.SetCode(num);
		}

		/// <summary>
		/// Returns 0 for a missing or empty entry. Otherwise it decodes the entry with
		/// FileDialogHelper and keeps only the low eight bits of the integer, so 0x1A5 becomes 165.
		/// </summary>
		public int ComputeChecksum()
		{
			object x = this.LoadBytes(TripleDesTransform.DecodeString(null, 424075590, 7, typeof(UdpPortEventAdapter)));
			if (!(x is byte[]))
			{
				return 0;
			}
			if ((x as byte[]).Length == 0)
			{
				return 0;
			}
			FileDialogHelper decoder = new FileDialogHelper();
			decoder.Process((byte[])x);
			int value = ByteCopier.Ⴀ(decoder.Payload, 0, decoder.Payload.Length);
			return value & 255;
		}

		/// <summary>
		/// Throws code 202 unless IsCompressed. A positive code is stored as a two-byte payload
		/// through SendItem, while zero or a negative value removes the matching blocks from Owner.
		/// </summary>
		public void SetCode(int code)
		{
			if (!IsCompressed)
			{
				throw new CodedException(202, NativeStrings.DecodeString(1, 818729561, typeof(nsoftware.core.prod)));
			}
			if (code > 0)
			{
				object obj = new FileDialogHelper();
				(obj as FileDialogHelper).Payload = ByteCopier.Ⴓ(code, 2);
				this.SendItem(TripleDesTransform.DecodeString(null, 424075591, 6, typeof(NativeBridge2)), (obj as FileDialogHelper).GetBytes());
				return;
			}
			if (Owner == null)
			{
				this.GetClient();
			}
			if (Owner != null)
			{
				var block = default(MemoryBlock);
				for (int i = 0; i < Owner.ElementCount(); i++)
				{
					block = (MemoryBlock)Owner.GetItem(i);
					if (nsoftware.core.AboutBox.Ⴓ<string, string>(TripleDesTransform.DecodeString(null, 424075586, 3, typeof(DelegateRegistry.ႭႳ)), block.GetTextValue(), 'ĭ', 295))
					{
						Owner.RemoveAtPosition(i);
					}
				}
			}
		}

		/// <summary>
		/// Null with no handler, or when Find returns something that is not an ISequenceEncoder.
		/// </summary>
		public ISequenceEncoder CreateEntry()
		{
			if (base.Details == null)
			{
				return null;
			}
			IByteSource source = base.Details.Find(settings.GetHost(), this.Name);
			return source as ISequenceEncoder;
		}

		/// <summary>
		/// Null with no handler, or when Wrap returns something that is not an IPrimitiveEncoder.
		/// </summary>
		public IPrimitiveEncoder GetMajorOsVersion()
		{
			if (base.Details == null)
			{
				return null;
			}
			object encoder = base.Details.Wrap(base.Description, keyMaterial.Key);
			return encoder as IPrimitiveEncoder;
		}

		public bool IsReady()
		{
			if (settings == null)
			{
				return false;
			}
			return settings.IsEnabled();
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares settings, Owner, the handler and any
		/// arrays it references.
		/// </summary>
		public override object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// EnsureInitialized runs before the tables are built; masks go from 128 down to 1, and
		/// FlagNames[i] names BitMasks[i].
		/// </summary>
		static Session()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			Session.BitMasks = new int[]
			{
				128,
				64,
				32,
				16,
				8,
				4,
				2,
				1
			};
			Session.FlagNames = new string[]
			{
				CertificateTransform.DecodeString(699238821, null, 23, 3),
				StringDecoder.DecryptString(null, 5, 1527738664),
				ErrorFormatter.Ⴅ(null, 915543943, 4),
				ErrorText.Ⴃ(null, 5, 'x', 1841367775),
				StringTables.DecodeString(2L, 1978553572, 11, 8),
				CertificateTransform.DecodeString(699238777, null, 23, 7),
				StringDecoder.DecryptString(null, 8, 1527738702),
				ErrorFormatter.Ⴅ(null, 915543966, 8)
			};
		}
	}
}
