/*
 * Collects OtherItem entries in the inherited L list. AddOtherItem creates L on first use and
 * appends one OtherItem built from the given text on each call.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class OtherItemList : RepeatingFieldBase {
        public OtherItemList(Object owner, String name, String xmlName, String itemName, String itemXmlName, int kind, int access, int options) :
            base(owner, name, xmlName, itemName, itemXmlName, kind, access, options) {
        }
        public override void AddOtherItem(string text) {
            if (L == null) {
                L = new ObjectList();
            }
            OtherItem item = new OtherItem(text);
            L.Add(item);
        }
    }
}
