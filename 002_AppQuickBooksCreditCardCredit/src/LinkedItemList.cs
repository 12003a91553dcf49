/*
 * Holds LinkedItem entries in L, which the constructor creates. Each entry's name is accessed
 * through N() and O(), and its value through h() and e(). itemTypeName is stored in ahk. AddItem
 * appends one entry built from an XML fragment, and BuildXml copies X onto each entry whose yr()
 * is true and joins their yK() output.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class LinkedItemList : RepeatingFieldBase {
        public LinkedItemList(Object owner, String itemTypeName, String name, String xmlName, String itemName,
            String itemXmlName, int kind, int access, int options) :
            base(owner, name, xmlName, itemName, itemXmlName, kind, access, options) {
            ahk = itemTypeName;
            L = new ObjectList();
        }
        internal override String BuildXml() {
            if (L == null) {
                return "";
            }
            String xml = "";
            for (var i = 0; i < L.w(); i++) {
                LinkedItem item = (LinkedItem)L.P(i);
                if (!(item.yr())) {
                    continue;
                }
                item.X = X;
                xml += item.yK();
            }
            return xml;
        }
        public override void AddItem(string xml) {
            // H is passed as both the name and the XML name here, while EnsureItemCount passes aii
            // in those two places.
            LinkedItem item = new LinkedItem(O(), "", H, H, q(), V(), a());
            item.yp(xml);
            L.Add(item);
        }
        public String GetItemValue(int index) {
            String value;
            if (index >= L.w()) {
                value = "";
            } else {
                value = ((LinkedItem)L.O(index)).h();
            }
            return value;
        }
        public String GetItemName(int index) {
            String value;
            if (index >= L.w()) {
                value = "";
            } else {
                value = ((LinkedItem)L.O(index)).N();
            }
            return value;
        }
        /// <summary>
        /// Setters grow the list so the index exists, so index 3 on a one-entry list adds three
        /// entries; getters return "" past the end instead.
        /// </summary>
        public void SetItemValue(int index, String value) {
            if (index >= L.w()) {
                EnsureItemCount(index + 1);
            }
            ((LinkedItem)L.O(index)).e(value);
        }
        public void SetItemName(int index, String value) {
            if (index >= L.w()) {
                EnsureItemCount(index + 1);
            }
            ((LinkedItem)L.O(index)).O(value);
        }
        /// <summary>
        /// A count below the current size truncates the list through L.s; otherwise entries are
        /// appended until L.w() reaches the count.
        /// </summary>
        public void EnsureItemCount(int count) {
            LinkedItem item;
            if (count < L.w()) {
                L.s(count);
                return;
            }
            while (L.w() < count) {
                item = new LinkedItem(O(), "", aii, aii, q(), V(), a());
                L.Add(item);
            }
        }
        public int GetCount() {
            int count = L.w();
            return count;
        }
    }
}
