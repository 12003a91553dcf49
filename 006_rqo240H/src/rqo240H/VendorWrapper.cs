using rqo240H;
namespace rqo240H
{
    internal class VendorWrapper : VendorWrapperBase, ComponentWrapper
    {
        public VendorWrapper()
        {
        }
        public VendorWrapper(OperationContext request)
        {
            OperationBase.ApplyConnectionSettings(request, this);
        }
    }
}
