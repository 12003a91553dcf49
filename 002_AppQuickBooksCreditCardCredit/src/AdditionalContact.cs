/*
 * Models one AdditionalContactRef element made of two text parts, ContactName and ContactValue,
 * each read and written through its own get/set pair. InitializeParts puts both parts in the A
 * array. ToXml either returns J unchanged or wraps the base class's yK() output in
 * AdditionalContactRef tags.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class AdditionalContact : ContactBase, ICloneable {
        private TextField contactName;
        private TextField contactValue;
        public AdditionalContact() {
            U("AdditionalContactRef", 1, 1, 2);
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same contactName and
        /// contactValue TextField instances with the original.
        /// </summary>
        public Object Clone() {
            Object copy = MemberwiseClone();
            return copy;
        }
        public override String GetElementName() {
            String elementName = "AdditionalContactRef";
            return elementName;
        }
        /// <summary>
        /// The order in A matters: ContactName goes in slot 0 and ContactValue in slot 1, and H
        /// ends at 2 after the two increments.
        /// </summary>
        protected internal override void InitializeParts() {
            contactName = new TextField(null, "", "ContactName", "ContactName", 0, 0, 2);
            contactValue = new TextField(null, "", "ContactValue", "ContactValue", 0, 0, 2);
            H = 0;
            A = new FieldBase[2];
            A[H++] = contactName;
            A[H++] = contactValue;
        }
        public System.String GetContactName() {
            System.String name = contactName.f();
            return name;
        }
        public void SetContactName(String name) {
            contactName.B(name);
        }
        public System.String GetContactValue() {
            System.String value = contactValue.f();
            return value;
        }
        public void SetContactValue(String value) {
            contactValue.B(value);
        }
        internal String ToXml() {
            String xml;
            // A non-empty J is returned as-is unless yJ() is true; otherwise J is cleared to ""
            // and the element is rebuilt from its parts.
            if (((ElementBase)this).J.Length > 0 && !(yJ())) {
                xml = ((ElementBase)this).J;
            } else {
                ((ElementBase)this).J = "";
                xml = "<" + GetElementName() + ">" + base.yK() + "</" + GetElementName() + ">";
            }
            return xml;
        }
    }
}
