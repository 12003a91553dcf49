/*
 * Subtype of LVJ whose constructors only forward their arguments to LVJ.
 */
namespace dro150A
{
    internal class LVU : LVJ
    {
        /// <summary>
        /// Supplies zero as the single base argument.
        /// </summary>
        public LVU()
            : base(0)
        {
        }

        public LVU(int code, string message)
            : base(code, message)
        {
        }

        public LVU(string message)
            : base(message)
        {
        }
    }
}
