internal partial class SalesReceipt : CreditMemoBase
{
  private AmountField totalAmount;
  private ReferenceField depositToAccountRef;
  private StringField checkNumber;
  private ReferenceField paymentMethodRef;
  private BoolField isPending;
  private CreditCardInfoField creditCardTxnInfo;
  private SalesReceiptLineField salesReceiptLines;

  internal override string GetTypeName() => nameof (SalesReceipt);

  /// <summary>
  /// Returns SalesReceipt.aj, the same slot InitializeFields gives salesReceiptLines. The two must
  /// stay in step.
  /// </summary>
  internal override int GetLinesIndex() => SalesReceipt.aj;

  internal override int GetMaximumIndex() => -1;

  protected internal override void InitializeFields()
  {
    // Runs first so that the inherited fields read into k below have already been built. The
    // base's k is then replaced by a fresh array of SalesReceipt.an slots, so only the layout set
    // here counts.
    base.InitializeFields();
    this.k = new FieldDescriptor[SalesReceipt.an];
    this.akk = SalesReceipt.an;
    // Rebuilds f as the customer reference. Unlike the SalesOrder version, it is built with 1
    // rather than 0 as its first numeric argument.
    this.f = new ReferenceField((TransactionBase) this, "", "Customer", "CustomerRef", 1, 1, 2);
    this.totalAmount = new AmountField((object) this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
    this.depositToAccountRef = new ReferenceField((TransactionBase) this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
    this.checkNumber = new StringField((object) this, "", "CheckNumber", "CheckNumber", 1, 1, 2, SalesReceipt.z);
    this.paymentMethodRef = new ReferenceField((TransactionBase) this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
    this.isPending = new BoolField((ComponentsBase) this, false, "IsPending", "IsPending", 1, 1, 2);
    this.salesReceiptLines = new SalesReceiptLineField((ComponentsBase) this, "SalesReceiptLine", "SalesReceiptLineGroup", "SalesReceiptLineRet", "SalesReceiptLineGroupRet", 0, 0, 2);
    this.creditCardTxnInfo = new CreditCardInfoField((ComponentsBase) this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
    this.aof = new ReferenceField((TransactionBase) this, "", "Template", "TemplateRef", 1, 1, 2);
    // Same three calls on the credit-card field as in ReceivePayment, made after the field is
    // built and before it is slotted.
    this.creditCardTxnInfo.am("4.1");
    this.creditCardTxnInfo.ay();
    this.creditCardTxnInfo.ak("EXCLUDE");
    this.aof.am("3.0");
    // Slot positions come from a mix of literals and SalesReceipt constants. Each index must be
    // below SalesReceipt.an, and a repeated index keeps only the later field.
    this.k[0] = (FieldDescriptor) this.aro;
    this.k[1] = (FieldDescriptor) this.c;
    this.k[2] = (FieldDescriptor) this.d;
    this.k[3] = (FieldDescriptor) this.e;
    this.k[4] = (FieldDescriptor) this.arp;
    this.k[5] = (FieldDescriptor) this.f;
    this.k[SalesReceipt.af] = (FieldDescriptor) this.depositToAccountRef;
    this.k[9] = (FieldDescriptor) this.g;
    this.k[8] = (FieldDescriptor) this.h;
    this.k[SalesReceipt.r] = (FieldDescriptor) this.arq;
    this.k[SalesReceipt.p] = (FieldDescriptor) this.arr;
    this.k[SalesReceipt.aj] = (FieldDescriptor) this.salesReceiptLines;
    this.k[11] = (FieldDescriptor) this.ars;
    this.k[10] = (FieldDescriptor) this.art;
    this.k[SalesReceipt.s] = (FieldDescriptor) this.aru;
    this.k[SalesReceipt.u] = (FieldDescriptor) this.arv;
    this.k[SalesReceipt.v] = (FieldDescriptor) this.arw;
    this.k[SalesReceipt.x] = (FieldDescriptor) this.arx;
    this.k[SalesReceipt.y] = (FieldDescriptor) this.totalAmount;
    this.k[SalesReceipt.z] = (FieldDescriptor) base.q;
    this.k[SalesReceipt.aa] = (FieldDescriptor) this.ary;
    this.k[SalesReceipt.ab] = (FieldDescriptor) this.arz;
    this.k[SalesReceipt.q] = (FieldDescriptor) this.asa;
    this.k[12] = (FieldDescriptor) this.isPending;
    this.k[13] = (FieldDescriptor) this.checkNumber;
    this.k[SalesReceipt.o] = (FieldDescriptor) this.paymentMethodRef;
    this.k[SalesReceipt.ae] = (FieldDescriptor) this.asb;
    this.k[SalesReceipt.w] = (FieldDescriptor) this.asc;
    this.k[SalesReceipt.t] = (FieldDescriptor) this.asd;
    this.k[6] = (FieldDescriptor) this.ase;
    this.k[SalesReceipt.ag] = (FieldDescriptor) this.creditCardTxnInfo;
    this.k[SalesReceipt.ak] = (FieldDescriptor) this.amw;
    this.k[SalesReceipt.al] = (FieldDescriptor) this.amx;
    this.k[SalesReceipt.am] = (FieldDescriptor) this.e;
    this.k[7] = (FieldDescriptor) this.aof;
    this.k[SalesReceipt.ai] = (FieldDescriptor) this.amy;
    this.k[SalesReceipt.ah] = (FieldDescriptor) this.asj;
    this.k[SalesReceipt.ac] = (FieldDescriptor) this.ash;
    this.k[SalesReceipt.ad] = (FieldDescriptor) this.asi;
  }

  public SalesReceipt(object A_0, object A_1)
    : base(A_1)
  {
    // Only a SalesReceiptContext is stored in bo. The fields are built whatever kind of context is
    // passed.
    if (A_0 is SalesReceiptContext)
      this.bo = (ComponentBase) (SalesReceiptContext) A_0;
    this.InitializeFields();
  }

  public string GetTotalAmount() => this.totalAmount.a();

  public string GetDepositToAccountFullName() => this.depositToAccountRef.a();

  public string GetDepositToAccountListId() => this.depositToAccountRef.b();

  public string GetCheckNumber() => this.checkNumber.a();

  public string GetPaymentMethodFullName() => this.paymentMethodRef.a();

  public string GetPaymentMethodListId() => this.paymentMethodRef.b();

  public bool GetIsPending() => this.isPending.d();

  public string GetCreditCardTxnInfoValue() => this.creditCardTxnInfo.f();

  public override ListReference GetSalesReceiptLines() => this.salesReceiptLines.d();

  public void SetDepositToAccountListId(string A_0) => this.depositToAccountRef.b(A_0);

  public void SetDepositToAccountFullName(string A_0) => this.depositToAccountRef.a(A_0);

  public void SetCheckNumber(string A_0) => this.checkNumber.d(A_0);

  public void SetPaymentMethodListId(string A_0) => this.paymentMethodRef.b(A_0);

  public void SetPaymentMethodFullName(string A_0) => this.paymentMethodRef.a(A_0);

  public void SetIsPending(bool A_0) => this.isPending.b(A_0);

  public void SetCreditCardTxnInfo(string A_0) => this.creditCardTxnInfo.a(A_0);

  public void SetSalesReceiptLines(ListReference A_0) => this.salesReceiptLines.c(A_0);

  /// <summary>
  /// Same routing as in ReceivePayment. Whole-aggregate names go to SetCreditCardTxnInfo or
  /// GetCreditCardTxnInfoValue, prefixed sub-paths go to the credit-card field with the prefix
  /// length, and anything else goes to the base. A_0.b() being false means a write, which ends by
  /// returning "".
  /// </summary>
  protected internal override string GetFieldValue(QueryFilter A_0)
  {
    if (A_0.a("CreditCardTxnInfo") || A_0.a("CCAggregate"))
    {
      if (!A_0.b())
        this.SetCreditCardTxnInfo(A_0.c());
      else
        return this.GetCreditCardTxnInfoValue();
    }
    else if (A_0.a().StartsWith("CreditCardTxnInfo/CreditCardTxnInputInfo/"))
    {
      // 41 equals the length of "CreditCardTxnInfo/CreditCardTxnInputInfo/" and must change with
      // that prefix.
      if (!A_0.b())
        this.creditCardTxnInfo.a(PathHelper.a(A_0.a(), 41), A_0.c());
      else
        return this.creditCardTxnInfo.ah(PathHelper.a(A_0.a(), 41));
    }
    else if (A_0.a().StartsWith("CreditCardTxnInfo/CreditCardTxnResultInfo/"))
    {
      // 42 equals the length of "CreditCardTxnInfo/CreditCardTxnResultInfo/".
      if (!A_0.b())
        this.creditCardTxnInfo.a(PathHelper.a(A_0.a(), 42), A_0.c());
      else
        return this.creditCardTxnInfo.ah(PathHelper.a(A_0.a(), 42));
    }
    else
      return base.GetFieldValue(A_0);
    // Only a credit-card write reaches this line. Reads and non-credit-card paths have already
    // returned.
    return "";
  }

  protected internal override void ValidateVersion()
  {
    // Throws QbxmlException 752 unless ax("5.0") holds. The message states the 5.0 floor for
    // modifying sales receipts.
    if (!this.ax("5.0"))
      throw new QbxmlException(752, "QBXMLVersion must be 5.0 or higher to modify Sales Receipts.");
  }
}
