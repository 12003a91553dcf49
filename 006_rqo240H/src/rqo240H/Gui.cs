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
            lSy.cU(request, this);
        }
    }
}
