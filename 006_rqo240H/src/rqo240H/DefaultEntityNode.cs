/*
 * Sealed uiK subtype whose base constructor gets null plus the supplied object.
 */
namespace rqo240H
{
    internal sealed class DefaultEntityNode : uiK
    {
        public DefaultEntityNode(object d)
            : base(null, d)
        {

        }

        protected internal override uBn URn()
        {
            // Each call builds a new uKc from false and this instance.
            uBn c = new uKc(false, this);
            return c;
        }
    }
}
