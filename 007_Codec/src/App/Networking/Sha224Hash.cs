/*
 * Produces a 224-bit digest using the Sha256Hash code, changing only the eight starting words.
 * Because HashSizeValue is 224, HashFinal outputs only the first 28 bytes, which come from words 0
 * to 6.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking {
    internal sealed class Sha224Hash : Sha256Hash {
        public Sha224Hash() {
            HashSizeValue = 224;
            // The base constructor already ran this override while HashSizeValue was 256. This
            // call repeats it after the size is set.
            try { Initialize(); } catch (Exception) { }
        }
        public override object Clone() {
            Sha224Hash copy = new Sha224Hash();
            CopyTo(copy);
            return copy;
        }
        public override void Initialize() {
            // base.Initialize resets the counters and flags first, and the words set next replace
            // its starting values.
            base.Initialize();
            hashState[0] = 3238371032U;
            hashState[1] = 914150663U;
            hashState[2] = 812702999U;
            hashState[3] = 4144912697U;
            hashState[4] = 4290775857U;
            hashState[5] = 1750603025U;
            hashState[6] = 1694076839U;
            hashState[7] = 3204075428U;
        }
    }
}
