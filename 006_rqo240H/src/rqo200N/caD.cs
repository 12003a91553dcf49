/*
 * Pairs a cap with a caW, both allocated when the object is built.
 */
namespace rqo200N

{

    internal sealed class caD
    {
        public cap V = new cap(); public caW dfe = new caW();
    }
}
