using System.Runtime.CompilerServices;

namespace rqo240H
{
    internal partial class WT
    {
        private static jDh<string, jDh<string, string>> s_valueMaps;
        private static jDh<string, System.Collections.Generic.List<string[]>> s_rowLists;
        private jDh<string, string> _values = new jDh<string, string>();
        private System.Collections.Generic.List<string[]> _rows =
            new Wii<string[]>();

        private WT()
        {
        }
    }
}
