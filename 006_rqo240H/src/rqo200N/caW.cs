/*
 * Holds sixteen 32-bit unsigned words as named fields, filled either all with zero or in one
 * positional call.
 */
namespace rqo200N

{

    internal sealed class caW
    {

        public uint X, C, d, H, V, P, a, B, N, o, s, J, l, g, q, k;

        /// <summary>
        /// Leaves every word at zero, the default for uint fields.
        /// </summary>
        public caW()
        {
        }
        /// <summary>
        /// Assigns the arguments in order, so word0 goes to X and word15 to k; swapping two
        /// arguments changes which field gets which value.
        /// </summary>
        public caW(uint word0, uint word1, uint word2, uint word3, uint word4, uint word5, uint word6, uint word7, uint word8, uint word9, uint word10, uint word11, uint word12, uint word13, uint word14, uint word15)
        {
            X = word0;
            C = word1;
            d = word2;
            H = word3;
            V = word4;
            P = word5;
            a = word6;
            B = word7;
            N = word8;
            o = word9;
            s = word10;
            J = word11;
            l = word12;
            g = word13;
            q = word14;
            k = word15;
        }
    }
}
