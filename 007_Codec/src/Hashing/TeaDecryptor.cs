/*
 * Decrypts 8-byte blocks with TeaBlock, using a key and round count fixed at construction.
 */
using System.Security.Cryptography;

namespace Hashing
{
	internal sealed class TeaDecryptor : FeedbackCipherTransform
	{
		private readonly int variant;

		private readonly KeySchedule schedule;

		internal TeaDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds, int variant)
			: base(iv, 8, 8, mode, padding)
		{
			schedule = new KeySchedule();
			schedule.keyWords = new uint[4];
			TeaBlock.LoadKey(key, schedule.keyWords);
			// keyLength holds the round count, not a key size.
			schedule.keyLength = rounds;
			this.variant = variant;
			bd = true;
			be = true;
		}

		protected override void DecryptBlock()
		{
			// CFB and OFB run the forward cipher in both directions, so decryption calls
			// TeaEncrypt here. Other modes call TeaDecrypt, which overwrites bh in place.
			if (bj != CipherMode.CFB && bj != CipherMode.OFB)
			{
				TeaBlock.TeaDecrypt(bh, schedule.keyWords, schedule.keyLength, variant);
			}
			else
			{
				TeaBlock.TeaEncrypt(bh, schedule.keyWords, schedule.keyLength, variant);
			}
		}

		internal sealed class KeySchedule
		{
			internal uint[] keyWords;

			internal int keyLength;
		}
	}
}
