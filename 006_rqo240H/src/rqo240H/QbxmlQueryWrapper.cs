namespace rqo240H
{
    /// <summary>
    /// There is no parameterless constructor, so an OperationContext argument is always supplied.
    /// </summary>
    internal class QbxmlQueryWrapper : QbxmlQueryWrapperBase, ComponentWrapper
    {
        /// <summary>
        /// The base runs with no listener, then OperationBase.ApplyConnectionSettings receives this.
        /// </summary>
        public QbxmlQueryWrapper(OperationContext accessRestrictedProperties)
        {
            OperationBase.ApplyConnectionSettings(accessRestrictedProperties, this);
        }
    }
}
