using System;

namespace App.Networking
{
	/// <summary>
	/// An ASN.1 SEQUENCE of fixed fields on the library's Asn1Value: encodes the enabled fields in
	/// order; decodes its content into them, where a field whose tag does not match the next element
	/// is optional and left disabled.
	/// </summary>
	internal abstract class SequenceValue : Asn1Value
	{
		protected SequenceValue()
		{
			this.Tag = 0x30;
		}

		protected abstract Asn1Value[] Fields();

		public override void Encode(BerCodec codec)
		{
			BerCodec inner = new BerCodec();
			foreach (Asn1Value field in Fields())
			{
				if (field != null && field.isEnabled)
				{
					field.Encode(inner);
				}
			}
			codec.WriteTaggedBytes(inner.GetEncodedBytes(), this.Tag);
		}

		protected internal override void OnDecoded()
		{
			int offset = 0;
			foreach (Asn1Value field in Fields())
			{
				if (offset >= content.Length || (field.validateTag && (content[offset] & ~0x20) != (field.Tag & ~0x20)))
				{
					field.isEnabled = false;
					continue;
				}
				field.isEnabled = true;
				offset = field.Decode(content, offset);
			}
		}
	}

	/// <summary>An element taken as it is (any tag): its content is kept and written back under its own tag.</summary>
	internal sealed class AnyValue : Asn1Value
	{
		public AnyValue()
		{
			this.validateTag = false;
		}

		protected internal override void OnDecoded()
		{
			UseRawTag();
		}
	}

	/// <summary>An object identifier whose dotted text is Value (s in the obfuscated callers).</summary>
	internal sealed class OidField : ObjectIdentifierValue
	{
		internal string Value { get { return objectIdentifier; } set { objectIdentifier = value; } }
		internal string s { get { return objectIdentifier; } }
	}

	/// <summary>AlgorithmIdentifier: the algorithm OID (t) and its parameters (NULL by default).</summary>
	internal sealed class AlgorithmIdentifierAsn1 : SequenceValue
	{
		internal OidField Oid = new OidField();
		internal Asn1Value Parameters = new AnyValue { Tag = 5 };
		internal OidField t { get { return Oid; } }
		protected override Asn1Value[] Fields() { return new Asn1Value[] { Oid, Parameters }; }
	}

	/// <summary>An explicitly tagged [n] element holding one inner value (the certificate version).</summary>
	internal sealed class ExplicitValue : Asn1Value
	{
		internal Asn1Value Inner;

		public ExplicitValue(int tag, Asn1Value inner)
		{
			this.Tag = tag;
			Inner = inner;
		}

		internal Asn1Value t { get { return Inner; } }

		public override void Encode(BerCodec codec)
		{
			BerCodec inner = new BerCodec();
			Inner.Encode(inner);
			codec.WriteTaggedBytes(inner.GetEncodedBytes(), this.Tag);
		}

		protected internal override void OnDecoded()
		{
			Inner.DecodeComplete(content);
		}
	}

	/// <summary>The certificate version number inside the [0] of a TBSCertificate (t: 0 = v1, 2 = v3).</summary>
	internal sealed class CertVersionInfo : IntegerValue
	{
		internal int t { get { return integerValue; } }
	}

	/// <summary>A Name: the RDN sequence as one element (RdnSequence), set from KeyUtils.ParseName.</summary>
	internal sealed class NameAsn1 : Asn1Value
	{
		internal Asn1Value Names = new AnyValue { Tag = 0x30 };

		public NameAsn1()
		{
			this.Tag = 0x30;
		}

		internal Asn1Value RdnSequence { get { return Names; } }

		public override void Encode(BerCodec codec)
		{
			Names.Encode(codec);
		}

		protected internal override void OnDecoded()
		{
			Names = new AnyValue();
			Names.content = content;
			Names.Tag = rawTag;
		}
	}

	/// <summary>One validity time as the obfuscated callers read it: T the text, B its tag.</summary>
	internal sealed class TimeView
	{
		internal string T;
		internal int B;
	}

	internal sealed class ValidityAsn1 : SequenceValue
	{
		internal TimeValue NotBefore = new TimeValue();
		internal TimeValue NotAfter = new TimeValue();
		internal TimeView a { get { return new TimeView { T = NotBefore.timeString, B = NotBefore.Tag }; } }
		internal TimeView F { get { return new TimeView { T = NotAfter.timeString, B = NotAfter.Tag }; } }
		protected override Asn1Value[] Fields() { return new Asn1Value[] { NotBefore, NotAfter }; }
	}

	/// <summary>SubjectPublicKeyInfo: the key algorithm and the key bits.</summary>
	internal sealed class SubjectPublicKeyInfoAsn1 : SequenceValue
	{
		internal AlgorithmIdentifierAsn1 Algorithm = new AlgorithmIdentifierAsn1();
		internal BitStringValue PublicKey = new BitStringValue();
		protected override Asn1Value[] Fields() { return new Asn1Value[] { Algorithm, PublicKey }; }
	}

	/// <summary>TBSCertificate (RFC 5280), with the obfuscated callers' names of its fields.</summary>
	internal sealed class TbsCertificateAsn1 : SequenceValue
	{
		internal ExplicitValue Version = new ExplicitValue(0xA0, new CertVersionInfo());
		internal BigIntegerValue SerialNumber = new BigIntegerValue();
		internal AlgorithmIdentifierAsn1 Signature = new AlgorithmIdentifierAsn1();
		internal NameAsn1 Issuer = new NameAsn1();
		internal ValidityAsn1 Validity = new ValidityAsn1();
		internal NameAsn1 Subject = new NameAsn1();
		internal SubjectPublicKeyInfoAsn1 SubjectPublicKeyInfo = new SubjectPublicKeyInfoAsn1();
		internal Asn1Value Extensions = new Asn1Value { Tag = 0xA3, isEnabled = false };

		internal ExplicitValue VersionField { get { return Version; } }
		internal BigIntegerValue Serial { get { return SerialNumber; } }
		internal NameAsn1 IssuerName { get { return Issuer; } }
		internal ValidityAsn1 ValidityPeriod { get { return Validity; } }
		internal NameAsn1 SubjectName { get { return Subject; } }
		internal SubjectPublicKeyInfoAsn1 PublicKeyInfo { get { return SubjectPublicKeyInfo; } }
		internal Asn1Value ExtensionsValue { get { return Extensions; } }

		protected override Asn1Value[] Fields()
		{
			return new Asn1Value[] { Version, SerialNumber, Signature, Issuer, Validity, Subject, SubjectPublicKeyInfo, Extensions };
		}
	}

	/// <summary>Certificate (RFC 5280): Tbs the TBS part, SignatureAlgorithmId the signature algorithm.</summary>
	internal sealed class CertificateAsn1 : SequenceValue
	{
		internal TbsCertificateAsn1 TbsCertificate = new TbsCertificateAsn1();
		internal AlgorithmIdentifierAsn1 SignatureAlgorithm = new AlgorithmIdentifierAsn1();
		internal BitStringValue SignatureValue = new BitStringValue();
		internal TbsCertificateAsn1 Tbs { get { return TbsCertificate; } }
		internal AlgorithmIdentifierAsn1 SignatureAlgorithmId { get { return SignatureAlgorithm; } }
		protected override Asn1Value[] Fields() { return new Asn1Value[] { TbsCertificate, SignatureAlgorithm, SignatureValue }; }
	}

	/// <summary>A decoded certificate of the file stores: Structure the structure, EncodedBytes/Export its DER bytes.</summary>
	internal sealed class CertificateData
	{
		internal CertificateAsn1 Structure = new CertificateAsn1();
		private byte[] encoded;

		internal void Decode(byte[] data)
		{
			Structure = new CertificateAsn1();
			Structure.DecodeComplete(data);
			encoded = ByteUtil.CopyRange(data, 0, Structure.headerLength + Structure.contentLength);
		}

		internal void DecodeComplete(byte[] data) { Decode(data); }

		internal byte[] EncodedBytes() { return encoded ?? Structure.GetValueBytes(); }

		internal byte[] Export() { return EncodedBytes(); }
	}

	/// <summary>The list of a certificate's extensions (a SEQUENCE of Extension), r decodes it.</summary>
	internal sealed class ExtensionList : SetValue
	{
		public ExtensionList()
		{
			this.Tag = 0x30;
		}

		protected internal override Asn1Value CreateChild() { return new AnyValue(); }

		public override void Encode(BerCodec codec)
		{
			BerCodec inner = new BerCodec();
			for (int i = 0; i < ChildCount(); i++) GetChild(i).Encode(inner);
			codec.WriteTaggedBytes(inner.GetEncodedBytes(), this.Tag);
		}

		internal void r(byte[] data) { DecodeComplete(data); }
	}

	/// <summary>The attributes [0] of a certification request.</summary>
	internal sealed class AttributeList : SetValue
	{
		public AttributeList()
		{
			this.Tag = 0xA0;
		}

		protected internal override Asn1Value CreateChild() { return new AnyValue(); }

		public override void Encode(BerCodec codec)
		{
			BerCodec inner = new BerCodec();
			for (int i = 0; i < ChildCount(); i++) GetChild(i).Encode(inner);
			codec.WriteTaggedBytes(inner.GetEncodedBytes(), this.Tag);
		}
	}

	/// <summary>GeneralNames (a SEQUENCE of GeneralName) of a subject alternative name.</summary>
	internal sealed class GeneralNameList : SetValue
	{
		public GeneralNameList()
		{
			this.Tag = 0x30;
		}

		protected internal override Asn1Value CreateChild() { return new AnyValue(); }

		public override void Encode(BerCodec codec)
		{
			BerCodec inner = new BerCodec();
			for (int i = 0; i < ChildCount(); i++) GetChild(i).Encode(inner);
			codec.WriteTaggedBytes(inner.GetEncodedBytes(), this.Tag);
		}

		internal byte[] GetEncoded() { return GetValueBytes(); }
	}

	internal sealed class CertificationRequestInfoAsn1 : SequenceValue
	{
		internal IntegerValue Version = new IntegerValue();
		internal NameAsn1 Subject = new NameAsn1();
		internal SubjectPublicKeyInfoAsn1 SubjectPublicKeyInfo = new SubjectPublicKeyInfoAsn1();
		internal AttributeList Attributes = new AttributeList();
		protected override Asn1Value[] Fields() { return new Asn1Value[] { Version, Subject, SubjectPublicKeyInfo, Attributes }; }
	}

	/// <summary>CertificationRequest (PKCS#10).</summary>
	internal sealed class CertificationRequest : SequenceValue
	{
		internal CertificationRequestInfoAsn1 RequestInfo = new CertificationRequestInfoAsn1();
		internal AlgorithmIdentifierAsn1 SignatureAlgorithm = new AlgorithmIdentifierAsn1();
		internal BitStringValue Signature = new BitStringValue();
		protected override Asn1Value[] Fields() { return new Asn1Value[] { RequestInfo, SignatureAlgorithm, Signature }; }
	}

	/// <summary>RSAPrivateKey (PKCS#1); Header is the optional trailing otherPrimeInfos.</summary>
	internal sealed class RsaPrivateKeyAsn1 : SequenceValue
	{
		internal IntegerValue Version = new IntegerValue();
		internal BigIntegerValue Modulus = new BigIntegerValue();
		internal BigIntegerValue PublicExponent = new BigIntegerValue();
		internal BigIntegerValue PrivateExponent = new BigIntegerValue();
		internal BigIntegerValue Prime1 = new BigIntegerValue();
		internal BigIntegerValue Prime2 = new BigIntegerValue();
		internal BigIntegerValue Exponent1 = new BigIntegerValue();
		internal BigIntegerValue Exponent2 = new BigIntegerValue();
		internal BigIntegerValue Coefficient = new BigIntegerValue();
		internal Asn1Value Header = new AnyValue { Tag = 0x30 };
		protected override Asn1Value[] Fields() { return new Asn1Value[] { Version, Modulus, PublicExponent, PrivateExponent, Prime1, Prime2, Exponent1, Exponent2, Coefficient, Header }; }
	}

	/// <summary>PrivateKeyInfo (PKCS#8); Header is the optional [0] attributes.</summary>
	internal sealed class PrivateKeyInfoAsn1 : SequenceValue
	{
		internal IntegerValue Version = new IntegerValue();
		internal AlgorithmIdentifierAsn1 Algorithm = new AlgorithmIdentifierAsn1();
		internal OctetStringValue PrivateKey = new OctetStringValue();
		internal Asn1Value Header = new AnyValue { Tag = 0xA0 };
		protected override Asn1Value[] Fields() { return new Asn1Value[] { Version, Algorithm, PrivateKey, Header }; }
	}

	/// <summary>Dss-Parms: P, Q, G.</summary>
	internal sealed class DsaParametersAsn1 : SequenceValue
	{
		internal BigIntegerValue P = new BigIntegerValue();
		internal BigIntegerValue Q = new BigIntegerValue();
		internal BigIntegerValue G = new BigIntegerValue();
		protected override Asn1Value[] Fields() { return new Asn1Value[] { P, Q, G }; }
	}

	/// <summary>An INTEGER given by its content bytes (the DSA private value).</summary>
	internal sealed class RawInteger : Asn1Value
	{
		public RawInteger()
		{
			this.Tag = 2;
		}

		public override void Encode(BerCodec codec)
		{
			codec.WriteIntegerBytesWithTag(content, this.Tag);
		}
	}
}

namespace App.Networking
{
	/// <summary>A PKCS#7 / CMS ContentInfo (RFC 5652) as Pkcs7CertificateLoader reads it.</summary>
	internal sealed class Pkcs7Document
	{
		internal ContentInfoAsn1 ContentInfo;

		internal void Read(byte[] data)
		{
			ContentInfo = new ContentInfoAsn1();
			ContentInfo.DecodeComplete(data);
		}
	}

	/// <summary>ContentInfo: the content type and the [0] content; Content is a SignedDataContent for signed data, else the raw element.</summary>
	internal sealed class ContentInfoAsn1 : SequenceValue
	{
		internal OidField ContentType = new OidField();
		internal ExplicitValue Wrapped = new ExplicitValue(0xA0, new AnyValue());
		internal object Content;

		protected override Asn1Value[] Fields() { return new Asn1Value[] { ContentType, Wrapped }; }

		protected internal override void OnDecoded()
		{
			base.OnDecoded();
			Content = Wrapped.Inner;
			if (ContentType.Value == "1.2.840.113549.1.7.2")
			{
				SignedDataContent signedData = new SignedDataContent();
				signedData.DecodeComplete(Wrapped.Inner.GetValueBytes());
				Content = signedData;
			}
		}
	}

	/// <summary>SignedData (RFC 5652): Certificates is the optional [0] certificate set.</summary>
	internal partial class SignedDataContent : SequenceValue
	{
		internal IntegerValue Version = new IntegerValue();
		internal AnyValue DigestAlgorithms = new AnyValue();
		internal AnyValue EncapsulatedContent = new AnyValue();
		internal CertificateSet Certificates = new CertificateSet();
		internal Asn1Value Crls = new Asn1Value { Tag = 0xA1 };
		internal AnyValue SignerInfos = new AnyValue();

		protected override Asn1Value[] Fields() { return new Asn1Value[] { Version, DigestAlgorithms, EncapsulatedContent, Certificates, Crls, SignerInfos }; }
	}

	/// <summary>The [0] IMPLICIT SET OF Certificate of a SignedData.</summary>
	internal sealed class CertificateSet : SetValue
	{
		public CertificateSet()
		{
			this.Tag = 0xA0;
		}

		protected internal override Asn1Value CreateChild() { return new AnyValue(); }

		public override void Encode(BerCodec codec)
		{
			BerCodec inner = new BerCodec();
			for (int i = 0; i < ChildCount(); i++) GetChild(i).Encode(inner);
			codec.WriteTaggedBytes(inner.GetEncodedBytes(), this.Tag);
		}

		internal int Count() { return ChildCount(); }

		internal CertificateData Item(int index)
		{
			CertificateData certificate = new CertificateData();
			certificate.Decode(GetChild(index).GetValueBytes());
			return certificate;
		}
	}
}
