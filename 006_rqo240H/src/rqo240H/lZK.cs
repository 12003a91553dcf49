namespace rqo240H
{
    internal class lZK : lZM, ComponentWrapper
    {
        public lZK()
        {
        }

        /// <summary>
        /// Base setup runs first without a listener, then OperationBase.ApplyConnectionSettings receives this.
        /// </summary>
        public lZK(OperationContext accessRestrictedProperties)
        {
            OperationBase.ApplyConnectionSettings(accessRestrictedProperties, this);
        }
    }
}
