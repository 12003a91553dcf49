/*
 * Models one invoice line on top of a priced item line, adding a LinkToTxn field and fixing the
 * order of the line's fields. Both constructors call V with the InvoiceLine name and QBXML1
 * limits, and the id form also sets the text and W to that id. InitializeFields builds the base
 * fields first, then rebuilds a 23-slot array that ends with linkToTxn, and sets the base,
 * reference, element and extra names. The four overrides at the end read and write through
 * linkToTxn.
 */
using rqo240H;

namespace rqo240H
{
    ///<summary>
    /// A record wrapper for the InvoiceLine object.
    ///</summary>
	internal sealed class InvoiceLine : PricedItemLine 
	{

		#region Fields

		private LinkToTxnField linkToTxn; // LinkToTxn
		#endregion

		public InvoiceLine ()
		{
			V ( "InvoiceLine", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
		} //InvoiceLine
	
		public InvoiceLine ( string id )
		{
			V ( "InvoiceLine", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			SetText ( id );
			((QbAggregateField)this).W = id;
		} //InvoiceLine

		protected internal override void InitializeFields()
		{
			base.InitializeFields ();
			// Created with a null owner, where the Invoice fields pass this, and limited to the
			// input side (SIDE_IN).
			linkToTxn = new LinkToTxnField ( null, "LinkToTxn", "LinkToTxn", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_IN );
			linkToTxn.h ( "6.0" );
			// Reset to 0 before refilling, so the 23 increments below fill slots 0 to 22 and leave
			// fieldCount at 23, the array length.
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[23];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = ((ItemLine)this).itemRef;
			((QbFieldGroup)this).o[fieldCount++] = ((QbRefAggregateField)this).o;
			((QbFieldGroup)this).o[fieldCount++] = desc;
			((QbFieldGroup)this).o[fieldCount++] = quantity;
			((QbFieldGroup)this).o[fieldCount++] = ((QbRefAggregateField)this).W;
			((QbFieldGroup)this).o[fieldCount++] = overrideUOMSetRef;
			((QbFieldGroup)this).o[fieldCount++] = rate;
			((QbFieldGroup)this).o[fieldCount++] = this.ratePercent;
			((QbFieldGroup)this).o[fieldCount++] = priceLevelRef;
			((QbFieldGroup)this).o[fieldCount++] = classRef;
			((QbFieldGroup)this).o[fieldCount++] = amount;
			((QbFieldGroup)this).o[fieldCount++] = inventorySiteRef;
			((QbFieldGroup)this).o[fieldCount++] = ((ItemLine)this).inventorySiteLocationRef;
			((QbFieldGroup)this).o[fieldCount++] = serialNumber;
			((QbFieldGroup)this).o[fieldCount++] = lotNumber;
			((QbFieldGroup)this).o[fieldCount++] = far;
			((QbFieldGroup)this).o[fieldCount++] = salesTaxCodeRef;
			((QbFieldGroup)this).o[fieldCount++] = isTaxable;
			((QbFieldGroup)this).o[fieldCount++] = overrideItemAccountRef;
			((QbFieldGroup)this).o[fieldCount++] = other1;
			((QbFieldGroup)this).o[fieldCount++] = other2;
			((QbFieldGroup)this).o[fieldCount++] = linkToTxn;
			((QbRefAggregateField)this).SetBaseName ( "InvoiceLine" );
			((QbRefAggregateField)this).SetReferenceName ( "InvoiceLineGroup" );
			SetElementName ( "InvoiceLineRet" );
			SetExtraName ( "InvoiceLineGroupRet" );
		} //InitializeFields
	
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
	} //InvoiceLine
}
