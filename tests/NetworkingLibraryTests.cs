using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Networking;
using Xunit;

namespace Tests
{
    /// <summary>The component library (007_Codec/src/App/Networking): known vectors through its own hash and cipher classes.</summary>
    public class NetworkingLibraryTests
    {
        static string Hex(byte[] data) { return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant(); }

        static byte[] Bytes(string hex)
        {
            byte[] r = new byte[hex.Length / 2];
            for (int i = 0; i < r.Length; i++) r[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return r;
        }

        [Fact]
        public void HashesGiveTheStandardDigestsOfAbc()
        {
            byte[] abc = Encoding.ASCII.GetBytes("abc");
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Hex(new Sha256Hash().ComputeHash(abc)));
            Assert.Equal("23097d223405d8228642a477bda255b32aadbce4bda0b3f7e36c9da7", Hex(new Sha224Hash().ComputeHash(abc)));
            Assert.Equal("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f", Hex(new Sha512Hash().ComputeHash(abc)));
            Assert.Equal("cb00753f45a35e8bb5a03d699ac65007272c32ab0eded1631a8b605a43ff5bed8086072ba1e7cc2358baeca134c825a7", Hex(new Sha384Hash().ComputeHash(abc)));
        }

        [Fact]
        public void HashCarriesStateAcrossBlocksAndResets()
        {
            // 1,000,000 'a' in uneven pieces cross many 64-byte block edges.
            var hash = new Sha256Hash();
            byte[] piece = Encoding.ASCII.GetBytes(new string('a', 997));
            int left = 1000000;
            while (left > 0) { int n = Math.Min(left, piece.Length); hash.TransformBlock(piece, 0, n, null, 0); left -= n; }
            hash.TransformFinalBlock(new byte[0], 0, 0);
            Assert.Equal("cdc76e5c9914fb9281a1c7e284d73e67f1809a48a497200e046d39ccc7112cd0", Hex(hash.Hash));
            Assert.Equal("e3b0c44298fc1c149afbf4c8996fb92427ae41e4649b934ca495991b7852b855", Hex(hash.ComputeHash(new byte[0])));
        }

        [Fact]
        public void Crc32GivesTheCheckValue()
        {
            var crc = new Crc32Hash();
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            crc.UpdateBlock(data, 0, 4);
            for (int i = 4; i < data.Length; i++) crc.UpdateByte(data[i]);
            Assert.Equal(0xCBF43926L, crc.GetChecksum());
        }

        [Fact]
        public void DesEncryptsTheKnownBlockAndRoundTripsInEveryMode()
        {
            byte[] key = Bytes("133457799bbcdff1");
            var ecb = new DesEncryptor(key, null, CipherMode.ECB, PaddingMode.None, 64);
            Assert.Equal("85e813540f0ab405", Hex(ecb.TransformFinalBlock(Bytes("0123456789abcdef"), 0, 8)));

            byte[] iv = Bytes("1234567890abcdef");
            byte[] plain = Encoding.ASCII.GetBytes("Now is the time for all good men");
            foreach (CipherMode mode in new[] { CipherMode.ECB, CipherMode.CBC, CipherMode.CFB, CipherMode.OFB })
            {
                byte[] cipher = new DesEncryptor(key, iv, mode, PaddingMode.PKCS7, 64).TransformFinalBlock(plain, 0, plain.Length);
                Assert.Equal(plain.Length + 8, cipher.Length);
                Assert.Equal(plain, new DesDecryptor(key, iv, mode, PaddingMode.PKCS7, 64).TransformFinalBlock(cipher, 0, cipher.Length));
            }
            // CBC against the framework's DES.
            byte[] expected;
            using (var des = DES.Create()) { des.Mode = CipherMode.CBC; des.Padding = PaddingMode.PKCS7; expected = des.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length); }
            Assert.Equal(Hex(expected), Hex(new DesEncryptor(key, iv, CipherMode.CBC, PaddingMode.PKCS7, 64).TransformFinalBlock(plain, 0, plain.Length)));
        }

        [Fact]
        public void AesGivesTheFips197BlocksAndRoundTrips()
        {
            using (SymmetricAlgorithm aes = new AesCore())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                byte[] block = Bytes("00112233445566778899aabbccddeeff");
                Assert.Equal("69c4e0d86a7b0430d8cdb78070b4c55a", Hex(aes.CreateEncryptor(Bytes("000102030405060708090a0b0c0d0e0f"), null).TransformFinalBlock(block, 0, 16)));
                byte[] key256 = Bytes("000102030405060708090a0b0c0d0e0f101112131415161718191a1b1c1d1e1f");
                Assert.Equal("8ea2b7ca516745bfeafc49904b496089", Hex(aes.CreateEncryptor(key256, null).TransformFinalBlock(block, 0, 16)));
                Assert.Equal(block, aes.CreateDecryptor(key256, null).TransformFinalBlock(Bytes("8ea2b7ca516745bfeafc49904b496089"), 0, 16));

                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.GenerateKey();
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes("A buffer that spans more than two AES blocks.");
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                Assert.Equal(48, cipher.Length);
                Assert.Equal(plain, aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        [Fact]
        public void DesDecryptorRejectsBadPadding()
        {
            byte[] key = Bytes("133457799bbcdff1");
            byte[] cipher = new DesEncryptor(key, null, CipherMode.ECB, PaddingMode.None, 64).TransformFinalBlock(Encoding.ASCII.GetBytes("ABCDEFG\u0009"), 0, 8);
            Assert.Throws<CryptographicException>(() => new DesDecryptor(key, null, CipherMode.ECB, PaddingMode.PKCS7, 64).TransformFinalBlock(cipher, 0, 8));
        }

        [Fact]
        public void AesGcmGivesTheStandardCipherTextAndTag()
        {
            // GCM test case 2 (zero key, IV and block) through the provider's "aes-gcm".
            var gcm = (AuthenticatedCipherBase)CryptoProviderBase.GetProvider().CreateSymmetricAlgorithm("aes-gcm");
            gcm.SetTagSize(128);
            var encryptor = (CipherTransform)gcm.CreateEncryptor(new byte[16], new byte[12]);
            Assert.Equal("0388dace60b6a392f328c2b971b2fe78", Hex(encryptor.TransformFinalBlock(new byte[16], 0, 16)));
            Assert.Equal("ab6e47d42cec13bdf53a67b21257bddf", Hex(encryptor.GetTag()));
            gcm.SetTag(Bytes("ab6e47d42cec13bdf53a67b21257bddf"));
            Assert.Equal(new byte[16], gcm.CreateDecryptor(new byte[16], new byte[12]).TransformFinalBlock(Bytes("0388dace60b6a392f328c2b971b2fe78"), 0, 16));
            gcm.SetTag(new byte[16]);
            Assert.Throws<CryptoException>(() => gcm.CreateDecryptor(new byte[16], new byte[12]).TransformFinalBlock(Bytes("0388dace60b6a392f328c2b971b2fe78"), 0, 16));
        }

        [Fact]
        public void PlatformProviderListsTheHashesItCreates()
        {
            CryptoProviderBase platform = CryptoProviderBase.CreateProviderById(3);
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Hex(platform.CreateHashAlgorithm("sha1").ComputeHash(Encoding.ASCII.GetBytes("abc"))));
            Assert.Contains("sha1", platform.GetHashNames().Cast<string>());
            Assert.Contains("sha256", platform.GetAllHashNames().Cast<string>());
        }

        [Fact]
        public void BerValuesEncodeAndDecodeTheirKnownBytes()
        {
            Assert.Equal("02020080", Hex(new IntegerValue { integerValue = 128 }.GetValueBytes()));
            var number = new IntegerValue();
            number.DecodeComplete(Bytes("0202ff7f"));
            Assert.Equal(-129, number.integerValue);
            var algorithm = new AlgorithmIdentifierAsn1();
            algorithm.Oid.Value = "1.2.840.113549.1.1.11";
            Assert.Equal("300d06092a864886f70d01010b0500", Hex(algorithm.GetValueBytes()));
            var decoded = new AlgorithmIdentifierAsn1();
            decoded.DecodeComplete(Bytes("300d06092a864886f70d01010b0500"));
            Assert.Equal("1.2.840.113549.1.1.11", decoded.Oid.Value);
            Assert.Throws<CryptoException>(() => new IntegerValue().DecodeComplete(Bytes("0402")));
        }

        [Fact]
        public void BerReaderReadsADefiniteValueAfterAnIndefiniteOne()
        {
            // A constructed OCTET STRING of indefinite length ("A"), then a definite one ("B").
            var codec = new BerCodec(Bytes("24800401410000040142"));
            Assert.Equal("41", Hex(codec.ReadContent()));
            Assert.Equal("42", Hex(codec.ReadContent()));
        }

        [Fact]
        public void PacketStringWithANegativeLengthIsRefusedAsTooShort()
        {
            // A length prefix with the top bit set (ffff fffe) reads as -2.
            var packet = new PacketBuffer(Bytes("fffffffe6869"));
            Assert.Equal("Packet too short.", Assert.Throws<CryptoException>(() => packet.ReadString()).Message);
        }

        [Fact]
        public void ObjectIdentifierUnderArcTwoKeepsItsSecondArc()
        {
            // 2.100.3: the ASN.1 classes decode it, and the BER codec encodes and decodes it.
            var decoded = new AlgorithmIdentifierAsn1();
            decoded.DecodeComplete(Bytes("300706038134030500"));
            Assert.Equal("2.100.3", decoded.Oid.Value);
            var codec = new BerCodec();
            codec.WriteObjectIdentifier("2.100.3");
            Assert.Equal("0603813403", Hex(codec.GetEncodedBytes()));
            Assert.Equal("2.100.3", new BerCodec(Bytes("0603813403")).ReadObjectIdentifierText());
        }

        sealed class XmlEvents : ParseListener
        {
            internal readonly StringBuilder Log = new StringBuilder();
            public void V(string text) { Log.Append("text:" + text + ";"); }
            public void C(string namespaceUri, string localName, string qualifiedName, bool isEmpty) { Log.Append("open:" + qualifiedName + (isEmpty ? "/" : "") + ";"); }
            public void U(string namespaceUri, string localName, string qualifiedName, bool isEmpty) { Log.Append("close:" + qualifiedName + ";"); }
            public void G(int code, string message) { }
            public void n(string prefix, string uri) { }
            public void J(string uri) { }
            public void x(string text) { }
            public void J(string name, string[] value) { }
            public void u(string text) { }
            public void Q(string text) { }
            public void f(string kind, string content) { }
            public void B(string text) { }
        }

        [Fact]
        public void XmlParserReportsElementsAndTextAndBuildsTheTree()
        {
            var events = new XmlEvents();
            var parser = new MarkupParser(events, new object());
            parser.SetBuildDom(true);
            parser.SetConfigString("<r a=\"1\"><n>A &amp; B</n><e/></r>");
            Assert.Equal("open:r;open:n;text:A ;text:&;text: B;close:n;open:e/;close:e;close:r;", events.Log.ToString());
            Assert.Equal("A & B", parser.SelectNode("/r/n").GetText());
            Assert.True(parser.NavigateToNode("/r"));
            Assert.Equal("1", parser.GetAttributeValue("a"));
        }

        [Fact]
        public void XmlParserDecodesAnEntityInAnUnquotedValue()
        {
            // Unquoted values (HTML style), one with an entity ended by a character other than ';'.
            var parser = new MarkupParser(new XmlEvents(), new object());
            parser.SetBuildDom(true);
            parser.SetConfigString("<r a=x&amp,y b=p&lt;q></r>");
            Assert.True(parser.NavigateToNode("/r"));
            Assert.Equal("x&,y", parser.GetAttributeValue("a"));
            Assert.Equal("p<q", parser.GetAttributeValue("b"));
        }

        [Fact]
        public void XmlParserDecodesACharacterReferenceAboveTheBasicPlane()
        {
            var parser = new MarkupParser(new XmlEvents(), new object());
            parser.SetBuildDom(true);
            parser.SetConfigString("<r><n>&#x1F600;&#128512;</n></r>");
            Assert.Equal("\uD83D\uDE00\uD83D\uDE00", parser.SelectNode("/r/n").GetText());
        }

        sealed class SyslogEvents : ISyslogEvents
        {
            internal readonly System.Threading.ManualResetEvent Received = new System.Threading.ManualResetEvent(false);
            internal string Packet;
            public void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
            {
                Packet = facilityCode + "/" + severityCode + "/" + conforms + "/" + sourceAddress + "/" + message;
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

        [Fact]
        public void SyslogLineGoesOverLoopbackUdp()
        {
            var events = new SyslogEvents();
            var listener = new SyslogClient(events, new object());
            listener.SetLocalHost("127.0.0.1");
            listener.SetLocalPort(0);
            listener.SetActive(true);
            var sender = new SyslogClient(null, new object());
            try
            {
                sender.SetRemoteHost("127.0.0.1");
                sender.SetLocalPort(0);
                sender.SetRemotePort(listener.GetLocalPort());
                sender.SendMessage(16, 3, "[ERROR] server stopped");
                Assert.True(events.Received.WaitOne(5000));
                Assert.Equal("16/3/True/127.0.0.1/[ERROR] server stopped", events.Packet);
            }
            finally
            {
                sender.SetActive(false);
                listener.SetActive(false);
            }
        }

        [Fact]
        public void SyslogLineGoesToTheBroadcastAddressWrittenAsOneNumber()
        {
            // 4294967295 is 255.255.255.255: the socket needs the broadcast option to send there.
            var sender = new SyslogClient(null, new object());
            try
            {
                sender.SetRemoteHost("4294967295");
                sender.SetLocalPort(0);
                sender.SetRemotePort(9);
                sender.SendMessage(16, 6, "broadcast");
            }
            finally
            {
                sender.SetActive(false);
            }
        }

        [Fact]
        public void TimeToLiveSetBeforeActivationReachesTheSocket()
        {
            var client = new SyslogClient(null, new object());
            client.SetLocalPort(0);
            client.SetTimeToLive(17);
            client.SetActive(true);
            try
            {
                Assert.Equal(17, client.GetSynchronizeEvents());
            }
            finally
            {
                client.SetActive(false);
            }
        }

        [Fact]
        public void DigestResponseReadsAnUnquotedLastParameter()
        {
            // RFC 7616 lets algorithm be a bare token, here the last one: without qop the response
            // is MD5(MD5(user:realm:password):nonce:MD5(method:uri)).
            var digest = new DigestChallenge();
            digest.SetCredentials("Mufasa", "Circle Of Life");
            digest.SetRequest("GET", "/dir/index.html", null);
            digest.ParseChallenge("Digest realm=\"testrealm@host.com\", nonce=\"dcd98b7102dd2f0e8b11d0f600bfb0c093\", algorithm=MD5");
            Func<string, string> md5 = text => Hex(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(text)));
            string response = md5(md5("Mufasa:testrealm@host.com:Circle Of Life") + ":dcd98b7102dd2f0e8b11d0f600bfb0c093:" + md5("GET:/dir/index.html"));
            string header = digest.BuildAuthorizationHeader();
            Assert.Contains("algorithm=\"MD5\"", header);
            Assert.Contains("response=\"" + response + "\"", header);
        }

        [Fact]
        public void SelfSignedCertificateIsBuiltSignedAndReadBack()
        {
            byte[] pfx = KeyUtils.BuildCertificate("CN=Test Connector, O=Example", 5, "pw", 0, 1024, null, null, null, 0, "test", "");
            var certificate = new Certificate(3, pfx, "pw", "*");
            Assert.Equal("CN=Test Connector, O=Example", certificate.GetSubjectName());
            Assert.Equal(certificate.GetSubjectName(), certificate.GetIdentifier());
            Assert.True(certificate.IsPrivateKeyAvailable());
            var parsed = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.GetCertificateBytes());
            parsed.Verify(parsed.GetPublicKey());
            var again = new Certificate(Encoding.ASCII.GetBytes(KeyUtils.ExportToPem(certificate, false)));
            Assert.Equal(certificate.GetCertificateBytes(), again.GetCertificateBytes());
            Assert.False(again.IsPrivateKeyAvailable());
            Assert.Throws<CryptoException>(() => new Certificate(3, pfx, "wrong", "*"));
        }

        [Fact]
        public void CurveSignaturesAndSharedSecretsWork()
        {
            // RFC 8032 Ed25519 test 1 (empty message) through the library's message signing.
            var ed = new CurveKeyPair { CurveId = 3, PrivateSeed = Bytes("9d61b19deffd5a60ba844af492ec2cc44449c5697b326919703bac031cae7f60"), PublicKey = Bytes("d75a980182b10ab7d54bfed3c964073a0ee172f3daa62325af021a68f707511a") };
            byte[] signature = CryptoHelpers.SignMessage(ed, new byte[0], "");
            Assert.Equal("e5564300c360ac729086e2cc806e828a84877f1eb8e5d974d873e065224901555fb8821590a33bacc61e39701cf9b46bd25bf5f0595bbe24655141438e7a100b", Hex(signature));
            Assert.True(CryptoHelpers.VerifyMessage(ed, signature, new byte[0], ""));
            Assert.False(CryptoHelpers.VerifyMessage(ed, signature, new byte[1], ""));

            // P-256: a new key signs and verifies; two keys agree on one secret.
            var a = (CurveKeyPair)CryptoHelpers.GenerateEcdhKey(256);
            var b = (CurveKeyPair)CryptoHelpers.GenerateEcdhKey(256);
            byte[] data = Encoding.ASCII.GetBytes("syslog");
            byte[] ecdsa = CryptoHelpers.SignMessage(a, data, "SHA256");
            Assert.Equal(64, ecdsa.Length);
            Assert.True(CryptoHelpers.VerifyMessage(a, ecdsa, data, "SHA256"));
            Assert.False(CryptoHelpers.VerifyMessage(b, ecdsa, data, "SHA256"));
            Assert.Equal(CryptoHelpers.ComputeSharedSecret(a, b), CryptoHelpers.ComputeSharedSecret(b, a));
        }

        [Fact]
        public void RsaPublicExportHoldsNoPrivateValues()
        {
            var rsa = new PaddedRsa();
            RSAParameters exported = rsa.ExportParameters(false);
            Assert.Equal(128, exported.Modulus.Length);
            Assert.Null(exported.P);
            Assert.Null(exported.InverseQ);
            Assert.Null(exported.D);
        }

        static string Transcode(int format, bool encode, string input)
        {
            string output = Encoding.ASCII.GetString(Transcode(format, encode, Encoding.ASCII.GetBytes(input)));
            return encode ? output.Trim() : output;
        }

        static byte[] Transcode(int format, bool encode, byte[] input)
        {
            var transcoder = new Transcoder(null, new object());
            transcoder.SetFormat(format);
            if (encode) { transcoder.WriteBytes(input); transcoder.Encode(); return transcoder.GetData(); }
            transcoder.SetData(input, 0, input.Length);
            transcoder.Decode();
            return transcoder.GetResult();
        }

        [Fact]
        public void TranscoderEncodesAndDecodesBase64AndHex()
        {
            Assert.Equal("Zm9vYmFy", Transcode(1, true, "foobar"));
            Assert.Equal("fooba", Transcode(1, false, "Zm9vYmE="));
            Assert.Equal("666f6f", Transcode(8, true, "foo").ToLowerInvariant());
            Assert.Equal("foo", Transcode(8, false, "666F6F"));
        }

        [Fact]
        public void TranscoderDecodesABareAmpersandPaddingOnlyBase32AndEmptyUuData()
        {
            Assert.Equal("a & b", Transcode(9, false, "a & b"));
            Assert.Equal("", Transcode(13, false, "========"));
            Assert.Equal("Protocol error.", Assert.Throws<CryptoException>(() => Transcode(0, false, "")).Message);
        }

        [Fact]
        public void TranscoderDecodesUtf7Runs()
        {
            // A run ends at '-'; "+-" is the '+' itself.
            Assert.Equal("Hi abc! 1+1", Transcode(12, false, "Hi +AGEAYgBj-! 1+-1"));
        }

        [Fact]
        public void TranscoderConvertsAUtf8CharacterSplitAcrossReads()
        {
            // 2047 ASCII letters put the two bytes of the last character on either side of a 2048-byte read.
            string text = new string('a', 2047) + "\u00e9";
            byte[] utf8 = Encoding.UTF8.GetBytes(text);
            Assert.Equal(Encoding.Default.GetBytes(text), Transcode(11, false, utf8));
            Assert.Equal(utf8, Transcode(11, true, Encoding.Default.GetBytes(text)));
        }

        [Fact]
        public void DatesEndingInAZoneNameGiveThatZonesTime()
        {
            Assert.Equal(new DateTime(2019, 1, 1, 10, 0, 0), DateTimeUtil.ParseDateWithZones("Tue, 1 Jan 2019 10:00:00 Z", false).ToUniversalTime());
            Assert.Equal(new DateTime(2019, 1, 1, 0, 0, 0), DateTimeUtil.ParseDateWithZones("Tue, 1 Jan 2019 10:00:00 EAST", false).ToUniversalTime());
        }

        [Fact]
        public void PemAndOpenSshKeysLoadWithACertificateMadeForThem()
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var generator = new Org.BouncyCastle.Crypto.Generators.ECKeyPairGenerator();
            generator.Init(new Org.BouncyCastle.Crypto.Parameters.ECKeyGenerationParameters(new Org.BouncyCastle.Asn1.DerObjectIdentifier("1.2.840.10045.3.1.7"), random));
            byte[] sec1 = Org.BouncyCastle.Pkcs.PrivateKeyInfoFactory.CreatePrivateKeyInfo(generator.GenerateKeyPair().Private).ParsePrivateKey().GetDerEncoded();
            var ec = new Certificate(7, ByteUtil.ToPem(sec1, "EC PRIVATE KEY"), "", "*");
            Assert.True(ec.IsPrivateKeyAvailable());
            Assert.Equal("IdEcPublicKey", ec.GetPublicKeyAlgorithm());
            Assert.StartsWith("CN=pem_key_", ec.GetSubjectName());

            var ed = new Org.BouncyCastle.Crypto.Parameters.Ed25519PrivateKeyParameters(random);
            byte[] openSsh = Org.BouncyCastle.Crypto.Utilities.OpenSshPrivateKeyUtilities.EncodePrivateKey(ed);
            var edCertificate = new Certificate(7, ByteUtil.ToPem(openSsh, "OPENSSH PRIVATE KEY"), "", "*");
            Assert.True(edCertificate.IsPrivateKeyAvailable());
            Assert.Equal("EdDSA", edCertificate.GetPublicKeyAlgorithm());
            Assert.Throws<CryptoException>(() => new Certificate(7, Encoding.ASCII.GetBytes("-----BEGIN RSA PRIVATE KEY-----\nAAAA\n-----END RSA PRIVATE KEY-----\n"), "", "*"));
        }
    }
}
