/*
 * Builds a key object from two BinaryBuffers. The public buffer yields Secondary then Primary, and
 * the private buffer yields Tertiary, Quaternary, Quinary and Octonary, before Initialize runs.
 * SelectTab sets a TabControl's selected page only when key XOR selector is 46.
 */
namespace Codec {
    using System;
    using System.Security;
    using System.Windows.Forms;

    internal sealed class TabSection : ExtendedHandler {
        public TabSection(BinaryBuffer publicPart, BinaryBuffer privatePart, string identifier) {
            try {
                this.Secondary = new BigNumber(1, publicPart.ReadByteArray());
                base.Primary = new BigNumber(1, publicPart.ReadByteArray());
                // The private buffer is read only after both public reads succeed. A failure in
                // either buffer becomes WrappedException code 280.
                base.Tertiary = new BigNumber(1, privatePart.ReadByteArray());
                this.Quaternary = new BigNumber(1, privatePart.ReadByteArray());
                this.Quinary = new BigNumber(1, privatePart.ReadByteArray());
                base.Octonary = new BigNumber(1, privatePart.ReadByteArray());
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get(')', 8, 2043366605, 2));
            }
            this.Initialize(identifier);
        }

        [SecuritySafeCritical]
        internal static void SelectTab<TTabs, TPage>(TTabs tabs, TPage page, int key, char selector) where TTabs : TabControl where TPage : TabPage {
            if ((key ^ selector) == 46) {
                tabs.SelectedTab = page;
            }
        }

        [SecuritySafeCritical]
        static TabSection() {
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
