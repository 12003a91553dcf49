using System;
using System.Collections;

namespace App.Networking
{
	// The certificate store readers CertificateManager and Certificate open (CertificateStore, the file stores of
	// CertificateStore2, Pkcs7CertificateLoader, NativeCertificateStore, PfxStoreReader).
	internal interface ICertificateReader : IDisposable
	{
		void OpenStore(int storeType, byte[] storeName, string pin);
		void CloseStore();
		void ExportCertificateChain(CertificateManager manager);
		CertificateInfo2 FindByThumbprint(string thumbprint);
		CertificateInfo2 FindBySubject(string subject, byte[] encoded);
		Certificate[] GetCertificateChain(string alias);
		bool HasPrivateKey(string alias);
		string ExportPrivateKeyPem(string alias);
		string GetPublicKeyPem(string subject, byte[] encoded);
		int GetKeySpecification();
		IPrivateKey GetPrivateKey(string alias);
		IPublicKey GetPublicKey2(string subject, byte[] encoded);
		IntPtr GetHandle();
		Hashtable CreateAttributeTable();
	}

	// The file stores name the reader's members their own way; these map the reader onto them.
	internal partial class CertificateStore2
	{
		void ICertificateReader.OpenStore(int storeType, byte[] storeName, string pin) { Load(storeType, storeName, pin); }
		void ICertificateReader.CloseStore() { Close(); }
		void ICertificateReader.ExportCertificateChain(CertificateManager manager) { EnumerateCertificates(manager); }
		CertificateInfo2 ICertificateReader.FindBySubject(string subject, byte[] encoded) { return FindByKeyId(subject, encoded); }
		Certificate[] ICertificateReader.GetCertificateChain(string alias) { return GetChain(alias); }
		int ICertificateReader.GetKeySpecification() { return GetKeyType(); }
		IPublicKey ICertificateReader.GetPublicKey2(string subject, byte[] encoded) { return FindPrivateKey(subject, encoded); }
		IntPtr ICertificateReader.GetHandle() { return GetHandle(); }
		Hashtable ICertificateReader.CreateAttributeTable() { return GetProperties(); }
	}
}
namespace App.Networking
{
	// The transform of an authenticated cipher (GCM, CCM): a block transform whose tag is read after
	// encryption and given before the final block of decryption.
	internal interface CipherTransform : System.Security.Cryptography.ICryptoTransform
	{
		byte[] GetTag();
		void SetTag(byte[] tag);
	}
}

namespace App.Networking
{
	using System.IO;
	using Org.BouncyCastle.Pkcs;
	using Org.BouncyCastle.Security;

	/// <summary>
	/// The certificate store of the platform (user or machine store by name) when the platform
	/// security API is used: the .NET certificate store reader CertificateStore does the work;
	/// SetPersistKey keeps whether imported keys are persisted.
	/// </summary>
	internal sealed class PlatformCertificateStore : ICertificateReader
	{
		private readonly CertificateStore store = new CertificateStore();
		private bool persistKey = true;

		internal void SetPersistKey(bool value) { persistKey = value; }

		public void OpenStore(int storeType, byte[] storeName, string pin) { store.OpenStore(storeType, storeName, pin); }
		public void CloseStore() { store.CloseStore(); }
		public void ExportCertificateChain(CertificateManager manager) { store.ExportCertificateChain(manager); }
		public CertificateInfo2 FindByThumbprint(string thumbprint) { return store.FindByThumbprint(thumbprint); }
		public CertificateInfo2 FindBySubject(string subject, byte[] encoded) { return store.FindBySubject(subject, encoded); }
		public Certificate[] GetCertificateChain(string alias) { return store.GetCertificateChain(alias); }
		public bool HasPrivateKey(string alias) { return store.HasPrivateKey(alias); }
		public string ExportPrivateKeyPem(string alias) { return store.ExportPrivateKeyPem(alias); }
		public string GetPublicKeyPem(string subject, byte[] encoded) { return store.GetPublicKeyPem(subject, encoded); }
		public int GetKeySpecification() { return store.GetKeySpecification(); }
		public IPrivateKey GetPrivateKey(string alias) { return store.GetPrivateKey(alias); }
		public IPublicKey GetPublicKey2(string subject, byte[] encoded) { return store.GetPublicKey2(subject, encoded); }
		public IntPtr GetHandle() { return store.GetHandle(); }
		public Hashtable CreateAttributeTable() { return store.CreateAttributeTable(); }
		public void Dispose() { store.Dispose(); }
	}

	/// <summary>
	/// A PKCS#12 (PFX) file (store type 2) or blob (3): its certificates and private key are read with
	/// BouncyCastle's Pkcs12Store and handed to the file store as PEM (certificates, then the PKCS#8 key).
	/// </summary>
	internal sealed class PfxCertificateStore : CertificateStore2
	{
		public override void Load(int storeType, byte[] data, string password)
		{
			if (storeType == 2) data = KeyUtils.ReadFile(ByteUtil.Utf8String(data));
			Pkcs12Store pfx = new Pkcs12StoreBuilder().Build();
			try
			{
				pfx.Load(new MemoryStream(data), (password ?? "").ToCharArray());
			}
			catch (Exception ex)
			{
				throw new CryptoException(ex, 271, "Cannot open certificate store: " + ex.Message);
			}
			System.Text.StringBuilder pem = new System.Text.StringBuilder();
			foreach (string alias in pfx.Aliases)
			{
				X509CertificateEntry certificate = pfx.GetCertificate(alias);
				if (certificate != null) pem.Append(ByteUtil.ToAsciiString(ByteUtil.ToPem(certificate.Certificate.GetEncoded(), "CERTIFICATE")));
			}
			foreach (string alias in pfx.Aliases)
			{
				if (pfx.IsKeyEntry(alias))
				{
					byte[] key = PrivateKeyInfoFactory.CreatePrivateKeyInfo(pfx.GetKey(alias).Key).GetDerEncoded();
					pem.Append(ByteUtil.ToAsciiString(ByteUtil.ToPem(key, "PRIVATE KEY")));
					break;
				}
			}
			base.Load(7, ByteUtil.EncodeLatin1(pem.ToString()), null);
		}
	}
}
