/*
 * Decoder that accepts any key byte and, once an element finishes, copies the key it read into
 * Window so that re-encoding reuses it.
 */
namespace Ciphers
{
    internal sealed class CodePointDecoder : ByteDecoder
    {
        
        public CodePointDecoder()
        {
            this.AllowExtension = false;
        }
        
        protected internal override void OnCompleted()
        {
            this.CaptureKeyState();
        }
        
        [System.Security.SecuritySafeCritical]
        internal static int GetCodePoint(char e, char p, int q, char r)
        {
            return char.ConvertToUtf32(e, p);
        }
    }
}
