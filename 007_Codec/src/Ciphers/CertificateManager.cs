/*
 * Holds the settings for a certificate-management session and runs listing or certificate
 * operations whose results are collected as text. Each operation (ReadCurrentUserSetting,
 * ReadLocalMachineSetting, RunCertOperation) first replaces state.Output with a new StringWriter.
 * The On... callbacks then raise the matching event on the optional events sink and append a line
 * to that writer, and the operation returns the collected text. ReadSettings is a keyed get/set
 * dispatcher over the same fields and hands unknown keys to the base class. CreateProvider chooses
 * a provider type from stateCode and ProtocolBase.isOpen.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Ciphers
{
	internal sealed class CertificateManager : ProtocolBase
	{
		/// <summary>
		/// Bound to OnStoreFound once in the constructor and passed to TryCreateContext by both
		/// store-reading methods. Keeping it in a field keeps the delegate reachable for as long as
		/// the manager lives.
		/// </summary>
		private NativeLoader.StoreCallback storeCallback;

		private CacheList cache;

		private int level;

		private int stateCode;

		private string configText;

		private string reservedText;

		private string issuerName;

		private string keyText;

		private string formatText;

		private string containerName;

		private bool flag;

		private byte[] certificateBytes;

		private string[] storeNames;

		/// <summary>
		/// Shared bag read by the providers and callbacks: certificate, key size, options,
		/// exponent, password, validity, the event sink and the current output writer.
		/// </summary>
		private ArrayCopyHelper.CertState state;

		/// <summary>
		/// If events does not implement the events interface, state.Events stays null and the
		/// callbacks only write to the output. ResetDefaults runs last and replaces several values
		/// set here: Options 0 becomes 1, Exponent 0 becomes 65537, and the certificate becomes
		/// null. It also resets certificateBytes, label, keyText, reservedText, formatText and the
		/// password. Key size 1024, level 3 and validity 365 keep the constructor's values.
		/// </summary>
		internal CertificateManager(object events, object owner) : base(owner)
		{
			state = new ArrayCopyHelper.CertState();
			// ResetDefaults later calls SetCertificate(null), which discards this certificate.
			// Because a null certificate does not replace the cache, the CacheList created on the
			// next line survives.
			state.Certificate = new CertificateInfo();
			cache = new CacheList();
			state.KeySize = 1024;
			level = 3;
			state.Options = 0;
			state.Exponent = 0;
			stateCode = 0;
			state.ValidityDays = 365;
			configText = MessageFormatter.GetText(15, '$', 400652103, 3);
			reservedText = MessageFormatter.GetText(10, '\u009F', 400652100, 0);
			state.Password = MessageFormatter.GetText(6, '|', 400652103, 3);
			issuerName = ResourceLookup.GetString(5, 2, typeof(LabelTable), 54518079);
			label = MessageFormatter.GetText(8, 'Ù', 400652101, 1);
			keyText = MessageFormatter.GetText(4, '#', 400652102, 2);
			formatText = MessageFormatter.GetText(10, '\u009D', 400652102, 2);
			containerName = EnvironmentText.GetText(1064110471, 4, null);
			flag = false;
			certificateBytes = ControlNames.ParseBytes(ResourceLookup.GetString(12, 3, typeof(KeyTable), 54519036));
			storeNames = new string[] { MessageFormatter.GetText(4, '\u000E', 400652096, 4) };
			state.Output = null;
			state.Events = null;
			state.ExtraText = MessageFormatter.GetText(7, '\u00AD', 400652102, 2);
			if (events is nsoftware.core.ICertmgrEvents)
			{
				state.Events = (nsoftware.core.ICertmgrEvents)events;
			}
			storeCallback = new NativeLoader.StoreCallback(this.OnStoreFound);
			this.ResetDefaults();
		}

		/// <summary>
		/// A null certificate clears state.Certificate but keeps the previous cache. Only a
		/// non-null certificate replaces cache with its own.
		/// </summary>
		internal void SetCertificate(CertificateInfo certificate)
		{
			state.Certificate = certificate;
			if (certificate != null)
			{
				cache = certificate.GetCache();
			}
		}

		internal void SetStateCode(int value)
		{
			stateCode = value;
		}

		internal int GetStateCode()
		{
			return stateCode;
		}

		/// <summary>
		/// A null array fails at value.Length before ImportCertificate is reached.
		/// </summary>
		internal void SetCertificateBytes(byte[] value)
		{
			this.ImportCertificate(value, 0, value.Length);
		}

		internal void ImportCertificate(byte[] buffer, int offset, int length)
		{
			certificateBytes = ControlNames.CopyBytes(buffer, offset, length);
		}

		internal byte[] GetCertificateBytes()
		{
			return certificateBytes;
		}

		internal void SetKeyLabel(string value)
		{
			label = value;
		}

		internal string GetKeyLabel()
		{
			return label;
		}

		internal int GetValidityDays()
		{
			return state.ValidityDays;
		}

		internal void SetValidityDays(int value)
		{
			state.ValidityDays = value;
		}

		internal int GetKeySize()
		{
			return state.KeySize;
		}

		internal void SetKeySize(int value)
		{
			state.KeySize = value;
		}

		internal int GetOptions()
		{
			return state.Options;
		}

		/// <summary>
		/// Only 1 and 2 are accepted. Any other value, such as 0, throws CacheException 202 and
		/// leaves the current Options unchanged.
		/// </summary>
		internal void SetOptions(int value)
		{
			if (value == 2 || value == 1)
			{
				state.Options = value;
				return;
			}
			throw new CacheException(202, BufferReader.DecodeKeyedString(null, 1881471416, null, 2));
		}

		internal string GetContainerName()
		{
			return containerName;
		}

		internal void SetContainerName(string value)
		{
			containerName = value;
		}

		/// <summary>
		/// A null value is replaced by a fixed default text. Only the result of Transform(8, ...)
		/// is stored, never the raw argument.
		/// </summary>
		internal void SetPassword(string value)
		{
			if (value == null)
			{
				value = MessageFormatter.GetText(8, 'ð', 400652099, 7);
			}
			state.Password = ControlNames.Transform(8, value);
		}

		/// <summary>
		/// A null value is replaced by a fixed text, so GetIssuerName never returns a null set
		/// through here.
		/// </summary>
		internal void SetIssuerName(string value)
		{
			issuerName = value != null ? value : MessageFormatter.GetText(2, 'ý', 400652100, 0);
		}

		internal string GetIssuerName()
		{
			return issuerName;
		}

		/// <summary>
		/// Each branch matches one key. A query returns the current value as text; otherwise the
		/// value read from settings is applied, and control reaches the common return at the end.
		/// Unmatched keys go to base.ReadSettings.
		/// </summary>
		protected internal override string ReadSettings(MessageFormatter settings)
		{
			CertificateInfo certificate;
			if (settings.IsKey(MessageFormatter.GetText(10, '\u0099', 400650998, 8)))
			{
				if (settings.IsQuery())
				{
					return ValueText.Format<object>(this.GetValidityDays(), '\u0380', 952);
				}
				this.SetValidityDays(settings.ReadInt());
			}
			else if (settings.IsKey(ControlHelper.GetText(10, 3, null, 1474339596)))
			{
				if (settings.IsQuery())
				{
					return ValueText.Format<object>(this.GetKeySize(), 'ˢ', 730);
				}
				this.SetKeySize(settings.ReadInt());
			}
			else if (settings.IsKey(ResourceStrings.Get(1595532308, null, 2)))
			{
				if (settings.IsQuery())
				{
					return this.GetContainerName();
				}
				this.SetContainerName(settings.ReadString());
			}
			else if (settings.IsKey(AesCipher.DecodeString(null, 864263470, 7)))
			{
				if (settings.IsQuery())
				{
					return ValueText.Format<object>(this.GetOptions(), '^', 102);
				}
				this.SetOptions(settings.ReadInt());
			}
			else if (settings.IsKey(BufferReader.DecodeTableString(1935162434, 7, null)))
			{
				// This key is read-only. A set, or a query with no certificate, changes nothing
				// and falls through to the common return.
				if (settings.IsQuery() && state.Certificate != null)
				{
					return state.Certificate.GetSummary();
				}
			}
			else if (settings.IsKey(ErrorMessages.Get(3, 6, 434739485)))
			{
				if (settings.IsQuery())
				{
					return ControlNames.Join(storeNames, ErrorMessages.Get(7, 6, 434739959));
				}
				storeNames = ControlNames.Split(settings.ReadString(), ErrorMessages.Get(15, 6, 434739959), true);
			}
			else if (settings.IsKey(ResourceLookup.GetString(22, 8, typeof(SettingTable), 54519050)))
			{
				if (settings.IsQuery())
				{
					return configText;
				}
				configText = settings.ReadString();
			}
			else if (settings.IsKey(ControlHelper.GetText(8, 7, null, 1474339608)))
			{
				if (settings.IsQuery())
				{
					return ValueText.Format<object>(level, 'ϑ', 1001);
				}
				level = settings.ReadInt();
			}
			else if (settings.IsKey(BufferReader.DecodeKeyedString(null, 1881471451, null, 6)))
			{
				if (settings.IsQuery())
				{
					return this.GetIssuerName();
				}
				this.SetIssuerName(settings.ReadString());
			}
			else if (settings.IsKey(EnvironmentText.GetText(1064110500, 8, null)))
			{
				if (settings.IsQuery())
				{
					return ValueText.Format<object>(flag, 'ȹ', 513);
				}
				flag = settings.ReadBool();
			}
			else if (settings.IsKey(MessageFormatter.GetText(5, 'S', 400650978, 1)))
			{
				if (settings.IsQuery())
				{
					return ValueText.Format<object>(SharedSettings.Level, 'Ŧ', 350);
				}
				// Writes SharedSettings.Level, not a field of this manager, so the change is not
				// tied to this instance.
				SharedSettings.Level = settings.ReadInt();
			}
			else if (settings.IsKey(ErrorMessages.Get(0, 0, 434739965)))
			{
				if (settings.IsQuery())
				{
					return state.ExtraText;
				}
				state.ExtraText = settings.ReadText();
			}
			else if (settings.IsKey(ResourceStrings.Get(1595532309, null, 5)))
			{
				certificate = state.Certificate;
				if (settings.IsQuery())
				{
					return certificate != null ? ValueText.Format<object>(certificate.GetFlags(), '\u0315', 813) : ErrorMessages.Get(3, 8, 434741150);
				}
				// Editable is forced true only for the duration of SetFlags. The finally block
				// restores the earlier value even if ReadInt or SetFlags throws. With no
				// certificate, the set is silently ignored.
				if (certificate != null)
				{
					bool editable = certificate.IsEditable();
					try
					{
						certificate.SetEditable(true);
						certificate.SetFlags(settings.ReadInt());
					}
					finally
					{
						certificate.SetEditable(editable);
					}
				}
			}
			else if (settings.IsKey(ResourceStrings.Get(1595532346, null, 5)))
			{
				certificate = state.Certificate;
				if (settings.IsQuery())
				{
					return certificate != null ? certificate.GetPrimaryText() : MessageFormatter.GetText(13, '-', 400652097, 5);
				}
				if (certificate != null)
				{
					bool editable = certificate.IsEditable();
					try
					{
						certificate.SetEditable(true);
						certificate.SetPrimaryText(settings.ReadString());
					}
					finally
					{
						certificate.SetEditable(editable);
					}
				}
			}
			else if (settings.IsKey(ResourceStrings.Get(1595532337, null, 2)))
			{
				certificate = state.Certificate;
				if (settings.IsQuery())
				{
					return certificate != null ? certificate.GetSecondaryText() : MessageFormatter.GetText(10, '\t', 400652101, 1);
				}
				if (certificate != null)
				{
					bool editable = certificate.IsEditable();
					try
					{
						certificate.SetEditable(true);
						certificate.SetSecondaryText(settings.ReadString());
					}
					finally
					{
						certificate.SetEditable(editable);
					}
				}
			}
			else if (settings.IsKey(ResourceStrings.Get(1595532355, null, 2)) && settings.IsQuery())
			{
				return state.Certificate != null ? state.Certificate.GetDisplayText() : MessageFormatter.GetText(1, '\u0092', 400652108, 8);
			}
			else if (settings.IsKey(ResourceStrings.Get(1595532392, null, 2)) && settings.IsQuery())
			{
				// Reports false when there is no certificate, so the result is always "True" or
				// "False".
				bool enabled = state.Certificate != null ? state.Certificate.IsEnabled() : false;
				return string.Concat((object)enabled);
			}
			else
			{
				return base.ReadSettings(settings);
			}
			// Common result for every successful set and for branches that return nothing of their
			// own.
			return MessageFormatter.GetText(1, 'I', 400652099, 7);
		}

		/// <summary>
		/// Called from the constructor. Returns the manager to a known state: no certificate,
		/// stateCode 0, Options 1 and Exponent 65537.
		/// </summary>
		private void ResetDefaults()
		{
			formatText = MessageFormatter.GetText(11, '¹', 400652099, 7);
			state.Exponent = 65537;
			state.Options = 1;
			this.SetCertificate(null);
			stateCode = 0;
			certificateBytes = ControlNames.ParseBytes(ResourceLookup.GetString(3, 2, typeof(DefaultTable), 54519037));
			label = MessageFormatter.GetText(7, 'a', 400652101, 1);
			keyText = MessageFormatter.GetText(12, 'M', 400652100, 0);
			reservedText = MessageFormatter.GetText(4, '\u009E', 400652102, 2);
			DateTime now = TimeSource.Now('Ħ', 263);
			// The default password is the decimal text of GetDateTicks for the current time, so it
			// depends on the moment of construction. It still passes through SetPassword's
			// Transform.
			this.SetPassword(string.Concat((object)NetworkNative.GetDateTicks(ref now, 'Ƴ', 'Ǒ')));
		}

		/// <summary>
		/// When ProtocolBase.isOpen is false, store names come from the registry under CurrentUser.
		/// Otherwise TryCreateContext with flag 65536 enumerates stores through storeCallback.
		/// </summary>
		internal string ReadCurrentUserSetting()
		{
			state.Output = new StringWriter();
			if (!ProtocolBase.isOpen)
			{
				this.ReadStoreNames(Registry.CurrentUser);
			}
			else if (!NativeLoader.TryCreateContext(65536, IntPtr.Zero, IntPtr.Zero, storeCallback))
			{
				// Any exception captured in a callback gets the chance to surface before the
				// generic CacheException 279 is thrown.
				this.RethrowPending();
				throw new CacheException(279, global::MessageFormatter.FormatMessage<object, string>(BufferReader.DecodeKeyedString(null, 1881471425, null, 5), NativeHelpers.GenerateKeyString(), 341, 342));
			}
			return BlockTransformBase.ReadText<object>(state.Output, 420, 'ǵ');
		}

		/// <summary>
		/// Same flow as ReadCurrentUserSetting, but it uses LocalMachine and flag 131072.
		/// </summary>
		internal string ReadLocalMachineSetting()
		{
			state.Output = new StringWriter();
			if (!ProtocolBase.isOpen)
			{
				this.ReadStoreNames(Registry.LocalMachine);
			}
			else if (!NativeLoader.TryCreateContext(131072, IntPtr.Zero, IntPtr.Zero, storeCallback))
			{
				this.RethrowPending();
				throw new CacheException(279, global::MessageFormatter.FormatMessage<object, string>(BufferReader.DecodeKeyedString(null, 1881471427, null, 7), NativeHelpers.GenerateKeyString(), 330, 329));
			}
			return BlockTransformBase.ReadText<object>(state.Output, 904, 'ϙ');
		}

		/// <summary>
		/// If the subkey cannot be opened, nothing is written and the caller returns the text of an
		/// empty writer. Each name returned is normalized and sent through OnStoreList, so events
		/// and output match the enumerated path.
		/// </summary>
		private void ReadStoreNames(RegistryKey root)
		{
			RegistryKey key = FileDialogHelper.OpenKey<string, RegistryKey>(root, AesCipher.DecodeString(null, 864263454, 5), 'ķ', 'ĸ');
			if (key == null)
			{
				return;
			}
			string[] names = RegistryReader.GetNames<RegistryKey>(key, 'Ŷ', 'ŋ');
			for (int i = 0; i < names.Length; i++)
			{
				this.OnStoreList(ControlNames.Normalize(names[i]));
			}
		}

		/// <summary>
		/// Run calls back into this manager, which fills state.Output. The provider is closed in
		/// the finally block even if Run throws, and in that case no text is returned.
		/// </summary>
		internal string RunCertOperation()
		{
			state.Output = new StringWriter();
			CertProvider provider = this.CreateProvider();
			try
			{
				provider.Run(this);
			}
			finally
			{
				provider.Close();
			}
			return BlockTransformBase.ReadText<object>(state.Output, 115, '"');
		}

		/// <summary>
		/// The order of checks matters. Codes 11 and 12 take precedence over isOpen, and isOpen
		/// then overrides every other code. For example, stateCode 7 gives KeyFileProvider when
		/// isOpen is false and ArrayListOps when it is true. Codes 4, 5 and negative values throw
		/// CacheException 271 when isOpen is false.
		/// </summary>
		private CertProvider CreateProvider()
		{
			CertProvider provider;
			if (stateCode == 11 || stateCode == 12)
			{
				provider = new BundleProvider();
			}
			else if (ProtocolBase.isOpen)
			{
				provider = new ArrayListOps();
			}
			else if (stateCode == 0 || stateCode == 1)
			{
				provider = new StoreProvider();
			}
			else if (stateCode >= 6)
			{
				provider = new KeyFileProvider();
			}
			else if (stateCode == 3 || stateCode == 2)
			{
				provider = new ByteLookup();
			}
			else
			{
				throw new CacheException(271, MessageFormatter.GetText(9, 'ó', 400650527, 0));
			}
			provider.Initialize(stateCode, certificateBytes, label);
			return provider;
		}

		/// <summary>
		/// Returns false once pendingException is non-null. This lets enumeration stop early, and
		/// the failure path can then rethrow that exception.
		/// </summary>
		private bool OnStoreFound(IntPtr storeName, uint flags, IntPtr storeInfo, IntPtr reserved, IntPtr argument)
		{
			this.OnStoreList(ControlTextSetter.ToText(storeName, 725, 641));
			return pendingException == null;
		}

		/// <summary>
		/// The event is raised before the line is written, so a handler that throws prevents the
		/// output line. state.Output is null until one of the operations has run.
		/// </summary>
		internal void OnCertChain(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, int trustStatus, int trustInfo)
		{
			if (state.Events != null)
			{
				state.Events.FireCertChain(certEncoded, certSubject, certIssuer, certSerialNumber, trustStatus, trustInfo);
			}
			NativeSizeOf.WriteFormatted<TextWriter, string>(state.Output, KeyContextHolder.GetText(297990278, 2, null), new object[5] { certSubject, certIssuer, certSerialNumber, trustStatus, trustInfo }, 334, 309);
		}

		internal void OnCertList(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey)
		{
			if (state.Events != null)
			{
				state.Events.FireCertList(certEncoded, certSubject, certIssuer, certSerialNumber, hasPrivateKey);
			}
			NativeSizeOf.WriteFormatted<TextWriter, string>(state.Output, AesCipher.DecodeString(null, 864263920, 3), new object[4] { certSubject, certIssuer, certSerialNumber, hasPrivateKey }, 604, 551);
		}

		internal void OnKeyList(string keyContainer, int keyType, string algId, int keyLen)
		{
			if (state.Events != null)
			{
				state.Events.FireKeyList(keyContainer, keyType, algId, keyLen);
			}
			NativeSizeOf.WriteFormatted<TextWriter, string>(state.Output, AesCipher.DecodeString(null, 864263920, 3), new object[4] { keyContainer, keyType, algId, keyLen }, 65, 58);
		}

		/// <summary>
		/// Only forwards to the event sink. Nothing is written to the output text.
		/// </summary>
		public override void OnError(int code, string message)
		{
			if (state.Events != null)
			{
				state.Events.FireError(code, message);
			}
		}

		internal void OnStoreList(string certStore)
		{
			if (state.Events != null)
			{
				state.Events.FireStoreList(certStore);
			}
			TextOutput.WriteLine<string, TextWriter>(state.Output, certStore, 'ɢ', 549);
		}

		/// <summary>
		/// Runs ModuleInit.Initialize once, before the type is first used.
		/// </summary>
		[SecuritySafeCritical]
		static CertificateManager()
		{
			ModuleInit.Initialize();
		}

		[SecuritySafeCritical]
		internal static int GetSymmetricKeySize<T0>(T0 algorithm, char keyA, char keyB) where T0 : SymmetricAlgorithm
		{
			if ((keyA ^ keyB) == 54)
			{
				return algorithm.KeySize;
			}
			return 10;
		}

		/// <summary>
		/// Sets Enabled only when keyA XOR keyB equals 120. Otherwise the item is left unchanged.
		/// </summary>
		[SecuritySafeCritical]
		internal static void SetItemEnabled<T0>(T0 item, bool enabled, short keyA, short keyB) where T0 : ToolStripItem
		{
			if ((keyA ^ keyB) == 120)
			{
				item.Enabled = enabled;
			}
		}

		/// <summary>
		/// The constructor leaves all three fields null, so any user must assign them before use.
		/// </summary>
		internal sealed class EventBuffers
		{
			internal ArrayList Errors;

			internal ArrayList Certificates;

			internal ResourceManager Resources;

			internal EventBuffers()
			{
			}
		}
	}
}
