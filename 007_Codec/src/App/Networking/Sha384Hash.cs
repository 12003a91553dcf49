/*
 * Produces a 384-bit digest using the Sha512Hash code, changing only the eight starting words and
 * the output length. HashFinal therefore emits the first 48 bytes, which come from words 0 to 5.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking {
    internal sealed class Sha384Hash : Sha512Hash {
        public Sha384Hash() {
            HashSizeValue = 384;
            // The base constructor already ran this override while HashSizeValue was 512. This
            // call repeats it after the size is set.
            try { Initialize(); } catch (Exception) { }
        }
        public override object Clone() {
            Sha384Hash copy = new Sha384Hash();
            CopyTo(copy);
            return copy;
        }
        public override void Initialize() {
            // base.Initialize resets the counters and flags, and the words set next replace its
            // starting values.
            base.Initialize();
            hashState[0] = 14680500436340154072UL;
            hashState[1] = 7105036623409894663UL;
            hashState[2] = 10473403895298186519UL;
            hashState[3] = 1526699215303891257UL;
            hashState[4] = 7436329637833083697UL;
            hashState[5] = 10282925794625328401UL;
            hashState[6] = 15784041429090275239UL;
            hashState[7] = 5167115440072839076UL;
        }
    }
}
