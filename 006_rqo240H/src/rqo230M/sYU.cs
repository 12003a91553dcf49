using System;
using System.Collections.Generic;

namespace rqo230M
{
    /// <summary>
    /// Line Mod for the Journal Entry Lines
    /// </summary>
    internal sealed class sYU : sAP, ICloneable
    {
        internal sXY few;
        internal sXU fex;
        internal sXU c;
        internal sHm A;
        internal sHm T;
        internal sHm m;
        internal sXb I;
        internal sHm fey;

		/// <summary>
        /// Returns a shallow copy of this JournalCreditLine/JournalDebitLine object.
        /// </summary>
        public object Clone()
        {
            // Shallow copy creates a new object, and copies all non-static fields.
            // Reference type values in the original and the copy are shared references.
            object o;
            // The clone shares all child elements and Q with the original.
            o = this.MemberwiseClone();
            return o;
        }

        public sYU()
            : base()
        {
            fs("Earnings", 1, 1, 2);
        }
        public sYU(string line)
            : this()
        {
            // Iy gets the full text before the line type is set.
            Iy(line);
            // Ordinal, case-sensitive search. "<JournalCreditLine" anywhere in the text makes a
            // credit line (1); otherwise it is a debit line (0). A null line throws here if Iy has
            // not already thrown.
            int i = line.IndexOf("<JournalCreditLine", StringComparison.Ordinal);
            if (i >= 0)
            {
                HM(1);

                return;
            }
            HM(0);
        }

        // ** Element Line creation

        // ** Object line
        protected internal override void zO()
        {

            // ** Create child (Element) Elements
            ewn = new sXY(null, "", "LineId", "TxnLineID", 0x2, 0x0,0);

            // The last argument, 2, matches the two names registered for c below; fex has 3 for
            // its three.
            c = new sXU(null, 0, "JournalLineType", "JournalLineType", 0x2,0x1,1, 2);

            A = new sHm(null, "", "Account", "AccountRef", 0x1,0x1,2);
            I = new sXb(null, "", "Amount", "Amount", 0x1,0x1,2);
            this.few = new sXY(null, "", "Memo", "Memo", 0x1,0x1,2);
            T = new sHm(null, "", "Entity", "EntityRef", 0x1,0x1,2);
            m = new sHm(null, "", "Class", "ClassRef", 0x1,0x1,2);
            fex = new sXU(null, 0, "BillableStatus", "BillableStatus", 0x1,0x1,2, 3);
            fey = new sHm(null, "", "TaxItem", "ItemSalesTaxRef", 0x1,0x1,2);

            // ** Construct element attributes
            fey.K("6.0");
            fex.K("3.0");
            fex.T(false);
            // BillableStatus values run from 1 to 3. JournalLineType uses 0 for Debit and 1 for
            // Credit, the values HM passes.
            fex.g("Billable", 0x1);
            fex.g("NotBillable", 0x2);
            fex.g("HasBeenBilled", 0x3);
            c.g("Debit", 0);
            c.g("Credit", 0x1);

            // ** Populate the element array
            base.A = 0;
            // Nine slots for nine entries, in output order, from TxnLineID first to BillableStatus
            // last.
            Q = new sAt[9];

            Q[base.A++] = ewn;
            Q[base.A++] = c;
            Q[base.A++] = A;
            Q[base.A++] = I;
            Q[base.A++] = few;
            Q[base.A++] = T;
            Q[base.A++] = m;
            Q[base.A++] = fey;
            Q[base.A++] = fex;
        }
        /// <summary>
        /// returns the open Element Line tag.
        /// </summary>
        /// <returns>the open tag</returns>
        public override string zt()
        {
            string ret;

            // The element tag follows the line type, so it changes when HM changes that type.
            ret = "<" + zu() +  ">";

            return ret;
        }
        /// <summary>
        /// returns the close Element Line tag.
        /// </summary>
        /// <returns>the close tag</returns>
        public override string zN()
        {
            string ret;

            ret = "</" + zu() +  ">";

            return ret;
        }
        public override string zs()
        {
            string ret;

            // The Mod wrapper is always JournalLineMod, whatever the line type.
            ret = "<JournalLineMod>";

            return ret;
        }
        public override string zk()
        {
            string ret;

            ret = "</JournalLineMod>";

            return ret;
        }                                                            

        /// <summary>
        /// Get the Element Name of this Node
        /// </summary>
        /// <returns>the element name</returns>
        public override string zu()
        {
            string ret;

            // With the names registered in zO, Credit gives JournalCreditLine and Debit gives
            // JournalDebitLine.
            ret = "Journal" + c.az() +  "Line";

            return ret;
        }

        /// <summary>
        /// Get the List ID of This Line
        /// </summary>
        /// <returns>string</returns>
        public string i()
        {
            string ret;

            ret = A.M();

            return ret;
        }

        /// <summary>
        /// Get the List Full Name of This Line
        /// </summary>
        /// <returns>string</returns>
        public string o()
        {
            string ret;

            ret = A.H();

            return ret;
        }

        /// <summary>
        /// Get the Amount of This Line
        /// </summary>
        /// <returns>string</returns>
        public string K()
        {
            string ret;

            // Same-named methods here touch different fields. K() reads the amount while K(int)
            // sets the billable flag; x, b and M also differ between getter and setter.
            ret = I.g();

            return ret;
        }

        /// <summary>
        /// Get the Memo of This Line
        /// </summary>
        /// <returns>string</returns>
        public string b()
        {
            string ret;

            ret = few.g();

            return ret;
        }

        /// <summary>
        /// Get the List ID of the Entity on This Line
        /// </summary>
        /// <returns>string</returns>
        public string n()
        {
            string ret;

            ret = T.M();

            return ret;
        }

        /// <summary>
        /// Get the List Full Name of the Entity on This Line
        /// </summary>
        /// <returns>string</returns>
        public string C()
        {
            string ret;

            ret = T.H();

            return ret;
        }

        /// <summary>
        /// Get the List ID of The Class on This Line
        /// </summary>
        /// <returns>string</returns>
        public string S()
        {
            string ret;

            ret = m.M();

            return ret;
        }

        /// <summary>
        /// Get the List Full Name of the Class on This Line
        /// </summary>
        /// <returns>string</returns>
        public string v()
        {
            string ret;

            ret = m.H();

            return ret;
        }

        /// <summary>
        /// Get the Billable Flag for This Line
        /// </summary>
        /// <returns>int</returns>
        public int x()
        {
            int ret;

            ret = ((sXK)fex).g();

            return ret;
        }

        /// <summary>
        /// Get the List ID of the TaxItem for This Line
        /// </summary>
        /// <returns>string</returns>
        public string M()
        {
            string ret;

            // Pairs with D, which writes fey.H. R reads fey.M, which U writes.
            ret = fey.H();

            return ret;
        }

        /// <summary>
        /// Get the List ID of the TaxItem for This Line
        /// </summary>
        /// <returns>string</returns>
        public string R()
        {
            string ret;

            ret = fey.M();

            return ret;
        }
        /// <summary>
        /// gets the Debit / Credit ind of this Line
        /// </summary>
        /// <returns>int</returns>
        public int q()
        {
            int ret;

            ret = ((sXK)c).g();

            return ret;
        }


        /// <summary>
        /// Sets the List ID of This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void M(string s)
        {

            A.M(s);
        }

        /// <summary>
        /// Sets the List FullName of This Line
        /// </summary>
        /// <param name="s">pass as string</param>		
        public void H(string s)
        {

            A.H(s);
        }

        /// <summary>
        /// Sets the Amount of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void j(string s)
        {
            // The amount is set with b, unlike Memo, which uses Y.
            I.b(s);
        }


        /// <summary>
        /// Sets the Memo of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void x(string s)
        {

            few.Y(s);
        }

        /// <summary>
        /// Sets the List ID of the Entity on This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void b(string s)
        {

            T.M(s);
        }

        /// <summary>
        /// Sets the List FullName of the Entity on This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void F(string s)
        {

            T.H(s);
        }

        /// <summary>
        /// Sets the List ID of The Class on This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void l(string s)
        {

            m.M(s);
        }

        /// <summary>
        /// Sets the List FullName of The Class on This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void w(string s)
        {

            m.H(s);
        }

        /// <summary>
        /// Sets the Billable Flag for This Line
        /// </summary>
        /// <param name="i">pass as int</param>
        public void K(int i)
        {

            fex.dc(i);
        }

        /// <summary>
        /// Sets the List ID of the TaxItem for This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void D(string s)
        {

            fey.H(s);
        }

        /// <summary>
        /// Sets the List FullName of the TaxItem for This Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void U(string s)
        {

            fey.M(s);
        }
        /// <summary>
        /// Sets the Debit / Credit ind for this Line
        /// </summary>
        /// <param name="i">pass as int</param>
        public void HM(int i)
        {
            // 1 marks a credit line and 0 a debit line, per the values registered in zO.
            c.dc(i);
        }
    }
}
