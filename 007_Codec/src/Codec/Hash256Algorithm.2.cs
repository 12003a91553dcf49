/*
 * Defines the 256-bit variant of the Keccak512Hash base with block size 136 (200 - 2 * 32) and
 * registers each instance. A helper yields the wait cursor only when its codes XOR to 79, and null
 * otherwise.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class Hash256Algorithm : Keccak512Hash
	{
		public Hash256Algorithm()
		{
			this.HashSizeValue = 256;
			this.BlockSize = 136;
			try
			{
				CryptoHelper2.Register<HashAlgorithm>(this, 'ȉ', 626);
			}
			catch (Exception)
			{
			}
		}

		public override object CreateCopy()
		{
			Hash256Algorithm copy = new Hash256Algorithm();
			this.CopyStateTo(copy);
			return copy;
		}

		static Hash256Algorithm()
		{
			StaticInitializer.Initialize();
		}

		internal static System.Windows.Forms.Cursor GetWaitCursor(int code1, short code2)
		{
			if (((code1 ^ code2) - 79) != 0)
			{
				return null;
			}
			return System.Windows.Forms.Cursors.WaitCursor;
		}
	}
}
