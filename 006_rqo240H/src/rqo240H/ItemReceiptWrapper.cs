namespace rqo240H
{
    internal class ItemReceiptWrapper : ItemReceiptWrapperBase, ComponentWrapper
    {
        public ItemReceiptWrapper()
        {
        }

        /// <summary>
        /// Base setup runs first without a listener, then OperationBase.ApplyConnectionSettings receives this.
        /// </summary>
        public ItemReceiptWrapper(OperationContext accessRestrictedProperties)
        {
            OperationBase.ApplyConnectionSettings(accessRestrictedProperties, this);
        }
    }
}
