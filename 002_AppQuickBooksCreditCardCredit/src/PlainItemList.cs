/*
 * Collects PlainItem entries in the inherited L list. AddPlainItem creates L on first use and
 * appends one PlainItem built from the given text on each call.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class PlainItemList : RepeatingFieldBase {
        internal PlainItemList(Object owner, String name, String xmlName, String itemName, String itemXmlName, int kind, int access, int options) :
            base(owner, name, xmlName, itemName, itemXmlName, kind, access, options) {
        }
        public override void AddPlainItem(string text) {
            if (L == null) {
                L = new ObjectList();
            }
            PlainItem item = new PlainItem(text);
            L.Add(item);
        }
    }
}
