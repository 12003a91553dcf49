/*
 * Declares a sealed ErrorFormatter subclass whose constructor just forwards a numeric code and
 * message to its base.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace App.QuickBooks.CreditCardCredit
{
    internal sealed class ContentEnvelope : ErrorFormatter
    {
        public ContentEnvelope(int code, string message) : base(code, message)
        {
        }
    }
}
