/*
 * Reuses the Sha256Core block engine with its own starting hash words and a 224-bit size, so only
 * seven of the eight words become the 28-byte digest.
 */
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class Sha224 : Sha256Core
	{
		public Sha224()
		{
			this.HashSizeValue = 224;
		}

		public override object Clone()
		{
			Sha224 copy = new Sha224();
			this.CopyStateTo(copy);
			return copy;
		}

		public override void Initialize()
		{
			base.Initialize();
			this.HashWords[0] = 3238371032U;
			this.HashWords[1] = 914150663U;
			this.HashWords[2] = 812702999U;
			this.HashWords[3] = 4144912697U;
			this.HashWords[4] = 4290775857U;
			this.HashWords[5] = 1750603025U;
			this.HashWords[6] = 1694076839U;
			this.HashWords[7] = 3204075428U;
		}
	}
}
