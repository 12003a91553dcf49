/*
 * Configures the sponge hash for a 224-bit digest with a 144-byte block, and clones by building a
 * fresh instance and copying lanes, buffer and settings into it.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace Ciphers
{
	internal sealed class CompactSpongeHashAlgorithm : SpongeHashAlgorithm
	{
		internal sealed class StateSnapshot
		{
			internal int ValidLength;

			internal byte[] Buffer;

			internal ulong BitCount;

			internal bool IsComplete;
		}

		public CompactSpongeHashAlgorithm()
		{
			HashSizeValue = 224;
			// At 144 bytes per block, each absorption XORs 144 / 8 = 18 lanes into the state
			// before permuting.
			RateInBytes = 144;
			try
			{
				GenericInvoker.Invoke<HashAlgorithm>(this, 341, 'ř');
			}
			catch (Exception e)
			{
			}
		}

		public override object CloneHash()
		{
			CompactSpongeHashAlgorithm clone = new CompactSpongeHashAlgorithm();
			CopyStateTo(clone);
			return clone;
		}

		[SecuritySafeCritical]
		static CompactSpongeHashAlgorithm()
		{
			ModuleInit.Initialize();
		}
	}
}
