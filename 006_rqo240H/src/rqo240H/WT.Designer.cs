using System.Runtime.CompilerServices;

namespace rqo240H
{
    internal partial class WT
    {
        private static ValueMap<string, ValueMap<string, string>> s_valueMaps;
        private static ValueMap<string, System.Collections.Generic.List<string[]>> s_rowLists;
        private ValueMap<string, string> _values = new ValueMap<string, string>();
        private System.Collections.Generic.List<string[]> _rows =
            new WalkableList<string[]>();

        private WT()
        {
        }
    }
}
