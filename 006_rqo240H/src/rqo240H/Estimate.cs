namespace rqo240H
{
	/// <summary>
	/// Estimate transaction (written from the wrapper EstimateWrapperBase and the readable model 007_Codec/src/Estimate.cs: same
	/// fields, slots and version limits, in the form of PurchaseOrder). ShippingAddress (slot 36) is added for the callers
	/// (lFh, GGa set and read it by name).
	/// </summary>
	internal sealed class Estimate : LineTransactionBase
	{
		internal StringField txnId;
		internal StringField timeCreated;
		internal StringField timeModified;
		internal StringField editSequence;
		internal NumberField txnNumber;
		internal ReferenceField customer;
		internal StringField refNumber;
		internal DateField txnDate;
		internal DateField dueDate;
		internal AddressField billAddress;
		internal AddressField shipAddress;
		internal AmountField totalAmount;
		internal AmountField subtotal;
		internal ReferenceField itemSalesTax;
		internal AmountField salesTaxTotal;
		internal StringField memo;
		internal ReferenceField customerMsg;
		internal ReferenceField salesRep;
		internal ReferenceField customerSalesTaxCode;
		internal StringField fob;
		internal ReferenceField classRef;
		internal StringField poNumber;
		internal ReferenceField terms;
		internal BoolField isActive;
		internal EstimateLineList lineItems;
		internal BoolField isToBeEmailed;
		internal BoolField isTaxIncluded;
		internal StringField other;
		internal AddressField billAddressBlock;
		internal AddressField shipAddressBlock;
		internal DecimalField salesTaxPercentage;

		internal override string GetObjectName()
		{
			string result = "Estimate";
			return result;
		}

		internal override int GetAccountLinesIndex()
		{
			int result = -1;
			return result;
		}

		internal override int GetItemLinesIndex()
		{
			int result = 29;
			return result;
		}

		public Estimate(object owner, object parent) : base(parent)
		{
			if (owner is EstimateEvents)
			{
				events = (EstimateEvents) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			base.fields = new QbField[37];
			fieldCount = 37;
			txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
			timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
			txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
			customer = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
			refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
			txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
			dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
			billAddress = new AddressField(this, "", "BillingAddress", "BillAddress", 1, 1, 2);
			shipAddress = new AddressField(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
			totalAmount = new AmountField(this, "", "Amount", "TotalAmount", 2, 2, 0);
			subtotal = new AmountField(this, "", "Subtotal", "Subtotal", 2, 2, 0);
			itemSalesTax = new ReferenceField(this, "", "TaxItem", "ItemSalesTaxRef", 1, 1, 2);
			salesTaxTotal = new AmountField(this, "", "SalesTaxTotal", "SalesTaxTotal", 2, 2, 0);
			memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
			customerMsg = new ReferenceField(this, "", "CustomerMessage", "CustomerMsgRef", 1, 1, 2);
			salesRep = new ReferenceField(this, "", "SalesRep", "SalesRepRef", 1, 1, 2);
			customerSalesTaxCode = new ReferenceField(this, "", "CustomerSalesTax", "CustomerSalesTaxCodeRef", 1, 1, 2);
			fob = new StringField(this, "", "FOB", "FOB", 1, 1, 2, 13);
			classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
			poNumber = new StringField(this, "", "PONumber", "PONumber", 1, 1, 2, 25);
			terms = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
			isActive = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			base.tax1Total = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
			base.tax2Total = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
			fbb = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			t = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
			lineItems = new EstimateLineList(this, "EstimateLine", "EstimateLineGroup", "EstimateLineRet", "EstimateLineGroupRet", 0, 1, 2);
			linkedTxns = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
			isToBeEmailed = new BoolField(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
			isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
			other = new StringField(this, "", "Other", "Other", 1, 1, 2, 29);
			billAddressBlock = new AddressField(this, "", "BillingAddressBlock", "BillAddressBlock", 2, 2, 0);
			shipAddressBlock = new AddressField(this, "", "ShippingAddressBlock", "ShipAddressBlock", 2, 2, 0);
			salesTaxPercentage = new DecimalField(this, "", "SalesTaxPercentage", "SalesTaxPercentage", 2, 2, 2);
			tax1Total.h("CA2.0");
			tax2Total.h("CA2.0");
			fbb.h("CA2.0");
			t.h("3.0");
			isActive.h("3.0");
			isToBeEmailed.h("6.0");
			isTaxIncluded.h("6.0");
			other.h("6.0");
			((QbField)base.tax1Total).SetMaxVersion("CA3.0");
			((QbField)base.tax2Total).SetMaxVersion("CA3.0");
			fbb.SetMaxVersion("CA3.0");
			((QbField)((TransactionBase)this).V).h("8.0");
			itemSalesTax.SetAlternateName("EXCLUDE");
			salesTaxTotal.SetAlternateName("EXCLUDE");
			customerSalesTaxCode.SetAlternateName("CustomerTaxCodeRef");
			salesTaxPercentage.SetAlternateName("EXCLUDE");
			base.fields[0] = txnId;
			base.fields[1] = timeCreated;
			base.fields[2] = timeModified;
			base.fields[3] = editSequence;
			base.fields[4] = txnNumber;
			base.fields[5] = customer;
			base.fields[9] = refNumber;
			base.fields[8] = txnDate;
			base.fields[14] = dueDate;
			base.fields[29] = lineItems;
			base.fields[10] = billAddress;
			base.fields[17] = subtotal;
			base.fields[18] = itemSalesTax;
			base.fields[20] = salesTaxTotal;
			base.fields[22] = memo;
			base.fields[23] = customerMsg;
			base.fields[15] = salesRep;
			base.fields[12] = poNumber;
			base.fields[13] = terms;
			base.fields[26] = customerSalesTaxCode;
			base.fields[19] = salesTaxPercentage;
			base.fields[16] = fob;
			base.fields[6] = classRef;
			base.fields[21] = totalAmount;
			base.fields[30] = linkedTxns;
			base.fields[31] = base.tax1Total;
			base.fields[32] = base.tax2Total;
			base.fields[33] = fbb;
			base.fields[7] = t;
			base.fields[11] = isActive;
			base.fields[24] = isToBeEmailed;
			base.fields[25] = isTaxIncluded;
			base.fields[28] = ((TransactionBase)this).V;
			base.fields[27] = other;
			base.fields[34] = billAddressBlock;
			base.fields[35] = shipAddressBlock;
			base.fields[36] = shipAddress;
		}

		/// <summary>Changing an estimate needs qbXML 3.0 or higher.</summary>
		protected internal override void CheckUpdateSupported()
		{
			if (!((QbxmlSession)this).IsVersionAtLeast("3.0"))
			{
				throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Estimates.");
			}
		}

		/// <summary>IncludeLinkedTxns reads "True"/"False" or sets the flag; every other property goes to the base.</summary>
		protected internal override string Config(ConfigLine property)
		{
			if (property.IsNamed("IncludeLinkedTxns"))
			{
				if (property.IsRead())
				{
					return ((TransactionBase)this).l() ? "True" : "False";
				}
				this.i(property.GetBool());
				return "";
			}
			return base.Config(property);
		}

		public string GetTotalAmount()
		{
			return totalAmount.GetValue();
		}

		public string J()
		{
			return billAddress.z();
		}

		public void e(string value)
		{
			billAddress.iH(value);
		}

		public new string M()
		{
			return customer.GetListId();
		}

		public void x(string value)
		{
			customer.SetListId(value);
		}

		public string ii()
		{
			return customerMsg.GetListId();
		}

		public void M(string value)
		{
			customerMsg.SetListId(value);
		}

		public string iq()
		{
			return customerMsg.GetFullName();
		}

		public void l(string value)
		{
			customerMsg.SetFullName(value);
		}

		public string b()
		{
			return customer.GetFullName();
		}

		public void T(string value)
		{
			customer.SetFullName(value);
		}

		public new string K()
		{
			return dueDate.GetValue();
		}

		public void p(string value)
		{
			dueDate.V(value);
		}

		public bool IsActive()
		{
			return isActive.GetValue();
		}

		public void Hr(bool value)
		{
			isActive.M(value);
		}

		public override ItemList UfP()
		{
			return lineItems.GetItems();
		}

		public ItemList iM()
		{
			return linkedTxns.GetItems();
		}

		public string GetMemo()
		{
			return memo.GetValue();
		}

		public void b(string value)
		{
			memo.V(value);
		}

		public string GetPoNumber()
		{
			return poNumber.GetValue();
		}

		public void HT(string value)
		{
			poNumber.V(value);
		}

		public string i()
		{
			return txnId.GetValue();
		}

		public string GetRefNumber()
		{
			return refNumber.GetValue();
		}

		public void F(string value)
		{
			refNumber.V(value);
		}

		public string iW()
		{
			return salesRep.GetListId();
		}

		public void z(string value)
		{
			salesRep.SetListId(value);
		}

		public string ib()
		{
			return salesRep.GetFullName();
		}

		public void A(string value)
		{
			salesRep.SetFullName(value);
		}

		public string GetSalesTaxPercentage()
		{
			return salesTaxPercentage.GetValue();
		}

		public new string G()
		{
			return salesTaxTotal.GetValue();
		}

		public string GetSubtotal()
		{
			return subtotal.GetValue();
		}

		public string N()
		{
			return itemSalesTax.GetListId();
		}

		public void K(string value)
		{
			itemSalesTax.SetListId(value);
		}

		public string ic()
		{
			return itemSalesTax.GetFullName();
		}

		public void y(string value)
		{
			itemSalesTax.SetFullName(value);
		}

		public string iE()
		{
			return terms.GetListId();
		}

		public void Hx(string value)
		{
			terms.SetListId(value);
		}

		public new string y()
		{
			return terms.GetFullName();
		}

		public void HF(string value)
		{
			terms.SetFullName(value);
		}

		public void r(string value)
		{
			txnDate.V(value);
		}
	}
}
