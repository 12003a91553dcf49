/*
 * Manages certificate-store settings and produces text listings of store names and certificates.
 * Settings are read and written either through the typed accessors or through Describe, which
 * matches a setting name and either returns the current value or applies a new one; names it does
 * not match go to the base class. Each export method first replaces the shared StringWriter
 * output, and only then fills it: store names come from the native CertEnumSystemStore callback or
 * from registry subkeys, and certificates come from an archive picked by state that calls back
 * into this object. The Raise methods send each item to the ICertmgrEvents handler when one exists
 * and otherwise write a formatted line into output, so they expect an export to have created
 * output first.
 */
using System;
using System.IO;
using nsoftware.core;
using Microsoft.Win32;

namespace Ciphers
{
	internal sealed class CertificateClient : WriterBase
	{
		// Private fields (e.g. for properties)
		private NativeMethods.NativeCallback storeCallback;
		/// <summary>
		/// Reset sets this to null right after the constructor assigns it, so every writer-backed
		/// branch in Describe checks for null.
		/// </summary>
		private BinderItemRecord writer;
		private int mode;
		private int publicExponent;
		/// <summary>
		/// Used only by CreateArchive to choose which archive type to build, and also passed on to
		/// that archive's Update.
		/// </summary>
		private int state;
		private int validityDays;
		private string storePath;
		private string subject;
		private string defaultText;
		private byte[] data;
		private string[] storeNames;
		// Private fields: others
		private StringWriter output;
		/// <summary>
		/// Non-null only when the constructor's first argument implements ICertmgrEvents.
		/// </summary>
		private ICertmgrEvents events;
		/// <summary>
		/// Holds several settings: Index is the buffer size, Label is the password and Value is the
		/// label, alongside Title, Tag, Key, IsActive and Owner.
		/// </summary>
		private NodeBase.ParseState settings;

		// Constructor
		internal CertificateClient(object e, object p) : base(p)
		{
			// Must exist before any of its members are assigned below.
			settings = new NodeBase.ParseState();
			writer = new BinderItemRecord();
			settings.Owner = new RecordList();
			settings.Index = 1024;
			mode = 3;
			base.Depth = 0;
			publicExponent = 0;
			state = 0;
			validityDays = 365;
			settings.Title = ConstantsB.GetString(1038540413, null, null, 3);
			Name = ConstantsB.GetString(1038540406, null, null, 8);
			storePath = ConstantsB.GetString(1038540409, null, null, 7);
			settings.Label = ConstantsF.GetString(968021729, 5, 25);
			subject = ConstantsB.GetString(1038540408, null, null, 6);
			settings.Tag = ConstantsB.GetString(1038540413, null, null, 3);
			defaultText = ConstantsB.GetString(1038540414, null, null, 0);
			settings.Value = StringDecoder.DecryptString(1856255937, 11L, 1, null);
			settings.IsActive = false;
			data = ArrayCodec.ToBytes(CharCodec.GetString('\u0015', 1302887282, 4));
			storeNames = new string[1];
			storeNames[0] = ConstantsB.GetString(1038540409, null, null, 7);
			output = null;
			events = null;
			settings.Key = ConstantsB.GetString(1038540415, null, null, 1);
			if (e is ICertmgrEvents)
			{
				events = (ICertmgrEvents) e;
			}
			storeCallback = new NativeMethods.NativeCallback(EnumStoreCallback);
			// Reset overwrites several values assigned above: Depth becomes 1, publicExponent
			// becomes 65537, writer becomes null, and data, subject, Tag, Name and storePath are
			// replaced.
			Reset();
		}

		// Public methods (i.e., the API itself)
		internal void SetWriter(BinderItemRecord e)
		{
			writer = e;
			// A null writer leaves Owner as it was, so at construction Owner keeps the RecordList
			// from the constructor.
			if (e != null)
			{
				settings.Owner = e.EnsureEntries() as RecordList;
			}
		}

		internal void SetState(int e)
		{
			state = e;
		}

		internal int GetState()
		{
			int e;
			 e = state; return e;
		}

		internal void SetData(byte[] e)
		{
			// A null array fails at e.Length before SetDataRange is reached.
			SetDataRange(e, 0, e.Length);
		}

		internal void SetDataRange(byte[] e, int p, int length)
		{
			// data is replaced by the result of ArrayCodec.Copy over length bytes, starting at
			// offset p.
			data = ArrayCodec.Copy(e, p, length);
		}

		internal byte[] GetData()
		{
			byte[] e;
			 e = (byte[]) data; return e;
		}

		internal void SetSubject(string e)
		{
			subject = e;
		}

		internal string GetSubject()
		{
			string e;
			 e = (string) subject; return e;
		}

		internal int GetValidityDays()
		{
			int e;
			 e = validityDays; return e;
		}

		internal void SetValidityDays(int e)
		{
			validityDays = e;
		}

		internal int GetBufferSize()
		{
			int e;
			 e = settings.Index; return e;
		}

		internal void SetBufferSize(int e)
		{
			settings.Index = e;
		}

		internal int GetLevel()
		{
			int e;
			 e = base.Depth; return e;
		}

		internal void SetLevel(int e)
		{
			// Only 1 and 2 pass; any other value throws DecodeException 202 and leaves Depth
			// unchanged. The constructor's 0 is never accepted here.
			if (e != 2 && e != 1)
			{
				throw new DecodeException(202, Sha224Algorithm.DecodeString(5, 668913852, null, null));
			}
			base.Depth = e;
		}

		internal string GetLabel()
		{
			string e;
			 // The label is stored in settings.Value, because settings.Label holds the password.
			 e = (string) settings.Value; return e;
		}

		internal void SetLabel(string e)
		{
			settings.Value = e;
		}

		internal void SetStorePath(string e)
		{
			// Null is replaced by a constant before normalization, so storePath is never set from
			// a null.
			if (e == null)
			{
				e = ConstantsB.GetString(1038540412, null, null, 2);
			}
			storePath = ArrayCodec.Normalize(8, e);
		}

		internal void SetPassword(string e)
		{
			// As with SetStorePath, a null password is stored as a constant string instead.
			settings.Label = (e != null) ? e : ConstantsB.GetString(1038540410, null, null, 4);
		}

		internal string GetPassword()
		{
			string e;
			 e = (string) settings.Label; return e;
		}

		// Protected methods, i.e. config properties
		protected internal override string Describe(Reader e)
		{
			bool wasReady;
			// Each branch handles one setting name: a query returns the current value, and
			// anything else applies the reader's value and falls through to the shared return at
			// the end.
			if (e.Matches(ConstantsB.GetString(1038539673, null, null, 1)))
			{
				if (e.IsQuery())
				{
					return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540413, null, null, 3), (object) GetValidityDays(), 223, 193);
				}
				SetValidityDays(e.GetIntValue());
			}
			else if (e.Matches(SecureChannel.LookupString(262694283, 0, '\u008F', typeof(RasCredentialLayout))))
			{
				if (e.IsQuery())
				{
					return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540409, null, null, 7), (object) GetBufferSize(), 69, 91);
				}
				SetBufferSize(e.GetIntValue());
			}
			else if (e.Matches(StringDecoder2.DecodeString(0, 10, 711961899)))
			{
				if (e.IsQuery())
				{
					return GetLabel();
				}
				SetLabel(e.GetStringValue());
			}
			else if (e.Matches(Sha224Algorithm.DecodeString(5, 668913757, null, null)))
			{
				if (e.IsQuery())
				{
					return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540406, null, null, 8), (object) GetLevel(), 911, 913);
				}
				SetLevel(e.GetIntValue());
			}
			else if (e.Matches(ConstantsE.GetString(1335962979, 5, null)))
			{
				// This setting can only be queried. A set, or a query made while writer is null,
				// is ignored and returns the shared constant.
				if (e.IsQuery() && writer != null)
				{
					return writer.GetPath();
				}
			}
			else if (e.Matches(ConstantsF.GetString(968020536, 0, 9)))
			{
				if (e.IsQuery())
				{
					return ArrayCodec.Join(storeNames, ConstantsF.GetString(968020497, 7, 28));
				}
				// Replaces the whole store-name array and does not append to it.
				storeNames = ArrayCodec.Split(e.GetStringValue(), ConstantsF.GetString(968020503, 1, 26), true);
			}
			else if (e.Matches(SecureChannel.LookupString(262694332, 7, 'T', typeof(nsoftware.ZenviRio.IUIData))))
			{
				if (e.IsQuery())
				{
					return settings.Title;
				}
				settings.Title = e.GetStringValue();
			}
			else if (e.Matches(ConstantsB.GetString(1038539752, null, null, 7)))
			{
				if (e.IsQuery())
				{
					return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540414, null, null, 0), (object) mode, 801, 831);
				}
				mode = e.GetIntValue();
			}
			else if (e.Matches(Sha224Algorithm.DecodeStringWithKey(13L, 1, 882166089, 11)))
			{
				if (e.IsQuery())
				{
					return GetPassword();
				}
				SetPassword(e.GetStringValue());
			}
			else if (e.Matches(ConstantsB.GetString(1038539712, null, null, 2)))
			{
				if (e.IsQuery())
				{
					return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540414, null, null, 0), (object) settings.IsActive, 469, 459);
				}
				settings.IsActive = e.GetBoolValue();
			}
			else if (e.Matches(Sha224Algorithm.DecodeStringWithKey(7L, 4, 882166059, 3)))
			{
				if (e.IsQuery())
				{
					return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540415, null, null, 1), (object) CryptoHelper2.Position, 171, 181);
				}
				CryptoHelper2.Position = e.GetIntValue();
			}
			else if (e.Matches(StringDecoder2.DecodeString(0, 5, 711961901)))
			{
				if (e.IsQuery())
				{
					return settings.Key;
				}
				// A raw value that is not a string makes Key null.
				settings.Key = e.GetRawValue() as string;
			}
			else if (e.Matches(SecureChannel.LookupString(262694309, 0, 'l', typeof(ResultCode))))
			{
				if (e.IsQuery())
				{
					if (writer != null)
					{
						return TeaTransform.Concatenate<object, object>(ConstantsB.GetString(1038540413, null, null, 3), (object) writer.GetEntryCount(), 746, 756);
					}
					return StringDecoder.DecryptString(1856254812, 13L, 1, null);
				}
				if (writer != null)
				{
					// The writer's ready flag is forced to true for the update and then restored
					// in finally, even if UpdateEntries throws. With no writer, a set does
					// nothing.
					wasReady = writer.IsReady();
					try
					{
						writer.SetReady(true);
						writer.UpdateEntries(e.GetIntValue());
					}
					finally
					{
						writer.SetReady(wasReady);
					}
				}
			}
			else if (e.Matches(CharCodec.GetString('Ô', 1302887180, 1)))
			{
				if (e.IsQuery())
				{
					if (writer != null)
					{
						return writer.GetFormatted();
					}
					return ConstantsB.GetString(1038540406, null, null, 8);
				}
				if (writer != null)
				{
					wasReady = writer.IsReady();
					try
					{
						writer.SetReady(true);
						writer.SetFormatted(e.GetStringValue());
					}
					finally
					{
						writer.SetReady(wasReady);
					}
				}
			}
			else if (e.Matches(Sha224Algorithm.DecodeStringWithKey(12L, 2, 882166033, 11)))
			{
				if (e.IsQuery())
				{
					if (writer != null)
					{
						return writer.GetText();
					}
					return ConstantsB.GetString(1038540406, null, null, 8);
				}
				if (writer != null)
				{
					wasReady = writer.IsReady();
					try
					{
						writer.SetReady(true);
						writer.SetSource(e.GetStringValue());
					}
					finally
					{
						writer.SetReady(wasReady);
					}
				}
			}
			else if (e.Matches(StringDecoder.DecryptString(1856255794, 13L, 7, null)) && e.IsQuery())
			{
				if (writer != null)
				{
					return writer.GetNote();
				}
				return ConstantsB.GetString(1038540411, null, null, 5);
			}
			else if (e.Matches(CharCodec.GetString('ù', 1302887177, 8)) && e.IsQuery())
			{
				// The result ends in False whenever writer is null.
				return string.Concat((object) ConstantsB.GetString(1038540412, null, null, 2), (object) (writer != null && writer.IsActive()));
			}
			else
			{
				return base.Describe(e);
			}
			// Returned after a set has been applied, and after a query-only branch that produced
			// nothing.
			return ConstantsB.GetString(1038540412, null, null, 2);
		}

		// Private methods (i.e., miscellaneous processing)
		private void Reset()
		{
			defaultText = ConstantsB.GetString(1038540413, null, null, 3);
			publicExponent = 65537;
			base.Depth = 1;
			SetWriter(null);
			state = 0;
			data = ArrayCodec.ToBytes(CharCodec.GetString('#', 1302887283, 5));
			subject = ConstantsB.GetString(1038540415, null, null, 1);
			settings.Tag = ConstantsB.GetString(1038540415, null, null, 1);
			Name = ConstantsB.GetString(1038540409, null, null, 7);
			string prefix = ConstantsB.GetString(1038540412, null, null, 2);
			// The store path is a constant prefix followed by a value TextScanner.GetTicks derives
			// from this timestamp, passed through SetStorePath's normalization.
			DateTime e = CipherStubs.GetTimestamp(398, 'Ǝ');
			SetStorePath(string.Concat((object) prefix, (object) TextScanner.GetTicks(ref e, 'ͩ', 802)));
		}

		internal string ExportCurrentUser()
		{
			output = new StringWriter();
			// WriterBase.AutoFlush decides between native enumeration and reading the registry.
			if (WriterBase.AutoFlush)
			{
				// The 65536 here and the 131072 in ExportLocalMachine pair with
				// Registry.CurrentUser and Registry.LocalMachine in the registry branches.
				if (!NativeMethods.CertEnumSystemStore(65536, IntPtr.Zero, IntPtr.Zero, storeCallback))
				{
					// RethrowPending runs first. The generic DecodeException 279 is reached only
					// if RethrowPending returns normally.
					RethrowPending();
					throw new DecodeException(279, (string) StreamProcessor2.FormatString<string, object>(ConstantsF.GetString(968020509, 7, 16), ServiceHelper.GetLabel(), 164, 133));
				}
			}
			else
			{
				ReadStoreNames(Registry.CurrentUser);
			}
			// The as cast gives null if FormatValue returns something other than a string.
			return ChannelFactory.FormatValue<object>(output, 'Œ', 'ę') as string;
		}

		internal string ExportLocalMachine()
		{
			output = new StringWriter();
			if (WriterBase.AutoFlush)
			{
				if (!NativeMethods.CertEnumSystemStore(131072, IntPtr.Zero, IntPtr.Zero, storeCallback))
				{
					RethrowPending();
					throw new DecodeException(279, (string) StreamProcessor2.FormatString<string, object>(ConstantsF.GetString(968020507, 1, 11), ServiceHelper.GetLabel(), 631, 598));
				}
			}
			else
			{
				ReadStoreNames(Registry.LocalMachine);
			}
			return ChannelFactory.FormatValue<object>(output, 'ć', 'Ō') as string;
		}

		private void ReadStoreNames(RegistryKey e)
		{
			RegistryKey storesKey = ReportReader.OpenSubKey<string, RegistryKey>(e, Sha224Algorithm.DecodeString(7, 668913737, null, null), 329, 'ħ') as RegistryKey;
			// If the subkey is missing, nothing is added and the export returns its freshly
			// created, empty output.
			if (storesKey == null)
			{
				return;
			}
			string[] names = RegistryHelper.GetNames<RegistryKey>(storesKey, 566, 623) as string[];
			for (int i = 0; i < names.Length; i++)
			{
				string name = (string) ArrayCodec.CleanName(names[i]);
				// Names read from the registry go through the same AddStoreName path as names from
				// the native callback.
				AddStoreName(name);
			}
		}

		internal string ExportCertificates()
		{
			output = new StringWriter();
			IArchive archive = CreateArchive();
			try
			{
				// Apply receives this object so the archive can call the Raise methods, which
				// write into the output created just above. Close runs in finally even if Apply
				// throws.
				archive.Apply(this);
			}
			finally
			{
				archive.Close();
			}
			// Unlike the store exports, this is a direct cast and throws if the result is not a
			// string.
			return (string) ChannelFactory.FormatValue<object>(output, ',', 'g');
		}

		private IArchive CreateArchive()
		{
			object e = null;
			// The order of these checks matters. States 11 and 12 win even when AutoFlush is set,
			// and AutoFlush overrides every other state. For example, state 7 without AutoFlush
			// gives BooleanSerializer, while states 4, 5 and negative values throw DecodeException
			// 271.
			if (state == 11 || state == 12)
			{
				e = new StreamDecoder3();
			}
			else if (WriterBase.AutoFlush)
			{
				e = new ByteArraySerializer();
			}
			else if (state == 0 || state == 1)
			{
				e = new ObjectSerializer();
			}
			else if (state >= 6)
			{
				e = new BooleanSerializer();
			}
			else if (state == 3 || state == 2)
			{
				e = new DateSerializer();
			}
			else
			{
				throw new DecodeException(271, ConstantsE.GetString(1335962894, 5, null));
			}
			((IArchive) e).Update(state, data, subject);
			return (IArchive) e;
		}

		// Start of embedded event invokers (for internal use)
		private bool EnumStoreCallback(IntPtr storeHandle, uint flags, IntPtr storeInfo, IntPtr reserved, IntPtr argument)
		{
			AddStoreName(HandleHelper.PtrToString(storeHandle, 385, 'Ǚ'));
			// CertEnumSystemStore stops enumerating once the callback returns false, which happens
			// here as soon as PendingError is set.
			return PendingError == null;
		}

		internal void RaiseCertChain(byte[] encoded, string subjectText, string issuer, string serial, int status, int info)
		{
			// Each item goes either to the handler or to output, never both. The encoded bytes are
			// not written in the text form.
			if (this.events != null)
			{
				this.events.FireCertChain(encoded, subjectText, issuer, serial, status, info);
			}
			else
			{
				object[] args = new object[] { subjectText, issuer, serial, status, info };
				ChecksumReader.WriteFormat<string, TextWriter>(output, StringDecoder.DecryptString(1856255851, 3L, 6, null), args, 172, 161);
			}
		}

		internal void RaiseCertList(byte[] encoded, string subjectText, string issuer, string serial, bool hasKey)
		{
			if (this.events != null)
			{
				this.events.FireCertList(encoded, subjectText, issuer, serial, hasKey);
			}
			else
			{
				object[] args = new object[] { subjectText, issuer, serial, hasKey };
				ChecksumReader.WriteFormat<string, TextWriter>(output, StringDecoder2.DecodeString(3, 13, 711961879), args, 512, 525);
			}
		}

		internal void RaiseKeyList(string container, int keyType, string algorithm, int keyLength)
		{
			if (this.events != null)
			{
				// Unlike the other Raise methods, a key is written to output even when a handler
				// also received it.
				this.events.FireKeyList(container, keyType, algorithm, keyLength);
			}
			object[] args = new object[] { container, keyType, algorithm, keyLength };
			ChecksumReader.WriteFormat<string, TextWriter>(output, StringDecoder2.DecodeString(7, 15, 711961875), args, 14, 3);
		}

		public override void Emit(int e, string p)
		{
			// Errors reach only the handler. Without one, nothing is recorded.
			if (this.events != null)
			{
				this.events.FireError(e, p);
			}
		}

		internal void AddStoreName(string e)
		{
			if (this.events != null)
			{
				this.events.FireStoreList(e);
			}
			// Each store name goes to the handler, if present, and is also always written to
			// output.
			LineLogger.WriteMessage<string, TextWriter>(output, e, 235, 183);
		}

		internal sealed class WordBuffer
		{
			/// <summary>
			/// Starts as null, since the constructor assigns nothing.
			/// </summary>
			internal uint[] Words;

			internal WordBuffer()
			{
			}
		}
	}
}
