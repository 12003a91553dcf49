/*
 * Describes one item line within a modification request. Both constructors call fs with the same
 * arguments; the string constructor also parses the line text with Iy and keeps that text in K. zO
 * first runs the base zO, then adds a manually-closed flag and an invoiced amount, and orders 26
 * fields in Q. zE sets q to 1 before delegating to the base.
 */
using System;
namespace rqo230M
{
	/// <summary>
	/// Summary description for ItemLineMod.
	/// </summary>
	internal sealed class sYd : sAf
	{
        /// <summary>
        /// Read by A and written by M; it fills the last slot of Q.
        /// </summary>
        private sXz isManuallyClosed;
        /// <summary>
        /// Only read, through w; this class gives no setter for it.
        /// </summary>
        private sXb invoicedAmount;


        public sYd() : base()
		{
			fs("Items Undefined", 1 , 1 , 2);
		}

		/// <summary>
		/// Repeats the fs call rather than chaining to the default constructor, then parses o; the
		/// raw text is also kept in K.
		/// </summary>
		public sYd(string o)
        {
            fs("Items Undefined", 1, 1, 2);
            Iy(o);
            ((sAW)this).K = o;
        }

        public override string zu()
        {
            string ret;

            ret = base.zu();

            // A null name from the base becomes ItemLineMod; any other value, including an empty
            // string, passes through unchanged.
            ret = ret == null ? "ItemLineMod" : ret;

            return ret;
        }
        /// <summary>
        /// Sets q to 1 on every call, before base.zE builds the result.
        /// </summary>
        internal override string zE()
        {
            ((sAt)this).q = 1;

            string ret;

            ret = base.zE();

            return ret;
        }

        // ** Element Line creation
        // ** Object ItemLineMod
        protected internal override void zO()
        {

            // ** Create child (Element) Elements
            base.zO();
            isManuallyClosed = new sXz(null, 0, "IsManuallyClosed", "IsManuallyClosed", 0x2,0x1,0x2);
            invoicedAmount = new sXb(null, "", "InvoicedAmount", "Invoiced", 0x2,0x2,0);

            // ** Populate the element array
            ((sAV)this).A = 0;
            // 26 slots, matching the 26 assignments below; the counter A is reset to 0 first so
            // that indices start at 0.
            Q = new sAt[26];

            Q[((sAV)this).A++] = ewn;
            Q[((sAV)this).A++] = f;
            Q[((sAV)this).A++] = ewm;
            Q[((sAV)this).A++] = c;
            Q[((sAV)this).A++] = y;
            Q[((sAV)this).A++] = ewo;
            Q[((sAV)this).A++] = this.J;
            Q[((sAV)this).A++] = this.O;
            Q[((sAV)this).A++] = ewu;
            Q[((sAV)this).A++] = ewt;
            Q[((sAV)this).A++] = X;
            Q[((sAV)this).A++] = ((sAA)this).l;
            Q[((sAV)this).A++] = ((sAA)this).J;
            Q[((sAV)this).A++] = ews;
            Q[((sAV)this).A++] = ewv;
            Q[((sAV)this).A++] = C;
            Q[((sAV)this).A++] = m;
            Q[((sAV)this).A++] = W;
            Q[((sAV)this).A++] = eww;
            Q[((sAV)this).A++] = ewx;
            // InvoicedAmount sits among the base fields, at index 20.
            Q[((sAV)this).A++] = invoicedAmount;
            Q[((sAV)this).A++] = ((sAA)this).p;
            Q[((sAV)this).A++] = ewq;
            Q[((sAV)this).A++] = ((sAA)this).H;
            Q[((sAV)this).A++] = ewr;
            // isManuallyClosed fills the final slot, 25, which leaves A at 26.
            Q[((sAV)this).A++] = isManuallyClosed;
        }
        /// <summary>
        /// gets the Invoiced Amount of this Line
        /// </summary>
        /// <returns>string</returns>
        public string w()
        {
            string ret;

            ret = invoicedAmount.g();

            return ret;
        }

        /// <summary>
        /// Gets the IsManuallyClosed Flag
        /// </summary>
        /// <returns>int</returns>
        public int A()
        {
            int ret;

            ret = isManuallyClosed.g();

            return ret;
        }

        /// <summary>
        /// Sets the IsManuallyClosed Flag
        /// </summary>
        /// <param name="i">pass as int</param>
        public void M(int i)
        {
            isManuallyClosed.l(i);
        }
	}
}
