/*
 * Value type holding three int counts, all zero by default, with no logic.
 */
using System.ComponentModel;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct CounterRecord
    {
        public int FirstCount;

        public int SecondCount;

        public int ThirdCount;
    }
}
