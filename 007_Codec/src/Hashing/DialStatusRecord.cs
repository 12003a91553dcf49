/*
 * Value type of fifteen consecutive int fields with no methods; callers read and write the fields
 * directly, and a default instance has every field zero.
 */
using System.ComponentModel;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct DialStatusRecord
    {
        public int FirstField;

        public int SecondField;

        public int ThirdField;

        public int FourthField;

        public int FifthField;

        public int SixthField;

        public int SeventhField;

        public int EighthField;

        public int NinthField;

        public int TenthField;

        public int EleventhField;

        public int TwelfthField;

        public int ThirteenthField;

        public int FourteenthField;

        public int FifteenthField;
    }
}
