/*
 * Holds a transaction link made of two text fields, TxnID and TxnLineID, in A slots 0 and 1. It
 * has a getter and setter for each field and fixed LinkToTxn start and end tags.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class LinkToTxnRef : CreditCardTxnBase {
        private TextField txnId;
        private TextField txnLineId;
        public LinkToTxnRef(Object owner, String name, String xmlName, int kind, int access,
            int options) : base(owner, name, xmlName, kind, access, options) {
            txnId = new TextField(owner, "", "TxnId", "TxnID", 0, 2, 1);
            txnLineId = new TextField(owner, "", "TxnLineId", "TxnLineID", 0, 2, 1);
            H = 2;
            base.A = new FieldBase[2];
            base.A[0] = txnId;
            base.A[1] = txnLineId;
        }
        /// <summary>
        /// The result is true as soon as yr() is true for either of the two fields, and false only
        /// when both report false.
        /// </summary>
        internal override bool IsEmpty() {
            bool hasValue = txnId.yr() || txnLineId.yr();
            return hasValue;
        }
        public override string GetStartTag() {
            string tag = "<LinkToTxn>";
            return tag;
        }
        public override string GetEndTag() {
            string tag = "</LinkToTxn>";
            return tag;
        }
        public String GetTxnId() {
            String value = txnId.f();
            return value;
        }
        public String GetTxnLineId() {
            String value = txnLineId.f();
            return value;
        }
        public void SetTxnId(String value) {
            txnId.B(value);
        }
        public void SetTxnLineId(String value) {
            txnLineId.B(value);
        }
    }
}
