/*
 * Describes a journal entry for modification requests. The constructor keeps the parent only when
 * it is a gHc, then calls ac, which builds the header fields and the sYH line collection and lays
 * them into the 13-slot evm array. The getters and setters pass straight through to those field
 * objects, so ac must run before any of them is used. uc and aL check the request version through
 * S before work goes on.
 */
using System;
namespace rqo230M
{
    internal sealed class sYK : sAH
    {
        /// <summary>
        /// Transaction ID field; S reads it, and ac places it in the first slot of evm.
        /// </summary>
        internal sXY fet;
        internal sXK N;
        internal sXY A;
        internal sXY t;
        internal sXY F;
        internal sXH B;
        internal sXY r;
        internal sYH n;
        internal sXz D;
        internal sHJ b;
        internal sHJ feu;
        internal sHm fev;

		internal override string aB()
		{
			return "JournalEntry";
        } // aB()
		/// <summary>
		/// Returns -1 here and in zy, unlike sYX, which reports real positions within its evm
		/// array; a journal entry records no such positions.
		/// </summary>
		internal override int zW()
		{
			int ret = -1;

			return ret;
		}
		internal override int zy()
		{
			int ret = -1;

			return ret;
		}

		protected internal override void ac()
        {

            // The array size and base.n are both 13 and must agree with the slots filled below,
            // indices 0 through 12.
            evm = new sAt[13];
            base.n = 13;

            // ** Create child (Element) Elements
            fet = new sXY(this, "", "Id", "TxnID", 0x2,0x0,0);
            F = new sXY(this, "", "EditSequence", "EditSequence", 0x2,0x0,0);
            N = new sXK(this, 0, "TransactionNumber", "TxnNumber", 0x2,0x2,0);
            r = new sXY(this, "", "RefNumber", "RefNumber", 0x1,0x1,2, 20);
            B = new sXH(this, "", "TransactionDate", "TxnDate", 0x3,0x2,2);
            A = new sXY(this, "", "TimeCreated", "TimeCreated", 0x2,0x2,0);
            t = new sXY(this, "", "TimeModified", "TimeModified", 0x2,0x2,0);
            n = new sYH(this, 0,1,2);
            D = new sXz(this, 0, "Adjustment", "IsAdjustment", 0x1,0x1,2);
            feu = new sHJ(this, false, "IsHomeCurrencyAdjustment", "IsHomeCurrencyAdjustment", 0x1,0x2,2);
            b = new sHJ(this, false, "IsAmountsEnteredInHomeCurrency", "IsAmountsEnteredInHomeCurrency", 0x1,0x1,2);
            f = new sHO(this, "", "ExchangeRate", "ExchangeRate", 0x1,0x1,2);
            fev = new sHm(this, "", "Currency", "CurrencyRef", 0x1,0x1,2);

            // ** Construct element attributes
            feu.K("8.0");
            b.K("8.0");

            f.K("8.0");
            fev.K("8.0");
            D.K("3.0");


            // Slots are filled by explicit index, so the order in evm differs from the creation
            // order above: TimeCreated and TimeModified come before EditSequence, TxnDate comes
            // before RefNumber, and the line collection n takes the last slot, 12.
            evm[0] = fet;
            evm[1] = this.A;
            evm[2] = t;
            evm[3] = F;
            evm[4] = N;


            evm[6] = r;
            evm[5] = B;

            evm[7] = D;


            evm[12] = n;
            evm[10] = fev;
            evm[11] = f;
            evm[9] = b;
            evm[8] = feu;
        }
        public sYK(object fr, object sdk)
            : base(sdk)
        {
            // A parent of any other type is not stored by this constructor.
            if (fr is gHc)
            {
                ((sAb)this).f = (gHc)fr;
            }
            // ac runs last, so every field exists before the accessors below can be used.
            ac();
        }

        /// <summary>
        /// gets the TxnID of This Line
        /// </summary>
        /// <returns>string</returns>
        public string S()
        {
            string ret;

            ret = fet.g();

            return ret;
        }

        /// <summary>
        /// gets the RefNumber of this Transaction.
        /// </summary>
        /// <returns>String</returns>
        public string q()
        {
            string ret;

            ret = r.g();

            return ret;
        }

        /// <summary>
        /// gets the Date of this Transaction
        /// </summary>
        /// <returns>string</returns>
        public string l()
        {
            string ret;

            ret = B.g();

            return ret;
        }

        /// <summary>
        /// Returns the Adjustment Flag
        /// </summary>
        /// <returns>Int</returns>
        public int o()
        {
            int ret;

            ret = D.g();

            return ret;
        }

        /// <summary>
        /// Returns whatever sYH.C gives back, which is that collection's own O.
        /// </summary>
        public szd w()
        {
            szd ret;

            ret = n.C();

            return ret;
        }
        /// <summary>
        /// Sets the adjustment flag.
        /// </summary>
        /// <param name="i">pass as int</param>
        public void q(int i)
        {

            D.l(i);
        }

        /// <summary>
        /// sets the Date of this Transaction.
        /// </summary>
        /// <param name="s">pass as string</param>		
        public void C(string s)
        {

            B.Y(s);
        }


        /// <summary>
        /// sets the reference number of this line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void K(string s)
        {

            r.Y(s);
        }
        /// <summary>
        /// Only the line collection n receives fr; the header fields are not passed it.
        /// </summary>
        protected internal override void IO(sNP fr)
        {
            n.F(fr);
        }
        protected internal override int uc(int et, int z)
        {
            int ret;
            // Only usage 5 is known: it yields 1 when S reports 2.0 support and 0 otherwise; any
            // other et, for example 3, throws error 904.
            switch (et)
            {
                case 5: ret = (((sAb)this).S("2.0")) ? 1 : 0;
                    break;

                default: throw new sNc(904, "Internal error: Unknown usage for field " + et);
            } // switch()
            return ret;
        }                                                            
        // Checks that the request version supports modifying journal entries
        protected internal override void aL()
		{              
				
			// If S reports no support for 6.0, error 752 is thrown and the modify goes no further.
			if (!((sAb)this).S("6.0"))
			{
				throw new sNc(752, "QBXMLVersion must be 6.0 or higher to modify Journal Entry transactions.");
			}
                                      
		}                                                            
	}
}
