namespace rqo240H
{
    /// <summary>
    /// A JournalEntry transaction (written from its wrapper JournalEntryWrapperBase and the readable qbXML model): date,
    /// reference number, adjustment flag, currency and the debit/credit lines (JournalLine).
    /// </summary>
    internal sealed class JournalEntry : TransactionBase
    {
        internal StringField txnId;
        internal StringField timeCreated;
        internal StringField timeModified;
        internal StringField editSequence;
        internal NumberField txnNumber;
        internal DateField txnDate;
        internal StringField refNumber;
        internal BoolFlagField isAdjustment;
        internal BoolField isHomeCurrencyAdjustment;
        internal BoolField isAmountsEnteredInHomeCurrency;
        internal ReferenceField currencyRef;
        internal JournalLineList journalLines;

        internal override int GetAccountLinesIndex()
        {
            return 12;
        }

        internal override int GetItemLinesIndex()
        {
            return -1;
        }

        internal override string GetObjectName()
        {
            return "JournalEntry";
        }

        public JournalEntry(object parent, object owner) : base(owner)
        {
            if (parent is JournalEntryEvents)
            {
                events = (JournalEntryEvents)parent;
            }
            BuildFields();
        }

        protected internal override void BuildFields()
        {
            txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
            timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0);
            txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
            // The date takes usage 3: vj makes it optional from qbXML 2.0 on.
            txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 3, 2, 2);
            refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
            isAdjustment = new BoolFlagField(this, 0, "Adjustment", "IsAdjustment", 1, 1, 2);
            isHomeCurrencyAdjustment = new BoolField(this, false, "IsHomeCurrencyAdjustment", "IsHomeCurrencyAdjustment", 1, 2, 2);
            isAmountsEnteredInHomeCurrency = new BoolField(this, false, "IsAmountsEnteredInHomeCurrency", "IsAmountsEnteredInHomeCurrency", 1, 1, 2);
            currencyRef = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
            ((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
            journalLines = new JournalLineList(this, "JournalLine", "", "JournalDebitLine", "JournalCreditLine", 1, 1, 2);
            isHomeCurrencyAdjustment.h("8.0");
            isAmountsEnteredInHomeCurrency.h("8.0");
            ((QbField)((TransactionBase)this).V).h("8.0");
            currencyRef.h("8.0");
            isAdjustment.h("3.0");
            base.fields = new QbField[] { txnId, timeCreated, timeModified, editSequence, txnNumber, txnDate, refNumber, isAdjustment, isHomeCurrencyAdjustment, isAmountsEnteredInHomeCurrency, currencyRef, ((TransactionBase)this).V, journalLines };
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

        public int GetIsAdjustment() { return isAdjustment.GetState(); }
        public void SetAdjustment(int value) { isAdjustment.SetState(value); }
        public ItemList p() { return journalLines.GetItems(); }
        public new string T() { return txnId.GetValue(); }
        public new string x() { return refNumber.GetValue(); }
        public void SetRefNumber(string value) { refNumber.ChangeValue(value); }
        public new string F() { return txnDate.GetValue(); }
        public void b(string value) { txnDate.ChangeValue(value); }
    }
}
