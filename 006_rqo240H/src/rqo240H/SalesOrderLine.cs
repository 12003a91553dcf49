/*
 * Extends the shared priced line with an invoiced amount and a manually-closed flag. Both
 * constructors call V with the line name, and the prefixed one also passes the prefix to SetText
 * and stores it in W. InitializeFields lets the base run first, creates the two extra fields, and
 * lays out twenty fields in a new table; each field's slot follows its position in that sequence.
 * GetInvoicedAmount and GetManuallyClosed read the extra fields, and T sets the flag after calling
 * io.
 */
using System.ComponentModel;
namespace rqo240H
{
    // ****************************************************
    // class SalesOrderLine
    // Description: Describes a SalesOrderLine.
    // ****************************************************
    internal sealed class SalesOrderLine : PricedItemLine
    {
        /// <summary>
        /// Fields added on top of the shared line fields; both are created in InitializeFields, not the
        /// constructor, so they stay null until InitializeFields has run.
        /// </summary>
        private AmountField invoicedAmount;
        /// <summary>
        /// manuallyClosed is a BoolFlagField, so its state is read and written as an int through
        /// GetState and SetState, not as a bool.
        /// </summary>
        private BoolFlagField manuallyClosed;
        public SalesOrderLine() : base()
        {
            V("SalesOrderLine", 1, 1, 2);
        }

        public SalesOrderLine(string strExceptionPrefix) : base()
        {
            V("SalesOrderLine", 1, 1, 2);
            // After the same V call as the default constructor, the prefix goes both to SetText
            // and to the aggregate's W member.
            SetText(strExceptionPrefix);
            ((QbAggregateField)this).W = strExceptionPrefix;
        }

        /// <summary>
        /// Builds the ordered field table: fieldCount counts the slots filled, 20 here, matching the array
        /// length. Adding a field means growing the array too, or the next store throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected internal override void InitializeFields()
        {
            // The base runs first, so whatever it sets up is in place before the extra fields are
            // made and the table is rebuilt below.
            base.InitializeFields();
            // Both extra fields are given a null owner rather than this line.
            manuallyClosed = new BoolFlagField(null, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
            invoicedAmount = new AmountField(null, "", "InvoicedAmount", "Invoiced", 2, 2, 0);

            // fieldCount is reset before the new 20-slot array replaces any table held in o, so
            // the first store lands in slot 0.
            fieldCount = 0;
            ((QbFieldGroup)this).o = new QbField[20];
            QbField[] array2 = ((QbFieldGroup)this).o;
            int num2;
            // Each step stores at the current count and then advances it. lineId lands in slot 0,
            // invoicedAmount in 16, manuallyClosed in 17, and other1 and other2 in 18 and 19.
            fieldCount = (num2 = fieldCount) + 1;
            array2[num2] = lineId;
            QbField[] array3 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array3[num2] = ((ItemLine)this).itemRef;
            QbField[] array4 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array4[num2] = ((QbRefAggregateField)this).o;
            QbField[] array5 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array5[num2] = desc;
            QbField[] array6 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array6[num2] = quantity;
            QbField[] array7 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array7[num2] = ((QbRefAggregateField)this).W;
            QbField[] array8 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array8[num2] = overrideUOMSetRef;
            QbField[] array9 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array9[num2] = rate;
            QbField[] array10 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array10[num2] = base.ratePercent;
            QbField[] array11 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array11[num2] = priceLevelRef;
            QbField[] array12 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array12[num2] = classRef;
            QbField[] array13 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array13[num2] = amount;
            QbField[] array14 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array14[num2] = inventorySiteRef;
            QbField[] array15 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array15[num2] = serialNumber;
            QbField[] array16 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array16[num2] = lotNumber;
            QbField[] array17 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array17[num2] = salesTaxCodeRef;
            QbField[] array18 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array18[num2] = invoicedAmount;
            QbField[] array19 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array19[num2] = manuallyClosed;
            QbField[] array22 = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            array22[num2] = other1;
            QbField[] arrayg = ((QbFieldGroup)this).o;
            fieldCount = (num2 = fieldCount) + 1;
            arrayg[num2] = other2;
        }

        public int GetManuallyClosed()
        {
            // The flag comes back as the int from GetState, so callers compare numbers rather than
            // test a bool.
            int result = manuallyClosed.GetState();
            return result;
        }

        public string GetInvoicedAmount()
        {
            string result = invoicedAmount.GetValue();
            return result;
        }

        public void T(int value)
        {
            // io runs before the flag changes; keep that order when editing T.
            io();
            manuallyClosed.SetState(value);
        }
    }
}
