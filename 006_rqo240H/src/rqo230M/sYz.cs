namespace rqo230M 
{
    internal sealed class sYz : sAN
    {
        internal sYz(object obj, string S, string GOLinkType, string DltTag, string CreditTag, int tcnt, int acnt, int flgs)
            : base(obj, S, GOLinkType, DltTag, CreditTag,  tcnt,  acnt,  flgs)
		{													
		}			 

        /// <summary>
		/// Adds a new item line built from the given line data
		/// and passes on the settings of this collection.
		/// </summary>
		/// <param name="line">line data</param>				   
		public override void dE(string line)
		{
            // The four calls copy this collection's exg, m, J and exh onto a line, so cAK.F(O)
            // must yield the line just added.
            O.Add(new sYd(line));
            ((sYd)cAK.F(O)).K(exg);
            ((sAP)cAK.F(O)).i(m);
            ((sAP)cAK.F(O)).v(J);
            ((sAP)cAK.F(O)).g(exh);
		}
	}
}
