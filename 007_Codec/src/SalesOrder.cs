internal partial class SalesOrder : CreditMemoBase
{
  /// <summary>
  /// Fields that SalesOrder adds on top of CreditMemoBase. Each one is built in InitializeFields
  /// and slotted into k beside the inherited fields.
  /// </summary>
  private BoolFlagField isManuallyClosed;
  private BoolField isFullyInvoiced;
  private StringField poNumber;
  private ReferenceField termsRef;
  private AmountField totalAmount;
  private SalesOrderLineField salesOrderLines;
  private ReferenceField currencyRef;
  private AmountField totalAmountInHomeCurrency;

  internal override string GetTypeName() => nameof (SalesOrder);

  internal override int GetMaximumIndex() => -1;

  /// <summary>
  /// Returns the same slot, SalesOrder.ai, that InitializeFields gives salesOrderLines. The two
  /// must stay in step.
  /// </summary>
  internal override int GetSalesOrderLinesIndex() => SalesOrder.ai;

  protected internal override void InitializeFields()
  {
    // Runs first so that the inherited fields read into k below have already been built. The k it
    // leaves behind is then replaced by a fresh array of SalesOrder.ap slots, so only the layout
    // set in this method counts.
    base.InitializeFields();
    this.k = new FieldDescriptor[SalesOrder.ap];
    this.akk = SalesOrder.ap;
    // Replaces the inherited f with a customer reference built here. That field is later placed at
    // slot 5.
    this.f = new ReferenceField((TransactionBase) this, "", "Customer", "CustomerRef", 0, 1, 2);
    this.isManuallyClosed = new BoolFlagField((object) this, 0, "IsManuallyClosed", "IsManuallyClosed", 1, 1, 2);
    this.isFullyInvoiced = new BoolField((ComponentsBase) this, false, "IsFullyInvoiced", "IsFullyInvoiced", 2, 2, 0);
    this.poNumber = new StringField((object) this, "", "PONumber", "PONumber", 1, 1, 2);
    this.termsRef = new ReferenceField((TransactionBase) this, "", "Terms", "TermsRef", 1, 1, 2);
    this.totalAmount = new AmountField((object) this, "", "Amount", "TotalAmount", 2, 2, 0);
    this.b = new LinkedTxnField((ComponentBase) this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
    this.salesOrderLines = new SalesOrderLineField((ComponentsBase) this, "SalesOrderLine", "SalesOrderLineGroup", "SalesOrderLineRet", "SalesOrderLineGroupRet", 0, 0, 2);
    this.aof = new ReferenceField((TransactionBase) this, "", "Template", "TemplateRef", 1, 1, 2);
    this.ash = new BoolField((ComponentsBase) this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
    this.asi = new BoolField((ComponentsBase) this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
    this.asj = new StringField((object) this, "", "Other", "Other", 1, 1, 2);
    this.amy = new RateField2((object) this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
    this.currencyRef = new ReferenceField((TransactionBase) this, "", "Currency", "CurrencyRef", 2, 2, 0);
    this.totalAmountInHomeCurrency = new AmountField((object) this, "", "TotalAmountInHomeCurrency", "TotalAmountInHomeCurrency", 2, 2, 0);
    this.ash.am("6.0");
    this.asi.am("6.0");
    this.asj.am("6.0");
    this.amy.am("8.0");
    this.aof.am("3.0");
    this.currencyRef.am("8.0");
    this.totalAmountInHomeCurrency.am("8.0");
    this.e.aj("CA3.0");
    // Slots are given by a mix of named constants such as SalesOrder.y and plain literals. Every
    // index used must be below SalesOrder.ap, or the write throws IndexOutOfRangeException, and
    // two assignments to one index leave only the later field there.
    this.k[SalesOrder.y] = (FieldDescriptor) this.isManuallyClosed;
    this.k[SalesOrder.z] = (FieldDescriptor) this.isFullyInvoiced;
    this.k[SalesOrder.x] = (FieldDescriptor) this.totalAmount;
    // The inherited fields, which base.InitializeFields built, are placed from here on alongside
    // the fields built above.
    this.k[0] = (FieldDescriptor) this.aro;
    this.k[1] = (FieldDescriptor) this.c;
    this.k[2] = (FieldDescriptor) this.d;
    this.k[3] = (FieldDescriptor) this.e;
    this.k[4] = (FieldDescriptor) this.arp;
    this.k[5] = (FieldDescriptor) this.f;
    this.k[9] = (FieldDescriptor) this.g;
    this.k[8] = (FieldDescriptor) this.h;
    this.k[SalesOrder.r] = (FieldDescriptor) this.arq;
    this.k[SalesOrder.o] = (FieldDescriptor) this.arr;
    this.k[SalesOrder.ai] = (FieldDescriptor) this.salesOrderLines;
    this.k[11] = (FieldDescriptor) this.ars;
    this.k[10] = (FieldDescriptor) this.art;
    this.k[SalesOrder.s] = (FieldDescriptor) this.aru;
    this.k[SalesOrder.t] = (FieldDescriptor) this.arv;
    this.k[SalesOrder.u] = (FieldDescriptor) this.arw;
    this.k[SalesOrder.w] = (FieldDescriptor) this.arx;
    this.k[SalesOrder.aa] = (FieldDescriptor) base.q;
    this.k[SalesOrder.ab] = (FieldDescriptor) this.ary;
    this.k[SalesOrder.ac] = (FieldDescriptor) this.arz;
    this.k[SalesOrder.p] = (FieldDescriptor) this.asa;
    this.k[12] = (FieldDescriptor) this.poNumber;
    this.k[13] = (FieldDescriptor) this.termsRef;
    this.k[SalesOrder.af] = (FieldDescriptor) this.asb;
    this.k[SalesOrder.v] = (FieldDescriptor) this.asc;
    this.k[16 /*0x10*/] = (FieldDescriptor) this.asd;
    this.k[6] = (FieldDescriptor) this.ase;
    this.k[SalesOrder.aj] = (FieldDescriptor) this.b;
    this.k[SalesOrder.ak] = (FieldDescriptor) this.amw;
    this.k[SalesOrder.al] = (FieldDescriptor) this.amx;
    this.k[SalesOrder.am] = (FieldDescriptor) this.e;
    this.k[7] = (FieldDescriptor) this.aof;
    this.k[SalesOrder.ad] = (FieldDescriptor) this.ash;
    this.k[SalesOrder.ae] = (FieldDescriptor) this.asi;
    this.k[SalesOrder.ag] = (FieldDescriptor) this.asj;
    this.k[SalesOrder.ah] = (FieldDescriptor) this.amy;
    this.k[SalesOrder.an] = (FieldDescriptor) this.totalAmountInHomeCurrency;
    this.k[SalesOrder.ao] = (FieldDescriptor) this.currencyRef;
  }

  public SalesOrder(object A_0, object A_1)
    : base(A_1)
  {
    // Only a SalesOrderContext is kept in bo. The fields are built next, and only after that is
    // the version set to 3.0, so SetQbxmlVersion sees a fully built object.
    if (A_0 is SalesOrderContext)
      this.bo = (ComponentBase) (SalesOrderContext) A_0;
    this.InitializeFields();
    // A VersionException from setting 3.0 is swallowed, so construction still succeeds. A
    // QbxmlException is not caught, but "3.0" passes this class's own prefix check.
    try
    {
      this.SetQbxmlVersion("3.0");
    }
    catch (VersionException ex)
    {
    }
  }

  protected internal override void ValidateVersion()
  {
    // Requires 3.0 to modify, while SetQbxmlVersion accepts 2.1 and up. An order set to 2.1 can be
    // built, but it fails here with 752.
    if (!this.ax("3.0"))
      throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Sales Orders.");
  }

  public override void SetQbxmlVersion(string A_0)
  {
    // A prefix test. "1.0", "1.1" and "2.0" throw 999, and so does any string that begins with
    // "2.0". "2.1" and "3.0" pass on to the base setter.
    if (A_0.StartsWith("1.") || A_0.StartsWith("2.0"))
      throw new QbxmlException(999, "The SalesOrder component requires that QBXMLVersion be 2.1 or higher.");
    base.SetQbxmlVersion(A_0);
  }

  /// <summary>
  /// Setters and getters below only delegate to the field objects built in InitializeFields.
  /// </summary>
  public void SetPoNumber(string A_0) => this.poNumber.d(A_0);

  public void SetTermsListId(string A_0) => this.termsRef.b(A_0);

  public void SetTermsFullName(string A_0) => this.termsRef.a(A_0);

  public void SetIsManuallyClosed(int A_0) => this.isManuallyClosed.a(A_0);

  public void SetSalesOrderLines(ListReference A_0) => this.salesOrderLines.c(A_0);

  public void SetOther(string A_0) => this.asj.d(A_0);

  public string GetPoNumber() => this.poNumber.a();

  public string GetTermsListId() => this.termsRef.b();

  public string GetTermsFullName() => this.termsRef.a();

  public string GetAmount() => this.totalAmount.a();

  public bool GetIsFullyInvoiced() => this.isFullyInvoiced.d();

  public int GetIsManuallyClosed() => this.isManuallyClosed.b();

  public override ListReference GetSalesOrderLines() => this.salesOrderLines.d();

  public ListReference GetLinkedTxns() => this.b.d();

  public string GetOther() => this.asj.a();
}
