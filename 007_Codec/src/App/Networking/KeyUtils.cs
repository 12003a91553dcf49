using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace App.Networking
{
	/// <summary>
	/// The certificate and key helpers of the certificate stores, Certificate and CertificateManager:
	/// PEM and DER, names, times, algorithm names, extensions, key usage, and building certificates
	/// (on BouncyCastle), and the private-key files: PKCS#8, PKCS#1, SEC 1 and OpenSSL-encrypted PEM,
	/// OpenSSH (plain or bcrypt-encrypted), PuTTY, JWK and the SSH2 (RFC 4716) private-key blobs.
	/// </summary>
	internal sealed partial class KeyUtils
	{
		/// <summary>Checks the chain of an X.509 host key with the platform's chain engine: 0 when it is valid, else the chain status flags, the first status text in errors[0].</summary>
		internal static uint VerifyHostKeyChain(Certificate certificate, DataBuffer extraCertificates, string a, string b, int flags, string c, string d, string[] chainInfo, string[] errors)
		{
			var chain = new System.Security.Cryptography.X509Certificates.X509Chain();
			if (chain.Build(new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate.GetCertificateBytes()))) return 0;
			uint status = 0;
			foreach (var element in chain.ChainStatus) status |= (uint)element.Status;
			errors[0] = chain.ChainStatus.Length > 0 ? chain.ChainStatus[0].StatusInformation : "";
			return status == 0 ? 1 : status;
		}

		/// <summary>The EC (GetEcTokenKey) and EdDSA (GetEdTokenKey) key of a PKCS#11 token: tokens are not implemented.</summary>
		internal static object GetEcTokenKey(Certificate certificate) { throw new CryptoException(702, "Not implemented."); }
		internal static object GetEdTokenKey(Certificate certificate) { throw new CryptoException(702, "Not implemented."); }

		/// <summary>The certificate export form (1: the alternative form Certificate checks for).</summary>
		internal static int ExportFormat;

		/// <summary>The key format setting of CertificateManager ("KeyFormat").</summary>
		internal static int KeyFormat;

		/// <summary>
		/// A PEM block. Groups: 3 the label, 5 the key type ("RSA PRIVATE", "PUBLIC"…), 7 the key kind (PRIVATE/PUBLIC), 8 the headers, 9 the body.
		/// An SSH2 block ("---- BEGIN SSH2 ENCRYPTED PRIVATE KEY ----", RFC 4716) has no label and its kind in group 7.
		/// </summary>
		internal static AlgorithmNamePattern PemBlockPattern = new AlgorithmNamePattern(@"(?:-----BEGIN (()((?:(?=()((?:[A-Z0-9]+ )?()(PRIVATE|PUBLIC)) KEY-----))?[A-Z0-9 ]+?))-----|---- BEGIN SSH2 (?<7>ENCRYPTED PRIVATE|PUBLIC) KEY ----)[ \t]*\r?\n((?:[A-Za-z-]+:[^\r\n]*\r?\n)*)\s*([A-Za-z0-9+/=\s]*?)(?:-----END [A-Z0-9 ]+-----|---- END SSH2 [A-Z ]+ ----)");

		/// <summary>An SSH public key line ("ssh-rsa AAAA… comment"); group 6 the base64 key.</summary>
		internal static AlgorithmNamePattern SshPublicKeyPattern = new AlgorithmNamePattern(@"((((ssh|ecdsa)-[A-Za-z0-9@.-]+)|(sk-[A-Za-z0-9@.-]+))\s+)([A-Za-z0-9+/=]+)");

		private static readonly string[][] SignatureNames =
		{
			new[] { "1.2.840.113549.1.1.4", "md5", "md5WithRSAEncryption" },
			new[] { "1.2.840.113549.1.1.5", "sha1", "sha1WithRSAEncryption" },
			new[] { "1.2.840.113549.1.1.14", "sha224", "sha224WithRSAEncryption" },
			new[] { "1.2.840.113549.1.1.11", "sha256", "sha256WithRSAEncryption" },
			new[] { "1.2.840.113549.1.1.12", "sha384", "sha384WithRSAEncryption" },
			new[] { "1.2.840.113549.1.1.13", "sha512", "sha512WithRSAEncryption" },
		};

		private static readonly string[][] KeyAlgorithmNames =
		{
			new[] { "1.2.840.113549.1.1.1", "RSA_RSA" },
			new[] { "1.2.840.10040.4.1", "X957_DSA" },
			new[] { "1.2.840.10045.2.1", "IdEcPublicKey" },
			new[] { "1.3.101.112", "EdDSA" },
			new[] { "1.3.101.113", "EdDSA" },
		};

		private static readonly string[] KeyUsageNames =
		{
			"digitalSignature", "nonRepudiation", "keyEncipherment", "dataEncipherment",
			"keyAgreement", "keyCertSign", "cRLSign", "encipherOnly", "decipherOnly"
		};

		/// <summary>The digest of data as lowercase hex.</summary>
		internal static string Hash(string algorithm, byte[] data)
		{
			HashAlgorithm hash = CryptoProviderBase.GetProvider().CreateHashAlgorithm(algorithm);
			StringBuilder hex = new StringBuilder();
			foreach (byte b in hash.ComputeHash(data)) hex.Append(b.ToString("x2"));
			return hex.ToString();
		}

		internal static byte[] ReadFile(string path) { return File.ReadAllBytes(path); }

		internal static byte[] CopyBytes(byte[] data) { return data == null ? null : (byte[])data.Clone(); }

		internal static bool SameContent(byte[] a, byte[] b) { return ByteBuffer2.ContentEquals(a, b); }

		internal static bool AreDifferent(byte[] a, byte[] b) { return !SameContent(a, b); }

		/// <summary>The DER of a PEM block's body (base64), or the data itself when it is DER already.</summary>
		internal static byte[] ToDer(byte[] data)
		{
			string text = ByteUtil.DecodeLatin1(data).Trim();
			if (data.Length > 0 && data[0] == 0x30) return data;
			RegexReplacer block = PemBlockPattern.FindAll(text);
			if (block.IsAtEnd()) text = block.GetGroupValue(9);
			return Convert.FromBase64String(text.Replace("\r", "").Replace("\n", "").Replace(" ", ""));
		}

		/// <summary>The bytes of a public key given as base64 text, or the raw bytes themselves (DER, an SSH blob).</summary>
		internal static byte[] PublicKeyBytes(byte[] data)
		{
			try { return ToDer(data); }
			catch (FormatException) { return data; }
		}

		private static X509Name ToName(Asn1Value names)
		{
			return X509Name.GetInstance(Asn1Object.FromByteArray(names.GetValueBytes()));
		}

		private static string FormatName(X509Name name, bool reverse, System.Collections.Generic.IDictionary<DerObjectIdentifier, string> symbols)
		{
			System.Collections.Generic.IList<DerObjectIdentifier> oids = name.GetOidList();
			System.Collections.Generic.IList<string> values = name.GetValueList();
			StringBuilder text = new StringBuilder();
			for (int n = 0; n < oids.Count; n++)
			{
				int i = reverse ? oids.Count - 1 - n : n;
				DerObjectIdentifier oid = oids[i];
				string key = symbols != null && symbols.ContainsKey(oid) ? symbols[oid] : oid.Id;
				if (text.Length > 0) text.Append(", ");
				text.Append(key).Append('=').Append(values[i]);
			}
			return text.ToString();
		}

		/// <summary>A name as a distinguished-name string, most specific part first ("CN=…, O=…").</summary>
		internal static string ToDistinguishedName(Asn1Value names) { return FormatName(ToName(names), true, X509Name.DefaultSymbols); }

		/// <summary>A name in encoding order (the LDAP-style display form).</summary>
		internal static string ToEncodingOrderName(Asn1Value names, bool symbols) { return FormatName(ToName(names), false, symbols ? X509Name.DefaultSymbols : null); }

		/// <summary>A DER name with its attribute types as OIDs.</summary>
		internal static string FormatNameOids(byte[] rawName, bool reverse) { return FormatName(X509Name.GetInstance(Asn1Object.FromByteArray(rawName)), reverse, null); }

		/// <summary>A distinguished-name string ("CN=…, O=…", most specific first) as an encoded Name.</summary>
		internal static Asn1Value ParseName(string dn)
		{
			AnyValue names = new AnyValue();
			names.DecodeComplete(new X509Name(true, dn).GetDerEncoded());
			return names;
		}

		/// <summary>A distinguished name for comparison: parts trimmed, no spaces around separators, lower case.</summary>
		internal static string Normalize(string name)
		{
			if (name == null) return "";
			StringBuilder text = new StringBuilder();
			foreach (string part in name.Split(','))
			{
				if (text.Length > 0) text.Append(',');
				string[] pair = part.Split(new[] { '=' }, 2);
				text.Append(pair[0].Trim());
				if (pair.Length > 1) text.Append('=').Append(pair[1].Trim());
			}
			return text.ToString().ToLowerInvariant();
		}

		/// <summary>Whether a subject filter ("CN=x" or a name part) matches a certificate subject: equal, or contained in it.</summary>
		internal static bool MatchesDistinguishedName(string filter, string subject)
		{
			string a = Normalize(filter);
			string b = Normalize(subject);
			return a.Length > 0 && (a.Equals(b) || b.IndexOf(a) >= 0);
		}

		/// <summary>An ASN.1 time (UTCTime, tag 23, or GeneralizedTime, tag 24) as a UTC date.</summary>
		internal static DateTime ParseAsn1Time(string time, int tag)
		{
			string format = tag == 24 ? "yyyyMMddHHmmss" : "yyMMddHHmmss";
			return DateTime.ParseExact(time.TrimEnd('Z'), format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
		}

		/// <summary>A date as an ASN.1 time: UTCTime before 2050, GeneralizedTime after; the tag chosen goes to tag[0].</summary>
		internal static string FormatTime(DateTime time, int[] tag)
		{
			tag[0] = time.Year < 2050 ? 23 : 24;
			return time.ToString(tag[0] == 23 ? "yyMMddHHmmss" : "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "Z";
		}

		internal static string SignatureNameToOid(string name)
		{
			foreach (string[] entry in SignatureNames)
			{
				if (entry[1].Equals(name, StringComparison.OrdinalIgnoreCase) || entry[2].Equals(name, StringComparison.OrdinalIgnoreCase) || entry[0].Equals(name)) return entry[0];
			}
			throw new CryptoException(271, "Unsupported signature algorithm: " + name);
		}

		internal static string SignatureOidToName(string oid)
		{
			foreach (string[] entry in SignatureNames)
			{
				if (entry[0].Equals(oid)) return entry[2];
			}
			return oid;
		}

		/// <summary>The name of a signature algorithm OID (as CertificateStore2 shows it).</summary>
		internal static string SignatureAlgorithmName(string oid) { return SignatureOidToName(oid); }

		private static SubjectPublicKeyInfo ToKeyInfo(SubjectPublicKeyInfoAsn1 info)
		{
			return SubjectPublicKeyInfo.GetInstance(Asn1Object.FromByteArray(info.GetValueBytes()));
		}

		/// <summary>The key algorithm OID of a SubjectPublicKeyInfo.</summary>
		internal static string KeyAlgorithmOid(SubjectPublicKeyInfoAsn1 info) { return info.Algorithm.Oid.Value; }

		/// <summary>The key algorithm name of a SubjectPublicKeyInfo.</summary>
		internal static string Hg(SubjectPublicKeyInfoAsn1 info)
		{
			foreach (string[] entry in KeyAlgorithmNames)
			{
				if (entry[0].Equals(info.Algorithm.Oid.Value)) return entry[1];
			}
			return info.Algorithm.Oid.Value;
		}

		/// <summary>The key size in bits of a SubjectPublicKeyInfo.</summary>
		internal static int KeySizeInBits(SubjectPublicKeyInfoAsn1 info)
		{
			AsymmetricKeyParameter key = PublicKeyFactory.CreateKey(ToKeyInfo(info));
			if (key is RsaKeyParameters) return ((RsaKeyParameters)key).Modulus.BitLength;
			if (key is DsaPublicKeyParameters) return ((DsaPublicKeyParameters)key).Parameters.P.BitLength;
			if (key is ECPublicKeyParameters) return ((ECPublicKeyParameters)key).Parameters.Curve.FieldSize;
			return 0;
		}

		/// <summary>Loads the public key of a SubjectPublicKeyInfo into a KeyStore (RSA, DSA, EC, EdDSA).</summary>
		internal static void LoadPublicKeyInfo(KeyStore store, SubjectPublicKeyInfoAsn1 info)
		{
			Load(store, PublicKeyFactory.CreateKey(ToKeyInfo(info)));
		}

		/// <summary>The public key of a SubjectPublicKeyInfo as the library's key object.</summary>
		internal static IPublicKey Hf(SubjectPublicKeyInfoAsn1 info)
		{
			KeyStore store = new KeyStore();
			LoadPublicKeyInfo(store, info);
			return GetKeyObject(store, "").GetPrimaryKey();
		}

		/// <summary>The key object of a KeyStore (RSA, DSA, EC, EdDSA).</summary>
		internal static KeyBase GetKeyObject(KeyStore store, string name)
		{
			Func<byte[], BigNumber> big = v => v == null ? null : new BigNumber(1, v);
			if (store.KeyType == 2)
			{
				DsaKey dsa = new DsaKey();
				DSAParameters d = store.DsaParams;
				dsa.PrimeP = big(d.P);
				dsa.PrimeQ = big(d.Q);
				dsa.Generator = big(d.G);
				dsa.PublicValue = big(d.Y);
				dsa.PrivateValue = big(d.X);
				dsa.LoadProvider("");
				return dsa;
			}
			if (store.KeyType == 3)
			{
				EcKey ec = new EcKey();
				ec.CurveId = store.EcParams.CurveId;
				ec.PublicX = big(store.EcParams.PointX);
				ec.PublicY = big(store.EcParams.PointY);
				ec.PrivateScalar = big(store.EcParams.PrivateScalar);
				ec.LoadProvider("");
				return ec;
			}
			if (store.KeyType == 4)
			{
				CurveKeyPair ed = store.EdParams;
				return new EdDsaKey(ed.CurveId, ed.PublicKey, ed.PrivateSeed, (string)CurveKeyPair.GetOidById(ed.CurveId), "");
			}
			if (store.KeyType != 1) throw new CryptoException(280, "Error decoding key.");
			RsaKey key = new RsaKey();
			RSAParameters p = store.RsaParams;
			key.Modulus = big(p.Modulus);
			key.PublicExponent = big(p.Exponent);
			key.PrivateExponent = big(p.D);
			key.PrimeP = big(p.P);
			key.PrimeQ = big(p.Q);
			key.ExponentP = big(p.DP);
			key.ExponentQ = big(p.DQ);
			key.Coefficient = big(p.InverseQ);
			key.LoadProvider("");
			return key;
		}

		/// <summary>The extensions of a certificate as CertificateEntry (OID, value, critical).</summary>
		internal static DataBuffer ExtensionEntries(ExtensionList list)
		{
			DataBuffer entries = new DataBuffer();
			X509Extensions extensions = X509Extensions.GetInstance(Asn1Object.FromByteArray(list.GetValueBytes()));
			foreach (DerObjectIdentifier oid in extensions.ExtensionOids)
			{
				X509Extension extension = extensions.GetExtension(oid);
				entries.Add(new CertificateEntry(oid.Id, extension.Value.GetOctets(), extension.IsCritical));
			}
			return entries;
		}

		/// <summary>The extensions asked for in a certification request's extensionRequest attribute.</summary>
		internal static SetValue ToExtensionSet(AttributeList attributes)
		{
			ExtensionList extensions = new ExtensionList();
			for (int i = 0; i < attributes.ChildCount(); i++)
			{
				AttributePkcs attribute = AttributePkcs.GetInstance(Asn1Object.FromByteArray(attributes.GetChild(i).GetValueBytes()));
				if (attribute.AttrType.Equals(PkcsObjectIdentifiers.Pkcs9AtExtensionRequest) && attribute.AttrValues.Count > 0)
				{
					extensions.DecodeComplete(attribute.AttrValues[0].GetDerEncoded());
				}
			}
			return extensions;
		}

		/// <summary>The key usage bits of a key usage extension value.</summary>
		internal static int ReadKeyUsage(byte[] extension)
		{
			if (extension == null || extension.Length == 0) return 0;
			return KeyUsage.GetInstance(Asn1Object.FromByteArray(extension)).IntValue;
		}

		/// <summary>Key usage bits as names ("digitalSignature, keyCertSign").</summary>
		internal static string ww(int usage)
		{
			StringBuilder text = new StringBuilder();
			int[] bits = { KeyUsage.DigitalSignature, KeyUsage.NonRepudiation, KeyUsage.KeyEncipherment, KeyUsage.DataEncipherment, KeyUsage.KeyAgreement, KeyUsage.KeyCertSign, KeyUsage.CrlSign, KeyUsage.EncipherOnly, KeyUsage.DecipherOnly };
			for (int i = 0; i < bits.Length; i++)
			{
				if ((usage & bits[i]) == 0) continue;
				if (text.Length > 0) text.Append(", ");
				text.Append(KeyUsageNames[i]);
			}
			return text.ToString();
		}

		/// <summary>Key usage names (comma separated) as key usage bits.</summary>
		internal static int ParseKeyUsage(string usage)
		{
			int[] bits = { KeyUsage.DigitalSignature, KeyUsage.NonRepudiation, KeyUsage.KeyEncipherment, KeyUsage.DataEncipherment, KeyUsage.KeyAgreement, KeyUsage.KeyCertSign, KeyUsage.CrlSign, KeyUsage.EncipherOnly, KeyUsage.DecipherOnly };
			int result = 0;
			foreach (string part in usage.Split(','))
			{
				int i = Array.FindIndex(KeyUsageNames, name => name.Equals(part.Trim(), StringComparison.OrdinalIgnoreCase));
				if (i >= 0) result |= bits[i];
			}
			return result;
		}

		/// <summary>An extended key usage value from OIDs (comma separated).</summary>
		internal static byte[] EncodeExtendedKeyUsage(string usages)
		{
			Asn1EncodableVector oids = new Asn1EncodableVector();
			foreach (string part in usages.Split(','))
			{
				if (part.Trim().Length > 0) oids.Add(new DerObjectIdentifier(part.Trim()));
			}
			return new DerSequence(oids).GetDerEncoded();
		}

		/// <summary>The OIDs of an extended key usage value, comma separated.</summary>
		internal static string FormatExtendedKeyUsage(byte[] extension)
		{
			if (extension == null || extension.Length == 0) return "";
			StringBuilder text = new StringBuilder();
			foreach (Asn1Encodable oid in Asn1Sequence.GetInstance(Asn1Object.FromByteArray(extension)))
			{
				if (text.Length > 0) text.Append(',');
				text.Append(((DerObjectIdentifier)oid).Id);
			}
			return text.ToString();
		}

		/// <summary>Subject alternative names ("DNS:a.example, IP:127.0.0.1, EMAIL:x@y", or bare DNS names) as GeneralNames.</summary>
		internal static GeneralNameList ParseSubjectAltNames(string names)
		{
			Asn1EncodableVector list = new Asn1EncodableVector();
			foreach (string part in names.Split(','))
			{
				string item = part.Trim();
				if (item.Length == 0) continue;
				int colon = item.IndexOf(':');
				string kind = colon > 0 ? item.Substring(0, colon).ToUpperInvariant() : "DNS";
				string value = colon > 0 ? item.Substring(colon + 1) : item;
				int tag = kind == "IP" ? GeneralName.IPAddress : kind == "EMAIL" ? GeneralName.Rfc822Name : kind == "URI" ? GeneralName.UniformResourceIdentifier : GeneralName.DnsName;
				list.Add(new GeneralName(tag, value));
			}
			GeneralNameList result = new GeneralNameList();
			result.DecodeComplete(new DerSequence(list).GetDerEncoded());
			return result;
		}

		/// <summary>A subject alternative name value as text (the form ParseSubjectAltNames reads).</summary>
		internal static string FormatSubjectAltNames(byte[] extension)
		{
			StringBuilder text = new StringBuilder();
			foreach (GeneralName name in GeneralNames.GetInstance(Asn1Object.FromByteArray(extension)).GetNames())
			{
				if (text.Length > 0) text.Append(", ");
				switch (name.TagNo)
				{
					case GeneralName.IPAddress:
						text.Append("IP:").Append(new System.Net.IPAddress(Asn1OctetString.GetInstance(name.Name).GetOctets()));
						break;
					case GeneralName.Rfc822Name:
						text.Append("EMAIL:").Append(name.Name);
						break;
					case GeneralName.UniformResourceIdentifier:
						text.Append("URI:").Append(name.Name);
						break;
					default:
						text.Append("DNS:").Append(name.Name);
						break;
				}
			}
			return text.ToString();
		}

		/// <summary>The certificate (or, with privateKey, its private key) as PEM text.</summary>
		internal static string ExportToPem(Certificate certificate, bool privateKey)
		{
			if (privateKey) return certificate.GetKeyText();
			return ByteUtil.ToAsciiString(ByteUtil.ToPem(certificate.GetCertificateBytes(), "CERTIFICATE"));
		}

		/// <summary>Every PEM certificate of the text, as Certificate objects, into result.</summary>
		internal static void ParseCertificates(Certificate owner, string pem, DataBuffer result)
		{
			RegexReplacer blocks = PemBlockPattern.FindAll(pem);
			if (!blocks.IsAtEnd()) return;
			do
			{
				if (ByteUtil.SameIgnoringCase(blocks.GetGroupValue(3), "CERTIFICATE"))
				{
					result.Add(new Certificate(ToDer(ByteUtil.EncodeLatin1(blocks.GetGroupValue(0)))));
				}
			} while (blocks.MoveNext());
		}

		/// <summary>The store type as text (for the log).</summary>
		internal static string StoreTypeText(int storeType) { return storeType.ToString(); }

		/// <summary>
		/// Builds a certificate for subject with a new RSA key of keySize bits, signed by the issuer's
		/// key or (no issuer) by its own, and returns it with its key as PKCS#12 protected by
		/// password. serial is the serial number; the extensions (CertificateEntry: OID, DER value,
		/// critical) are added; the validity runs one year from now.
		/// </summary>
		internal static byte[] BuildCertificate(string subject, int serial, string password, int keyAlgorithm, int keySize, Certificate issuer, CertificateInfo2 info, DataBuffer extensions, int capi, string friendlyName, string options)
		{
			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), keySize > 0 ? keySize : 2048));
			AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
			X509Name subjectName = new X509Name(true, subject);
			X509Name issuerName = subjectName;
			AsymmetricKeyParameter signingKey = pair.Private;
			if (issuer != null)
			{
				Org.BouncyCastle.X509.X509Certificate issuerCertificate = new X509CertificateParser().ReadCertificate(issuer.GetCertificateBytes());
				issuerName = issuerCertificate.SubjectDN;
				signingKey = PrivateKeyFactory.CreateKey(ToDer(ByteUtil.EncodeLatin1(issuer.GetKeyText())));
			}
			X509V3CertificateGenerator certificate = new X509V3CertificateGenerator();
			certificate.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(serial > 0 ? serial : 1));
			certificate.SetIssuerDN(issuerName);
			certificate.SetSubjectDN(subjectName);
			certificate.SetNotBefore(DateTime.UtcNow.AddMinutes(-5));
			certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
			certificate.SetPublicKey(pair.Public);
			if (extensions != null)
			{
				for (int i = 0; i < extensions.ItemCount(); i++)
				{
					CertificateEntry extension = (CertificateEntry)extensions.GetAt(i);
					certificate.AddExtension(extension.GetDotNetName(), extension.IsProtected(), extension.GetData());
				}
			}
			Org.BouncyCastle.X509.X509Certificate built = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", signingKey));
			Pkcs12Store store = new Pkcs12StoreBuilder().Build();
			string alias = string.IsNullOrEmpty(friendlyName) ? subject : friendlyName;
			store.SetKeyEntry(alias, new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(built) });
			MemoryStream output = new MemoryStream();
			store.Save(output, (password ?? "").ToCharArray(), new SecureRandom());
			return output.ToArray();
		}

		/// <summary>A self-signed certificate (subject, serial, valid from now for days) for the key pair of a KeyStore.</summary>
		internal static CertificateAsn1 BuildSelfSigned(KeyStore store, string subject, int serial, int validFromDays, int days, object issuer, object issuerKey, string hash)
		{
			AsymmetricKeyParameter publicKey;
			AsymmetricKeyParameter privateKey = ToPrivateKey(store, out publicKey);
			string algorithm = store.KeyType == 4 ? (store.EdParams.CurveId == 3 ? "Ed25519" : "Ed448") : hash.ToUpperInvariant() + (store.KeyType == 1 ? "WITHRSA" : store.KeyType == 2 ? "WITHDSA" : "WITHECDSA");
			X509V3CertificateGenerator certificate = new X509V3CertificateGenerator();
			X509Name name = new X509Name(true, subject);
			certificate.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(serial));
			certificate.SetIssuerDN(name);
			certificate.SetSubjectDN(name);
			certificate.SetNotBefore(DateTime.UtcNow.AddDays(validFromDays));
			certificate.SetNotAfter(DateTime.UtcNow.AddDays(validFromDays + days));
			certificate.SetPublicKey(publicKey);
			CertificateAsn1 result = new CertificateAsn1();
			result.DecodeComplete(certificate.Generate(new Asn1SignatureFactory(algorithm, privateKey)).GetEncoded());
			return result;
		}

		/// <summary>The private and public key of a KeyStore as BouncyCastle keys.</summary>
		private static AsymmetricKeyParameter ToPrivateKey(KeyStore store, out AsymmetricKeyParameter publicKey)
		{
			Func<byte[], Org.BouncyCastle.Math.BigInteger> big = v => new Org.BouncyCastle.Math.BigInteger(1, v);
			switch (store.KeyType)
			{
				case 1:
				{
					RSAParameters p = store.ExportRsaPrivateParameters();
					publicKey = new RsaKeyParameters(false, big(p.Modulus), big(p.Exponent));
					return new RsaPrivateCrtKeyParameters(big(p.Modulus), big(p.Exponent), big(p.D), big(p.P), big(p.Q), big(p.DP), big(p.DQ), big(p.InverseQ));
				}
				case 2:
				{
					DSAParameters p = store.ExportDsaPrivateParameters();
					DsaParameters parameters = new DsaParameters(big(p.P), big(p.Q), big(p.G));
					publicKey = new DsaPublicKeyParameters(big(p.Y), parameters);
					return new DsaPrivateKeyParameters(big(p.X), parameters);
				}
				case 3:
				{
					CurveKeyPair p = store.ExportEcdsaPrivateParameters();
					ECNamedDomainParameters domain = ToDomain(p.CurveId);
					publicKey = new ECPublicKeyParameters(domain.Curve.CreatePoint(big(p.PointX), big(p.PointY)), domain);
					return new ECPrivateKeyParameters(big(p.PrivateScalar), domain);
				}
				case 4:
				{
					CurveKeyPair p = store.ExportEdDsaPrivateParameters();
					if (p.CurveId == 3)
					{
						Ed25519PrivateKeyParameters ed = new Ed25519PrivateKeyParameters(p.PrivateSeed, 0);
						publicKey = ed.GeneratePublicKey();
						return ed;
					}
					Ed448PrivateKeyParameters ed448 = new Ed448PrivateKeyParameters(p.PrivateSeed, 0);
					publicKey = ed448.GeneratePublicKey();
					return ed448;
				}
				default:
					throw new CryptoException(280, "Error decoding key.");
			}
		}

		/// <summary>Whether the certificate's signature verifies with the issuer certificate's public key.</summary>
		internal static bool IsSignedBy(CertificateAsn1 certificate, Certificate issuer)
		{
			try
			{
				Org.BouncyCastle.X509.X509Certificate subject = new X509CertificateParser().ReadCertificate(certificate.GetValueBytes());
				subject.Verify(new X509CertificateParser().ReadCertificate(issuer.GetCertificateBytes()).GetPublicKey());
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static void Load(KeyStore store, AsymmetricKeyParameter key)
		{
			if (key is RsaPrivateCrtKeyParameters)
			{
				RsaPrivateCrtKeyParameters rsa = (RsaPrivateCrtKeyParameters)key;
				store.KeyType = 1;
				store.RsaParams.Modulus = rsa.Modulus.ToByteArrayUnsigned();
				store.RsaParams.Exponent = rsa.PublicExponent.ToByteArrayUnsigned();
				store.RsaParams.D = rsa.Exponent.ToByteArrayUnsigned();
				store.RsaParams.P = rsa.P.ToByteArrayUnsigned();
				store.RsaParams.Q = rsa.Q.ToByteArrayUnsigned();
				store.RsaParams.DP = rsa.DP.ToByteArrayUnsigned();
				store.RsaParams.DQ = rsa.DQ.ToByteArrayUnsigned();
				store.RsaParams.InverseQ = rsa.QInv.ToByteArrayUnsigned();
			}
			else if (key is RsaKeyParameters)
			{
				store.KeyType = 1;
				store.RsaParams.Modulus = ((RsaKeyParameters)key).Modulus.ToByteArrayUnsigned();
				store.RsaParams.Exponent = ((RsaKeyParameters)key).Exponent.ToByteArrayUnsigned();
			}
			else if (key is DsaKeyParameters)
			{
				DsaParameters dsa = ((DsaKeyParameters)key).Parameters;
				store.KeyType = 2;
				store.DsaParams.P = dsa.P.ToByteArrayUnsigned();
				store.DsaParams.Q = dsa.Q.ToByteArrayUnsigned();
				store.DsaParams.G = dsa.G.ToByteArrayUnsigned();
				if (key is DsaPublicKeyParameters) store.DsaParams.Y = ((DsaPublicKeyParameters)key).Y.ToByteArrayUnsigned();
				else
				{
					Org.BouncyCastle.Math.BigInteger x = ((DsaPrivateKeyParameters)key).X;
					store.DsaParams.X = x.ToByteArrayUnsigned();
					store.DsaParams.Y = dsa.G.ModPow(x, dsa.P).ToByteArrayUnsigned();
				}
			}
			else if (key is ECKeyParameters)
			{
				ECKeyParameters ec = (ECKeyParameters)key;
				string curveOid = ec.Parameters is ECNamedDomainParameters ? ((ECNamedDomainParameters)ec.Parameters).Name.Id : null;
				for (int id = 0; curveOid == null && id < 3; id++)
				{
					Org.BouncyCastle.Asn1.X9.X9ECParameters named = Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByOid(new DerObjectIdentifier((string)CurveKeyPair.GetOidById(id)));
					if (named.Curve.Equals(ec.Parameters.Curve) && named.G.Equals(ec.Parameters.G)) curveOid = (string)CurveKeyPair.GetOidById(id);
				}
				if (curveOid == null) throw new CryptoException(280, "Error decoding key: Unsupported EC curve.");
				store.KeyType = 3;
				store.EcParams.SetCurveByOid(curveOid);
				int length = store.EcParams.GetByteLength();
				Org.BouncyCastle.Math.EC.ECPoint q;
				if (key is ECPrivateKeyParameters)
				{
					Org.BouncyCastle.Math.BigInteger d = ((ECPrivateKeyParameters)key).D;
					store.EcParams.PrivateScalar = CurveKeyPair.FitToLength(d.ToByteArrayUnsigned(), length);
					q = ec.Parameters.G.Multiply(d).Normalize();
				}
				else
				{
					q = ((ECPublicKeyParameters)key).Q.Normalize();
				}
				store.EcParams.PointX = CurveKeyPair.FitToLength(q.AffineXCoord.ToBigInteger().ToByteArrayUnsigned(), length);
				store.EcParams.PointY = CurveKeyPair.FitToLength(q.AffineYCoord.ToBigInteger().ToByteArrayUnsigned(), length);
			}
			else if (key is Ed25519PrivateKeyParameters || key is Ed25519PublicKeyParameters || key is Ed448PrivateKeyParameters || key is Ed448PublicKeyParameters)
			{
				store.KeyType = 4;
				bool ed25519 = key is Ed25519PrivateKeyParameters || key is Ed25519PublicKeyParameters;
				store.EdParams.SetCurveByOid(ed25519 ? "1.3.101.112" : "1.3.101.113");
				if (key is Ed25519PrivateKeyParameters) { store.EdParams.PrivateSeed = ((Ed25519PrivateKeyParameters)key).GetEncoded(); store.EdParams.PublicKey = ((Ed25519PrivateKeyParameters)key).GeneratePublicKey().GetEncoded(); }
				else if (key is Ed448PrivateKeyParameters) { store.EdParams.PrivateSeed = ((Ed448PrivateKeyParameters)key).GetEncoded(); store.EdParams.PublicKey = ((Ed448PrivateKeyParameters)key).GeneratePublicKey().GetEncoded(); }
				else store.EdParams.PublicKey = key is Ed25519PublicKeyParameters ? ((Ed25519PublicKeyParameters)key).GetEncoded() : ((Ed448PublicKeyParameters)key).GetEncoded();
			}
			else
			{
				throw new CryptoException(280, "Error decoding key.");
			}
		}

		/// <summary>A PKCS#8 private key (encrypted with password when encrypted) into a KeyStore (RSA).</summary>
		internal static void LoadPkcs8(KeyStore store, byte[] der, bool unused, bool encrypted, string password)
		{
			AsymmetricKeyParameter key;
			// A wrong password leaves garbage that fails the padding or the key structure, as in the DEK-Info path.
			try { key = encrypted ? PrivateKeyFactory.DecryptKey((password ?? "").ToCharArray(), der) : PrivateKeyFactory.CreateKey(der); }
			catch (Exception) when (encrypted) { throw new CryptoException(280, "Error decoding key: Password was incorrect."); }
			Load(store, key);
		}

		/// <summary>An OpenSSL private key into a KeyStore: 1 PKCS#1 RSAPrivateKey, 2 DSA (0, p, q, g, y, x), 3 SEC 1 ECPrivateKey.</summary>
		internal static void LoadOpenSslKey(KeyStore store, int type, byte[] der)
		{
			try
			{
				Asn1Sequence sequence = Asn1Sequence.GetInstance(Asn1Object.FromByteArray(der));
				if (type == 1)
				{
					Org.BouncyCastle.Asn1.Pkcs.RsaPrivateKeyStructure rsa = Org.BouncyCastle.Asn1.Pkcs.RsaPrivateKeyStructure.GetInstance(sequence);
					Load(store, new RsaPrivateCrtKeyParameters(rsa.Modulus, rsa.PublicExponent, rsa.PrivateExponent, rsa.Prime1, rsa.Prime2, rsa.Exponent1, rsa.Exponent2, rsa.Coefficient));
				}
				else if (type == 2)
				{
					Func<int, Org.BouncyCastle.Math.BigInteger> at = i => DerInteger.GetInstance(sequence[i]).Value;
					Load(store, new DsaPrivateKeyParameters(at(5), new DsaParameters(at(1), at(2), at(3))));
				}
				else if (type == 3)
				{
					Org.BouncyCastle.Asn1.Sec.ECPrivateKeyStructure ec = Org.BouncyCastle.Asn1.Sec.ECPrivateKeyStructure.GetInstance(sequence);
					DerObjectIdentifier curve = DerObjectIdentifier.GetInstance(ec.GetParameters());
					Load(store, new ECPrivateKeyParameters(ec.GetKey(), new ECNamedDomainParameters(curve, Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByOid(curve))));
				}
				else
				{
					throw new CryptoException(280, "Error decoding key.");
				}
			}
			catch (CryptoException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(ex);
			}
		}

		/// <summary>A DER public key (SubjectPublicKeyInfo, as Latin-1 text) into a KeyStore.</summary>
		internal static void HU(KeyStore store, string der)
		{
			SubjectPublicKeyInfoAsn1 info = new SubjectPublicKeyInfoAsn1();
			info.DecodeComplete(ByteUtil.EncodeLatin1(der));
			LoadPublicKeyInfo(store, info);
		}

		/// <summary>The OpenSSL PEM cipher names (less the mode) as BouncyCastle's cipher and key length in bytes; AES, Camellia and ARIA carry their key bits in the name.</summary>
		private static readonly string[][] PemCiphers =
		{
			new[] { "DES", "DES", "8" }, new[] { "DES-EDE", "DESEDE", "16" }, new[] { "DES-EDE3", "DESEDE", "24" },
			new[] { "BF", "BLOWFISH", "16" }, new[] { "CAST5", "CAST5", "16" }, new[] { "IDEA", "IDEA", "16" }, new[] { "SEED", "SEED", "16" },
			new[] { "RC2", "RC2", "16" }, new[] { "RC2-40", "RC2", "5" }, new[] { "RC2-64", "RC2", "8" },
		};

		/// <summary>
		/// Decrypts an OpenSSL-encrypted PEM body ("DEK-Info: cipher,iv", e.g. AES-256-CBC, DES-EDE3-CBC,
		/// CAMELLIA-128-CBC, BF-CBC, SEED-CBC): the key is derived from the password and the first 8 IV
		/// bytes (MD5, OpenSSL's EVP_BytesToKey); with no cipher the data is returned as it is.
		/// </summary>
		internal static byte[] DecryptPem(byte[] data, string password, string cipherList, byte[] iv, bool unused)
		{
			if (cipherList == null) return data;
			string name = cipherList.ToUpperInvariant();
			int dash = name.LastIndexOf('-');
			string mode = name.Substring(dash + 1), algorithm = dash > 0 ? name.Substring(0, dash) : "";
			string[] cipherName = Array.Find(PemCiphers, entry => entry[0] == algorithm);
			System.Text.RegularExpressions.Match sized = System.Text.RegularExpressions.Regex.Match(algorithm, "^(AES|CAMELLIA|ARIA)-(128|192|256)$");
			if (sized.Success) cipherName = new[] { algorithm, sized.Groups[1].Value, (int.Parse(sized.Groups[2].Value) / 8).ToString() };
			if (cipherName == null) throw new CryptoException(280, "Error decoding key: Unsupported cipher " + cipherList + ".");
			int keyLength = int.Parse(cipherName[2]);
			byte[] key = new byte[keyLength];
			byte[] previous = new byte[0];
			MD5 md5 = MD5.Create();
			byte[] secret = Encoding.UTF8.GetBytes(password ?? "");
			for (int filled = 0; filled < keyLength;)
			{
				byte[] input = new byte[previous.Length + secret.Length + 8];
				Array.Copy(previous, input, previous.Length);
				Array.Copy(secret, 0, input, previous.Length, secret.Length);
				Array.Copy(iv, 0, input, previous.Length + secret.Length, 8);
				previous = md5.ComputeHash(input);
				int count = Math.Min(previous.Length, keyLength - filled);
				Array.Copy(previous, 0, key, filled, count);
				filled += count;
			}
			try
			{
				IBufferedCipher cipher = CipherUtilities.GetCipher(cipherName[1] + "/" + mode + (mode == "CBC" || mode == "ECB" ? "/PKCS7PADDING" : "/NOPADDING"));
				cipher.Init(false, mode == "ECB" ? new KeyParameter(key) : new ParametersWithIV(new KeyParameter(key), iv));
				return cipher.DoFinal(data);
			}
			catch (SecurityUtilityException)
			{
				throw new CryptoException(280, "Error decoding key: Unsupported cipher " + cipherList + ".");
			}
			catch (InvalidCipherTextException)
			{
				throw new CryptoException(280, "Error decoding key: Password was incorrect.");
			}
		}

		private static byte[] Unsigned(BigNumber value)
		{
			if (value == null) return null;
			byte[] bytes = value.ToByteArray();
			return bytes.Length > 1 && bytes[0] == 0 ? ByteUtil.CopyRange(bytes, 1, bytes.Length - 1) : bytes;
		}

		/// <summary>The key of a key object into a KeyStore.</summary>
		internal static void HH(KeyStore store, KeyBase key)
		{
			if (key is DsaKey)
			{
				DsaKey dsa = (DsaKey)key;
				store.KeyType = 2;
				store.DsaParams.P = Unsigned(dsa.PrimeP);
				store.DsaParams.Q = Unsigned(dsa.PrimeQ);
				store.DsaParams.G = Unsigned(dsa.Generator);
				store.DsaParams.Y = Unsigned(dsa.PublicValue);
				store.DsaParams.X = Unsigned(dsa.PrivateValue);
				return;
			}
			if (key is EcKey)
			{
				EcKey ec = (EcKey)key;
				store.KeyType = 3;
				store.EcParams.CurveId = ec.CurveId;
				int length = store.EcParams.GetByteLength();
				store.EcParams.PointX = ec.PublicX == null ? null : CurveKeyPair.FitToLength(Unsigned(ec.PublicX), length);
				store.EcParams.PointY = ec.PublicY == null ? null : CurveKeyPair.FitToLength(Unsigned(ec.PublicY), length);
				store.EcParams.PrivateScalar = ec.PrivateScalar == null ? null : CurveKeyPair.FitToLength(Unsigned(ec.PrivateScalar), length);
				return;
			}
			if (key is EdDsaKey)
			{
				EdDsaKey ed = (EdDsaKey)key;
				store.KeyType = 4;
				store.EdParams.SetCurveByOid(ed.CurveOid);
				store.EdParams.PublicKey = ed.PublicKey;
				store.EdParams.PrivateSeed = ed.PrivateKey;
				return;
			}
			RsaKey rsa = key as RsaKey;
			if (rsa == null) throw new CryptoException(280, "Error decoding key.");
			store.KeyType = 1;
			store.RsaParams.Modulus = Unsigned(rsa.Modulus);
			store.RsaParams.Exponent = Unsigned(rsa.PublicExponent);
			store.RsaParams.D = Unsigned(rsa.PrivateExponent);
			store.RsaParams.P = Unsigned(rsa.PrimeP);
			store.RsaParams.Q = Unsigned(rsa.PrimeQ);
			store.RsaParams.DP = Unsigned(rsa.ExponentP);
			store.RsaParams.DQ = Unsigned(rsa.ExponentQ);
			store.RsaParams.InverseQ = Unsigned(rsa.Coefficient);
		}

		/// <summary>A PEM key (PKCS#8, PKCS#1 RSA, SEC 1 EC, or a public key) into a KeyStore.</summary>
		internal static void LoadPemKey(KeyStore store, string pem)
		{
			RegexReplacer block = PemBlockPattern.FindAll(pem);
			if (!block.IsAtEnd()) throw new CryptoException(280, "Error decoding key.");
			byte[] der = ToDer(ByteUtil.EncodeLatin1(block.GetGroupValue(0)));
			string type = block.GetGroupValue(5);
			if (ByteUtil.SameIgnoringCase(type, "PRIVATE") || ByteUtil.SameIgnoringCase(type, "ENCRYPTED PRIVATE")) LoadPkcs8(store, der, false, ByteUtil.SameIgnoringCase(type, "ENCRYPTED PRIVATE"), "");
			else if (ByteUtil.SameIgnoringCase(type, "RSA PRIVATE")) LoadOpenSslKey(store, 1, der);
			else if (ByteUtil.SameIgnoringCase(type, "EC PRIVATE")) LoadOpenSslKey(store, 3, der);
			else HU(store, ByteUtil.DecodeLatin1(der));
		}

		/// <summary>The public key of a KeyStore (RSA, DSA, EC, EdDSA) as PEM ("PUBLIC KEY").</summary>
		internal static string we(KeyStore store)
		{
			return ByteUtil.ToAsciiString(ByteUtil.ToPem(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(ToPublicKey(store)).GetDerEncoded(), "PUBLIC KEY"));
		}

		/// <summary>The private key of a KeyStore (RSA, DSA, EC, EdDSA) as PKCS#8 PEM ("PRIVATE KEY").</summary>
		internal static string PrivateKeyToPem(object key, string password)
		{
			AsymmetricKeyParameter publicKey;
			return ByteUtil.ToAsciiString(ByteUtil.ToPem(PrivateKeyInfoFactory.CreatePrivateKeyInfo(ToPrivateKey((KeyStore)key, out publicKey)).GetDerEncoded(), "PRIVATE KEY"));
		}

		/// <summary>The public key of a KeyStore as PEM.</summary>
		internal static string PublicKeyToPem(object key)
		{
			return we((KeyStore)key);
		}

		/// <summary>The public key of a KeyStore as a BouncyCastle key (from the private key when the store has it).</summary>
		private static AsymmetricKeyParameter ToPublicKey(KeyStore store)
		{
			AsymmetricKeyParameter publicKey;
			if (store.IsComplete())
			{
				ToPrivateKey(store, out publicKey);
				return publicKey;
			}
			Func<byte[], Org.BouncyCastle.Math.BigInteger> big = v => new Org.BouncyCastle.Math.BigInteger(1, v);
			switch (store.KeyType)
			{
				case 1:
					RSAParameters rsa = store.ExportRsaParameters();
					return new RsaKeyParameters(false, big(rsa.Modulus), big(rsa.Exponent));
				case 2:
					DSAParameters dsa = store.ExportDsaParameters();
					return new DsaPublicKeyParameters(big(dsa.Y), new DsaParameters(big(dsa.P), big(dsa.Q), big(dsa.G)));
				case 3:
					CurveKeyPair ec = store.ExportEcdsaParameters();
					ECNamedDomainParameters domain = ToDomain(ec.CurveId);
					return new ECPublicKeyParameters(domain.Curve.CreatePoint(big(ec.PointX), big(ec.PointY)), domain);
				case 4:
					CurveKeyPair ed = store.ExportEdDsaPublicParameters();
					return ed.CurveId == 3 ? new Ed25519PublicKeyParameters(ed.PublicKey, 0) : new Ed448PublicKeyParameters(ed.PublicKey, 0);
				default:
					throw new CryptoException(280, "Error decoding key.");
			}
		}

		private static ECNamedDomainParameters ToDomain(int curveId)
		{
			DerObjectIdentifier oid = new DerObjectIdentifier((string)CurveKeyPair.GetOidById(curveId));
			return new ECNamedDomainParameters(oid, Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByOid(oid));
		}

		/// <summary>
		/// An OpenSSH private key ("openssh-key-v1") into a KeyStore. An encrypted one (aes256-ctr or
		/// aes256-cbc, the key and IV from the password by bcrypt_pbkdf) is decrypted first and read
		/// as the plain form.
		/// </summary>
		internal static void LoadOpenSshKey(KeyStore store, byte[] data, string password)
		{
			try
			{
				PacketBuffer reader = new PacketBuffer(data);
				reader.Skip(15);
				string cipherName = reader.ReadString();
				if (cipherName != "none")
				{
					string kdf = reader.ReadString();
					PacketBuffer options = new PacketBuffer(reader.ReadLengthPrefixedBytes());
					byte[] salt = options.ReadLengthPrefixedBytes();
					int rounds = options.ReadInt32();
					int count = reader.ReadInt32();
					byte[] publicKey = reader.ReadLengthPrefixedBytes();
					byte[] section = reader.ReadLengthPrefixedBytes();
					if (cipherName != "aes256-ctr" && cipherName != "aes256-cbc") throw new CryptoException(280, "Error decoding key: Unsupported cipher " + cipherName + ".");
					byte[] key = new byte[32], iv = new byte[16];
					CertificateStore2.DecryptBcryptKey(password ?? "", kdf, salt, rounds, key, iv);
					IBufferedCipher cipher = CipherUtilities.GetCipher(cipherName == "aes256-ctr" ? "AES/CTR/NOPADDING" : "AES/CBC/NOPADDING");
					cipher.Init(false, new ParametersWithIV(new KeyParameter(key), iv));
					section = cipher.DoFinal(section);
					PacketBuffer check = new PacketBuffer(section);
					if (check.ReadInt32() != check.ReadInt32()) throw new CryptoException(280, "Error decoding key: Password was incorrect.");
					// The section is padded (1, 2, 3…) to the cipher's 16-byte blocks; the plain form pads to 8.
					int padding = section[section.Length - 1];
					if (padding >= 8 && padding < 16) section = ByteUtil.CopyRange(section, 0, section.Length - 8);
					PacketBuffer plain = new PacketBuffer();
					plain.WriteRange(data, 0, 15);
					plain.WriteAsciiString("none");
					plain.WriteAsciiString("none");
					plain.WriteLengthPrefixed(new byte[0]);
					plain.WriteInt32(count);
					plain.WriteLengthPrefixed(publicKey);
					plain.WriteLengthPrefixed(section);
					data = plain.ToArray();
				}
				Load(store, Org.BouncyCastle.Crypto.Utilities.OpenSshPrivateKeyUtilities.ParsePrivateKeyBlob(data));
			}
			catch (CryptoException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(280, "Error decoding key: " + ex.Message);
			}
		}

		/// <summary>An SSH public key blob (the wire form: "ssh-rsa", "ecdsa-sha2-…", "ssh-ed25519", "ssh-dss"), or its base64 text, into a KeyStore.</summary>
		internal static void Hj(KeyStore store, byte[] data)
		{
			Load(store, Org.BouncyCastle.Crypto.Utilities.OpenSshPublicKeyUtilities.ParsePublicKey(PublicKeyBytes(data)));
		}

		/// <summary>
		/// An SSH2 private key blob (RFC 4716 "SSH2 ENCRYPTED PRIVATE KEY", or its base64 text) into a KeyStore: the magic
		/// 0x3f6ff9eb, the length, the key type ("if-modn{sign{rsa…" or "dl-modp{sign{dsa…"), the
		/// cipher ("none" or "3des-cbc", keyed with MD5(password) || MD5(password || MD5(password)),
		/// zero IV) and the key data, whose numbers carry their length in bits.
		/// </summary>
		internal static void LoadSsh2Key(KeyStore store, byte[] data, string password)
		{
			try
			{
				PacketBuffer reader = new PacketBuffer(PublicKeyBytes(data));
				if (reader.ReadInt32() != 0x3f6ff9eb) throw new CryptoException(280, "Error decoding key.");
				reader.ReadInt32();
				string type = reader.ReadString();
				string cipherName = reader.ReadString();
				byte[] blob = reader.ReadLengthPrefixedBytes();
				if (cipherName == "3des-cbc")
				{
					MD5 md5 = MD5.Create();
					byte[] secret = Encoding.UTF8.GetBytes(password ?? "");
					byte[] first = md5.ComputeHash(secret);
					byte[] key = ByteUtil.CopyRange(Org.BouncyCastle.Utilities.Arrays.Concatenate(first, md5.ComputeHash(Org.BouncyCastle.Utilities.Arrays.Concatenate(secret, first))), 0, 24);
					IBufferedCipher cipher = CipherUtilities.GetCipher("DESEDE/CBC/NOPADDING");
					cipher.Init(false, new ParametersWithIV(new KeyParameter(key), new byte[8]));
					blob = cipher.DoFinal(blob);
				}
				else if (cipherName != "none")
				{
					throw new CryptoException(280, "Error decoding key: Unsupported cipher " + cipherName + ".");
				}
				PacketBuffer values = new PacketBuffer(blob);
				int length = values.ReadInt32();
				if (length < 0 || length > blob.Length - 4) throw new CryptoException(280, "Error decoding key: Password was incorrect.");
				Func<Org.BouncyCastle.Math.BigInteger> next = () => new Org.BouncyCastle.Math.BigInteger(1, values.ReadBitField());
				if (type.StartsWith("if-modn{sign{rsa"))
				{
					Org.BouncyCastle.Math.BigInteger e = next(), d = next(), n = next(), u = next(), p = next(), q = next();
					Load(store, ToRsaKey(n, e, d, p, q));
				}
				else if (type.StartsWith("dl-modp{sign{dsa"))
				{
					if (values.ReadInt32() != 0) throw new CryptoException(280, "Error decoding key: Predefined DSA parameters are not supported.");
					Org.BouncyCastle.Math.BigInteger p = next(), g = next(), q = next(), y = next(), x = next();
					Load(store, new DsaPrivateKeyParameters(x, new DsaParameters(p, q, g)));
				}
				else
				{
					throw new CryptoException(280, "Error decoding key: Unsupported key type " + type + ".");
				}
			}
			catch (CryptoException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(280, "Error decoding key: " + ex.Message);
			}
		}

		/// <summary>An RSA private key from n, e, d and the primes (the CRT exponents and coefficient worked out).</summary>
		private static RsaPrivateCrtKeyParameters ToRsaKey(Org.BouncyCastle.Math.BigInteger n, Org.BouncyCastle.Math.BigInteger e, Org.BouncyCastle.Math.BigInteger d, Org.BouncyCastle.Math.BigInteger p, Org.BouncyCastle.Math.BigInteger q)
		{
			Org.BouncyCastle.Math.BigInteger one = Org.BouncyCastle.Math.BigInteger.One;
			return new RsaPrivateCrtKeyParameters(n, e, d, p, q, d.Mod(p.Subtract(one)), d.Mod(q.Subtract(one)), q.ModInverse(p));
		}

		/// <summary>
		/// A PuTTY private key file (PPK version 2 or 3) into a KeyStore. An encrypted one
		/// ("Encryption: aes256-cbc") is keyed from the password: version 2 by SHA-1 (zero IV),
		/// version 3 by Argon2 (cipher key, IV and MAC key). The Private-MAC (HMAC-SHA-1 or -SHA-256
		/// over the key type, encryption, comment, public and private blobs) is checked.
		/// </summary>
		internal static void LoadPuttyKey(KeyStore store, string text, string password)
		{
			try
			{
				Hashtable fields = new Hashtable();
				string[] lines = text.Replace("\r", "").Split('\n');
				for (int i = 0; i < lines.Length; i++)
				{
					int colon = lines[i].IndexOf(": ");
					if (colon < 0) continue;
					string name = lines[i].Substring(0, colon), value = lines[i].Substring(colon + 2).Trim();
					if (name.EndsWith("-Lines"))
					{
						int count = int.Parse(value);
						value = string.Join("", lines, i + 1, count);
						i += count;
					}
					fields[name] = value;
				}
				string version = fields.ContainsKey("PuTTY-User-Key-File-3") ? "3" : fields.ContainsKey("PuTTY-User-Key-File-2") ? "2" : null;
				if (version == null) throw new CryptoException(280, "Error decoding key: Not a PuTTY key file.");
				string algorithm = (string)fields["PuTTY-User-Key-File-" + version];
				string encryption = (string)fields["Encryption"];
				bool encrypted = encryption != "none";
				if (encrypted && encryption != "aes256-cbc") throw new CryptoException(280, "Error decoding key: Unsupported cipher " + encryption + ".");
				byte[] publicBlob = Convert.FromBase64String((string)fields["Public-Lines"]);
				byte[] privateBlob = Convert.FromBase64String((string)fields["Private-Lines"]);
				byte[] secret = Encoding.UTF8.GetBytes(encrypted ? password ?? "" : "");
				byte[] key, iv = new byte[16], macKey;
				HMac mac;
				if (version == "2")
				{
					SHA1 sha1 = SHA1.Create();
					key = ByteUtil.CopyRange(Org.BouncyCastle.Utilities.Arrays.Concatenate(sha1.ComputeHash(Org.BouncyCastle.Utilities.Arrays.Concatenate(new byte[4], secret)), sha1.ComputeHash(Org.BouncyCastle.Utilities.Arrays.Concatenate(new byte[] { 0, 0, 0, 1 }, secret))), 0, 32);
					macKey = sha1.ComputeHash(Org.BouncyCastle.Utilities.Arrays.Concatenate(Encoding.ASCII.GetBytes("putty-private-key-file-mac-key"), secret));
					mac = new HMac(new Org.BouncyCastle.Crypto.Digests.Sha1Digest());
				}
				else
				{
					byte[] derived = new byte[80];
					if (encrypted)
					{
						string kdf = (string)fields["Key-Derivation"];
						int type = kdf == "Argon2d" ? Argon2Parameters.Argon2d : kdf == "Argon2i" ? Argon2Parameters.Argon2i : Argon2Parameters.Argon2id;
						Argon2BytesGenerator argon2 = new Argon2BytesGenerator();
						argon2.Init(new Argon2Parameters.Builder(type).WithVersion(Argon2Parameters.Version13)
							.WithMemoryAsKB(int.Parse((string)fields["Argon2-Memory"])).WithIterations(int.Parse((string)fields["Argon2-Passes"]))
							.WithParallelism(int.Parse((string)fields["Argon2-Parallelism"])).WithSalt(Org.BouncyCastle.Utilities.Encoders.Hex.Decode((string)fields["Argon2-Salt"])).Build());
						argon2.GenerateBytes(secret, derived);
					}
					key = ByteUtil.CopyRange(derived, 0, 32);
					iv = ByteUtil.CopyRange(derived, 32, 16);
					macKey = ByteUtil.CopyRange(derived, 48, 32);
					mac = new HMac(new Org.BouncyCastle.Crypto.Digests.Sha256Digest());
				}
				if (encrypted)
				{
					IBufferedCipher cipher = CipherUtilities.GetCipher("AES/CBC/NOPADDING");
					cipher.Init(false, new ParametersWithIV(new KeyParameter(key), iv));
					privateBlob = cipher.DoFinal(privateBlob);
				}
				PacketBuffer signed = new PacketBuffer();
				signed.WriteAsciiString(algorithm);
				signed.WriteAsciiString(encryption);
				signed.WriteLengthPrefixed(Encoding.UTF8.GetBytes((string)fields["Comment"] ?? ""));
				signed.WriteLengthPrefixed(publicBlob);
				signed.WriteLengthPrefixed(privateBlob);
				byte[] macData = signed.ToArray();
				mac.Init(new KeyParameter(macKey));
				mac.BlockUpdate(macData, 0, macData.Length);
				byte[] computed = new byte[mac.GetMacSize()];
				mac.DoFinal(computed, 0);
				if (!Org.BouncyCastle.Utilities.Encoders.Hex.ToHexString(computed).Equals(((string)fields["Private-MAC"]).ToLowerInvariant()))
					throw new CryptoException(280, encrypted ? "Error decoding key: Password was incorrect." : "Error decoding key: MAC check failed.");

				AsymmetricKeyParameter publicKey = Org.BouncyCastle.Crypto.Utilities.OpenSshPublicKeyUtilities.ParsePublicKey(publicBlob);
				PacketBuffer values = new PacketBuffer(privateBlob);
				Func<Org.BouncyCastle.Math.BigInteger> next = () => new Org.BouncyCastle.Math.BigInteger(1, values.ReadLengthPrefixedBytes());
				if (publicKey is RsaKeyParameters)
				{
					RsaKeyParameters rsa = (RsaKeyParameters)publicKey;
					Org.BouncyCastle.Math.BigInteger d = next(), p = next(), q = next();
					Load(store, ToRsaKey(rsa.Modulus, rsa.Exponent, d, p, q));
				}
				else if (publicKey is DsaPublicKeyParameters) Load(store, new DsaPrivateKeyParameters(next(), ((DsaPublicKeyParameters)publicKey).Parameters));
				else if (publicKey is ECPublicKeyParameters) Load(store, new ECPrivateKeyParameters(next(), ((ECPublicKeyParameters)publicKey).Parameters));
				else if (publicKey is Ed25519PublicKeyParameters) Load(store, new Ed25519PrivateKeyParameters(values.ReadLengthPrefixedBytes(), 0));
				else Load(store, new Ed448PrivateKeyParameters(values.ReadLengthPrefixedBytes(), 0));
			}
			catch (CryptoException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(280, "Error decoding key: " + ex.Message);
			}
		}

		/// <summary>
		/// A JSON Web Key (RFC 7517/7518/8037: "kty" RSA, EC or OKP, base64url values) into a KeyStore.
		/// Its other string and array members go to the attributes as "JWK_2_name" and "JWK_1_name"
		/// (an array as its values joined by commas), the names the certificate manager reads.
		/// </summary>
		internal static void LoadJsonWebKey(KeyStore store, string text)
		{
			try
			{
				System.Xml.Linq.XElement root;
				using (System.Xml.XmlDictionaryReader reader = System.Runtime.Serialization.Json.JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(text), System.Xml.XmlDictionaryReaderQuotas.Max))
				{
					root = System.Xml.Linq.XElement.Load(reader);
				}
				Func<string, string> member = name => root.Element(name) == null ? null : root.Element(name).Value;
				Func<string, byte[]> bytes = name => Convert.FromBase64String(PadBase64(member(name).Replace('-', '+').Replace('_', '/')));
				Func<string, Org.BouncyCastle.Math.BigInteger> big = name => new Org.BouncyCastle.Math.BigInteger(1, bytes(name));
				string kty = member("kty"), crv = member("crv");
				bool privateKey = member("d") != null;
				if (kty == "RSA")
				{
					if (privateKey) Load(store, new RsaPrivateCrtKeyParameters(big("n"), big("e"), big("d"), big("p"), big("q"), big("dp"), big("dq"), big("qi")));
					else Load(store, new RsaKeyParameters(false, big("n"), big("e")));
				}
				else if (kty == "EC")
				{
					Org.BouncyCastle.Asn1.X9.X9ECParameters curve = Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByName(crv);
					if (curve == null) throw new CryptoException(280, "Error decoding key: Unsupported EC curve " + crv + ".");
					ECNamedDomainParameters domain = new ECNamedDomainParameters(Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetOid(crv), curve);
					if (privateKey) Load(store, new ECPrivateKeyParameters(big("d"), domain));
					else Load(store, new ECPublicKeyParameters(curve.Curve.CreatePoint(big("x"), big("y")), domain));
				}
				else if (kty == "OKP" && (crv == "Ed25519" || crv == "Ed448"))
				{
					string name = privateKey ? "d" : "x";
					if (crv == "Ed25519") Load(store, privateKey ? new Ed25519PrivateKeyParameters(bytes(name), 0) : new Ed25519PublicKeyParameters(bytes(name), 0));
					else Load(store, privateKey ? new Ed448PrivateKeyParameters(bytes(name), 0) : new Ed448PublicKeyParameters(bytes(name), 0));
				}
				else
				{
					throw new CryptoException(280, "Error decoding key: Unsupported key type " + kty + ".");
				}
				foreach (System.Xml.Linq.XElement element in root.Elements())
				{
					string name = element.Attribute("item") != null ? element.Attribute("item").Value : element.Name.LocalName;
					string type = element.Attribute("type") == null ? "" : element.Attribute("type").Value;
					if (Array.IndexOf(new[] { "kty", "crv", "n", "e", "d", "p", "q", "dp", "dq", "qi", "x", "y" }, name) >= 0) continue;
					if (type == "string") NetworkHelpers.SetDictionaryValue(store.Attributes, "JWK_2_" + name, element.Value);
					else if (type == "array") NetworkHelpers.SetDictionaryValue(store.Attributes, "JWK_1_" + name, string.Join(",", System.Linq.Enumerable.Select(element.Elements(), item => item.Value)));
				}
			}
			catch (CryptoException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CryptoException(280, "Error decoding key: " + ex.Message);
			}
		}

		private static string PadBase64(string text)
		{
			return text + new string('=', (4 - text.Length % 4) % 4);
		}

		/// <summary>The CurveKeyPair of an EC key (EcCurveKey) or EdDSA key (EdCurveKey), from its PKCS#8 or SubjectPublicKeyInfo form.</summary>
		internal static object EcCurveKey(EcdhKeyBase privateKey, EcdsaKeyBase publicKey) { return ToCurveKey((IKeyEncoder)privateKey, (IKeyEncoder)publicKey).EcParams; }
		internal static object EdCurveKey(EdPrivateKey privateKey, EdPublicKey publicKey) { return ToCurveKey(privateKey, publicKey).EdParams; }

		private static KeyStore ToCurveKey(IKeyEncoder privateKey, IKeyEncoder publicKey)
		{
			KeyStore store = new KeyStore();
			if (privateKey != null) Load(store, PrivateKeyFactory.CreateKey(privateKey.GetEncoded()));
			else Load(store, PublicKeyFactory.CreateKey(publicKey.GetEncoded()));
			return store;
		}
	}
}
