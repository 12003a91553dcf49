/*
 * Builds, signs and checks certificate-shaped ContentSection objects for RSA or DSA keys.
 * BuildKeyBlob fills the body (version, serial, names, validity, public key, optional extensions),
 * encodes it with Body.GetBytes and signs those bytes with the issuer's key, or with the key
 * itself when no issuer is given, storing the signature behind one leading zero byte.
 * VerifyHashSignature reverses this: it drops that byte and checks the body bytes with the hash
 * that CreateHashAlgorithm picks from the outer signature algorithm identifier.
 * VerifyDataSignature first parses raw bytes into a ContentSection and then calls
 * VerifyHashSignature.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
namespace Ciphers
{
	internal sealed partial class CryptoHelper2
	{
		public static ContentSection BuildKeyBlob(object key, string subjectName, int serialNumber, int validDays, BinderItemRecord issuer, RecordList extensions, string hashName)
		{
			// keyType starts at a default and is replaced only for DSA keys; the branches below
			// compare it to pick how the key is encoded and signed.
			string keyType = Sha224Algorithm.DecodeStringWithKey(1L, 1, 882167418, 13);
			string algorithm = ProcessText(hashName);
			// For a DSA key, both the key type and the algorithm derived from hashName are
			// overwritten, so hashName only takes effect for other keys.
			if (key is System.Security.Cryptography.DSAParameters)
			{
				keyType = Sha224Algorithm.DecodeString(7, 668914934, null, null);
				algorithm = StringDecoder.DecryptString(1856255341, 4L, 0, null);
			}
			EnvironmentHelper version = new EnvironmentHelper();
			version.Value = 2;
			ContentSection certificate = new ContentSection();
			certificate.Body.Version.Element = version;
			((InflaterBase)certificate.Body.SerialNumber).Window = new BigNumber(1, BufferCopier.ToBytes(serialNumber)).ToByteArray();
			// With no issuer, the issuer name is taken from subjectName, so the issuer and subject
			// names match.
			if (issuer == null)
			{
				certificate.Body.Issuer.Name = ParseRecord(subjectName);
			}
			else
			{
				certificate.Body.Issuer.Name = ParseRecord(issuer.GetTag());
			}
			certificate.Body.Validity.NotBefore.Title = FormatDate(PropertyLookup.GetDate(630, 'ɚ'));
			DateTime now = PropertyLookup.GetDate(247, 'Û');
			// NotAfter applies validDays through OffsetDateTime to a second date from
			// PropertyLookup.GetDate; a negative validDays is passed through unchanged.
			certificate.Body.Validity.NotAfter.Title = FormatDate(FixedInflater.OffsetDateTime(ref now, validDays, 716, '˲'));
			certificate.Body.Subject.Name = ParseRecord(subjectName);
			byte[] encoded = null;
			if (keyType == Sha224Algorithm.DecodeStringWithKey(14L, 5, 882167422, validDays))
			{
				// Unboxing throws InvalidCastException if key is not RSAParameters; the exponent
				// and modulus go into one TextFramer that is both encoded here and kept as Key.
				System.Security.Cryptography.RSAParameters rsaParameters = (System.Security.Cryptography.RSAParameters)key;
				TextFramer rsaKey = new TextFramer();
				((InflaterBase)rsaKey.Trailer).Window = rsaParameters.Exponent;
				((InflaterBase)rsaKey.headerWriter).Window = rsaParameters.Modulus;
				encoded = rsaKey.GetBytes();
				// KeyData is the encoding shifted right by one, behind a zero byte, because new
				// arrays start zeroed; for example, a 140-byte encoding gives 141 bytes.
				byte[] keyBits = new byte[encoded.Length + 1];
				Array.Copy(encoded, 0, keyBits, 1, encoded.Length);
				certificate.Body.PublicKeyInfo.AlgorithmInfo.Algorithm.ObjectId = Sha224Algorithm.DecodeStringWithKey(13L, 0, 882167419, 10);
				((InflaterBase)certificate.Body.PublicKeyInfo.KeyData).Window = keyBits;
				certificate.Body.PublicKeyInfo.Key = rsaKey;
				certificate.Body.SignatureAlgorithm.Algorithm.ObjectId = algorithm;
			}
			else if (keyType == Sha224Algorithm.DecodeString(6, 668914935, null, null))
			{
				// In the DSA branch, G, P and Q go into the algorithm parameters and Y alone forms
				// the key data, each value passed through PrefixZeroByte first.
				System.Security.Cryptography.DSAParameters dsaParameters = (System.Security.Cryptography.DSAParameters)key;
				DerSequence domainParameters = new DerSequence();
				((InflaterBase)domainParameters.Generator).Window = PrefixZeroByte(dsaParameters.G);
				((InflaterBase)domainParameters.Prime).Window = PrefixZeroByte(dsaParameters.P);
				((InflaterBase)domainParameters.Subprime).Window = PrefixZeroByte(dsaParameters.Q);
				ColorOption publicValue = new ColorOption();
				((InflaterBase)publicValue).Window = PrefixZeroByte(dsaParameters.Y);
				encoded = publicValue.GetBytes();
				// As in the RSA branch, one zero byte is placed before the encoded public value.
				byte[] keyBits = new byte[encoded.Length + 1];
				Array.Copy(encoded, 0, keyBits, 1, encoded.Length);
				certificate.Body.PublicKeyInfo.AlgorithmInfo.Algorithm.ObjectId = Sha224Algorithm.DecodeString(7, 668914934, null, null);
				((InflaterBase)certificate.Body.PublicKeyInfo.KeyData).Window = keyBits;
				certificate.Body.PublicKeyInfo.Key = publicValue;
				certificate.Body.PublicKeyInfo.AlgorithmInfo.Parameters = domainParameters;
				certificate.Body.SignatureAlgorithm.Algorithm.ObjectId = algorithm;
			}
			// Extensions are written only when the list has at least one entry; a null or empty
			// list leaves the field untouched.
			if (extensions != null && extensions.ComputeCount() > 0)
			{
				certificate.Body.Extensions.Active = true;
				ChannelFactory extensionList = new ChannelFactory();
				for (int i = 0; i < extensions.ComputeCount(); i++)
				{
					ListEntry entry = (ListEntry)extensions.FetchItem(i);
					HandshakeStream extension = new HandshakeStream();
					extension.Inbound.ObjectId = entry.GetName();
					((InflaterBase)extension.Cipher).Window = entry.GetValue();
					// A critical entry is marked by a single 0xFF byte; a non-critical entry only
					// has its Outbound field set inactive.
					if (entry.IsCritical())
					{
						extension.Outbound.Active = true;
						((InflaterBase)extension.Outbound).Window = new byte[]
						{
							byte.MaxValue
						};
					}
					else
					{
						extension.Outbound.Active = false;
					}
					extensionList.Add(extension);
				}
				((InflaterBase)certificate.Body.Extensions).Window = extensionList.GetBytes();
			}
			// Signing has to come after every body field is set, because the signature covers
			// Body.GetBytes() as it stands at this point.
			if (issuer != null)
			{
				// The issuer's index picks the scheme: 1 reads an RSA key through BuildValue and 2
				// reads a DSA key through ReadDsaKey.
				if (issuer.GetIndex() == 1)
				{
					// The outer algorithm identifier is the one verification reads to choose the
					// hash, so it is set to the same value as the body's.
					certificate.SignatureAlgorithm.Algorithm.ObjectId = algorithm;
					System.Security.Cryptography.RSAParameters issuerKey = (System.Security.Cryptography.RSAParameters)BuildValue(issuer);
					System.Security.Cryptography.RSA rsa = new RsaCryptoProvider();
					FeedbackBase.ImportKey<System.Security.Cryptography.RSA>(rsa, issuerKey, 'Ǟ', 476);
					encoded = ((RsaCryptoProvider)rsa).SignData(certificate.Body.GetBytes(), CreateHashAlgorithm(algorithm));
				}
				else if (issuer.GetIndex() == 2)
				{
					certificate.SignatureAlgorithm.Algorithm.ObjectId = algorithm;
					System.Security.Cryptography.DSAParameters issuerKey = (System.Security.Cryptography.DSAParameters)ReadDsaKey(issuer);
					DsaKeyHolder dsa = new DsaKeyHolder();
					dsa.LoadParameters(issuerKey);
					byte[] signature = dsa.Sign(certificate.Body.GetBytes());
					SignatureComponents components = new SignatureComponents();
					((InflaterBase)components.R).Window = BufferCopier.Slice(signature, 0, 20);
					((InflaterBase)components.S).Window = BufferCopier.Slice(signature, 20, 20);
					encoded = components.GetBytes();
				}
			}
			else if (keyType == Sha224Algorithm.DecodeStringWithKey(3L, 7, 882167420, validDays))
			{
				certificate.SignatureAlgorithm.Algorithm.ObjectId = algorithm;
				System.Security.Cryptography.RSA rsa = new RsaCryptoProvider();
				FeedbackBase.ImportKey<System.Security.Cryptography.RSA>(rsa, (System.Security.Cryptography.RSAParameters)key, 'Ʃ', 427);
				encoded = ((RsaCryptoProvider)rsa).SignData(certificate.Body.GetBytes(), CreateHashAlgorithm(algorithm));
			}
			else if (keyType == Sha224Algorithm.DecodeString(6, 668914935, null, null))
			{
				certificate.SignatureAlgorithm.Algorithm.ObjectId = algorithm;
				DsaKeyHolder dsa = new DsaKeyHolder();
				dsa.LoadParameters((System.Security.Cryptography.DSAParameters)key);
				byte[] signature = dsa.Sign(certificate.Body.GetBytes());
				SignatureComponents components = new SignatureComponents();
				((InflaterBase)components.R).Window = BufferCopier.Slice(signature, 0, 20);
				((InflaterBase)components.S).Window = BufferCopier.Slice(signature, 20, 20);
				encoded = components.GetBytes();
			}
			// The signature is stored behind one zero byte; VerifyHashSignature skips this byte
			// when it reads the signature back.
			byte[] signatureBits = new byte[encoded.Length + 1];
			Array.Copy(encoded, 0, signatureBits, 1, encoded.Length);
			((InflaterBase)certificate.Signature).Window = signatureBits;
			return certificate;
		}

		/// <summary>
		/// Parses data as a ReportSection and verifies its Content against a BinderItemRecord built
		/// from key.
		/// </summary>
		public static bool VerifyDataSignature(byte[] data, byte[] key)
		{
			PropertyLookup section = new ReportSection();
			((ReportSection)section).Process(data);
			return VerifyHashSignature(((ReportSection)section).Content, new BinderItemRecord(key));
		}

		public static bool VerifyHashSignature(ContentSection certificate, BinderItemRecord key)
		{
			object verifier;
			// An index of 1 selects RSA verification; the hash comes from the certificate's outer
			// algorithm identifier, and Slice drops the leading zero byte.
			if (key.GetIndex() == 1)
			{
				System.Security.Cryptography.RSAParameters rsaParameters = (System.Security.Cryptography.RSAParameters)BuildValue(key);
				verifier = new RsaCryptoProvider();
				FeedbackBase.ImportKey<System.Security.Cryptography.RSA>((RsaCryptoProvider)verifier, rsaParameters, 'ɼ', 638);
				byte[] signatureBits = ((InflaterBase)certificate.Signature).Window;
				return ((RsaCryptoProvider)verifier).VerifyData(certificate.Body.GetBytes(), CreateHashAlgorithm(certificate.SignatureAlgorithm.Algorithm.ObjectId), BufferCopier.Slice(signatureBits, 1, signatureBits.Length - 1));
			}
			if (key.GetIndex() == 2)
			{
				System.Security.Cryptography.DSAParameters dsaParameters = (System.Security.Cryptography.DSAParameters)ReadDsaKey(key);
				verifier = new DsaKeyHolder();
				((DsaKeyHolder)verifier).LoadParameters(dsaParameters);
				SignatureComponents components = new SignatureComponents();
				// ReadBlock starts at offset 1 to skip the zero byte, then R and S are joined back
				// in that order into the single buffer that Verify expects.
				components.ReadBlock(((InflaterBase)certificate.Signature).Window, 1);
				byte[] signature = new byte[((InflaterBase)components.R).Window.Length + ((InflaterBase)components.S).Window.Length];
				Array.Copy(((InflaterBase)components.R).Window, 0, signature, 0, ((InflaterBase)components.R).Window.Length);
				Array.Copy(((InflaterBase)components.S).Window, 0, signature, ((InflaterBase)components.R).Window.Length, ((InflaterBase)components.S).Window.Length);
				return ((DsaKeyHolder)verifier).Verify(certificate.Body.GetBytes(), signature);
			}
			// A key whose index is neither 1 nor 2 never verifies.
			return false;
		}

		/// <summary>
		/// Maps an algorithm identifier string to a new hash instance by exact comparison; two
		/// different identifiers both map to DigestC.
		/// </summary>
		private static System.Security.Cryptography.HashAlgorithm CreateHashAlgorithm(string name)
		{
			object hash;
			if (name == StringDecoder.DecryptString(1856255374, 13L, 3, null))
			{
				hash = new DigestA();
			}
			else if (name == MessageHelper.GetText(1335961613, 1, null))
			{
				hash = new DigestB();
			}
			else if (name == Sha224Algorithm.DecodeStringWithKey(15L, 5, 882166836, 15))
			{
				hash = new DigestC();
			}
			else if (name == Sha224Algorithm.DecodeString(5, 668914265, null, null))
			{
				hash = new DigestC();
			}
			else if (name == ErrorFormatter.GetText(1038540129, null, null, 2))
			{
				hash = new Sha256Hasher();
			}
			else if (name == StringDecoder.DecryptString(1856255468, 5L, 6, null))
			{
				hash = new Hash384Algorithm();
			}
			else if (name == Reader.GetText(1, 1252258116, typeof(ResourceKinds.Marker)))
			{
				hash = new Sha512Hash();
			}
			else if (name.Equals(MessageHelper.GetText(1335961645, 8, null)))
			{
				hash = new Sha224Algorithm();
			}
			else
			{
				// Any identifier that matches none of the comparisons raises a
				// CryptographicException, so signing and verifying both fail for unknown
				// algorithms.
				throw new System.Security.Cryptography.CryptographicException(ErrorFormatter.GetText(1038540552, null, null, 7));
			}
			return (System.Security.Cryptography.HashAlgorithm)hash;
		}
	}
}
