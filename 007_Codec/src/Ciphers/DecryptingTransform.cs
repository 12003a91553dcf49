/*
 * Decryption transform that keeps the expanded key words and the round count, runs each 8-byte
 * block through CipherCore, and picks the direction from the cipher mode.
 */
using System;
using System.Security.Cryptography;

namespace Ciphers
{
	internal sealed class DecryptingTransform : BlockTransformBase
	{
		private uint[] key;

		private ControlUtils.State state;

		internal DecryptingTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds)
			: base(iv, 8, 8, mode, padding)
		{
			state = new ControlUtils.State();
			this.key = new uint[4];
			state.Step = 32;
			CipherCore.ExpandKey(key, this.key);
			// DecryptBlock uses this round count, so it must match the encryptor's for data to
			// round-trip.
			state.Step = rounds;
			canReuseTransform = true;
			canTransformMultipleBlocks = true;
		}

		protected override void DecryptBlock()
		{
			// CFB and OFB only ever encrypt the feedback value and XOR it with the data, so
			// decryption here also runs the forward direction.
			if (mode == CipherMode.CFB || mode == CipherMode.OFB)
			{
				CipherCore.EncryptWords(block, key, state.Step);
			}
			else
			{
				CipherCore.DecryptWords(block, key, state.Step);
			}
		}

		internal static int CompareStrings<T0, T1>(T1 left, T0 right, StringComparison comparison, int seedA, char seedB) where T0 : class where T1 : class
		{
			// Both arguments are cast to string, so any other type throws InvalidCastException;
			// the result is negative, zero or positive.
			return string.Compare((string)(object)left, (string)(object)right, comparison);
		}
	}
}
