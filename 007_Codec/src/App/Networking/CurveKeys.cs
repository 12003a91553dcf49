using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;

namespace App.Networking
{
	/// <summary>
	/// An elliptic-curve key: the curve (CurveId: 0 P-256, 1 P-384, 2 P-521, 3 Ed25519, 4 Ed448, as NamedCurve and the SSH code number them),
	/// the public point (PointX/PointY, or PublicKey for the Edwards curves) and the private value
	/// (PrivateScalar, or PrivateSeed for the Edwards curves).
	/// </summary>
	internal sealed class CurveKeyPair
	{
		private static readonly string[] CurveOids = { "1.2.840.10045.3.1.7", "1.3.132.0.34", "1.3.132.0.35", "1.3.101.112", "1.3.101.113" };

		internal object Curve;
		internal int CurveId = -1;
		internal string CurveOid;
		internal byte[] PointX;
		internal byte[] PointY;
		internal byte[] PrivateScalar;
		internal byte[] PrivateSeed;
		internal byte[] PublicKey;

		/// <summary>A big-endian value cut or left-padded with zeros to length bytes.</summary>
		internal static byte[] FitToLength(byte[] value, int length)
		{
			byte[] result = new byte[length];
			int count = Math.Min(length, value.Length);
			Array.Copy(value, value.Length - count, result, length - count, count);
			return result;
		}

		internal static IComparable GetOidById(int id)
		{
			if (id < 0 || id >= CurveOids.Length) throw new CryptoException(702, "Not implemented.");
			return CurveOids[id];
		}

		internal void SetCurveByOid(string oid)
		{
			CurveOid = oid;
			CurveId = Array.IndexOf(CurveOids, oid);
		}

		internal int GetByteLength()
		{
			if (IsEdwards()) return CurveId == 3 ? 32 : 57;
			return NamedCurve.GetCurveById(CurveId).GetByteLength();
		}

		/// <summary>The public point encoded (04 || X || Y, or compressed).</summary>
		internal byte[] GetSignatureBytes(bool compressed)
		{
			return NamedCurve.EncodePoint(PointX, PointY, NamedCurve.GetCurveById(CurveId), compressed, false);
		}

		internal bool HasPrivateKey() { return (PrivateScalar != null && PrivateScalar.Length > 0) || (PrivateSeed != null && PrivateSeed.Length > 0); }

		internal bool HasPublicKey() { return (PointX != null && PointY != null) || (PublicKey != null && PublicKey.Length > 0); }

		/// <summary>Edwards keys (EdDSA) keep their values in PublicKey and PrivateSeed.</summary>
		internal bool IsEdwards() { return CurveId == 3 || CurveId == 4; }

		internal bool IsNistCurve() { return CurveId >= 0 && CurveId <= 2; }

		/// <summary>Takes the public point from its uncompressed encoding (04 || X || Y).</summary>
		internal void Sign(byte[] point)
		{
			int length = (point.Length - 1) / 2;
			PointX = ByteUtil.CopyRange(point, 1, length);
			PointY = ByteUtil.CopyRange(point, 1 + length, length);
		}
	}

	/// <summary>An EC public key as SubjectPublicKeyInfo: m the curve OID, Y the encoded point.</summary>
	internal sealed class EcEncoder
	{
		internal byte[] Y;
		internal string m;

		internal byte[] GetValueBytes()
		{
			return new SubjectPublicKeyInfo(new AlgorithmIdentifier(X9ObjectIdentifiers.IdECPublicKey, new DerObjectIdentifier(m)), Y).GetDerEncoded();
		}
	}

	/// <summary>An EC private key as PKCS#8 (with the SEC 1 ECPrivateKey inside): B the key.</summary>
	internal sealed class EcPrivateEncoder
	{
		internal CurveKeyPair B;

		internal byte[] L()
		{
			DerObjectIdentifier curve = new DerObjectIdentifier(B.CurveOid);
			Org.BouncyCastle.Math.BigInteger d = new Org.BouncyCastle.Math.BigInteger(1, B.PrivateScalar);
			ECPrivateKeyStructure key = new ECPrivateKeyStructure(B.GetByteLength() * 8, d, B.PointX == null ? null : new DerBitString(B.GetSignatureBytes(false)), null);
			return new Org.BouncyCastle.Asn1.Pkcs.PrivateKeyInfo(new AlgorithmIdentifier(X9ObjectIdentifiers.IdECPublicKey, curve), key).GetDerEncoded();
		}
	}

	/// <summary>An EdDSA public key as SubjectPublicKeyInfo: d the algorithm OID, h the key.</summary>
	internal sealed class Ed25519Encoder
	{
		internal string d;
		internal byte[] h;

		internal byte[] GetValueBytes()
		{
			return new SubjectPublicKeyInfo(new AlgorithmIdentifier(new DerObjectIdentifier(d)), h).GetDerEncoded();
		}
	}

	/// <summary>An EdDSA private key as PKCS#8: B the algorithm OID, aig the seed, w the public key.</summary>
	internal sealed class EdPrivateEncoder
	{
		internal string B;
		internal byte[] aig;
		internal byte[] w;

		internal byte[] L()
		{
			return new Org.BouncyCastle.Asn1.Pkcs.PrivateKeyInfo(new AlgorithmIdentifier(new DerObjectIdentifier(B)), new DerOctetString(aig), null, w).GetDerEncoded();
		}
	}

	/// <summary>
	/// ECDSA, ECDH and EdDSA on BouncyCastle ("ecc", "ecdsa", "ecdh", "eddsa" of the providers): the
	/// key is a CurveKeyPair (ImportKey, or a new one from SetKeySize: 256/384/521 the NIST curves,
	/// 255/448 Ed25519/Ed448); signatures are r || s, or DER with SetSignatureFormat(1).
	/// </summary>
	internal sealed class EccAlgorithm : AsymmetricAlgorithm
	{
		private CurveKeyPair key;
		private int signatureFormat;
		private bool persistKey = true;
		private bool fips;

		internal void p(bool value) { fips = value; }
		internal void SetPersistKey(bool value) { persistKey = value; }
		internal void SetSignatureFormat(int format) { signatureFormat = format; }
		internal void ImportKey(CurveKeyPair value) { key = value; }

		internal void SetKeySize(int size)
		{
			CurveKeyPair pair = new CurveKeyPair();
			Org.BouncyCastle.Security.SecureRandom random = new Org.BouncyCastle.Security.SecureRandom();
			// The SSH key exchange passes its curve number (0-2 the NIST curves, 5 curve25519) instead of a size.
			if (size == 5)
			{
				Org.BouncyCastle.Crypto.Parameters.X25519PrivateKeyParameters x = new Org.BouncyCastle.Crypto.Parameters.X25519PrivateKeyParameters(random);
				pair.CurveId = 5;
				pair.CurveOid = "1.3.101.110";
				pair.PrivateSeed = x.GetEncoded();
				pair.PublicKey = x.GeneratePublicKey().GetEncoded();
				key = pair;
				return;
			}
			if (size >= 0 && size <= 2) size = new int[] { 256, 384, 521 }[size];
			KeySizeValue = size;
			if (size == 255 || size == 448)
			{
				pair.SetCurveByOid(size == 255 ? "1.3.101.112" : "1.3.101.113");
				if (size == 255)
				{
					Org.BouncyCastle.Crypto.Parameters.Ed25519PrivateKeyParameters ed = new Org.BouncyCastle.Crypto.Parameters.Ed25519PrivateKeyParameters(random);
					pair.PrivateSeed = ed.GetEncoded();
					pair.PublicKey = ed.GeneratePublicKey().GetEncoded();
				}
				else
				{
					Org.BouncyCastle.Crypto.Parameters.Ed448PrivateKeyParameters ed = new Org.BouncyCastle.Crypto.Parameters.Ed448PrivateKeyParameters(random);
					pair.PrivateSeed = ed.GetEncoded();
					pair.PublicKey = ed.GeneratePublicKey().GetEncoded();
				}
			}
			else
			{
				pair.SetCurveByOid(size <= 256 ? "1.2.840.10045.3.1.7" : size <= 384 ? "1.3.132.0.34" : "1.3.132.0.35");
				Org.BouncyCastle.Crypto.Generators.ECKeyPairGenerator generator = new Org.BouncyCastle.Crypto.Generators.ECKeyPairGenerator();
				generator.Init(new Org.BouncyCastle.Crypto.Parameters.ECKeyGenerationParameters(Domain(pair), random));
				Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
				Org.BouncyCastle.Math.EC.ECPoint q = ((Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters)keys.Public).Q.Normalize();
				int length = pair.GetByteLength();
				pair.PointX = CurveKeyPair.FitToLength(q.AffineXCoord.ToBigInteger().ToByteArrayUnsigned(), length);
				pair.PointY = CurveKeyPair.FitToLength(q.AffineYCoord.ToBigInteger().ToByteArrayUnsigned(), length);
				pair.PrivateScalar = CurveKeyPair.FitToLength(((Org.BouncyCastle.Crypto.Parameters.ECPrivateKeyParameters)keys.Private).D.ToByteArrayUnsigned(), length);
			}
			key = pair;
		}

		internal CurveKeyPair ExportParameters(bool includePrivate)
		{
			if (key == null) SetKeySize(KeySizeValue > 0 ? KeySizeValue : 256);
			CurveKeyPair result = new CurveKeyPair();
			result.CurveId = key.CurveId;
			result.CurveOid = key.CurveOid;
			result.Curve = key.Curve;
			result.PointX = key.PointX;
			result.PointY = key.PointY;
			result.PublicKey = key.PublicKey;
			if (includePrivate)
			{
				result.PrivateScalar = key.PrivateScalar;
				result.PrivateSeed = key.PrivateSeed;
			}
			return result;
		}

		private static Org.BouncyCastle.Crypto.Parameters.ECDomainParameters Domain(CurveKeyPair pair)
		{
			X9ECParameters curve = ECNamedCurveTable.GetByOid(new DerObjectIdentifier((string)CurveKeyPair.GetOidById(pair.CurveId)));
			return new Org.BouncyCastle.Crypto.Parameters.ECDomainParameters(curve);
		}

		private static Org.BouncyCastle.Math.BigInteger Big(byte[] value) { return new Org.BouncyCastle.Math.BigInteger(1, value); }

		internal byte[] SignHash(byte[] hash)
		{
			Org.BouncyCastle.Crypto.Signers.ECDsaSigner signer = new Org.BouncyCastle.Crypto.Signers.ECDsaSigner(new Org.BouncyCastle.Crypto.Signers.HMacDsaKCalculator(new Org.BouncyCastle.Crypto.Digests.Sha256Digest()));
			signer.Init(true, new Org.BouncyCastle.Crypto.Parameters.ECPrivateKeyParameters(Big(key.PrivateScalar), Domain(key)));
			Org.BouncyCastle.Math.BigInteger[] rs = signer.GenerateSignature(hash);
			if (signatureFormat == 1) return new DerSequence(new DerInteger(rs[0]), new DerInteger(rs[1])).GetDerEncoded();
			int length = key.GetByteLength();
			byte[] result = new byte[length * 2];
			Array.Copy(CurveKeyPair.FitToLength(rs[0].ToByteArrayUnsigned(), length), 0, result, 0, length);
			Array.Copy(CurveKeyPair.FitToLength(rs[1].ToByteArrayUnsigned(), length), 0, result, length, length);
			return result;
		}

		internal bool VerifyHash(byte[] hash, byte[] signature)
		{
			Org.BouncyCastle.Crypto.Parameters.ECDomainParameters domain = Domain(key);
			Org.BouncyCastle.Crypto.Signers.ECDsaSigner signer = new Org.BouncyCastle.Crypto.Signers.ECDsaSigner();
			signer.Init(false, new Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters(domain.Curve.CreatePoint(Big(key.PointX), Big(key.PointY)), domain));
			int length = key.GetByteLength();
			if (signature.Length == length * 2)
			{
				return signer.VerifySignature(hash, Big(ByteUtil.CopyRange(signature, 0, length)), Big(ByteUtil.CopyRange(signature, length, length)));
			}
			Asn1Sequence rs = Asn1Sequence.GetInstance(Asn1Object.FromByteArray(signature));
			return signer.VerifySignature(hash, DerInteger.GetInstance(rs[0]).Value, DerInteger.GetInstance(rs[1]).Value);
		}

		private Org.BouncyCastle.Crypto.ISigner EdSigner(bool signing)
		{
			Org.BouncyCastle.Crypto.ISigner signer;
			if (key.CurveId == 3)
			{
				signer = new Org.BouncyCastle.Crypto.Signers.Ed25519Signer();
				signer.Init(signing, signing ? new Org.BouncyCastle.Crypto.Parameters.Ed25519PrivateKeyParameters(key.PrivateSeed, 0) : new Org.BouncyCastle.Crypto.Parameters.Ed25519PublicKeyParameters(key.PublicKey, 0));
			}
			else
			{
				signer = new Org.BouncyCastle.Crypto.Signers.Ed448Signer(new byte[0]);
				signer.Init(signing, signing ? new Org.BouncyCastle.Crypto.Parameters.Ed448PrivateKeyParameters(key.PrivateSeed, 0) : new Org.BouncyCastle.Crypto.Parameters.Ed448PublicKeyParameters(key.PublicKey, 0));
			}
			return signer;
		}

		internal byte[] SignData(byte[] data)
		{
			Org.BouncyCastle.Crypto.ISigner signer = EdSigner(true);
			signer.BlockUpdate(data, 0, data.Length);
			return signer.GenerateSignature();
		}

		internal bool VerifyData(byte[] data, byte[] signature)
		{
			Org.BouncyCastle.Crypto.ISigner signer = EdSigner(false);
			signer.BlockUpdate(data, 0, data.Length);
			return signer.VerifySignature(signature);
		}

		/// <summary>
		/// The shared secret of a private value and a public key: ECDH's x coordinate on the NIST
		/// curves, X25519/X448 for a 32/56-byte Montgomery public key.
		/// </summary>
		internal static byte[] DeriveSharedSecret(byte[] privateValue, CurveKeyPair publicKey, bool raw)
		{
			if (publicKey.PointX == null && publicKey.PublicKey != null)
			{
				byte[] secret = new byte[publicKey.PublicKey.Length];
				if (secret.Length == 32)
				{
					Org.BouncyCastle.Crypto.Agreement.X25519Agreement agreement = new Org.BouncyCastle.Crypto.Agreement.X25519Agreement();
					agreement.Init(new Org.BouncyCastle.Crypto.Parameters.X25519PrivateKeyParameters(privateValue, 0));
					agreement.CalculateAgreement(new Org.BouncyCastle.Crypto.Parameters.X25519PublicKeyParameters(publicKey.PublicKey, 0), secret, 0);
				}
				else
				{
					Org.BouncyCastle.Crypto.Agreement.X448Agreement agreement = new Org.BouncyCastle.Crypto.Agreement.X448Agreement();
					agreement.Init(new Org.BouncyCastle.Crypto.Parameters.X448PrivateKeyParameters(privateValue, 0));
					agreement.CalculateAgreement(new Org.BouncyCastle.Crypto.Parameters.X448PublicKeyParameters(publicKey.PublicKey, 0), secret, 0);
				}
				return secret;
			}
			Org.BouncyCastle.Crypto.Parameters.ECDomainParameters domain = Domain(publicKey);
			Org.BouncyCastle.Crypto.Agreement.ECDHBasicAgreement ecdh = new Org.BouncyCastle.Crypto.Agreement.ECDHBasicAgreement();
			ecdh.Init(new Org.BouncyCastle.Crypto.Parameters.ECPrivateKeyParameters(Big(privateValue), domain));
			Org.BouncyCastle.Math.BigInteger shared = ecdh.CalculateAgreement(new Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters(domain.Curve.CreatePoint(Big(publicKey.PointX), Big(publicKey.PointY)), domain));
			return CurveKeyPair.FitToLength(shared.ToByteArrayUnsigned(), publicKey.GetByteLength());
		}
	}

	/// <summary>
	/// DSA on BouncyCastle (the providers' "dsa"): the key is a DSAParameters (ImportParameters);
	/// signatures are r || s (20 bytes each, or the size of Q), or DER with SetFormat(1).
	/// </summary>
	internal sealed class DsaSignatureAlgorithm : AsymmetricAlgorithm
	{
		private DSAParameters key;
		private int format;

		internal void ImportParameters(DSAParameters parameters) { key = parameters; }
		internal void SetFormat(int value) { format = value; }

		internal DSAParameters ExportParameters(bool includePrivate)
		{
			DSAParameters result = key;
			if (!includePrivate) result.X = null;
			return result;
		}

		private Org.BouncyCastle.Crypto.Parameters.DsaParameters Parameters()
		{
			return new Org.BouncyCastle.Crypto.Parameters.DsaParameters(Big(key.P), Big(key.Q), Big(key.G));
		}

		private static Org.BouncyCastle.Math.BigInteger Big(byte[] value) { return new Org.BouncyCastle.Math.BigInteger(1, value); }

		internal byte[] SignHash(byte[] hash, string hashName)
		{
			Org.BouncyCastle.Crypto.Signers.DsaSigner signer = new Org.BouncyCastle.Crypto.Signers.DsaSigner();
			signer.Init(true, new Org.BouncyCastle.Crypto.Parameters.DsaPrivateKeyParameters(Big(key.X), Parameters()));
			Org.BouncyCastle.Math.BigInteger[] rs = signer.GenerateSignature(hash);
			if (format == 1) return new DerSequence(new DerInteger(rs[0]), new DerInteger(rs[1])).GetDerEncoded();
			int length = (Big(key.Q).BitLength + 7) / 8;
			byte[] result = new byte[length * 2];
			Array.Copy(CurveKeyPair.FitToLength(rs[0].ToByteArrayUnsigned(), length), 0, result, 0, length);
			Array.Copy(CurveKeyPair.FitToLength(rs[1].ToByteArrayUnsigned(), length), 0, result, length, length);
			return result;
		}

		internal bool VerifyHash(byte[] hash, string hashName, byte[] signature)
		{
			Org.BouncyCastle.Crypto.Signers.DsaSigner signer = new Org.BouncyCastle.Crypto.Signers.DsaSigner();
			signer.Init(false, new Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters(Big(key.Y), Parameters()));
			int length = (Big(key.Q).BitLength + 7) / 8;
			if (signature.Length == length * 2)
			{
				return signer.VerifySignature(hash, Big(ByteUtil.CopyRange(signature, 0, length)), Big(ByteUtil.CopyRange(signature, length, length)));
			}
			Asn1Sequence rs = Asn1Sequence.GetInstance(Asn1Object.FromByteArray(signature));
			return signer.VerifySignature(hash, DerInteger.GetInstance(rs[0]).Value, DerInteger.GetInstance(rs[1]).Value);
		}
	}

	/// <summary>The ElGamal algorithm ("elgamal") is not written: it throws the library's "Not implemented." error (702).</summary>
	internal sealed class ExtendedDiffieHellman : AsymmetricAlgorithm
	{
		internal object ExportParameters(bool includePrivate) { throw new CryptoException(702, "Not implemented."); }
	}
}
