/*
 * Reads a key from ASN.1 data through Message. The outer sequence and its version integer are read
 * first. An optional algorithm identifier (OID plus NULL) and an optional octet-string wrapper are
 * then skipped, and eight integers follow. They fill Primary through Octonary in that order before
 * Initialize runs. ApplyGridOptions sets one of two DataGridView flags, chosen by key XOR
 * selector.
 */
namespace Codec {
    using System;
    using System.Security;
    using System.Windows.Forms;

    internal sealed class GridViewSection : ExtendedHandler {
        public GridViewSection(byte[] data, string identifier) {
            Message reader = new Message(data);
            try {
                // This try covers only the sequence entry and the version integer, which is read
                // and discarded. Failures in the branch below are not converted to
                // WrappedException.
                reader.EnterSequence();
                reader.ReadInteger();
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get('\u0003', 12, 2043366605, 2));
            }
            byte[] element = reader.ReadElement();
            // LastTag is tested by bit mask, not equality. For example, a sequence tag of 48 gives
            // 48 & 16 = 16 and enters the branch, while an integer tag of 2 gives 2 & 16 = 0 and
            // skips it.
            if ((reader.LastTag() & 16) == 16) {
                // The element just read is treated as an algorithm identifier. Its OID and NULL
                // are consumed only to check its shape, and the values are not kept.
                Message algorithm = new Message(element);
                algorithm.ReadObjectIdentifier();
                algorithm.ReadNull();
                element = reader.ReadElement();
                // An octet-string tag (4) means the key is wrapped. The reader is replaced by one
                // over the inner bytes, whose own sequence and version integer are skipped before
                // the first key integer is read.
                if ((reader.LastTag() & 4) == 4) {
                    reader = new Message(element);
                    reader.EnterSequence();
                    reader.ReadInteger();
                    element = reader.ReadElement();
                }
            }
            // Any tag with the bit value 2 set passes this check. If the tag does not have it, the
            // data is rejected before any field is assigned.
            if ((reader.LastTag() & 2) != 2) {
                throw new WrappedException(280, StringHelper.Decode(695702903, 15, '\u0083', 0));
            }
            try {
                // The element already read becomes Primary, and the next seven elements are read
                // in sequence order, so a missing element fails partway through with some fields
                // already set.
                this.Primary = new BigNumber(1, element);
                this.Secondary = new BigNumber(1, reader.ReadElement());
                this.Tertiary = new BigNumber(1, reader.ReadElement());
                this.Quaternary = new BigNumber(1, reader.ReadElement());
                this.Quinary = new BigNumber(1, reader.ReadElement());
                this.Senary = new BigNumber(1, reader.ReadElement());
                this.Septenary = new BigNumber(1, reader.ReadElement());
                this.Octonary = new BigNumber(1, reader.ReadElement());
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get('Õ', 12, 2043366600, 7));
            }
            this.Initialize(identifier);
        }

        [SecuritySafeCritical]
        internal static void ApplyGridOptions<TGrid>(TGrid grid, bool value, short key, int selector) where TGrid : DataGridView {
            // A result of 92 sets AllowUserToResizeRows and 93 sets MultiSelect. Any other result
            // leaves the grid unchanged.
            switch (key ^ selector) {
                case 92:
                    grid.AllowUserToResizeRows = value;
                    break;

                case 93:
                    grid.MultiSelect = value;
                    break;
            }
        }

        [SecuritySafeCritical]
        static GridViewSection() {
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
