/*
 * Declares a type whose three constructors pass zero, a code with a message, or a message alone to
 * matching constructors of atF.
 */
using rqo150S;

namespace EvdeFen.QuickBooks
{
    internal class QuickBooksException : atF
    {
        public QuickBooksException() : base(0)
        {
        }

        public QuickBooksException(int code, string message) : base(code, message)
        {
        }

        public QuickBooksException(string message) : base(message)
        {
        }
    }
}
