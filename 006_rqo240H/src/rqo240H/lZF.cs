namespace rqo240H
{
    internal class lZF : lZS, ComponentWrapper
    {
        public lZF()
        {
        }

        /// <summary>
        /// Base setup runs first without a listener, then OperationBase.ApplyConnectionSettings receives this.
        /// </summary>
        public lZF(OperationContext accessRestrictedProperties)
        {
            OperationBase.ApplyConnectionSettings(accessRestrictedProperties, this);
        }
    }
}
