using System;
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
    }
}
