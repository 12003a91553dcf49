/*
 * Encrypts 8-byte blocks by running TeaBlock.TeaEncrypt over bh with the key words and round count
 * stored at construction.
 */
using System.Security.Cryptography;

namespace Hashing
{
	internal sealed class TeaEncryptor : BlockCipherTransform
	{
		private readonly uint[] keyWords = new uint[4];

		private readonly int variant;

		private readonly int rounds;

		internal TeaEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds, int variant)
			: base(iv, 8, 8, mode, padding)
		{
			// Reads the first 16 key bytes as four big-endian words. A shorter key throws an index
			// error in ReadUInt32.
			TeaBlock.LoadKey(key, keyWords);
			this.rounds = rounds;
			this.variant = variant;
			bd = true;
			be = true;
		}

		protected override void EncryptBlock()
		{
			TeaBlock.TeaEncrypt(bh, keyWords, rounds, variant);
		}
	}
}
