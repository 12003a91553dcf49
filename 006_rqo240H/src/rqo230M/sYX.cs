/*
 * Describes an item receipt for modification requests. The constructor keeps the parent only when
 * it is a gHg, then ac builds on the base fields with a total, a date, a link-to-transaction field
 * and a linked-transaction collection. ac fills the 20-slot evm array and records two positions in
 * it, which zW and zy report. aL adds no version check.
 */
using System;
namespace rqo230M
{
	/// <summary>
	/// Summary description for ItemReceiptTransactionMod.
	/// </summary>
	internal sealed class sYX : sfJ
	{
		private sXY linkToTxnId;
		/// <summary>
		/// Both stay -1 until ac runs; ac then sets refIndex to 17 and lastIndex to 19.
		/// </summary>
		private int lastIndex = -1, refIndex = -1;

		internal override string aB()
		{
			return "ItemReceipt";
		}
		internal override int zW()
		{
			return lastIndex;
		}
		internal override int zy()
		{
			return refIndex;
		}

		public sYX(object fr, object sdk)
            : base(sdk)
		{
            if (fr is gHg)
            {
                ((sAb)this).f = (gHg)fr;
            }
			ac();
        }

        // ** Element Line creation
        // ** Object ItemReceiptTransactionMod
        protected internal override void ac()
        {

 // ** Create child (Element) Elements
base.ac();
            // base.ac has already run at this point, so the base fields listed into evm below
            // exist.
            exz = new sXb(this, "", "TotalAmount", "TotalAmount", 0x2, 0x2,0);
            exy = new sXH(this, "", "TransactionDate", "TxnDate", 0x1,0x1,2);
            linkToTxnId = new sXY(this, "", "LinkToTxnID", "LinkToTxnID", 0x1,0x2,2);
            ((sAH)this).V = new sHQ(this, "LinkedTxn", "", "LinkedTxn", "", 0x2, 0x2,0);
            ((sAQ)this).n = 0;

            // Twenty slots, filled in order by the counter n, which was reset to 0 just above; all
            // 20 are used.
            evm = new sAt[20];

            evm[((sAQ)this).n++] = ((sfO)this).O;
            evm[((sAQ)this).n++] = ((sfO)this).J;
            evm[((sAQ)this).n++] = m;
            evm[((sAQ)this).n++] = base.g;
            evm[((sAQ)this).n++] = exx;
            evm[((sAQ)this).n++] = base.O;
            evm[((sAQ)this).n++] = base.J;
            evm[((sAQ)this).n++] = exy;
            evm[((sAQ)this).n++] = exz;
            evm[((sAQ)this).n++] = eye;
            evm[((sAQ)this).n++] = R;
            evm[((sAQ)this).n++] = this.s;
            evm[((sAQ)this).n++] = eya;
            evm[((sAQ)this).n++] = f;
            evm[((sAQ)this).n++] = linkToTxnId;
            evm[((sAQ)this).n++] = ((sAH)this).V;
            evm[((sAQ)this).n++] = eyd;
            evm[((sAQ)this).n++] = ((sAz)this).O;
            // n is now 18, so refIndex is 17, the slot that was just filled.
            refIndex = ((sAQ)this).n - 1;
            evm[((sAQ)this).n++] = V;
            evm[((sAQ)this).n++] = eyc;
            // After the last slot n is 20, which gives lastIndex 19.
            lastIndex = ((sAQ)this).n - 1;
            // ** Construct element attributes
            eya.K("UK8.0");
		}

		/// <summary>
		/// sets the transaction this receipt links to
		/// </summary>
		/// <param name="s">pass as string</param>
		public void A(string s)
        {
            linkToTxnId.Y(s);
        }

        public szd g()
        {
            szd ret;

            ret = ((sAH)this).V.g();

            return ret;
        }

        /// <summary>
        /// Left empty, so modifying an item receipt passes without a version check, unlike sYK.
        /// </summary>
        protected internal override void aL()
		{                    
		}                                                            
	}
}
