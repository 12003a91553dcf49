/*
 * Groups five caW instances, each allocated at construction so none starts out null.
 */
namespace rqo200N

{

    internal sealed class caB
    {
        public caW W = new caW(), r = new caW(), y = new caW(), d = new caW(), O = new caW();
    }
}
