/*
 * Bundles two ints, a uint and a uint array into one object, all set by its only constructor.
 */
namespace rqo200N

{

    internal sealed class caV
    {
        public int a;
        public uint Y;
        public int y;
        public uint[] R;

        public caV(int firstValue, uint secondValue, int thirdValue, uint[] words)
        {
            a = firstValue;
            Y = secondValue;
            y = thirdValue;
            // Stores the array reference itself, so later changes made through the caller's array
            // show up in R.
            R = words;
        }
    }
}
