using rqo240H;
namespace rqo240H
{
    internal class Gui : GuV, lSc
    {
        public Gui()
        {
        }
        public Gui(llT request)
        {
            lSy.cU(request, this);
        }
    }
}
