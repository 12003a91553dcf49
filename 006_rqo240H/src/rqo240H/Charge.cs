using System.ComponentModel;

namespace rqo240H
{
    // ****************************************************
    // class Charge
    // Description: Indicates an Charge object.
    // ****************************************************
    internal sealed class Charge : TransactionBase
    {
        internal ReferenceField fnk;
        internal DateField b;
        internal StringField i;
        internal ReferenceField A;
        internal DecimalField k;
        internal StringField u;
        internal ReferenceField o;
        internal ReferenceField S;
        internal DateField m;
        internal DateField fnl;
        internal ReferenceField fnm;
        internal StringField t;
        internal AmountField q;
        internal AmountField fnn;
        internal AmountField M;
        internal StringField fno;
        internal StringField W;
        internal StringField a;
        internal StringField j;
        internal StringField E;
        internal ReferenceField fnp;
        internal BoolField v;

        /// <summary>
        /// Neither override gives this record a real value, unlike the sales receipt, which returns
        /// 36.
        /// </summary>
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
            return "Charge";
        }

        // CONSTRUCTORS

        public Charge(object parent, object owner) : base(owner)
        {
            if (parent is GlZ)
            {
                events = (GlZ)parent;
            }
            BuildFields();
            // J(false) is called only after ZP has built every field.
            J(false);
        }

        /// <summary>
        /// Each field is created before it is placed in the table. The table holds 23 entries, and
        /// fieldCount counts them, so adding a field means growing the array as well.
        /// </summary>
        protected internal override void BuildFields()
        {
            W = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
            a = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
            // j is assigned here and again lower down; the second assignment, which has no length
            // argument, is the one that stays.
            j = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
            fnk = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
            b = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
            i = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2);
            A = new ReferenceField(this, "", "Item", "ItemRef", 0, 1, 2);
            k = new DecimalField(this, "", "Quantity", "Quantity", 1, 1, 2);
            M = new AmountField(this, "", "Rate", "Rate", 1, 1, 2);
            u = new StringField(this, "", "Desc", "Desc", 1, 1, 2);
            o = new ReferenceField(this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
            S = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
            m = new DateField(this, "", "BilledDate", "BilledDate", 1, 1, 2);
            fnl = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
            fnm = new ReferenceField(this, "", "OverrideItemAccount", "OverrideItemAccountRef", 1, 1, 2);
            t = new StringField(this, "", "UnitOfMeasure", "UnitOfMeasure", 1, 1, 2);
            fno = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
            j = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
            fnp = new ReferenceField(this, "", "OverrideUOMSet", "OverrideUOMSetRef", 2, 1, 2);
            fnn = new AmountField(this, "", "BalanceRemaining", "BalanceRemaining", 2, 2, 0);
            E = new StringField(this, "", "TransactionNumber", "TxnNumber", 2, 2, 0);
            v = new BoolField(this, false, "IsPaid", "IsPaid", 2, 2, 0);
            this.fba = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
            q = new AmountField(this, "", "Amount", "Amount", 1, 1, 2);
            // Version tags are set after creation. Unit of measure and the override unit set get
            // 7.0, and the override item account gets 3.0.
            t.h("7.0");
            fnp.h("7.0");
            fnm.h("3.0");
            base.fields = new QbField[23];
            fieldCount = 0;
            QbField[] array = base.fields;
            int num;
            fieldCount = (num = fieldCount) + 1;
            array[num] = fno;
            QbField[] array2 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array2[num] = W;
            QbField[] array3 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array3[num] = this.a;
            QbField[] array4 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array4[num] = j;
            QbField[] array5 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array5[num] = E;
            QbField[] array6 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array6[num] = fnk;
            QbField[] array7 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array7[num] = b;
            QbField[] array8 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array8[num] = i;
            QbField[] array9 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array9[num] = A;
            QbField[] array10 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array10[num] = k;
            QbField[] array11 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array11[num] = t;
            QbField[] array12 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array12[num] = fnp;
            QbField[] array13 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array13[num] = M;
            QbField[] array14 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array14[num] = q;
            QbField[] array15 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array15[num] = fnn;
            QbField[] array16 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array16[num] = u;
            QbField[] array17 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array17[num] = o;
            QbField[] array18 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array18[num] = S;
            QbField[] array19 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array19[num] = m;
            QbField[] array20 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array20[num] = fnl;
            QbField[] array21 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array21[num] = fnm;
            QbField[] arrayg = base.fields;
            fieldCount = (num = fieldCount) + 1;
            arrayg[num] = v;
            QbField[] array22 = base.fields;
            fieldCount = (num = fieldCount) + 1;
            array22[num] = fba;
        }

        /// <summary>
        /// Changes are refused unless the request version is 3.0 or higher.
        /// </summary>
        protected internal override void CheckUpdateSupported()
        {
            if (!((QbxmlSession)this).IsVersionAtLeast("3.0"))
            {
                throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Statement Charges.");
            }
        }

        /// <summary>
        /// A version below 2.0 is rejected before the base ever sees it.
        /// </summary>
        public override void SetQbxmlVersion(string version)
        {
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
        public string T()
        {
            string result = fnk.A();
            return result;
        }

        /// <summary>
        /// This function retrieves the ListID of the CustomerRef.
        /// </summary>
        /// <returns>ListID of the CustomerRef.</returns>
        public string e()
        {
            string result = fnk.F();
            return result;
        }

        /// <summary>
        /// This function retrieves the Full Path of the ARAccountRef.
        /// </summary>
        /// <returns>Name of the ARAccountRef.</returns>
        public string w()
        {
            string result = o.A();
            return result;
        }

        /// <summary>
        /// This function retrieves the ListID of the ARAccountRef.
        /// </summary>
        /// <returns>ListID of the ARAccountRef.</returns>
        public string p()
        {
            string result = o.F();
            return result;
        }

        /// <summary>
        /// This method retrieves the Amount of the Charge.
        /// </summary>
        /// <returns>Amount amount.</returns>
        public string y()
        {
            string result = q.T();
            return result;
        }

        /// <summary>
        /// This method retrieves the BalanceRemaining of the Charge.
        /// </summary>
        /// <returns>BalanceRemaining amount.</returns>
        public string N()
        {
            string result = fnn.T();
            return result;
        }

        public string F()
        {
            string result = m.r();
            return result;
        }

        /// <summary>
        /// This function retrieves the name of the ClassRef.
        /// </summary>
        /// <returns>Full name of the ClassRef.</returns>
        public string Q()
        {
            string result = S.A();
            return result;
        }

        /// <summary>
        /// This function retrieves the ListID of the ClassRef.
        /// </summary>
        /// <returns>ListID of the ClassRef.</returns>
        public string J()
        {
            string result = S.F();
            return result;
        }

        public string V()
        {
            string result = u.r();
            return result;
        }

        public string r()
        {
            string result = fnl.r();
            return result;
        }

        public bool mT()
        {
            bool result = v.F();
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>a string that is ItemRef.ListID</returns>
        public string me()
        {
            string result = A.F();
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>a string that is ItemRef.FullName</returns>
        public string mw()
        {
            string result = A.A();
            return result;
        }

        /// <summary>
        /// Returns the linked transactions. fba is created in ZP, so this can be called once
        /// construction is done.
        /// </summary>
        public ItemList mp()
        {
            ItemList result = fba.A();
            return result;
        }

        public string my()
        {
            string result = k.C();
            return result;
        }

        public string mN()
        {
            string result = M.T();
            return result;
        }

        public string mF()
        {
            string result = i.r();
            return result;
        }

        public string mQ()
        {
            string result = b.r();
            return result;
        }

        public string mJ()
        {
            string result = fno.r();
            return result;
        }

        public void p(string value)
        {
            fnk.M(value);
        }

        public void s(string value)
        {
            fnk.i(value);
        }

        public void r(string value)
        {
            o.M(value);
        }

        public void D(string value)
        {
            o.i(value);
        }

        /// <summary>
        /// Amount is set through AmountField.A, whereas the query filter class normalises its amounts
        /// through AmountField.x.
        /// </summary>
        public void e(string value)
        {
            q.A(value);
        }

        public void Q(string value)
        {
            m.ChangeValue(value);
        }

        public void O(string value)
        {
            S.M(value);
        }

        public void F(string value)
        {
            S.i(value);
        }

        public void K(string value)
        {
            u.ChangeValue(value);
        }

        public void G(string value)
        {
            fnl.ChangeValue(value);
        }

        /// <summary>
        /// T sets the item ListID through A.i, and z sets its full name through A.M.
        /// </summary>
        public void T(string value)
        {
            A.i(value);
        }

        public void z(string value)
        {
            A.M(value);
        }

        public void pn(string value)
        {
            k.h(value);
        }

        public void pp(string value)
        {
            M.A(value);
        }

        public void ps(string value)
        {
            i.ChangeValue(value);
        }

        public void pH(string value)
        {
            b.ChangeValue(value);
        }
    }
}
