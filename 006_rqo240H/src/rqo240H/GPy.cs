using System.ComponentModel;
namespace rqo240H
{
    // ****************************************************
    // class GPy
    // Description: Describes a SalesOrderLine.
    // ****************************************************
    internal sealed class GPy : GqG
    {
        /// <summary>
        /// Fields added on top of the shared line fields; both are created in UfI, not the
        /// constructor, so they stay null until UfI has run.
        /// </summary>
        private GPF invoicedAmount;
        private GZh manuallyClosed;
        public GPy() : base()
        {
            V("SalesOrderLine", 1, 1, 2);
        }

        public GPy(string strExceptionPrefix) : base()
        {
            V("SalesOrderLine", 1, 1, 2);
            XW(strExceptionPrefix);
            ((GqW)this).W = strExceptionPrefix;
        }

        /// <summary>
        /// Builds the ordered field table: fad counts the slots filled, 20 here, matching the array
        /// length. Adding a field means growing the array too, or the next store throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected internal override void UfI()
        {
            // The base call comes first so the inherited fields exist before they are copied into
            // the table below.
            base.UfI();
            manuallyClosed = new GZh(null, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
            invoicedAmount = new GPF(null, "", "InvoicedAmount", "Invoiced", 2, 2, 0);

            fad = 0;
            ((Gqo)this).o = new GFZ[20];
            GFZ[] array2 = ((Gqo)this).o;
            int num2;
            fad = (num2 = fad) + 1;
            array2[num2] = fae;
            GFZ[] array3 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array3[num2] = ((Gql)this).o;
            GFZ[] array4 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array4[num2] = ((Gqj)this).o;
            GFZ[] array5 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array5[num2] = fak;
            GFZ[] array6 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array6[num2] = faf;
            GFZ[] array7 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array7[num2] = ((Gqj)this).W;
            GFZ[] array8 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array8[num2] = j;
            GFZ[] array9 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array9[num2] = P;
            GFZ[] array10 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array10[num2] = base.T;
            GFZ[] array11 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array11[num2] = o;
            GFZ[] array12 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array12[num2] = fai;
            GFZ[] array13 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array13[num2] = fan;
            GFZ[] array14 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array14[num2] = W;
            GFZ[] array15 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array15[num2] = fal;
            GFZ[] array16 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array16[num2] = fam;
            GFZ[] array17 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array17[num2] = faj;
            GFZ[] array18 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array18[num2] = invoicedAmount;
            GFZ[] array19 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array19[num2] = manuallyClosed;
            GFZ[] array22 = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            array22[num2] = fas;
            GFZ[] arrayg = ((Gqo)this).o;
            fad = (num2 = fad) + 1;
            arrayg[num2] = H;
        }

        public int T()
        {
            int result = manuallyClosed.h();
            return result;
        }

        public string x()
        {
            string result = invoicedAmount.T();
            return result;
        }

        /// <summary>
        /// io() runs before the new value is stored, so whatever it does always sees the previous
        /// value.
        /// </summary>
        public void T(int value)
        {
            io();
            manuallyClosed.i(value);
        }
    }
}
