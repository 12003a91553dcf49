/*
 * Holds two caW instances, l and g, created fresh for each caS.
 */
namespace rqo200N

{

    internal sealed class caS
    {
        public caW l = new caW(), g = new caW();
    }
}
