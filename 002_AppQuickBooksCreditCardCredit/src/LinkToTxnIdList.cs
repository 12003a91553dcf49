/*
 * Keeps LinkToTxnID text fields in L, plus a currentIndex cursor that GetCurrentValue and
 * SetCurrentValue use. Writes past the end grow the list through EnsureCount, and reads past the
 * end give "". BuildXml copies X onto each entry whose yr() is true and joins their yK() output.
 * AddLinkFromXml replaces the whole list with a single entry cut from the text between the item's
 * tags.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class LinkToTxnIdList : RepeatingFieldBase {
        private int currentIndex = 0;
        public LinkToTxnIdList(Object owner, String name, String xmlName, String itemName,
            String itemXmlName, int kind, int access, int options) :
            base(owner, name, xmlName, itemName, itemXmlName, kind, access, options) {
            currentIndex = 0;
            // L is created here, so the index methods below call L.w() without a null check.
            L = new ObjectList();
        }
        internal override String BuildXml() {
            if (L == null) {
                return "";
            }
            String xml = "";
            for (var i = 0; i < L.w(); i++) {
                TextField item = (TextField)L.P(i);
                if (!(item.yr())) {
                    continue;
                }
                ((FieldBase)item).X = X;
                xml += item.yK();
            }
            return xml;
        }
        public override void AddLinkFromXml(string xml) {
            L = new ObjectList();
            TextField item = new TextField(O(), "", "LinkToTxnID", "LinkToTxnID",
                q(), V(), base.a());
            String startTag = "<" + item.yl() + ">";
            String endTag = "</" + item.yl() + ">";
            // start points just past the opening tag and end points at the closing tag, so the
            // slice is the text between the two tags.
            var start = xml.IndexOf(startTag) + startTag.Length;
            var end = xml.IndexOf(endTag);
            item.yp(StringSlicer.I(xml, start, end));
            L.Add(item);
        }
        public String GetCurrentValue() {
            String value = GetLinkToTxnId(currentIndex);
            return value;
        }
        public string GetLinkToTxnId(int index) {
            String value;
            if (index < L.w()) {
                value = ((TextField)L.O(index)).f();
            } else {
                value = "";
            }
            return value;
        }
        public void SetCurrentValue(string value) {
            SetLinkToTxnId(currentIndex, value);
        }
        /// <summary>
        /// Writing index 4 into a two-entry list first grows it to five through EnsureCount, which
        /// adds newly created fields at 2, 3 and 4.
        /// </summary>
        public void SetLinkToTxnId(int index, String value) {
            if (index >= L.w()) {
                EnsureCount(index + 1);
            }
            ((TextField)L.O(index)).B(value);
        }
        public void EnsureCount(int count) {
            TextField item;
            if (count < L.w()) {
                L.s(count);
                return;
            }
            while (L.w() < count) {
                item = new TextField(O(), "", "LinkToTxnID", "LinkToTxnID",
                    q(), V(), base.a());
                L.Add(item);
            }
        }
        public int GetCurrentIndex() {
            int index = currentIndex;
            return index;
        }
        /// <summary>
        /// The cursor is not bounds-checked; an out-of-range value makes GetCurrentValue return ""
        /// and makes SetCurrentValue grow the list.
        /// </summary>
        public void SetCurrentIndex(int index) {
            currentIndex = index;
        }
        public int GetCount() {
            int count = L.w();
            return count;
        }
    }
}
