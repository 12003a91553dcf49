/*
 * Hashes with a 224-bit output size and its own eight starting state words, which Initialize
 * writes after the base reset.
 */
namespace Hashing
{
	internal sealed class Digest224 : Sha256Algorithm
	{
		public Digest224()
		{
			base.HashSizeValue = 224;
		}

		public override object Clone()
		{
			Digest224 copy = new Digest224();
			this.CopyStateTo(copy);
			return copy;
		}

		public override void Initialize()
		{
			// The base reset runs first, so the eight words written after it are the starting
			// state.
			base.Initialize();
			HashState[0] = 3238371032u;
			HashState[1] = 914150663u;
			HashState[2] = 812702999u;
			HashState[3] = 4144912697u;
			HashState[4] = 4290775857u;
			HashState[5] = 1750603025u;
			HashState[6] = 1694076839u;
			HashState[7] = 3204075428u;
		}
	}
}
