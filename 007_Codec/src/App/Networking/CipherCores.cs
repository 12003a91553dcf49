using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace App.Networking
{
	/// <summary>
	/// The Rijndael block functions of AesCipher's transforms (AesEncryptor, AesDecryptor), on
	/// BouncyCastle's RijndaelEngine: c keeps the key in the schedule array and returns the rounds,
	/// U runs the forward cipher, f the inverse one, on one block in place.
	/// </summary>
	internal sealed class AesKernel
	{
		/// <summary>The default block length in bytes.</summary>
		internal static int W = 16;

		internal static int c(byte[] key, int blockSize, uint[] encKeys, uint[] decKeys)
		{
			foreach (uint[] keys in new uint[][] { encKeys, decKeys })
			{
				keys[0] = (uint)key.Length;
				for (int i = 0; i < key.Length; i++) keys[1 + i] = key[i];
			}
			return Math.Max(key.Length, blockSize) / 4 + 6;
		}

		internal static void U(byte[] block, uint[] keys, int rounds, int blockLength) { Run(true, block, keys, blockLength); }

		internal static void f(byte[] block, uint[] keys, int rounds, int blockLength) { Run(false, block, keys, blockLength); }

		private static void Run(bool forward, byte[] block, uint[] keys, int blockLength)
		{
			byte[] key = new byte[keys[0]];
			for (int i = 0; i < key.Length; i++) key[i] = (byte)keys[1 + i];
			RijndaelEngine engine = new RijndaelEngine(blockLength * 8);
			engine.Init(forward, new KeyParameter(key));
			engine.ProcessBlock(block, 0, block, 0);
		}
	}

	/// <summary>
	/// The RC2 block functions of SmallBlockCipher's transforms, on BouncyCastle's RC2Engine: E keeps
	/// the key as the schedule, o encrypts and C decrypts one 8-byte block in place.
	/// </summary>
	internal sealed class BlockCipherCore
	{
		internal static int[] E(byte[] key)
		{
			int[] schedule = new int[key.Length];
			for (int i = 0; i < key.Length; i++) schedule[i] = key[i];
			return schedule;
		}

		internal static void o(byte[] block, int[] schedule) { Run(true, block, schedule); }

		internal static void C(byte[] block, int[] schedule) { Run(false, block, schedule); }

		private static void Run(bool forward, byte[] block, int[] schedule)
		{
			byte[] key = new byte[schedule.Length];
			for (int i = 0; i < key.Length; i++) key[i] = (byte)schedule[i];
			RC2Engine engine = new RC2Engine();
			engine.Init(forward, new RC2Parameters(key, key.Length * 8));
			engine.ProcessBlock(block, 0, block, 0);
		}
	}

	/// <summary>The Blowfish SymmetricAlgorithm ("blowfish"), on BouncyCastle's BlowfishEngine.</summary>
	internal sealed class KeyDeriver : EngineAlgorithm
	{
		public KeyDeriver() : base(64, 128, new KeySizes(32, 448, 8)) { }

		protected override IBlockCipher NewEngine() { return new BlowfishEngine(); }

		/// <summary>
		/// The bcrypt hash of OpenSSH's bcrypt_pbkdf (the key schedule of the encrypted OpenSSH
		/// private keys CertificateStore2 reads): not written, it needs the raw Blowfish state.
		/// </summary>
		internal static void J(byte[] sha2pass, byte[] sha2salt, byte[] output)
		{
			throw new CryptoException(702, "Not implemented.");
		}
	}

	/// <summary>
	/// The raw ChaCha20 stream (8-byte nonce, 64-bit block counter) that encrypts the SSH packet
	/// length of chacha20-poly1305 (GcmPacketTransform): i resets, F keys it at a block counter,
	/// Q runs it over data in place.
	/// </summary>
	internal sealed partial class BlockProcessor
	{
		private ChaChaEngine engine;

		internal void i() { engine = null; }

		internal void F(byte[] key, byte[] iv, long counter)
		{
			engine = new ChaChaEngine(20);
			byte[] nonce = new byte[8];
			Array.Copy(iv, Math.Max(0, iv.Length - 8), nonce, 0, Math.Min(8, iv.Length));
			engine.Init(true, new ParametersWithIV(new KeyParameter(key), nonce));
			byte[] skip = new byte[64];
			for (long n = 0; n < counter; n++) engine.ProcessBytes(skip, 0, 64, skip, 0);
		}

		internal void Q(byte[] data) { engine.ProcessBytes(data, 0, data.Length, data, 0); }
	}

	/// <summary>
	/// ChaCha20-Poly1305 ("chacha20-poly1305"). With SetAuthenticateTags(true) it is OpenSSH's form
	/// (ChaCha20 with an 8-byte nonce, the Poly1305 key from block 0, the payload from block 1, the
	/// tag over associated data and cipher text as they are); otherwise RFC 8439's (12-byte nonce,
	/// padded data and the two lengths in the tag).
	/// </summary>
	internal sealed class AesCipher3 : AuthenticatedCipherBase
	{
		private bool openSsh;

		public AesCipher3()
		{
			LegalKeySizesValue = new KeySizes[] { new KeySizes(256, 256, 0) };
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(8, 8, 0) };
			BlockSizeValue = 8;
			FeedbackSizeValue = 8;
			KeySizeValue = 256;
			legalTagSizes = new KeySizes[] { new KeySizes(128, 128, 0) };
			SetTagSize(128);
		}

		internal void SetAuthenticateTags(bool value) { openSsh = value; }

		public override void GenerateKey() { SetKey(CryptoHelpers.GenerateRandomBytes(32)); }

		public override void GenerateIV() { SetInitializationVector(CryptoHelpers.GenerateRandomBytes(openSsh ? 8 : 12)); }

		public override CipherTransform CreateEncryptorCore(byte[] key, byte[] iv, byte[] associatedData)
		{
			return new Transform(true, openSsh, key, iv, associatedData, null);
		}

		public override CipherTransform CreateDecryptorCore(byte[] key, byte[] iv, byte[] associatedData, byte[] expectedTag)
		{
			return new Transform(false, openSsh, key, iv, associatedData, expectedTag);
		}

		private sealed class Transform : CipherTransform
		{
			private readonly bool encrypting;
			private readonly bool openSsh;
			private readonly IStreamCipher cipher;
			private readonly Poly1305 mac = new Poly1305();
			private readonly int aadLength;
			private long dataLength;
			private byte[] tag;

			internal Transform(bool encrypting, bool openSsh, byte[] key, byte[] iv, byte[] associatedData, byte[] expectedTag)
			{
				this.encrypting = encrypting;
				this.openSsh = openSsh;
				tag = expectedTag;
				byte[] nonce = new byte[openSsh ? 8 : 12];
				if (iv != null) Array.Copy(iv, Math.Max(0, iv.Length - nonce.Length), nonce, Math.Max(0, nonce.Length - iv.Length), Math.Min(nonce.Length, iv.Length));
				cipher = openSsh ? (IStreamCipher)new ChaChaEngine(20) : new ChaCha7539Engine();
				cipher.Init(true, new ParametersWithIV(new KeyParameter(key), nonce));
				byte[] block0 = new byte[64];
				cipher.ProcessBytes(block0, 0, 64, block0, 0);
				byte[] macKey = new byte[32];
				Array.Copy(block0, macKey, 32);
				mac.Init(new KeyParameter(macKey));
				byte[] aad = associatedData ?? new byte[0];
				aadLength = aad.Length;
				mac.BlockUpdate(aad, 0, aad.Length);
				if (!openSsh) Pad(aad.Length);
			}

			private void Pad(long length)
			{
				int rest = (int)(length % 16);
				if (rest != 0) mac.BlockUpdate(new byte[16 - rest], 0, 16 - rest);
			}

			public int InputBlockSize { get { return 1; } }
			public int OutputBlockSize { get { return 1; } }
			public bool CanTransformMultipleBlocks { get { return true; } }
			public bool CanReuseTransform { get { return false; } }

			public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
			{
				if (!encrypting) mac.BlockUpdate(input, inputOffset, inputCount);
				cipher.ProcessBytes(input, inputOffset, inputCount, output, outputOffset);
				if (encrypting) mac.BlockUpdate(output, outputOffset, inputCount);
				dataLength += inputCount;
				return inputCount;
			}

			public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
			{
				byte[] output = new byte[inputCount];
				TransformBlock(input, inputOffset, inputCount, output, 0);
				if (!openSsh)
				{
					Pad(dataLength);
					byte[] lengths = new byte[16];
					for (int i = 0; i < 8; i++) { lengths[i] = (byte)((long)aadLength >> (8 * i)); lengths[8 + i] = (byte)(dataLength >> (8 * i)); }
					mac.BlockUpdate(lengths, 0, 16);
				}
				byte[] computed = new byte[16];
				mac.DoFinal(computed, 0);
				if (encrypting)
				{
					tag = computed;
					return output;
				}
				int difference = (tag == null || tag.Length != 16) ? 1 : 0;
				for (int i = 0; difference == 0 && i < 16; i++) difference |= computed[i] ^ tag[i];
				if (difference != 0) throw new CryptoException(2001, "Failed to decrypt: invalid cipher/tag.");
				return output;
			}

			public byte[] GetTag() { return tag; }
			public void SetTag(byte[] value) { tag = value; }
			public void Dispose() { }
		}
	}
}
