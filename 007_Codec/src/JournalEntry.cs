internal partial class JournalEntry : TransactionBase
{
    /// <summary>
    /// Returns the fixed type name "JournalEntry".
    /// </summary>
    internal override string TypeName()
    {
        return "JournalEntry";
    }

    internal override int DefaultIndex()
    {
        return -1;
    }

    /// <summary>
    /// Returns -1 here, whereas Estimate, Invoice and PurchaseOrder return the slot of their line
    /// field.
    /// </summary>
    internal override int ListIdIndex()
    {
        return -1;
    }

    /// <summary>
    /// Fills k with slots 0 through 11 plus JournalLinesIndex. txnDate is the only field built with
    /// 3 as its first number, and it sits in slot 5, the one index GetFieldUsage answers for.
    /// </summary>
    protected internal override void InitializeFields()
    {
        this.k = new FieldDescriptor[FieldCount];
        this.akk = FieldCount;
        this.txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
        this.editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0);
        this.txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
        this.refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
        this.txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 3, 2, 2);
        this.timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
        this.timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
        // A single JournalLineField carries both kinds of line: the accessors below reach credit
        // lines through b and debit lines through a.
        this.journalLines = new JournalLineField(this, 0, 1, 2);
        this.adjustment = new BoolFlagField(this, 0, "Adjustment", "IsAdjustment", 1, 1, 2);
        this.isHomeCurrencyAdjustment = new BoolField(this, false, "IsHomeCurrencyAdjustment", "IsHomeCurrencyAdjustment", 1, 2, 2);
        this.isAmountsEnteredInHomeCurrency = new BoolField(this, false, "IsAmountsEnteredInHomeCurrency", "IsAmountsEnteredInHomeCurrency", 1, 1, 2);
        this.amy = new RateField2(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
        this.currency = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
        this.isHomeCurrencyAdjustment.am("8.0");
        this.isAmountsEnteredInHomeCurrency.am("8.0");
        this.amy.am("8.0");
        this.currency.am("8.0");
        this.adjustment.am("3.0");
        this.k[0] = this.txnId;
        this.k[1] = this.timeCreated;
        this.k[2] = this.timeModified;
        this.k[3] = this.editSequence;
        this.k[4] = this.txnNumber;
        this.k[6] = this.refNumber;
        this.k[5] = this.txnDate;
        this.k[7] = this.adjustment;
        this.k[JournalLinesIndex] = this.journalLines;
        this.k[10] = this.currency;
        this.k[11] = this.amy;
        this.k[9] = this.isAmountsEnteredInHomeCurrency;
        this.k[8] = this.isHomeCurrencyAdjustment;
    }

    /// <summary>
    /// bo is set only when host is a JournalHost; InitializeFields runs regardless.
    /// </summary>
    public JournalEntry(object host, object data)
        : base(data)
    {
        if (host is JournalHost)
        {
            ((ComponentBase)this).bo = (JournalHost)host;
        }
        this.InitializeFields();
    }

    public string GetEditSequence()
    {
        return this.editSequence.a();
    }

    /// <summary>
    /// Writes through a, the same overload that SetTxnDate and SetRefNumber use in this class.
    /// </summary>
    public void SetEditSequence(string value)
    {
        this.editSequence.a(value);
    }

    public string GetTxnId()
    {
        return this.txnId.a();
    }

    public string GetRefNumber()
    {
        return this.refNumber.a();
    }

    public string GetTxnDate()
    {
        return this.txnDate.a();
    }

    public int GetAdjustment()
    {
        return this.adjustment.b();
    }

    /// <summary>
    /// Credit and debit lines come out of the same field, through b and a respectively.
    /// </summary>
    public ListReference GetCreditLines()
    {
        return this.journalLines.b();
    }

    public ListReference GetDebitLines()
    {
        return this.journalLines.a();
    }

    public void SetCreditLines(ListReference value)
    {
        this.journalLines.b(value);
    }

    public void SetDebitLines(ListReference value)
    {
        this.journalLines.a(value);
    }

    public void SetAdjustment(int value)
    {
        this.adjustment.a(value);
    }

    public void SetTxnDate(string value)
    {
        this.txnDate.a(value);
    }

    public void SetRefNumber(string value)
    {
        this.refNumber.a(value);
    }

    /// <summary>
    /// Passes a whole ResponseData to the a overload of journalLines, the same name the debit
    /// setter uses with a ListReference.
    /// </summary>
    protected internal override void SetJournalLines(ResponseData response)
    {
        this.journalLines.a(response);
    }

    /// <summary>
    /// Answers only for fieldIndex 5, the txnDate slot, and ignores usage: it returns 0 when ax
    /// rejects "2.0" and 1 otherwise. Any other index throws QbxmlException 904, so a field that
    /// needs this path has to be handled here.
    /// </summary>
    protected internal override int GetFieldUsage(int fieldIndex, int usage)
    {
        if (fieldIndex != 5)
        {
            throw new QbxmlException(904, "Internal error: Unknown usage for field " + fieldIndex);
        }
        if (!this.ax("2.0"))
        {
            return 0;
        }
        return 1;
    }

    protected internal override void ValidateVersion()
    {
        // Throws QbxmlException 752 unless ax accepts "6.0", the highest threshold among the
        // checks in these classes.
        if (!this.ax("6.0"))
        {
            throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Journal Entry transactions.");
        }
    }
}
