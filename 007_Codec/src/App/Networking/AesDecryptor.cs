/*
 * Decrypts blocks for the AES transform. The constructor fills a 120-word round-key array once
 * through AesKernel, and the base class then calls DecryptBlock on ChainBuffer for each block. In
 * CFB and OFB modes the block step uses the same forward call as AesEncryptor, because those modes
 * decrypt by running the cipher forward.
 */
namespace App.Networking {
	internal sealed class AesDecryptor : DecryptorBase {
		/// <summary>
		/// Filled once in the constructor and read by every DecryptBlock call; which argument slot
		/// of AesKernel.c receives it depends on the mode.
		/// </summary>
		private uint[] roundKeys;
		private int blockLength;

		internal AesDecryptor(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int blockSize, int feedbackSize) : base((iv), (blockSize), (blockSize), (mode), (padding), (feedbackSize)) {
			this.roundKeys = new uint[120];
			this.blockLength = AesKernel.W;
			this.Phase = 10;
			// blockSize arrives in bytes, so a 128-bit block set on AesCipher gives 16 here.
			this.blockLength = blockSize;
			if (((this.BlockMode == System.Security.Cryptography.CipherMode.CFB) || (this.BlockMode == System.Security.Cryptography.CipherMode.OFB))) {
				// The result of AesKernel.c is kept in Phase and passed to every block call along
				// with the round keys.
				this.Phase = AesKernel.c((key), (blockSize), (this.roundKeys), new uint[120]);
			}  else {
				this.Phase = AesKernel.c((key), (blockSize), new uint[120], (this.roundKeys));
			}
			this.ReuseAllowed = true;
			this.MultiBlockAllowed = true;
		}

		protected override void DecryptBlock() {
			if (((this.BlockMode == System.Security.Cryptography.CipherMode.CFB) || (this.BlockMode == System.Security.Cryptography.CipherMode.OFB))) {
				AesKernel.U(this.ChainBuffer, this.roundKeys, this.Phase, this.blockLength);
				return;
			} 
			AesKernel.f(this.ChainBuffer, this.roundKeys, this.Phase, this.blockLength);
			return;
		}

		/// <summary>
		/// Groups per-operation fields with no logic of its own beyond an empty constructor.
		/// </summary>
		internal sealed class CipherContext {
			internal int ActiveCount;
			internal bool IsReady;
			internal bool IsClosed;
			internal bool IsFinal;
			internal string[] Names;
			internal string[] Values;
			internal string[] Keys;
			internal string[] Labels;
			internal Certificate Handler;
			internal bool IsEnabled;
			internal bool IsCached;
			internal System.Security.Cryptography.ICryptoTransform Transform;
			internal int Position;
			internal byte[] Buffer;
			internal int Length;
			internal System.Security.Cryptography.KeyedHashAlgorithm Hasher;
			internal int Offset;
			internal int Total;
			internal Deflater Provider;
			internal bool IsDirty;
			internal bool IsStrict;
			internal bool UseHash;
			internal int Limit;
			internal bool IsLocked;
			internal bool IsValid;
			internal bool IsSealed;
			internal ByteBuffer2 Descriptor;
			internal string Source;

			internal CipherContext () {
			}
		}
	}
}
