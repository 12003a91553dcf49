/*
 * Models an invoice transaction for qbXML requests and responses by mapping every field onto a
 * fixed 50-slot array and routing per-column reads and writes. BuildFields lets the base class
 * build first, then replaces the array, creates the invoice-specific fields with their version
 * ranges and sides, and places each field at a fixed index. Slot 40 holds the invoice lines, which
 * matches GetItemLinesIndex. Config handles line-level and invoice-specific column names and hands
 * every other name to the base Config.
 */
using rqo240H;

namespace rqo240H
{
    ///<summary>
    /// A record wrapper for the Invoice object.
    ///</summary>
	internal sealed class Invoice : ReceivableTxnBase 
	{

		#region Fields

		internal AmountField appliedAmount; // AppliedAmount
		internal AmountField balanceRemaining; // BalanceRemaining
		internal AmountField suggestedDiscountAmount; // SuggestedDiscountAmount
		internal DateField suggestedDiscountDate; // SuggestedDiscountDate
		internal BoolField isPaid; // IsPaid
		internal InvoiceLineList invoiceLines; // InvoiceLine
		/// <summary>
		/// The LinkToTxnID list, stored at slot 38; D, gY and the LinkToTxnIdCount and
		/// LinkToTxnIdIndex columns all go through it.
		/// </summary>
		internal LinkToTxnIdList T; // LinkToTxn
		/// <summary>
		/// Kept as an integer state, not a bool: it is created with 0, and GetFinanceCharge and
		/// SetFinanceCharge pass an int through GetState and SetState.
		/// </summary>
		private BoolFlagField financeCharge; // FinanceCharge
		private AmountField balanceInHomeCurrency; // BalanceInHomeCurrency
		/// <summary>
		/// An input-only (SIDE_IN) field created with empty strings for both names and stored at
		/// slot 39.
		/// </summary>
		private GZB setCreditAggregate; // SetCreditAggregate
		#endregion
		internal override string GetObjectName() { string name; name = "Invoice"; return name; }
		/// <summary>
		/// 40 is the slot where BuildFields stores invoiceLines, so this value and that assignment
		/// must change together.
		/// </summary>
		internal override int GetItemLinesIndex() { int value; value = 40; return value; }
		/// <summary>
		/// Returns -1, which matches no index of the 50-slot array, because no account-lines list
		/// is placed in it.
		/// </summary>
		internal override int GetAccountLinesIndex() { int value; value = -1; return value; }
		protected internal override void BuildFields()
		{
			// The base call runs first so that the array replacement and the field assignments
			// below take effect after whatever it sets up.
			base.BuildFields();
			((QbxmlComponent)this).fields = new QbField[50];
			// Set straight to 50 because the assignments below use explicit indexes, not
			// fieldCount++, and each slot from 0 to 49 is filled exactly once.
			fieldCount = 50;
			// These fields, together with linkedTxns and isPaid, are response-only (SIDE_OUT) and
			// limited to QBXML2_1 through QBXML4_0.
			appliedAmount = new AmountField ( this, "", "AppliedAmount", "AppliedAmount", (int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			balanceRemaining = new AmountField ( this, "", "BalanceRemaining", "BalanceRemaining", (int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			suggestedDiscountAmount = new AmountField ( this, "", "SuggestedDiscountAmount", "SuggestedDiscountAmount", (int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			suggestedDiscountDate = new DateField ( this, "", "SuggestedDiscountDate", "SuggestedDiscountDate", (int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			linkedTxns = new LinkedTxnList ( this, "LinkedTxn", "", "LinkedTxn", "", (int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			isPaid = new BoolField ( this, false, "IsPaid", "IsPaid", (int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			base.t = new ReferenceField ( this, "", "Template", "TemplateRef", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			T = new LinkToTxnIdList ( this, "LinkToTxnID", "", "", "", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.BOTH_SIDES );
			other = new StringField ( this, "", "Other", "Other", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			isToBeEmailed = new BoolField ( this, false, "IsToBeEmailed", "IsToBeEmailed", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			isTaxIncluded = new BoolField ( this, false, "IsTaxIncluded", "IsTaxIncluded", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			invoiceLines = new InvoiceLineList ( this, "InvoiceLine", "InvoiceLineGroup", "InvoiceLineRet", "InvoiceLineGroupRet", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			financeCharge = new BoolFlagField ( this, 0, "FinanceCharge", "IsFinanceCharge", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.BOTH_SIDES );
			((TransactionBase)this).V = new DecimalField ( this, "", "ExchangeRate", "ExchangeRate", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			// Unlike most fields here, its two names differ: BalanceInHomeCurrency and
			// BalanceRemainingInHomeCurrency.
			balanceInHomeCurrency = new AmountField ( this, "", "BalanceInHomeCurrency", "BalanceRemainingInHomeCurrency", 
										(int) QBVERSIONS.QBXML2_1, (int) QBVERSIONS.QBXML4_0, (int) QBSIDES.SIDE_OUT );
			setCreditAggregate = new GZB ( this, "", "", "", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.SIDE_IN );
			base.t.h ( "3.0" );
			T.h ( "6.0" );
			other.h ( "6.0" );
			isToBeEmailed.h ( "6.0" );
			isTaxIncluded.h ( "6.0" );
			financeCharge.h ( "8.0" );
			((QbField)((TransactionBase)this).V).h ( "8.0" );
			balanceInHomeCurrency.h ( "8.0" );
			setCreditAggregate.h ( "10.0" );

			((QbxmlComponent)this).fields[0] = txnId;
			((QbxmlComponent)this).fields[1] = timeCreated;
			((QbxmlComponent)this).fields[2] = timeModified;
			((QbxmlComponent)this).fields[3] = editSequence;
			((QbxmlComponent)this).fields[4] = txnNumber;
			((QbxmlComponent)this).fields[5] = base.L;
			((QbxmlComponent)this).fields[7] = base.arAccountRef;
			((QbxmlComponent)this).fields[10] = ((SalesTxnBase)this).refNumber;
			((QbxmlComponent)this).fields[9] = txnDate;
			((QbxmlComponent)this).fields[20] = shipDate;
			((QbxmlComponent)this).fields[17] = dueDate;
			((QbxmlComponent)this).fields[40] = invoiceLines;
			((QbxmlComponent)this).fields[12] = shipAddress;
			((QbxmlComponent)this).fields[11] = billAddress;
			((QbxmlComponent)this).fields[21] = shipMethodRef;
			((QbxmlComponent)this).fields[22] = subtotal;
			((QbxmlComponent)this).fields[23] = itemSalesTaxRef;
			((QbxmlComponent)this).fields[25] = ((SalesTxnBase)this).salesTaxTotal;
			((QbxmlComponent)this).fields[26] = appliedAmount;
			((QbxmlComponent)this).fields[27] = balanceRemaining;
			((QbxmlComponent)this).fields[28] = memo;
			((QbxmlComponent)this).fields[29] = customerMsgRef;
			((QbxmlComponent)this).fields[30] = base.isToBePrinted;
			((QbxmlComponent)this).fields[18] = salesRepRef;
			((QbxmlComponent)this).fields[13] = isPending;
			((QbxmlComponent)this).fields[14] = financeCharge;
			((QbxmlComponent)this).fields[15] = poNumber;
			((QbxmlComponent)this).fields[16] = base.termsRef;
			((QbxmlComponent)this).fields[34] = suggestedDiscountAmount;
			((QbxmlComponent)this).fields[35] = suggestedDiscountDate;
			((QbxmlComponent)this).fields[33] = customerSalesTaxCodeRef;
			((QbxmlComponent)this).fields[24] = salesTaxPercentage;
			((QbxmlComponent)this).fields[19] = fob;
			((QbxmlComponent)this).fields[6] = classRef;
			((QbxmlComponent)this).fields[41] = linkedTxns;
			((QbxmlComponent)this).fields[42] = isPaid;
			((QbxmlComponent)this).fields[43] = ((TransactionBase)this).tax1Total;
			((QbxmlComponent)this).fields[44] = base.tax2Total;
			((QbxmlComponent)this).fields[45] = fbb;
			((QbxmlComponent)this).fields[8] = base.t;
			((QbxmlComponent)this).fields[31] = isToBeEmailed;
			((QbxmlComponent)this).fields[32] = isTaxIncluded;
			((QbxmlComponent)this).fields[36] = other;
			((QbxmlComponent)this).fields[38] = T;
			((QbxmlComponent)this).fields[46] = billAddressBlock;
			((QbxmlComponent)this).fields[47] = shipAddressBlock;
			((QbxmlComponent)this).fields[37] = ((TransactionBase)this).V;
			((QbxmlComponent)this).fields[48] = currencyRef;
			((QbxmlComponent)this).fields[49] = balanceInHomeCurrency;
			((QbxmlComponent)this).fields[39] = setCreditAggregate;
		}

		public Invoice ( object owner, object source )
			: base ( source )
		{
			// The owner is kept only when it is an InvoiceEvents; any other owner leaves the field unset.
			if ( owner is InvoiceEvents ) { events = ( InvoiceEvents ) owner; }
			BuildFields (); 
		} //Invoice

		protected internal override void CheckUpdateSupported()
		{
			// For example, a session at 2.0 fails this test and throws code 752, while 2.1 or
			// higher passes without effect.
			if ( !((QbxmlSession)this).IsVersionAtLeast("2.1"))
			{ 
				throw new QbxmlException(752, "QBXMLVersion must be 2.1 or higher to modify invoices.");
			}
		} //Zk

		public string GetAppliedAmount()
		{
			string result;
			result = appliedAmount.GetValue();
			return result;
		} //GetAppliedAmount
	
		public string GetBalanceRemaining()
		{
			string result;
			result = balanceRemaining.GetValue();
			return result;
		} //GetBalanceRemaining
	
		/// <summary>
		/// Returns the integer state, which is 0 until SetFinanceCharge or a response changes it.
		/// </summary>
		public int GetFinanceCharge()
		{
			int result;
			result = financeCharge.GetState();
			return result;
		} //GetFinanceCharge
	
		public bool IsPaid()
		{
			bool result;
			result = isPaid.GetValue();
			return result;
		} //IsPaid
	
		public string Q()
		{
			string result;
			// Q and x read the ListID and FullName of the template reference, and gj and gI write
			// them.
			result = base.t.GetListId();
			return result;
		} //Q
	
		public string x()
		{
			string result;
			result = base.t.GetFullName();
			return result;
		} //x
	
		public string D()
		{
			string result;
			result = T.V();
			return result;
		} //D
	
		public ItemList G()
		{
			ItemList result;
			result = linkedTxns.GetItems();
			return result;
		} //G
	
		public override ItemList UfP()
		{
			ItemList result;
			// Config indexes into this same list and casts each item it reaches to InvoiceLine.
			result = invoiceLines.GetItems();
			return result;
		} //UfP
	
		public void SetFinanceCharge ( int value )
		{
			financeCharge.SetState ( value );
		} //SetFinanceCharge
	
		public void gj ( string value )
		{
			base.t.SetListId ( value );
		} //gj
	
		public void gI ( string value )
		{
			base.t.SetFullName ( value );
		} //gI
	
		public void gY ( string value )
		{
			T.y ( value );
		} //gY
	
		protected internal override string Config ( ConfigLine column )
		{
			int index;
			// Starts empty, so write branches and the reset branches return an empty string.
			string result = "";

			// Each LineItems branch uses column.GetIndex directly as the position in
			// invoiceLines.GetItems() and then reads from or writes to that line.
			if ( column.IsNamed ( "LineItems.InventorySiteId" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).Ufo ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).XE ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.InventorySiteName" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).Ufa ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).XH ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.InventorySiteLocationId" ) )
			{
				// The write path here casts to ItemLine and calls D, while the other line branches
				// call InvoiceLine methods directly.
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).GetInventorySiteLocationId ();
				}
				else
				{
					(( ItemLine) ( InvoiceLine) invoiceLines.GetItems () [index]).D ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.InventorySiteLocationName" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).GetInventorySiteLocationName ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).p ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.SerialNumber" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).iE ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).An ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.LotNumber" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).iW ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).Ap ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.OverrideUOMSetName" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).GetOverrideUOMSetName ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).SetOverrideUOMSetName ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.OverrideUOMSetId" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).GetOverrideUOMSetId ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).SetOverrideUOMSetId ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.ResetRate" ) && column.IsRead () )
			{
				(( InvoiceLine) invoiceLines.GetItems () [column.GetIndex ()]).ClearRate ();
			}
			else if ( column.IsNamed ( "LineItems.ResetRatePercent" ) && column.IsRead () )
			{
				(( InvoiceLine) invoiceLines.GetItems () [column.GetIndex ()]).ClearRatePercent ();
			}
			else if ( column.IsNamed ( "LineItems.Rate" ) )
			{
				// The two reset branches above act only on a read: they clear the line's rate or
				// rate percent and return an empty string. A write to those names is not handled
				// by them.
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).GetRate ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).SetRate ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LineItems.RatePercent" ) )
			{
				index = column.GetIndex ();
				if ( column.IsRead () )
				{
					result = (( InvoiceLine) invoiceLines.GetItems () [index]).GetRatePercent ();
				}
				else
				{
					(( InvoiceLine) invoiceLines.GetItems () [index]).SetRatePercent ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "Other" ) )
			{
				if ( column.IsRead () )
				{
					result = other.GetValue ();
				}
				else
				{
					other.ChangeValue ( column.GetValue () );
				}
			}
			else if ( column.IsNamed ( "LinkToTxnIdCount" ) )
			{
				if ( column.IsRead () )
				{
					// Counts and indexes are returned as strings on read and taken as integers
					// through GetInt on write; a count of 3, for example, reads back as "3".
					result = "" + T.F ();
				}
				else
				{
					T.x ( column.GetInt () );
				}
			}
			else if ( column.IsNamed ( "LinkToTxnIdIndex" ) )
			{
				if ( column.IsRead () )
				{
					result = "" + T.Q ();
				}
				else
				{
					T.l ( column.GetInt () );
				}
			}
			else if ( column.IsNamed ( "SetCreditAggregate" ) && !column.IsRead () )
			{
				// Write-only: no branch reads SetCreditAggregate, so a read of that name reaches
				// base.Config.
				setCreditAggregate.ChangeValue ( column.GetValue () );
			}
			else
			{
				// Any name not matched above reaches this branch, including writes to the reset
				// columns and reads of SetCreditAggregate.
				result = base.Config ( column );
			}
			return result;
		} //Hj
	} //Invoice
}
