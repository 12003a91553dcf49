using nsoftware.core;
using nsoftware.ZenviRio.Utils;
using System;
using System.Collections;
using System.Security;

namespace Codec
{
	/// <summary>
	/// Holds one certificate plus the store it came from; Options is the store handler chosen by
	/// CreateStore from storeType, and data.Settings is the loaded certificate. Options and
	/// Settings stay null until a store is opened, so most getters fall back to a fixed value when
	/// they are null.
	/// </summary>
	internal sealed class Session : MessageBase, ISelfDescriptor, IDisposable
	{
		protected internal static int[] BitMasks;

		protected internal static string[] Keywords;

		private string storePassword;

		private int keyKind;

		private int storeType;

		private SessionData data = new SessionData();

		/// <summary>
		/// Lists the members shown when this object describes itself; the names are encoded and
		/// resolved at run time.
		/// </summary>
		string[] ISelfDescriptor.GetDescriptiveProps()
		{
			return new string[]
			{
				HostResolver.DecodeString(typeof(IRecordSource), 1792542154, 3, null),
				StringHelper.Decode(695703553, 1, '{', 1),
				HostResolver.DecodeString(typeof(PropertyWriter), 1792542172, 1, null),
				StringFactory.Decode(3, 766305141, null)
			};
		}

		bool ISelfDescriptor.GetShouldSerialize()
		{
			return true;
		}

		/// <summary>
		/// Only flushes the store handler; when no store was ever opened there is nothing to
		/// release.
		/// </summary>
		public void Dispose()
		{
			if (this.Options != null)
			{
				this.Options.Flush();
			}
		}

		/// <summary>
		/// The parameterless instance starts editable (IsEnabled true) with an empty
		/// SecureSettings, so attributes can be added before any store is loaded.
		/// </summary>
		public Session()
		{
			this.RawData = PlatformInfo.EmptyBytes;
			this.data.StoreData = (ByteEncoder.ToBytes(PacketSerializer.LookupString('&', 1, 60406042, 3)) as byte[]);
			base.Name = ErrorMessages.Decode('t', 9, 2043365934, 1);
			this.Title = ErrorMessages.Decode('1', 0, 2043365927, 8);
			this.storePassword = ErrorMessages.Decode('Á', 15, 2043365932, 3);
			this.Label = ErrorMessages.Decode('[', 9, 2043365932, 3);
			this.keyKind = -1;
			this.storeType = 0;
			this.data.Settings = null;
			this.data.Items = null;
			this.Options = null;
			this.IsEnabled = false;
			base.IsReadOnly = false;
			// IsEnabled is cleared above and then set again; the final value is true, so AddEntry,
			// Configure and WriteRecord can run on a fresh instance.
			this.IsEnabled = true;
			this.data.Settings = new SecureSettings();
		}

		/// <summary>
		/// Wraps existing settings without a store handler, and leaves the instance read-only for
		/// attribute edits (IsEnabled false).
		/// </summary>
		public Session(SecureSettings settings)
		{
			this.RawData = PlatformInfo.EmptyBytes;
			this.data.StoreData = (ByteEncoder.ToBytes(PacketSerializer.LookupString('í', 7, 60406044, 1)) as byte[]);
			base.Name = ErrorMessages.Decode('Y', 7, 2043365931, 4);
			this.Title = ErrorMessages.Decode('ª', 2, 2043365934, 1);
			this.storePassword = ErrorMessages.Decode('>', 2, 2043365929, 6);
			this.Label = ErrorMessages.Decode('\u008F', 1, 2043365933, 2);
			this.keyKind = -1;
			this.storeType = 0;
			this.data.Settings = null;
			this.data.Items = null;
			this.Options = null;
			this.IsEnabled = false;
			base.IsReadOnly = false;
			this.data.Settings = settings;
			this.IsEnabled = false;
		}

		/// <summary>
		/// The store-loading constructors chain through this() and then turn IsEnabled off, so a
		/// certificate taken from a store cannot have its attributes changed unless SetReady(true)
		/// is called.
		/// </summary>
		public Session(int storeType, byte[] store, string storePassword, string subject, byte[] encoded) : this()
		{
			this.IsEnabled = false;
			this.Initialize(storeType, store, storePassword, subject, encoded);
		}

		public Session(int storeType, byte[] store, string storePassword, string subject) : this(storeType, store, storePassword, subject, PlatformInfo.EmptyBytes)
		{
		}

		public Session(int storeType, string store, string storePassword, string subject) : this(storeType, ByteEncoder.ToBytes(store), storePassword, subject, PlatformInfo.EmptyBytes)
		{
		}

		/// <summary>
		/// Shortcut for encoded certificate data, using store type 9.
		/// </summary>
		public Session(byte[] encoded) : this(9, encoded, ErrorMessages.Decode('\u008E', 2, 2043365929, 6), StringHelper.Decode(695703709, 9, '\u007F', 1), PlatformInfo.EmptyBytes)
		{
		}

		/// <summary>
		/// Shortcut for a file path, using store type 8; the path is passed as bytes and used as
		/// the store data.
		/// </summary>
		public Session(string path) : this(8, ByteEncoder.ToBytes(path), ErrorMessages.Decode('î', 14, 2043365927, 8), StringHelper.Decode(695703706, 9, 'd', 6), PlatformInfo.EmptyBytes)
		{
		}

		/// <summary>
		/// Order matters: the fields must be set before CreateStore, because CreateStore reads
		/// storeType, StoreData and storePassword and may overwrite RawData. Options must exist
		/// before Store() is called.
		/// </summary>
		private void Initialize(int storeType, byte[] store, string storePassword, string subject, byte[] encoded)
		{
			this.storeType = storeType;
			this.data.StoreData = ByteEncoder.CopyBytes(store);
			this.storePassword = storePassword;
			this.Label = subject;
			this.RawData = ByteEncoder.CopyBytes(encoded);
			// Name takes the store password, and GetLabel and GetRecord later pass it to the
			// handler.
			base.Name = storePassword;
			this.CreateStore();
			this.data.Settings = this.Options.Store(subject, encoded) as SecureSettings;
			this.Title = subject;
			base.IsReadOnly = true;
		}

		/// <summary>
		/// Picks the handler for storeType. Types 11 and 12 take priority even over the chain
		/// writer. The chain writer applies to every other type when UseChain is set. Types 0–1,
		/// 2–3 and 6 and up each get their own handler. Types 4 and 5 throw error 271.
		/// </summary>
		private void CreateStore()
		{
			if (this.storeType == 11 || this.storeType == 12)
			{
				this.Options = new MimeMessageParser();
			}
			else if (CertManagerBase.UseChain)
			{
				this.Options = new ChainCertificateWriter();
			}
			else if (this.storeType == 0 || this.storeType == 1)
			{
				this.Options = new CertificateManager();
			}
			else if (this.storeType < 6)
			{
				if (this.storeType == 3 || this.storeType == 2)
				{
					this.Options = new SecureStore();
				}
				else
				{
					throw new WrappedException(271, ErrorMessages.Decode('«', 4, 2043367390, 8));
				}
			}
			else
			{
				this.Options = new SecureChannel();
				// For types 7 and 9 and up, the store bytes are the certificate itself, so they
				// are copied into RawData. Types 6 and 8 keep RawData as it was.
				if (this.data.StoreData.Length > 0 && this.storeType != 6 && this.storeType != 8)
				{
					this.RawData = ByteEncoder.CopyBytes(this.data.StoreData);
				}
			}
			this.Options.Patch(this.storeType, this.data.StoreData, this.storePassword);
		}

		public IPackageStore GetHandler()
		{
			return this.Options as IPackageStore;
		}

		public bool IsReady()
		{
			return this.IsEnabled;
		}

		public void SetReady(bool value)
		{
			this.IsEnabled = value;
		}

		public byte[] GetLineBreakText()
		{
			return this.data.StoreData as byte[];
		}

		public string GetTarget()
		{
			return this.storePassword as string;
		}

		public int GetVersionText()
		{
			return this.storeType;
		}

		/// <summary>
		/// Returns null rather than throwing when there is no store. Handler failures are rethrown
		/// as error 274 with the inner message appended.
		/// </summary>
		public Session[] GetChildren()
		{
			if (this.Options == null)
			{
				return null;
			}
			Session[] result;
			try
			{
				result = (this.Options.ListEntries(this.data.Settings.GetPrimaryText()) as Session[]);
			}
			catch (Exception e)
			{
				throw new WrappedException(274, ContentMessage.CombinePaths<string, string>(PacketSerializer.LookupString('[', 3, 60405761, 2), WrappedException.GetMessageText(e), 866, 'ͅ'));
			}
			return result;
		}

		public byte[] GetPayload()
		{
			object obj;
			// StringDecoder.Position decides the output form: 1 gives text from GetBinaryData,
			// anything else gives the encoded bytes.
			if (StringDecoder.Position == 1)
			{
				obj = this.GetBinaryData();
			}
			else
			{
				obj = this.LoadPayload();
			}
			return obj as byte[];
		}

		/// <summary>
		/// Builds RawData once, lazily, and caches it. Types 10 and 13 keep the fetched bytes as
		/// they are; other types wrap them with a marker. Empty fetched data leaves RawData empty,
		/// so the next call tries again.
		/// </summary>
		public byte[] LoadPayload()
		{
			if (this.RawData == null || this.RawData.Length == 0)
			{
				byte[] array = this.FetchData();
				if (this.storeType == 13 || this.storeType == 10)
				{
					this.RawData = array;
				}
				else if (array.Length > 0)
				{
					this.RawData = ByteEncoder.Wrap(array, PacketSerializer.LookupString('F', 5, 60406766, 6));
				}
			}
			return this.RawData;
		}

		public byte[] GetBinaryData()
		{
			return this.ResolveBytes(true);
		}

		/// <summary>
		/// When the certificate data is present and the settings flag is clear, the result is
		/// Base64 text in 72-character lines between a header and a footer. Otherwise the formatted
		/// value is used, with the alternate value as fallback, or the alternate value alone when
		/// includePrivateKey is false.
		/// </summary>
		public byte[] ResolveBytes(bool includePrivateKey)
		{
			if (this.data.Settings == null)
			{
				return PlatformInfo.EmptyBytes;
			}
			byte[] array = this.FetchData();
			string text = ErrorMessages.Decode('³', 15, 2043365932, 3);
			if (!this.data.Settings.GetFlag() && array != null && array.Length > 0)
			{
				text = PacketSerializer.LookupString('\u0006', 7, 60406746, 15);
				text = ContentMessage.CombinePaths<string, string>(text, ByteEncoder.ToText(ByteEncoder.EncodeBase64(array, 0, array.Length, true, 72)), 662, 'ʱ');
				text = ContentMessage.CombinePaths<string, string>(text, ChunkWriter.Decode(6L, 85629278, 8, 6), 812, '̋');
			}
			else if (includePrivateKey)
			{
				text = this.GetFormattedValue();
				if (ByteEncoder.IsNullOrEmpty(text))
				{
					text = this.GetAlternateValue();
				}
			}
			else
			{
				text = this.GetAlternateValue();
			}
			return ByteEncoder.ToBytes(text);
		}

		public byte[] FetchData()
		{
			if (this.data.Settings == null)
			{
				return PlatformInfo.EmptyBytes;
			}
			return this.data.Settings.GetPayload();
		}

		public string ReadText()
		{
			byte[] value = this.FindBytesByName(StringFactory.Decode(3, 766305167, null));
			string text;
			if (value == null || value.Length <= 0)
			{
				text = ErrorMessages.Decode('¡', 14, 2043365929, 6);
			}
			else
			{
				text = StringDecoder.Serialize(value);
			}
			return text;
		}

		public void SetValue(string value)
		{
			this.AddEntry(StringFactory.Decode(6, 766305162, null), StringDecoder.ParseHeader(value).GetBytes());
		}

		/// <summary>
		/// Looks up the first attribute whose name matches and returns an empty array when there is
		/// none. It loads the attribute list on demand.
		/// </summary>
		public byte[] FindBytesByName(string name)
		{
			byte[] result = PlatformInfo.EmptyBytes;
			if (this.data.Items == null)
			{
				this.GetOrCreateList();
			}
			if (this.data.Items != null)
			{
				for (int i = 0; i < this.data.Items.GetCount(); i++)
				{
					ContentMessage item = (ContentMessage)this.data.Items.GetItemAt(i);
					if (ControlUtilities.TextMatches<string, string>(name, item.GetText(), 838, '̌'))
					{
						result = item.GetBytes();
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Replaces the value of the first attribute with a matching name, or appends a new one
		/// with a copied value. It does nothing when no attribute list can be obtained.
		/// </summary>
		public void AddEntry(string name, byte[] value)
		{
			if (!this.IsEnabled)
			{
				throw new WrappedException(202, PacketSerializer.LookupString('Ê', 1, 60406718, 7));
			}
			if (this.data.Items == null)
			{
				this.GetOrCreateList();
			}
			if (this.data.Items == null)
			{
				return;
			}
			for (int i = 0; i < this.data.Items.GetCount(); i++)
			{
				ContentMessage item = (ContentMessage)this.data.Items.GetItemAt(i);
				if (ControlUtilities.TextMatches<string, string>(name, item.GetText(), 141, 'Ç'))
				{
					item.SetBytes(value);
					return;
				}
			}
			FileWriterStream.AddToList<ArrayList, object>(this.data.Items, new ContentMessage(name, ByteEncoder.CopyBytes(value), false), 926, 'η');
		}

		public ItemList GetOrCreateList()
		{
			if (this.data.Items == null && this.data.Settings != null)
			{
				this.data.Items = (this.data.Settings.GetSettingsBlock() as ItemList);
			}
			return this.data.Items;
		}

		public string GetName()
		{
			if (this.data.Settings == null)
			{
				return ErrorMessages.Decode('\u001B', 14, 2043365928, 7);
			}
			return this.data.Settings.GetFooterText();
		}

		public string ToDisplayString()
		{
			if (this.data.Settings == null)
			{
				return ErrorMessages.Decode('\u001F', 11, 2043365927, 8);
			}
			return this.data.Settings.GetDisplayName();
		}

		public string GetEndpoint()
		{
			if (this.data.Settings == null)
			{
				return this.Label;
			}
			return this.data.Settings.GetToken();
		}

		public string GetTitle()
		{
			if (this.data.Settings == null)
			{
				return ErrorMessages.Decode('\u001A', 4, 2043365928, 7);
			}
			return this.data.Settings.GetServerName();
		}

		public bool HasEntry()
		{
			return this.Options != null && this.Options.Exists(this.data.Settings.GetPrimaryText());
		}

		public string GetDisplayName()
		{
			if (StringDecoder.Position == 1)
			{
				return this.GetFormattedValue();
			}
			return this.GetLabel();
		}

		public string GetLabel()
		{
			if (this.Options == null)
			{
				return ErrorMessages.Decode('ß', 5, 2043365927, 8);
			}
			return this.Options.Find(this.data.Settings.GetPrimaryText(), base.Name);
		}

		public string BuildString()
		{
			if (this.Options == null)
			{
				return ErrorMessages.Decode('\u0019', 10, 2043365928, 7);
			}
			return this.Options.ComputeDigest(this.Label, this.RawData);
		}

		public string GetFormattedValue()
		{
			if (this.Options != null && this.HasEntry())
			{
				return StringDecoder.FormatKey(this, true);
			}
			return ErrorMessages.Decode('á', 4, 2043365933, 2);
		}

		public string GetAlternateValue()
		{
			if (this.Options != null)
			{
				return StringDecoder.FormatKey(this, false);
			}
			return ErrorMessages.Decode('<', 4, 2043365928, 7);
		}

		/// <summary>
		/// Works out the key kind once and caches it in keyKind; -1 means not yet computed. If the
		/// handler also returns -1, the caption decides the result: empty gives 0, the first match
		/// 1, the second 2, anything else 255.
		/// </summary>
		public int GetStatus()
		{
			if (this.Options == null)
			{
				return 0;
			}
			if (this.keyKind == -1)
			{
				this.keyKind = this.Options.GetCount();
				if (this.keyKind == -1)
				{
					string text = this.GetCaption();
					if (text == null || ParameterKeyImporter.MeasureText<string>(text, 'ʸ', 685) == 0)
					{
						this.keyKind = 0;
					}
					else if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Decode(1387976437, 0, 4), 3, 'I'))
					{
						this.keyKind = 1;
					}
					else if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Decode(1476011979, null, 8), 917, 'ϟ'))
					{
						this.keyKind = 2;
					}
					else
					{
						this.keyKind = 255;
					}
				}
			}
			return this.keyKind;
		}

		public string GetCaption()
		{
			if (this.data.Settings != null)
			{
				return this.data.Settings.GetCustomText();
			}
			return ErrorMessages.Decode('¸', 4, 2043365931, 4);
		}

		public string GetSubtitle()
		{
			if (this.data.Settings != null)
			{
				return this.data.Settings.GetSecondaryText();
			}
			return ErrorMessages.Decode('Ã', 15, 2043365928, 7);
		}

		public string GetIdentifier()
		{
			return this.data.Settings.GetExtraText();
		}

		/// <summary>
		/// Turns the usage byte into names joined by a separator, highest bit first. Bits with no
		/// name are appended as hex; for example, if no name matched, 0x81 would be shown as hex
		/// 0081.
		/// </summary>
		public string BuildKeyword()
		{
			int num = this.NumberCodec();
			string text = ErrorMessages.Decode('\u000E', 10, 2043365927, 8);
			if (num != 0)
			{
				for (int i = 0; i < Session.BitMasks.Length; i++)
				{
					if ((num & Session.BitMasks[i]) == Session.BitMasks[i])
					{
						if (ParameterKeyImporter.MeasureText<string>(text, 'D', 81) > 0)
						{
							text = ContentMessage.CombinePaths<string, string>(text, StringFactory.Decode(1, 766304754, null), 546, 'ȅ');
						}
						text = ContentMessage.CombinePaths<string, string>(text, Session.Keywords[i], 795, '̼');
						num &= ~Session.BitMasks[i];
					}
				}
			}
			if (num != 0)
			{
				if (ParameterKeyImporter.MeasureText<string>(text, 'ș', 524) > 0)
				{
					text = ContentMessage.CombinePaths<string, string>(text, StringFactory.Decode(2, 766304753, null), 948, 'Γ');
				}
				text = text + StringHelper.Decode(695702695, 5, '3', 4) + ByteEncoder.ToHex(num, 4);
			}
			return text;
		}

		/// <summary>
		/// Parses a separated list of usage names, compared without regard to case. Unknown names
		/// are ignored, and an empty result clears the attribute through WriteRecord.
		/// </summary>
		public void Configure(string value)
		{
			if (!this.IsEnabled)
			{
				throw new WrappedException(202, PacketSerializer.LookupString('ö', 2, 60406717, 5));
			}
			int num = 0;
			string[] array = ByteEncoder.Split(value, ChunkWriter.Decode(11L, 85629296, 6, 15));
			for (int i = 0; i < array.Length; i++)
			{
				object obj = TextBuilder.TrimToString<string>(array[i], 'ǡ', 502);
				for (int j = 0; j < Session.Keywords.Length; j++)
				{
					if (ByteEncoder.EqualsIgnoreCase((string)obj, Session.Keywords[j]))
					{
						num |= Session.BitMasks[j];
					}
				}
			}
			this.WriteRecord(num);
		}

		/// <summary>
		/// Only the low 8 bits of the stored value are used, so it always lies in 0–255.
		/// </summary>
		public int NumberCodec()
		{
			byte[] value = this.FindBytesByName(ArgumentErrors.Decode(null, 0, 1955132377, '\u0012'));
			if (value != null && value.Length != 0)
			{
				TextIndexHelper reader = new TextIndexHelper();
				reader.ProcessInput(value);
				return ByteEncoder.ToInt32(reader.buffer, 0, reader.buffer.Length) & 255;
			}
			return 0;
		}

		/// <summary>
		/// A positive value stores a 2-byte record. Zero or a negative value removes the existing
		/// attribute instead.
		/// </summary>
		public void WriteRecord(int value)
		{
			if (!this.IsEnabled)
			{
				throw new WrappedException(202, PacketSerializer.LookupString('N', 2, 60406717, 2));
			}
			if (value > 0)
			{
				TextIndexHelper writer = new TextIndexHelper();
				writer.buffer = ByteEncoder.ToByteArray(value, 2);
				this.AddEntry(ArgumentErrors.Decode(null, 3, 1955132378, '\r'), writer.GetBytes());
				return;
			}
			if (this.data.Items == null)
			{
				this.GetOrCreateList();
			}
			if (this.data.Items == null)
			{
				return;
			}
			for (int i = 0; i < this.data.Items.GetCount(); i++)
			{
				ContentMessage item = (ContentMessage)this.data.Items.GetItemAt(i);
				if (ControlUtilities.TextMatches<string, string>(ArgumentErrors.Decode(null, 3, 1955132378, 'W'), item.GetText(), 405, 'ǟ'))
				{
					this.data.Items.DiscardFrom(i);
					break;
				}
			}
		}

		public RecordItem GetRecord()
		{
			if (this.Options == null)
			{
				return null;
			}
			return this.Options.Open(this.data.Settings.GetPrimaryText(), base.Name) as RecordItem;
		}

		public ChildItem GetChildRecord()
		{
			if (this.Options == null)
			{
				return null;
			}
			return this.Options.Create(this.Label, this.RawData) as ChildItem;
		}

		/// <summary>
		/// Shallow copy: the clone shares Options, data and the byte arrays with the original.
		/// </summary>
		public override object Clone()
		{
			return base.MemberwiseClone();
		}

		[SecuritySafeCritical]
		static Session()
		{
			ResourceDecoder.RegisterResourceResolver();
			// BitMasks[i] is paired with Keywords[i]. Both arrays must keep the same length and
			// order.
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
			Session.Keywords = new string[]
			{
				HostResolver.DecodeString(typeof(LookupTables2.Block15), 1792542184, 5, null),
				StringFactory.Decode(2, 766305178, null),
				HostResolver.DecodeString(typeof(ServiceInfo), 1792542200, 0, null),
				StringFactory.Decode(4, 766305193, null),
				HostResolver.DecodeString(typeof(CallbackRegistry.ResizeHandler), 1792542084, 3, null),
				StringFactory.Decode(8, 766305211, null),
				HostResolver.DecodeString(typeof(SharedHelper), 1792542100, 3, null),
				StringFactory.Decode(0, 766305221, null)
			};
		}
	}
}
