/*
 * Decoder node with Mark 12 that writes its buffer as bytes, plus a static helper that sets a
 * ToolStripItem's Enabled flag.
 */
namespace Codec
{
    using System;
    using System.Windows.Forms;

    internal sealed class MenuItemEnabler : ChunkDecoder
    {
        public MenuItemEnabler()
        {
            base.Mark = 12;
        }

        public override void WriteTo(BerStream writer)
        {
            writer.WriteBytes(base.Buffer, base.Mark);
        }

        internal static void SetEnabled<T>(T item, bool enabled, char key, int check) where T : ToolStripItem
        {
            item.Enabled = enabled;
        }
    }
}
