namespace rqo240H
{
    /// <summary>
    /// A TimeTracking transaction (written from its wrapper TimeTrackingWrapperBase and the readable qbXML model): the
    /// employee, customer, service item, payroll wage item, duration, notes and billable status.
    /// </summary>
    internal sealed class TimeTracking : TransactionBase
    {
        internal StringField txnId;
        internal StringField timeCreated;
        internal StringField timeModified;
        internal StringField editSequence;
        internal DateField txnDate;
        internal ReferenceField entityRef;
        internal ReferenceField customerRef;
        internal ReferenceField itemServiceRef;
        internal AmountField rate;
        internal DurationField duration;
        internal ReferenceField classRef;
        internal ReferenceField payrollItemWageRef;
        internal StringField notes;
        internal BoolFlagField isBillable;
        internal BoolFlagField isBilled;
        internal EnumField billableStatus;

        internal override int GetAccountLinesIndex()
        {
            return -1;
        }

        internal override int GetItemLinesIndex()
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
            if (parent is TimeTrackingEvents)
            {
                events = (TimeTrackingEvents)parent;
            }
        }

        protected internal override void BuildFields()
        {
            txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
            timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0, 16);
            txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 0, 1, 2);
            entityRef = new ReferenceField(this, "", "Employee", "EntityRef", 0, 0, 2);
            // Customer and service item take usage 3: vj decides from IsBillable.
            customerRef = new ReferenceField(this, "", "Customer", "CustomerRef", 3, 1, 2);
            itemServiceRef = new ReferenceField(this, "", "ServiceItem", "ItemServiceRef", 3, 1, 2);
            rate = new AmountField(this, "", "Rate", "Rate", 1, 2, 2);
            duration = new DurationField(this, 0, "Duration", "Duration", 0, 0, 2);
            classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
            payrollItemWageRef = new ReferenceField(this, "", "PayrollWageItem", "PayrollItemWageRef", 1, 1, 2);
            notes = new StringField(this, "", "Notes", "Notes", 1, 1, 2, 4095);
            isBillable = new BoolFlagField(this, 0, "IsBillable", "IsBillable", 1, 1, 2);
            isBilled = new BoolFlagField(this, 0, "IsBilled", "IsBilled", 2, 1, 0);
            // Codes 1 Billable, 2 NotBillable, 3 HasBeenBilled; the status needs qbXML 6.0.
            billableStatus = new EnumField(this, 0, "BillableStatus", "BillableStatus", 1, 1, 2, 3);
            billableStatus.F("Billable", 1);
            billableStatus.F("NotBillable", 2);
            billableStatus.F("HasBeenBilled", 3);
            billableStatus.h("6.0");
            isBillable.SetMaxVersion("5.0");
            isBilled.SetMaxVersion("5.0");
            base.fields = new QbField[] { txnId, timeCreated, timeModified, editSequence, txnDate, entityRef, customerRef, itemServiceRef, rate, duration, classRef, payrollItemWageRef, notes, billableStatus, isBillable, isBilled };
            fieldCount = 16;
        }

        /// <summary>Customer (6) and service item (7) are required when IsBillable is true.</summary>
        protected internal override int GetSpecialUsage(int index, int operation)
        {
            switch (index)
            {
                case 6:
                    return isBillable.GetState() == 1 ? 0 : 1;
                case 7:
                    return isBillable.GetState() == 1 ? 0 : 1;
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
            billableStatus.gc(value);
            isBillable.SetState(0);
            isBilled.SetState(0);
            if (value == 1)
            {
                isBillable.SetState(1);
            }
            if (value == 2)
            {
                isBillable.SetState(2);
            }
            if (value == 3)
            {
                isBilled.SetState(1);
            }
        }

        public new int T() { return billableStatus.GetValue(); }
        public new string x() { return customerRef.GetListId(); }
        public void SetCustomerId(string value) { customerRef.SetListId(value); }
        public string GetCustomerName() { return customerRef.GetFullName(); }
        public new void i(string value) { customerRef.SetFullName(value); }
        public new string F() { return duration.GetHoursMinutes(); }
        public new void K(string value) { duration.SetHoursMinutes(value); }
        public new string y() { return entityRef.GetListId(); }
        public void SetEntityId(string value) { entityRef.SetListId(value); }
        public string GetEntityName() { return entityRef.GetFullName(); }
        public new void M(string value) { entityRef.SetFullName(value); }
        public new string N() { return notes.GetValue(); }
        public void SetNotes(string value) { notes.ChangeValue(value); }
        public new string u() { return payrollItemWageRef.GetListId(); }
        public new void F(string value) { payrollItemWageRef.SetListId(value); }
        public new string D() { return payrollItemWageRef.GetFullName(); }
        public void SetPayrollItemWageName(string value) { payrollItemWageRef.SetFullName(value); }
        public new string G() { return txnId.GetValue(); }
        public new string i() { return itemServiceRef.GetListId(); }
        public new void G(string value) { itemServiceRef.SetListId(value); }
        public new string V() { return itemServiceRef.GetFullName(); }
        public new void T(string value) { itemServiceRef.SetFullName(value); }
        public string GetTxnDate() { return txnDate.GetValue(); }
        public new void D(string value) { txnDate.ChangeValue(value); }
    }
}
