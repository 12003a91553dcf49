using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using App.Networking;

namespace Networking
{
	/// <summary>
	/// Uses the component library as a caller would: hashes a buffer (SHA-256/512, CRC-32), encrypts
	/// and decrypts it (AES, DES), parses an XML document, builds and signs a self-signed certificate
	/// and reads it back, sends a syslog line over loopback UDP and receives it, and fetches a page
	/// from a local server with HTTP Digest authentication.
	/// Usage: Networking [file]   (without a file a fixed text is used)
	///        Networking ssh host port user keyfile command [key password]   (runs the command over SSH)
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if ((args.Length == 6 || args.Length == 7) && args[0] == "ssh")
			{
				// SSH: runs a command on a server (e.g. the loopback OpenSSH server of .ci/run).
				Console.Write(SshSession.Run(args[1], int.Parse(args[2]), args[3], File.ReadAllBytes(args[4]), args[5], args.Length == 7 ? args[6] : ""));
				return 0;
			}
			byte[] data = args.Length > 0 ? File.ReadAllBytes(args[0]) : Encoding.UTF8.GetBytes("The quick brown fox jumps over the lazy dog");
			Console.WriteLine("bytes:   " + data.Length);
			Console.WriteLine("sha256:  " + Hex(new Sha256Hash().ComputeHash(data)));
			Console.WriteLine("sha512:  " + Hex(new Sha512Hash().ComputeHash(data)));
			var crc = new Crc32Hash();
			crc.UpdateBlock(data, 0, data.Length);
			Console.WriteLine("crc32:   " + crc.GetChecksum().ToString("x8"));

			using (SymmetricAlgorithm aes = new AesCore())
			{
				aes.GenerateKey();
				aes.GenerateIV();
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
				Console.WriteLine("aes:     " + cipher.Length + " bytes encrypted, round trip " + (Hex(plain) == Hex(data) ? "ok" : "FAILED"));
				if (Hex(plain) != Hex(data)) return 1;
			}

			byte[] key = new byte[8], iv = new byte[8];
			RandomNumberGenerator.Create().GetBytes(key);
			RandomNumberGenerator.Create().GetBytes(iv);
			byte[] desCipher = new DesEncryptor(key, iv, CipherMode.CBC, PaddingMode.PKCS7, 64).TransformFinalBlock(data, 0, data.Length);
			byte[] desPlain = new DesDecryptor(key, iv, CipherMode.CBC, PaddingMode.PKCS7, 64).TransformFinalBlock(desCipher, 0, desCipher.Length);
			Console.WriteLine("des:     " + desCipher.Length + " bytes encrypted, round trip " + (Hex(desPlain) == Hex(data) ? "ok" : "FAILED"));
			if (Hex(desPlain) != Hex(data)) return 1;

			// XML: the parser builds the tree; an XPath selects a node.
			var parser = new MarkupParser(null, new object());
			parser.SetBuildDom(true);
			parser.SetConfigString("<?xml version=\"1.0\"?><QBXML><QBXMLMsgsRs><CustomerQueryRs statusCode=\"0\"><Name>Acme</Name></CustomerQueryRs></QBXMLMsgsRs></QBXML>");
			XmlNode name = parser.SelectNode("/QBXML/QBXMLMsgsRs/CustomerQueryRs/Name");
			Console.WriteLine("xml:     " + name.GetLocalName() + " = " + name.GetText());

			// Transcoder: base64 (format 1) of the buffer, decoded back.
			var transcoder = new Transcoder(null, new object());
			transcoder.SetFormat(1);
			transcoder.WriteBytes(data);
			transcoder.Encode();
			string base64 = Encoding.ASCII.GetString(transcoder.GetData());
			transcoder.SetData(transcoder.GetData(), 0, transcoder.GetData().Length);
			transcoder.Decode();
			Console.WriteLine("base64:  " + base64.Trim() + ", round trip " + (Hex(transcoder.GetResult()) == Hex(data) ? "ok" : "FAILED"));

			// Certificate: built and signed (self-signed, PKCS#12), then read back through Certificate.
			byte[] pfx = KeyUtils.BuildCertificate("CN=Networking Example, O=Example", 7, "secret", 0, 2048, null, null, null, 0, "example", "");
			var certificate = new Certificate(3, pfx, "secret", "*");
			Console.WriteLine("cert:    " + certificate.GetSubjectName() + ", issuer " + certificate.GetIdentifier() + ", valid to " + certificate.GetValidTo() + ", private key " + certificate.IsPrivateKeyAvailable());

			// Syslog: one client listens on a loopback port, another sends a line to it.
			var sink = new SyslogSink();
			var listener = new SyslogClient(sink, new object());
			listener.SetLocalHost("127.0.0.1");
			listener.SetLocalPort(0);
			listener.SetActive(true);
			var sender = new SyslogClient(null, new object());
			sender.SetLocalHost("127.0.0.1");
			sender.SetLocalPort(0);
			sender.SetRemoteHost("127.0.0.1");
			sender.SetRemotePort(listener.GetLocalPort());
			sender.SendMessage(16, 6, "connector started");
			bool received = sink.Received.WaitOne(5000);
			Console.WriteLine("syslog:  " + (received ? sink.Text : "nothing received"));
			sender.SetActive(false);
			listener.SetActive(false);
			if (!received) return 1;

			// HTTP Digest: a page from a local server that asks for Digest authentication.
			Console.WriteLine("digest:  " + DigestFetch.Run("Mufasa", "Circle Of Life"));
			return 0;
		}

		private sealed class SyslogSink : ISyslogEvents
		{
			internal readonly System.Threading.ManualResetEvent Received = new System.Threading.ManualResetEvent(false);
			internal string Text;

			public void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
			{
				Text = facility + "/" + severity + " from " + sourceAddress + ": " + message;
				Received.Set();
			}

			public void FireError(int errorCode, string description) { }
			public void FireConnected(string remoteAddress, int remotePort, int statusCode, string description) { }
			public void FireDisconnected(string remoteAddress, int remotePort, int statusCode, string description) { }
			public void FireConnectionStatus(string connectionEvent, int statusCode, string description) { }
			public void FireSSLServerAuthentication(string remoteAddress, int remotePort, byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) { }
			public void FireSSLClientAuthentication(string remoteAddress, int remotePort, byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) { }
			public void FireSSLStatus(string remoteAddress, int remotePort, string message) { }
		}

		private static string Hex(byte[] data)
		{
			return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant();
		}
	}
}
