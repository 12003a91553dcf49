/*
 * Pairs a byte payload with an offset that starts at zero; callers set both fields.
 */
namespace Ciphers
{
    internal sealed class PayloadBlock
    {
        internal byte[] Payload;

        internal int Offset = 0;

        public PayloadBlock()
        {
        }

        static PayloadBlock()
        {
            Session.RegisterResourceResolver();
        }
    }
}
