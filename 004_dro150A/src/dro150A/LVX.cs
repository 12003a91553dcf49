/*
 * Subtype of LVJ built only from a code and message, forwarded unchanged.
 */
using System.Data.Odbc;

namespace dro150A
{
    internal class LVX : LVJ
    {
        public LVX(int code, string message)
            : base(code, message)
        {
        }
    }
}
