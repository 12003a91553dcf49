namespace rqo240H
{
    internal class lZF : lZS, ComponentWrapper
    {
        public lZF()
        {
        }

        /// <summary>
        /// Base setup runs first without a listener, then lSy.cU receives this.
        /// </summary>
        public lZF(OperationContext accessRestrictedProperties)
        {
            lSy.cU(accessRestrictedProperties, this);
        }
    }
}
