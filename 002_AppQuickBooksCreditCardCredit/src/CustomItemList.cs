/*
 * Collects CustomItem entries in the inherited L list. AddCustomItem creates L on first use and
 * appends one CustomItem built from the given text on each call, keeping earlier entries.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class CustomItemList : RepeatingFieldBase {
        internal CustomItemList(Object owner, String name, String xmlName, String itemName,
            String itemXmlName, int kind, int access, int options) :
            base(owner, name, xmlName, itemName, itemXmlName, kind, access, options) {
        }
        public override void AddCustomItem(string text) {
            if (L == null) {
                L = new ObjectList();
            }
            CustomItem item = new CustomItem(text);
            L.Add(item);
        }
    }
}
