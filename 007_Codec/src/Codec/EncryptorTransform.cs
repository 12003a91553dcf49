/*
 * Encrypts blocks using three key schedules expanded once in the constructor from the key bytes at
 * offsets 0, 8 and 16. RunCipher hands the shared block buffer and all three schedules to
 * CipherCore.EncryptBlock.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class EncryptorTransform : BlockTransformBase
	{
		private uint[] middleKey;

		private NativeStrings.CryptoState keys;

		internal EncryptorTransform(byte[] rgbKey, byte[] rgbIV, CipherMode mode, PaddingMode padding) : base(rgbIV, 8, 8, mode, padding)
		{
			this.keys = new NativeStrings.CryptoState();
			this.keys.Words = new uint[32];
			this.middleKey = new uint[32];
			this.keys.Key = new uint[32];
			BlockConverter.ExpandKey(rgbKey, 0, this.keys.Words);
			BlockConverter.ExpandKey(rgbKey, 8, this.middleKey);
			// Only a 24-byte key has a third 8-byte part to expand into its own schedule.
			bool flag = rgbKey.Length == 24;
			if (flag)
			{
				this.keys.Key = new uint[32];
				BlockConverter.ExpandKey(rgbKey, 16, this.keys.Key);
			}
			else
			{
				// A 16-byte key reuses the first schedule as the third, so the two outer stages
				// share one key.
				this.keys.Key = this.keys.Words;
			}
			this.isEncrypting = true;
			this.keyScheduled = true;
		}

		protected override void RunCipher()
		{
			CipherCore.EncryptBlock(this.blockBuffer, this.keys.Words, this.middleKey, this.keys.Key);
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct WordPair
		{
			internal TreeNode Left;

			internal TreeNode Right;

			internal int Rounds;
		}
	}
}
