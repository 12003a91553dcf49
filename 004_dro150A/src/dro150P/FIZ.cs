/*
 * Declares FIZ, whose private constructor stops instances being created outside it.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace dro150P
{
    class FIZ
    {
        private FIZ()
        {
        }
    }
}
