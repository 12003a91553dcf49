/// <summary>
/// Lays out the fields of an item receipt on top of ReceiptBase and records where two of them land.
/// The constructor sets both tracked slots to -1, stores the host in bo when it is an
/// ItemReceiptHost, and then runs InitializeFields. That method lets the base build its fields,
/// replaces three of them, adds bbj, and refills k from slot 0 by counting akk up. PrimaryIndex and
/// SecondaryIndex report the two slots captured during that fill.
/// </summary>
internal class ItemReceipt : ReceiptBase
{
    internal override string TypeName()
    {
        return "ItemReceipt";
    }

    internal override int PrimaryIndex()
    {
        return this.bbh;
    }

    internal override int SecondaryIndex()
    {
        return this.bbi;
    }

    public ItemReceipt(object host, object data)
        : base(data)
    {
        this.bbh = -1;
        this.bbi = -1;
        if (host is ItemReceiptHost)
        {
            ((ComponentBase)this).bo = (ItemReceiptHost)host;
        }
        this.InitializeFields();
    }

    protected internal override void InitializeFields()
    {
        base.InitializeFields();
        ((AmountTxnBase)this).h = new AmountField(this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
        ((AmountTxnBase)this).f = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
        this.bbj = new StringField(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
        ((TransactionBase)this).b = new LinkedTxnField(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
        // akk restarts at 0 and grows with each entry, ending at 17, which is exactly the array
        // length, so adding an entry also means enlarging the array.
        this.akk = 0;
        ((ComponentsBase)this).k = new FieldDescriptor[17];
        ((ComponentsBase)this).k[this.akk++] = this.aog;
        ((ComponentsBase)this).k[this.akk++] = this.aoi;
        ((ComponentsBase)this).k[this.akk++] = this.aoj;
        ((ComponentsBase)this).k[this.akk++] = this.aok;
        ((ComponentsBase)this).k[this.akk++] = this.aoh;
        ((ComponentsBase)this).k[this.akk++] = this.aoq;
        ((ComponentsBase)this).k[this.akk++] = base.b;
        ((ComponentsBase)this).k[this.akk++] = ((AmountTxnBase)this).f;
        ((ComponentsBase)this).k[this.akk++] = ((AmountTxnBase)this).h;
        ((ComponentsBase)this).k[this.akk++] = this.aol;
        ((ComponentsBase)this).k[this.akk++] = ((AmountTxnBase)this).g;
        ((ComponentsBase)this).k[this.akk++] = this.bbj;
        ((ComponentsBase)this).k[this.akk++] = ((TransactionBase)this).b;
        ((ComponentsBase)this).k[this.akk++] = ((AmountTxnBase)this).n;
        ((ComponentsBase)this).k[this.akk++] = this.aoe;
        // Fifteen entries are in place by here, so bbi becomes 14, the slot of aoe.
        this.bbi = this.akk - 1;
        ((ComponentsBase)this).k[this.akk++] = this.aop;
        ((ComponentsBase)this).k[this.akk++] = this.aoo;
        // After two more entries akk is 17, and bbh becomes 16, the slot of aoo.
        this.bbh = this.akk - 1;
    }

    public void SetLinkToTxnId(string value)
    {
        this.bbj.d(value);
    }
    public string GetLinkToTxnId()
    {
        return this.bbj.a();
    }

    public ListReference GetLinkedTxn()
    {
        return ((TransactionBase)this).b.d();
    }

    /// <summary>
    /// The body is empty, so this check never throws for any version.
    /// </summary>
    protected internal override void ValidateVersion()
    {
    }
}
