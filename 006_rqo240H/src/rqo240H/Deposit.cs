namespace rqo240H
{
    /// <summary>
    /// A Deposit transaction (written from its wrapper DepositWrapperBase and the readable qbXML model): deposit-to
    /// account, memo, date, cash back and the deposit lines (DepositLine).
    /// </summary>
    internal sealed class Deposit : TransactionBase
    {
        internal StringField txnId;
        internal StringField timeCreated;
        internal StringField timeModified;
        internal StringField editSequence;
        internal NumberField txnNumber;
        internal DateField txnDate;
        internal StringField memo;
        internal AmountField depositTotal;
        internal ReferenceField depositToAccountRef;
        internal CashBackInfo fnk;
        internal DepositLineList depositLines;
        internal ReferenceField currencyRef;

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
            return "Deposit";
        }

        public Deposit(object parent, object owner) : base(owner)
        {
            if (parent is DepositEvents)
            {
                events = (DepositEvents)parent;
            }
            BuildFields();
        }

        /// <summary>Thirteen fields; the deposit lines go last (GetAccountLinesIndex).</summary>
        protected internal override void BuildFields()
        {
            txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
            timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
            txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
            txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
            memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
            depositTotal = new AmountField(this, "", "DepositTotal", "DepositTotal", 2, 2, 0);
            depositToAccountRef = new ReferenceField(this, "", "DepositToAccount", "DepositToAccountRef", 0, 1, 2);
            fnk = new CashBackInfo(this, "CashBackInfo", "CashBackInfoRet", 1, 1, 2);
            depositLines = new DepositLineList(this, "DepositLine", "", "DepositLineRet", "", 1, 1, 2);
            ((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
            currencyRef = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
            // ExchangeRate and Currency are sent from qbXML 8.0 on.
            ((QbField)((TransactionBase)this).V).h("8.0");
            currencyRef.h("8.0");
            base.fields = new QbField[] { txnId, timeCreated, timeModified, editSequence, txnNumber, txnDate, depositToAccountRef, memo, depositTotal, fnk, currencyRef, ((TransactionBase)this).V, depositLines };
            fieldCount = 13;
        }

        public override void SetQbxmlVersion(string version)
        {
            if (!QbxmlSession.IsVersionAtLeast(version, "2.0"))
            {
                throw new QbxmlException(999, "The Deposit component requires that QBXMLVersion be 2.0 or higher.");
            }
            base.SetQbxmlVersion(version);
        }

        protected internal override void CheckUpdateSupported()
        {
            if (!((QbxmlSession)this).IsVersionAtLeast("7.0"))
            {
                throw new QbxmlException(752, "QBXMLVersion must be 7.0 or higher to modify Deposits.");
            }
        }

        /// <summary>"TxnType[i]" reads the transaction type of deposit line i.</summary>
        protected internal override string Config(ConfigLine field)
        {
            if (field.IsNamed("TxnType") && field.IsRead())
            {
                return ((DepositLine)b()[field.GetIndex()]).TxnType();
            }
            return base.Config(field);
        }

        public new string T() { return fnk.AccountId(); }
        public void p(string value) { fnk.AccountId(value); }
        public string J() { return fnk.AccountName(); }
        public void V(string value) { fnk.AccountName(value); }
        public string r() { return fnk.Amount(); }
        public new void u(string value) { fnk.Amount(value); }
        public string A() { return fnk.GetLineId(); }
        public string p() { return fnk.Memo(); }
        public void l(string value) { fnk.Memo(value); }
        public ItemList b() { return depositLines.GetItems(); }
        public new string y() { return depositToAccountRef.GetListId(); }
        public new void D(string value) { depositToAccountRef.SetListId(value); }
        public new string M() { return depositToAccountRef.GetFullName(); }
        public void SetDepositToAccountName(string value) { depositToAccountRef.SetFullName(value); }
        public string GetMemo() { return memo.GetValue(); }
        public new void G(string value) { memo.ChangeValue(value); }
        public new string V() { return txnId.GetValue(); }
        public string GetDepositTotal() { return depositTotal.GetValue(); }
        public new string F() { return txnDate.GetValue(); }
        public new void K(string value) { txnDate.ChangeValue(value); }
    }
}
