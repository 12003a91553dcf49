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

		/// <summary>Blowfish's initial state (P-array, then the four S-boxes): the first 1042 fraction words of pi.</summary>
		private static uint[] initialState;

		/// <summary>
		/// The bcrypt hash of OpenSSH's bcrypt_pbkdf (the key schedule of the encrypted OpenSSH
		/// private keys CertificateStore2 reads): the Blowfish state keyed with the salt and
		/// password hashes and expanded 64 times, then "OxychromaticBlowfishSwatDynamite"
		/// encrypted 64 times; the 32 bytes go out as little-endian words.
		/// </summary>
		internal static void J(byte[] sha2pass, byte[] sha2salt, byte[] output)
		{
			uint[] state = (uint[])InitialState().Clone();
			Expand(state, sha2salt, sha2pass);
			for (int i = 0; i < 64; i++)
			{
				Expand(state, null, sha2salt);
				Expand(state, null, sha2pass);
			}
			byte[] text = System.Text.Encoding.ASCII.GetBytes("OxychromaticBlowfishSwatDynamite");
			uint[] words = new uint[8];
			int position = 0;
			for (int i = 0; i < 8; i++) words[i] = NextWord(text, ref position);
			for (int round = 0; round < 64; round++)
			{
				for (int i = 0; i < 8; i += 2) Encipher(state, ref words[i], ref words[i + 1]);
			}
			for (int i = 0; i < 32; i++) output[i] = (byte)(words[i / 4] >> (8 * (i % 4)));
		}

		private static uint[] InitialState()
		{
			if (initialState != null) return initialState;
			// pi = 16 atan(1/5) - 4 atan(1/239) in fixed point, with 64 guard bits below the words.
			int bits = 1042 * 32 + 64;
			System.Numerics.BigInteger one = System.Numerics.BigInteger.One << bits;
			System.Numerics.BigInteger fraction = ((16 * ArcTangent(5, one) - 4 * ArcTangent(239, one)) - 3 * one) >> 64;
			uint[] state = new uint[1042];
			for (int i = state.Length - 1; i >= 0; i--, fraction >>= 32) state[i] = (uint)(fraction & uint.MaxValue);
			return initialState = state;
		}

		/// <summary>atan(1/x) times one: the sum of (-1)^k / ((2k+1) x^(2k+1)).</summary>
		private static System.Numerics.BigInteger ArcTangent(int x, System.Numerics.BigInteger one)
		{
			System.Numerics.BigInteger sum = 0, power = one / x;
			for (int n = 1, sign = 1; !power.IsZero; n += 2, sign = -sign, power /= x * x) sum += sign * (power / n);
			return sum;
		}

		/// <summary>The Blowfish key expansion: the key words XORed into the P-array, then the whole state re-encrypted, each block XORed with the data words first when there is data.</summary>
		private static void Expand(uint[] state, byte[] data, byte[] key)
		{
			int position = 0;
			for (int i = 0; i < 18; i++) state[i] ^= NextWord(key, ref position);
			position = 0;
			uint left = 0, right = 0;
			for (int i = 0; i < state.Length; i += 2)
			{
				if (data != null)
				{
					left ^= NextWord(data, ref position);
					right ^= NextWord(data, ref position);
				}
				Encipher(state, ref left, ref right);
				state[i] = left;
				state[i + 1] = right;
			}
		}

		private static uint NextWord(byte[] data, ref int position)
		{
			uint word = 0;
			for (int i = 0; i < 4; i++, position = (position + 1) % data.Length) word = (word << 8) | data[position];
			return word;
		}

		private static void Encipher(uint[] state, ref uint left, ref uint right)
		{
			uint l = left ^ state[0], r = right;
			for (int i = 1; i <= 16; i += 2)
			{
				r ^= Round(state, l) ^ state[i];
				l ^= Round(state, r) ^ state[i + 1];
			}
			left = r ^ state[17];
			right = l;
		}

		private static uint Round(uint[] state, uint x)
		{
			return ((state[18 + (x >> 24)] + state[274 + ((x >> 16) & 0xff)]) ^ state[530 + ((x >> 8) & 0xff)]) + state[786 + (x & 0xff)];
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
				cipher = openSsh ? new ChaChaEngine(20) : new ChaCha7539Engine();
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
