/*
 * Loads certificate-store data in one of several numbered formats and answers certificate and key
 * queries against what was parsed. Load records the passphrase and format, then ParseStoreData
 * dispatches on the format number to PEM, SSH, PuTTY, XML, JSON web key or PKCS#11 decoders. These
 * decoders fill the shared Certificates list and the PrivateKey, PublicKeyData and Attributes
 * fields. The lookup methods (SelectCertificate, FindPrivateKey, GetPublicKeyPem, GetChain) read
 * that shared state afterwards, so Load must run before any of them. When a parse yields a key
 * pair but no new certificate, a self-signed certificate is generated so certificate lookups still
 * find an entry.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace App.Networking
{	
	/// <summary>
	/// 
	///	Certificate store class. Holds the certificates and the key pair loaded
	///	from certificate store data.
	///		
	/// </summary>
	internal partial class CertificateStore2 : SecurityProvider, ICertificateReader, System.IDisposable {
		internal IntPtr NativeHandle;

		internal Certificate StoreKey;

		internal Boolean IsInitialized;

		internal UInt32 Flags2;

		/// <summary>
		/// the key pair loaded from the store.
		/// </summary>
		protected internal KeyBase PrivateKey = null;

		/// <summary>
		/// Passed as the key name to every KeyUtils.GetKeyObject call in this class.
		/// </summary>
		protected internal String KeyName2 = "";

		/// <summary>
		/// Holds CertificateEntry2 items, appended to by ParseStoreData and ReadXmlKeys and scanned
		/// by every lookup; Load never clears it, so repeated loads accumulate entries.
		/// </summary>
		protected internal DataBuffer Certificates = new DataBuffer();

		/// <summary>
		/// the subject of the last selected certificate.
		/// </summary>
		protected internal String CurrentSubject = "";

		// the type of data stored in the store (file)
		protected internal int FormatId = 0;

		// the raw data stored in the file
		protected internal byte[] Data = SecurityProvider.EmptyBytes;

		// the password for the certificate store if it is encrypted
		protected internal String Passphrase = "";

		// the public key data
		protected internal byte[] PublicKeyData = SecurityProvider.EmptyBytes;

		// the encoded data of the last selected certificate
		protected internal byte[] EncodedResult = SecurityProvider.EmptyBytes;

		// the key attributes
		protected internal Hashtable Attributes = new Hashtable();

		/// <summary>
		/// Default constructor. Intended mainly for internal use.
		/// </summary>
		protected internal CertificateStore2() : base(new Object()) {
		}

		/// <summary>
		/// 
		///     Load the certificate store from data.
		///     
		/// </summary>
		/// <param name="format">
		///     The format of the certificate store.
		/// </param>
		/// <param name="data">
		///		data containing certificate store data.
		/// </param>
		/// <param name="password">
		///		Optional password string, used if the certificate store is encrypted.
		/// </param>
		public virtual void Load(int format, byte[] data, String password) {
			// Passphrase must be set before parsing, because ParseStoreData reads the field rather
			// than a parameter.
			Passphrase = password;
			FormatId = format;
			// Data keeps the ByteUtil.CopyOf result, while parsing below works on the caller's
			// array.
			Data = ByteUtil.CopyOf(data);
			ParseStoreData(format, data);
		}

		/// <summary>
		///     Closes the store.
		/// </summary>
		public virtual void Close() {
		}

		/// <summary>
		/// 
		///     Decodes the store data.
		///     
		/// </summary>
		/// <param name="format">
		///     The format of the <paramref name="data"/>
		/// </param>
		/// <param name="data">
		///     The store data.
		/// </param>
		private void ParseStoreData(int format, byte[] data) {
			// The UTF-8 text is what the PEM, SSH, PuTTY, XML and JSON branches search; binary
			// branches use data directly.
			String text = ByteUtil.Utf8String(data);

			// For these formats the text is handed to KeyUtils.ReadFile, and the returned bytes
			// replace data and are re-read as Latin-1 text.
			if (format == 6 ||
				format == 8 ||
				format == 13 ||
				format == 14 ||
				format == 16 ||
				format == 18)
			{
				data = KeyUtils.ReadFile(text);
				text = ByteUtil.DecodeLatin1(data);
			}

			// Empty text ends the parse silently, with no certificate or key added and no
			// exception.
			if (ByteUtil.IsEmptyText(text))
				return;

			// Formats 14 to 19 skip the PEM pattern search and get an empty matcher, so they
			// always reach their own branch below.
			bool noPemBlocks = format == 14 || format == 15 || format == 16 ||
							format == 17 || format == 18 || format == 19;

			// Captured so the final step can tell whether this parse added a certificate,
			// independent of entries from earlier loads.
			int previousCount = Certificates.ItemCount();

			RegexReplacer blocks = noPemBlocks ? 
							new RegexReplacer("", null) :
							KeyUtils.PemBlockPattern.FindAll(text);

			// When IsAtEnd reports true, the matched PEM blocks are walked one by one with
			// MoveNext; otherwise the format-specific branches handle the whole input.
			if (blocks.IsAtEnd()) {
				do {
					String block = blocks.GetGroupValue(0);
					String label = blocks.GetGroupValue(3);
					String keyType = blocks.GetGroupValue(5);
					String keyKind = blocks.GetGroupValue(7);
					String headers = blocks.GetGroupValue(8);
					String body = blocks.GetGroupValue(9);

					// A block without a label is only accepted for some formats: 6 to 9 reject it,
					// 10 and 13 build a type such as "SSH2 PUBLIC" from the old keyKind, then
					// keyKind becomes PRIVATE if a passphrase was given and PUBLIC otherwise.
					if (!(label != null && label.Length != 0))
					{
						if (format == 6 || format == 7 || format == 8 || format == 9)
							throw new CryptoException(271, "Cannot open certificate store: public key encoding method is unknown.");
						else if (format == 10 || format == 13)
							keyType = "SSH2 " + keyKind;

						if (Passphrase != null && Passphrase.Length > 0)
							keyKind = "PRIVATE";
						else
							keyKind = "PUBLIC";
					}

					// CERTIFICATE blocks, matched without regard to case, become entries; any
					// other block is treated as a key.
					if (label != null &&
						ByteUtil.SameIgnoringCase(label, "CERTIFICATE"))
					{
						CertificateEntry2 entry = new CertificateEntry2();

						entry.Certificate = ParseCertificate(KeyUtils.ToDer(ByteUtil.EncodeLatin1(body)));
						entry.Subject = GetSubjectName(entry.Certificate);

						Certificates.Add(entry);
					}
					else
					{
						// For a PUBLIC block, the whole PEM text, armour lines included, is kept
						// as PublicKeyData for SelectCertificate.
						if (ByteUtil.SameIgnoringCase(keyKind, "PUBLIC"))
						{
							PublicKeyData = ByteUtil.EncodeLatin1(block);
						}

						// Runs for every non-certificate block, so when several key blocks appear
						// the last one decoded becomes PrivateKey.
						PrivateKey = DecodeBase64Key(body, Passphrase, headers, keyKind, keyType, KeyName2);
					}
				} while (blocks.MoveNext());
			}
			else if (format == 8 || format == 9)
			{
				// Without PEM blocks, formats 8 and 9 parse the whole input as one certificate;
				// decode failures are rethrown as code 271 with the original as inner exception.
				try {
					CertificateEntry2 entry = new CertificateEntry2();
					entry.Certificate = ParseCertificate(KeyUtils.ToDer(data));
					entry.Subject = GetSubjectName(entry.Certificate);

					Certificates.Add(entry);
				} catch (Exception fe) when (fe is CryptoException || fe is FormatException) {
					throw new CryptoException(fe, 271, "Invalid certificate.");
				}
			}
			else if (format == 13 || format == 10)
			{
				// If the SSH public-key pattern matches, group 6 of the match replaces data;
				// otherwise the raw bytes are decoded as they are.
				blocks = KeyUtils.SshPublicKeyPattern.FindAll(text);

				if (blocks.IsAtEnd())
				{
					text = blocks.GetGroupValue(6);
					data = ByteUtil.Utf8Bytes(text);
				}

				// The same bytes serve as PublicKeyData and as input to DecodeKey with the fixed
				// type "SSH2 PUBLIC".
				PublicKeyData = data;
				PrivateKey = DecodeKey(data, "", "", "PUBLIC", "SSH2 PUBLIC", KeyName2);
			}
			else if (format == 14 || format == 15)
			{
				// PuTTY key text is loaded into a fresh KeyStore using the store passphrase.
				KeyStore keyStore = new KeyStore();
				KeyUtils.LoadPuttyKey(keyStore, text, Passphrase);

				PrivateKey = KeyUtils.GetKeyObject(keyStore, KeyName2);
			}
			else if (format == 16 || format == 17)
			{
				// XML input must contain one of these element names; otherwise the load fails with
				// code 271.
				if (text.IndexOf("DSAKeyValue") >= 0 ||
					text.IndexOf("RSAKeyValue") >= 0 ||
					text.IndexOf("X509Data") >= 0)
				{
					MarkupParser doc2 = new MarkupParser(null, new Object());
					doc2.SetBuildDom(true);
					doc2.SetConfigString(text);

					DataBuffer privateKeys = new DataBuffer();

					ReadXmlKeys(doc2.DocumentRoot, KeyName2, Certificates, privateKeys);

					// Certificates found in the XML are already appended to the shared list; only
					// the first of the collected keys is kept as PrivateKey.
					if (Certificates.ItemCount() <= 0 && privateKeys.ItemCount() <= 0)
					{
						throw new CryptoException(271, "Cannot open certificate store: XML encoding method is unknown.");
					}
					else if (privateKeys.ItemCount() > 0)
						PrivateKey = (KeyBase) privateKeys.GetAt(0);
				}
				else
					throw new CryptoException(271, "Cannot open certificate store: XML encoding method is unknown.");
			}
			else if (format == 19 || format == 18)
			{
				// The JSON web key's Attributes replace the store's Attributes whatever the key
				// contents.
				KeyStore dp = new KeyStore();
				
				KeyUtils.LoadJsonWebKey(dp, text);
				Attributes = dp.Attributes;
				// When IsComplete reports false, PublicKeyData is set by ByteUtil.UnwrapPem with
				// the PUBLIC KEY label over the UTF-8 bytes of KeyUtils.we's result.
				if (!dp.IsComplete())
					PublicKeyData = ByteUtil.UnwrapPem(ByteUtil.EncodeUtf8(KeyUtils.we(dp)), "PUBLIC KEY");

				PrivateKey = KeyUtils.GetKeyObject(dp, KeyName2);
			}
			else if (format == 7 || format == 6)
			{
				// Formats 6 and 7 parse the data as one certificate; failures become code 271
				// without the inner exception.
				try {
					CertificateEntry2 entry = new CertificateEntry2();

					entry.Certificate = ParseCertificate(KeyUtils.ToDer(data));
					entry.Subject = GetSubjectName(entry.Certificate);

					Certificates.Add(entry);
				} catch (Exception ex) when (ex is CryptoException || ex is FormatException) {
					throw new CryptoException(271, "Cannot open certificate store: could not read store data.");
				}
			}
			else if (format == 20)
			{
				try {
					Pkcs11Session session = new Pkcs11Session();
					// The session receives the raw data and the passphrase; a null result from S()
					// aborts the load.
					session.h(data, Passphrase);

					//detect key pair object
					if (session.S() == null) 
						throw new CryptoException("Invalid PKCS#11 certificate data");

					// A non-null a() contributes its c member as the single certificate entry.
					if (session.a() != null)
					{
						CertificateEntry2 entry = new CertificateEntry2();
						entry.Certificate = session.a().c;
						entry.Subject = GetSubjectName(entry.Certificate);
						
						Certificates.Add(entry);
					}

					// The key and the Attributes that HasPrivateKey reads for format 20 both come
					// from S().
					if (session.S() != null)
					{
						PrivateKey = KeyUtils.GetKeyObject(session.S(), KeyName2);
						Attributes = session.S().Attributes;
					}
				} catch (CryptoException) {
					throw new CryptoException(271, "Cannot open certificate store: Invalid PKCS#11 certificate data.");
				}
			}
			else
				throw new CryptoException(271, "Cannot open certificate store: could not read store data.");

			// When this parse added no certificate but the key pair has a secondary (private) key,
			// a self-signed certificate is generated and marked valid, so lookups have an entry to
			// return.
			if (Certificates.ItemCount() == previousCount && PrivateKey != null && PrivateKey.GetSecondaryKey() != null)
			{
				CertificateEntry2 entry = new CertificateEntry2();
				entry.Certificate = CreateCertificateForKey(PrivateKey);
				entry.Subject = GetSubjectName(entry.Certificate);
				entry.IsValid = true;

				Certificates.Add(entry);
			}
		}

		/// <summary>
		/// Builds a self-signed certificate for the key pair with subject "CN=pem_key_" followed by
		/// ByteUtil.TicksText() and the SHA1 algorithm name; a CryptographicException from signing
		/// is rewrapped as CryptoException.
		/// </summary>
		private static CertificateData CreateCertificateForKey(KeyBase key){
			CertificateData cert = new CertificateData();
			KeyStore keyPair = new KeyStore();

			KeyUtils.HH(keyPair, key);
				
			try {
				cert.Structure = KeyUtils.BuildSelfSigned(keyPair,
								   "CN=pem_key_" + ByteUtil.TicksText(),
								   1,
								   0,
								   365,
								   null,
								   null,
								   "SHA1");
			} catch (CryptographicException e) {
				throw new CryptoException(e);
			}
			return cert;
		}

		/// <summary>
		/// Decodes DER bytes into a new CertificateData; decode errors propagate to the caller.
		/// </summary>
		private static CertificateData ParseCertificate(byte[] data){
			CertificateData cert = new CertificateData();
			cert.Decode(data);
			return cert;
		}

		/// <summary>
		/// Walks the XML tree depth-first; nodes matching X509Data, RSAKeyValue or DSAKeyValue are
		/// consumed whole and their children are not searched further.
		/// </summary>
		private static void ReadXmlKeys(XmlNode node, String keyName, DataBuffer certificates, DataBuffer privateKeys){
			if (node == null)
				return;

			// Only the first X509Certificate child is read, decoded from base64 text and appended
			// to certificates.
			if (node.MatchesName("X509Data")){
				XmlNode certNode = node.FindChild("X509Certificate");

				if (certNode != null){
					CertificateEntry2 cert = new CertificateEntry2();
					cert.Certificate = ParseCertificate(ByteUtil.DecodeBase64Text(certNode.GetText()));
					cert.Subject = GetSubjectName(cert.Certificate);

					certificates.Add(cert);
				}
			}
			else if (node.MatchesName("RSAKeyValue")){
				// KeyType 1 is paired with the RSA parameter names here; element names absent from
				// the XML leave those RsaParams members unset.
				KeyStore keyStore = new KeyStore();
				keyStore.KeyType = 1;
				// GetNewLine bounds the child index here and in the other loops of this method.
				for (int i = 0; i < node.GetNewLine(); i++) {
					XmlNode child = node.GetNodeAt(i);
					if (child.MatchesName("Modulus"))
						keyStore.RsaParams.Modulus = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("Exponent"))
						keyStore.RsaParams.Exponent = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("D"))
						keyStore.RsaParams.D = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("P"))
						keyStore.RsaParams.P = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("Q"))
						keyStore.RsaParams.Q = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("InverseQ"))
						keyStore.RsaParams.InverseQ = ByteUtil.DecodeBase64Text(child.GetText());
				}

				// Each key element adds one key, so a document with two RSAKeyValue elements
				// yields two entries.
				privateKeys.Add(KeyUtils.GetKeyObject(keyStore, keyName));
			}
			else if (node.MatchesName("DSAKeyValue")){
				// KeyType 2 is paired with the DSA parameter names P, Q, G, Y and X.
				KeyStore keyStore = new KeyStore();
				keyStore.KeyType = 2;

				for (int i = 0; i < node.GetNewLine(); i++) {
					XmlNode child = node.GetNodeAt(i);
					if (child.MatchesName("P"))
						keyStore.DsaParams.P = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("Q"))
						keyStore.DsaParams.Q = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("G"))
						keyStore.DsaParams.G = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("Y"))
						keyStore.DsaParams.Y = ByteUtil.DecodeBase64Text(child.GetText());
					else if (child.MatchesName("X"))
						keyStore.DsaParams.X = ByteUtil.DecodeBase64Text(child.GetText());
				}
				privateKeys.Add(KeyUtils.GetKeyObject(keyStore, keyName));
			}
			else for (int i = 0; i < node.GetNewLine(); i++) {
				// Any other element is only a container: its children are searched recursively.
				ReadXmlKeys(node.GetNodeAt(i), keyName, certificates, privateKeys);
			}
		}

		/// <summary>
		/// Converts the base64 body text to Latin-1 bytes and delegates to DecodeKey with the same
		/// arguments.
		/// </summary>
		private static KeyBase DecodeBase64Key(String encoded, String password, String headers, String keyKind, String keyType, String keyName){
			KeyBase res = DecodeKey(ByteUtil.EncodeLatin1(encoded), password, headers, keyKind, keyType, keyName);
			return res;
		}

		/// <summary>
		/// Chooses a decoder from keyType and keyKind: SSH2 types first, then PRIVATE kinds
		/// (PKCS#8, OpenSSH or OpenSSL with optional PEM decryption), and every other case through
		/// the public-key path.
		/// </summary>
		private static KeyBase DecodeKey(byte[] data, String password, String headers, String keyKind, String keyType, String keyName){

			byte[] iv = null;
			String cipherList = null;
			bool privatePEMKey = keyKind != null && ByteUtil.SameIgnoringCase(keyKind, "PRIVATE");
			KeyBase tmpKeyPair = null;
			KeyStore keyStore = new KeyStore();
			
			// Header lines have the form "Tag: value"; only DEK-Info is used, giving the cipher
			// name and the IV.
			if (headers != null && headers.Length > 0) {
				// Parse the headers, if any
				int index = 0;
				// Loops while a colon lies beyond the current index; each pass consumes one header
				// line including its trailing newline.
				while (headers.IndexOf(':', index) > 0) {
					// Get the header tag
					String tag = "";
					// Characters up to the colon form the tag; the colons and spaces after it are
					// skipped next.
					while (headers[index] != ':') {
						tag = tag + headers[index];
						index++;
					}
					// Skip the colon and whitespace between the tag and the tag value
					while (headers[index] == ':' || headers[index] == ' ') {
						index++;
					}

					// Get the tag value; an escaped line break is removed
					String value = "";
					// Reads the value to the end of the line; a backslash directly before CR or LF
					// jumps past the next LF, so a continued line is joined onto the value.
					while (headers[index] != '\r' && headers[index] != '\n') {
						if (headers[index] == '\\' && 
							((headers.Length > (index + 1)) && 
							 (headers[index+1] == '\r' || headers[index+1] == '\n'))){
							index++;
							while(headers[index]!='\n')
								index++;
							index++;
						}
						value += headers[index];

						index++;
					}
					// Skip to the start of the next line
					while (headers[index] != '\n') {
						index++;
					}
					index++;

					tag = tag.Trim();
					value = value.Trim();
						
					// For "DEK-Info: AES-128-CBC,0011…" the text before the comma becomes
					// cipherList and the text after it is decoded by ByteUtil.DecodeByFormat into
					// iv.
					if (ByteUtil.SameIgnoringCase(tag, "DEK-Info")) {
						String[] parts = ByteUtil.SplitText(value, ",", true);
						cipherList = parts[0];
						iv = ByteUtil.DecodeByFormat(8, ByteUtil.EncodeLatin1(parts[1]));
					}
				}
			}

			// The SSH2 types are matched before the PRIVATE kind check, so an SSH2 encrypted key
			// is handled here even when keyKind is PRIVATE.
			if (ByteUtil.SameIgnoringCase(keyType, "SSH2 ENCRYPTED PRIVATE")){
				KeyUtils.LoadSsh2Key(keyStore, data, password);
				tmpKeyPair = KeyUtils.GetKeyObject(keyStore, keyName);
			}else if (ByteUtil.SameIgnoringCase(keyType, "SSH2 PUBLIC")){
				KeyUtils.Hj(keyStore, data);
				tmpKeyPair = KeyUtils.GetKeyObject(keyStore, keyName);
			}else if (privatePEMKey){
				// PEM private keys are converted to DER before any loader sees them.
				data = KeyUtils.ToDer(data);
				// Without DEK-Info headers, the PRIVATE and ENCRYPTED PRIVATE types go to the
				// PKCS#8 loader, which receives the password and whether the ENCRYPTED type was
				// given.
				if (cipherList == null && iv == null &&
					(ByteUtil.SameIgnoringCase(keyType, "ENCRYPTED PRIVATE") ||
					 ByteUtil.SameIgnoringCase(keyType, "PRIVATE"))){
					KeyUtils.LoadPkcs8(keyStore, data, false, ByteUtil.SameIgnoringCase(keyType, "ENCRYPTED PRIVATE"), password);
					tmpKeyPair = KeyUtils.GetKeyObject(keyStore, keyName);
				}else if (ByteUtil.SameIgnoringCase(keyType, "OPENSSH PRIVATE")){
					tmpKeyPair = LoadOpenSshKey(data, password, keyName);
				}else{
					// decrypt if necessary
					data = KeyUtils.DecryptPem(data, password, cipherList, iv, false);
				
					//load key
					int type = 0;

					// After DecryptPem, the type code is 1, 2 or 3 for RSA, DSA or EC private
					// keys, and 0 for any other type.
					if (ByteUtil.SameIgnoringCase(keyType, "RSA PRIVATE"))
						type = 1;
					else if (ByteUtil.SameIgnoringCase(keyType, "DSA PRIVATE"))
						type = 2;
					else if (ByteUtil.SameIgnoringCase(keyType, "EC PRIVATE"))
						type = 3;
					
					// A CryptoException here is reported as a wrong password (code 280), since
					// data has already passed through decryption.
					try {
						KeyUtils.LoadOpenSslKey(keyStore, type, data);
					} catch (CryptoException) {
						throw new CryptoException(280, "Error decoding key: Password was incorrect.");
					}

					tmpKeyPair = KeyUtils.GetKeyObject(keyStore, keyName);
				}
			}else{
				// For the PUBLIC key types the DER is turned into a Latin-1 string for
				// KeyUtils.HU; an unrecognised type leaves derstr empty.
				String derstr = "";
				if (ByteUtil.SameIgnoringCase(keyType, "RSA PUBLIC"))
					// PKCS#1 RSAPublicKey, given the SubjectPublicKeyInfo around it that the other labels carry
					derstr = ByteUtil.DecodeLatin1(new Org.BouncyCastle.Asn1.X509.SubjectPublicKeyInfo(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.RsaEncryption, Org.BouncyCastle.Asn1.DerNull.Instance), KeyUtils.ToDer(data)).GetDerEncoded());
				else if (ByteUtil.SameIgnoringCase(keyType, "DSA PUBLIC"))
					derstr = ByteUtil.DecodeLatin1(KeyUtils.ToDer(data));
				else if (ByteUtil.SameIgnoringCase(keyType, "EC PUBLIC"))
					derstr = ByteUtil.DecodeLatin1(KeyUtils.ToDer(data));
				else if (ByteUtil.SameIgnoringCase(keyType, "PUBLIC"))
					derstr = ByteUtil.DecodeLatin1(KeyUtils.ToDer(data));
				
				KeyUtils.HU(keyStore, derstr);
				tmpKeyPair = KeyUtils.GetKeyObject(keyStore, keyName);
			}
				
			// Every branch that produces no key object ends in code 271 instead of returning null.
			if (tmpKeyPair == null)
				throw new CryptoException(271, "Cannot open certificate store: the private key format is unknown.");

			return tmpKeyPair;
		}

		/// <summary>
		///     Returns the key attributes.
		/// </summary>
		public Hashtable GetProperties() {
			// Returns the Attributes table, which the JSON web key and PKCS#11 branches replace
			// during Load.
			return Attributes;
		}

		/// <summary>
		///     Derives the key and the initialization vector of a bcrypt protected key.
		/// </summary>
		/// <param name="password">the password</param>
		/// <param name="kdfName">the key derivation function name</param>
		/// <param name="salt">the salt</param>
		/// <param name="rounds">the number of rounds</param>
		/// <param name="key">receives the key</param>
		/// <param name="iv">receives the initialization vector</param>
		internal static void DecryptBcryptKey(string password, 
			string kdfName, 
			byte[] salt, 
			int rounds, 
			byte[] key,
			byte[] iv)
		{
			// In FIPS compliance mode this throws before any work is done.
			if (SecurityProvider.UseFipsCompliantApi) 
				throw new CryptographicException("OpenSSH formatted keys are not supported in FIPS compliance mode.");

			// Any kdfName other than "bcrypt", in any letter case, returns without writing to key
			// or iv.
			if (ByteUtil.SameIgnoringCase(kdfName, "bcrypt")){
				// The output buffer is 48 bytes: the first 32 become key material and the next 16
				// the IV.
				byte[] tmpCiphertext = new byte [(32 + 16)];
				byte[] output = new byte [32] ;
				byte[] outByte = new byte[32] ;

				// With 48 bytes, stride = (48 + 31) / 32 = 2 and amount = (48 + 1) / 2 = 24, so
				// two blocks fill the buffer alternately.
				int remaining = tmpCiphertext.Length;
				int stride = (remaining + 32 -1) / 32;
				int amount = (remaining + stride - 1) / stride;
				int keyLength = remaining;

				// The password is hashed with SHA-512 once; each block hash below reuses the same
				// HashAlgorithm object after Initialize.
				HashAlgorithm md = CryptoHelpers.CreateHashAlgorithm("sha512");
				md.Initialize();
				byte[] pb = ByteUtil.EncodeLatin1(password);
				md.TransformFinalBlock(pb, 0, pb.Length);
				byte[] hashedPassword = CryptoHelpers.GetHashValue(md);
								
				/* Initialize buffer */
				byte[] buf = new byte[salt.Length + 4];
				// buf holds the salt followed by a 4-byte block counter.
				NetworkHelpers.CopyBytes(salt, 0, buf, 0, salt.Length);

				// Block 1 writes indices 0, 2, …, 46 and block 2 writes 1, 3, …, 47; each pass
				// subtracts 24 from remaining, so the loop ends after two blocks.
				for (int count = 1; remaining > 0; count++) {

					/* Add count in big-endian form */
					buf[salt.Length] = (byte)((count >> 24) & 0xff);
					buf[salt.Length + 1] = (byte)((count >> 16) & 0xff);
					buf[salt.Length + 2] = (byte)((count >> 8) & 0xff);
					buf[salt.Length + 3] = (byte)(count & 0xff);

					// The counter in big-endian order is hashed with the salt, e.g. count 2
					// appends the bytes 00 00 00 02.
					md.Initialize();
					md.TransformFinalBlock(buf, 0, buf.Length);
					byte[] hashedSalt = CryptoHelpers.GetHashValue(md);

					// The first KeyDeriver.J result starts output; each later round hashes the
					// previous round's bytes and XORs the new result into output.
					KeyDeriver.J(hashedPassword, hashedSalt, output);
					Array.Copy(output, 0, outByte, 0, outByte.Length);

					// With rounds at 1 or below only the first J result is used.
					for (int j = 1; j < rounds; j++) {
						md.Initialize();
						md.TransformFinalBlock(outByte, 0, outByte.Length);
						hashedSalt = CryptoHelpers.GetHashValue(md);

						KeyDeriver.J(hashedPassword, hashedSalt, outByte);
						for (int z = 0; z < 32; z++)
							output[z] ^= outByte[z];
					}
					
					// written falls short of amount only when an index reaches keyLength, so
					// remaining never drops below zero.
					int written = amount;
					amount = amount > remaining ? remaining : amount;

					// Byte q of this block goes to index q * stride + (count - 1), interleaving
					// the blocks' outputs.
					for (int q = 0; q < amount; q++) {
						int z = q * stride + (count - 1);
						if (z >= keyLength) {
							written = q;
							break;
						}
						tmpCiphertext[z] = output[q];
					}

					remaining -= written;
				}

				/* Copy to the key and IV output */
				Array.Copy(tmpCiphertext, 0, key, 0, key.Length);
				// Array.Copy throws if key is longer than 48 bytes or iv longer than 16.
				Array.Copy(tmpCiphertext, 32, iv, 0, iv.Length);
			}
		}

		/// <summary>
		/// Loads OpenSSH private-key bytes with the password and returns the key object named
		/// keyName.
		/// </summary>
		private static KeyBase LoadOpenSshKey(byte[] data, string password, string keyName){
			KeyStore keyStore = new KeyStore();
			KeyUtils.LoadOpenSshKey(keyStore, data, password);
			KeyBase keyPair = KeyUtils.GetKeyObject(keyStore, keyName);
			return keyPair;
		}

		/// <summary>
		///		Finds the certificate with the specified thumbprint.
		/// </summary>
		/// <param name="thumbprint">
		///     The hexadecimal MD5, SHA1 or SHA256 thumbprint.
		/// </param>
		public virtual CertificateInfo2 FindByThumbprint(String thumbprint) {
			// Subject, issuer and name are empty, so SelectCertificate decides by thumbprint; an
			// empty thumbprint falls through to name matching with an empty name.
			CertificateInfo2 res = SelectCertificate("", "", "", null, thumbprint);
			return res;
		}

		/// <summary>
		/// With an empty issuer the subject is ignored and the name branch runs with an empty name,
		/// whose substring test matches the first entry.
		/// </summary>
		public virtual CertificateInfo2 FindBySubject(String subject, String issuer) {
			return SelectCertificate(subject, issuer, "", null, null);
		}

		/// <summary>
		/// Matches by the name rules and by comparing serialNumber against each entry's encoded
		/// bytes.
		/// </summary>
		public virtual CertificateInfo2 FindByKeyId(String name, byte[] serialNumber) {
			CertificateInfo2 res = SelectCertificate("", "", name, serialNumber, null);
			return res;
		}

		/// <summary>
		/// Scans Certificates for a match, then fills a CertificateInfo2 either from the public key
		/// data or from the matched certificate, and stores the result of F() in EncodedResult.
		/// </summary>
		protected internal virtual CertificateInfo2 SelectCertificate(string subject, 
			string issuer, 
			string name, 
			byte[] serialNumber, 
			string thumbprint) {

			CertificateEntry2 cert = null;

			// Lowercased so the stored hex digests are compared without regard to the caller's
			// case.
			if (thumbprint != null)
				thumbprint = thumbprint.ToLower();

			for (Int32 i = 0 ; i < Certificates.ItemCount(); i++) {
				CertificateEntry2 entry = (CertificateEntry2) Certificates.GetAt(i);
				if (thumbprint != null && thumbprint.Length > 0) {
					string thumbprintCalc = "";
					// The hex length picks the digest: 32 characters compare MD5, 40 SHA-1 and 64
					// SHA-256; any other length throws code 272.
					if (thumbprint.Length == 32)
					{
						thumbprintCalc = entry.GetMd5Hash();
					}
					else if (thumbprint.Length == 40)
					{
						thumbprintCalc = entry.GetSha1Hash();
					}
					else if (thumbprint.Length == 64)
					{
						thumbprintCalc = entry.GetSha256Hash();
					}
					else
						throw new CryptoException(272, "Unsupported thumbprint hash algorithm.");

					if (thumbprintCalc.Equals(thumbprint)) {
						cert = entry;
						break;
					}
				} else if (subject.Length > 0 &&
					issuer.Length > 0) {

					// This branch matches when the entry's issuer name equals subject and its
					// serial hex from GetThumbprint equals issuer ignoring case; it does not
					// break, so the last match wins.
					String issuerSubj = GetIssuerName(entry.Certificate);
					String subj = this.GetThumbprint(entry.Certificate);

					if (issuerSubj.Equals(subject) && subj.ToUpper().Equals(issuer.ToUpper())) {
						cert = entry;
					} 
				} else {
					String friendly = GetSubjectName(entry.Certificate);

					// "*" takes the first entry; an exact or normalized name match takes the entry
					// and stops.
					if (name.Equals("*"))
					{
						cert = entry;
						break;
					}
					else if (ByteUtil.SameIgnoringCase(friendly, name) ||
						ByteUtil.SameIgnoringCase(KeyUtils.Normalize(friendly), KeyUtils.Normalize(name))) 
					{
						cert = entry;
						break;
					}
					else if (cert == null && (friendly.ToLower().IndexOf(name.ToLower()) > -1
						|| KeyUtils.Normalize(friendly).ToLower().IndexOf(KeyUtils.Normalize(name.ToLower())) > -1)) {
						cert = entry;
					}

					// A serial-number byte match overrides any name choice for that entry, even
					// one made by an earlier entry.
					if (ByteUtil.SameBytes(serialNumber, GetRawData(entry.Certificate))) {
						cert = entry;
					}
				}
			}

			CertificateInfo2 tp = new CertificateInfo2();

			// Non-empty PublicKeyData takes precedence, so a matched certificate is ignored and
			// the info describes the key alone.
			if (PublicKeyData != null && PublicKeyData.Length > 0) {
				tp.X(PublicKeyData);

				// Kinds 1 to 4 map to the four algorithm names; other kinds leave the algorithm
				// unset.
				if (PrivateKey.GetKeyKind() == 1)
					tp.g("RSA_RSA");
				else if (PrivateKey.GetKeyKind() == 2)
					tp.g("X957_DSA");
				else if (PrivateKey.GetKeyKind() == 3)
					tp.g("IdEcPublicKey");
				else if (PrivateKey.GetKeyKind() == 4)
					tp.g("EdDSA");

				byte[] keyBytes;
				// If PublicKeyData holds a PEM block, as from the PEM branch, it is converted to
				// DER; otherwise KeyUtils.PublicKeyBytes derives the key bytes.
				RegexReplacer pub = KeyUtils.PemBlockPattern.FindAll(ByteUtil.DecodeUtf8(PublicKeyData));

				if (pub.IsAtEnd())
				{
					keyBytes = KeyUtils.ToDer(PublicKeyData);
				}
				else
				{
					keyBytes = KeyUtils.PublicKeyBytes(PublicKeyData);
				}

				// The three digests are computed over the key bytes here, but over the whole
				// certificate encoding in the branch below.
				tp.IB(KeyUtils.Hash("MD5", keyBytes));
				tp.II(KeyUtils.Hash("SHA1", keyBytes));
				tp.IQ(KeyUtils.Hash("SHA256", keyBytes));

				//extract bit size
				if (PrivateKey != null)
					tp.L(PrivateKey.GetKeySize());
			} else {
				// Selecting a certificate also updates CurrentSubject, which is passed on to z().
				if (cert != null) {
					CurrentSubject = GetSubjectName(cert.Certificate);
					byte[] ha = GetRawData(cert.Certificate);

					tp.X(ha);
					tp.k(GetValidFrom(cert.Certificate));
					tp.j(GetValidTo(cert.Certificate));
					tp.n(GetAttributes(cert.Certificate));
					tp.E(GetIssuerName(cert.Certificate));
					tp.Q(GetSerialNumber(cert.Certificate));
					tp.O(cert.Subject);
					tp.g(GetKeyAlgorithmName(cert.Certificate));
					tp.L(GetKeySize(cert.Certificate));
					tp.P(GetThumbprint(cert.Certificate));
					tp.Y(GetFriendlyName(cert.Certificate));
					tp.z(CurrentSubject);
					tp.I(GetSubjectDisplayName(cert.Certificate));
					tp.IB(KeyUtils.Hash("MD5", ha));
					tp.II(KeyUtils.Hash("SHA1", ha));
					tp.IQ(KeyUtils.Hash("SHA256", ha));
					tp.IW(GetVersion(cert.Certificate));
					tp.IX(cert.Serial);
					tp.IA(cert.IsValid);
				} else {
					// A missing certificate is an error only when there is also no key pair;
					// otherwise a mostly empty info is returned.
					if (PrivateKey == null)
						throw new CryptoException(272, "Cannot find specified certificate.");
				}
			}

			EncodedResult = tp.F();

			return tp;
		}

		/// <summary>
		/// Always throws code 702; certificates cannot be removed from this store.
		/// </summary>
		public virtual void RemoveCertificate(String name) {
			throw new CryptoException(702, "Not implemented.");
		}

		/// <summary>
		/// Returns the certificate's encoded bytes through ByteUtil.CopyOf; these are what the
		/// thumbprints and serial comparisons in this class use.
		/// </summary>
		protected internal byte[] GetRawData(CertificateData r){
			return ByteUtil.CopyOf(r.EncodedBytes());
		}

		/// <summary>
		/// GetValidFrom and GetValidTo differ only in which ValidityPeriod member they parse; both
		/// format as "dd-MMM-yyyy HH:mm:ss".
		/// </summary>
		protected internal String GetValidFrom(CertificateData r){
			DateTime date = KeyUtils.ParseAsn1Time(r.Structure.Tbs.ValidityPeriod.a.T, r.Structure.Tbs.ValidityPeriod.a.B);
			String result = DateTimeUtil.FormatDate(date, "dd-MMM-yyyy HH:mm:ss");
			return result;
		}

		protected internal String GetValidTo(CertificateData r){
			DateTime date = KeyUtils.ParseAsn1Time(r.Structure.Tbs.ValidityPeriod.F.T, r.Structure.Tbs.ValidityPeriod.F.B);
			String result = DateTimeUtil.FormatDate(date, "dd-MMM-yyyy HH:mm:ss");
			return result;
		}

		/// <summary>
		/// Always returns a buffer: empty when the extensions field is not enabled.
		/// </summary>
		protected internal DataBuffer GetAttributes(CertificateData r){
			DataBuffer al;
			
			if (r.Structure.Tbs.ExtensionsValue.isEnabled) {
				ExtensionList s = new ExtensionList();
				s.r(r.Structure.Tbs.ExtensionsValue.content);
				al = KeyUtils.ExtensionEntries(s);
			} else {
				al = new DataBuffer();
			}

			return al;
		}

		protected internal String GetIssuerName(CertificateData r) {
			String result = KeyUtils.ToDistinguishedName(r.Structure.Tbs.IssuerName.RdnSequence);
			return result;
		}

		/// <summary>
		/// Returns the issuer name built by ToEncodingOrderName with true, not a numeric serial;
		/// SelectCertificate passes it to Q().
		/// </summary>
		protected internal string GetSerialNumber(CertificateData r){
			String se = KeyUtils.ToEncodingOrderName(r.Structure.Tbs.IssuerName.RdnSequence, true);
			return se;
		}

		protected internal static String GetPublicKeyOid(CertificateData r) {
			String oid = KeyUtils.KeyAlgorithmOid(r.Structure.Tbs.PublicKeyInfo);
			return oid;
		}

		protected internal String GetKeyAlgorithmName(CertificateData r) {
			return KeyUtils.Hg(r.Structure.Tbs.PublicKeyInfo);
		}

		protected internal int GetKeySize(CertificateData r) {
			return KeyUtils.KeySizeInBits(r.Structure.Tbs.PublicKeyInfo);
		}

		/// <summary>
		/// Formats the serial number as uppercase hex padded with leading zeros to two digits per
		/// byte, e.g. serial bytes 00 1F give "1F", padded to "001F".
		/// </summary>
		protected internal String GetThumbprint(CertificateData r) {
			byte[] raw = r.Structure.Tbs.Serial.content;
			String hex = (new BigNumber(1, raw)).ToRadixString(16).ToUpper();
			for (int i = hex.Length; i < raw.Length * 2; i++)
				hex = "0" + hex;
			return hex;
		}

		/// <summary>
		/// Maps the signature algorithm identifier's value to a name with
		/// KeyUtils.SignatureAlgorithmName.
		/// </summary>
		protected internal String GetFriendlyName(CertificateData r) {
			String nickname = r.Structure.SignatureAlgorithmId.t.s;
			String result = KeyUtils.SignatureAlgorithmName(nickname);
			return result;
		}

		protected internal static String GetSubjectName(CertificateData r) {
			String result = KeyUtils.ToDistinguishedName(r.Structure.Tbs.SubjectName.RdnSequence);
			return result;
		}

		/// <summary>
		/// Same ordering call as GetSerialNumber, applied to the subject name.
		/// </summary>
		protected internal static String GetSubjectDisplayName(CertificateData r) {
			String se = KeyUtils.ToEncodingOrderName(r.Structure.Tbs.SubjectName.RdnSequence, true);
			return se;
		}

		/// <summary>
		/// The X.509 version field is zero-based: 0, 1 and 2 give "V1", "V2" and "V3", and any
		/// other value gives "".
		/// </summary>
		protected internal String GetVersion(CertificateData r) {
			String version;

			switch (((CertVersionInfo) r.Structure.Tbs.VersionField.t).t) {
				case 0:
					version = "V1";
					break;
				case 1:
					version = "V2";
					break;
				case 2:
					version = "V3";
					break;
				default:
					version = "";
					break;
			}
			return version;
		}

		/// <summary>
		/// Returns the key pair's secondary key whatever the alias; null when no key was loaded.
		/// </summary>
		public virtual IPrivateKey GetPrivateKey(String alias)
		{
			if (PrivateKey != null)
				return PrivateKey.GetSecondaryKey();
			else
				return null;
		}

		/// <summary>
		/// Despite its name this returns a public key: the key pair's primary key if loaded,
		/// otherwise the one taken from a certificate chosen by subject or serial.
		/// </summary>
		public virtual IPublicKey FindPrivateKey(string subject, byte[] serial)
		{
			if (PrivateKey != null)
				return PrivateKey.GetPrimaryKey();
			else
			{
				CertificateEntry2 cert = null;
				for (Int32 i = 0 ; i < Certificates.ItemCount(); i++) {
					CertificateEntry2 entry = (CertificateEntry2) Certificates.GetAt(i);
					// Unlike SelectCertificate, "*" keeps the last entry, since the loop never
					// breaks, and subject comparison is case-sensitive.
					if (subject.Equals("*"))
					{
						cert = entry;
					}
					else if (GetSubjectName(entry.Certificate).Equals(subject))
					{
						cert = entry;
					}
					else if (cert == null && GetSubjectName(entry.Certificate).IndexOf(subject) > -1)
					{
						cert = entry;
					}

					if (ByteUtil.SameBytes(serial, GetRawData(entry.Certificate)))
					{
						cert = entry;
					}
				}

				// With no matching certificate this returns null through GetPrivateKeyHandle.
				return this.GetPrivateKeyHandle(cert != null ? cert.Certificate : null);
			}
		}

		/// <summary>
		/// Takes the public key from the certificate's PublicKeyInfo through KeyUtils.Hf; a null
		/// certificate gives null.
		/// </summary>
		protected internal IPublicKey GetPrivateKeyHandle(CertificateData r) {
			if (r == null)  
				return null;

			return KeyUtils.Hf(r.Structure.Tbs.PublicKeyInfo);
		}

		/// <summary>
		///     Returns the public key of the matching certificate, or of the key pair,
		///     as a PEM string.
		/// </summary>
		public virtual string GetPublicKeyPem(string subject, byte[] serial)
		{
			// Chooses the certificate with the same rules as FindPrivateKey.
			CertificateEntry2 cert = null;
			for (Int32 i = 0 ; i < Certificates.ItemCount(); i++) {
				CertificateEntry2 entry = (CertificateEntry2) Certificates.GetAt(i);
				if (subject.Equals("*"))
				{
					cert = entry;
				}
				else if (GetSubjectName(entry.Certificate).Equals(subject))
				{
					cert = entry;
				}
				else if (cert == null && GetSubjectName(entry.Certificate).IndexOf(subject) > -1)
				{
					cert = entry;
				}

				if (ByteUtil.SameBytes(serial, GetRawData(entry.Certificate)))
				{
					cert = entry;
				}
			}

			byte[] encoded = SecurityProvider.EmptyBytes;
			
			IPublicKey publicKey = null;

			// A matched certificate's key wins over the loaded key pair's primary key.
			if (cert != null && cert.Certificate != null)
			{
				publicKey = this.GetPrivateKeyHandle(cert.Certificate);
			}
			else if (PrivateKey != null)
			{
				publicKey = PrivateKey.GetPrimaryKey();
			}
			
			if (publicKey != null)
			{
				encoded = publicKey.GetEncoded();
			}

			// With no key found, the PEM wraps empty bytes rather than returning null.
			String ss = ByteUtil.DecodeLatin1(ByteUtil.WrapPem(encoded, "PUBLIC KEY"));

			return ss;
		}

		/// <summary>
		///     Exports the private key as a PEM string, or null if there is none.
		/// </summary>
		public virtual string ExportPrivateKeyPem(string password)
		{
			// Format 20 throws code 288 before the try, so this is the one case that raises
			// instead of returning null.
			if (FormatId == 20)
				throw new CryptoException(288, "PKCS#11 private key cannot be exported");

			//convert to pem
			String toReturn = null;

			// Any failure inside yields null; a key pair without a secondary key yields a PRIVATE
			// KEY block around empty bytes.
			try {
				if (PrivateKey == null) return null;

				IPrivateKey key = PrivateKey.GetSecondaryKey();
				byte[] b2 = SecurityProvider.EmptyBytes;

				if (key != null)
				{
					b2 = key.GetEncoded();
				}

				toReturn = ByteUtil.DecodeLatin1(ByteUtil.WrapPem(b2, "PRIVATE KEY"));
				
			} catch (Exception) {
				toReturn = null;
			}

			return toReturn;
		}

		/// <summary>
		/// Ignores the alias; any exception, such as a missing or non-ulong attribute, results in
		/// false.
		/// </summary>
		public virtual Boolean HasPrivateKey(String alias)
		{
			try {
				if (FormatId == 20)
				{
				   // For format 20 the answer comes from the stored PKCS11_PRIVATE_KEY_HANDLE
				   // attribute being nonzero, not from PrivateKey.
				   return (ulong)NetworkHelpers.GetDictionaryValue(Attributes, "PKCS11_PRIVATE_KEY_HANDLE") != 0UL;
				}
				else
				{
					if (PrivateKey == null)
						return false;

					return PrivateKey.GetSecondaryKey() != null;
				}
			} catch (Exception) {
			}
			return false;
		}

		public virtual String GetPassword(String alias) {
			return "";
		}

		/// <summary>
		/// Returns -1 when only certificates were loaded, 0 when nothing was, otherwise the key
		/// pair's kind.
		/// </summary>
		public virtual int GetKeyType()
		{
			if (PrivateKey == null)
			{
				if (Certificates.ItemCount() > 0)
					return -1;
				
				return 0;
			}

			return PrivateKey.GetKeyKind();
		}

		/// <summary>
		///     Returns the certificate with the given subject, or the first one,
		///     followed by its issuers found in the store.
		/// </summary>
		public virtual Certificate[] GetChain(String alias){
			// The selected certificate comes first in the result, followed by its issuers in
			// order.
			DataBuffer chain = new DataBuffer();
			CertificateData selected = null;
			
			// The last entry whose Subject equals alias is selected; if none matches, the first
			// entry is used.
			for (Int32 i = 0 ; i < Certificates.ItemCount(); i++) {
				CertificateEntry2 cert = (CertificateEntry2) Certificates.GetAt(i);
				
				if (cert.Subject.Equals(alias)) {
					selected = cert.Certificate;
				} 
			}

			if (selected == null && Certificates.ItemCount() > 0) {
				selected = ((CertificateEntry2) Certificates.GetAt(0)).Certificate;
			}

			if (selected != null) {
				chain.Add(new Certificate(ByteUtil.WrapPem(GetRawData(selected), "CERTIFICATE")));
				AppendIssuers(selected, chain);
			}

			return (Certificate[]) chain.ToArray(typeof(Certificate));
		}

		/// <summary>
		/// Appends the issuer of cert, then that issuer's issuer, recursively, stopping at a
		/// self-issued certificate or when no issuer is found.
		/// </summary>
		private void AppendIssuers(CertificateData cert, DataBuffer chain){
			String subject = GetSubjectName(cert);
			String issuer = GetIssuerName(cert);
			
			if (subject.Equals(issuer)) 
				return;
			
			for (int i = 0; i < Certificates.ItemCount(); i++) {
				CertificateData candidate = ((CertificateEntry2) Certificates.GetAt(i)).Certificate;
				String candidateSubject = GetSubjectName(candidate);
				
				// Subject equality alone is not enough: the candidate must also verify the
				// signature before it is added.
				if (issuer.Equals(candidateSubject)) {
					Certificate cp = new Certificate(ByteUtil.WrapPem(GetRawData(candidate), "CERTIFICATE"));
					
					try {
						// The first candidate that verifies is added and the search stops;
						// candidates whose check throws CryptographicException are skipped.
						if (KeyUtils.IsSignedBy(cert.Structure, cp)) {
							chain.Add(cp);
							AppendIssuers(candidate, chain);
							break;
						}
					} catch (CryptographicException) {
						// Not the issuer, just keep looking
					}
				}
			}
		}

		/// <summary>
		/// Reports each certificate as PEM with its subject, issuer and serial hex, always passing
		/// false as the last argument.
		/// </summary>
		public virtual void EnumerateCertificates(CertificateManager manager){
			for (int i = 0; i < Certificates.ItemCount(); i++) {
				CertificateData cert = ((CertificateEntry2) Certificates.GetAt(i)).Certificate;
				
				manager.LogCertFlags(ByteUtil.WrapPem(GetRawData(cert), "CERTIFICATE"), 
					GetSubjectName(cert), GetIssuerName(cert), this.GetThumbprint(cert), false);
			}
		}

		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual void AddCertificate(String tokenLabel, int publicKeyID, int privateKeyID, int slot, Certificate subject, CertificateInfo2 info, DataBuffer extensions, String keyType, int keyBits, String pin, String uri)
		{
			// This and the members below always throw code 702.
			throw new CryptoException(702, "Functionality not available");
		}

		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual Byte[] GetEncodedData(String name){
			throw new CryptoException(702, "Functionality not available");
	    }
	
		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual void ImportKey(String subject, String token, String algorithm, int slot)
		{
			throw new CryptoException(702, "Functionality not available");
		}

		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual void ImportKeyBytes(Byte[] raw, String token, String subject, int slot)
		{
			throw new CryptoException(702, "Functionality not available");
		}

		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual void AddCertificate(String subject, int serial, int issuer, int slot, Certificate templates, CertificateInfo2 cert, DataBuffer extensions, String keyType, int keyBits, String pin)
		{
			throw new CryptoException(702, "Functionality not available");
		}
		
		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual String ExportKey(Byte[] data, int type, int serial, int slot, String moduleURI)
		{
			throw new CryptoException(702, "Functionality not available");
		}

		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual nint GetHandle()
		{
			throw new CryptoException(702, "Functionality not available");
		}

		/// <summary>
		/// Not available in this store.
		/// </summary>
		public virtual void SetHandle(nint handle)
		{
			throw new CryptoException(702, "Functionality not available");
		}
	}

}
