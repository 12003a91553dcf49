using System;
using System.Security.Cryptography;

namespace App.Networking
{
	/// <summary>
	/// Base of the library's symmetric algorithms: SymmetricAlgorithm with the key and IV setters
	/// its subclasses call.
	/// </summary>
	internal abstract class CipherAlgorithmBase : SymmetricAlgorithm
	{
		protected internal int Rounds;
		protected internal int ChunkSize;
		/// <summary>The associated data of an authenticated cipher.</summary>
		protected internal byte[] KeyBytes;

		public virtual void SetKey(byte[] key) { Key = key; }
		public virtual void SetInitializationVector(byte[] iv) { IV = iv; }
		public virtual byte[] GetInitializationVector() { return IV; }
	}

	/// <summary>
	/// The block modes and padding around one block function: the subclass transforms
	/// ChainBuffer in place (EncryptBlock / DecryptBlock), this class chains the blocks in ECB,
	/// CBC, CFB or OFB and pads the last one. With IsFinalPending (a keystream cipher) a short
	/// last block is run as a full block and cut back to its length, with no padding.
	/// </summary>
	internal abstract partial class CipherTransformCore : ICryptoTransform
	{
		protected internal byte[] ChainBuffer;
		protected internal bool ReuseAllowed;
		protected internal bool MultiBlockAllowed;
		protected internal bool IsFinalPending;
		protected internal CipherMode BlockMode;
		protected internal uint[] Subkeys;
		protected internal int[] Permutation;
		protected internal int Phase;
		protected internal int StepCount;
		protected internal Rc4RandomGenerator Tables;
		protected internal AesState Workspace;
		protected internal byte[] ScratchBlock;
		protected internal byte[] RawKey;
		protected internal byte[] CipherBuffer2;
		protected internal byte[] SavedIv;
		protected internal byte[] ChainState;

		private readonly PaddingMode padding;
		private readonly int blockBytes;
		private readonly int feedbackBytes;
		private readonly byte[] initialVector;
		private byte[] state;
		private readonly bool encrypting;
		private byte[] held;

		protected CipherTransformCore(bool encrypting, byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
		{
			this.encrypting = encrypting;
			blockBytes = blockSize;
			BlockMode = mode;
			this.padding = padding;
			feedbackBytes = mode == CipherMode.CFB && feedbackSize > 0 ? Math.Min(feedbackSize / 8, blockSize) : blockSize;
			initialVector = new byte[blockSize];
			if (iv != null) Array.Copy(iv, 0, initialVector, 0, Math.Min(iv.Length, blockSize));
			state = (byte[])initialVector.Clone();
			ChainBuffer = new byte[blockSize];
		}

		protected abstract void RunBlock();

		public int InputBlockSize { get { return blockBytes; } }
		public int OutputBlockSize { get { return blockBytes; } }
		public bool CanTransformMultipleBlocks { get { return MultiBlockAllowed; } }
		public bool CanReuseTransform { get { return ReuseAllowed; } }
		public virtual void Dispose() { }

		private bool HoldsBack { get { return !encrypting && !IsFinalPending && padding != PaddingMode.None && padding != PaddingMode.Zeros; } }

		private void Block(byte[] input, int inOffset, byte[] output, int outOffset)
		{
			switch (BlockMode)
			{
				case CipherMode.ECB:
					Array.Copy(input, inOffset, ChainBuffer, 0, blockBytes);
					RunBlock();
					Array.Copy(ChainBuffer, 0, output, outOffset, blockBytes);
					break;
				case CipherMode.CBC:
					if (encrypting)
					{
						for (int i = 0; i < blockBytes; i++) ChainBuffer[i] = (byte)(input[inOffset + i] ^ state[i]);
						RunBlock();
						Array.Copy(ChainBuffer, 0, state, 0, blockBytes);
						Array.Copy(ChainBuffer, 0, output, outOffset, blockBytes);
					}
					else
					{
						byte[] cipher = new byte[blockBytes];
						Array.Copy(input, inOffset, cipher, 0, blockBytes);
						Array.Copy(cipher, 0, ChainBuffer, 0, blockBytes);
						RunBlock();
						for (int i = 0; i < blockBytes; i++) output[outOffset + i] = (byte)(ChainBuffer[i] ^ state[i]);
						state = cipher;
					}
					break;
				case CipherMode.OFB:
					Array.Copy(state, 0, ChainBuffer, 0, blockBytes);
					RunBlock();
					Array.Copy(ChainBuffer, 0, state, 0, blockBytes);
					for (int i = 0; i < blockBytes; i++) output[outOffset + i] = (byte)(input[inOffset + i] ^ ChainBuffer[i]);
					break;
				case CipherMode.CFB:
					for (int part = 0; part < blockBytes; part += feedbackBytes)
					{
						Array.Copy(state, 0, ChainBuffer, 0, blockBytes);
						RunBlock();
						byte[] chunk = new byte[feedbackBytes];
						for (int i = 0; i < feedbackBytes; i++)
						{
							byte b = input[inOffset + part + i];
							output[outOffset + part + i] = (byte)(b ^ ChainBuffer[i]);
							chunk[i] = encrypting ? output[outOffset + part + i] : b;
						}
						Array.Copy(state, feedbackBytes, state, 0, blockBytes - feedbackBytes);
						Array.Copy(chunk, 0, state, blockBytes - feedbackBytes, feedbackBytes);
					}
					break;
				default:
					throw new CryptographicException("Unsupported cipher mode: " + BlockMode);
			}
		}

		public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			int written = 0;
			int blocks = inputCount / blockBytes;
			if (HoldsBack)
			{
				if (held != null)
				{
					Array.Copy(held, 0, output, outputOffset, blockBytes);
					written += blockBytes;
					held = null;
				}
				if (blocks == 0) return written;
				for (int i = 0; i < blocks - 1; i++)
				{
					Block(input, inputOffset + i * blockBytes, output, outputOffset + written);
					written += blockBytes;
				}
				held = new byte[blockBytes];
				Block(input, inputOffset + (blocks - 1) * blockBytes, held, 0);
				return written;
			}
			for (int i = 0; i < blocks; i++)
			{
				Block(input, inputOffset + i * blockBytes, output, outputOffset + written);
				written += blockBytes;
			}
			return written;
		}

		public virtual byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
		{
			byte[] result;
			if (encrypting)
				result = EncryptFinal(input, inputOffset, inputCount);
			else
				result = DecryptFinal(input, inputOffset, inputCount);
			if (ReuseAllowed) { state = (byte[])initialVector.Clone(); held = null; }
			return result;
		}

		private byte[] EncryptFinal(byte[] input, int inputOffset, int inputCount)
		{
			int full = inputCount / blockBytes * blockBytes;
			int rest = inputCount - full;
			int padLength = 0;
			if (IsFinalPending || padding == PaddingMode.None)
			{
				if (rest != 0 && !IsFinalPending) throw new CryptographicException("The input data is not a complete block.");
			}
			else if (padding == PaddingMode.Zeros)
				padLength = rest == 0 ? 0 : blockBytes - rest;
			else
				padLength = blockBytes - rest;
			byte[] data = new byte[full + (rest == 0 ? 0 : blockBytes) + (padLength == blockBytes ? blockBytes : 0)];
			Array.Copy(input, inputOffset, data, 0, inputCount);
			for (int i = 0; i < padLength; i++)
			{
				int at = inputCount + i;
				if (padding == PaddingMode.PKCS7) data[at] = (byte)padLength;
				else if (padding == PaddingMode.ANSIX923) data[at] = (byte)(i == padLength - 1 ? padLength : 0);
				else if (padding == PaddingMode.ISO10126) data[at] = (byte)(i == padLength - 1 ? padLength : new Random().Next(256));
			}
			byte[] output = new byte[data.Length];
			for (int offset = 0; offset < data.Length; offset += blockBytes) Block(data, offset, output, offset);
			if (IsFinalPending && rest != 0)
			{
				byte[] cut = new byte[inputCount];
				Array.Copy(output, 0, cut, 0, inputCount);
				return cut;
			}
			return output;
		}

		private byte[] DecryptFinal(byte[] input, int inputOffset, int inputCount)
		{
			int rest = inputCount % blockBytes;
			if (rest != 0 && !IsFinalPending) throw new CryptographicException("The input data is not a complete block.");
			byte[] data = new byte[inputCount + (rest == 0 ? 0 : blockBytes - rest)];
			Array.Copy(input, inputOffset, data, 0, inputCount);
			int before = held == null ? 0 : blockBytes;
			byte[] output = new byte[before + data.Length];
			if (held != null) Array.Copy(held, 0, output, 0, blockBytes);
			held = null;
			for (int offset = 0; offset < data.Length; offset += blockBytes) Block(data, offset, output, before + offset);
			int length = before + inputCount;
			if (HoldsBack && length > 0)
			{
				int padLength = output[length - 1];
				if (padLength == 0 || padLength > blockBytes) throw new CryptographicException("Padding is invalid and cannot be removed.");
				if (padding == PaddingMode.PKCS7)
					for (int i = length - padLength; i < length; i++)
						if (output[i] != padLength) throw new CryptographicException("Padding is invalid and cannot be removed.");
				length -= padLength;
			}
			byte[] result = new byte[length];
			Array.Copy(output, 0, result, 0, length);
			return result;
		}
	}

	/// <summary>The encrypting side: the subclass's EncryptBlock runs the forward cipher on ChainBuffer.</summary>
	internal abstract class EncryptorBase : CipherTransformCore
	{
		protected EncryptorBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(true, iv, blockSize, outputBlockSize, mode, padding, feedbackSize) { }

		protected abstract void EncryptBlock();
		protected override void RunBlock() { EncryptBlock(); }
		/// <summary>Starts an authenticated (AEAD) encryption; only the AEAD transforms take a nonce.</summary>
		public virtual void Initialize(byte[] nonce, byte[] authData, int tagSize) { throw new CryptographicException("Not an authenticated cipher."); }
	}

	/// <summary>The decrypting side: the subclass's DecryptBlock runs the inverse cipher on ChainBuffer (the forward one in CFB and OFB).</summary>
	internal abstract class DecryptorBase : CipherTransformCore
	{
		protected DecryptorBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(false, iv, blockSize, outputBlockSize, mode, padding, feedbackSize) { }

		protected abstract void DecryptBlock();
		protected override void RunBlock() { DecryptBlock(); }
		/// <summary>Starts an authenticated (AEAD) decryption; only the AEAD transforms take a nonce and tag.</summary>
		public virtual void Initialize(byte[] nonce, byte[] authData, byte[] tag, int tagSize) { throw new CryptographicException("Not an authenticated cipher."); }
	}

	/// <summary>Base of the library's checksums (Crc32Hash).</summary>
	internal abstract class ChecksumBase
	{
	}

	/// <summary>The running CRC value of a Crc32Hash.</summary>
	internal struct CrcState
	{
		internal uint Value;
	}
}

namespace App.Networking
{
	/// <summary>A StreamWrapper over a memory stream: GetLength its length, ToArray its bytes, Clear clears it.</summary>
	internal sealed class BufferStream : StreamWrapper
	{
		internal BufferStream() : base(new System.IO.MemoryStream()) { }

		internal long GetLength() { return BaseStream.Length; }
		internal byte[] ToArray() { return ((System.IO.MemoryStream)BaseStream).ToArray(); }
		internal void Clear()
		{
			BaseStream.Position = 0L;
			BaseStream.SetLength(0L);
		}
	}
}

namespace App.Networking
{
	/// <summary>
	/// The AES SymmetricAlgorithm that AesCore is (DefaultCryptoProvider hands out new AesCore()
	/// for "aes"): 128-bit blocks, 128/192/256-bit keys, the block function AesCore's.
	/// </summary>
	internal abstract class CipherAlgorithm2 : CipherAlgorithmBase
	{
		protected CipherAlgorithm2()
		{
			LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 64) };
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
			BlockSizeValue = 128;
			FeedbackSizeValue = 128;
			KeySizeValue = 256;
		}

		public override void GenerateKey() { KeyValue = new byte[KeySizeValue / 8]; RandomNumberGenerator.Create().GetBytes(KeyValue); }
		public override void GenerateIV() { IVValue = new byte[BlockSizeValue / 8]; RandomNumberGenerator.Create().GetBytes(IVValue); }

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) { return new Encryptor(rgbKey, rgbIV, ModeValue, PaddingValue, FeedbackSizeValue); }
		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) { return new Decryptor(rgbKey, rgbIV, ModeValue, PaddingValue, FeedbackSizeValue); }

		private sealed class Encryptor : EncryptorBase
		{
			private readonly uint[] keys = new uint[64];
			private readonly int rounds;

			internal Encryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(iv, 16, 16, mode, padding, feedbackSize)
			{
				rounds = AesCore.ExpandKey(key, keys, new uint[64]);
				ReuseAllowed = true;
				MultiBlockAllowed = true;
			}

			protected override void EncryptBlock() { AesCore.EncryptBlock(ChainBuffer, keys, rounds); }
		}

		private sealed class Decryptor : DecryptorBase
		{
			private readonly uint[] keys = new uint[64];
			private readonly int rounds;

			internal Decryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(iv, 16, 16, mode, padding, feedbackSize)
			{
				// CFB and OFB run the forward cipher when decrypting.
				bool forward = mode == CipherMode.CFB || mode == CipherMode.OFB;
				rounds = forward ? AesCore.ExpandKey(key, keys, new uint[64]) : AesCore.ExpandKey(key, new uint[64], keys);
				ReuseAllowed = true;
				MultiBlockAllowed = true;
			}

			protected override void DecryptBlock()
			{
				if (BlockMode == CipherMode.CFB || BlockMode == CipherMode.OFB) AesCore.EncryptBlock(ChainBuffer, keys, rounds);
				else AesCore.DecryptBlock(ChainBuffer, keys, rounds);
			}
		}
	}
}
