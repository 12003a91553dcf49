using System;

namespace App.Networking
{
	/// <summary>
	/// What a certificate store found: the certificate (or key) and its fields as text. The stores
	/// fill it with their own setter names (CertificateStore: SetEncoded…SetAlias; CertificateStore2:
	/// X…IA; Pkcs7CertificateLoader: SetRawData…SetSerial), all in the same field order; Certificate
	/// and CertificateManager read it.
	/// </summary>
	internal sealed class CertificateInfo2
	{
		private byte[] encoded = new byte[0];
		private string notBefore = "";
		private string notAfter = "";
		private DataBuffer extensions = new DataBuffer();
		private string issuer = "";
		private string issuerLdap = "";
		private string serialNumber = "";
		private string subject = "";
		private string keyAlgorithm = "";
		private int keySize;
		private string signatureAlgorithm = "";
		private string thumbprint = "";
		private string friendlyName = "";
		private string owner = "";
		private string subjectDn = "";
		private string subjectLdap = "";
		private string md5 = "";
		private string sha1 = "";
		private string sha256 = "";
		private string version = "";
		private string serial = "";
		private bool isValid;
		private string parameters = "";

		internal void SetEncoded(byte[] value) { encoded = value; }
		internal void X(byte[] value) { encoded = value; }
		internal void SetRawData(byte[] value) { encoded = value; }
		internal void SetValidNotBefore(string value) { notBefore = value; }
		internal void k(string value) { notBefore = value; }
		internal void SetValidFrom(string value) { notBefore = value; }
		internal void SetValidNotAfter(string value) { notAfter = value; }
		internal void j(string value) { notAfter = value; }
		internal void SetValidTo(string value) { notAfter = value; }
		internal void SetCertificateExtensions(DataBuffer value) { extensions = value; }
		internal void n(DataBuffer value) { extensions = value; }
		internal void SetAttributes(DataBuffer value) { extensions = value; }
		internal void SetIssuerDN(string value) { issuer = value; }
		internal void E(string value) { issuer = value; }
		internal void SetIssuer(string value) { issuer = value; }
		internal void SetIssuerDNOID(string value) { issuerLdap = value; }
		internal void SetSerialNumber(string value) { serialNumber = value; }
		internal void Q(string value) { serialNumber = value; }
		internal void O(string value) { subject = value; }
		internal void SetSubject(string value) { subject = value; }
		internal void SetKeyAlgorithm(string value) { keyAlgorithm = value; }
		internal void g(string value) { keyAlgorithm = value; }
		internal void SetKeyLength(int value) { keySize = value; }
		internal void L(int value) { keySize = value; }
		internal void SetKeySize(int value) { keySize = value; }
		internal void SetSignatureAlgorithm(string value) { signatureAlgorithm = value; }
		internal void P(string value) { thumbprint = value; }
		internal void SetThumbprint(string value) { thumbprint = value; }
		internal void SetFriendlyName(string value) { friendlyName = value; }
		internal void Y(string value) { friendlyName = value; }
		internal void SetAlias(string value) { owner = value; }
		internal void z(string value) { owner = value; }
		internal void SetOwner(string value) { owner = value; }
		internal void SetSubjectDN(string value) { subjectDn = value; }
		internal void I(string value) { subjectDn = value; }
		internal void SetDisplayName(string value) { subjectDn = value; }
		internal void SetSubjectDNOID(string value) { subjectLdap = value; }
		internal void SetThumbprintMD5(string value) { md5 = value; }
		internal void IB(string value) { md5 = value; }
		internal void SetMd5(string value) { md5 = value; }
		internal void SetThumbprintSha1(string value) { sha1 = value; }
		internal void II(string value) { sha1 = value; }
		internal void SetSha1(string value) { sha1 = value; }
		internal void SetThumbprintSHA256(string value) { sha256 = value; }
		internal void IQ(string value) { sha256 = value; }
		internal void SetSha256(string value) { sha256 = value; }
		internal void SetVersion(string value) { version = value; }
		internal void IW(string value) { version = value; }
		internal void IX(string value) { serial = value; }
		internal void SetSerial(string value) { serial = value; }
		internal void IA(bool value) { isValid = value; }

		internal byte[] GetEncoded() { return encoded; }
		internal byte[] F() { return encoded; }
		internal byte[] Encode() { return encoded; }
		internal string GetNotBefore() { return notBefore; }
		internal string GetNotAfter() { return notAfter; }
		internal DataBuffer GetExtensions() { return extensions; }
		internal string GetIdentifierDn() { return issuer; }
		internal string GetIdentifierLdap() { return issuerLdap.Length > 0 ? issuerLdap : issuer; }
		internal string GetSubject() { return subject.Length > 0 ? subject : subjectDn; }
		internal string GetSubjectDn() { return subjectDn.Length > 0 ? subjectDn : subject; }
		internal string GetSubjectLdap() { return subjectLdap.Length > 0 ? subjectLdap : GetSubjectDn(); }
		internal string GetKeyAlgorithm() { return keyAlgorithm; }
		internal string GetPublicKeyAlgorithm() { return keyAlgorithm; }
		internal string GetSignatureAlgorithm() { return signatureAlgorithm; }
		internal string GetParameters() { return parameters; }
		internal string Y() { return friendlyName; }
		internal string GetKeyId() { return owner; }
		internal string GetSignerAlias() { return owner; }
		internal string GetSignerName() { return GetSubjectDn(); }

		/// <summary>True when the entry is a bare key (a store's key pair with no certificate): encoded data and no validity dates.</summary>
		internal bool HasKeyBlob() { return encoded != null && encoded.Length > 0 && notBefore.Length == 0; }
	}
}
