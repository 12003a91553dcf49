/*
 * Declares a sealed Token that passes its code and text unchanged to the QN constructor.
 */
namespace dro150Q
{
    internal sealed class Token : QN
    {
        public Token(int code, string text) : base(code, text)
        {
        }
    }
}
