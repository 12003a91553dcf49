using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
	public class CodecTests
	{
		static byte[] Hex(string hex)
		{
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return bytes;
		}

		[Fact]
		public void XteaEncryptsTheKnownVectorAndDecryptsItBack()
		{
			// Published XTEA vector: 32 cycles, key 00..0f, plaintext "ABCDEFGH".
			Codec.XteaAlgorithm xtea = new Codec.XteaAlgorithm();
			xtea.bg = 32;
			xtea.bh = 1;
			xtea.Mode = CipherMode.ECB;
			byte[] key = Hex("000102030405060708090a0b0c0d0e0f");
			byte[] cipher = xtea.CreateEncryptor(key, new byte[8]).TransformFinalBlock(Hex("4142434445464748"), 0, 8);
			Assert.Equal(Hex("497df3d072612cb5"), cipher);
			Assert.Equal(Hex("4142434445464748"), xtea.CreateDecryptor(key, new byte[8]).TransformFinalBlock(cipher, 0, 8));
		}

		[Fact]
		public void TeaEncryptsTheKnownVectorAndDecryptsItBack()
		{
			// Published TEA vector: 32 cycles, zero key, zero block.
			Codec.CbcCipher tea = new Codec.CbcCipher();
			tea.bg = 32;
			tea.Mode = CipherMode.ECB;
			byte[] cipher = tea.CreateEncryptor(new byte[16], new byte[8]).TransformFinalBlock(new byte[8], 0, 8);
			Assert.Equal(Hex("41ea3a0a94baa940"), cipher);
			Assert.Equal(new byte[8], tea.CreateDecryptor(new byte[16], new byte[8]).TransformFinalBlock(cipher, 0, 8));
		}

		[Fact]
		public void XxteaEncryptsAWideBlockAndDecryptsItBack()
		{
			// A 16-byte block (the IV length sets the block size); expected value from the published algorithm.
			Codec.TeaCryptoService xxtea = new Codec.TeaCryptoService();
			xxtea.Mode = CipherMode.ECB;
			byte[] key = Hex("000102030405060708090a0b0c0d0e0f");
			byte[] plain = Hex("101112131415161718191a1b1c1d1e1f");
			byte[] cipher = xxtea.CreateEncryptor(key, new byte[16]).TransformFinalBlock(plain, 0, 16);
			Assert.Equal(Hex("0319c12d4ce73791f02818267c86c54f"), cipher);
			Assert.Equal(plain, xxtea.CreateDecryptor(key, new byte[16]).TransformFinalBlock(cipher, 0, 16));
		}

		[Fact]
		public void XteaDefaultsRoundTripInCbc()
		{
			// The defaults (64 cycles, variant 0, CBC) with a generated key and IV.
			Codec.XteaAlgorithm xtea = new Codec.XteaAlgorithm();
			xtea.GenerateKey();
			xtea.GenerateIV();
			byte[] plain = Hex("00112233445566778899aabbccddeeff");
			byte[] cipher = xtea.CreateEncryptor(xtea.Key, xtea.IV).TransformFinalBlock(plain, 0, 16);
			Assert.NotEqual(plain, cipher);
			Assert.Equal(cipher.Length, 16);
			Assert.Equal(plain, xtea.CreateDecryptor(xtea.Key, xtea.IV).TransformFinalBlock(cipher, 0, 16));
		}

		[Fact]
		public void Keccak512HashesTheEmptyVectorAndLongInputInPieces()
		{
			Codec.WideHash512 keccak = new Codec.WideHash512();
			Assert.Equal(Hex("0eab42de4c3ceb9235fc91acffe746b29c29a8c366b7c60e4e67c466f36a4304c00fa9caf9d87976ba469bcbe06713b435f091ef2769fb160cdab33d3670680e"), keccak.ComputeHash(new byte[0]));
			// 300 bytes fed in uneven pieces (partial block, several blocks, tail) against BouncyCastle's Keccak-512.
			byte[] data = new byte[300];
			for (int i = 0; i < data.Length; i++) data[i] = (byte)(i * 7);
			keccak.Initialize();
			keccak.TransformBlock(data, 0, 10, null, 0);
			keccak.TransformBlock(data, 10, 170, null, 0);
			keccak.TransformFinalBlock(data, 180, 120);
			Org.BouncyCastle.Crypto.Digests.KeccakDigest reference = new Org.BouncyCastle.Crypto.Digests.KeccakDigest(512);
			reference.BlockUpdate(data, 0, data.Length);
			byte[] expected = new byte[64];
			reference.DoFinal(expected, 0);
			Assert.Equal(expected, keccak.Hash);
		}

		[Fact]
		public void Sha1DigestHashesAsSystemSha1FromANewInstance()
		{
			// A new instance, with no Initialize call before the first hash.
			byte[] data = System.Text.Encoding.ASCII.GetBytes("abc");
			Assert.Equal(SHA1.Create().ComputeHash(data), new Codec.Sha1Digest().ComputeHash(data));
		}

		[Fact]
		public void Utf7RunLeftOpenAtTheEndIsStillDecoded()
		{
			// The closing '-' of the last run is left off.
			App.Networking.Transcoder transcoder = new App.Networking.Transcoder(null, new object());
			transcoder.SetFormat(12);
			byte[] input = System.Text.Encoding.ASCII.GetBytes("Hi +AGEAYgBj");
			transcoder.SetData(input, 0, input.Length);
			transcoder.Decode();
			Assert.Equal("Hi abc", System.Text.Encoding.ASCII.GetString(transcoder.GetResult()));
		}

		[Fact]
		public void PasswordDialogOpensAndGivesBackWhatIsTyped()
		{
			using (Codec.PasswordDialog dialog = new Codec.PasswordDialog())
			{
				dialog.Show();
				Assert.True(dialog.Visible);
				TextBox password = dialog.Controls.OfType<TextBox>().Single(box => box.PasswordChar == '*');
				TextBox user = dialog.Controls.OfType<TextBox>().Single(box => box != password);
				user.Text = @"CORP\jsmith";
				password.Text = "secret";
				Assert.Equal(@"CORP\jsmith", dialog.EnteredText());
				Assert.Equal("secret", dialog.EnteredPassword());
				Assert.Equal(DialogResult.OK, ((Button)dialog.AcceptButton).DialogResult);
				dialog.Close();
			}
		}
	}
}
