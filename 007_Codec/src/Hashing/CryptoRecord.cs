/*
 * Wraps one key or certificate record. It holds raw data, a name, a label and an integer mode, and
 * hands parsing and queries to a processor object chosen by that mode and to a ProfileStore
 * parent. The parent supplies the payload, the entry list and the descriptive fields. The
 * constructors that take data run Initialize, which stores the inputs, picks and loads the
 * processor, and then rebuilds the parent from it. Named binary entries live in a list fetched
 * lazily from the parent. Writes to that list need the enabled flag, and a byte-sized usage value
 * is translated to and from names through two parallel tables.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Hashing;
using System.Text;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using nsoftware.core;

namespace Hashing
{
	internal sealed class CryptoRecord : RecordBase, nsoftware.core.ISelfDescriptor, System.IDisposable
	{
		/// <summary>
		/// Eight single-bit masks from the high bit down to the low bit. Index i pairs with
		/// FlagNames[i], so BuildDescription and ProcessItem convert between bits and names with
		/// the same index.
		/// </summary>
		protected internal static int[] BitMasks;
		protected internal static string[] FlagNames;

		/// <summary>
		/// Cached encoded form. LoadBytes returns it as soon as it is non-empty, and Initialize and
		/// CreateProcessor can fill it first.
		/// </summary>
		private byte[] encodedData;
		private string subject;
		/// <summary>
		/// Shared state: Column is the mode, Line is the cached state with -1 meaning not yet
		/// computed, IsSelected is the enabled flag that gates writes, Owner is the processor, and
		/// Style is the lazily fetched entry list.
		/// </summary>
		private ItemProcessor.ItemContext context;

		#region Constructors
		/// <summary>
		/// Leaves the record enabled, with mode 0, no processor and an empty ProfileStore as
		/// parent. The later assignments win over the earlier ones.
		/// </summary>
		public CryptoRecord()
		{
			context = new ItemProcessor.ItemContext();
			encodedData = RuntimeSettings.EmptyBytes;
			Data = Transcoder.GetBytesEncoded(AlgorithmInitializer.Decode(1728600610, typeof(PackedHeader), null, 3));
			context.Name = CbcCipher.DecodeString(3, '3', 1103844207);
			subject = CbcCipher.DecodeString(5, '\u0080', 1103844201);
			Tag = CbcCipher.DecodeString(0, '\u0095', 1103844204);
			context.Label = CbcCipher.DecodeString(8, '.', 1103844196);
			context.Line = -1;
			context.Column = 0;
			Parent = null;
			context.Style = null;
			context.Owner = null;
			context.IsSelected = false;
			context.IsVisible = false;
			context.IsSelected = true;
			Parent = new ProfileStore();
		}

		/// <summary>
		/// Wraps an existing parent but leaves the record disabled and without a processor.
		/// Processor-dependent methods then return their fallback values.
		/// </summary>
		public CryptoRecord(ProfileStore certificate)
		{
			context = new ItemProcessor.ItemContext();
			encodedData = RuntimeSettings.EmptyBytes;
			Data = Transcoder.GetBytesEncoded(AlgorithmInitializer.Decode(1728600615, typeof(ResourceMarker.Entry), null, 6));
			context.Name = CbcCipher.DecodeString(4, '9', 1103844200);
			subject = CbcCipher.DecodeString(6, 'M', 1103844202);
			Tag = CbcCipher.DecodeString(5, 'd', 1103844201);
			context.Label = CbcCipher.DecodeString(7, '_', 1103844203);
			context.Line = -1;
			context.Column = 0;
			Parent = null;
			context.Style = null;
			context.Owner = null;
			context.IsSelected = false;
			context.IsVisible = false;
			Parent = certificate;
			context.IsSelected = false;
		}

		/// <summary>
		/// Runs the default constructor and then disables the record before loading. Records built
		/// from data therefore reject AddEntry, WriteValue and ProcessItem until SetEnabled(true)
		/// is called.
		/// </summary>
		public CryptoRecord(int algName, byte[] data, string passPhrase, string subjectName, byte[] base64data)
			: this()
		{
			this.context.IsSelected = false;
			Initialize(algName, data, passPhrase, subjectName, base64data);
		}

		public CryptoRecord(int algName, byte[] data, string passPhrase, string subjectName)
			: this(algName, data, passPhrase, subjectName, RuntimeSettings.EmptyBytes)
		{
		}

		public CryptoRecord(int algName, string data, string passPhrase, string subjectName)
			: this(algName, Transcoder.GetBytesEncoded(data), passPhrase, subjectName, RuntimeSettings.EmptyBytes)
		{
		}

		/// <summary>
		/// Byte form uses mode 9; the string form below uses mode 8.
		/// </summary>
		public CryptoRecord(byte[] cert1)
			: this(9, cert1, CbcCipher.DecodeString(8, '>', 1103844196), ByteStringFactory.Decode(null, 8, null, 755723300), RuntimeSettings.EmptyBytes)
		{
		}

		public CryptoRecord(string cert1)
			: this(8, Transcoder.GetBytesEncoded(cert1), CbcCipher.DecodeString(0, 'f', 1103844204), ByteStringFactory.Decode(null, 7, null, 755723307), RuntimeSettings.EmptyBytes)
		{
		}

		[System.Security.SecuritySafeCritical]
		static CryptoRecord()
		{
			ControlPropertySetters.HookResourceResolve();
			BitMasks = new int[] { 128, 64, 32, 16, 8, 4, 2, 1 };
			string[] names = new string[8];
			names[0] = BlobReaderBase.Decode(1284319605, 2, null);
			names[1] = ArgumentHelper.Decode(null, 3, 1027069717);
			names[2] = BlobReaderBase.Decode(1284319565, 7, null);
			names[3] = ArgumentHelper.Decode(null, 7, 1027069930);
			names[4] = BlobReaderBase.Decode(1284319578, 3, null);
			names[5] = ArgumentHelper.Decode(null, 0, 1027069951);
			names[6] = BlobReaderBase.Decode(1284319521, 8, null);
			names[7] = ArgumentHelper.Decode(null, 0, 1027069909);
			FlagNames = names;
		}
		#endregion Constructors

		#region Methods

		/// <summary>
		/// Returns four decoded property names for the ISelfDescriptor contract.
		/// </summary>
		string[] nsoftware.core.ISelfDescriptor.GetDescriptiveProps()
		{
			string[] array = new string[4];
			array[0] = CbcCipher.DecodeString(8, '\u0099', 1103844668);
			array[1] = ExceptionText.Decode(typeof(TypeMarkerA), 1L, 2089791157, 0);
			array[2] = CbcCipher.DecodeString(6, '5', 1103844654);
			array[3] = NativeHandle.DecodeString(1883255268, null, 8);
			return array;
		}

		bool nsoftware.core.ISelfDescriptor.GetShouldSerialize()
		{
			return true;
		}

		/// <summary>
		/// Resets the processor only if Initialize created one; the parent is left untouched.
		/// </summary>
		public void Dispose()
		{
			if (context.Owner != null)
				context.Owner.Reset();
		}

		/// <summary>
		/// Order matters here. Column, Data and Tag must be set before CreateProcessor, because it
		/// reads all three to choose and Load the processor, and Owner must exist before
		/// CreateWriterFromBytes replaces Parent. encodedData is first set from base64Data, but
		/// CreateProcessor may overwrite it for modes of 6 and above.
		/// </summary>
		private void Initialize(int algName, byte[] data, string passPhrase, string subjectName, byte[] base64Data)
		{
			context.Column = algName;
			Data = Transcoder.Duplicate(data);
			Tag = passPhrase;
			context.Label = subjectName;
			encodedData = Transcoder.Duplicate(base64Data);
			context.Name = passPhrase;

			CreateProcessor();

			Parent = context.Owner.CreateWriterFromBytes(subjectName, base64Data);
			subject = subjectName;
			context.IsVisible = true;
		}

		/// <summary>
		/// Modes 11 and 12 always get AlgorithmInitializer. Otherwise a ready ChannelBase gives
		/// StreamProcessor for any mode. Without it, mode 0 or 1 gives HashProcessor, 2 or 3 gives
		/// EncryptProcessor, and any other value below 6, negatives included, throws 271.
		/// Everything else gets KeyBlobCodec. For example, mode 9 with non-empty Data and no ready
		/// channel gets KeyBlobCodec, and encodedData becomes a copy of Data.
		/// </summary>
		private void CreateProcessor()
		{
			if (context.Column == 11 || context.Column == 12)
			{
				context.Owner = new AlgorithmInitializer();
			}
			else if (ChannelBase.Ready)
			{
				context.Owner = new StreamProcessor();
			}
			else if (context.Column == 0 || context.Column == 1)
			{
				context.Owner = new HashProcessor();
			}
			else if (context.Column < 6)
			{
				if (context.Column == 3 || context.Column == 2)
					context.Owner = new EncryptProcessor();
				else
					throw new AppException(271, ByteStringFactory.Decode(null, 7, null, 755723236));
			}
			else
			{
				context.Owner = new KeyBlobCodec();
				// Modes 6 and 8, and empty Data, keep encodedData as passed in.
				if (!(Data.Length <= 0 || context.Column == 6 || context.Column == 8))
					encodedData = Transcoder.Duplicate(Data);
			}

			context.Owner.Load(context.Column, Data, Tag);
		}

		public IClientSession GetProcessor()
		{
			return context.Owner;
		}

		public bool IsEnabled()
		{
			return context.IsSelected;
		}

		public void SetEnabled(bool value)
		{
			context.IsSelected = value;
		}

		public byte[] GetData()
		{
			return Data;
		}

		public string GetName()
		{
			return Tag;
		}

		public int GetMode()
		{
			return context.Column;
		}

		/// <summary>
		/// Returns null when there is no processor, or when the result is not a CryptoRecord array.
		/// Processor exceptions are rethrown as AppException 274 with the original message
		/// appended.
		/// </summary>
		public CryptoRecord[] GetItems()
		{
			if (context.Owner != null)
			{
				try
				{
					return context.Owner.GetAttributes(Parent.GetCaption()) as CryptoRecord[];
				}
				catch (System.Exception ex)
				{
					throw new AppException(274, NodeListBase.JoinValues<string, string>(StringTable.DecodeString(5, null, 730695811), AppException.ExtractMessage(ex), 739, 727));
				}
			}
			return null;
		}

		/// <summary>
		/// A CryptoHelper.Counter of 1 selects the text form from GetPlainBytes; any other value
		/// selects LoadBytes.
		/// </summary>
		public byte[] GetOsMajorVersion()
		{
			if (CryptoHelper.Counter == 1) return this.GetPlainBytes();
			else return this.LoadBytes();
		}

		/// <summary>
		/// A non-empty cache is returned unchanged. Otherwise modes 13 and 10 store the parent
		/// payload as is, and other modes store it after Transcoder.Decrypt with a constant second
		/// argument. An empty payload in those other modes leaves the cache as it was, so the next
		/// call reads the parent again.
		/// </summary>
		public byte[] LoadBytes()
		{
			if (encodedData != null && encodedData.Length != 0)
				return encodedData;

			byte[] temp = this.ReadLineBreakText();
			if (context.Column == 13 || context.Column == 10)
				encodedData = temp;
			else if (temp.Length > 0)
				encodedData = Transcoder.Decrypt(temp, ErrorMessages.Decode(null, 1655472855, 4));

			return encodedData;
		}

		public byte[] GetPlainBytes()
		{
			return ResolveBytes(true);
		}

		/// <summary>
		/// A null parent gives empty bytes. A disabled parent with a payload gives a prefix, the
		/// payload converted through ReadStream with width 72, and a suffix. Otherwise encode=true
		/// tries ReadLabel and then falls back to ReadKey when that text is empty; with
		/// encode=false, ReadKey is used only if the initial default text counts as empty.
		/// </summary>
		public byte[] ResolveBytes(bool encode)
		{
			if (Parent == null)
				return RuntimeSettings.EmptyBytes;

			byte[] nativeCert = this.ReadLineBreakText();
			string text = CbcCipher.DecodeString(1, 's', 1103844205);

			if (!Parent.IsEnabled() && nativeCert != null && nativeCert.Length > 0)
			{
				text = NodeListBase.JoinValues<string, string>(CbcCipher.DecodeString(7, 'E', 1103844703), Transcoder.BytesToString(Transcoder.ReadStream(nativeCert, 0, nativeCert.Length, true, 72)), 826, 782);
				text = NodeListBase.JoinValues<string, string>(text, BlobReaderBase.Decode(1284319628, 0, null), 676, 656);
			}
			else
			{
				if (encode)
					text = this.ReadLabel();
				if (Transcoder.IsEmpty(text))
					text = this.ReadKey();
			}

			return Transcoder.GetBytesEncoded(text);
		}

		public byte[] ReadLineBreakText()
		{
			if (Parent == null) {
				return RuntimeSettings.EmptyBytes;
			}

			return Parent.GetPayload();
		}

		/// <summary>
		/// Returns a decoded default when the entry is missing or empty; otherwise it builds the
		/// key string from the entry's bytes.
		/// </summary>
		public string GetDecodedString()
		{
			byte[] cert = this.FindEntry(NativeHandle.DecodeString(1883255267, null, 1));
			if (cert == null || cert.Length <= 0)
				return CbcCipher.DecodeString(1, '¸', 1103844205);

			return CryptoHelper.BuildKey(cert);
		}

		/// <summary>
		/// Stores through AddEntry, so a disabled record throws 202 here.
		/// </summary>
		public void ApplyValue(string certString)
		{
			ListSerializer key = (ListSerializer)CryptoHelper.ParseRecord(certString);

			AddEntry(NativeHandle.DecodeString(1883255268, null, 6), key.GetBytes());
		}

		/// <summary>
		/// Linear scan in which the first matching display name wins. It returns empty bytes, not
		/// null, when there is no list or no match, and it returns the entry's own payload array.
		/// </summary>
		public byte[] FindEntry(string subject)
		{
			byte[] certData = RuntimeSettings.EmptyBytes;
			if (context.Style == null)
				this.EnsureList();

			if (context.Style != null) {
				for (int i = 0; i < context.Style.CountItems(); i++) {
					BinaryPayloadRecord potentialCert = (BinaryPayloadRecord)context.Style.GetItem(i);

					if (MessageDecoder.ValuesEqual<string, string>(subject, potentialCert.ToDisplayString(), 763, 661)) {
						certData = potentialCert.GetPayload();
						break;
					}
				}
			}

			return certData;
		}

		/// <summary>
		/// Throws 202 when disabled and returns silently when no list can be obtained. A matching
		/// entry has its payload replaced with certData as passed; a new entry is appended holding
		/// a copy.
		/// </summary>
		public void AddEntry(string subject, byte[] certData)
		{
			if (!context.IsSelected)
				throw new AppException(202, StringTable.DecodeString(5, null, 730695866));

			if (context.Style == null)
				this.EnsureList();

			if (context.Style == null)
				return;

			for (int i = 0; i < context.Style.CountItems(); i++) {
				BinaryPayloadRecord potentialCert = (BinaryPayloadRecord)context.Style.GetItem(i);

				if (MessageDecoder.ValuesEqual<string, string>(subject, potentialCert.ToDisplayString(), 989, 947)) {
					potentialCert.SetPayload(certData);
					return;
				}
			}

			LookupHelpers.AddOrLocate<ArrayList, object>(context.Style, new BinaryPayloadRecord(subject, Transcoder.Duplicate(certData), false), 'ƻ', 'Ƙ');
		}

		/// <summary>
		/// Fetched from the parent at most once while it succeeds. If the parent returns something
		/// that is not an ItemList, Style stays null and the next call tries again.
		/// </summary>
		public ItemList EnsureList()
		{
			if (context.Style == null && Parent != null)
			{
				context.Style = Parent.GetItems() as ItemList;
			}

			return context.Style;
		}

		public string BuildVersionText()
		{
			if (Parent != null)
				return Parent.GetKey();

			return CbcCipher.DecodeString(0, '\u0098', 1103844204);
		}

		public string GetDescription()
		{
			if (Parent != null)
				return Parent.GetTitle();

			return CbcCipher.DecodeString(3, '$', 1103844207);
		}

		public string GetSourceName()
		{
			if (Parent != null)
				return Parent.GetCode();

			return context.Label;
		}

		public string GetAlias()
		{
			if (Parent != null)
				return Parent.GetLabel();

			return CbcCipher.DecodeString(5, 'R', 1103844201);
		}

		public bool CheckValid()
		{
			if (context.Owner != null)
				return context.Owner.HasKey(Parent.GetCaption());

			return false;
		}

		public string ReadName()
		{
			if (CryptoHelper.Counter == 1)
				return this.ReadLabel();
			return this.ToDisplayString();
		}

		/// <summary>
		/// Needs a non-null Parent whenever a processor exists, since it reads Parent.GetCaption
		/// without a check.
		/// </summary>
		public string ToDisplayString()
		{
			if (context.Owner != null) {
				return context.Owner.ReadName(Parent.GetCaption(), context.Name);
			}

			return CbcCipher.DecodeString(7, 'Ã', 1103844203);
		}

		public string GetSubKey()
		{
			if (context.Owner != null)
				return context.Owner.ExtractText(context.Label, encodedData);

			return CbcCipher.DecodeString(8, 'É', 1103844196);
		}

		public string ReadLabel()
		{
			if (context.Owner != null && this.CheckValid())
				return CryptoHelper.KeyToXmlString(this, true);

			return CbcCipher.DecodeString(4, '´', 1103844200);
		}

		public string ReadKey()
		{
			if (context.Owner != null)
				return CryptoHelper.KeyToXmlString(this, false);

			return CbcCipher.DecodeString(7, 'Ö', 1103844203);
		}

		/// <summary>
		/// The result is cached in context.Line. The processor's state is tried first. If that is
		/// also -1, the parent's version text decides: null or a ComputeKey result of 0 gives 0,
		/// the two recognised strings give 1 or 2, and anything else gives 255. Without a processor
		/// it returns 0 and caches nothing.
		/// </summary>
		public int RunStateMachine()
		{
			if (context.Owner == null) {
				return 0;
			}

			if (context.Line == -1) {
				context.Line = context.Owner.GetState();

				if (context.Line == -1) {
					string versionStr = this.ReadVersionText();
					if (versionStr == null || ChunkWriter.ComputeKey<string>(versionStr, 'c', 101) == 0)
						context.Line = 0;
					else if (MessageDecoder.ValuesEqual<string, string>(versionStr, ErrorMessages.Decode(null, 1655473123, 8), 34, 76))
						context.Line = 1;
					else if (MessageDecoder.ValuesEqual<string, string>(versionStr, StringTable.DecodeString(1, null, 730696656), 557, 579))
						context.Line = 2;
					else
						context.Line = 255;
				}
			}

			return context.Line;
		}

		public string ReadVersionText()
		{
			if (Parent != null)
				return Parent.GetRegion();

			return CbcCipher.DecodeString(5, 'V', 1103844201);
		}

		public string GetAuxText()
		{
			if (Parent != null)
				return this.Parent.GetOwner();

			return CbcCipher.DecodeString(7, 'Ä', 1103844203);
		}

		/// <summary>
		/// Unlike the sibling getters, this has no null check on Parent.
		/// </summary>
		public string GetDisplayText()
		{
			return this.Parent.GetAlias();
		}

		/// <summary>
		/// Walks the masks from the high bit down, appending each set flag's name and putting a
		/// separator before every name after the first. For example, a usage of 0xA0 (128+32)
		/// yields FlagNames[0], a separator, then FlagNames[2]. A usage of 0 returns the decoded
		/// default text.
		/// </summary>
		public string BuildDescription()
		{
			int usages = this.ReadByteCount();

			string ret = CbcCipher.DecodeString(5, 'c', 1103844201);

			if (usages == 0)
				return ret;

			for (int i = 0; i < BitMasks.Length; i++)
			{
				if ((usages & BitMasks[i]) == BitMasks[i])
				{
					if (ChunkWriter.ComputeKey<string>(ret, 'Ɗ', 396) > 0)
						ret = NodeListBase.JoinValues<string, string>(ret, BlobReaderBase.Decode(1284319596, 0, null), 1020, 968);
					ret = NodeListBase.JoinValues<string, string>(ret, FlagNames[i], 798, 810);
				}
				usages &= ~BitMasks[i];
			}

			if (usages == 0)
				return ret;

			if (ChunkWriter.ComputeKey<string>(ret, '"', 36) > 0)
				ret = NodeListBase.JoinValues<string, string>(ret, BlobReaderBase.Decode(1284319595, 7, null), 744, 732);

			ret = ret + ExceptionText.Decode(typeof(ReplyFormatter), 2L, 2089788075, 6) + Transcoder.LongToText((long)usages, 4);

			return ret;
		}

		/// <summary>
		/// Throws 202 when disabled. Each split word is normalised and compared case-insensitively
		/// with FlagNames, and the matching masks are ORed together. Unknown words are ignored, and
		/// a total of 0 makes WriteValue remove the entry.
		/// </summary>
		public void ProcessItem(string value)
		{
			int flags = 0;

			if (!context.IsSelected)
				throw new AppException(202, StringTable.DecodeString(4, value, 730695867));

			string[] words = (string[])Transcoder.SplitText(value, ErrorMessages.Lookup(null, 92633085, 4));

			for (int i = 0; i < words.Length; i++)
			{
				string valu = RasNative.NormalizeEntryName<string>(words[i], 'ɂ', 599) as string;

				for (int ext = 0; ext < FlagNames.Length; ext++)
				{
					if (Transcoder.EqualsIgnoreCase(valu, FlagNames[ext]))
						flags |= BitMasks[ext];
				}
			}

			this.WriteValue(flags);
		}

		/// <summary>
		/// Returns 0 when the entry is missing or empty. Otherwise it decodes the entry through
		/// TabPageLocator and keeps only the low 8 bits, so the result is always between 0 and 255.
		/// </summary>
		public int ReadByteCount()
		{
			byte[] arr = this.FindEntry(ArgumentHelper.Decode(null, 5, 1027069703));
			if (arr == null || arr.Length == 0)
				return 0;

			TabPageLocator bin = new TabPageLocator();
			bin.Load(arr);

			int retval = Transcoder.ReadInt32Default(bin.Value, 0, bin.Value.Length);

			return retval & 0xFF;
		}

		/// <summary>
		/// Throws 202 when disabled. A value of zero or less removes the first matching entry, if
		/// there is one. A positive value is encoded by EncodeInt with width 2, wrapped by
		/// TabPageLocator and stored through AddEntry.
		/// </summary>
		public void WriteValue(int newkeyusage)
		{
			if (!context.IsSelected)
				throw new AppException(202, StringTable.DecodeString(7, null, 730695864));

			if (newkeyusage <= 0)
			{
				if (context.Style == null)
					this.EnsureList();

				if (context.Style != null)
				{
					for (int i = 0; i < context.Style.CountItems(); i++) {
						BinaryPayloadRecord potentialCert = (BinaryPayloadRecord)context.Style.GetItem(i);

						if (MessageDecoder.ValuesEqual<string, string>(ArgumentHelper.Decode(null, 1, 1027069699), potentialCert.ToDisplayString(), 585, 551))
						{
							context.Style.RemoveItemAt(i);
							break;
						}
					}
				}
				return;
			}

			TabPageLocator oset = new TabPageLocator();
			oset.Value = Transcoder.EncodeInt(newkeyusage, 2);
			AddEntry(ArgumentHelper.Decode(null, 7, 1027069701), oset.Encode());
		}

		/// <summary>
		/// Uses a direct cast, so a lookup result of another type throws rather than returning
		/// null, unlike GetParent, which uses as.
		/// </summary>
		public OwnerRecord GetOwner()
		{
			if (context.Owner == null)
				return null;
			return (OwnerRecord)context.Owner.FindKey(Parent.GetCaption(), context.Name);
		}

		public Item GetParent()
		{
			if (context.Owner == null)
				return null;
			return context.Owner.FindKeyEntry(context.Label, encodedData) as Item;
		}

		/// <summary>
		/// Reports the parent's enabled flag, and false when there is no parent.
		/// </summary>
		public bool HasContent()
		{
			if (Parent == null)
			{
				return false;
			}

			return Parent.IsEnabled();
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the same context object, Parent and byte
		/// arrays, and changes made through either copy are seen by both.
		/// </summary>
		public override object Clone()
		{
			return MemberwiseClone();
		}
		#endregion
	}

}
