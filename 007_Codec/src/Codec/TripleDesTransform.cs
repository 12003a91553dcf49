/*
 * Processes each 8-byte block for the base decryptor with three 32-entry key arrays filled from
 * successive 8-byte slices of the key.
 */
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class TripleDesTransform : BlockDecryptorBase
	{
		private uint[] keySchedule1 = new uint[32];

		private uint[] keySchedule2 = new uint[32];

		private uint[] keySchedule3 = new uint[32];

		internal TripleDesTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
			: base(iv, 8, 8, mode, padding)
		{
			BlockConverter.Ⴍ(key, 0, keySchedule1);
			BlockConverter.Ⴍ(key, 8, keySchedule2);
			if (key.Length == 24)
			{
				keySchedule3 = new uint[32];
				BlockConverter.Ⴍ(key, 16, keySchedule3);
			}
			else
			{
				// Any key length other than 24 reuses the first array, so a 16-byte key runs as
				// key1-key2-key1.
				keySchedule3 = keySchedule1;
			}
			bi = true;
			bj = true;
		}

		protected override void ProcessBlock()
		{
			// CFB and OFB decrypt by running the cipher forward, so only other modes take the
			// decrypt path.
			bool useDecryption = bo != CipherMode.CFB && bo != CipherMode.OFB;
			if (useDecryption)
			{
				CipherCore.DecryptBlock(bm, keySchedule1, keySchedule2, keySchedule3);
			}
			else
			{
				CipherCore.EncryptBlock(bm, keySchedule1, keySchedule2, keySchedule3);
			}
		}
	}
}
