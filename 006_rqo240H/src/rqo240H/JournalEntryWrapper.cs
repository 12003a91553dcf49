namespace rqo240H
{
    internal class JournalEntryWrapper : JournalEntryWrapperBase, ComponentWrapper
    {
        public JournalEntryWrapper()
        {
        }

        /// <summary>
        /// Base setup runs first without a listener, then OperationBase.ApplyConnectionSettings receives this.
        /// </summary>
        public JournalEntryWrapper(OperationContext accessRestrictedProperties)
        {
            OperationBase.ApplyConnectionSettings(accessRestrictedProperties, this);
        }
    }
}
