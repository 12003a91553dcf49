/*
 * Reports progress in fixed steps from the share of Mode already consumed, with Retries as the
 * next step counter.
 */
using System.IO;

namespace Codec
{
    // Token: 0x02000005 RID: 5
    internal sealed partial class Base64Codec : ProtocolClient
    {
        // Token: 0x06000047 RID: 71 RVA: 0x0000483C File Offset: 0x00002A3C
        private void UpdateProgress()
        {
            // The zero checks prevent dividing by Mode and an endless loop on a zero step.
            if (this.atEnd && this.context.Ⴗ != 0 && base.Mode != 0)
            {
                try
                {
                    int num = (base.Mode - this.source.GetPositionInt()) * 100 / base.Mode;
                    // Mode 200, position 50, Ⴗ 25, Retries 1: percent is 75, so it reports 25, 50
                    // and 75, leaving Retries at 4.
                    while (num >= this.context.Ⴗ * base.Retries)
                    {
                        ReportProgress(this.context.Ⴗ * base.Retries);
                        base.Retries++;
                    }
                }
                catch (IOException)
                {
                    // A failed position read becomes ProtocolException code 5.
                    throw new ProtocolException(5, ErrorFactory.Ⴅ(0, 1004558203, typeof(ႤႰႤ)));
                }
            }
        }
    }
}
