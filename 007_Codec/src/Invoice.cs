internal partial class Invoice : CreditTxnBase
{
    /// <summary>
    /// Returns the fixed type name "Invoice".
    /// </summary>
    internal override string TypeName()
    {
        return "Invoice";
    }

    /// <summary>
    /// Returns LineItemsIndex, the slot that InitializeFields fills with the InvoiceLine group.
    /// </summary>
    internal override int ListIdIndex()
    {
        return LineItemsIndex;
    }

    internal override int DefaultIndex()
    {
        return -1;
    }

    /// <summary>
    /// Runs the base initialisation first, then discards the array it built and lays out a new k of
    /// FieldCount slots. Fields that Invoice does not create itself, such as aro and the
    /// CreditMemoBase members, are filed as the base call left them, so that call has to stay
    /// first. Fields created here, including the TransactionBase b, overwrite whatever those
    /// members held before.
    /// </summary>
    protected internal override void InitializeFields()
    {
        base.InitializeFields();
        ((ComponentsBase)this).k = new FieldDescriptor[FieldCount];
        // akk is set to the new array length rather than to any count the base kept.
        this.akk = FieldCount;
        // appliedAmount and balanceRemaining have getters below, while suggestedDiscountAmount and
        // suggestedDiscountDate are only filed in k.
        this.appliedAmount = new AmountField(this, "", "AppliedAmount", "AppliedAmount", 2, 2, 0);
        this.balanceRemaining = new AmountField(this, "", "BalanceRemaining", "BalanceRemaining", 2, 2, 0);
        this.suggestedDiscountAmount = new AmountField(this, "", "SuggestedDiscountAmount", "SuggestedDiscountAmount", 2, 2, 0);
        this.suggestedDiscountDate = new DateField(this, "", "SuggestedDiscountDate", "SuggestedDiscountDate", 2, 2, 0);
        ((TransactionBase)this).b = new LinkedTxnField(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
        this.isPaid = new BoolField(this, false, "IsPaid", "IsPaid", 2, 2, 0);
        this.aof = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
        // linkToTxnId is written through d by SetLinkToTxnId and read back through a.
        this.linkToTxnId = new StringField(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
        this.asj = new StringField(this, "", "Other", "Other", 1, 1, 2);
        this.ash = new BoolField(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
        this.asi = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
        this.lineItems = new InvoiceLineField(this, "InvoiceLine", "InvoiceLineGroup", "InvoiceLineRet", "InvoiceLineGroupRet", 1, 1, 2);
        // financeCharge holds an int rather than a bool; it is read through b and written through
        // a.
        this.financeCharge = new BoolFlagField(this, 0, "FinanceCharge", "IsFinanceCharge", 1, 2, 2);
        this.amy = new RateField2(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
        this.currency = new ReferenceField(this, "", "Currency", "CurrencyRef", 2, 2, 0);
        this.balanceInHomeCurrency = new AmountField(this, "", "BalanceInHomeCurrency", "BalanceRemainingInHomeCurrency", 2, 2, 0);
        // Each am call passes one string ("3.0", "6.0" or "8.0") to one field; the calls come
        // after every field exists and before the fields are filed in k.
        this.aof.am("3.0");
        this.linkToTxnId.am("6.0");
        this.asj.am("6.0");
        this.ash.am("6.0");
        this.asi.am("6.0");
        this.financeCharge.am("8.0");
        this.amy.am("8.0");
        this.currency.am("8.0");
        this.balanceInHomeCurrency.am("8.0");
        ((ComponentsBase)this).k[0] = this.aro;
        ((ComponentsBase)this).k[1] = ((CreditMemoBase)this).c;
        ((ComponentsBase)this).k[2] = ((CreditMemoBase)this).d;
        ((ComponentsBase)this).k[3] = ((CreditMemoBase)this).e;
        ((ComponentsBase)this).k[4] = this.arp;
        ((ComponentsBase)this).k[5] = ((CreditMemoBase)this).f;
        ((ComponentsBase)this).k[7] = this.ask;
        ((ComponentsBase)this).k[10] = ((CreditMemoBase)this).g;
        ((ComponentsBase)this).k[9] = ((CreditMemoBase)this).h;
        ((ComponentsBase)this).k[BaseFieldIndex1] = this.arq;
        ((ComponentsBase)this).k[BaseFieldIndex2] = this.arr;
        ((ComponentsBase)this).k[LineItemsIndex] = this.lineItems;
        ((ComponentsBase)this).k[12] = this.ars;
        ((ComponentsBase)this).k[11] = this.art;
        ((ComponentsBase)this).k[BaseFieldIndex3] = this.aru;
        ((ComponentsBase)this).k[BaseFieldIndex4] = this.arv;
        ((ComponentsBase)this).k[BaseFieldIndex5] = this.arw;
        ((ComponentsBase)this).k[BaseFieldIndex6] = this.arx;
        ((ComponentsBase)this).k[AppliedAmountIndex] = this.appliedAmount;
        ((ComponentsBase)this).k[BalanceRemainingIndex] = this.balanceRemaining;
        ((ComponentsBase)this).k[BaseFieldIndex7] = ((CreditMemoBase)this).q;
        ((ComponentsBase)this).k[BaseFieldIndex8] = this.ary;
        ((ComponentsBase)this).k[BaseFieldIndex9] = this.arz;
        ((ComponentsBase)this).k[BaseFieldIndex10] = this.asa;
        ((ComponentsBase)this).k[13] = this.asl;
        ((ComponentsBase)this).k[FinanceChargeIndex] = this.financeCharge;
        ((ComponentsBase)this).k[BaseFieldIndex11] = base.b;
        ((ComponentsBase)this).k[BaseFieldIndex12] = base.c;
        ((ComponentsBase)this).k[SuggestedDiscountAmountIndex] = this.suggestedDiscountAmount;
        ((ComponentsBase)this).k[SuggestedDiscountDateIndex] = this.suggestedDiscountDate;
        ((ComponentsBase)this).k[BaseFieldIndex13] = this.asb;
        ((ComponentsBase)this).k[BaseFieldIndex14] = this.asc;
        ((ComponentsBase)this).k[BaseFieldIndex15] = this.asd;
        ((ComponentsBase)this).k[6] = this.ase;
        ((ComponentsBase)this).k[LinkedTxnIndex] = ((TransactionBase)this).b;
        ((ComponentsBase)this).k[IsPaidIndex] = this.isPaid;
        ((ComponentsBase)this).k[Tax1TotalIndex] = this.amw;
        ((ComponentsBase)this).k[Tax2TotalIndex] = this.amx;
        ((ComponentsBase)this).k[ExchangeRateIndex] = ((TransactionBase)this).e;
        ((ComponentsBase)this).k[8] = this.aof;
        ((ComponentsBase)this).k[IsToBeEmailedIndex] = this.ash;
        ((ComponentsBase)this).k[IsTaxIncludedIndex] = this.asi;
        ((ComponentsBase)this).k[OtherIndex] = this.asj;
        ((ComponentsBase)this).k[LinkToTxnIdIndex] = this.linkToTxnId;
        ((ComponentsBase)this).k[BaseFieldIndex16] = this.asf;
        ((ComponentsBase)this).k[BaseFieldIndex17] = this.asg;
        ((ComponentsBase)this).k[RateIndex] = this.amy;
        ((ComponentsBase)this).k[CurrencyIndex] = this.currency;
        ((ComponentsBase)this).k[BalanceInHomeCurrencyIndex] = this.balanceInHomeCurrency;
    }

    /// <summary>
    /// bo is set only when host is an InvoiceHost; InitializeFields runs whatever the host is.
    /// </summary>
    public Invoice(object host, object data)
        : base(data)
    {
        if (host is InvoiceHost)
        {
            ((ComponentBase)this).bo = (InvoiceHost)host;
        }
        this.InitializeFields();
    }

    protected internal override void ValidateVersion()
    {
        // Throws QbxmlException 752 when ax rejects "2.1", a lower bar than the "3.0" that
        // Estimate checks.
        if (!this.ax("2.1"))
        {
            throw new QbxmlException(752, "QBXMLVersion must be 2.1 or higher to modify invoices.");
        }
    }

    public string GetAppliedAmount()
    {
        return this.appliedAmount.a();
    }

    public string GetBalanceRemaining()
    {
        return this.balanceRemaining.a();
    }

    /// <summary>
    /// Returns the int held by financeCharge rather than a bool.
    /// </summary>
    public int GetFinanceCharge()
    {
        return this.financeCharge.b();
    }

    public bool IsPaid()
    {
        return this.isPaid.d();
    }

    /// <summary>
    /// For the template reference aof, b gives the name and a gives the id, as with the other
    /// reference fields.
    /// </summary>
    public string GetTemplateName()
    {
        return this.aof.b();
    }

    public string GetTemplateId()
    {
        return this.aof.a();
    }

    public string GetLinkToTxnId()
    {
        return this.linkToTxnId.a();
    }

    /// <summary>
    /// Reads the LinkedTxnField created in InitializeFields through TransactionBase; this is the
    /// same member filed at LinkedTxnIndex.
    /// </summary>
    public ListReference GetLinkedTxn()
    {
        return ((TransactionBase)this).b.d();
    }

    /// <summary>
    /// Overrides the base accessor so that it returns the InvoiceLine group.
    /// </summary>
    public override ListReference GetLineItems()
    {
        return this.lineItems.d();
    }

    public void SetFinanceCharge(int value)
    {
        this.financeCharge.a(value);
    }

    public void SetTemplateId(string value)
    {
        this.aof.a(value);
    }

    public void SetTemplateName(string value)
    {
        this.aof.b(value);
    }

    /// <summary>
    /// Writes through d, the overload that the plain text setters in these classes mostly use.
    /// </summary>
    public void SetLinkToTxnId(string value)
    {
        this.linkToTxnId.d(value);
    }

    public void SetLineItems(ListReference value)
    {
        this.lineItems.c(value);
    }
}
