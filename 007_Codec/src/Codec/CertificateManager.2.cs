/*
 * Manages one Windows X509Store: it looks up certificates, turns them into settings records or
 * encoded key text, exports and imports PFX data, adds generated certificates, and signs new
 * certificate structures. Patch opens the store and must run before any method that enumerates it,
 * since store is null until then. Most lookups scan store.Certificates in order and keep the last
 * certificate that matches by friendly name or subject. BuildCertificateInfo, reached through
 * either Store overload, records the requested subject, the decoded key bytes and the resulting
 * settings in binding and publicKeyData. FindTag and Rename later read those values back, so a
 * Store call must come before them.
 */
namespace Codec  {
	using System;
	using System.IO;
	using System.Security;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;

	internal sealed class CertificateManager : CertManagerBase, IPackageStore {
		/// <summary>
		/// Set by Patch and cleared by Flush; every lookup enumerates its Certificates collection.
		/// </summary>
		private X509Store store;
		/// <summary>
		/// Set by Patch. Configure and CopyConfigured use it as the PFX password, and FindTag
		/// passes it to Open.
		/// </summary>
		private string password;
		/// <summary>
		/// Written by BuildCertificateInfo from its encoded argument; FindTag passes it to Create
		/// and ComputeDigest as the public key to match.
		/// </summary>
		private byte[] publicKeyData;
		/// <summary>
		/// binding.Ⴀ holds the last subject given to BuildCertificateInfo and binding.Ⴅ the last
		/// settings it built; Rename and FindTag rely on both.
		/// </summary>
		private ႤႥႥ.CertificateBinding binding;

		/// <summary>
		/// The store is closed only on an explicit dispose, before the base class runs its own
		/// cleanup.
		/// </summary>
		public override void Dispose(bool disposing) {
			if (disposing) {
				Flush();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A location of 0 selects CurrentUser and any other value selects LocalMachine. The store
		/// name is first decoded from bytes by ByteEncoder.ႤႼ, and the store is opened ReadWrite at
		/// once.
		/// </summary>
		public void Patch(int location, byte[] storeName, String storePassword) {
			password = storePassword;
			store = new X509Store(ByteEncoder.ႤႼ(storeName), location == 0 ? StoreLocation.CurrentUser : StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
		}

		/// <summary>
		/// Can be called repeatedly: once store is null, later calls do nothing. Methods that need
		/// store will fail until Patch runs again.
		/// </summary>
		public void Flush() {
			if (store != null) {
				store.Close();
				store = null;
			}
		}

		/// <summary>
		/// Looks up by subject and encoded certificate bytes; the issuer and serial-number criteria
		/// come from ErrorMessages lookups.
		/// </summary>
		public SecureSettings Store(String subject, byte[] encoded) {
			return BuildCertificateInfo(ErrorMessages.Ⴅ('\u001C', 10, 2043365934, 1), ErrorMessages.Ⴅ('\u0002', 15, 2043365931, 4), subject, encoded);
		}

		/// <summary>
		/// Looks up by issuer and serial number; the subject comes from a lookup and no encoded
		/// bytes are given.
		/// </summary>
		public SecureSettings Store(String issuer, String serialNumber) {
			return BuildCertificateInfo(issuer, serialNumber, ErrorMessages.Ⴅ('\u001A', 4, 2043365929, 6), null);
		}

		/// <summary>
		/// Tests every certificate, so a later match replaces an earlier one. The contains check is
		/// the only test that applies just while nothing is found yet. A fresh SecureSettings is
		/// returned and stored even with no match; it then has no fields set.
		/// </summary>
		public SecureSettings BuildCertificateInfo(String issuer, String serialNumber, String subject, byte[] encoded) {
			X509Certificate2 found = null;
			// The subject and key bytes are recorded before the scan, so FindTag sees them even
			// when nothing matches.
			binding.Ⴀ = subject;
			publicKeyData = ByteEncoder.ႤႠ(encoded);
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				// An issuer and serial match counts only when both strings are non-empty and both
				// are equal to the candidate's values.
				if (issuer.Length > 0 && serialNumber.Length > 0 && issuer == candidate.Issuer && serialNumber == candidate.SerialNumber) {
					found = candidate;
				} else if (subject.Length > 0 && subject == candidate.Subject) {
					found = candidate;
				} else if (found == null && subject.Length > 0 && StringDecoder.ContainsAnyChar(subject, candidate.Subject)) {
					found = candidate;
				} else if (ByteEncoder.ႭႭ(StringDecoder.DecodeBlob(encoded), candidate.Export(X509ContentType.Cert))) {
					found = candidate;
				}
			}
			binding.Ⴅ = new SecureSettings();
			if (found != null) {
				binding.Ⴅ.SetPayload(ByteEncoder.ႤႠ(found.RawData));
				binding.Ⴅ.SetServerAddress(GetRawDataText(found));
				binding.Ⴅ.SetDisplayName(GetCertificateText(found));
				binding.Ⴅ.SetSettingsBlock(GetExtensions(found));
				binding.Ⴅ.SetServerName(ReverseDistinguishedName(found.Issuer));
				binding.Ⴅ.SetPrimaryText(GetFriendlyName(found));
				binding.Ⴅ.SetCustomText(GetSubjectName(found));
				// Size in bits of the certificate's public key.
				binding.Ⴅ.SetRevision(found.PublicKey.Key.KeySize);
				binding.Ⴅ.SetSecondaryText(found.SerialNumber);
				binding.Ⴅ.SetAccountName(GetSignatureAlgorithm(found));
				binding.Ⴅ.SetToken(ReverseDistinguishedName(found.Subject));
				// These three calls differ only in the algorithm name they pass; each hashes the
				// same RawData.
				binding.Ⴅ.SetHint(StringDecoder.ComputeHashString(ResourceLookup.Ⴀ(1476011411, null, 6), found.RawData));
				binding.Ⴅ.SetTertiaryText(StringDecoder.ComputeHashString(PacketSerializer.LookupString('{', 1, 60406973, 13), found.RawData));
				binding.Ⴅ.SetExtraText(StringDecoder.ComputeHashString(ArrayHelper.Ⴀ(1387975781, 4, 5), found.RawData));
				binding.Ⴅ.SetTrailerText(GetKeyAlgorithmName(found));
				binding.Ⴅ.SetFooterText(found.FriendlyName);
			}
			return binding.Ⴅ;
		}

		/// <summary>
		/// Splits the name on a looked-up separator, dropping empty pieces. It then prepends each
		/// piece, so the order comes out reversed. With an empty starting text, pieces A, B, C give
		/// C, sep, B, sep, A, where sep is the second StringFactory string. Each piece first goes
		/// through ႤႤႼ.Ⴍ with a comma set.
		/// </summary>
		private string ReverseDistinguishedName(string name) {
			string[] parts = name.Split(new string[] { StringFactory.Ⴀ(4, 766304759, null) }, StringSplitOptions.RemoveEmptyEntries);
			name = ErrorMessages.Ⴅ('\u0018', 0, 2043365928, 7);
			for (int i = 0; i < parts.Length; i++) {
				string part = parts[i];
				// The separator is added only once some text has built up, so no separator trails
				// the result.
				if (name.Length > 0) {
					name = ႤႤႼ.Ⴍ(part, new char[] { ',' }, 974, 1012) + StringFactory.Ⴀ(5, 766304758, null) + name;
				} else {
					name = ႤႤႼ.Ⴍ(part, new char[] { ',' }, 767, 709) + name;
				}
			}
			return name;
		}

		/// <summary>
		/// Removes every certificate whose friendly name or subject equals name, not only the
		/// first.
		/// </summary>
		public void Detach(String name) {
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 certificate = enumerator.Current;
				if (name == certificate.FriendlyName || name == certificate.Subject) {
					store.Remove(certificate);
				}
			}
		}

		/// <summary>
		/// Start of validity (NotBefore), formatted with a looked-up pattern.
		/// </summary>
		protected internal String GetRawDataText(X509Certificate2 certificate) {
			return DateTimeFormatter.FormatDate(certificate.NotBefore, ErrorMessages.Ⴅ('Û', 10, 2043365449, 7));
		}

		/// <summary>
		/// Registers the resource resolver once, before any static or instance member of this class
		/// is used.
		/// </summary>
		[SecuritySafeCritical]
		static CertificateManager() {
			ResourceDecoder.RegisterResourceResolver();
		}

		/// <summary>
		/// End of validity (NotAfter), formatted with a looked-up pattern.
		/// </summary>
		protected internal String GetCertificateText(X509Certificate2 certificate) {
			return DateTimeFormatter.FormatDate(certificate.NotAfter, ErrorMessages.Ⴅ('Î', 13, 2043365450, 4));
		}

		/// <summary>
		/// One ContentMessage per extension, in the certificate's order, holding the converted OID,
		/// the raw bytes and the critical flag. An empty list is returned when the certificate has
		/// no extensions.
		/// </summary>
		protected internal ItemList GetExtensions(X509Certificate2 certificate) {
			ItemList extensions = new ItemList();
			X509ExtensionEnumerator enumerator = certificate.Extensions.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Extension extension = enumerator.Current;
				extensions.Add(new ContentMessage(ChunkProcessor.Ⴗ(extension.Oid, 'ǈ', 408), extension.RawData, extension.Critical));
			}
			return extensions;
		}

		/// <summary>
		/// Uses the subject when the friendly name is empty.
		/// </summary>
		protected internal String GetFriendlyName(X509Certificate2 certificate) {
			if (certificate.FriendlyName.Length > 0) {
				return certificate.FriendlyName;
			}
			return certificate.Subject;
		}

		/// <summary>
		/// Finds the last certificate matching by friendly name or subject and returns its private
		/// key as encoded text. The RSA branch stores a leading value of 0, then modulus, public
		/// exponent, D, P, Q, DP, DQ and InverseQ, each wrapped as BigNumber(1, bytes). The DSA
		/// branch stores the domain values P, Q and G, plus X. The result is encoded by
		/// ByteEncoder.Ⴜ with a label, then turned into a string. With no match or another key
		/// type, a lookup string is returned.
		/// </summary>
		public string Find(string name, string keyPassword) {
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (name == candidate.FriendlyName || name == candidate.Subject) {
					found = candidate;
				}
			}
			if (found == null) {
				return ErrorMessages.Ⴅ('Ì', 2, 2043365928, 7);
			}
			// Export needs a private key that can be exported, such as one loaded with the
			// Exportable flag by Configure, Copy or CopyConfigured.
			if (found.PrivateKey is RSA) {
				RSAParameters parameters = ((RSA)found.PrivateKey).ExportParameters(true);
				ႨႰႷ privateKey = new ႨႰႷ();
				privateKey.Ⴄ.Value = 0;
				privateKey.Ⴍ.buffer = new BigNumber(1, parameters.Modulus).ႣႥ();
				privateKey.Ⴈ.buffer = new BigNumber(1, parameters.Exponent).ႣႥ();
				privateKey.sn.buffer = new BigNumber(1, parameters.D).ႣႥ();
				privateKey.Ⴃ.buffer = new BigNumber(1, parameters.P).ႣႥ();
				privateKey.Ⴐ.buffer = new BigNumber(1, parameters.Q).ႣႥ();
				privateKey.Ⴅ.buffer = new BigNumber(1, parameters.DP).ႣႥ();
				privateKey.Ⴀ.buffer = new BigNumber(1, parameters.DQ).ႣႥ();
				privateKey.so.buffer = new BigNumber(1, parameters.InverseQ).ႣႥ();
				privateKey.sp.ready = false;
				BlockDecoder2 info = new BlockDecoder2();
				info.HeaderReader.Value = 0;
				info.BodyReader.Ⴓ.Text = ChunkWriter.Ⴃ(10L, 85630779, 2, 3);
				info.TrailerReader.buffer = privateKey.GetBytes();
				info.ChecksumReader.ready = false;
				return ByteEncoder.ႤႼ(ByteEncoder.Ⴜ(info.GetBytes(), PacketSerializer.LookupString('Q', 0, 60405676, 18)));
			}
			if (found.PrivateKey is DSA) {
				DSAParameters parameters = ((DSACryptoServiceProvider)found.PrivateKey).ExportParameters(true);
				FrameEncoder domain = new FrameEncoder();
				domain.Reader.buffer = new BigNumber(1, parameters.P).ႣႥ();
				domain.Writer.buffer = new BigNumber(1, parameters.Q).ႣႥ();
				domain.Buffer.buffer = new BigNumber(1, parameters.G).ႣႥ();
				ႨႰႰ privateValue = new ႨႰႰ();
				privateValue.buffer = new BigNumber(1, parameters.X).ႣႥ();
				BlockDecoder2 info = new BlockDecoder2();
				info.HeaderReader.Value = 0;
				info.BodyReader.Ⴓ.Text = StringFactory.Ⴀ(3, 766306067, null);
				info.BodyReader.Ⴅ.SetReady(true);
				// The domain encoder replaces the object whose ready flag was just set.
				info.BodyReader.Ⴅ = domain;
				info.TrailerReader.buffer = privateValue.GetBytes();
				info.ChecksumReader.ready = false;
				return ByteEncoder.ႤႼ(ByteEncoder.Ⴜ(info.GetBytes(), ArgumentErrors.Ⴍ(null, 3, 1955134797, 'ê')));
			}
			return ErrorMessages.Ⴅ('Ì', 2, 2043365928, 7);
		}

		/// <summary>
		/// The last match by friendly name or subject decides the result: true only if that
		/// certificate has a private key.
		/// </summary>
		public bool Exists(string name) {
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (name == candidate.FriendlyName || name == candidate.Subject) {
					found = candidate;
				}
			}
			if (found == null) {
				return false;
			}
			return found.HasPrivateKey;
		}

		/// <summary>
		/// Returns the key container name of the matched certificate's public key. The cast
		/// requires a key from a CSP-based algorithm.
		/// </summary>
		public string ReadText(string name) {
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (name == candidate.FriendlyName || name == candidate.Subject) {
					found = candidate;
				}
			}
			if (found == null) {
				return ErrorMessages.Ⴅ('&', 1, 2043365931, 4);
			}
			return ((ICspAsymmetricAlgorithm)found.PublicKey.Key).CspKeyContainerInfo.KeyContainerName;
		}

		/// <summary>
		/// Matches by exact subject, then by the ContainsAnyChar test while nothing is found, then
		/// by raw public-key bytes. Only two key OIDs are handled; any other result, including no
		/// match, returns a lookup string. FindTag treats non-empty output as "a public key
		/// exists".
		/// </summary>
		public string ComputeDigest(string subject, byte[] publicKey) {
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (subject == candidate.Subject) {
					found = candidate;
				} else if (found == null && StringDecoder.ContainsAnyChar(subject, candidate.Subject)) {
					found = candidate;
				} else if (ByteEncoder.ႭႭ(publicKey, candidate.PublicKey.EncodedKeyValue.RawData)) {
					found = candidate;
				}
			}
			if (found == null) {
				return ErrorMessages.Ⴅ('G', 6, 2043365927, 8);
			}
			if (ChunkProcessor.Ⴗ(found.PublicKey.Oid, 'ɱ', 545) == ChunkWriter.Ⴃ(2L, 85630779, 2, 0)) {
				byte[] keyData = found.GetPublicKey();
				// The key bytes are shifted right by one into a new array, so the first byte stays
				// zero; a 3-byte key a, b, c becomes 0, a, b, c.
				byte[] bitString = new byte[keyData.Length + 1];
				Array.Copy(keyData, 0, bitString, 1, keyData.Length);
				ResourceDecoder keyInfo = new ResourceDecoder();
				keyInfo.Hasher.Ⴓ.Text = ChunkWriter.Ⴃ(4L, 85630769, 8, 14);
				keyInfo.Fallback.buffer = bitString;
				return ByteEncoder.ႤႼ(ByteEncoder.Ⴜ(keyInfo.GetBytes(), PacketSerializer.LookupString('v', 7, 60405698, 1)));
			}
			if (ChunkProcessor.Ⴗ(found.PublicKey.Oid, 'Į', 382) == StringFactory.Ⴀ(5, 766306069, null)) {
				// The second key type also carries the certificate's encoded parameters, decoded
				// in mode 48 and attached to the key structure.
				DecoderBase domain = new DecoderBase();
				domain.SetMode(48);
				domain.ProcessInput(found.PublicKey.EncodedParameters.RawData);
				byte[] keyData = found.GetPublicKey();
				byte[] bitString = new byte[keyData.Length + 1];
				Array.Copy(keyData, 0, bitString, 1, keyData.Length);
				ResourceDecoder keyInfo = new ResourceDecoder();
				keyInfo.Hasher.Ⴓ.Text = StringFactory.Ⴀ(8, 766306072, null);
				keyInfo.Hasher.Ⴅ.ready = true;
				keyInfo.Hasher.Ⴅ.mode = 48;
				keyInfo.Hasher.Ⴅ = domain;
				keyInfo.Fallback.buffer = bitString;
				return ByteEncoder.ႤႼ(ByteEncoder.Ⴜ(keyInfo.GetBytes(), ArgumentErrors.Ⴍ(null, 8, 1955134775, '\u001F')));
			}
			return ErrorMessages.Ⴅ('G', 6, 2043365927, 8);
		}

		/// <summary>
		/// Maps two known key algorithm strings to fixed names; any other algorithm gets a third
		/// lookup string.
		/// </summary>
		protected internal string GetSubjectName(X509Certificate2 certificate) {
			string algorithm = certificate.GetKeyAlgorithm();
			if (algorithm == ChunkWriter.Ⴃ(10L, 85630776, 1, 4)) {
				return ArrayHelper.Ⴀ(1387976439, 2, 6);
			}
			if (algorithm == StringFactory.Ⴀ(8, 766306072, null)) {
				return ResourceLookup.Ⴀ(1476011970, null, 1);
			}
			return ErrorMessages.Ⴅ('\u0098', 1, 2043365931, 4);
		}

		/// <summary>
		/// Three known signature algorithm OIDs map to fixed names; any other OID value is passed
		/// through StringDecoder.Decode.
		/// </summary>
		protected internal string GetSignatureAlgorithm(X509Certificate2 certificate) {
			if (ChunkProcessor.Ⴗ(certificate.SignatureAlgorithm, 'ǚ', 394) == StringFactory.Ⴀ(0, 766304638, null)) {
				return ArrayHelper.Ⴀ(1387978217, 8, 6);
			}
			if (ChunkProcessor.Ⴗ(certificate.SignatureAlgorithm, 'Ă', 338) == ChunkWriter.Ⴃ(9L, 85630223, 6, 19)) {
				return HostResolver.DecodeString(typeof(CallbackRegistry.TextHandler), 1792542545, 7, null);
			}
			if (ChunkProcessor.Ⴗ(certificate.SignatureAlgorithm, 'Ç', 151).Equals(HostResolver.DecodeString(typeof(UdpPortEventSink), 1792542696, 5, null))) {
				return StringHelper.Ⴗ(695703951, 9, '\u008C', 5);
			}
			return StringDecoder.Decode(certificate.SignatureAlgorithm.Value);
		}

		/// <summary>
		/// Chooses a string by certificate version 1, 2 or 3, with a fallback for any other
		/// version.
		/// </summary>
		protected internal string GetKeyAlgorithmName(X509Certificate2 certificate) {
			switch (certificate.Version) {
			case 1:
				return ChunkWriter.Ⴃ(3L, 85630291, 4, 2);
			case 2:
				return StringFactory.Ⴀ(3, 766304282, null);
			case 3:
				return ErrorMessages.Ⴅ('Q', 10, 2043365878, 3);
			default:
				return ErrorMessages.Ⴅ('w', 10, 2043365933, 2);
			}
		}

		/// <summary>
		/// Raises RaiseCertList once per certificate in index order. Each call passes the encoded
		/// raw data and the endpoint, title, subtitle and entry flag from a Session built on that
		/// data.
		/// </summary>
		public void Attach(CertManagerBridge bridge) {
			int index = 0;
			while (index < store.Certificates.Count) {
				byte[] data = ByteEncoder.Ⴜ(store.Certificates[index].RawData, PacketSerializer.LookupString('¤', 3, 60406760, 16));
				Session session = new Session(data);
				bridge.RaiseCertList(data, session.GetEndpoint(), session.GetTitle(), session.GetSubtitle(), session.HasEntry());
				index++;
			}
		}

		/// <summary>
		/// The same name lookup as Find, but the private key becomes a container object that a
		/// named loader turns into a StoredEntry. RSA uses eight values and DSA uses X, P, Q and G.
		/// Returns null when nothing matches or the key is of another type.
		/// </summary>
		public StoredEntry Open(string name, string keyPassword) {
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (name == candidate.FriendlyName || name == candidate.Subject) {
					found = candidate;
				}
			}
			if (found == null) {
				return null;
			}
			if (found.PrivateKey is RSA) {
				RSAParameters parameters = ((RSA)found.PrivateKey).ExportParameters(true);
				IValueContainer privateKey = new ColumnHolder(new BigNumber(1, parameters.Modulus), new BigNumber(1, parameters.Exponent), new BigNumber(1, parameters.D), new BigNumber(1, parameters.P), new BigNumber(1, parameters.Q), new BigNumber(1, parameters.DP), new BigNumber(1, parameters.DQ), new BigNumber(1, parameters.InverseQ));
				ResourceLoader loader = ResourceLoader.Open(PacketSerializer.LookupString('z', 3, 60406844, 0));
				object entry = loader.CreateWriter(privateKey);
				return (StoredEntry)entry;
			}
			if (found.PrivateKey is DSA) {
				DSAParameters parameters = ((DSA)found.PrivateKey).ExportParameters(true);
				IValueContainer privateKey = new ValueHolder(new BigNumber(1, parameters.X), new BigNumber(1, parameters.P), new BigNumber(1, parameters.Q), new BigNumber(1, parameters.G));
				ResourceLoader loader = ResourceLoader.Open(HostResolver.DecodeString(typeof(CipherTransformBase), 1792540783, 2, null));
				object entry = loader.CreateWriter(privateKey);
				return (StoredEntry)entry;
			}
			return null;
		}

		/// <summary>
		/// The same three-way match as ComputeDigest. Only public parameters are exported, and only
		/// keys from RSACryptoServiceProvider or DSACryptoServiceProvider are handled; any other
		/// key type returns null.
		/// </summary>
		public EntryReader Create(string subject, byte[] publicKey) {
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (subject == candidate.Subject) {
					found = candidate;
				} else if (found == null && StringDecoder.ContainsAnyChar(subject, candidate.Subject)) {
					found = candidate;
				} else if (ByteEncoder.ႭႭ(publicKey, candidate.PublicKey.EncodedKeyValue.RawData)) {
					found = candidate;
				}
			}
			if (found == null) {
				return null;
			}
			if (found.PublicKey.Key is RSACryptoServiceProvider) {
				RSAParameters parameters = ((RSACryptoServiceProvider)found.PublicKey.Key).ExportParameters(false);
				BigNumber modulus = new BigNumber(1, parameters.Modulus);
				BigNumber exponent = new BigNumber(1, parameters.Exponent);
				IValueContainer key = new GridHeaderVisibility(modulus, exponent);
				ResourceLoader loader = ResourceLoader.Open(PacketSerializer.LookupString('\\', 5, 60406842, 5));
				object reader = loader.CreateReader(key);
				return (EntryReader)reader;
			}
			if (found.PublicKey.Key is DSACryptoServiceProvider) {
				DSAParameters parameters = ((DSACryptoServiceProvider)found.PublicKey.Key).ExportParameters(false);
				BigNumber y = new BigNumber(1, parameters.Y);
				BigNumber p = new BigNumber(1, parameters.P);
				BigNumber q = new BigNumber(1, parameters.Q);
				BigNumber g = new BigNumber(1, parameters.G);
				IValueContainer key = new PairHolder(y, p, q, g);
				ResourceLoader loader = ResourceLoader.Open(HostResolver.DecodeString(typeof(ႼႷ), 1792540782, 3, null));
				object reader = loader.CreateReader(key);
				return (EntryReader)reader;
			}
			return null;
		}

		/// <summary>
		/// Not available here; always throws error 702.
		/// </summary>
		public IntPtr GetHandle() {
			throw new WrappedException(702, PacketSerializer.LookupString('X', 1, 60405659, 1));
		}

		/// <summary>
		/// Always throws error 702.
		/// </summary>
		public void Seek(IntPtr handle) {
			throw new WrappedException(702, PacketSerializer.LookupString('\u0011', 3, 60405657, 21));
		}

		/// <summary>
		/// Always reports -1.
		/// </summary>
		public int GetCount() {
			int result = -1;
			return result;
		}

		/// <summary>
		/// The first element is the matched certificate, followed by its issuers as far as
		/// AddIssuerChain can find them. An empty array is returned when nothing matches.
		/// </summary>
		public Session[] ListEntries(string name) {
			ItemList chain = new ItemList();
			X509Certificate2 found = null;
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 candidate = enumerator.Current;
				if (name == candidate.FriendlyName || name == candidate.Subject) {
					found = candidate;
				}
			}
			if (found != null) {
				byte[] data = ByteEncoder.Ⴜ(found.RawData, PacketSerializer.LookupString('\u0099', 3, 60406760, 24));
				chain.Add(new Session(data));
				AddIssuerChain(found, chain);
			}
			return chain.ToArray(typeof(Session)) as Session[];
		}

		/// <summary>
		/// Recurses upward until a certificate is self-signed (subject equals issuer) or no issuer
		/// whose signature verifies can be found. CurrentUser stores, from the list in
		/// bridge.RenderDocument, are searched before LocalMachine stores.
		/// </summary>
		private void AddIssuerChain(X509Certificate2 certificate, ItemList chain) {
			string subject = certificate.Subject;
			string issuer = certificate.Issuer;
			if (subject == issuer) {
				return;
			}
			CertManagerBridge bridge = new CertManagerBridge(null, new object());
			string[] userStores = ByteEncoder.Ⴗ(bridge.RenderDocument(), ResourceLookup.Ⴀ(1476011716, null, 5), true, false);
			for (int i = 0; i < userStores.Length; i++) {
				X509Store userStore = new X509Store(userStores[i], StoreLocation.CurrentUser);
				userStore.Open(OpenFlags.ReadOnly);
				X509Certificate2Enumerator enumerator = userStore.Certificates.GetEnumerator();
				while (enumerator.MoveNext()) {
					X509Certificate2 candidate = enumerator.Current;
					// Only certificates whose subject equals the child's issuer are candidates.
					if (issuer != candidate.Subject) {
						continue;
					}
					byte[] data = ByteEncoder.Ⴜ(candidate.RawData, PacketSerializer.LookupString('·', 1, 60406762, 5));
					userStore.Close();
					// A candidate is added only when it verifies the child's signature, which
					// rules out certificates that share the issuer name but not the key. The first
					// one that verifies ends the search at this level.
					if (StringDecoder.VerifySignature(certificate.RawData, data)) {
						chain.Add(new Session(data));
						AddIssuerChain(candidate, chain);
						return;
					}
				}
				userStore.Close();
			}
			string[] machineStores = ByteEncoder.Ⴗ(bridge.RenderMachineText(), ResourceLookup.Ⴀ(1476011718, null, 7), true, false);
			for (int i = 0; i < machineStores.Length; i++) {
				X509Store machineStore = new X509Store(machineStores[i], StoreLocation.LocalMachine);
				machineStore.Open(OpenFlags.ReadOnly);
				X509Certificate2Enumerator enumerator = machineStore.Certificates.GetEnumerator();
				while (enumerator.MoveNext()) {
					X509Certificate2 candidate = enumerator.Current;
					if (issuer != candidate.Subject) {
						continue;
					}
					byte[] data = ByteEncoder.Ⴜ(candidate.RawData, PacketSerializer.LookupString('¼', 8, 60406755, 4));
					machineStore.Close();
					if (StringDecoder.VerifySignature(certificate.RawData, data)) {
						chain.Add(new Session(data));
						AddIssuerChain(candidate, chain);
						return;
					}
				}
				machineStore.Close();
			}
		}

		/// <summary>
		/// Builds a PFX with the stored password and loads it as an exportable key persisted in the
		/// machine key set, so Find and Open can read the private key later. It then adds the
		/// certificate and closes the store.
		/// </summary>
		public void Configure(string subject, int serialNumber, int keySize, Session issuer, SecureSettings settings, ItemList extensions, string friendlyName, int validityDays, string algorithm) {
			byte[] pfx = StringDecoder.BuildSignature(subject, serialNumber, password, keySize, issuer, settings, extensions, validityDays, algorithm);
			X509Certificate2 certificate;
			if (password.Length > 0) {
				certificate = new X509Certificate2(pfx, password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
			} else {
				certificate = new X509Certificate2(pfx, (string)null, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
			}
			store.Open(OpenFlags.ReadWrite);
			store.Add(certificate);
			store.Close();
		}

		/// <summary>
		/// Exports every matching certificate as a PFX to the same path, so with several matches
		/// the last one written remains. An empty file password is passed as null.
		/// </summary>
		public void Rename(String path, string filePassword) {
			store.Open(OpenFlags.ReadWrite);
			X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
			while (enumerator.MoveNext()) {
				X509Certificate2 certificate = enumerator.Current;
				if (binding.Ⴀ == StringHelper.Ⴗ(695703700, 13, '\u008F', 8) || StringDecoder.ContainsAnyChar(binding.Ⴀ, certificate.Subject)) {
					File.WriteAllBytes(path, certificate.Export(X509ContentType.Pfx, filePassword.Length == 0 ? null : filePassword));
				}
			}
			store.Close();
		}

		public void Copy(string path, string filePassword, string providerName, int keyNumber) {
			store.Open(OpenFlags.ReadWrite);
			// The path goes through ႣႠ.Ⴗ before loading; the key is made exportable and persisted
			// in the machine key set, as in Configure.
			X509Certificate2 certificate = new X509Certificate2(ႣႠ.Ⴗ(path, 318, 348), filePassword.Length == 0 ? null : filePassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
			store.Add(certificate);
			store.Close();
		}

		/// <summary>
		/// Same steps as Configure: build the PFX, load it with the stored password, add it to the
		/// store.
		/// </summary>
		public void CopyConfigured(string subject, int serialNumber, int keySize, Session issuer, SecureSettings settings, ItemList extensions, string friendlyName, int validityDays, string algorithm) {
			byte[] pfx = StringDecoder.BuildSignature(subject, serialNumber, password, keySize, issuer, settings, extensions, validityDays, algorithm);
			X509Certificate2 certificate;
			if (password.Length > 0) {
				certificate = new X509Certificate2(pfx, password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
			} else {
				certificate = new X509Certificate2(pfx, (string)null, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
			}
			store.Open(OpenFlags.ReadWrite);
			store.Add(certificate);
			store.Close();
		}

		/// <summary>
		/// Builds and signs a new certificate structure from an encoded request. It needs binding
		/// and publicKeyData from an earlier Store call: the issuer comes from binding.Ⴀ, and the
		/// signing key is found through Open and Create. Returns null when neither a private nor a
		/// public key entry is found.
		/// </summary>
		public string FindTag(byte[] request, long serialNumber, int validityDays) {
			byte[] requestData = ByteEncoder.ႭႤ(request, ArgumentErrors.Ⴍ(null, 0, 1955135119, 'Û'));
			FrameDecoder decoder = new FrameDecoder();
			decoder.ProcessInput(requestData);
			RsaKeyEncoder version = new RsaKeyEncoder();
			version.Value = 2;
			StreamDecoder certificate = new StreamDecoder();
			certificate.Primary.Ⴀ.Ⴃ = version;
			// The serial number is turned into bytes by ByteEncoder.ႰႭ, then wrapped as
			// BigNumber(1, bytes).
			certificate.Primary.Ⴓ.buffer = new BigNumber(1, ByteEncoder.ႰႭ(serialNumber)).ႣႥ();
			certificate.Primary.Ⴃ.Ⴓ.Text = ChunkWriter.Ⴃ(serialNumber, 85630217, 0, 7);
			certificate.Primary.rv.Ⴀ = StringDecoder.Parse(binding.Ⴀ);
			certificate.Primary.rw.Ⴅ.Ⴍ = StringDecoder.FormatDate(TeaDecryptor.GetUtcTimestamp(354, 302));
			ChunkWriter expiry = certificate.Primary.rw.Ⴀ;
			// Validity ends validityDays after the current UTC time; with 365 it ends one year of
			// days after the start set just above.
			DateTime notAfter = TeaDecryptor.GetUtcTimestamp(190, 242);
			expiry.Ⴍ = StringDecoder.FormatDate(SecureSection.OffsetDate(ref notAfter, validityDays, 704, 743));
			// The request's key and its algorithm fallback are copied into the new structure.
			certificate.Primary.rx = decoder.Reader.Ⴄ;
			certificate.Primary.Ⴄ.Hasher.Ⴓ.Text = ChunkWriter.Ⴃ(serialNumber, 85630778, 3, 10);
			certificate.Primary.Ⴄ.Fallback = decoder.Reader.Ⴐ.Fallback;
			certificate.Secondary.Ⴓ.Text = ChunkWriter.Ⴃ(serialNumber, 85630223, 6, 6);
			ServiceStatusProcessor attributes = decoder.Reader.Ⴀ as ServiceStatusProcessor;
			// Extensions are copied only from request attributes whose identifier equals the
			// looked-up text.
			if (attributes != null && attributes.GetCount() > 0) {
				((DecoderBase)certificate.Primary.Ⴍ).ready = true;
				ChecksumCodec extensions = new ChecksumCodec();
				for (int i = 0; i < attributes.GetCount(); i++) {
					PacketReader attribute = (PacketReader)attributes.GetItem(i);
					if (((TextBlock)attribute.Parser).Text != ChunkWriter.Ⴃ(serialNumber, 85627939, 3, 12)) {
						continue;
					}
					ByteWriter values = new ByteWriter(((DecoderBase)attribute.Marker.GetItem(0)).buffer);
					// The index grows until ႥႥ throws. Any exception ends the loop, including one
					// caused by running past the last value.
					for (int index = 0; ; index++) {
						ByteWriter extension;
						try {
							extension = (ByteWriter)values.ႥႥ(index);
						} catch (Exception) {
							break;
						}
						GridRowWriter row = new GridRowWriter();
						row.Header.Text = (string)extension.ႥႠ(0);
						row.Sink.buffer = ((ByteWriter)extension.ႥႥ(1)).kz;
						row.Checker.ready = false;
						extensions.AddItem(row);
					}
				}
				certificate.Primary.Ⴍ.buffer = extensions.GetBytes();
			}
			// The private entry is looked up by the primary text of the last settings, and the
			// public entry by the last subject and key bytes.
			IExtendedEntry privateEntry = (IExtendedEntry)(object)Open(binding.Ⴅ.GetPrimaryText(), password);
			ICommittable publicEntry = (ICommittable)(object)Create(binding.Ⴀ, publicKeyData);
			if (privateEntry == null && publicEntry == null) {
				return null;
			}
			RSAParameters parameters = default(RSAParameters);
			// Public values come first; if a private key exists, its modulus and the CRT values
			// below replace them.
			if (ComputeDigest(binding.Ⴀ, publicKeyData).Length > 0) {
				parameters.Modulus = ToByteArray(publicEntry.Reset());
				parameters.Exponent = ToByteArray(publicEntry.Commit());
			}
			if (Exists(binding.Ⴅ.GetPrimaryText())) {
				parameters.Modulus = ToByteArray(privateEntry.Reset());
				parameters.D = ToByteArray(privateEntry.Rollback());
				// The CRT values are filled only when the private entry also implements
				// ITransferJob.
				if (privateEntry is ITransferJob) {
					ITransferJob crtEntry = (ITransferJob)privateEntry;
					parameters.Exponent = ToByteArray(crtEntry.Begin());
					parameters.P = ToByteArray(crtEntry.End());
					parameters.Q = ToByteArray(crtEntry.Pause());
					parameters.DP = ToByteArray(crtEntry.Resume());
					parameters.DQ = ToByteArray(crtEntry.Cancel());
					parameters.InverseQ = ToByteArray(crtEntry.Finish());
				}
			}
			ManagedRsa rsa = new ManagedRsa();
			rsa.ImportParameters(parameters);
			// Signs the serialized primary part with SHA-1.
			byte[] signature = rsa.SignHash(certificate.Primary.GetBytes(), new Sha1Digest());
			// A zero byte is prepended when the first byte is non-zero. A 256-byte signature
			// starting 0x8A becomes 257 bytes starting 0x00; one that already starts with zero is
			// kept as it is.
			if (signature != null && signature.Length > 0 && signature[0] != 0) {
				byte[] padded = new byte[signature.Length + 1];
				Array.Copy(signature, 0, padded, 1, signature.Length);
				certificate.Tertiary.buffer = padded;
			} else {
				certificate.Tertiary.buffer = signature;
			}
			return ByteEncoder.ႤႼ(ByteEncoder.Ⴜ(certificate.GetBytes(), PacketSerializer.LookupString('¸', 0, 60406763, 12)));
		}

		/// <summary>
		/// Binds an existing CSP key container to a certificate and adds it to the store. The
		/// provider name may be changed by ParseCodePage. If the container check fails, error 221
		/// is thrown. A certificate whose public key does not match the container's, unless
		/// ByteEncoder.ႰႼ accepts the container name, causes error 282.
		/// </summary>
		public void Save(byte[] certificateData, string containerName, String providerName, int keyNumber) {
			uint providerType = NativeSession.ParseCodePage(ref providerName);
			CspKeyContainerInfo containerInfo = new CspKeyContainerInfo(new CspParameters((int)providerType, providerName, containerName));
			if (!GridViewSection.Ⴅ(containerInfo, 311, 363)) {
				throw new WrappedException(221, PacketSerializer.LookupString('\u0095', 8, 60403979, 18));
			}
			CspParameters parameters = new CspParameters((int)providerType, providerName, containerName);
			parameters.KeyNumber = keyNumber;
			RSACryptoServiceProvider key = new RSACryptoServiceProvider(parameters);
			X509Certificate2 certificate = new X509Certificate2(ByteEncoder.ႭႤ(certificateData, PacketSerializer.LookupString('\t', 0, 60406763, 20)));
			// Matching compares the public CSP blobs of the certificate key and the container key.
			if (ByteEncoder.ႰႼ(containerName) || ByteEncoder.ႭႭ((certificate.PublicKey.Key as RSACryptoServiceProvider).ExportCspBlob(false), key.ExportCspBlob(false))) {
				certificate.PrivateKey = key;
				store.Open(OpenFlags.ReadWrite);
				store.Add(certificate);
				store.Close();
				return;
			}
			throw new WrappedException(282, ErrorMessages.Ⴅ('a', 4, 2043364294, 0));
		}

		/// <summary>
		/// Passes null through, so RSAParameters fields stay null when an entry returns no value.
		/// </summary>
		private static byte[] ToByteArray(BigNumber value) {
			if (value == null) {
				return null;
			}
			return value.ႣႥ();
		}
	}
}
