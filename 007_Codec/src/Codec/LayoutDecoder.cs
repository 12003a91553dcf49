/*
 * Extends ChunkDecoder with an IsHidden flag and two static helpers whose action depends on the
 * XOR of a key character and a check number.
 */
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Codec {
  internal class LayoutDecoder : ChunkDecoder {
    /* Variable Declarations */
    internal bool IsHidden;
    /* Method definitions */
    public LayoutDecoder() {}

    internal static void RefreshLayout<TControl>(TControl control, int check, char key) where TControl : Control {
      // An XOR result of 84 suspends layout, 85 refreshes the control, and any other value does
      // nothing.
      switch ((key ^ check) - 84) {
        case 0:
          control.SuspendLayout();
          break;
        case 1:
          control.Refresh();
          break;
      }
    }

    internal static Match GetMatch<TCollection>(TCollection matches, int index, short check, char key) where TCollection : MatchCollection {
      // The indexer is used only when key XOR check is 61; otherwise the result is null.
      if ((key ^ check) - 61 != 0) {
        return null;
      }
      return ((MatchCollection)matches)[index];
    }
  }
}
