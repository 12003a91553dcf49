namespace rqo240H
{
    /// <summary>
    /// There is no parameterless constructor, so an OperationContext argument is always supplied.
    /// </summary>
    internal class Goo : lZZ, ComponentWrapper
    {
        /// <summary>
        /// The base runs with no listener, then OperationBase.ApplyConnectionSettings receives this.
        /// </summary>
        public Goo(OperationContext accessRestrictedProperties)
        {
            OperationBase.ApplyConnectionSettings(accessRestrictedProperties, this);
        }
    }
}
