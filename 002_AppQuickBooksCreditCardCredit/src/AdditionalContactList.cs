/*
 * Holds AdditionalContact entries in the inherited L list and gives index-based access to each
 * entry's name and value. Entries come from AddContactFromText, which builds one from a text
 * block, or from SetCount, which pads the list with new contacts; both paths pass "12.0" to a()
 * and V() before adding. BuildContactsXml joins the XML of entries whose yr() is true. The
 * index-based getters and setters ignore out-of-range indexes instead of throwing.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    /// <summary>
    /// List of AdditionalContact entries; the list is created on first add or by SetCount, and
    /// GetCount reports zero until then.
    /// </summary>
    internal sealed class AdditionalContactList : RepeatingFieldBase {
        internal AdditionalContactList(Object owner, String name, String xmlName, String itemName, String itemXmlName, int kind, int access, int options) :
            base(owner, name, xmlName, itemName, itemXmlName, kind, access, options) {
        }
        /// <summary>
        /// Each call appends one entry; the text goes to the element's f(string) only after a() and
        /// V() are called with the same value.
        /// </summary>
        public override void AddContactFromText(string text) {
            if (L == null) {
                L = new ObjectList();
            }
            AdditionalContact contact = new AdditionalContact();
            contact.a("12.0");
            ((FieldBase)contact).V("12.0");
            ((ElementBase)contact).f(text);
            L.Add(contact);
        }
        /// <summary>
        /// With no list yet this returns "". Otherwise, for example, three entries where only the
        /// second passes yr() yield just that entry's ToXml output.
        /// </summary>
        internal override String BuildContactsXml() {
            if (L == null) {
                return "";
            }
            String xml = "";
            for (var i = 0; i < L.w(); i++) {
                AdditionalContact contact = (AdditionalContact)L.P(i);
                if (!(contact.yr())) {
                    continue;
                }
                xml += contact.ToXml();
            }
            return xml;
        }
        public int GetCount() {
            int count = L == null ? 0 : L.w();
            return count;
        }
        /// <summary>
        /// A count below the current size shrinks the list with L.s(count); a larger count appends
        /// new contacts, so a size of 2 and a count of 5 adds three.
        /// </summary>
        public void SetCount(int count) {
            if (L == null) {
                L = new ObjectList();
            }
            int missing = count - GetCount();
            if (missing < 0) {
                L.s(count);
                return;
            }
            while (missing > 0) {
                AdditionalContact contact = new AdditionalContact();
                contact.a("12.0");
                ((FieldBase)contact).V("12.0");
                L.Add(contact);
                missing--;
            }
        }
        public AdditionalContact GetContact(int index) {
            // Indexes outside the list yield null rather than reaching L.P.
            if (index < 0 || index >= GetCount()) {
                return null;
            }
            AdditionalContact contact = (AdditionalContact)L.P(index);
            return contact;
        }
        /// <summary>
        /// Out-of-range indexes give "" here, and the two setters below do nothing for them.
        /// SetCount must therefore grow the list before a new index can be written.
        /// </summary>
        public string GetContactName(int index) {
            AdditionalContact contact = GetContact(index);
            if (contact == null) {
                return "";
            }
            String name = contact.GetContactName();
            return name;
        }
        public string GetContactValue(int index) {
            AdditionalContact contact = GetContact(index);
            if (contact == null) {
                return "";
            }
            String value = contact.GetContactValue();
            return value;
        }
        public void SetContactName(int index, String name) {
            AdditionalContact contact = GetContact(index);
            if (contact != null) {
                contact.SetContactName(name);
            }
        }
        public void SetContactValue(int index, String value) {
            AdditionalContact contact = GetContact(index);
            if (contact != null) {
                contact.SetContactValue(value);
            }
        }
    }
}
