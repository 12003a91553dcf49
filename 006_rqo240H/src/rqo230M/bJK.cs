/*
 * Returns false on every call; the local never changes before it is returned.
 */
namespace rqo230M
{
    internal static class bJK
    {
        public static bool H()
        {
            bool result = false;

            return result;
        }
    }
}
