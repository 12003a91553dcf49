internal partial class Estimate : TransactionBase2
{
    /// <summary>
    /// Returns the fixed type name "Estimate"; each class here returns its own name the same way.
    /// </summary>
    internal override string TypeName()
    {
        return "Estimate";
    }

    /// <summary>
    /// Returns LineGroupIndex, the slot of k that InitializeFields fills with the EstimateLine
    /// group, so both places must change together if the layout moves.
    /// </summary>
    internal override int ListIdIndex()
    {
        return LineGroupIndex;
    }

    /// <summary>
    /// Returns -1 rather than a slot of k, as Invoice, JournalEntry and PurchaseOrder also do.
    /// </summary>
    internal override int DefaultIndex()
    {
        return -1;
    }

    /// <summary>
    /// Only hands data to the base constructor; unlike the two-argument constructor, its body
    /// neither assigns bo nor calls InitializeFields.
    /// </summary>
    public Estimate(object data)
        : base(data)
    {
    }

    /// <summary>
    /// Creates every estimate field and files each one in k at a fixed slot. Creation order does
    /// not matter, but each slot assignment must come after its field is built, because k keeps the
    /// reference the field held at the moment of assignment, which would otherwise be null or an
    /// older object.
    /// </summary>
    protected internal override void InitializeFields()
    {
        // A fresh array of FieldCount slots replaces any earlier k, and any slot that no
        // assignment below reaches stays null.
        FieldDescriptor[] _arr = new FieldDescriptor[FieldCount];
        this.k = _arr;
        // akk is set equal to the array length at once, whereas ItemReceipt counts it up one entry
        // at a time.
        this.akk = FieldCount;
        // txnId and editSequence are written through the a overload by their setters, while most
        // plain string and date fields in this class are written through d.
        this.txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
        this.timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
        this.timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
        this.editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
        this.txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
        this.customer = new ReferenceField(this, "", "Customer", "CustomerRef", 0, 1, 2);
        this.refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
        this.txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
        this.dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
        this.billAddress = new AddressField(this, "", "BillingAddress", "BillAddress", 1, 1, 2);
        this.totalAmount = new AmountField(this, "", "Amount", "TotalAmount", 2, 2, 0);
        this.subtotal = new AmountField(this, "", "Subtotal", "Subtotal", 2, 2, 0);
        this.itemSalesTax = new ReferenceField(this, "", "TaxItem", "ItemSalesTaxRef", 1, 1, 2);
        this.salesTaxTotal = new AmountField(this, "", "SalesTaxTotal", "SalesTaxTotal", 2, 2, 0);
        this.memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
        this.customerMsg = new ReferenceField(this, "", "CustomerMessage", "CustomerMsgRef", 1, 1, 2);
        this.salesRep = new ReferenceField(this, "", "SalesRep", "SalesRepRef", 1, 1, 2);
        this.customerSalesTaxCode = new ReferenceField(this, "", "CustomerSalesTax", "CustomerSalesTaxCodeRef", 1, 1, 2);
        this.fob = new StringField(this, "", "FOB", "FOB", 1, 1, 2, 13);
        this.classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
        this.poNumber = new StringField(this, "", "PONumber", "PONumber", 1, 1, 2, 25);
        this.terms = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
        this.isActive = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
        this.amw = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
        this.amx = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
        this.e = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
        this.amy = new RateField2(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
        this.aof = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
        // The line group takes four names, two of them ending in Ret, and it is the field that
        // GetLineItems and SetLineItems work on through d and c.
        this.lineItems = new LineGroupField(this, "EstimateLine", "EstimateLineGroup", "EstimateLineRet", "EstimateLineGroupRet", 0, 1, 2);
        this.b = new LinkedTxnField(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
        this.isToBeEmailed = new BoolField(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
        this.isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
        this.other = new StringField(this, "", "Other", "Other", 1, 1, 2, LineGroupIndex);
        this.billAddressBlock = new AddressField(this, "", "BillingAddressBlock", "BillAddressBlock", 2, 2, 0);
        this.shipAddressBlock = new AddressField(this, "", "ShippingAddressBlock", "ShipAddressBlock", 2, 2, 0);
        this.salesTaxPercentage = new RateField2(this, "", "SalesTaxPercentage", "SalesTaxPercentage", 2, 2, 2);
        // amw, amx and e each receive both an am call and, further down, an aj call; the other
        // fields listed here get only am.
        this.amw.am("CA2.0");
        this.amx.am("CA2.0");
        this.e.am("CA2.0");
        this.aof.am("3.0");
        this.isActive.am("3.0");
        this.isToBeEmailed.am("6.0");
        this.isTaxIncluded.am("6.0");
        this.other.am("6.0");
        this.amw.aj("CA3.0");
        this.amx.aj("CA3.0");
        this.e.aj("CA3.0");
        this.amy.am("8.0");
        // ak receives "EXCLUDE" for three tax fields, but "CustomerTaxCodeRef" for
        // customerSalesTaxCode, whose own constructor name is "CustomerSalesTaxCodeRef".
        this.itemSalesTax.ak("EXCLUDE");
        this.salesTaxTotal.ak("EXCLUDE");
        this.customerSalesTaxCode.ak("CustomerTaxCodeRef");
        this.salesTaxPercentage.ak("EXCLUDE");
        // Slots do not follow creation order: for example, refNumber goes to 9 while txnDate goes
        // to 8, and amw and amx sit in 31 and 32, right after the linked-transaction field in 30.
        this.k[0] = this.txnId;
        this.k[1] = this.timeCreated;
        this.k[2] = this.timeModified;
        this.k[3] = this.editSequence;
        this.k[4] = this.txnNumber;
        this.k[5] = this.customer;
        this.k[9] = this.refNumber;
        this.k[8] = this.txnDate;
        this.k[14] = this.dueDate;
        // This slot must match what ListIdIndex returns, because both use LineGroupIndex.
        this.k[LineGroupIndex] = this.lineItems;
        this.k[10] = this.billAddress;
        this.k[17] = this.subtotal;
        this.k[18] = this.itemSalesTax;
        this.k[20] = this.salesTaxTotal;
        this.k[MemoIndex] = this.memo;
        this.k[23] = this.customerMsg;
        this.k[15] = this.salesRep;
        this.k[12] = this.poNumber;
        this.k[13] = this.terms;
        this.k[26] = this.customerSalesTaxCode;
        this.k[19] = this.salesTaxPercentage;
        this.k[16] = this.fob;
        this.k[6] = this.classRef;
        this.k[21] = this.totalAmount;
        this.k[30] = this.b;
        this.k[31] = this.amw;
        this.k[32] = this.amx;
        this.k[ExchangeRateIndex] = this.e;
        this.k[7] = this.aof;
        this.k[11] = this.isActive;
        this.k[24] = this.isToBeEmailed;
        this.k[25] = this.isTaxIncluded;
        this.k[RateIndex] = this.amy;
        this.k[OtherIndex] = this.other;
        this.k[BillAddressBlockIndex] = this.billAddressBlock;
        this.k[ShipAddressBlockIndex] = this.shipAddressBlock;
    }

    /// <summary>
    /// host is stored in bo only when it is an EstimateHost; a null host or any other type leaves
    /// bo untouched here.
    /// </summary>
    public Estimate(object host, object data)
        : base(data)
    {
        if (host is EstimateHost)
        {
            ((ComponentBase)this).bo = (EstimateHost)host;
        }
        // InitializeFields runs last, after bo is assigned, and it runs whatever the host was.
        this.InitializeFields();
    }

    protected internal override void ValidateVersion()
    {
        // Throws QbxmlException with code 752 whenever ax rejects "3.0"; the message ties this
        // check to modifying estimates.
        if (!this.ax("3.0"))
        {
            throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Estimates.");
        }
    }

    public string GetEditSequence()
    {
        // The getters return whatever the field's a, b, d or o yields and do no conversion of
        // their own.
        return this.editSequence.a();
    }

    public string GetTxnId()
    {
        return this.txnId.a();
    }

    /// <summary>
    /// For each reference field, the Id accessors call a and the Name accessors call b on the same
    /// object, so both halves of a reference go through one field.
    /// </summary>
    public string GetCustomerId()
    {
        return this.customer.a();
    }

    public string GetCustomerName()
    {
        return this.customer.b();
    }

    public string GetRefNumber()
    {
        return this.refNumber.a();
    }

    public string GetTxnDate()
    {
        return this.txnDate.a();
    }

    public string GetDueDate()
    {
        return this.dueDate.a();
    }

    /// <summary>
    /// The billing address is read with o and written in SetBillingAddress with p.
    /// </summary>
    public string GetBillingAddress()
    {
        return this.billAddress.o();
    }

    public string GetSubtotal()
    {
        return this.subtotal.a();
    }

    public string GetItemSalesTaxId()
    {
        return this.itemSalesTax.a();
    }

    public string GetItemSalesTaxName()
    {
        return this.itemSalesTax.b();
    }

    public string GetSalesTaxTotal()
    {
        return this.salesTaxTotal.a();
    }

    public string GetMemo()
    {
        return this.memo.a();
    }

    public string GetCustomerMsgId()
    {
        return this.customerMsg.a();
    }

    public string GetCustomerMsgName()
    {
        return this.customerMsg.b();
    }

    public string GetSalesRepId()
    {
        return this.salesRep.a();
    }

    public string GetSalesRepName()
    {
        return this.salesRep.b();
    }

    public string GetPoNumber()
    {
        return this.poNumber.a();
    }

    public string GetTermsName()
    {
        return this.terms.b();
    }

    public string GetTermsId()
    {
        return this.terms.a();
    }

    public string GetTotalAmount()
    {
        return this.totalAmount.a();
    }

    /// <summary>
    /// Overrides the base accessor so that callers holding a TransactionBase2 get the EstimateLine
    /// group.
    /// </summary>
    public override ListReference GetLineItems()
    {
        return this.lineItems.d();
    }

    /// <summary>
    /// Reads the linked-transaction field b, which has no setter in this class.
    /// </summary>
    public ListReference GetLinkedTxn()
    {
        return this.b.d();
    }

    /// <summary>
    /// The active flag is read through d, while SetActive writes it with b(bool).
    /// </summary>
    public bool IsActive()
    {
        return this.isActive.d();
    }

    public void SetTxnId(string value)
    {
        this.txnId.a(value);
    }

    public void SetEditSequence(string value)
    {
        this.editSequence.a(value);
    }

    public void SetCustomerName(string value)
    {
        this.customer.b(value);
    }

    public void SetCustomerId(string value)
    {
        this.customer.a(value);
    }

    /// <summary>
    /// refNumber, both dates, memo and poNumber are written through d, unlike the a overload used
    /// for ids.
    /// </summary>
    public void SetRefNumber(string value)
    {
        this.refNumber.d(value);
    }

    public void SetTxnDate(string value)
    {
        this.txnDate.d(value);
    }

    public void SetDueDate(string value)
    {
        this.dueDate.d(value);
    }

    public void SetBillingAddress(string value)
    {
        this.billAddress.p(value);
    }

    /// <summary>
    /// Amount setters take the value as a string and pass it to b.
    /// </summary>
    public void SetSubtotal(string value)
    {
        this.subtotal.b(value);
    }

    public void SetItemSalesTaxName(string value)
    {
        this.itemSalesTax.b(value);
    }

    public void SetItemSalesTaxId(string value)
    {
        this.itemSalesTax.a(value);
    }

    public void SetSalesTaxTotal(string value)
    {
        this.salesTaxTotal.b(value);
    }

    public void SetMemo(string value)
    {
        this.memo.d(value);
    }

    public void SetCustomerMsgName(string value)
    {
        this.customerMsg.b(value);
    }

    public void SetCustomerMsgId(string value)
    {
        this.customerMsg.a(value);
    }

    public void SetSalesRepName(string value)
    {
        this.salesRep.b(value);
    }

    public void SetSalesRepId(string value)
    {
        this.salesRep.a(value);
    }

    public void SetPoNumber(string value)
    {
        this.poNumber.d(value);
    }

    public void SetTermsId(string value)
    {
        this.terms.a(value);
    }

    public void SetTermsName(string value)
    {
        this.terms.b(value);
    }

    public void SetLineItems(ListReference value)
    {
        this.lineItems.c(value);
    }

    public void SetActive(bool value)
    {
        this.isActive.b(value);
    }

    /// <summary>
    /// Rewrites three filter names before delegating. The checks run in order and the first match
    /// wins; any other filter goes to the base unchanged.
    /// </summary>
    protected internal override string BuildIdRequest(QueryFilter filter)
    {
        // "TransactionId" maps onto the base's "Id": when b is false, the bare name is passed;
        // otherwise "Id=" plus c() is passed, so a c() of "42" becomes "Id=42".
        if (filter.a("TransactionId"))
        {
            if (!filter.b())
            {
                return base.BuildIdRequest(new QueryFilter("Id"));
            }
            return base.BuildIdRequest(new QueryFilter("Id=" + filter.c()));
        }
        // The "ro-" form follows the same mapping, producing either "ro-Id" or, for a c() of "42",
        // "ro-Id=42".
        if (filter.a("ro-TransactionId"))
        {
            if (!filter.b())
            {
                return base.BuildIdRequest(new QueryFilter("ro-Id"));
            }
            return base.BuildIdRequest(new QueryFilter("ro-Id=" + filter.c()));
        }
        // For "IncludeLinkedTxns" with b false, no request is built; the method answers with the
        // text "True" or "False" chosen by a0.
        if (filter.a("IncludeLinkedTxns"))
        {
            if (!filter.b())
            {
                if (!this.a0())
                {
                    return "False";
                }
                return "True";
            }
            // Otherwise h() is handed to f and EmptyValue.ag is returned, so the base never sees
            // this filter.
            this.f(filter.h());
            return EmptyValue.ag;
        }
        return base.BuildIdRequest(filter);
    }
}
