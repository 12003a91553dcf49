namespace rqo240H
{
    /// <summary>
    /// A JournalEntry transaction (written from its wrapper lZM and the readable qbXML model): date,
    /// reference number, adjustment flag, currency and the debit/credit lines (JournalLine).
    /// </summary>
    internal sealed class JournalEntry : TransactionBase
    {
        internal StringField fno;
        internal StringField W;
        internal StringField a;
        internal StringField j;
        internal NumberField E;
        internal DateField fnp;
        internal StringField fnr;
        internal BoolFlagField fnk;
        internal BoolField fnm;
        internal BoolField fnn;
        internal ReferenceField t;
        internal JournalLineList fnl;

        internal override int Ufd()
        {
            return 12;
        }

        internal override int UfB()
        {
            return -1;
        }

        internal override string GetObjectName()
        {
            return "JournalEntry";
        }

        public JournalEntry(object parent, object owner) : base(owner)
        {
            if (parent is lZq)
            {
                events = (lZq)parent;
            }
            BuildFields();
        }

        protected internal override void BuildFields()
        {
            fno = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
            W = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            a = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            j = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0);
            E = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
            // The date takes usage 3: vj makes it optional from qbXML 2.0 on.
            fnp = new DateField(this, "", "TransactionDate", "TxnDate", 3, 2, 2);
            fnr = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
            fnk = new BoolFlagField(this, 0, "Adjustment", "IsAdjustment", 1, 1, 2);
            fnm = new BoolField(this, false, "IsHomeCurrencyAdjustment", "IsHomeCurrencyAdjustment", 1, 2, 2);
            fnn = new BoolField(this, false, "IsAmountsEnteredInHomeCurrency", "IsAmountsEnteredInHomeCurrency", 1, 1, 2);
            t = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
            ((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
            fnl = new JournalLineList(this, "JournalLine", "", "JournalDebitLine", "JournalCreditLine", 1, 1, 2);
            fnm.h("8.0");
            fnn.h("8.0");
            ((QbField)((TransactionBase)this).V).h("8.0");
            t.h("8.0");
            fnk.h("3.0");
            base.fields = new QbField[] { fno, W, a, j, E, fnp, fnr, fnk, fnm, fnn, t, ((TransactionBase)this).V, fnl };
            fieldCount = 13;
        }

        protected internal override int GetSpecialUsage(int index, int operation)
        {
            if (index != 5)
            {
                throw new QbxmlException(904, "Internal error: Unknown usage for field " + index);
            }
            if (!((QbxmlSession)this).IsVersionAtLeast("2.0"))
            {
                return 0;
            }
            return 1;
        }

        protected internal override void CheckUpdateSupported()
        {
            if (!((QbxmlSession)this).IsVersionAtLeast("6.0"))
            {
                throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Journal Entry transactions.");
            }
        }

        public int r() { return fnk.h(); }
        public void V(int value) { fnk.i(value); }
        public ItemList p() { return fnl.A(); }
        public new string T() { return fno.r(); }
        public new string x() { return fnr.r(); }
        public void p(string value) { fnr.ChangeValue(value); }
        public new string F() { return fnp.r(); }
        public void b(string value) { fnp.ChangeValue(value); }
    }
}
