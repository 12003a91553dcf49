namespace rqo240H
{
    /// <summary>
    /// A TimeTracking transaction (written from its wrapper GGG and the readable qbXML model): the
    /// employee, customer, service item, payroll wage item, duration, notes and billable status.
    /// </summary>
    internal sealed class TimeTracking : TransactionBase
    {
        internal StringField fno;
        internal StringField W;
        internal StringField a;
        internal StringField j;
        internal DateField b;
        internal ReferenceField E;
        internal ReferenceField fnk;
        internal ReferenceField A;
        internal AmountField fnq;
        internal DurationField k;
        internal ReferenceField S;
        internal ReferenceField t;
        internal StringField fnr;
        internal BoolFlagField fnl;
        internal BoolFlagField fnm;
        internal EnumField v;

        internal override int Ufd()
        {
            return -1;
        }

        internal override int UfB()
        {
            return -1;
        }

        internal override string GetObjectName()
        {
            return "TimeTracking";
        }

        public TimeTracking(object parent, object owner) : base(owner)
        {
            BuildFields();
            if (parent is GGl)
            {
                events = (GGl)parent;
            }
        }

        protected internal override void BuildFields()
        {
            fno = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
            W = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            a = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            j = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0, 16);
            b = new DateField(this, "", "TransactionDate", "TxnDate", 0, 1, 2);
            E = new ReferenceField(this, "", "Employee", "EntityRef", 0, 0, 2);
            // Customer and service item take usage 3: vj decides from IsBillable.
            fnk = new ReferenceField(this, "", "Customer", "CustomerRef", 3, 1, 2);
            A = new ReferenceField(this, "", "ServiceItem", "ItemServiceRef", 3, 1, 2);
            fnq = new AmountField(this, "", "Rate", "Rate", 1, 2, 2);
            k = new DurationField(this, 0, "Duration", "Duration", 0, 0, 2);
            S = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
            t = new ReferenceField(this, "", "PayrollWageItem", "PayrollItemWageRef", 1, 1, 2);
            fnr = new StringField(this, "", "Notes", "Notes", 1, 1, 2, 4095);
            fnl = new BoolFlagField(this, 0, "IsBillable", "IsBillable", 1, 1, 2);
            fnm = new BoolFlagField(this, 0, "IsBilled", "IsBilled", 2, 1, 0);
            // Codes 1 Billable, 2 NotBillable, 3 HasBeenBilled; the status needs qbXML 6.0.
            v = new EnumField(this, 0, "BillableStatus", "BillableStatus", 1, 1, 2, 3);
            v.F("Billable", 1);
            v.F("NotBillable", 2);
            v.F("HasBeenBilled", 3);
            v.h("6.0");
            fnl.x("5.0");
            fnm.x("5.0");
            base.fields = new QbField[] { fno, W, a, j, b, E, fnk, A, fnq, k, S, t, fnr, v, fnl, fnm };
            fieldCount = 16;
        }

        /// <summary>Customer (6) and service item (7) are required when IsBillable is true.</summary>
        protected internal override int GetSpecialUsage(int index, int operation)
        {
            switch (index)
            {
                case 6:
                    return fnl.h() == 1 ? 0 : 1;
                case 7:
                    return fnl.h() == 1 ? 0 : 1;
                default:
                    throw new QbxmlException(904, "Internal error: Unknown usage for field " + index);
            }
        }

        protected internal override void CheckUpdateSupported()
        {
            if (!((QbxmlSession)this).IsVersionAtLeast("6.0"))
            {
                throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Time Tracking transactions.");
            }
        }

        /// <summary>Sets the billable status and keeps IsBillable/IsBilled in step with it.</summary>
        public void aD(int value)
        {
            v.gc(value);
            fnl.i(0);
            fnm.i(0);
            if (value == 1)
            {
                fnl.i(1);
            }
            if (value == 2)
            {
                fnl.i(2);
            }
            if (value == 3)
            {
                fnm.i(1);
            }
        }

        public new int T() { return v.Q(); }
        public new string x() { return fnk.F(); }
        public void O(string value) { fnk.i(value); }
        public string J() { return fnk.A(); }
        public new void i(string value) { fnk.M(value); }
        public new string F() { return k.GetHoursMinutes(); }
        public new void K(string value) { k.SetHoursMinutes(value); }
        public new string y() { return E.F(); }
        public void x(string value) { E.i(value); }
        public string Q() { return E.A(); }
        public new void M(string value) { E.M(value); }
        public new string N() { return fnr.r(); }
        public void z(string value) { fnr.ChangeValue(value); }
        public new string u() { return t.F(); }
        public new void F(string value) { t.i(value); }
        public new string D() { return t.A(); }
        public void Q(string value) { t.M(value); }
        public new string G() { return fno.r(); }
        public new string i() { return A.F(); }
        public new void G(string value) { A.i(value); }
        public new string V() { return A.A(); }
        public new void T(string value) { A.M(value); }
        public string O() { return b.r(); }
        public new void D(string value) { b.ChangeValue(value); }
    }
}
