/*
 * Reuses the Sha512 base but reports a 384-bit size and loads its own eight starting state words
 * after each base reset. Clone copies the current state into a fresh instance.
 */
using System;
using System.Security.Cryptography;

namespace Hashing
{
    internal sealed class Sha384Hash : Sha512
    {
        public Sha384Hash()
        {
            base.HashSizeValue = 384;
            // Any exception from this setup call is discarded, so construction still completes.
            try
            {
                AlgorithmInitializer.Invoke<HashAlgorithm>(this, 'z', 62);
            }
            catch (Exception)
            {
            }
        }

        public override Object Clone()
        {
            Sha384Hash clone = new Sha384Hash();
            // This runs after the new object's constructor, so the copied state replaces whatever
            // that constructor set.
            this.CopyStateTo(clone);
            return clone;
        }

        public override void Initialize()
        {
            // The base reset must run first, because the eight writes below overwrite the starting
            // values it leaves in HashState2.
            base.Initialize();
            this.HashState2[0] = 14680500436340154072UL;
            this.HashState2[1] = 7105036623409894663UL;
            this.HashState2[2] = 10473403895298186519UL;
            this.HashState2[3] = 1526699215303891257UL;
            this.HashState2[4] = 7436329637833083697UL;
            this.HashState2[5] = 10282925794625328401UL;
            this.HashState2[6] = 15784041429090275239UL;
            this.HashState2[7] = 5167115440072839076UL;
        }

        internal sealed class HashState
        {
            internal int Position;
            internal int Remaining;
            internal int Total;

            internal HashState()
            {
            }
        }
    }
}
