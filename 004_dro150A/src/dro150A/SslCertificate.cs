using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace dro150A {
/// <summary>
/// A certificate as the SSL check compares it: its fingerprints, its RSA public key in PEM form and
/// its encoded bytes.
/// </summary>
internal class SslCertificate {

	private byte[] encoded = new byte[0];

	/// <summary>Loads the certificate from its encoded (DER or PEM) bytes.</summary>
	public void LoadEncoded(byte[] data) {
		encoded = new X509Certificate2(data).RawData;
	}

	/// <summary>Loads the certificate from a file, or from its base64 text.</summary>
	public void e(string certificate) {
		encoded = File.Exists(certificate) ? File.ReadAllBytes(certificate) : Convert.FromBase64String(certificate);
	}

	public byte[] e() {
		return encoded;
	}

	/// <summary>The SHA-1 fingerprint, hexadecimal.</summary>
	public string GetSha1Fingerprint() {
		return Hex(SHA1.Create().ComputeHash(encoded));
	}

	/// <summary>The SHA-256 fingerprint, hexadecimal.</summary>
	public string GetSha256Fingerprint() {
		return Hex(SHA256.Create().ComputeHash(encoded));
	}

	/// <summary>The RSA public key, PEM, lines ending in CRLF.</summary>
	public string P() {
		string text = Convert.ToBase64String(new X509Certificate2(encoded).GetPublicKey());
		StringBuilder pem = new StringBuilder("-----BEGIN RSA PUBLIC KEY-----\r\n");
		for (int i = 0; i < text.Length; i += 64) {
			pem.Append(text.Substring(i, Math.Min(64, text.Length - i))).Append("\r\n");
		}
		return pem.Append("-----END RSA PUBLIC KEY-----\r\n").ToString();
	}

	private static string Hex(byte[] data) {
		return BitConverter.ToString(data).Replace("-", "");
	}

}
}
