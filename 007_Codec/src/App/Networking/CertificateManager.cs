/*
 * Keeps the settings for creating, listing and checking certificates, and runs those operations
 * against certificate stores. Most settings live in the shared state buffer, the store name bytes
 * in WriteBuffer and the extension list in OutputBuffer. ReadProperty reads and writes them by
 * setting name, and the store and chain operations read them back. Each listing or validation call
 * first puts a new StringWriter in state.writer, then the logging helpers write one line per item
 * to it and forward the same data to the event sink if one was given. The call returns the text
 * gathered in that writer. Chain validation uses the platform chain API when it can; otherwise it
 * checks CA bundle files, CoreFoundation or the Root and CA stores.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using App.Networking;
namespace App.Networking {
	internal sealed partial class CertificateManager : SecurityProvider
	{
		/// <summary>
		/// Static, so every instance shares it. It maps a CA bundle path to its loaded store and
		/// the file's last-write ticks, and all access is done under a lock on the table itself.
		/// </summary>
		private static Hashtable storeCache = new Hashtable();

		/// <summary>
		/// Kept in a field so the delegate stays reachable while native store enumeration calls
		/// back into OnStoreEnumerated. It is assigned only for instances that are not detached.
		/// </summary>
		private nsoftware.Sys.Internal.Public.WinSSL.StoreEnumCallbackDelegate storeEnumCallback;

		private Certificate certificate;

		private int importCertAction;

		private int keyType;

		private string certificateOutputFormat;

		private string certComment;

		private string publicKeyAlgorithm;

		private bool replaceKey;

		private bool encodeExportedCert;

		private string caCertFilePaths;

		private EventSink eventSink;

		/// <summary>
		/// When true, CanEnumerateStores returns false, so every platform store path is skipped in
		/// favour of the managed or registry fallbacks.
		/// </summary>
		public bool IsDetached;

		private bool exportFormatSet;

		/// <summary>
		/// Shared state: depth is the store type, offset the key length, suffix the store password,
		/// separator the CSP name, prefix the signature algorithm, mark the validity days, count
		/// the validity offset, length the import store type, sink the key session and writer the
		/// output of the current operation.
		/// </summary>
		private PendingCallback.DispatchBuffer state;

		internal bool CanEnumerateStores()
		{
			// Both conditions are needed: the platform API must be in use and this instance must
			// not be detached.
			return SecurityProvider.UsePlatformSecurityApi && !IsDetached;
		}

		private void InitializeStoreCallback()
		{
			storeEnumCallback = OnStoreEnumerated;
		}

		internal CertificateManager(object events, object owner)
			: this(events, owner, false)
		{
		}

		internal CertificateManager(object events, object owner, bool detached)
			: base(owner)
		{
			// Defaults are set here first, and ResetDefaults at the end then overrides some of
			// them. For example, keyType becomes 1, ChunkSize becomes 65537 and the certificate
			// becomes null.
			state = new PendingCallback.DispatchBuffer();
			certificate = new Certificate();
			InputBuffer = new DataBuffer();
			base.OutputBuffer = new DataBuffer();
			state.offset = 2048;
			importCertAction = 3;
			state.length = 99;
			keyType = 0;
			ChunkSize = 0;
			state.depth = 0;
			state.mark = 365;
			state.count = 0;
			certComment = "";
			base.EncodingName = "";
			state.text = "";
			state.prefix = "SHA256";
			publicKeyAlgorithm = "";
			state.suffix = "";
			state.separator = "Microsoft Base Cryptographic Provider v1.0";
			replaceKey = false;
			// The store name is kept as Latin-1 bytes in WriteBuffer. OpenStore, CreateCertificate
			// and GetStoreContents all pass it on as the store name.
			base.WriteBuffer = ByteUtil.EncodeLatin1("MY");
			base.TempBuffer = SecurityProvider.EmptyBytes;
			encodeExportedCert = false;
			caCertFilePaths = "/etc/ssl/ca-bundle.pem;/etc/pki/tls/certs/ca-bundle.crt;/etc/ssl/certs/ca-certificates.crt;/etc/pki/tls/cacert.pem";
			state.writer = null;
			eventSink = null;
			ContentType = "";
			IsDetached = false;
			ProviderName = "PFX";
			certificateOutputFormat = "PEM";
			exportFormatSet = true;
			state.sink = new Pkcs11Session();
			KeyLength = 1;
			// Any other object passed as events is ignored, and eventSink stays null, so the
			// results only go to the text writer.
			if (events is EventSink)
			{
				eventSink = (EventSink)events;
			}
			IsDetached = detached;
			// A detached manager never sets storeEnumCallback; CanEnumerateStores also returns
			// false for it, so the callback is never needed.
			if (!detached)
			{
				InitializeStoreCallback();
			}
			ResetDefaults();
		}

		internal void SetCertificate(Certificate value)
		{
			// Passing null clears the certificate but leaves InputBuffer as it was; a non-null
			// certificate replaces InputBuffer with its loaded extensions.
			certificate = value;
			if (value != null)
			{
				InputBuffer = value.LoadExtensions();
			}
		}

		internal Certificate GetCertificate()
		{
			return certificate;
		}

		/// <summary>
		/// Creates a self-signed certificate for subject with the key length and the extensions of
		/// the current certificate, adds it to the store set by type, name and password, and makes it
		/// the current certificate.
		/// </summary>
		internal void CreateCertificate(string subject, int serialNumber)
		{
			CertificateStore store = new CertificateStore();
			store.OpenStore(state.depth, base.WriteBuffer, state.suffix);
			try
			{
				// Uses keyType, the key length in state.offset, the extensions in InputBuffer and
				// the CSP in state.separator. The store is closed in finally even if signing
				// fails.
				store.AddSignedCertificate(subject, serialNumber, keyType, state.offset, null, null, InputBuffer, state.separator, 0, "", "");
			}
			finally
			{
				store.CloseStore();
			}
			// Reopens the new certificate by subject from the same store type, name and password.
			// Its extensions then become InputBuffer through SetCertificate.
			SetCertificate(new Certificate(state.depth, base.WriteBuffer, state.suffix, subject));
		}

		internal void SetStoreType(int value)
		{
			state.depth = value;
		}

		internal int GetMultibyteFlag()
		{
			return state.depth;
		}

		internal void SetCertData(byte[] value)
		{
			// A null array throws on value.Length; otherwise the whole array is copied.
			SetRawBytes(value, 0, value.Length);
		}

		internal void SetRawBytes(byte[] value, int offset, int count)
		{
			// The bytes are copied, so later changes to the caller's array do not affect the store
			// name.
			base.WriteBuffer = ByteUtil.CopyRange(value, offset, count);
		}

		internal byte[] GetRawBytes()
		{
			return WriteBuffer;
		}

		internal void SetPassword(string value)
		{
			state.suffix = value;
		}

		internal string GetPassword()
		{
			return state.suffix;
		}

		internal int GetValidityDays()
		{
			return state.mark;
		}

		internal void SetValidityDays(int value)
		{
			state.mark = value;
		}

		internal int GetKeyLength()
		{
			return state.offset;
		}

		internal void SetKeyLength(int value)
		{
			state.offset = value;
		}

		internal int UsesManagedSecurity()
		{
			return keyType;
		}

		internal void SetKeyType(int value)
		{
			// Only 1 and 2 are accepted; for example, 0 or 3 throws CryptoException 202 and
			// keyType stays as it was.
			if (value != 2 && value != 1)
			{
				throw new CryptoException(202, "KeyType must be either 1 or 2.");
			}
			keyType = value;
		}

		internal string HasFlags()
		{
			return state.separator;
		}

		internal void SetCsp(string value)
		{
			state.separator = value;
		}

		internal void SetEncryptionPassword(string value)
		{
			// Null is treated as an empty password before it is encoded with format 8.
			if (value == null)
			{
				value = "";
			}
			state.text = ByteUtil.EncodeTextByFormat(8, value);
		}

		internal void SetCertSignatureAlgorithm(string value)
		{
			state.prefix = value ?? "";
		}

		internal string GetCertSignatureAlgorithm()
		{
			return state.prefix;
		}

		internal void SetPublicKeyAlgorithm(string value)
		{
			publicKeyAlgorithm = value ?? "";
		}

		internal string GetLastError()
		{
			return publicKeyAlgorithm;
		}

		internal void SetCaCertFilePaths(string value)
		{
			caCertFilePaths = value;
		}

		/// <summary>
		/// Reads a setting when the property has no value and writes it otherwise. Setters fall
		/// through to return "" at the end, and unknown names go to the base class. Some names,
		/// such as CertIsGenerated, SavedCert and ImportCertFormat, match only when read; a write
		/// to them is passed to the base class.
		/// </summary>
		protected internal override string ReadProperty(ConfigProperty property)
		{
			if (property.NameEquals("CertValidityTime"))
			{
				if (property.HasNoValue())
				{
					return "" + GetValidityDays();
				}
				SetValidityDays(property.ValueAsInt());
			}
			else if (property.NameEquals("CertValidityOffset"))
			{
				if (property.HasNoValue())
				{
					return "" + state.count;
				}
				state.count = property.ValueAsInt();
			}
			else if (property.NameEquals("CertKeyLength"))
			{
				if (property.HasNoValue())
				{
					return "" + GetKeyLength();
				}
				SetKeyLength(property.ValueAsInt());
			}
			else if (property.NameEquals("CSP"))
			{
				if (property.HasNoValue())
				{
					return HasFlags();
				}
				SetCsp(property.Value());
			}
			else if (property.NameEquals("CertKeyType"))
			{
				if (property.HasNoValue())
				{
					return "" + UsesManagedSecurity();
				}
				SetKeyType(property.ValueAsInt());
			}
			else if (property.NameEquals("CertFriendlyName"))
			{
				// Read only: returns the subject of the current certificate. It returns "" when
				// there is none or when a value is given.
				if (property.HasNoValue() && certificate != null)
				{
					return certificate.GetSubjectName();
				}
			}
			else if (property.NameEquals("CertificateOutputFormat"))
			{
				if (property.HasNoValue())
				{
					return certificateOutputFormat;
				}
				certificateOutputFormat = property.ValueText();
			}
			else if (property.NameEquals("ExportFormat"))
			{
				if (property.HasNoValue())
				{
					return ProviderName;
				}
				ProviderName = property.ValueText();
				// Writing any export format marks it as set; the constructor also starts it as
				// set.
				exportFormatSet = true;
			}
			else if (property.NameEquals("CertComment"))
			{
				if (property.HasNoValue())
				{
					return certComment;
				}
				certComment = property.Value();
			}
			else if (property.NameEquals("ImportCertAction"))
			{
				if (property.HasNoValue())
				{
					return "" + importCertAction;
				}
				importCertAction = property.ValueAsInt();
			}
			else if (property.NameEquals("CertSignatureAlgorithm"))
			{
				if (property.HasNoValue())
				{
					return GetCertSignatureAlgorithm();
				}
				SetCertSignatureAlgorithm(property.Value());
			}
			else if (property.NameEquals("CertPublicKeyAlgorithm"))
			{
				if (property.HasNoValue())
				{
					return GetLastError();
				}
				SetPublicKeyAlgorithm(property.Value());
			}
			else if (property.NameEquals("ReplaceKey"))
			{
				if (property.HasNoValue())
				{
					return "" + replaceKey;
				}
				replaceKey = property.ValueAsBool();
			}
			else if (property.NameEquals("KeyFormat"))
			{
				if (property.HasNoValue())
				{
					return "" + KeyUtils.KeyFormat;
				}
				// KeyUtils.KeyFormat is static, so this setting affects every instance and not
				// just this manager.
				KeyUtils.KeyFormat = property.ValueAsInt();
			}
			else if (property.NameEquals("RequestSubjectAltNames"))
			{
				if (property.HasNoValue())
				{
					return ContentType;
				}
				ContentType = property.ValueText();
			}
			else if (property.NameEquals("CertUsageFlags"))
			{
				if (property.HasNoValue())
				{
					byte[] usage = (certificate != null) ? certificate.GetExtension("2.5.29.15") : FindExtension("2.5.29.15");
					return "" + KeyUtils.ReadKeyUsage(usage);
				}
				if (certificate != null)
				{
					// Saves the certificate's lock flag and locks it for the change, then restores
					// the saved flag in finally, even if SetKeyUsage throws.
					bool locked = certificate.GetLabel();
					try
					{
						certificate.SetLocked(true);
						certificate.SetKeyUsage(property.ValueAsInt());
					}
					finally
					{
						certificate.SetLocked(locked);
					}
				}
				else
				{
					object usageValue = null;
					// A value of 0 leaves usageValue null, so SetExtension removes the key usage
					// extension instead of storing an empty bit string. A non-zero value is packed
					// into two bytes.
					if (property.ValueAsInt() != 0)
					{
						BitStringValue bitString = new BitStringValue();
						bitString.content = ByteUtil.IntToBytes(property.ValueAsInt(), 2);
						usageValue = bitString.GetValueBytes();
					}
					SetExtension("2.5.29.15", (byte[])usageValue);
				}
			}
			else if (property.NameEquals("CertUsage"))
			{
				if (property.HasNoValue())
				{
					byte[] usage = (certificate != null) ? certificate.GetExtension("2.5.29.15") : FindExtension("2.5.29.15");
					return KeyUtils.ww(KeyUtils.ReadKeyUsage(usage));
				}
				if (certificate != null)
				{
					bool locked = certificate.GetLabel();
					try
					{
						certificate.SetLocked(true);
						certificate.SetKeyUsageText(property.Value());
					}
					finally
					{
						certificate.SetLocked(locked);
					}
				}
				else
				{
					object usageValue = null;
					// Same as CertUsageFlags, except the text is first parsed into usage bits;
					// text that parses to 0 removes the extension.
					int usageBits = KeyUtils.ParseKeyUsage(property.Value());
					if (usageBits != 0)
					{
						BitStringValue bitString = new BitStringValue();
						bitString.content = ByteUtil.IntToBytes(usageBits, 2);
						usageValue = bitString.GetValueBytes();
					}
					SetExtension("2.5.29.15", (byte[])usageValue);
				}
			}
			else if (property.NameEquals("SubjectAltNames") || property.NameEquals("CertSubjectAltNames"))
			{
				if (property.HasNoValue())
				{
					object altNames = (certificate != null) ? certificate.GetExtension("2.5.29.17") : FindExtension("2.5.29.17");
					return (!(altNames is byte[])) ? "" : KeyUtils.FormatSubjectAltNames((byte[])altNames);
				}
				if (certificate != null)
				{
					bool locked = certificate.GetLabel();
					try
					{
						certificate.SetLocked(true);
						certificate.SetSubjectAlternativeNames(property.Value());
					}
					finally
					{
						certificate.SetLocked(locked);
					}
				}
				else
				{
					// Empty text gives null, which removes the extension; other text is parsed and
					// its encoded value is stored.
					object altNameValue = (!ByteUtil.IsEmptyText(property.Value())) ? KeyUtils.ParseSubjectAltNames(property.Value()).GetValueBytes() : null;
					SetExtension("2.5.29.17", (byte[])altNameValue);
				}
			}
			else if (property.NameEquals("CertExtendedKeyUsage"))
			{
				if (property.HasNoValue())
				{
					byte[] usage = (certificate != null) ? certificate.GetExtension("2.5.29.37") : FindExtension("2.5.29.37");
					return KeyUtils.FormatExtendedKeyUsage(usage);
				}
				if (certificate != null)
				{
					bool locked = certificate.GetLabel();
					try
					{
						certificate.SetLocked(true);
						certificate.SetExtendedKeyUsage(property.Value());
					}
					finally
					{
						certificate.SetLocked(locked);
					}
				}
				else
				{
					object usageValue = (!ByteUtil.IsEmptyText(property.Value())) ? KeyUtils.EncodeExtendedKeyUsage(property.Value()) : null;
					SetExtension("2.5.29.37", (byte[])usageValue);
				}
			}
			else if (property.NameEquals("CertIsGenerated") && property.HasNoValue())
			{
				return "" + (certificate != null && certificate.HasCertificate());
			}
			else if (property.NameEquals("ExportedCert"))
			{
				// Text bytes are returned as they are; binary bytes are first encoded with format
				// 8 so they can be decoded as UTF-8. This setting answers whether or not a value
				// is given.
				return ByteUtil.DecodeUtf8((!ByteUtil.HasBinaryBytes(base.TempBuffer)) ? base.TempBuffer : ByteUtil.EncodeByFormat(8, base.TempBuffer));
			}
			else if (property.NameEquals("SavedCert") && property.HasNoValue())
			{
				return ByteUtil.DecodeUtf8((!ByteUtil.HasBinaryBytes(base.TempBuffer)) ? base.TempBuffer : ByteUtil.EncodeByFormat(8, base.TempBuffer));
			}
			else if (property.NameEquals("JWKAlgorithm"))
			{
				if (property.HasNoValue())
				{
					// JWK values live in the certificate's own property dictionary, so they go
					// away when the certificate is replaced. Reading without a certificate gives
					// "".
					return (certificate != null) ? ((string)NetworkHelpers.GetDictionaryValue(certificate.GetProperties(), "JWK_2_alg")) : "";
				}
				if (certificate == null)
				{
					// Writing needs a certificate, because there is nowhere else to keep the
					// value.
					throw new CryptoException(202, "Cert must be set before attempting to set this configuration setting.");
				}
				NetworkHelpers.SetDictionaryValue(certificate.GetProperties(), "JWK_2_alg", property.ValueText());
			}
			else if (property.NameEquals("JWKKeyId"))
			{
				if (property.HasNoValue())
				{
					return (certificate != null) ? ((string)NetworkHelpers.GetDictionaryValue(certificate.GetProperties(), "JWK_2_kid")) : "";
				}
				if (certificate == null)
				{
					throw new CryptoException(202, "Cert must be set before attempting to set this configuration setting.");
				}
				NetworkHelpers.SetDictionaryValue(certificate.GetProperties(), "JWK_2_kid", property.ValueText());
			}
			else if (property.NameEquals("JWKKeyOps"))
			{
				if (property.HasNoValue())
				{
					return (certificate != null) ? ((string)NetworkHelpers.GetDictionaryValue(certificate.GetProperties(), "JWK_1_key_ops")) : "";
				}
				if (certificate == null)
				{
					throw new CryptoException(202, "Cert must be set before attempting to set this configuration setting.");
				}
				NetworkHelpers.SetDictionaryValue(certificate.GetProperties(), "JWK_1_key_ops", property.ValueText());
			}
			else if (property.NameEquals("JWKUse"))
			{
				if (property.HasNoValue())
				{
					return (certificate != null) ? ((string)NetworkHelpers.GetDictionaryValue(certificate.GetProperties(), "JWK_2_use")) : "";
				}
				if (certificate == null)
				{
					throw new CryptoException(202, "Cert must be set before attempting to set this configuration setting.");
				}
				NetworkHelpers.SetDictionaryValue(certificate.GetProperties(), "JWK_2_use", property.ValueText());
			}
			else if (property.NameEquals("CACertFilePaths"))
			{
				if (property.HasNoValue())
				{
					return caCertFilePaths;
				}
				caCertFilePaths = property.ValueText();
			}
			else if (property.NameEquals("ImportCertFormat") && property.HasNoValue())
			{
				return "";
			}
			else if (property.NameEquals("CSRKey"))
			{
				if (property.HasNoValue())
				{
					// Returns "" unless the session holds a KeyStore under the name CSRKey, and
					// returns that key as text otherwise.
					object csrKey = state.sink.v("CSRKey");
					return (!(csrKey is KeyStore)) ? "" : KeyUtils.we((KeyStore)csrKey);
				}
				KeyStore key = new KeyStore();
				try
				{
					// Any parse failure is rethrown as CryptoException 202, with the original
					// exception described in the message.
					KeyUtils.LoadPemKey(key, property.ValueText());
				}
				catch (Exception ex)
				{
					throw new CryptoException(202, "Invalid key: " + CryptoException.DescribeException(ex));
				}
				// A key with only a public part is rejected, because a private key is required.
				if (!key.IsComplete())
				{
					throw new CryptoException(202, "Invalid key. Private key is required.");
				}
				// The session's S method is called with the name CSRKey before the new key, given
				// that same name, is passed to U.
				state.sink.S("CSRKey");
				key.SetKeyName("CSRKey");
				state.sink.U(key);
			}
			else if (property.NameEquals("CreatedKey") && property.HasNoValue())
			{
				// Returns "" when the session's b() is false; otherwise it returns the private key
				// PEM, a CRLF and then the public key PEM.
				if (!state.sink.b())
				{
					return "";
				}
				return KeyUtils.PrivateKeyToPem(state.sink.S(), "") + "\r\n" + KeyUtils.PublicKeyToPem(state.sink.S());
			}
			else if (property.NameEquals("LogLevel"))
			{
				if (property.HasNoValue())
				{
					return "" + KeyLength;
				}
				// The log level is kept in KeyLength; Log and LogStoreOpen compare message levels
				// against it.
				KeyLength = property.ValueAsInt();
			}
			else if (property.NameEquals("EncodeExportedCert"))
			{
				if (property.HasNoValue())
				{
					return "" + encodeExportedCert;
				}
				encodeExportedCert = property.ValueAsBool();
			}
			else if (property.NameEquals("ImportCertStoreType"))
			{
				if (property.HasNoValue())
				{
					return "" + state.length;
				}
				state.length = property.ValueAsInt();
			}
			else if (property.NameEquals("CertCustomExtensionCount"))
			{
				if (property.HasNoValue())
				{
					return "" + base.OutputBuffer.ItemCount();
				}
				// Writing a count clears every custom extension and adds that many empty entries.
				// For example, writing 3 leaves three blank entries, to be filled by index through
				// the OID, value and critical settings.
				base.OutputBuffer.Clear();
				for (int i = 0; i < property.ValueAsInt(); i++)
				{
					base.OutputBuffer.Add(new CertificateEntry());
				}
			}
			else if (property.NameEquals("CertCustomExtensionCritical"))
			{
				// Indexes greater than the entry count are rejected with CryptoException 202
				// before the entry is fetched.
				if (property.IndexNumber() > base.OutputBuffer.ItemCount())
				{
					throw new CryptoException(202, "Index out of Extensions boundary");
				}
				CertificateEntry extension = (CertificateEntry)base.OutputBuffer.GetAt(property.IndexNumber());
				if (property.HasNoValue())
				{
					return "" + extension.IsProtected();
				}
				extension.SetProtected(property.ValueAsBool());
			}
			else if (property.NameEquals("CertCustomExtensionOID"))
			{
				if (property.IndexNumber() > base.OutputBuffer.ItemCount())
				{
					throw new CryptoException(202, "Index out of Extensions boundary");
				}
				CertificateEntry extension = (CertificateEntry)base.OutputBuffer.GetAt(property.IndexNumber());
				if (property.HasNoValue())
				{
					return extension.GetDotNetName();
				}
				extension.SetAlias(property.ValueText());
			}
			else if (property.NameEquals("CertCustomExtensionValue"))
			{
				if (property.IndexNumber() > base.OutputBuffer.ItemCount())
				{
					throw new CryptoException(202, "Index out of Extensions boundary");
				}
				CertificateEntry extension = (CertificateEntry)base.OutputBuffer.GetAt(property.IndexNumber());
				if (property.HasNoValue())
				{
					// The value is returned as a Latin-1 string, while the setter below stores the
					// given text as UTF-8 bytes.
					return ByteUtil.Latin1String(extension.GetData());
				}
				extension.SetData(ByteUtil.GetUtf8Bytes(property.ValueText()));
			}
			else
			{
				return base.ReadProperty(property);
			}
			return "";
		}

		internal void IsMono()
		{
			ResetDefaults();
		}

		private void ResetDefaults()
		{
			// Also run by IsMono. It resets the store to type 0 named MY with no password, and
			// clears the certificate.
			ChunkSize = 65537;
			keyType = 1;
			SetCertificate(null);
			state.depth = 0;
			base.WriteBuffer = ByteUtil.EncodeLatin1("MY");
			state.suffix = "";
			base.EncodingName = "";
			DateTime now = DateTime.Now;
			// The encryption password is set to the current tick count as text, so each reset
			// gives a new value.
			SetEncryptionPassword("" + now.Ticks);
		}

		internal string ListCurrentUserStores()
		{
			// Unavailable under managed security; it throws CryptoException 702 before any output
			// is started.
			if (SecurityProvider.UsesManagedSecurity())
			{
				throw new CryptoException(702, "Functionality not available on MONO Unix platform.");
			}
			state.writer = new StringWriter();
			if (CanEnumerateStores())
			{
				// If the callback returns false or the native call fails, RethrowPendingError runs
				// before the generic error 279 is raised with the system's last-error text.
				if (!nsoftware.Sys.Internal.Public.WinSSL.CertEnumSystemStore(65536u, IntPtr.Zero, IntPtr.Zero, storeEnumCallback))
				{
					RethrowPendingError();
					string text = string.Format("Error enumerating certificate stores: {0}", nsoftware.Sys.Internal.Public.NSSystem.FormatLastError());
					throw new CryptoException(279, text);
				}
			}
			else
			{
				// Without platform enumeration, store names are read from the registry under the
				// current user.
				ListRegistryStores(Registry.CurrentUser);
			}
			return state.writer.ToString();
		}

		internal string ListLocalMachineStores()
		{
			if (SecurityProvider.UsesManagedSecurity())
			{
				throw new CryptoException(702, "Functionality not available on MONO Unix platform.");
			}
			state.writer = new StringWriter();
			if (CanEnumerateStores())
			{
				if (!nsoftware.Sys.Internal.Public.WinSSL.CertEnumSystemStore(131072u, IntPtr.Zero, IntPtr.Zero, storeEnumCallback))
				{
					RethrowPendingError();
					string text = string.Format("Error enumerating certificate stores: {0}", nsoftware.Sys.Internal.Public.NSSystem.FormatLastError());
					throw new CryptoException(279, text);
				}
			}
			else
			{
				ListRegistryStores(Registry.LocalMachine);
			}
			return state.writer.ToString();
		}

		private void ListRegistryStores(RegistryKey root)
		{
			// Returns with no output if the SystemCertificates key does not exist; each subkey
			// name is written in upper case.
			RegistryKey registryKey = root.OpenSubKey("Software\\Microsoft\\SystemCertificates");
			if (registryKey == null)
			{
				return;
			}
			string[] subKeyNames = registryKey.GetSubKeyNames();
			for (int i = 0; i < subKeyNames.Length; i++)
			{
				string storeName = ByteUtil.UpperCase(subKeyNames[i]);
				WriteOutputLine(storeName);
			}
		}

		internal string GetStoreContents()
		{
			state.writer = new StringWriter();
			// Store type 20 is listed through SignatureContext, using the store name as UTF-8 and
			// the password. Each entry is written with LogCertFlags, and the context is released
			// in finally.
			if (state.depth == 20)
			{
				SignatureContext signatureContext = new SignatureContext(null, new object());
				try
				{
					signatureContext.x(ByteUtil.Utf8String(base.WriteBuffer), state.suffix);
					DataBuffer entries = signatureContext.U();
					for (int i = 0; i < entries.ItemCount(); i++)
					{
						Certificate entry = (Certificate)entries.GetAt(i);
						LogCertFlags(entry.GetPayload(), entry.GetFriendlyName(), entry.GetIdentifier(), entry.GetPublicKeyAlgorithm(), entry.IsPrivateKeyAvailable());
					}
				}
				finally
				{
					signatureContext.P();
				}
				return state.writer.ToString();
			}
			ICertificateReader reader = OpenStore();
			try
			{
				// The reader is given this manager. The returned text is whatever reached
				// state.writer during the call, and the store is closed even if the export throws.
				reader.ExportCertificateChain(this);
			}
			finally
			{
				reader.CloseStore();
			}
			return state.writer.ToString();
		}

		private ICertificateReader OpenStore()
		{
			// The password is never logged; only "********" is shown when one is set.
			LogInfo("Opening certificate store: \nStore Type: " + KeyUtils.StoreTypeText(state.depth) + "\nPassword: " + (string.IsNullOrEmpty(state.suffix) ? "" : "********"));
			LogStoreOpen(base.WriteBuffer, "Store content");
			ICertificateReader reader;
			// The order matters: types 11 and 12 always use the PKCS#7 loader, even when platform
			// stores are available. Every other type goes to the platform store when
			// CanEnumerateStores is true. Without it, 0 and 1 use CertificateStore, 6 and above
			// use CertificateStore2, 2 and 3 use the PFX store, and any other type (for example 4,
			// 5 or a negative value) throws CryptoException 271.
			if (state.depth == 11 || state.depth == 12)
			{
				reader = new Pkcs7CertificateLoader();
			}
			else if (CanEnumerateStores())
			{
				reader = new PlatformCertificateStore();
			}
			else if (state.depth == 0 || state.depth == 1)
			{
				reader = new CertificateStore();
			}
			else if (state.depth >= 6)
			{
				reader = new CertificateStore2();
			}
			else if (state.depth == 3 || state.depth == 2)
			{
				reader = new PfxCertificateStore();
			}
			else
			{
				throw new CryptoException(271, "Store type not supported.");
			}
			reader.OpenStore(state.depth, base.WriteBuffer, state.suffix);
			LogInfo("Successfully opened certificate store.");
			return reader;
		}

		internal void GetChainTrustStatus(ref int errorStatus, ref int infoStatus)
		{
			IntPtr chainContext = IntPtr.Zero;
			IntPtr handle = certificate.GetNativeHandle();
			// With no native handle it returns at once and leaves both statuses unchanged.
			// ValidateChain passes them in as 0.
			if (handle == IntPtr.Zero)
			{
				return;
			}
			try
			{
				try
				{
					chainContext = nsoftware.Sys.Internal.Public.CertMgrLib.GetChainContext(handle);
					nsoftware.Sys.Internal.Public.CERT_TRUST_STATUS trustStatus = nsoftware.Sys.Internal.Public.CertMgrLib.GetTrustStatus(chainContext);
					errorStatus = trustStatus.dwErrorStatus;
					infoStatus = trustStatus.dwInfoStatus;
				}
				catch (nsoftware.Sys.Internal.Public.NSSystemException ex)
				{
					// Native failures are rethrown as CryptoException 274 with the same message;
					// the chain context is still freed in the outer finally.
					throw new CryptoException(ex, 274, ex.Message);
				}
			}
			finally
			{
				if (chainContext != IntPtr.Zero)
				{
					nsoftware.Sys.Internal.Public.WinSSL.CertFreeCertificateChain(chainContext);
				}
			}
		}

		internal int EvaluateClientTrust(byte[][] chain)
		{
			return nsoftware.Sys.Internal.Public.CFLib.ClientTrustEvaluate(chain);
		}

		internal bool IsCoreFoundationAvailable()
		{
			return nsoftware.Sys.Internal.Public.CFLib.IsCFAvailable();
		}

		internal string ValidateChain()
		{
			// A current certificate is required; otherwise CryptoException 272 is thrown before
			// any output is started.
			if (certificate == null)
			{
				string text = "A certificate must be specified prior to this operation.";
				throw new CryptoException(272, text);
			}
			state.writer = new StringWriter();
			int errorStatus = 0;
			int infoStatus = 0;
			Certificate[] chain = certificate.GetChainFromStore();
			if (CanEnumerateStores())
			{
				GetChainTrustStatus(ref errorStatus, ref infoStatus);
			}
			else
			{
				// The fallback paths start with the 32 bit set and clear it only when a trust
				// anchor is found. The CoreFoundation path instead replaces the whole status with
				// its result.
				errorStatus = 32;
				if (SecurityProvider.MonoDetected && (IsCoreFoundationAvailable() || Environment.OSVersion.Platform == PlatformID.Unix))
				{
					if (IsCoreFoundationAvailable())
					{
						byte[][] encodedChain = new byte[chain.Length][];
						for (int i = 0; i < chain.Length; i++)
						{
							encodedChain[i] = chain[i].GetCertificateBytes();
						}
						int result = EvaluateClientTrust(encodedChain);
						// A CoreFoundation result of 1 or 4 counts as success (status 0); any
						// other result becomes the error status itself.
						errorStatus = ((result != 1 && result != 4) ? result : 0);
					}
					else if (Environment.OSVersion.Platform == PlatformID.Unix)
					{
						// Each CA bundle path in the semicolon-separated list is tried in order.
						// Missing files are skipped, and the loop stops at the first file that
						// yields a match.
						if (caCertFilePaths != null)
						{
							string[] paths = caCertFilePaths.Split(';');
							foreach (string path in paths)
							{
								FileTarget file = new FileTarget(path);
								if (!file.Exists())
								{
									continue;
								}
								CertificateStore2 store = null;
								lock (storeCache)
								{
									if (storeCache.ContainsKey(path))
									{
										StoreCacheEntry cached = (StoreCacheEntry)storeCache[path];
										// A cached store is reused only if the file's last-write
										// ticks still match; a changed file is reloaded, and its
										// cache entry is replaced.
										if (cached.Fingerprint == file.LastWriteTicks())
										{
											store = cached.Store;
										}
									}
									if (store == null)
									{
										store = new CertificateStore2();
										store.Load(6, ByteUtil.Utf8Bytes(path), null);
										StoreCacheEntry entry = new StoreCacheEntry();
										entry.Store = store;
										entry.Fingerprint = file.LastWriteTicks();
										if (storeCache.ContainsKey(path))
										{
											storeCache[path] = entry;
										}
										else
										{
											storeCache.Add(path, entry);
										}
									}
								}
								// Walks the chain from its last certificate back to the first,
								// looking each one up first by friendly name and then by
								// identifier. Lookup errors are ignored.
								for (int i = chain.Length - 1; i >= 0; i--)
								{
									Certificate cert = chain[i];
									object match = null;
									try
									{
										match = store.FindByKeyId(cert.GetFriendlyName(), SecurityProvider.EmptyBytes);
									}
									catch
									{
									}
									// A match needs a non-empty Y() value and the same certificate
									// bytes as the chain entry; the first match sets the status to
									// 0.
									if (match is CertificateInfo2 && !string.IsNullOrEmpty(((CertificateInfo2)match).Y()) && ByteBuffer2.ContentEquals(cert.GetCertificateBytes(), ((CertificateInfo2)match).F()))
									{
										errorStatus = 0;
										break;
									}
									object identifierMatch = null;
									try
									{
										identifierMatch = store.FindByKeyId(cert.GetIdentifier(), SecurityProvider.EmptyBytes);
									}
									catch
									{
									}
									if (identifierMatch is CertificateInfo2 && !string.IsNullOrEmpty(((CertificateInfo2)identifierMatch).Y()) && KeyUtils.SameContent(cert.GetCertificateBytes(), ((CertificateInfo2)identifierMatch).F()))
									{
										errorStatus = 0;
										break;
									}
								}
								if (errorStatus == 0)
								{
									break;
								}
							}
						}
					}
				}
				else
				{
					Certificate root = chain[chain.Length - 1];
					CertificateStore store = new CertificateStore();
					string[] storeNames = new string[2] { "Root", "CA" };
					foreach (Certificate cert in chain)
					{
						// Any certificate whose CompareValidity is not 0 adds the 1 bit, and the
						// check stops at the first such certificate.
						if (cert.CompareValidity() != 0)
						{
							errorStatus |= 1;
							break;
						}
					}
					foreach (string name in storeNames)
					{
						// The Root store is searched before the CA store; errors in either are
						// swallowed, and each store is closed in finally.
						store.OpenStore(0, ByteUtil.Utf8Bytes(name), string.Empty);
						try
						{
							CertificateInfo2 match = store.FindBySubject(root.GetFriendlyName(), SecurityProvider.EmptyBytes);
							if (match != null && !string.IsNullOrEmpty(match.Y()) && ByteBuffer2.ContentEquals(root.GetCertificateBytes(), match.F()))
							{
								// A match on the chain's last certificate clears only the 32 bit
								// set earlier, so a validity error bit of 1 stays.
								errorStatus &= ~0x20;
								break;
							}
							CertificateInfo2 identifierMatch = store.FindBySubject(root.GetIdentifier(), SecurityProvider.EmptyBytes);
							if (identifierMatch != null && !string.IsNullOrEmpty(identifierMatch.Y()) && KeyUtils.SameContent(root.GetCertificateBytes(), identifierMatch.F()))
							{
								errorStatus &= ~0x20;
								break;
							}
						}
						catch
						{
						}
						finally
						{
							store.CloseStore();
						}
					}
				}
			}
			// Every certificate in the chain is logged with the same final error and info status.
			foreach (Certificate cert in chain)
			{
				LogCertDetails(cert.GetDataBytes(), cert.GetFriendlyName(), cert.GetIdentifier(), cert.GetPublicKeyAlgorithm(), errorStatus, infoStatus);
			}
			return state.writer.ToString();
		}

		private bool OnStoreEnumerated(IntPtr storeName, uint flags, IntPtr storeInfo, IntPtr reserved, IntPtr argument)
		{
			WriteOutputLine(Marshal.PtrToStringUni(storeName));
			// Returning false stops native enumeration, which happens as soon as LastError is set.
			return LastError == null;
		}

		internal void LogCertDetails(byte[] encoded, string subject, string issuer, string algorithm, int errorStatus, int infoStatus)
		{
			if (eventSink != null)
			{
				eventSink.FilterCandidates(encoded, subject, issuer, algorithm, errorStatus, infoStatus);
			}
			// The statuses are written in hexadecimal; for example, a status of 33 appears as 21.
			// Like the other line writers, this needs state.writer to have been set by the current
			// operation.
			state.writer.WriteLine("{0}\t{1}\t{2}\t{3:x}\t{4:x}", subject, issuer, algorithm, errorStatus, infoStatus);
		}

		internal void LogCertFlags(byte[] encoded, string subject, string issuer, string algorithm, bool hasPrivateKey)
		{
			if (eventSink != null)
			{
				eventSink.AddEncodedName(encoded, subject, issuer, algorithm, hasPrivateKey);
			}
			state.writer.WriteLine("{0}\t{1}\t{2}\t{3}", subject, issuer, algorithm, hasPrivateKey);
		}

		internal void LogEntry(string name, int type, string value, int flags)
		{
			if (eventSink != null)
			{
				eventSink.ReportWarning(name, type, value, flags);
			}
			state.writer.WriteLine("{0}\t{1}\t{2}\t{3}", name, type, value, flags);
		}

		public override void FireError(int code, string description)
		{
			if (eventSink != null)
			{
				eventSink.ReportError(code, description);
			}
		}

		internal void WriteOutputLine(string line)
		{
			if (eventSink != null)
			{
				eventSink.ReportInfo(line);
			}
			state.writer.WriteLine(line);
		}

		internal void LogMessage(int level, string message, string source)
		{
			if (eventSink != null)
			{
				eventSink.ReportProgress(level, message, source);
			}
		}

		public void LogStoreOpen(byte[] store, string caption)
		{
			// Content is logged only at log level 3 or above. If the store bytes name an existing
			// file, the file's contents are logged instead of the name.
			if (KeyLength >= 3)
			{
				if (File.Exists(ByteUtil.Utf8String(store)))
				{
					store = KeyUtils.ReadFile(ByteUtil.Utf8String(store));
				}
				if (ByteUtil.HasBinaryBytes(store))
				{
					// Binary store data is encoded with format 1 before it is decoded as UTF-8 for
					// the log.
					store = ByteUtil.EncodeByFormat(1, store);
				}
				Log(3, caption + ": \n" + ByteUtil.DecodeUtf8(store), "Certificate Store");
			}
		}

		public void LogInfo(string message)
		{
			Log(1, message, "Info");
		}

		public void Log(int level, string message, string source)
		{
			// Messages above the configured level are dropped; for example, at the default level
			// 1, Info messages pass and level 3 store contents do not.
			if (level <= KeyLength)
			{
				if (message.EndsWith("\r\n"))
				{
					// Only one trailing CRLF is removed before the message is passed on.
					message = message.Substring(0, message.Length - 2);
				}
				LogMessage(level, message, source);
			}
		}

		private void SetExtension(string oid, byte[] value)
		{
			// Only the first extension with a matching OID is changed; a null or empty value
			// deletes it instead of storing empty data.
			for (int i = 0; i < base.OutputBuffer.ItemCount(); i++)
			{
				CertificateEntry extension = (CertificateEntry)base.OutputBuffer.ValueAt(i);
				if (oid.Equals(extension.GetDotNetName()))
				{
					if (value != null && value.Length != 0)
					{
						((CertificateEntry)base.OutputBuffer.GetAt(i)).SetData(value);
					}
					else
					{
						base.OutputBuffer.DeleteAt(i);
					}
					return;
				}
			}
			// When no extension has the OID, a new entry is appended with the value as given.
			base.OutputBuffer.Add(new CertificateEntry(oid, value, false));
		}

		private byte[] FindExtension(string oid)
		{
			for (int i = 0; i < base.OutputBuffer.ItemCount(); i++)
			{
				CertificateEntry extension = (CertificateEntry)base.OutputBuffer.GetAt(i);
				if (oid.Equals(extension.GetDotNetName()))
				{
					// Returns the data of the first extension with a matching OID, or null when
					// none matches.
					return extension.GetData();
				}
			}
			return null;
		}

		/// <summary>
		/// One cache entry for a CA bundle file. Fingerprint holds the file's last-write ticks from
		/// when Store was loaded.
		/// </summary>
		private sealed class StoreCacheEntry
		{
			public CertificateStore2 Store;

			public long Fingerprint;
		}
	}
}
