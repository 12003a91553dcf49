/*
 * Keeps a statement charge as a fixed, ordered table of typed fields. The constructor first
 * records a ChargeEvents parent if one is given, then BuildFields creates every field and fills
 * the 23-slot table, then J(false) runs. After that, getters and setters each read or write one
 * field. Customer, AR account, class and item each expose a name and a ListId, and both sides of
 * each pair use one ReferenceField. Versions are checked in two places: SetQbxmlVersion rejects
 * anything below 2.0, and CheckUpdateSupported blocks updates below 3.0, both with error code 752.
 */
using System.ComponentModel;

namespace rqo240H
{
    // ****************************************************
    // class Charge
    // Description: Indicates an Charge object.
    // ****************************************************
    internal sealed class Charge : TransactionBase
    {
        /// <summary>
        /// Every field below stays null until BuildFields runs, and the constructor calls
        /// BuildFields before any getter or setter can reach them.
        /// </summary>
        internal ReferenceField customerRef;
        internal DateField txnDate;
        internal StringField refNumber;
        internal ReferenceField itemRef;
        internal DecimalField quantity;
        internal StringField desc;
        internal ReferenceField arAccountRef;
        internal ReferenceField classRef;
        internal DateField billedDate;
        internal DateField dueDate;
        internal ReferenceField overrideItemAccountRef;
        internal StringField unitOfMeasure;
        internal AmountField amount;
        internal AmountField balanceRemaining;
        internal AmountField rate;
        internal StringField txnId;
        internal StringField timeCreated;
        internal StringField timeModified;
        internal StringField editSequence;
        internal StringField txnNumber;
        internal ReferenceField overrideUOMSetRef;
        internal BoolField isPaid;

        /// <summary>
        /// -1 is outside the 0 to 22 range of the field table, so no table slot is given for
        /// account lines.
        /// </summary>
        internal override int GetAccountLinesIndex()
        {
            return -1;
        }

        /// <summary>
        /// Item lines get the same -1, so no slot in the 23-entry table is named for them either.
        /// </summary>
        internal override int GetItemLinesIndex()
        {
            return -1;
        }

        internal override string GetObjectName()
        {
            return "Charge";
        }

        // CONSTRUCTORS

        public Charge(object parent, object owner) : base(owner)
        {
            // events is set only when parent is a ChargeEvents; any other parent, null included,
            // leaves it as base(owner) left it.
            if (parent is ChargeEvents)
            {
                events = (ChargeEvents)parent;
            }
            // BuildFields runs before J(false), so every field exists by the time J runs and by
            // the time the constructor returns.
            BuildFields();
            J(false);
        }

        /// <summary>
        /// Each field is created before it is placed in the table. The table holds 23 entries, and
        /// fieldCount counts them, so adding a field means growing the array as well.
        /// </summary>
        protected internal override void BuildFields()
        {
            // Fields are constructed in a different order from the table below; a field's slot is
            // decided only by the order of the stores into base.fields.
            timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            // editSequence is assigned here and again lower down; the second assignment, which has no length
            // argument, is the one that stays.
            editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
            customerRef = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
            txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
            refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2);
            itemRef = new ReferenceField(this, "", "Item", "ItemRef", 0, 1, 2);
            quantity = new DecimalField(this, "", "Quantity", "Quantity", 1, 1, 2);
            rate = new AmountField(this, "", "Rate", "Rate", 1, 1, 2);
            desc = new StringField(this, "", "Desc", "Desc", 1, 1, 2);
            arAccountRef = new ReferenceField(this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
            classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
            billedDate = new DateField(this, "", "BilledDate", "BilledDate", 1, 1, 2);
            dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
            overrideItemAccountRef = new ReferenceField(this, "", "OverrideItemAccount", "OverrideItemAccountRef", 1, 1, 2);
            unitOfMeasure = new StringField(this, "", "UnitOfMeasure", "UnitOfMeasure", 1, 1, 2);
            txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
            editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
            overrideUOMSetRef = new ReferenceField(this, "", "OverrideUOMSet", "OverrideUOMSetRef", 2, 1, 2);
            balanceRemaining = new AmountField(this, "", "BalanceRemaining", "BalanceRemaining", 2, 2, 0);
            txnNumber = new StringField(this, "", "TransactionNumber", "TxnNumber", 2, 2, 0);
            // isPaid is a BoolField, so it starts from false rather than from an empty string.
            isPaid = new BoolField(this, false, "IsPaid", "IsPaid", 2, 2, 0);
            // linkedTxns is an inherited field; it is created here with the others and becomes the
            // last table entry.
            this.linkedTxns = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
            amount = new AmountField(this, "", "Amount", "Amount", 1, 1, 2);
            // These three calls must stay after the constructions above, since each acts on a
            // field created there; they receive the strings 7.0, 7.0 and 3.0.
            unitOfMeasure.h("7.0");
            overrideUOMSetRef.h("7.0");
            overrideItemAccountRef.h("3.0");
            // A new array replaces any table already held in base.fields, and fieldCount goes back
            // to 0 so the first store lands in slot 0.
            base.fields = new QbField[23];
            fieldCount = 0;
            QbField[] array = base.fields;
            int num;
            // Each step copies fieldCount into num, increments fieldCount, then stores at slot
            // num: txnId goes to slot 0 and fieldCount becomes 1, and after the 23rd store
            // fieldCount is 23.
            fieldCount = (num = fieldCount) + 1;
            array[num] = txnId;
            QbField[] array2 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array2[num] = timeCreated;
            QbField[] array3 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array3[num] = this.timeModified;
            QbField[] array4 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array4[num] = editSequence;
            QbField[] array5 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array5[num] = txnNumber;
            QbField[] array6 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array6[num] = customerRef;
            QbField[] array7 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array7[num] = txnDate;
            QbField[] array8 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array8[num] = refNumber;
            QbField[] array9 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array9[num] = itemRef;
            QbField[] array10 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array10[num] = quantity;
            QbField[] array11 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array11[num] = unitOfMeasure;
            QbField[] array12 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array12[num] = overrideUOMSetRef;
            QbField[] array13 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array13[num] = rate;
            QbField[] array14 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            // amount takes slot 13, after rate in slot 12, even though it was constructed last of
            // all the fields above.
            array14[num] = amount;
            QbField[] array15 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array15[num] = balanceRemaining;
            QbField[] array16 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array16[num] = desc;
            QbField[] array17 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array17[num] = arAccountRef;
            QbField[] array18 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array18[num] = classRef;
            QbField[] array19 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array19[num] = billedDate;
            QbField[] array20 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array20[num] = dueDate;
            QbField[] array21 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array21[num] = overrideItemAccountRef;
            QbField[] arrayg = base.fields;
            fieldCount = (num = fieldCount) + 1;
            // isPaid takes slot 21 and linkedTxns slot 22, the last free slot, so a 24th store
            // would throw IndexOutOfRangeException.
            arrayg[num] = isPaid;
            QbField[] array22 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array22[num] = linkedTxns;
        }

        protected internal override void CheckUpdateSupported()
        {
            // An update is refused with code 752 unless the session reports at least 3.0, which is
            // a higher bar than the 2.0 that SetQbxmlVersion accepts.
            if (!((QbxmlSession)this).IsVersionAtLeast("3.0"))
            {
                throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Statement Charges.");
            }
        }

        public override void SetQbxmlVersion(string version)
        {
            // The check runs before base.SetQbxmlVersion, so a version below 2.0 is rejected with
            // code 752 and never reaches the base class.
            if (!QbxmlSession.IsVersionAtLeast(version, "2.0"))
            {
                throw new QbxmlException(752, "The StatementCharge component requires that QBXMLVersion be 2.0 or higher.");
            }
            base.SetQbxmlVersion(version);
        }

        /// <summary>
        /// This function retrieves the name of the CustomerRef.
        /// </summary>
        /// <returns>Full name of the CustomerRef.</returns>
        public string GetCustomerName()
        {
            // Name and ListId come from the same customerRef instance, so GetCustomerName and
            // GetCustomerId always describe one reference.
            string result = customerRef.GetFullName();
            return result;
        }

        /// <summary>
        /// This function retrieves the ListID of the CustomerRef.
        /// </summary>
        /// <returns>ListID of the CustomerRef.</returns>
        public string GetCustomerId()
        {
            string result = customerRef.GetListId();
            return result;
        }

        /// <summary>
        /// This function retrieves the Full Path of the ARAccountRef.
        /// </summary>
        /// <returns>Name of the ARAccountRef.</returns>
        public string GetArAccountName()
        {
            string result = arAccountRef.GetFullName();
            return result;
        }

        /// <summary>
        /// This function retrieves the ListID of the ARAccountRef.
        /// </summary>
        /// <returns>ListID of the ARAccountRef.</returns>
        public string GetArAccountId()
        {
            string result = arAccountRef.GetListId();
            return result;
        }

        /// <summary>
        /// This method retrieves the Amount of the Charge.
        /// </summary>
        /// <returns>Amount amount.</returns>
        public string GetAmount()
        {
            string result = amount.GetValue();
            return result;
        }

        /// <summary>
        /// This method retrieves the BalanceRemaining of the Charge.
        /// </summary>
        /// <returns>BalanceRemaining amount.</returns>
        public string GetBalanceRemaining()
        {
            string result = balanceRemaining.GetValue();
            return result;
        }

        /// <summary>
        /// Dates are returned as the DateField's text value, not as parsed date objects.
        /// </summary>
        public string GetBilledDate()
        {
            string result = billedDate.GetValue();
            return result;
        }

        /// <summary>
        /// This function retrieves the name of the ClassRef.
        /// </summary>
        /// <returns>Full name of the ClassRef.</returns>
        public string GetClassName()
        {
            // classRef backs both this getter and J below, which returns the class ListId.
            string result = classRef.GetFullName();
            return result;
        }

        /// <summary>
        /// This function retrieves the ListID of the ClassRef.
        /// </summary>
        /// <returns>ListID of the ClassRef.</returns>
        public string J()
        {
            string result = classRef.GetListId();
            return result;
        }

        public string GetDesc()
        {
            string result = desc.GetValue();
            return result;
        }

        public string GetDueDate()
        {
            string result = dueDate.GetValue();
            return result;
        }

        /// <summary>
        /// This class has no setter for isPaid, so the flag is only ever read back here.
        /// </summary>
        public bool IsPaid()
        {
            bool result = isPaid.GetValue();
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>a string that is ItemRef.ListID</returns>
        public string GetItemId()
        {
            string result = itemRef.GetListId();
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>a string that is ItemRef.FullName</returns>
        public string GetItemName()
        {
            string result = itemRef.GetFullName();
            return result;
        }

        /// <summary>
        /// Returns the linked transactions. linkedTxns is created in ZP, so this can be called once
        /// construction is done.
        /// </summary>
        public ItemList mp()
        {
            // The returned ItemList comes straight from linkedTxns, so what a caller sees depends
            // on what the field currently holds.
            ItemList result = linkedTxns.GetItems();
            return result;
        }

        /// <summary>
        /// Quantity and rate are returned as the text their fields hold, not as numbers.
        /// </summary>
        public string GetQuantity()
        {
            string result = quantity.GetValue();
            return result;
        }

        public string GetRate()
        {
            string result = rate.GetValue();
            return result;
        }

        public string GetRefNumber()
        {
            string result = refNumber.GetValue();
            return result;
        }

        public string GetTxnDate()
        {
            string result = txnDate.GetValue();
            return result;
        }

        public string GetTxnId()
        {
            string result = txnId.GetValue();
            return result;
        }

        /// <summary>
        /// Each name and ListId setter pair writes into one ReferenceField instance, so the
        /// customer name and the customer ListId go to the same field.
        /// </summary>
        public void SetCustomerName(string value)
        {
            customerRef.SetFullName(value);
        }

        public void SetCustomerId(string value)
        {
            customerRef.SetListId(value);
        }

        public void SetArAccountName(string value)
        {
            arAccountRef.SetFullName(value);
        }

        public void SetArAccountId(string value)
        {
            arAccountRef.SetListId(value);
        }

        /// <summary>
        /// Amount is set through AmountField.A, whereas the query filter class normalises its amounts
        /// through AmountField.x.
        /// </summary>
        public void e(string value)
        {
            amount.A(value);
        }

        public void SetBilledDate(string value)
        {
            // BilledDate, Desc, DueDate, RefNumber and TxnDate are all written through
            // ChangeValue, the same call QueryFilterValues.vC uses on its own AmountField.
            billedDate.ChangeValue(value);
        }

        public void SetClassName(string value)
        {
            classRef.SetFullName(value);
        }

        public void SetClassId(string value)
        {
            classRef.SetListId(value);
        }

        public void SetDesc(string value)
        {
            desc.ChangeValue(value);
        }

        public void SetDueDate(string value)
        {
            dueDate.ChangeValue(value);
        }

        /// <summary>
        /// SetItemId sets the item ListID through itemRef.SetListId, and SetItemName sets its full name through itemRef.SetFullName.
        /// </summary>
        public void SetItemId(string value)
        {
            itemRef.SetListId(value);
        }

        public void SetItemName(string value)
        {
            itemRef.SetFullName(value);
        }

        public void pn(string value)
        {
            // Quantity is written through its field's h method, unlike rate and amount, which both
            // go through A.
            quantity.h(value);
        }

        public void pp(string value)
        {
            // pp writes the rate through the same A method that e uses for the amount.
            rate.A(value);
        }

        public void SetRefNumber(string value)
        {
            refNumber.ChangeValue(value);
        }

        public void SetTxnDate(string value)
        {
            txnDate.ChangeValue(value);
        }
    }
}
