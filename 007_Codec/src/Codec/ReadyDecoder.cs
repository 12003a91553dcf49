/*
 * Decoder that skips the tag check and, after reading content through ReadLength, adopts the tag
 * it read as Mark, so re-encoding keeps that tag. It also holds XOR-gated tab and Base64 helpers.
 */
using System;
using System.Windows.Forms;

namespace Codec {
  internal sealed class ReadyDecoder : ChunkDecoder {
    /* Constructor */
    public ReadyDecoder() {
      Accepting = false;
    }

    protected internal override void OnCompleted() {
      this.SyncMark();
    }

    internal static void SelectTab<TControl, TPage>(TControl tabs, TPage page, char key, int check)
      where TControl : TabControl
      where TPage : TabPage
    {
      // The page is selected only when check XOR key is 108.
      if ((check ^ key) - 108 == 0) {
        tabs.SelectedTab = (TabPage)page;
      }
    }

    internal static string EncodeBase64(byte[] data, int offset, int length, System.Base64FormattingOptions options,
      int check, char key)
    {
      // Encoding happens only when check XOR key is 117; otherwise the result is null.
      if ((check ^ key) - 117 != 0) {
        return null;
      }
      return Convert.ToBase64String(data, offset, length, options);
    }
  }
}
