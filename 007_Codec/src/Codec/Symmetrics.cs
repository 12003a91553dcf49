/*
 * Implements a SymmetricAlgorithm-style cipher whose only legal key is 128 bits and only legal
 * block is 64 bits, defaulting to CBC mode, no padding and 64 rounds. CreateEncryptor and
 * CreateDecryptor pass the key, IV, mode, padding and round count to transform classes. Those
 * classes load the key into four 32-bit words and hand each block to StringDecoder2 for encryption
 * or decryption.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;

namespace Codec
{
	internal class SymmetricCipher : SymmetricBase
	{
		public SymmetricCipher()
		{
			this.Rounds = 0;
			System.Array array = new KeySizes[1];
			((KeySizes[])array)[0] = new KeySizes(128, 128, 0);
			this.LegalKeySizesValue = (KeySizes[])array;
			array = new KeySizes[1];
			((KeySizes[])array)[0] = new KeySizes(64, 64, 0);
			this.LegalBlockSizesValue = (array as KeySizes[]);
			// Rounds is overwritten here, so 64 rather than 0 reaches every transform this
			// instance creates.
			this.Rounds = 64;
			this.BlockSizeValue = 64;
			this.FeedbackSizeValue = 64;
			this.KeySizeValue = 128;
			this.ModeValue = CipherMode.CBC;
			this.PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// 128 / 8 gives 16 key bytes, matching the single legal key size.
			this.SetKey(KeyBytes.Generate(this.KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			// FeedbackSizeValue is 64, so the IV is 8 bytes, one block.
			this.SetIV(KeyBytes.Generate(this.FeedbackSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new CipherDecryptor(rgbKey, rgbIV, this.ModeValue, this.PaddingValue, this.Rounds);
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new CipherEncryptor(rgbKey, rgbIV, this.ModeValue, this.PaddingValue, this.Rounds);
		}

		static SymmetricCipher()
		{
			StaticInitializer.Initialize();
		}

		internal static void ApplyPasswordMask<T0>(T0 textBox, bool usePasswordChar, char code1, short code2)
			where T0 : System.Windows.Forms.TextBox
		{
			// The text box is left unchanged unless code2 ^ code1 equals 39.
			if (((code2 ^ code1) - 39) == 0)
			{
				textBox.UseSystemPasswordChar = usePasswordChar;
			}
		}
	}

	internal sealed class CipherEncryptor : EncryptorBase
	{
		internal CipherEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds) : base(iv, 8, 8, mode, padding)
		{
			// Sixteen key bytes fill the four uint words; the field default of 32 rounds is then
			// replaced by the caller's value.
			StringDecoder2.LoadKey(key, this.keyWords);
			this.rounds = rounds;
			this.MultiBlock = true;
			this.Reusable = true;
		}

		protected override void EncryptBlock()
		{
			StringDecoder2.Encrypt(this.Block, this.keyWords, this.rounds);
		}

		static CipherEncryptor()
		{
			StaticInitializer.Initialize();
		}

		private uint[] keyWords = new uint[4];

		/// <summary>
		/// This default holds only until the constructor assigns the rounds it is given.
		/// </summary>
		private int rounds = 32;

		internal sealed class CipherParams
		{
			internal CipherParams()
			{
			}

			internal ushort Length;

			internal byte[] Data;
		}
	}

	internal sealed class CipherDecryptor : DecryptorBase
	{
		private uint[] keyWords;

		private CipherSettings.KeyConfig config;

		internal CipherDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds) : base(iv, 8, 8, mode, padding)
		{
			this.keyWords = new uint[4];
			this.config.Rounds = 32;
			StringDecoder2.LoadKey(key, this.keyWords);
			// This replaces the 32 set two lines above, so the caller's round count is the one
			// used.
			this.config.Rounds = rounds;
			this.MultiBlock = true;
			this.Reusable = true;
		}

		protected override void DecryptBlock()
		{
			// CFB and OFB use the block cipher only to produce a keystream, so decryption runs the
			// forward Encrypt; every other mode runs Decrypt.
			bool useDecryption = this.Mode != CipherMode.CFB && this.Mode != CipherMode.OFB;
			if (useDecryption)
			{
				StringDecoder2.Decrypt(this.Block, this.keyWords, this.config.Rounds);
			}
			else
			{
				StringDecoder2.Encrypt(this.Block, this.keyWords, this.config.Rounds);
			}
		}

		static CipherDecryptor()
		{
			StaticInitializer.Initialize();
		}

		internal static int ReadBuffer<T0>(T0 stream, byte[] buffer, int offset, int count, short code1, char code2)
			where T0 : Stream
		{
			// When code1 ^ code2 isn't 46, no read happens and count is returned as if every
			// requested byte had been read.
			if (((code1 ^ code2) - 46) != 0)
			{
				return count;
			}
			return stream.Read(buffer, offset, count);
		}
	}
}
