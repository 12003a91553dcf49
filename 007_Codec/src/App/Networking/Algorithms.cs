using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace App.Networking
{
	/// <summary>A HashAlgorithm over a BouncyCastle digest (the managed hashes DefaultCryptoProvider hands out by name).</summary>
	internal abstract class DigestAlgorithm : HashAlgorithm
	{
		private readonly IDigest digest;
		private readonly int outputBytes;

		protected DigestAlgorithm(IDigest digest) : this(digest, digest.GetDigestSize()) { }

		protected DigestAlgorithm(IDigest digest, int outputBytes)
		{
			this.digest = digest;
			this.outputBytes = outputBytes;
			HashSizeValue = outputBytes * 8;
		}

		public override void Initialize() { digest.Reset(); }
		protected override void HashCore(byte[] array, int ibStart, int cbSize) { digest.BlockUpdate(array, ibStart, cbSize); }

		protected override byte[] HashFinal()
		{
			byte[] output = new byte[outputBytes];
			if (digest is IXof) ((IXof)digest).OutputFinal(output, 0, outputBytes);
			else digest.DoFinal(output, 0);
			return output;
		}
	}

	internal sealed class ManagedMd2 : DigestAlgorithm { public ManagedMd2() : base(new MD2Digest()) { } }
	internal sealed class ManagedMd4 : DigestAlgorithm { public ManagedMd4() : base(new MD4Digest()) { } }
	internal sealed class ManagedMd5 : DigestAlgorithm { public ManagedMd5() : base(new MD5Digest()) { } }
	internal sealed class ManagedSha512Trunc224 : DigestAlgorithm { public ManagedSha512Trunc224() : base(new Sha512tDigest(224)) { } }
	internal sealed class ManagedSha512Trunc256 : DigestAlgorithm { public ManagedSha512Trunc256() : base(new Sha512tDigest(256)) { } }
	internal sealed partial class ManagedSha3224 : DigestAlgorithm { public ManagedSha3224() : base(new Sha3Digest(224)) { } }
	internal sealed class ManagedSha3256 : DigestAlgorithm { public ManagedSha3256() : base(new Sha3Digest(256)) { } }
	internal sealed class ManagedSha3384 : DigestAlgorithm { public ManagedSha3384() : base(new Sha3Digest(384)) { } }
	internal sealed class ManagedSha3512 : DigestAlgorithm { public ManagedSha3512() : base(new Sha3Digest(512)) { } }
	/// <summary>SHAKE128 with a 256-bit output.</summary>
	internal sealed class ManagedShake128 : DigestAlgorithm { public ManagedShake128() : base(new ShakeDigest(128), 32) { } }
	/// <summary>SHAKE256 with a 512-bit output.</summary>
	internal sealed partial class ManagedShake256 : DigestAlgorithm { public ManagedShake256() : base(new ShakeDigest(256), 64) { } }

	/// <summary>MD5 and SHA-1 of the same data, side by side (36 bytes), as TLS 1.0/1.1 signs.</summary>
	internal sealed class ManagedMd5Sha1 : HashAlgorithm
	{
		private readonly MD5Digest md5 = new MD5Digest();
		private readonly Sha1Digest sha1 = new Sha1Digest();

		public ManagedMd5Sha1() { HashSizeValue = 288; }

		public override void Initialize() { md5.Reset(); sha1.Reset(); }
		protected override void HashCore(byte[] array, int ibStart, int cbSize) { md5.BlockUpdate(array, ibStart, cbSize); sha1.BlockUpdate(array, ibStart, cbSize); }

		protected override byte[] HashFinal()
		{
			byte[] output = new byte[36];
			md5.DoFinal(output, 0);
			sha1.DoFinal(output, 16);
			return output;
		}
	}

	/// <summary>A KeyedHashAlgorithm over a BouncyCastle HMAC.</summary>
	internal abstract class HmacAlgorithm : KeyedHashAlgorithm
	{
		private readonly HMac mac;
		private bool keyed;

		protected HmacAlgorithm(IDigest digest)
		{
			mac = new HMac(digest);
			HashSizeValue = digest.GetDigestSize() * 8;
			KeyValue = new byte[0];
		}

		public override byte[] Key
		{
			get { return (byte[])KeyValue.Clone(); }
			set { KeyValue = (byte[])value.Clone(); keyed = false; }
		}

		public override void Initialize() { mac.Init(new KeyParameter(KeyValue)); keyed = true; }

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (!keyed) Initialize();
			mac.BlockUpdate(array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			if (!keyed) Initialize();
			byte[] output = new byte[mac.GetMacSize()];
			mac.DoFinal(output, 0);
			return output;
		}
	}

	internal sealed class ManagedHmacSha1 : HmacAlgorithm { public ManagedHmacSha1() : base(new Sha1Digest()) { } }
	internal sealed class ManagedHmacMd5 : HmacAlgorithm { public ManagedHmacMd5() : base(new MD5Digest()) { } }
	internal sealed class ManagedHmacSha224 : HmacAlgorithm { public ManagedHmacSha224() : base(new Sha224Digest()) { } }
	internal sealed class ManagedHmacSha256 : HmacAlgorithm { public ManagedHmacSha256() : base(new Sha256Digest()) { } }
	internal sealed class ManagedHmacSha384 : HmacAlgorithm { public ManagedHmacSha384() : base(new Sha384Digest()) { } }
	internal sealed partial class ManagedHmacSha512 : HmacAlgorithm { public ManagedHmacSha512() : base(new Sha512Digest()) { } }
	internal sealed partial class ManagedHmacRipemd160 : HmacAlgorithm { public ManagedHmacRipemd160() : base(new RipeMD160Digest()) { } }

	/// <summary>
	/// A block cipher SymmetricAlgorithm over a BouncyCastle engine; the modes and padding are
	/// EncryptorBase/DecryptorBase's.
	/// </summary>
	internal abstract class EngineAlgorithm : CipherAlgorithmBase
	{
		protected EngineAlgorithm(int blockBits, int keyBits, KeySizes keySizes)
		{
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(blockBits, blockBits, 0) };
			LegalKeySizesValue = new KeySizes[] { keySizes };
			BlockSizeValue = blockBits;
			FeedbackSizeValue = blockBits;
			KeySizeValue = keyBits;
		}

		protected abstract IBlockCipher NewEngine();

		public override void GenerateKey() { KeyValue = new byte[KeySizeValue / 8]; RandomNumberGenerator.Create().GetBytes(KeyValue); }
		public override void GenerateIV() { IVValue = new byte[BlockSizeValue / 8]; RandomNumberGenerator.Create().GetBytes(IVValue); }

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new Encryptor(NewEngine(), rgbKey, rgbIV, BlockSizeValue / 8, ModeValue, PaddingValue, FeedbackSizeValue);
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new Decryptor(NewEngine(), rgbKey, rgbIV, BlockSizeValue / 8, ModeValue, PaddingValue, FeedbackSizeValue);
		}

		private sealed class Encryptor : EncryptorBase
		{
			private readonly IBlockCipher engine;

			internal Encryptor(IBlockCipher engine, byte[] key, byte[] iv, int blockBytes, CipherMode mode, PaddingMode padding, int feedbackSize)
				: base(iv, blockBytes, blockBytes, mode, padding, feedbackSize)
			{
				this.engine = engine;
				engine.Init(true, new KeyParameter(key));
				ReuseAllowed = true;
				MultiBlockAllowed = true;
			}

			protected override void EncryptBlock() { engine.ProcessBlock(ChainBuffer, 0, ChainBuffer, 0); }
		}

		private sealed class Decryptor : DecryptorBase
		{
			private readonly IBlockCipher engine;

			internal Decryptor(IBlockCipher engine, byte[] key, byte[] iv, int blockBytes, CipherMode mode, PaddingMode padding, int feedbackSize)
				: base(iv, blockBytes, blockBytes, mode, padding, feedbackSize)
			{
				this.engine = engine;
				// CFB and OFB run the forward cipher when decrypting.
				engine.Init(mode == CipherMode.CFB || mode == CipherMode.OFB, new KeyParameter(key));
				ReuseAllowed = true;
				MultiBlockAllowed = true;
			}

			protected override void DecryptBlock() { engine.ProcessBlock(ChainBuffer, 0, ChainBuffer, 0); }
		}
	}

	internal sealed class ManagedTripleDes : EngineAlgorithm
	{
		public ManagedTripleDes() : base(64, 192, new KeySizes(128, 192, 64)) { }
		protected override IBlockCipher NewEngine() { return new DesEdeEngine(); }
	}

	internal sealed class ManagedCast5 : EngineAlgorithm
	{
		public ManagedCast5() : base(64, 128, new KeySizes(40, 128, 8)) { }
		protected override IBlockCipher NewEngine() { return new Cast5Engine(); }
	}

	internal sealed class ManagedTwofish : EngineAlgorithm
	{
		public ManagedTwofish() : base(128, 256, new KeySizes(128, 256, 64)) { }
		protected override IBlockCipher NewEngine() { return new TwofishEngine(); }
	}

	internal sealed class ManagedIdea : EngineAlgorithm
	{
		public ManagedIdea() : base(64, 128, new KeySizes(128, 128, 0)) { }
		protected override IBlockCipher NewEngine() { return new IdeaEngine(); }
	}

	internal sealed partial class ManagedTea : EngineAlgorithm
	{
		public ManagedTea() : base(64, 128, new KeySizes(128, 128, 0)) { }
		protected override IBlockCipher NewEngine() { return new TeaEngine(); }
	}

	internal sealed partial class XteaCore : EngineAlgorithm
	{
		public XteaCore() : base(64, 128, new KeySizes(128, 128, 0)) { }
		protected override IBlockCipher NewEngine() { return new XteaEngine(); }
	}

	/// <summary>XXTEA ("corrected block TEA") on 64-bit blocks.</summary>
	internal sealed class XxteaCore : EngineAlgorithm
	{
		public XxteaCore() : base(64, 128, new KeySizes(128, 128, 0)) { }
		protected override IBlockCipher NewEngine() { return new XxteaEngine(); }

		private sealed class XxteaEngine : IBlockCipher
		{
			private const uint Delta = 0x9E3779B9;
			private readonly uint[] key = new uint[4];
			private bool encrypting;

			public string AlgorithmName { get { return "XXTEA"; } }
			public int GetBlockSize() { return 8; }

			public void Init(bool forEncryption, ICipherParameters parameters)
			{
				encrypting = forEncryption;
				byte[] k = ((KeyParameter)parameters).GetKey();
				for (int i = 0; i < 4; i++) key[i] = (uint)(k[i * 4] << 24 | k[i * 4 + 1] << 16 | k[i * 4 + 2] << 8 | k[i * 4 + 3]);
			}

			public int ProcessBlock(byte[] input, int inOff, byte[] output, int outOff)
			{
				uint[] v = new uint[2];
				for (int i = 0; i < 2; i++) v[i] = (uint)(input[inOff + i * 4] << 24 | input[inOff + i * 4 + 1] << 16 | input[inOff + i * 4 + 2] << 8 | input[inOff + i * 4 + 3]);
				const int n = 2;
				int rounds = 6 + 52 / n;
				uint y, z, sum;
				if (encrypting)
				{
					sum = 0;
					z = v[n - 1];
					while (rounds-- > 0)
					{
						sum += Delta;
						uint e = sum >> 2 & 3;
						for (int p = 0; p < n; p++)
						{
							y = v[(p + 1) % n];
							z = v[p] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (key[(p & 3) ^ e] ^ z));
						}
					}
				}
				else
				{
					sum = (uint)rounds * Delta;
					y = v[0];
					while (rounds-- > 0)
					{
						uint e = sum >> 2 & 3;
						for (int p = n - 1; p >= 0; p--)
						{
							z = v[(p + n - 1) % n];
							y = v[p] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (key[(p & 3) ^ e] ^ z));
						}
						sum -= Delta;
					}
				}
				for (int i = 0; i < 2; i++)
				{
					output[outOff + i * 4] = (byte)(v[i] >> 24);
					output[outOff + i * 4 + 1] = (byte)(v[i] >> 16);
					output[outOff + i * 4 + 2] = (byte)(v[i] >> 8);
					output[outOff + i * 4 + 3] = (byte)v[i];
				}
				return 8;
			}

			public void Reset() { }
		}
	}

	/// <summary>ChaCha20 as a stream cipher (64-byte keystream blocks, no padding; an 8-byte IV selects the original nonce layout, 12 bytes RFC 7539's).</summary>
	internal sealed class WideBlockCipher : CipherAlgorithmBase
	{
		public WideBlockCipher()
		{
			LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 128) };
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(512, 512, 0) };
			BlockSizeValue = 512;
			FeedbackSizeValue = 512;
			KeySizeValue = 256;
			ModeValue = CipherMode.ECB;
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey() { KeyValue = new byte[KeySizeValue / 8]; RandomNumberGenerator.Create().GetBytes(KeyValue); }
		public override void GenerateIV() { IVValue = new byte[12]; RandomNumberGenerator.Create().GetBytes(IVValue); }

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) { return new Keystream(rgbKey, rgbIV); }
		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) { return new Keystream(rgbKey, rgbIV); }

		private sealed class Keystream : EncryptorBase
		{
			private readonly IStreamCipher engine;

			internal Keystream(byte[] key, byte[] iv) : base(null, 64, 64, CipherMode.ECB, PaddingMode.None, 512)
			{
				engine = iv.Length == 8 ? new ChaChaEngine() : new ChaCha7539Engine();
				engine.Init(true, new ParametersWithIV(new KeyParameter(key), iv));
				IsFinalPending = true;
				ReuseAllowed = false;
				MultiBlockAllowed = true;
			}

			protected override void EncryptBlock() { engine.ProcessBytes(ChainBuffer, 0, ChainBuffer.Length, ChainBuffer, 0); }
		}
	}
}
