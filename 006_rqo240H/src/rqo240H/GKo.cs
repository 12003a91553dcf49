using rqo240H;

namespace rqo240H
{
    ///<summary>
    /// A record wrapper for the InvoiceLine object.
    ///</summary>
	internal sealed class GKo : GqG 
	{

		#region Fields

		/// <summary>
		/// This link is sent only in requests (SIDE_IN) and needs request version 6.0.
		/// </summary>
		private GZM linkToTxn; // LinkToTxn
		#endregion

		public GKo ()
		{
			V ( "InvoiceLine", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
		} //GKo
	
		public GKo ( string id )
		{
			V ( "InvoiceLine", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			// The id is passed to XW and also kept in W, so both hold the same value.
			SetText ( id );
			((GqW)this).W = id;
		} //GKo

		protected internal override void UfI()
		{
			base.UfI ();
			linkToTxn = new GZM ( null, "LinkToTxn", "LinkToTxn", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_IN );
			linkToTxn.h ( "6.0" );
			// The slot counter starts at zero so that the 23 fields fill the array in the order
			// they are serialised.
			fad = 0;
			((Gqo)this).o = new QbField[23];
			((Gqo)this).o[fad++] = fae;
			((Gqo)this).o[fad++] = ((Gql)this).o;
			((Gqo)this).o[fad++] = ((Gqj)this).o;
			((Gqo)this).o[fad++] = fak;
			((Gqo)this).o[fad++] = faf;
			((Gqo)this).o[fad++] = ((Gqj)this).W;
			((Gqo)this).o[fad++] = j;
			((Gqo)this).o[fad++] = P;
			((Gqo)this).o[fad++] = this.T;
			((Gqo)this).o[fad++] = o;
			((Gqo)this).o[fad++] = fai;
			((Gqo)this).o[fad++] = fan;
			((Gqo)this).o[fad++] = W;
			((Gqo)this).o[fad++] = ((Gql)this).j;
			((Gqo)this).o[fad++] = fal;
			((Gqo)this).o[fad++] = fam;
			((Gqo)this).o[fad++] = far;
			((Gqo)this).o[fad++] = faj;
			((Gqo)this).o[fad++] = q;
			((Gqo)this).o[fad++] = B;
			((Gqo)this).o[fad++] = fas;
			((Gqo)this).o[fad++] = H;
			((Gqo)this).o[fad++] = linkToTxn;
			((Gqj)this).i ( "InvoiceLine" );
			((Gqj)this).p ( "InvoiceLineGroup" );
			u ( "InvoiceLineRet" );
			K ( "InvoiceLineGroupRet" );
		} //UfI
	
		public override string Uft()
		{
			string result;
			result = linkToTxn.D ();
			return result;
		} //Uft
	
		public override string Ufv()
		{
			string result;
			result = linkToTxn.M ();
			return result;
		} //Ufv
	
		public override void Xq ( string value )
		{
			linkToTxn.x ( value );
		} //Xq
	
		public override void XX ( string value )
		{
			linkToTxn.s ( value );
		} //XX
	} //GKo
}
