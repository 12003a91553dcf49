namespace rqo240H
{
    /// <summary>
    /// A Deposit transaction (written from its wrapper lKM and the readable qbXML model): deposit-to
    /// account, memo, date, cash back and the deposit lines (DepositLine).
    /// </summary>
    internal sealed class Deposit : TransactionBase
    {
        internal StringField fno;
        internal StringField W;
        internal StringField a;
        internal StringField j;
        internal NumberField E;
        internal DateField fnp;
        internal StringField fnr;
        internal AmountField fnn;
        internal ReferenceField S;
        internal CashBackInfo fnk;
        internal DepositLineList fnl;
        internal ReferenceField t;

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
            return "Deposit";
        }

        public Deposit(object parent, object owner) : base(owner)
        {
            if (parent is lKq)
            {
                events = (lKq)parent;
            }
            BuildFields();
        }

        /// <summary>Thirteen fields; the deposit lines go last (Ufd).</summary>
        protected internal override void BuildFields()
        {
            fno = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
            W = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            a = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            j = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
            E = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
            fnp = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
            fnr = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
            fnn = new AmountField(this, "", "DepositTotal", "DepositTotal", 2, 2, 0);
            S = new ReferenceField(this, "", "DepositToAccount", "DepositToAccountRef", 0, 1, 2);
            fnk = new CashBackInfo(this, "CashBackInfo", "CashBackInfoRet", 1, 1, 2);
            fnl = new DepositLineList(this, "DepositLine", "", "DepositLineRet", "", 1, 1, 2);
            ((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
            t = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
            // ExchangeRate and Currency are sent from qbXML 8.0 on.
            ((QbField)((TransactionBase)this).V).h("8.0");
            t.h("8.0");
            base.fields = new QbField[] { fno, W, a, j, E, fnp, S, fnr, fnn, fnk, t, ((TransactionBase)this).V, fnl };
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
        public string A() { return fnk.D(); }
        public string p() { return fnk.Memo(); }
        public void l(string value) { fnk.Memo(value); }
        public ItemList b() { return fnl.A(); }
        public new string y() { return S.F(); }
        public new void D(string value) { S.i(value); }
        public new string M() { return S.A(); }
        public void s(string value) { S.M(value); }
        public string Q() { return fnr.r(); }
        public new void G(string value) { fnr.ChangeValue(value); }
        public new string V() { return fno.r(); }
        public string w() { return fnn.T(); }
        public new string F() { return fnp.r(); }
        public new void K(string value) { fnp.ChangeValue(value); }
    }
}
