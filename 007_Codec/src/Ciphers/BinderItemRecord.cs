/*
 * Wraps one item loaded from a store whose kind is a numeric store type. Load records the store
 * bytes, password and subject, then OpenArchive picks an IArchive implementation for that type,
 * and the archive produces the UserPreferences that most getters read. When the archive or the
 * preferences are absent, the getters return fixed fallback strings or empty arrays instead. Keyed
 * byte entries come lazily from the preferences' history list. The key-usage value is an 8-bit
 * mask held as one such entry, and it is turned to and from label text through the paired BitMasks
 * and Labels tables. Mutating methods throw unless the Ready flag is set.
 */
using System;
using System.Collections;

namespace Ciphers
{
	internal sealed class BinderItemRecord : ItemBase, nsoftware.core.ISelfDescriptor, IDisposable
	{
		/// <summary>
		/// Eight single-bit masks from high to low, index-aligned with Labels so that Labels[i]
		/// names bit BitMasks[i]; GetFormatted and SetKeyUsage both depend on this pairing and on
		/// both arrays having the same length.
		/// </summary>
		protected internal static int[] BitMasks;
		protected internal static string[] Labels;

		/// <summary>
		/// Cached result of GetIndex; -1 means not yet computed.
		/// </summary>
		private int keyType;
		private int storeType;
		/// <summary>
		/// Null until EnsureEntries fetches it from the preferences; it stays null when there are
		/// no preferences, and then AddEntry and UpdateEntries silently do nothing.
		/// </summary>
		private RecordList entries;
		/// <summary>
		/// Set only by OpenArchive, so records built without a store have no archive, and GetLabel,
		/// GetKey, GetDisplay and similar return their fallbacks.
		/// </summary>
		private IArchive archive;
		private nsoftware.ZenviRio.UIBinder.BinderItem.ItemState state;

		static BinderItemRecord()
		{
			Session.RegisterResourceResolver();
			BitMasks = new int[] { 128, 64, 32, 16, 8, 4, 2, 1 };
			Labels = new string[]
			{
				StringDecoder2.DecodeString(4, 9, 711962269),
				Sha224Algorithm.DecodeString(8, 668917507, null, null),
				Sha224Algorithm.DecodeStringWithKey(2L, 7, 882165975, 11),
				ErrorFormatter.DecodeString(1038538927, null, null, 2),
				Reader.DecodeString(1, 1252259201, typeof(AllocHelper)),
				StringDecoder2.DecodeString(6, 8, 711962231),
				Sha224Algorithm.DecodeString(2, 668917540, null, null),
				Sha224Algorithm.DecodeStringWithKey(1L, 0, 882165967, 7)
			};
		}

		/// <summary>
		/// Starts Ready with empty preferences and no archive; the store constructors chain here
		/// first and then clear Ready.
		/// </summary>
		public BinderItemRecord()
		{
			EncodedBytes = ByteArrays.Empty;
			state.Data = BufferCopier.ToBytes(GenericWriter.DecodeString('\u0088', 1302887280, 6));
			base.StorePassword = ErrorFormatter.DecodeString(1038540415, null, null, 1);
			base.SubjectText = ErrorFormatter.DecodeString(1038540412, null, null, 2);
			Password = ErrorFormatter.DecodeString(1038540415, null, null, 1);
			base.Subject = ErrorFormatter.DecodeString(1038540411, null, null, 5);
			keyType = -1;
			storeType = 0;
			entries = null;
			archive = null;
			state.Loaded = false;
			state.Ready = true;
			state.Preferences = new UserPreferences();
		}

		/// <summary>
		/// Leaves Ready false, so AddEntry, SetKeyUsage and UpdateEntries throw DecodeException 202
		/// until SetReady(true) is called.
		/// </summary>
		public BinderItemRecord(UserPreferences preferences)
		{
			EncodedBytes = ByteArrays.Empty;
			state.Data = BufferCopier.ToBytes(GenericWriter.DecodeString('Å', 1302887284, 2));
			base.StorePassword = ErrorFormatter.DecodeString(1038540412, null, null, 2);
			base.SubjectText = ErrorFormatter.DecodeString(1038540414, null, null, 0);
			Password = ErrorFormatter.DecodeString(1038540408, null, null, 6);
			base.Subject = ErrorFormatter.DecodeString(1038540413, null, null, 3);
			keyType = -1;
			storeType = 0;
			entries = null;
			archive = null;
			state.Loaded = false;
			state.Preferences = preferences;
			state.Ready = false;
		}

		/// <summary>
		/// this() sets every default first; Load then overwrites the store-related fields and opens
		/// the archive.
		/// </summary>
		public BinderItemRecord(int storeType, byte[] store, string storePassword, string subject, byte[] encoded) : this()
		{
			state.Ready = false;
			Load(storeType, store, storePassword, subject, encoded);
		}

		public BinderItemRecord(int storeType, byte[] store, string storePassword, string subject)
			: this(storeType, store, storePassword, subject, ByteArrays.Empty)
		{
		}

		public BinderItemRecord(int storeType, string store, string storePassword, string subject)
			: this(storeType, BufferCopier.ToBytes(store), storePassword, subject, ByteArrays.Empty)
		{
		}

		/// <summary>
		/// Store type 9 reaches the DecoderBase branch of OpenArchive, and because the data is
		/// non-empty and the type is neither 6 nor 8, the passed bytes also become EncodedBytes.
		/// </summary>
		public BinderItemRecord(byte[] encoded)
			: this(9, encoded, ErrorFormatter.DecodeString(1038540415, null, null, 1), Sha224Algorithm.DecodeStringWithKey(5L, 8, 882167214, 4), ByteArrays.Empty)
		{
		}

		/// <summary>
		/// Store type 8 takes the DecoderBase branch, but its data (the file name bytes) is not
		/// copied into EncodedBytes.
		/// </summary>
		public BinderItemRecord(string fileName)
			: this(8, BufferCopier.ToBytes(fileName), ErrorFormatter.DecodeString(1038540406, null, null, 8), Sha224Algorithm.DecodeStringWithKey(11L, 4, 882167202, 6), ByteArrays.Empty)
		{
		}

		string[] nsoftware.core.ISelfDescriptor.GetDescriptiveProps()
		{
			string[] props = new string[4];
			props[0] = StringDecoder.DecryptString(1856256293, 8L, 6, null);
			props[1] = StringDecoder2.DecodeString(4, 3, 711958933);
			props[2] = StringDecoder.DecryptString(1856256305, 3L, 6, null);
			props[3] = Sha224Algorithm.DecodeString(4, 668917529, null, null);
			return props;
		}

		bool nsoftware.core.ISelfDescriptor.GetShouldSerialize()
		{
			return true;
		}

		/// <summary>
		/// Closes the archive only if one was opened; no fields are cleared, so a later call closes
		/// it again.
		/// </summary>
		public void Dispose()
		{
			if (archive != null)
				archive.Close();
		}

		/// <summary>
		/// storeType, Data and Password must be assigned before OpenArchive, because it passes them
		/// to archive.Update. Loaded is set last, so it stays false if opening or writing throws.
		/// If archive.Write returns something other than a UserPreferences, the as-cast leaves
		/// Preferences null.
		/// </summary>
		private void Load(int type, byte[] store, string storePassword, string subject, byte[] encoded)
		{
			storeType = type;
			state.Data = BufferCopier.Copy(store);
			Password = storePassword;
			base.Subject = subject;
			EncodedBytes = BufferCopier.Copy(encoded);
			base.StorePassword = storePassword;
			OpenArchive();
			state.Preferences = archive.Write(subject, encoded) as UserPreferences;
			base.SubjectText = subject;
			state.Loaded = true;
		}

		private void OpenArchive()
		{
			// Dispatch by type: 11 and 12 use StreamDecoder3; 0 and 1 need WriterBase.AutoFlush or
			// throw DecodeException 271; 2 and 3 use ObjectSerializer; other values below 6,
			// negatives included, use DateSerializer; all remaining values use DecoderBase.
			if (storeType == 11 || storeType == 12)
			{
				archive = new StreamDecoder3();
			}
			else if (storeType == 0 || storeType == 1)
			{
				if (!WriterBase.AutoFlush)
					throw new DecodeException(271, MessageHelper.DecodeString(1335962892, 7, null));
				archive = new ByteArraySerializer();
			}
			else if (storeType < 6)
			{
				if (storeType == 2 || storeType == 3)
					archive = new ObjectSerializer();
				else
					archive = new DateSerializer();
			}
			else
			{
				archive = new DecoderBase();
				// Store data copied here replaces the encoded bytes that Load had just set.
				if (state.Data.Length > 0 && storeType != 6 && storeType != 8)
					EncodedBytes = BufferCopier.Copy(state.Data);
			}
			// Runs for every branch, once the archive has been chosen.
			archive.Update(storeType, state.Data, Password);
		}

		public IArchive GetHandler()
		{
			return archive;
		}

		public bool IsReady()
		{
			return state.Ready;
		}

		public void SetReady(bool value)
		{
			state.Ready = value;
		}

		public byte[] GetData()
		{
			return state.Data;
		}

		/// <summary>
		/// Returns Password, which Load sets to the store password.
		/// </summary>
		public string GetName()
		{
			return Password;
		}

		public int GetState()
		{
			return storeType;
		}

		/// <summary>
		/// Any failure while listing is rethrown as DecodeException 274 with the original message
		/// appended; a result that is not a BinderItemRecord[] comes back as null.
		/// </summary>
		public BinderItemRecord[] GetChildren()
		{
			if (archive == null)
				return null;
			try
			{
				return archive.List(state.Preferences.GetPath()) as BinderItemRecord[];
			}
			catch (Exception ex)
			{
				throw new DecodeException(274, MessageDecoder.JoinText(DiagnosticLog.DecodeString(968020947, 7, 26), DecodeException.GetMessage(ex), 336, 300));
			}
		}

		/// <summary>
		/// The global CryptoHelper2.Position selects text output (1) or raw bytes (anything else).
		/// </summary>
		public byte[] GetValue()
		{
			if (CryptoHelper2.Position == 1)
				return GetEncodedContent();
			return ReadBytes();
		}

		/// <summary>
		/// Acts as a cache: non-empty EncodedBytes are returned directly. Types 13 and 10 keep the
		/// raw bytes unchanged, other types unwrap them. If the raw bytes are empty, EncodedBytes
		/// stays as it was and the next call reads again.
		/// </summary>
		public byte[] ReadBytes()
		{
			if (EncodedBytes != null && EncodedBytes.Length != 0)
				return EncodedBytes;

			byte[] raw = ReadRaw();
			if (storeType == 13 || storeType == 10)
			{
				EncodedBytes = raw;
			}
			else if (raw.Length > 0)
			{
				EncodedBytes = BufferCopier.Unwrap(raw, StringDecoder.DecryptString(1856256256, 5L, 7, null));
			}
			return EncodedBytes;
		}

		public byte[] GetEncodedContent()
		{
			return ReadContent(true);
		}

		/// <summary>
		/// Returns an empty array when there are no preferences. When the preferences are not
		/// enabled and raw bytes exist, the result is base64 of the raw bytes between two fixed
		/// strings. Otherwise GetDisplay is used if includePrivateKey is true, with GetCaption as
		/// the fallback when that text is null or empty.
		/// </summary>
		public byte[] ReadContent(bool includePrivateKey)
		{
			if (state.Preferences == null)
				return ByteArrays.Empty;

			byte[] raw = ReadRaw();
			string text = ErrorFormatter.DecodeString(1038540414, null, null, 0);
			if (!state.Preferences.IsEnabled() && raw != null && raw.Length > 0)
			{
				text = ErrorFormatter.DecodeString(1038538837, null, null, 6);
				text = MessageDecoder.JoinText(text, BufferCopier.ToText(BufferCopier.Base64Encode(raw, 0, raw.Length, true, 72)), 628, 520);
				text = MessageDecoder.JoinText(text, DiagnosticLog.DecodeString(968020774, 5, 22), 183, 203);
			}
			else
			{
				if (includePrivateKey)
					text = GetDisplay();
				if (BufferCopier.IsNullOrEmpty(text))
					text = GetCaption();
			}
			return BufferCopier.ToBytes(text);
		}

		public byte[] ReadRaw()
		{
			if (state.Preferences != null)
				return state.Preferences.GetIvBytes();
			return ByteArrays.Empty;
		}

		/// <summary>
		/// Falls back to a fixed string when the entry under the fixed key is missing or empty.
		/// </summary>
		public string GetText()
		{
			byte[] value = LoadBytes(Sha224Algorithm.DecodeString(4, 668917507, null, null));
			if (value == null || value.Length <= 0)
				return ErrorFormatter.DecodeString(1038540409, null, null, 7);
			return CryptoHelper2.DecodeText(value);
		}

		/// <summary>
		/// Goes through AddEntry, so it needs Ready and replaces any earlier value under the same
		/// key.
		/// </summary>
		public void SetSource(string value)
		{
			StreamCodecBase entry = CryptoHelper2.ParseEntry(value);
			AddEntry(Sha224Algorithm.DecodeString(1, 668917510, null, null), entry.GetBytes());
		}

		/// <summary>
		/// Linear scan returning the first entry whose key matches; empty when nothing matches or
		/// no entry list is available.
		/// </summary>
		public byte[] LoadBytes(string key)
		{
			byte[] value = ByteArrays.Empty;
			if (entries == null)
				EnsureEntries();
			if (entries != null)
			{
				for (int i = 0; i < entries.ComputeCount(); i++)
				{
					ListEntry entry = (ListEntry)entries.ItemAt(i);
					if (QosNative.ValuesEqual(key, entry.GetKey(), 'Ƥ', 473))
					{
						value = entry.GetValue();
						break;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// An existing key has its value replaced in place; otherwise a new entry holding a copy of
		/// the value is appended, so keys stay unique when added through this method.
		/// </summary>
		public void AddEntry(string key, byte[] value)
		{
			if (!state.Ready)
				throw new DecodeException(202, MessageHelper.DecodeString(1335962702, 7, key));

			if (entries == null)
				EnsureEntries();
			if (entries == null)
				return;

			for (int i = 0; i < entries.ComputeCount(); i++)
			{
				ListEntry entry = (ListEntry)entries.ItemAt(i);
				if (QosNative.ValuesEqual(key, entry.GetKey(), 'Ξ', 995))
				{
					entry.SetValue(value);
					return;
				}
			}
			CollectionProxy.Add<object, ArrayList>(entries, new ListEntry(key, BufferCopier.Copy(value), false), 120, '&');
		}

		/// <summary>
		/// Fetched once; after that the same list is reused even if the preferences change.
		/// </summary>
		public RecordList EnsureEntries()
		{
			if (entries == null && state.Preferences != null)
				entries = state.Preferences.GetHistory();
			return entries;
		}

		public string GetPath()
		{
			if (state.Preferences != null)
				return state.Preferences.GetComment();
			return ErrorFormatter.DecodeString(1038540414, null, null, 0);
		}

		public string GetDetails()
		{
			if (state.Preferences != null)
				return state.Preferences.GetDescription();
			return ErrorFormatter.DecodeString(1038540415, null, null, 1);
		}

		public string GetTag()
		{
			if (state.Preferences != null)
				return state.Preferences.GetSecret();
			return base.Subject;
		}

		public string GetSource()
		{
			if (state.Preferences != null)
				return state.Preferences.GetHost();
			return ErrorFormatter.DecodeString(1038540410, null, null, 4);
		}

		/// <summary>
		/// True only when both the archive and the preferences exist and the archive reports the
		/// preferences' path as present.
		/// </summary>
		public bool HasValue()
		{
			if (archive != null && state.Preferences != null)
				return archive.Exists(state.Preferences.GetPath());
			return false;
		}

		public string GetTitle()
		{
			if (CryptoHelper2.Position == 1)
				return GetDisplay();
			return GetLabel();
		}

		public string GetLabel()
		{
			if (archive != null && state.Preferences != null)
				return archive.Resolve(state.Preferences.GetPath(), base.StorePassword);
			return ErrorFormatter.DecodeString(1038540411, null, null, 5);
		}

		public string GetKey()
		{
			if (archive != null)
				return archive.Hash(base.Subject, EncodedBytes);
			return ErrorFormatter.DecodeString(1038540412, null, null, 2);
		}

		public string GetDisplay()
		{
			// Requires HasValue, so a missing path yields the fallback string rather than an
			// export.
			if (archive != null && HasValue())
				return CryptoHelper2.ExportPem(this, true);
			return ErrorFormatter.DecodeString(1038540412, null, null, 2);
		}

		public string GetCaption()
		{
			if (archive != null)
				return CryptoHelper2.ExportPem(this, false);
			return ErrorFormatter.DecodeString(1038540411, null, null, 5);
		}

		/// <summary>
		/// Archive.Count() is tried first. If it returns -1, the type comes from the description:
		/// null or empty gives 0, a match with either of two fixed strings gives 1 or 2, and
		/// anything else gives 255. The result is cached; only a missing archive returns 0 without
		/// caching.
		/// </summary>
		public int GetIndex()
		{
			if (archive == null)
				return 0;

			if (keyType == -1)
			{
				keyType = archive.Count();
				if (keyType == -1)
				{
					string description = GetDescription();
					if (description == null || MessageDispatcher.CountString(description, 178, 'ý') == 0)
						keyType = 0;
					else if (QosNative.ValuesEqual(description, SecureChannel.LookupString(262695218, 3, 'v', typeof(UpDownAlignment)), 'Ώ', 1010))
						keyType = 1;
					else if (QosNative.ValuesEqual(description, MessageHelper.DecodeString(1335963579, 6, null), 'ʭ', 720))
						keyType = 2;
					else
						keyType = 255;
				}
			}
			return keyType;
		}

		public string GetDescription()
		{
			if (state.Preferences != null)
				return state.Preferences.GetUser();
			return ErrorFormatter.DecodeString(1038540409, null, null, 7);
		}

		public string GetSummary()
		{
			if (state.Preferences != null)
				return state.Preferences.GetToken();
			return ErrorFormatter.DecodeString(1038540408, null, null, 6);
		}

		public string GetNote()
		{
			if (state.Preferences != null)
				return state.Preferences.GetNote();
			return null;
		}

		/// <summary>
		/// Walks the masks from 128 down, appending the label of each set bit with a separator
		/// string in between. For example, usage 160 (128 + 32) gives Labels[0], then the
		/// separator, then Labels[2]. Each mask is cleared after it is checked, and any bits still
		/// left are appended as four hex digits.
		/// </summary>
		public string GetFormatted()
		{
			int usage = GetKeyUsage();
			string text = ErrorFormatter.DecodeString(1038540412, null, null, 2);
			if (usage != 0)
			{
				for (int i = 0; i < BitMasks.Length; i++)
				{
					if ((usage & BitMasks[i]) == BitMasks[i])
					{
						if (MessageDispatcher.CountString(text, 220, '\u0093') > 0)
							text = MessageDecoder.JoinText(text, StringDecoder2.DecodeString(3, 3, 711958552), 411, 487);
						text = MessageDecoder.JoinText(text, Labels[i], 230, 154);
					}
					usage &= ~BitMasks[i];
				}
				if (usage != 0)
				{
					if (MessageDispatcher.CountString(text, 746, 'ʥ') > 0)
						text = MessageDecoder.JoinText(text, StringDecoder2.DecodeString(5, 11, 711958558), 181, 201);
					text = text + StringDecoder2.DecodeString(8, 12, 711962244) + BufferCopier.ToHex((long)usage, 4);
				}
			}
			return text;
		}

		/// <summary>
		/// Splits the value, trims each part and matches it case-insensitively against Labels,
		/// OR-ing in the mask of each match; unknown parts are ignored and repeats change nothing.
		/// For example, parts naming Labels[1] and Labels[7] give 64 | 1 = 65. A result of 0 makes
		/// UpdateEntries remove the stored entry.
		/// </summary>
		public void SetKeyUsage(string value)
		{
			if (!state.Ready)
				throw new DecodeException(202, MessageHelper.DecodeString(1335962700, 5, null));

			int usage = 0;
			string[] parts = BufferCopier.Split(value, Reader.DecodeString(6, 1252259222, typeof(ResourceKinds.Entry)));
			for (int i = 0; i < parts.Length; i++)
			{
				string part = TextHelper.TrimToText(parts[i], 438, 'ǧ');
				for (int j = 0; j < Labels.Length; j++)
				{
					if (BufferCopier.EqualsIgnoreCase(part, Labels[j]))
						usage |= BitMasks[j];
				}
			}
			UpdateEntries(usage);
		}

		/// <summary>
		/// Missing or empty data gives 0; otherwise the packet's window is read as an integer and
		/// only its low 8 bits are kept.
		/// </summary>
		public int GetKeyUsage()
		{
			byte[] value = LoadBytes(GenericWriter.DecodeString('\u0011', 1302886602, 8));
			if (value == null || value.Length == 0)
				return 0;

			NamedPacket packet = new NamedPacket();
			packet.Process(value);
			int usage = BufferCopier.ToInt32(packet.Window, 0, packet.Window.Length);
			return usage & 255;
		}

		/// <summary>
		/// A positive usage is stored as a packet whose window is the value encoded by
		/// FromInt32(usage, 2); zero or a negative value removes the first entry matching the key
		/// instead.
		/// </summary>
		public void UpdateEntries(int usage)
		{
			if (!state.Ready)
				throw new DecodeException(202, MessageHelper.DecodeString(1335962702, 7, null));

			if (usage > 0)
			{
				NamedPacket packet = new NamedPacket();
				packet.Window = BufferCopier.FromInt32(usage, 2);
				AddEntry(GenericWriter.DecodeString('\u0013', 1302886596, 6), packet.GetBytes());
				return;
			}

			if (entries == null)
				EnsureEntries();
			if (entries == null)
				return;

			for (int i = 0; i < entries.ComputeCount(); i++)
			{
				ListEntry entry = (ListEntry)entries.ItemAt(i);
				if (QosNative.ValuesEqual(GenericWriter.DecodeString('M', 1302886596, 6), entry.GetKey(), 'Τ', 985))
				{
					entries.DeleteAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Null when there is no archive or no preferences, or when the archive result is not a
		/// Cursor2.
		/// </summary>
		public Cursor2 GetParent()
		{
			if (archive != null && state.Preferences != null)
				return archive.Create(state.Preferences.GetPath(), base.StorePassword) as Cursor2;
			return null;
		}

		/// <summary>
		/// Null when there is no archive, or when the signed result is not a NodeFooter.
		/// </summary>
		public NodeFooter GetOwner()
		{
			if (archive != null)
				return archive.Sign(base.Subject, EncodedBytes) as NodeFooter;
			return null;
		}

		public bool IsActive()
		{
			if (state.Preferences == null)
				return false;
			return state.Preferences.IsEnabled();
		}

		/// <summary>
		/// A shallow copy: the clone shares the same archive and entry list, so Dispose on either
		/// one closes the archive for both.
		/// </summary>
		public override object Clone()
		{
			return MemberwiseClone();
		}
	}
}
