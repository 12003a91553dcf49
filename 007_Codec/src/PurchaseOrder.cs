internal partial class PurchaseOrder : TransactionBase2
{
    /// <summary>
    /// Returns the fixed type name "PurchaseOrder".
    /// </summary>
    internal override string TypeName()
    {
        return "PurchaseOrder";
    }

    internal override int DefaultIndex()
    {
        return -1;
    }

    /// <summary>
    /// Returns LineItemsIndex, the slot that InitializeFields fills with the PurchaseOrderLine
    /// group.
    /// </summary>
    internal override int ListIdIndex()
    {
        return LineItemsIndex;
    }

    /// <summary>
    /// Creates each purchase-order field, gives some of them am or aj strings, and then files every
    /// one in k at a fixed slot. Each field created here gets exactly one slot, so a new field also
    /// needs a slot assignment, or k will not hold it.
    /// </summary>
    protected internal override void InitializeFields()
    {
        // A new array of FieldCount slots replaces k; akk equals its length, and any slot left
        // unassigned stays null.
        this.k = new FieldDescriptor[FieldCount];
        this.akk = FieldCount;
        this.txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
        this.txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
        this.vendor = new ReferenceField(this, "", "Vendor", "VendorRef", 1, 1, 2);
        this.shipTo = new ReferenceField(this, "", "ShipTo", "ShipToEntityRef", 1, 1, 2);
        this.refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
        this.txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
        this.expectedDate = new DateField(this, "", "ExpectedDate", "ExpectedDate", 1, 1, 2);
        this.dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
        // The line group is a PurchaseLineField taking four names; GetLineItems and SetLineItems
        // reach it through d and c.
        this.lineItems = new PurchaseLineField(this, "PurchaseOrderLine", "PurchaseOrderLineGroup", "PurchaseOrderLineRet", "PurchaseOrderLineGroupRet", 0, 0, 2);
        this.shipAddress = new AddressField(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
        this.vendorAddress = new AddressField(this, "", "VendorAddress", "VendorAddress", 1, 1, 2);
        this.shipMethod = new ReferenceField(this, "", "ShipMethod", "ShipMethodRef", 1, 1, 2);
        this.totalAmount = new AmountField(this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
        this.memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
        this.vendorMessage = new StringField(this, "", "VendorMessage", "VendorMsg", 1, 1, 2, 99);
        this.isToBePrinted = new BoolField(this, true, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
        this.terms = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
        this.timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
        this.timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
        this.editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
        this.fob = new StringField(this, "", "FOB", "FOB", 1, 1, 2, 13);
        this.classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
        // The first name given here is "LinkedTxnList", where the linked-transaction field in
        // Estimate uses "LinkedTxn".
        this.b = new LinkedTxnField(this, "LinkedTxnList", "", "LinkedTxn", "", 2, 2, 0);
        this.amw = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
        this.amx = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
        this.e = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
        this.aof = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
        // manuallyClosed holds an int, read through b and written through a; isFullyReceived, next
        // to it, has a getter only.
        this.manuallyClosed = new BoolFlagField(this, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
        this.isFullyReceived = new BoolField(this, false, "IsFullyReceived", "IsFullyReceived", 2, 2, 0);
        this.isToBeEmailed = new BoolField(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
        this.isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
        this.salesTaxCode = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
        // amy is a RateField2 that shares the "ExchangeRate" names with the StringField e; both
        // are kept, with e in slot 33 and amy in slot 26.
        this.amy = new RateField2(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
        this.other1 = new StringField(this, "", "Other1", "Other1", 1, 1, 2);
        this.other2 = new StringField(this, "", "Other2", "Other2", 1, 1, 2);
        // amw, amx and e each get an am call here and an aj call below; the remaining listed
        // fields get only am.
        this.amw.am("CA2.0");
        this.amx.am("CA2.0");
        this.e.am("CA2.0");
        this.aof.am("3.0");
        this.amy.am("8.0");
        this.other1.am("6.0");
        this.other2.am("6.0");
        this.isToBeEmailed.am("6.0");
        this.isTaxIncluded.am("6.0");
        this.salesTaxCode.am("6.0");
        this.amw.aj("CA3.0");
        this.amx.aj("CA3.0");
        this.e.aj("CA3.0");
        // Slots do not follow creation order: txnDate goes to 9 ahead of refNumber in 10, and
        // vendorAddress takes 11 before shipAddress in 12.
        this.k[0] = this.txnId;
        this.k[4] = this.txnNumber;
        this.k[5] = this.vendor;
        this.k[7] = this.shipTo;
        this.k[10] = this.refNumber;
        this.k[9] = this.txnDate;
        this.k[15] = this.expectedDate;
        this.k[14] = this.dueDate;
        this.k[LineItemsIndex] = this.lineItems;
        this.k[12] = this.shipAddress;
        this.k[11] = this.vendorAddress;
        this.k[16] = this.shipMethod;
        this.k[19] = this.totalAmount;
        this.k[20] = this.memo;
        this.k[21] = this.vendorMessage;
        this.k[ToBePrintedIndex] = this.isToBePrinted;
        this.k[13] = this.terms;
        this.k[1] = this.timeCreated;
        this.k[2] = this.timeModified;
        this.k[3] = this.editSequence;
        this.k[17] = this.fob;
        this.k[6] = this.classRef;
        this.k[30] = this.b;
        this.k[31] = this.amw;
        this.k[32] = this.amx;
        this.k[33] = this.e;
        this.k[8] = this.aof;
        this.k[18] = this.manuallyClosed;
        this.k[23] = this.isToBeEmailed;
        this.k[24] = this.isTaxIncluded;
        this.k[25] = this.salesTaxCode;
        this.k[26] = this.amy;
        this.k[Other1Index] = this.other1;
        this.k[Other2Index] = this.other2;
        // isFullyReceived takes slot 34, right after e in 33.
        this.k[34] = this.isFullyReceived;
    }

    /// <summary>
    /// bo is set only when host is a PurchaseHost; InitializeFields runs regardless.
    /// </summary>
    public PurchaseOrder(object host, object data)
        : base(data)
    {
        if (host is PurchaseHost)
        {
            ((ComponentBase)this).bo = (PurchaseHost)host;
        }
        this.InitializeFields();
    }

    public string GetEditSequence()
    {
        return this.editSequence.a();
    }

    public string GetTxnId()
    {
        return this.txnId.a();
    }

    public string GetVendorId()
    {
        return this.vendor.a();
    }

    public string GetVendorName()
    {
        return this.vendor.b();
    }

    public string GetShipToId()
    {
        return this.shipTo.a();
    }

    public string GetShipToName()
    {
        return this.shipTo.b();
    }

    public string GetRefNumber()
    {
        return this.refNumber.a();
    }

    public string GetTxnDate()
    {
        return this.txnDate.a();
    }

    public string GetExpectedDate()
    {
        return this.expectedDate.a();
    }

    public string GetDueDate()
    {
        return this.dueDate.a();
    }

    /// <summary>
    /// Addresses are read with o() and written with the o(string) overload in SetShipAddress and
    /// SetVendorAddress.
    /// </summary>
    public string GetShipAddress()
    {
        return this.shipAddress.o();
    }

    public string GetVendorAddress()
    {
        return this.vendorAddress.o();
    }

    public string GetShipMethodId()
    {
        return this.shipMethod.a();
    }

    public string GetShipMethodName()
    {
        return this.shipMethod.b();
    }

    public string GetTotalAmount()
    {
        return this.totalAmount.a();
    }

    public string GetMemo()
    {
        return this.memo.a();
    }

    public string GetVendorMessage()
    {
        return this.vendorMessage.a();
    }

    public bool IsToBePrinted()
    {
        return this.isToBePrinted.d();
    }

    public string GetTermsId()
    {
        return this.terms.a();
    }

    public string GetTermsName()
    {
        return this.terms.b();
    }

    public int GetManuallyClosed()
    {
        return this.manuallyClosed.b();
    }

    public override ListReference GetLineItems()
    {
        return this.lineItems.d();
    }

    /// <summary>
    /// Reads the LinkedTxnList field, which has no setter in this class.
    /// </summary>
    public ListReference GetLinkedTxn()
    {
        return this.b.d();
    }

    public bool IsFullyReceived()
    {
        return this.isFullyReceived.d();
    }

    public string GetOther1()
    {
        return this.other1.a();
    }

    public string GetOther2()
    {
        return this.other2.a();
    }

    public void SetEditSequence(string value)
    {
        this.editSequence.a(value);
    }

    public void SetVendorName(string value)
    {
        this.vendor.b(value);
    }

    public void SetVendorId(string value)
    {
        this.vendor.a(value);
    }

    public void SetShipToName(string value)
    {
        this.shipTo.b(value);
    }

    public void SetShipToId(string value)
    {
        this.shipTo.a(value);
    }

    /// <summary>
    /// Most string and date setters here write through a, whereas the matching setters in Estimate
    /// use d; SetOther1 and SetOther2 are the ones here that use d.
    /// </summary>
    public void SetRefNumber(string value)
    {
        this.refNumber.a(value);
    }

    public void SetTxnDate(string value)
    {
        this.txnDate.a(value);
    }

    public void SetExpectedDate(string value)
    {
        this.expectedDate.a(value);
    }

    public void SetDueDate(string value)
    {
        this.dueDate.a(value);
    }

    public void SetShipAddress(string value)
    {
        this.shipAddress.o(value);
    }

    public void SetVendorAddress(string value)
    {
        this.vendorAddress.o(value);
    }

    public void SetShipMethodName(string value)
    {
        this.shipMethod.b(value);
    }

    public void SetShipMethodId(string value)
    {
        this.shipMethod.a(value);
    }

    /// <summary>
    /// Writes through the a overload of the amount field, whereas Estimate's amount setters use b.
    /// </summary>
    public void SetTotalAmount(string value)
    {
        this.totalAmount.a(value);
    }

    public void SetMemo(string value)
    {
        this.memo.a(value);
    }

    public void SetVendorMessage(string value)
    {
        this.vendorMessage.a(value);
    }

    /// <summary>
    /// Written with a(bool) and read back with d() in IsToBePrinted.
    /// </summary>
    public void SetToBePrinted(bool value)
    {
        this.isToBePrinted.a(value);
    }

    public void SetTermsName(string value)
    {
        this.terms.b(value);
    }

    public void SetTermsId(string value)
    {
        this.terms.a(value);
    }

    /// <summary>
    /// Takes and stores an int, matching the int returned by GetManuallyClosed.
    /// </summary>
    public void SetManuallyClosed(int value)
    {
        this.manuallyClosed.a(value);
    }

    public void SetLineItems(ListReference value)
    {
        this.lineItems.c(value);
    }

    public void SetOther1(string value)
    {
        this.other1.d(value);
    }

    public void SetOther2(string value)
    {
        this.other2.d(value);
    }

    protected internal override void ValidateVersion()
    {
        // Throws QbxmlException 752 when ax rejects "2.1", the same threshold Invoice checks.
        if (!this.ax("2.1"))
        {
            throw new QbxmlException(752, "QBXMLVersion must be 2.1 or higher to modify Purchase Orders.");
        }
    }
}
