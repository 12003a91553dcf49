/*
 * Produces a 384-bit hash on top of Sha512Managed by setting the reported hash size to 384 and
 * replacing the eight starting state words each time the instance is initialized.
 */
namespace Codec
{
    internal sealed class Hash384Algorithm : Sha512Managed
    {
        public Hash384Algorithm()
        {
            HashSizeValue = 384;
        }

        public override object Clone()
        {
            Hash384Algorithm clone = new Hash384Algorithm();
            CopyState(clone);
            return clone;
        }

        public override void Initialize()
        {
            // The base reset must run first so that the eight State words written below overwrite
            // whatever starting values it sets.
            base.Initialize();
            State[0] = 14680500436340154072UL;
            State[1] = 7105036623409894663UL;
            State[2] = 10473403895298186519UL;
            State[3] = 1526699215303891257UL;
            State[4] = 7436329637833083697UL;
            State[5] = 10282925794625328401UL;
            State[6] = 15784041429090275239UL;
            State[7] = 5167115440072839076UL;
        }
    }
}
