/*
 * Decrypts 8-byte blocks for the shared block-transform base, expanding the key into a four-word
 * schedule once at construction and reusing it for every block.
 */
using System;
using System.Security.Cryptography;
using nsoftware.ZenviRio;

namespace Codec
{
	internal sealed class XteaDecryptor3 : BlockDecryptorBase
	{
		private ResourceStream.ChecksumTable keySchedule;

		internal XteaDecryptor3(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds)
			: base(iv, 8, 8, mode, padding)
		{
			keySchedule = new ResourceStream.ChecksumTable();
			keySchedule.values = new uint[4];
			this.rounds = 32;
			XteaCore3.ExpandKey(key, keySchedule.values);
			this.rounds = rounds;
			canReuseTransform = true;
			canTransformMultipleBlocks = true;
		}

		protected override void TransformBlocks()
		{
			// CFB and OFB decrypt by enciphering to produce the keystream, so only the other
			// modes, such as CBC, run Decipher on the block.
			if (mode == CipherMode.CFB || mode == CipherMode.OFB)
			{
				XteaCore3.Encipher(block, keySchedule.values, rounds);
			}
			else
			{
				XteaCore3.Decipher(block, keySchedule.values, rounds);
			}
		}

		static XteaDecryptor3()
		{
			EditUser.EnsureInitialized();
		}

		internal static void ReleaseResources<T0>(T0 target, int marker1, int marker2)
		{
			GC.SuppressFinalize(target);
		}
	}
}
