/*
 * Models certificates and the stores they are read from. CertificateBase is a field bag that
 * clones shallowly. CertificateEntry pairs a string alias with a byte array and a protected flag,
 * and Certificate keeps its extensions as such entries keyed by OID. A Certificate's store-opening
 * constructors all chain into one main constructor, which may probe a Pkcs11Session for store type
 * 99, applies newline-separated config text, and then calls Initialize. Initialize copies the
 * inputs, CreateStore picks and opens an ICertificateReader, and the certificate info is looked up
 * by thumbprint or by subject. Later getters read that info and store, and the extension setters
 * work only while settings.IsNew is true.
 */
using System;
using System.Collections;

namespace App.Networking
{
	/// <summary>
	/// Abstract base whose fields hold certificate and store state for subclasses; Clone uses
	/// MemberwiseClone, so a clone shares every reference-type field (byte arrays, Store, the
	/// JsonPathNode fields) with the original.
	/// </summary>
	internal abstract class CertificateBase : LineConstants, ICloneable
	{
		internal int Version;
		internal bool IsActive;
		internal bool IsTemporary;
		internal bool IsReadOnly;
		internal ByteBuffer2 Parameters;
		internal bool IsExportable;
		internal long Size;
		internal bool IsExpired;
		internal bool IsOpen;
		internal string SourcePath;
		internal string Subject;
		internal string Password;
		internal string Issuer;
		internal JsonPathNode Extensions;
		internal JsonPathNode KeyUsages;
		internal string SerialNumber;
		internal string FriendlyName;
		internal string Comment;
		internal string Location;
		internal bool IsSigned;
		/// <summary>
		/// CertificateEntry returns this from GetDotNetName, and Certificate's extension search
		/// compares it with an OID.
		/// </summary>
		internal string Alias;
		/// <summary>
		/// Certificate keeps the store bytes here: it starts as ASCII "MY" and Initialize replaces
		/// it with a copy of the store argument.
		/// </summary>
		internal byte[] Payload;
		/// <summary>
		/// Certificate.GetKeyType caches its result here; -1 means not yet resolved.
		/// </summary>
		internal int KeyType;
		/// <summary>
		/// The reader opened by CreateStore; Dispose closes and clears it, and most Certificate
		/// getters return an empty value while it is null.
		/// </summary>
		internal ICertificateReader Store;
		internal bool IsLoaded;
		/// <summary>
		/// When true, Initialize opens a Pkcs11Session for store types other than 0 and 1; the
		/// InitMyCertStore config line sets it.
		/// </summary>
		internal bool AutoInitialize;
		internal int Position;
		internal bool IsDirty;

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Equals and GetHashCode defer to the base type unchanged.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Always returns null: the local is null, and "as string" on null gives null. Certificate
		/// hides this method with one that returns a bool.
		/// </summary>
		public virtual string GetLabel()
		{
			ICloneable label = null;
			return label as string;
		}

		public virtual void CopyFrom(CertificateBase source)
		{
		}

		protected CertificateBase()
		{
		}

		/// <summary>
		/// Plain holder of connection fields; no code here reads or writes them.
		/// </summary>
		internal sealed class ConnectionOptions
		{
			internal System.Net.IPAddress Address;
			internal string Host;
			internal bool IsEnabled;
			internal int Port;
			internal string Label;
			internal int Timeout;
			internal int Retries;
			internal int BufferSize;
			internal bool UseSsl;
			internal int Priority;
			internal bool IsSecure;
			internal AsyncCallback Callback;
			internal System.Threading.WaitCallback StartCallback;
			internal System.Threading.WaitCallback StopCallback;

			internal ConnectionOptions()
			{
			}
		}
	}
}
namespace App.Networking
{
	/// <summary>
	/// Name and value record: Certificate stores each extension as one, with the OID in Alias and
	/// the encoded value in entryData.
	/// </summary>
	internal sealed class CertificateEntry : CertificateBase
	{
		private bool isProtected;

		private StreamWrapper.ByteHolder entryData;

		public CertificateEntry()
		{
			this.entryData = new StreamWrapper.ByteHolder();
			this.Alias = "";
			this.entryData.Data = new byte[0];
			this.isProtected = false;
		}

		/// <summary>
		/// Field defaults are set first and then overwritten by the arguments; the data array is
		/// stored as given, while SetData passes a new array through ByteUtil.Copy.
		/// </summary>
		public CertificateEntry(string alias, byte[] data, bool protectedEntry)
		{
			this.entryData = new StreamWrapper.ByteHolder();
			this.Alias = "";
			this.entryData.Data = new byte[0];
			this.isProtected = false;
			this.Alias = alias;
			this.entryData.Data = data;
			this.isProtected = protectedEntry;
		}

		public string GetDotNetName()
		{
			return this.Alias;
		}

		public byte[] GetData()
		{
			return this.entryData.Data;
		}

		public bool IsProtected()
		{
			return this.isProtected;
		}

		public void SetData(byte[] data)
		{
			this.entryData.Data = ByteUtil.Copy(data);
		}

		public void SetProtected(bool value)
		{
			this.isProtected = value;
		}

		public void SetAlias(string alias)
		{
			this.Alias = alias;
		}

		/// <summary>
		/// Shallow copy: the clone shares entryData with the original, so SetData on one changes
		/// what GetData returns on the other.
		/// </summary>
		public override object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// Plain holder of cipher parameters; nothing here reads them.
		/// </summary>
		internal sealed class CipherSettings
		{
			internal System.Security.Cryptography.CipherMode Mode;
			internal System.Security.Cryptography.PaddingMode Padding;
			internal int KeySize;
			internal IntPtr NativeHandle;

			internal CipherSettings()
			{
			}
		}
	}
}
namespace App.Networking
{
	/// <summary>
	/// Wraps one certificate located in a store. settings holds the state every method shares
	/// (store type, password, encoded bytes, located info, IsNew), and most getters return "", null
	/// or empty bytes when settings.Info or Store is null.
	/// </summary>
	internal sealed class Certificate : CertificateBase, SshKeyBase, IDisposable
	{
		/// <summary>
		/// Parallel to KeyUsageNames: the mask at index i goes with the name at index i, and the
		/// bits descend from 128 to 1.
		/// </summary>
		protected internal static int[] KeyUsageMasks;

		protected internal static string[] KeyUsageNames;

		/// <summary>
		/// Set to the store password given to Initialize.
		/// </summary>
		private string storePasswordText;

		/// <summary>
		/// The subject argument given at construction; public-key lookups use it, and
		/// GetFriendlyName returns it when no info was found.
		/// </summary>
		private string subjectFilter;

		/// <summary>
		/// Extension entries loaded lazily from settings.Info by LoadExtensions; null until first
		/// use, and it stays null while Info is null.
		/// </summary>
		private DataBuffer extensionList;

		/// <summary>
		/// Set only by Initialize when AutoInitialize is on and the store type is not 0 or 1; when
		/// it is present, BuildChain reads certificates from it instead of from the store.
		/// </summary>
		private Pkcs11Session pkcs11Session;

		/// <summary>
		/// A value of 1 selects the LDAP forms in GetFriendlyName and GetIdentifier; any other
		/// value selects the DN forms. The DNFormat config line sets it.
		/// </summary>
		private int dnFormat;

		private nsoftware.Sys.Internal.Public.RtlLib.CertificateState settings;

		string[] SshKeyBase.GetPropertyNames()
		{
			return new string[]
			{
				"StoreType",
				"Store",
				"StorePassword",
				"Subject"
			};
		}

		bool SshKeyBase.IsStoreBacked()
		{
			return true;
		}

		/// <summary>
		/// Closes the store before disposing it and then nulls the field, so a second Dispose call
		/// does nothing; pkcs11Session is left as it is.
		/// </summary>
		public void Dispose()
		{
			if (this.Store != null)
			{
				this.Store.CloseStore();
				this.Store.Dispose();
				this.Store = null;
			}
		}

		/// <summary>
		/// Default state for a new certificate: IsNew ends true and Info is an empty
		/// CertificateInfo2, so the extension setters are allowed. The main constructor chains here
		/// and then clears IsNew again.
		/// </summary>
		public Certificate()
		{
			this.settings = new nsoftware.Sys.Internal.Public.RtlLib.CertificateState();
			this.settings.EncodedCertificate = LineConstants.EmptyBytes;
			this.Payload = ByteUtil.GetAsciiBytes("MY");
			this.storePasswordText = "";
			this.settings.Subject = "";
			this.settings.StorePassword = "";
			this.subjectFilter = "";
			this.KeyType = -1;
			this.settings.StoreType = 0;
			this.settings.Info = null;
			this.extensionList = null;
			this.Store = null;
			this.pkcs11Session = null;
			this.settings.IsNew = false;
			this.IsLoaded = false;
			this.dnFormat = 0;
			this.settings.UseInternalSecurity = !SecurityProvider.UsePlatformSecurityApi;
			this.settings.PersistPfxKey = true;
			this.settings.Thumbprint = "";
			this.settings.Config = "";
			this.AutoInitialize = true;
			this.settings.IsNew = true;
			this.settings.Info = new CertificateInfo2();
		}

		/// <summary>
		/// Wraps existing info without opening a store: Store stays null and IsNew is false, so
		/// store-backed getters return empty values and the setters throw.
		/// </summary>
		public Certificate(CertificateInfo2 info)
		{
			this.settings = new nsoftware.Sys.Internal.Public.RtlLib.CertificateState();
			this.settings.EncodedCertificate = LineConstants.EmptyBytes;
			this.Payload = ByteUtil.GetAsciiBytes("MY");
			this.storePasswordText = "";
			this.settings.Subject = "";
			this.settings.StorePassword = "";
			this.subjectFilter = "";
			this.KeyType = -1;
			this.settings.StoreType = 0;
			this.settings.Info = null;
			this.extensionList = null;
			this.Store = null;
			this.pkcs11Session = null;
			this.settings.IsNew = false;
			this.IsLoaded = false;
			this.dnFormat = 0;
			this.settings.UseInternalSecurity = !SecurityProvider.UsePlatformSecurityApi;
			this.settings.PersistPfxKey = true;
			this.settings.Thumbprint = "";
			this.settings.Config = "";
			this.AutoInitialize = true;
			this.settings.Info = info;
			this.settings.IsNew = false;
		}

		public Certificate(int storeType, byte[] store, string storePassword, string subject, byte[] encoded) : this(storeType, store, storePassword, subject, encoded, "")
		{
		}

		/// <summary>
		/// Main constructor; the this() chain sets the defaults, then IsNew is cleared so a loaded
		/// certificate cannot be edited through the setters.
		/// </summary>
		public Certificate(int storeType, byte[] store, string storePassword, string subject, byte[] encoded, string config) : this()
		{
			this.settings.IsNew = false;
			// Store type 99 is probed with a Pkcs11Session whose reported type replaces it, and a
			// hardware or protected-path token forces internal security. Any exception is
			// swallowed, leaving storeType as it stood when the throw happened.
			if (storeType == 99)
			{
				try
				{
					Pkcs11Session session = new Pkcs11Session();
					session.Open(store, storePassword);
					storeType = session.GetStoreType();
					if (session.IsOpen() && (session.GetTokenInfo().IsHardware() || session.GetTokenInfo().IsProtectedPath()))
					{
						this.settings.UseInternalSecurity = true;
					}
				}
				catch (Exception)
				{
				}
			}
			// Config must be applied before Initialize because it sets Thumbprint, AutoInitialize,
			// PersistPfxKey and UseInternalSecurity, which Initialize and CreateStore read; reload
			// is false so that Initialize runs only once.
			this.ApplyConfig(config, false);
			this.Initialize(storeType, store, storePassword, subject, encoded);
		}

		public Certificate(int storeType, byte[] store, string storePassword, string subject) : this(storeType, store, storePassword, subject, LineConstants.EmptyBytes)
		{
		}

		public Certificate(int storeType, string store, string storePassword, string subject) : this(storeType, ByteUtil.GetBytes(store), storePassword, subject, LineConstants.EmptyBytes)
		{
		}

		public Certificate(int storeType, byte[] store, string storePassword, byte[] encoded) : this(storeType, store, storePassword, "", encoded)
		{
		}

		/// <summary>
		/// Uses type 9 with the bytes as the store and "*" as the subject; with internal security,
		/// CreateStore also copies these bytes into EncodedCertificate, since 9 is not in its
		/// exclusion list.
		/// </summary>
		public Certificate(byte[] encoded) : this(9, encoded, "", "*", LineConstants.EmptyBytes)
		{
		}

		/// <summary>
		/// Same as the byte constructor but with type 8, which CreateStore does not copy into
		/// EncodedCertificate.
		/// </summary>
		public Certificate(string encoded) : this(8, ByteUtil.GetBytes(encoded), "", "*", LineConstants.EmptyBytes)
		{
		}

		private void ApplyConfig(string config, bool reload)
		{
			this.settings.Config = config;
			if (ByteUtil.IsNullOrEmpty(config))
			{
				return;
			}
			// Config is split on "\n" and a trailing "\r" is stripped, so CRLF text works too.
			// Each line must name one of the five known properties; any other name throws
			// CryptoException 202 after the earlier lines have already been applied.
			string[] lines = ByteUtil.Split(config, "\n", true, false);
			for (int index = 0; index < lines.Length; index++)
			{
				string line = lines[index];
				if (line.EndsWith("\r"))
				{
					line = ByteUtil.Substring(line, 0, line.Length - 1);
				}
				ConfigProperty property = new ConfigProperty(line);
				if (property.Is("PersistPFXKey"))
				{
					this.settings.PersistPfxKey = property.GetBoolValue();
				}
				else if (property.Is("UseInternalSecurityAPI"))
				{
					this.settings.UseInternalSecurity = property.GetBoolValue();
				}
				else if (property.Is("DNFormat"))
				{
					this.dnFormat = property.GetIntValue();
				}
				else if (property.Is("InitMyCertStore"))
				{
					this.AutoInitialize = property.GetBoolValue();
				}
				else if (property.Is("Thumbprint"))
				{
					this.settings.Thumbprint = property.GetValue();
				}
				else
				{
					throw new CryptoException(202, "Unknown config property name \"" + property.GetName() + "\".");
				}
			}
			// With reload, the store is rebuilt from the saved type, payload, password, subject
			// filter and encoded bytes, so the new settings take effect.
			if (reload)
			{
				this.Initialize(this.settings.StoreType, this.Payload, this.settings.StorePassword, this.subjectFilter, this.settings.EncodedCertificate);
			}
		}

		/// <summary>
		/// Stores copies of the inputs, opens the store, then locates the certificate info, by
		/// Thumbprint when one is configured and otherwise by subject plus encoded bytes.
		/// settings.Subject and IsLoaded are set only if every step succeeds.
		/// </summary>
		private void Initialize(int storeType, byte[] store, string storePassword, string subject, byte[] encoded)
		{
			this.settings.StoreType = storeType;
			this.Payload = ByteUtil.Copy(store);
			this.settings.StorePassword = storePassword;
			this.subjectFilter = subject;
			this.settings.EncodedCertificate = ByteUtil.Copy(encoded);
			this.storePasswordText = storePassword;
			this.CreateStore();
			if (this.settings.Thumbprint != null && this.settings.Thumbprint.Length > 0)
			{
				this.settings.Info = this.Store.FindByThumbprint(this.settings.Thumbprint);
			}
			else
			{
				this.settings.Info = this.Store.FindBySubject(subject, encoded);
			}
			// Types 0 and 1 never get a session. For other types, a failure here throws after
			// Store is already open and before IsLoaded is set.
			if (this.AutoInitialize && storeType != 0 && storeType != 1)
			{
				this.pkcs11Session = new Pkcs11Session();
				this.pkcs11Session.Open(store, storePassword);
				this.pkcs11Session.SelectCertificate(subject);
			}
			this.settings.Subject = subject;
			this.IsLoaded = true;
		}

		/// <summary>
		/// Chooses the reader in a fixed order. Types 11 and 12 always get Pkcs7CertificateLoader.
		/// Otherwise, without internal security, any type gets PlatformCertificateStore. With it, 0
		/// and 1 get CertificateStore, 6 and above get CertificateStore2, 2 and 3 get
		/// PfxCertificateStore, and anything else (4, 5 or a negative value) throws 271.
		/// </summary>
		private void CreateStore()
		{
			if (this.settings.StoreType == 11 || this.settings.StoreType == 12)
			{
				this.Store = new Pkcs7CertificateLoader();
			}
			else if (!this.UsesInternalSecurity())
			{
				this.Store = new PlatformCertificateStore();
				((PlatformCertificateStore)this.Store).SetPersistKey(this.settings.PersistPfxKey);
			}
			else if (this.settings.StoreType == 0 || this.settings.StoreType == 1)
			{
				this.Store = new CertificateStore();
			}
			else if (this.settings.StoreType >= 6)
			{
				this.Store = new CertificateStore2();
				// For a non-empty payload of any type from 6 upward except 6, 8, 13, 14, 16 and
				// 18, the payload is also taken as the encoded certificate: type 9 copies it, type
				// 8 does not.
				if (this.Payload.Length > 0 && this.settings.StoreType != 6 && this.settings.StoreType != 8 && this.settings.StoreType != 13 && this.settings.StoreType != 14 && this.settings.StoreType != 16 && this.settings.StoreType != 18)
				{
					this.settings.EncodedCertificate = ByteUtil.Copy(this.Payload);
				}
			}
			else if (this.settings.StoreType == 3 || this.settings.StoreType == 2)
			{
				this.Store = new PfxCertificateStore();
			}
			else
			{
				throw new CryptoException(271, "Store type not supported.");
			}
			// Every branch that does not throw leaves Store set, so this call always has a reader.
			this.Store.OpenStore(this.settings.StoreType, this.Payload, this.settings.StorePassword);
		}

		public ICertificateReader GetStore()
		{
			return this.Store;
		}

		/// <summary>
		/// Returns an empty table rather than null when no store is open.
		/// </summary>
		public Hashtable GetProperties()
		{
			return (this.Store == null) ? new Hashtable() : this.Store.CreateAttributeTable();
		}

		/// <summary>
		/// Hides the base GetLabel and returns settings.IsNew, which SetLocked writes and the
		/// extension and key-usage setters require to be true.
		/// </summary>
		public new bool GetLabel()
		{
			return this.settings.IsNew;
		}

		public void SetLocked(bool value)
		{
			this.settings.IsNew = value;
		}

		public byte[] GetPayload()
		{
			return this.Payload;
		}

		public string GetPassword()
		{
			return this.settings.StorePassword;
		}

		public int GetStoreType()
		{
			return this.settings.StoreType;
		}

		/// <summary>
		/// Platform stores, and stores without a Pkcs11Session, use GetChainFromStore and ignore
		/// extraStore. Otherwise each certificate from the session, plus each one from the
		/// extraStore file when that name is not empty, is turned into PEM and concatenated.
		/// KeyUtils.ParseCertificates then builds Certificate objects from the text, and any
		/// failure becomes CryptoException 274.
		/// </summary>
		public Certificate[] BuildChain(string extraStore)
		{
			Certificate[] chain;
			if (this.Store is PlatformCertificateStore)
			{
				chain = this.GetChainFromStore();
			}
			else if (this.pkcs11Session == null)
			{
				chain = this.GetChainFromStore();
			}
			else
			{
				try
				{
					string pem = "";
					DataBuffer result = new DataBuffer();
					DataBuffer certificates = this.pkcs11Session.GetCertificates();
					for (int index = 0; index < certificates.GetCount(); index++)
					{
						pem = pem + ByteUtil.GetString(ByteUtil.ToPem(((CertificateHolder)certificates.ItemAt(index)).GetRawData(), "CERTIFICATE"));
					}
					if (!ByteUtil.IsNullOrEmpty(extraStore))
					{
						Pkcs11Session extraSession = new Pkcs11Session();
						extraSession.LoadFile(extraStore);
						DataBuffer extraCertificates = extraSession.GetCertificates();
						for (int index = 0; index < extraCertificates.GetCount(); index++)
						{
							pem = pem + ByteUtil.GetString(ByteUtil.ToPem(((CertificateHolder)extraCertificates.ItemAt(index)).GetRawData(), "CERTIFICATE"));
						}
					}
					KeyUtils.ParseCertificates(this, pem, result);
					chain = (Certificate[])result.ToArray(typeof(Certificate));
				}
				catch (Exception ex)
				{
					throw new CryptoException(274, "Unable to retrieve certificate chain: " + CryptoException.DescribeException(ex));
				}
			}
			return chain;
		}

		/// <summary>
		/// Returns null without a store; otherwise asks the store for the chain keyed by the info's
		/// key id and wraps any exception, including one from a null Info, as CryptoException 274.
		/// </summary>
		public Certificate[] GetChainFromStore()
		{
			if (this.Store == null)
			{
				return null;
			}
			try
			{
				return this.Store.GetCertificateChain(this.settings.Info.GetKeyId());
			}
			catch (Exception ex)
			{
				throw new CryptoException(274, "Unable to retrieve certificate chain: " + CryptoException.DescribeException(ex));
			}
		}

		/// <summary>
		/// KeyUtils.ExportFormat 1 selects the text from GetPemData; any other value selects
		/// GetDataBytes.
		/// </summary>
		public byte[] ExportData()
		{
			if (KeyUtils.ExportFormat == 1)
			{
				return this.GetPemData();
			}
			return this.GetDataBytes();
		}

		/// <summary>
		/// Fills EncodedCertificate lazily from the info and caches it: types 13 and 10 keep the
		/// raw bytes, and other types wrap non-empty bytes as PEM "CERTIFICATE". When the info
		/// yields no bytes nothing is cached, and the next call tries again.
		/// </summary>
		public byte[] GetDataBytes()
		{
			if (this.settings.EncodedCertificate == null || this.settings.EncodedCertificate.Length == 0)
			{
				byte[] encoded = this.GetCertificateBytes();
				if (this.settings.StoreType == 13 || this.settings.StoreType == 10)
				{
					this.settings.EncodedCertificate = encoded;
				}
				else if (encoded.Length > 0)
				{
					this.settings.EncodedCertificate = ByteUtil.ToPem(encoded, "CERTIFICATE");
				}
			}
			return this.settings.EncodedCertificate;
		}

		public byte[] GetPemData()
		{
			return this.GetX509Data(true);
		}

		/// <summary>
		/// Info without a key blob but with encoded bytes becomes an X509Data XML fragment holding
		/// the Base64 text. Otherwise the private key PEM is tried when includePrivateKey is set,
		/// falling back to the certificate PEM; with no store both are empty, and so is the result.
		/// </summary>
		public byte[] GetX509Data(bool includePrivateKey)
		{
			if (this.settings.Info == null)
			{
				return LineConstants.EmptyBytes;
			}
			byte[] encoded = this.GetCertificateBytes();
			string text = "";
			if (!this.settings.Info.HasKeyBlob() && encoded != null && encoded.Length > 0)
			{
				text = "<X509Data><X509Certificate>";
				text = text + ByteUtil.GetAsciiString(ByteUtil.Base64Encode(encoded, 0, encoded.Length, true, 72));
				text += "</X509Certificate></X509Data>";
			}
			else
			{
				if (includePrivateKey)
				{
					text = this.GetPrivateKeyText();
				}
				if (ByteUtil.IsNullOrEmpty(text))
				{
					text = this.GetCertificateText();
				}
			}
			return ByteUtil.GetAsciiBytes(text);
		}

		public byte[] GetCertificateBytes()
		{
			if (this.settings.Info == null)
			{
				return LineConstants.EmptyBytes;
			}
			return this.settings.Info.GetEncoded();
		}

		public string GetSubjectAlternativeNames()
		{
			byte[] value = this.GetExtension("2.5.29.17");
			if (value != null && value.Length > 0)
			{
				return KeyUtils.FormatSubjectAltNames(value);
			}
			return "";
		}

		public void SetSubjectAlternativeNames(string names)
		{
			object encodedNames = KeyUtils.ParseSubjectAltNames(names);
			this.SetExtension("2.5.29.17", ((GeneralNameList)encodedNames).GetEncoded());
		}

		/// <summary>
		/// Linear search for the first entry whose alias equals oid; returns that entry's array
		/// itself, or EmptyBytes when no entry matches or no list could be loaded. oid must not be
		/// null.
		/// </summary>
		public byte[] GetExtension(string oid)
		{
			byte[] value = LineConstants.EmptyBytes;
			if (this.extensionList == null)
			{
				this.LoadExtensions();
			}
			if (this.extensionList != null)
			{
				for (int index = 0; index < this.extensionList.GetCount(); index++)
				{
					CertificateEntry entry = (CertificateEntry)this.extensionList.GetItem(index);
					if (oid.Equals(entry.GetDotNetName()))
					{
						value = entry.GetData();
						break;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Allowed only while IsNew. Replaces the data of the first matching entry, or else appends
		/// a new unprotected entry; when no list can be loaded because Info is null, the value is
		/// silently dropped.
		/// </summary>
		public void SetExtension(string oid, byte[] value)
		{
			if (!this.settings.IsNew)
			{
				throw new CryptoException(202, "This property may not be set when a certificate is loaded.");
			}
			if (this.extensionList == null)
			{
				this.LoadExtensions();
			}
			if (this.extensionList != null)
			{
				for (int index = 0; index < this.extensionList.GetCount(); index++)
				{
					CertificateEntry entry = (CertificateEntry)this.extensionList.GetItem(index);
					if (oid.Equals(entry.GetDotNetName()))
					{
						entry.SetData(value);
						return;
					}
				}
				this.extensionList.Add(new CertificateEntry(oid, ByteUtil.Copy(value), false));
			}
		}

		/// <summary>
		/// Loads from the info only once; later calls return the cached list even if the info
		/// changes.
		/// </summary>
		public DataBuffer LoadExtensions()
		{
			if (this.extensionList == null && this.settings.Info != null)
			{
				this.extensionList = this.settings.Info.GetExtensions();
			}
			return this.extensionList;
		}

		/// <summary>
		/// Walks the parsed extension. Within each top-level child, every field tagged 160 whose
		/// first child is also tagged 160 adds each of that child's children, as ASCII from
		/// ReadBytesAfter(0). Other tags are skipped, and an absent extension gives an empty list.
		/// </summary>
		public DataBuffer GetCrlDistributionPoints()
		{
			DataBuffer points = new DataBuffer();
			byte[] value = this.GetExtension("2.5.29.31");
			if (value.Length == 0)
			{
				return points;
			}
			BerCodec codec = new BerCodec(value);
			codec.ParseRecursive();
			for (int index = 0; index < codec.GetChildCount(); index++)
			{
				BerCodec point = codec.GetChild(index);
				for (int field = 0; field < point.GetChildCount(); field++)
				{
					BerCodec item = point.GetChild(field);
					if (item.GetTag() == 160)
					{
						BerCodec name = item.GetChild(0);
						if (name.GetTag() == 160)
						{
							for (int nameIndex = 0; nameIndex < name.GetChildCount(); nameIndex++)
							{
								points.Add(ByteUtil.GetAsciiString(name.GetChild(nameIndex).ReadBytesAfter(0)));
							}
						}
					}
				}
			}
			return points;
		}

		/// <summary>
		/// Checks IsNew before encoding, so a loaded certificate throws 202 without the usage text
		/// being parsed.
		/// </summary>
		public void SetExtendedKeyUsage(string usages)
		{
			if (!this.settings.IsNew)
			{
				throw new CryptoException(202, "This property may not be set when a certificate is loaded.");
			}
			this.SetExtension("2.5.29.37", KeyUtils.EncodeExtendedKeyUsage(usages));
		}

		public string GetSubjectName()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			return this.settings.Info.GetSubject();
		}

		public string GetValidFrom()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			return this.settings.Info.GetNotBefore();
		}

		public string GetValidTo()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			return this.settings.Info.GetNotAfter();
		}

		/// <summary>
		/// The current time is formatted and re-parsed, so it carries no fraction of a second, like
		/// the parsed validity strings. Returns -1 before ValidFrom, 1 after ValidTo and 0
		/// otherwise, so both bounds count as valid: a time equal to ValidTo gives 0, and one
		/// second later gives 1.
		/// </summary>
		public int CompareValidity()
		{
			DateTime now = DateTimeUtil.ParseDate(DateTimeUtil.FormatNow("dd-MMM-yyyy HH:mm:ss"));
			DateTime validFrom = DateTimeUtil.ParseDate(this.GetValidFrom());
			DateTime validTo = DateTimeUtil.ParseDate(this.GetValidTo());
			if (now.CompareTo(validFrom) < 0)
			{
				return -1;
			}
			if (now.CompareTo(validTo) > 0)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Falls back to the subject filter when no info was located.
		/// </summary>
		public string GetFriendlyName()
		{
			if (this.settings.Info == null)
			{
				return this.subjectFilter;
			}
			if (this.dnFormat == 1)
			{
				return this.settings.Info.GetSubjectLdap();
			}
			return this.settings.Info.GetSubjectDn();
		}

		public string GetIdentifier()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			if (this.dnFormat == 1)
			{
				return this.settings.Info.GetIdentifierLdap();
			}
			return this.settings.Info.GetIdentifierDn();
		}

		/// <summary>
		/// Returns false only when there is no store; otherwise the store decides, by the info's
		/// key id.
		/// </summary>
		public bool IsPrivateKeyAvailable()
		{
			if (this.Store == null)
			{
				return false;
			}
			return this.Store.HasPrivateKey(this.settings.Info.GetKeyId());
		}

		/// <summary>
		/// ExportFormat 1 gives KeyUtils PEM text, which is "" without an available private key;
		/// any other value asks the store for its private key PEM.
		/// </summary>
		public string GetKeyPem()
		{
			if (KeyUtils.ExportFormat == 1)
			{
				return this.GetPrivateKeyText();
			}
			return this.GetKeyText();
		}

		public string GetKeyText()
		{
			if (this.Store == null)
			{
				return "";
			}
			return this.Store.ExportPrivateKeyPem(this.settings.Info.GetKeyId());
		}

		/// <summary>
		/// Public key PEM from the store, looked up with the subject filter and encoded bytes
		/// rather than the info's key id.
		/// </summary>
		public string GetStoreEntry()
		{
			if (this.Store == null)
			{
				return "";
			}
			return this.Store.GetPublicKeyPem(this.subjectFilter, this.settings.EncodedCertificate);
		}

		public string GetPrivateKeyText()
		{
			if (this.Store != null && this.IsPrivateKeyAvailable())
			{
				return KeyUtils.ExportToPem(this, true);
			}
			return "";
		}

		public string GetCertificateText()
		{
			if (this.Store == null)
			{
				return "";
			}
			return KeyUtils.ExportToPem(this, false);
		}

		/// <summary>
		/// Resolved once and cached in KeyType, where the store's key specification wins. If the
		/// store reports -1, the algorithm name maps "" to 0, RSA_RSA to 1, X957_DSA to 2,
		/// IdEcPublicKey to 3, EdDSA to 4 and any other name to 255. Without a store it returns 0
		/// and caches nothing; GetFingerprint branches on 1 to 4.
		/// </summary>
		public int GetKeyType()
		{
			if (this.Store == null)
			{
				return 0;
			}
			if (this.KeyType == -1)
			{
				this.KeyType = this.Store.GetKeySpecification();
				if (this.KeyType == -1)
				{
					string algorithm = this.GetKeyAlgorithmName();
					if (algorithm == null || algorithm.Length == 0)
					{
						this.KeyType = 0;
					}
					else if (algorithm.Equals("RSA_RSA"))
					{
						this.KeyType = 1;
					}
					else if (algorithm.Equals("X957_DSA"))
					{
						this.KeyType = 2;
					}
					else if (algorithm.Equals("IdEcPublicKey"))
					{
						this.KeyType = 3;
					}
					else if (algorithm.Equals("EdDSA"))
					{
						this.KeyType = 4;
					}
					else
					{
						this.KeyType = 255;
					}
				}
			}
			return this.KeyType;
		}

		public string GetKeyAlgorithmName()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			return this.settings.Info.GetKeyAlgorithm();
		}

		public string GetPublicKeyAlgorithm()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			return this.settings.Info.GetPublicKeyAlgorithm();
		}

		public string GetSignatureName()
		{
			if (this.settings.Info == null)
			{
				return "";
			}
			return this.settings.Info.GetSignatureAlgorithm();
		}

		public string GetParameters()
		{
			return this.settings.Info.GetParameters();
		}

		public void SetKeyUsageText(string usage)
		{
			if (!this.settings.IsNew)
			{
				throw new CryptoException(202, "This property may not be set when a certificate is loaded.");
			}
			this.SetKeyUsage(KeyUtils.ParseKeyUsage(usage));
		}

		public void SetKeyUsage(int usage)
		{
			if (!this.settings.IsNew)
			{
				throw new CryptoException(202, "This property may not be set when a certificate is loaded.");
			}
			if (usage > 0)
			{
				BitStringValue bits = new BitStringValue();
				bits.content = ByteUtil.ToBytes(usage, 2);
				this.SetExtension("2.5.29.15", bits.GetValueBytes());
			}
			else
			{
				if (this.extensionList == null)
				{
					this.LoadExtensions();
				}
				if (this.extensionList != null)
				{
					for (int index = 0; index < this.extensionList.GetCount(); index++)
					{
						CertificateEntry entry = (CertificateEntry)this.extensionList.GetItem(index);
						if ("2.5.29.15".Equals(entry.GetDotNetName()))
						{
							this.extensionList.RemoveItem(index);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the store's private key for the info's key id, or null without a store.
		/// </summary>
		public IPrivateKey GetCertificateInfo()
		{
			if (this.Store == null)
			{
				return null;
			}
			return this.Store.GetPrivateKey(this.settings.Info.GetKeyId());
		}

		/// <summary>
		/// Looked up by subject filter and encoded bytes, like GetStoreEntry.
		/// </summary>
		public IPublicKey GetPublicKey()
		{
			if (this.Store == null)
			{
				return null;
			}
			return this.Store.GetPublicKey2(this.subjectFilter, this.settings.EncodedCertificate) ;
		}

		public IntPtr GetNativeHandle()
		{
			if (this.Store == null)
			{
				return IntPtr.Zero;
			}
			return this.Store.GetHandle();
		}

		/// <summary>
		/// Passes "MD5", which GetFingerprint does not match by name, so its default hash id is
		/// used.
		/// </summary>
		public string GetMd5Fingerprint()
		{
			return this.GetFingerprint("MD5");
		}

		/// <summary>
		/// Builds a key blob from the public key, hashes it and formats the result as
		/// colon-separated pairs. If the store yields no key, a temporary Certificate built from
		/// the decoded store entry PEM supplies one. A missing key, an unhandled key type or a
		/// CryptoException leaves the result ""; other exceptions propagate.
		/// </summary>
		public string GetFingerprint(string algorithm)
		{
			string fingerprint = "";
			try
			{
				PacketBuffer buffer = new PacketBuffer();
				IPublicKey publicKey = this.GetPublicKey();
				if (publicKey == null && this.GetStoreEntry().Length > 0)
				{
					Certificate storeCertificate = new Certificate(ByteUtil.DecodePem(this.GetStoreEntry()));
					publicKey = storeCertificate.GetPublicKey();
				}
				if (publicKey != null)
				{
					// Each branch writes the algorithm name and then length-prefixed key parts:
					// RSA writes exponent then modulus, and DSA an empty name then p, q, g and y.
					// EC writes the "ecdsa-sha2-" name, the curve name and the point bytes. A key
					// whose class does not match the type writes nothing.
					if (this.GetKeyType() == 1)
					{
						RsaPublicKeyStructure rsaKey = publicKey as RsaPublicKeyStructure;
						// RSA gets a second try: if the key object is not an
						// RsaPublicKeyStructure, the store entry is decoded into a temporary
						// Certificate to get one.
						if (rsaKey == null && this.GetStoreEntry().Length > 0)
						{
							Certificate rsaCertificate = new Certificate(ByteUtil.DecodePem(this.GetStoreEntry()));
							rsaKey = rsaCertificate.GetPublicKey() as RsaPublicKeyStructure;
						}
						if (rsaKey != null)
						{
							buffer.WriteAsciiString("ssh-rsa");
							buffer.WriteLengthPrefixed(rsaKey.GetPublicExponent().ToUnsignedByteArray());
							buffer.WriteLengthPrefixed(rsaKey.GetModulus().ToUnsignedByteArray());
						}
					}
					else if (this.GetKeyType() == 2)
					{
						DsaPublicKeyStructure dsaKey = publicKey as DsaPublicKeyStructure;
						if (dsaKey != null)
						{
							buffer.WriteAsciiString("");
							buffer.WriteLengthPrefixed(dsaKey.GetParameters().GetP().ToUnsignedByteArray());
							buffer.WriteLengthPrefixed(dsaKey.GetParameters().GetQ().ToUnsignedByteArray());
							buffer.WriteLengthPrefixed(dsaKey.GetParameters().GetG().ToUnsignedByteArray());
							buffer.WriteLengthPrefixed(dsaKey.GetY().ToUnsignedByteArray());
						}
					}
					else if (this.GetKeyType() == 3)
					{
						EcdsaKeyBase ecKey = publicKey as EcdsaKeyBase;
						if (ecKey != null)
						{
							CurveKeyPair curve = new CurveKeyPair();
							curve.CurveId = EcKey.GetCurveIdFromParameters(ecKey.GetCurve());
							curve.PointX = CurveKeyPair.FitToLength(EcKey.ToBytes(ecKey.GetPublicPoint().GetX()), curve.GetByteLength());
							curve.PointY = CurveKeyPair.FitToLength(EcKey.ToBytes(ecKey.GetPublicPoint().GetY()), curve.GetByteLength());
							string curveName = EcKey.GetCurveName(curve.CurveId);
							buffer.WriteAsciiString("ecdsa-sha2-" + curveName);
							buffer.WriteAsciiString(curveName);
							buffer.WriteLengthPrefixed(curve.GetSignatureBytes(false));
						}
					}
					else if (this.GetKeyType() == 4)
					{
						EdPublicKey edKey = publicKey as EdPublicKey;
						if (edKey != null)
						{
							CurveKeyPair curve = new CurveKeyPair();
							curve.CurveId = edKey.GetAlgorithm().GetAlgorithm();
							curve.PublicKey = edKey.GetPublicKey();
							// Curve id 3 selects "ssh-ed25519"; any other id selects "ssh-ed448".
							if (curve.CurveId == 3)
							{
								buffer.WriteAsciiString("ssh-ed25519");
							}
							else
							{
								buffer.WriteAsciiString("ssh-ed448");
							}
							buffer.WriteLengthPrefixed(curve.PublicKey);
						}
					}
				}
				if (buffer.GetLength() > 0)
				{
					byte[] blob = buffer.ToArray();
					int hashAlgorithm;
					// SHA1 and SHA256 are matched without regard to case; every other name, "MD5"
					// included, falls to the default id.
					if (ByteUtil.EqualsIgnoreCase(algorithm, "SHA1"))
					{
						hashAlgorithm = 7;
					}
					else if (ByteUtil.EqualsIgnoreCase(algorithm, "SHA256"))
					{
						hashAlgorithm = 15;
					}
					else
					{
						hashAlgorithm = 6;
					}
					// The hash goes through ByteUtil.Digest(8, ...) and its output bytes are read
					// two at a time as characters, with ":" between pairs but not after the last:
					// output bytes a, b, c, d give "ab:cd".
					byte[] hex = ByteUtil.Digest(8, ByteUtil.Digest(hashAlgorithm, blob));
					for (int index = 0; index < hex.Length; index += 2)
					{
						fingerprint = fingerprint + (char)hex[index];
						fingerprint = fingerprint + (char)hex[index + 1];
						if (index < hex.Length - 2)
						{
							fingerprint = fingerprint + ":";
						}
					}
				}
			}
			catch (CryptoException)
			{
			}
			return fingerprint;
		}

		/// <summary>
		/// True only when info exists and has a key blob; GetX509Data uses the same key-blob test
		/// to choose between XML and PEM output.
		/// </summary>
		public bool HasCertificate()
		{
			return this.settings.Info != null && this.settings.Info.HasKeyBlob();
		}

		/// <summary>
		/// True if config or the PKCS11 probe forced internal security, or if the platform API is
		/// disabled globally; by default settings.UseInternalSecurity already holds the negated
		/// global flag.
		/// </summary>
		public bool UsesInternalSecurity()
		{
			return this.settings.UseInternalSecurity || !SecurityProvider.UsePlatformSecurityApi;
		}

		public bool IsCustomStore()
		{
			return this.settings.StoreType == 20;
		}

		/// <summary>
		/// Shallow copy: the clone shares settings, Store and the extension list, so disposing or
		/// editing one affects the other.
		/// </summary>
		public override object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// Fills the two parallel eight-entry key usage tables; keep both in the same order when
		/// editing either.
		/// </summary>
		static Certificate()
		{
			Certificate.KeyUsageMasks = new int[]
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
			Certificate.KeyUsageNames = new string[]
			{
				"Digital Signatures",
				"Key Authentication",
				"Key Encryption",
				"Data Encryption",
				"Key Agreement",
				"Certificate Signing",
				"Key Signing",
				"Encryption Only"
			};
		}
	}
}
