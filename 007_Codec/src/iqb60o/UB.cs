/*
 * Sets three static members inherited through the base class to 0, 1 and 2 once, before the class
 * is first used.
 */
namespace iqb60o
{
    internal sealed class UB : ro
    {
        static UB()
        {
            UB.V = 0;
            UB.m = 1;
            UB.N = 2;
        }
    }
}
