using rqo240H;
namespace rqo240H
{
    internal class Gui : GuV, ComponentWrapper
    {
        public Gui()
        {
        }
        public Gui(OperationContext request)
        {
            OperationBase.ApplyConnectionSettings(request, this);
        }
    }
}
