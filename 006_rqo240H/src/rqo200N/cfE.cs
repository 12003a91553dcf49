/*
 * Holds four cfy instances, E, D, t and v, each created when a cfE is constructed.
 */
namespace rqo200N

{

    internal sealed class cfE
    {
        public cfy E = new cfy(), D = new cfy(), t = new cfy(), v = new cfy();
    }
}
