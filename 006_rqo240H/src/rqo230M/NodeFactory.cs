/*
 * Defines an RRe subclass whose EEr override creates RYd instances.
 */
namespace rqo230M
{
    using rqo230;
    using rDR;
    using rn30;
internal sealed class NodeFactory : RRe
{
public NodeFactory(object owner) : base(null, owner) {
}
protected internal override RmJ EEr() {
// Each call returns a new RYd, passing false and this factory.
RmJ result = new RYd(false, this);
return result;
}
}
}
