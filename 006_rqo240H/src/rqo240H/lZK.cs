namespace rqo240H
{
    internal class lZK : lZM, ComponentWrapper
    {
        public lZK()
        {
        }

        /// <summary>
        /// Base setup runs first without a listener, then lSy.cU receives this.
        /// </summary>
        public lZK(OperationContext accessRestrictedProperties)
        {
            lSy.cU(accessRestrictedProperties, this);
        }
    }
}
