using System;
namespace rqo230M
{
	/// <summary>
	/// Description of PurchaseSource.
	/// </summary>
	internal sealed class sYN : ICloneable
	{
		/// <summary>
		/// Returns a shallow copy of this PurchaseSource object.
		/// </summary>
		public object Clone()
		{
			// Shallow copy creates a new object, and copies all non-static fields.
			// Reference type values in the original and the copy are shared references.
			object o;
			// Shallow copy: the clone shares all seven child elements, and those were built with
			// the original as their first argument.
			o = this.MemberwiseClone();
			return o;
		}

        internal sXb fep = null;
        internal sXY feq = null;
        internal sXH fer = null;
        internal sHm N = null;
        internal sHm s = null;
        internal sHm h = null;
        internal sHm fes = null;

        public sYN()
        {
            // Each element gets this object as its first argument and "N/A" as its fourth. Only s,
            // the expense account, differs, with 0x2 as its sixth argument.
            fer = new sXH(this, "", "PurchaseDate", "N/A", 0x0,0x0,2);
            fep = new sXb(this, "", "PurchaseCost", "N/A", 0x0,0x0,2);
            feq = new sXY(this, "", "PurchaseDescription", "N/A", 0x0,0x0,2);
            N = new sHm(this, "", "PurchasePreferredVendor", "N/A", 0x0,0x0,2);
            s = new sHm(this, "", "PurchaseExpenseAccount", "N/A", 0x0,0x2,2);
            h = new sHm(this, "", "PurchaseCOGSAccount", "N/A", 0x0,0x0,2);
            fes = new sHm(this, "", "PurchaseAssetAccount", "N/A", 0x0,0x0,2);

		}

        /// <summary>
        /// gets the Cost of this Line
        /// </summary>
        /// <returns>string</returns>
        public string n()
        {
            string ret;

            // Pairs with rH, which writes fep.
            ret = fep.g();

            return ret;
        }

        /// <summary>
        /// gets the Date of this Line
        /// </summary>
        /// <returns>string</returns>
        public string i()
        {
            string ret;

            ret = fer.g();

            return ret;
        }

        /// <summary>
        /// gets the Description of this Line
        /// </summary>
        /// <returns>string</returns>
        public string S()
        {
            string ret;

            ret = feq.g();

            return ret;
        }

        /// <summary>
        /// gets the Asset Account ID of this Line
        /// </summary>
        /// <returns>string</returns>
        public string U()
        {
            string ret;

            // Reads fes.H, the member H(string) writes. H() reads fes.M, which l writes.
            ret = fes.H();

            return ret;
        }

        /// <summary>
        /// gets the Asset Account FullName of this Line
        /// </summary>
        /// <returns>string</returns>
        public string H()
        {
            string ret;

            ret = fes.M();

            return ret;
        }

        /// <summary>
        /// gets the COGS Account ID of this Line
        /// </summary>
        /// <returns>string</returns>
        public string g()
        {
            string ret;

            // Reads h.H, written by A. M() reads h.M, written by g(string).
            ret = h.H();

            return ret;
        }

        /// <summary>
        /// gets the COGS Account FullName of this Line
        /// </summary>
        /// <returns>string</returns>
        public string M()
        {
            string ret;

            ret = h.M();

            return ret;
        }

        /// <summary>
        /// gets the Expense Account ID of this Line
        /// </summary>
        /// <returns>string</returns>
        public string b()
        {
            string ret;

            // this.s is the Expense Account field. b pairs with q, and Y pairs with x.
            ret = this.s.H();

            return ret;
        }

        /// <summary>
        /// gets the Expense Account FullName of this Line
        /// </summary>
        /// <returns>string</returns>
        public string Y()
        {
            string ret;

            ret = this.s.M();

            return ret;
        }

        /// <summary>
        /// gets the Preferred Vendor ID of this Line
        /// </summary>
        /// <returns>string</returns>
        public string P()
        {
            string ret;

            // Reads N.H, written by C(string). C() reads N.M, written by F.
            ret = N.H();

            return ret;
        }

        /// <summary>
        /// gets the Preferred Vendor FullName of this Line
        /// </summary>
        /// <returns>string</returns>
        public string C()
        {
            string ret;

            ret = N.M();

            return ret;
        }

        /// <summary>
        /// sets the Asset Account ID of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void H(string s)
        {
            fes.H(s);
        }

        /// <summary>
        /// sets the Asset Account FullName of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void l(string s)
        {
            fes.M(s);
        }

        /// <summary>
        /// sets the COGS Account ID of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void A(string s)
        {
            h.H(s);
        }

        /// <summary>
        /// sets the COGS Account FullName of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void g(string s)
        {
            h.M(s);
        }

        /// <summary>
        /// sets the Expense Account ID of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void q(string s)
        {
            // this. is required here: the parameter s hides the field s, so a bare s would refer
            // to the string.
            this.s.H(s);
        }

        /// <summary>
        /// sets the Expense Account FullName of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void x(string s)
        {
            // As in q, this.s names the field, not the parameter.
            this.s.M(s);
        }

        /// <summary>
        /// sets the Preferred Vendor ID of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void C(string s)
        {
            N.H(s);
        }

        /// <summary>
        /// sets the Preferred Vendor FullName of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void F(string s)
        {
            N.M(s);
        }

        /// <summary>
        /// sets the Description of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void U(string s)
        {
            // Description, Date and Cost are written with Iy; the account and vendor references
            // are written with H and M.
            feq.Iy(s);
        }

        /// <summary>
        /// sets the Date of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void M(string s)
        {
            fer.Iy(s);
        }

        /// <summary>
        /// sets the Cost of this Line
        /// </summary>
        /// <param name="s">pass as string</param>
        public void rH(string s)
        {
            fep.Iy(s);
        }

        /// <summary>
        /// gets the Asset Account of this Line as text.
        /// </summary>
        /// <returns>String</returns>
        public string D()
        {
            string ret;

            // The az forms give each reference as text, separately from the ID and FullName
            // getters.
            ret = fes.az();

            return ret;
        }

        /// <summary>
        /// gets the COGS Account of this Line as text.
        /// </summary>
        /// <returns>String</returns>
        public string v()
        {
            string ret;

            ret = h.az();

            return ret;
        }

        /// <summary>
        /// gets the Expense Account of this Line as text.
        /// </summary>
        /// <returns>String</returns>
        public string Z()
        {
            string ret;

            ret = this.s.az();

            return ret;
        }

        /// <summary>
        /// gets the Preferred Vendor of this Line as text.
        /// </summary>
        /// <returns>String</returns>
        public string nr()
        {
            string ret;

            ret = N.az();

            return ret;
        }
    }
}
