/*
 * Reuses Hasher512, reporting a 384-bit hash size and replacing the eight starting state words
 * with its own constants.
 */
namespace Codec
{
	internal sealed class Sha384Hasher : Hasher512
	{
		public Sha384Hasher()
		{
			HashSizeValue = 384;
		}

		public override object Clone()
		{
			object o = new Sha384Hasher();
			CopyTo(o as Sha384Hasher);
			return (Sha384Hasher)o;
		}

		public override void Initialize()
		{
			// This must run before the assignments below so that they overwrite the base starting
			// values.
			base.Initialize();
			state[0] = 14680500436340154072ul;
			state[1] = 7105036623409894663ul;
			state[2] = 10473403895298186519ul;
			state[3] = 1526699215303891257ul;
			state[4] = 7436329637833083697ul;
			state[5] = 10282925794625328401ul;
			state[6] = 15784041429090275239ul;
			state[7] = 5167115440072839076ul;
		}
	}
}
