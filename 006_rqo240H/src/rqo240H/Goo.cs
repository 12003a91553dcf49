namespace rqo240H
{
    /// <summary>
    /// There is no parameterless constructor, so an OperationContext argument is always supplied.
    /// </summary>
    internal class Goo : lZZ, ComponentWrapper
    {
        /// <summary>
        /// The base runs with no listener, then lSy.cU receives this.
        /// </summary>
        public Goo(OperationContext accessRestrictedProperties)
        {
            lSy.cU(accessRestrictedProperties, this);
        }
    }
}
