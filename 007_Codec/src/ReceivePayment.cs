/// <summary>
/// Models a received-payment transaction as a fixed table of 18 field objects held in k, which the
/// inherited TransactionBase code works over. The constructor keeps a SessionContext in bo when one
/// is passed, then calls InitializeFields, which builds every field and gives it a slot. The typed
/// getters and setters only hand values to and from those field objects. GetFieldValue sends
/// credit-card paths to the credit-card field and every other path to the base class, and
/// ApplyResponse gives the applied-to list the response before the base does. ValidateVersion and
/// ValidateRequiredFields add the 6.0 floor and the AutoApply rule.
/// </summary>
internal class ReceivePayment : TransactionBase
{
  private StringField txnId;
  private NumberField txnNumber;
  private StringField timeCreated;
  private StringField timeModified;
  private StringField editSequence;
  private ReferenceField customerRef;
  private ReferenceField arAccountRef;
  private DateField txnDate;
  private StringField refNumber;
  private AmountField totalAmount;
  private ReferenceField paymentMethodRef;
  private StringField memo;
  private ReferenceField depositToAccountRef;
  private AmountField unusedPayment;
  private AmountField unusedCredits;
  private CreditCardInfoField creditCardTxnInfo;
  private TransactionExtraField extraField;
  private AppliedToTxnField appliedToTxns;
  /// <summary>
  /// Kept as a plain int rather than a field object, so it has no slot in k. InitializeFields
  /// starts it at 2, and SetAutoApply only admits 0 to 3.
  /// </summary>
  private int autoApply;

  internal override string GetTypeName() => nameof (ReceivePayment);

  internal override int GetMaximumIndex() => -1;

  internal override int GetMinimumIndex() => -1;

  protected internal override void InitializeFields()
  {
    // The array length and akk are both 18, and each of slots 0 to 17 is filled exactly once
    // below. Adding a field means raising both numbers and giving the field a free slot.
    this.k = new FieldDescriptor[18];
    this.akk = 18;
    this.txnId = new StringField((object) this, "", "Id", "TxnID", 2, 0, 0);
    this.txnNumber = new NumberField((object) this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
    this.refNumber = new StringField((object) this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
    this.txnDate = new DateField((object) this, "", "TransactionDate", "TxnDate", 1, 1, 2);
    this.timeCreated = new StringField((object) this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
    this.timeModified = new StringField((object) this, "", "TimeModified", "TimeModified", 2, 2, 0);
    this.editSequence = new StringField((object) this, "", "EditSequence", "EditSequence", 2, 0, 0, 16 /*0x10*/);
    this.customerRef = new ReferenceField((TransactionBase) this, "", "Customer", "CustomerRef", 0, 1, 2);
    this.arAccountRef = new ReferenceField((TransactionBase) this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
    this.paymentMethodRef = new ReferenceField((TransactionBase) this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
    this.memo = new StringField((object) this, "", "Memo", "Memo", 1, 1, 2, 4095 /*0x0FFF*/);
    this.depositToAccountRef = new ReferenceField((TransactionBase) this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
    this.totalAmount = new AmountField((object) this, "", "Amount", "TotalAmount", 1, 1, 2);
    this.unusedPayment = new AmountField((object) this, "", "UnusedPayment", "UnusedPayment", 2, 2, 0);
    this.unusedCredits = new AmountField((object) this, "", "UnusedCredits", "UnusedCredits", 2, 2, 0);
    this.creditCardTxnInfo = new CreditCardInfoField((ComponentsBase) this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
    this.appliedToTxns = new AppliedToTxnField((ComponentsBase) this, "AppliedToTxn", "", "AppliedToTxnRet", "", 1, 1, 2);
    // These three calls act only on the credit-card field, after it has been built. SalesReceipt
    // makes the same three calls on its own credit-card field.
    this.creditCardTxnInfo.am("4.1");
    this.creditCardTxnInfo.ay();
    this.creditCardTxnInfo.ak("EXCLUDE");
    this.extraField = new TransactionExtraField((ComponentsBase) this);
    // The default of 2 means the AutoApply check in ValidateRequiredFields, which fires only on 0,
    // passes unless a caller has set 0.
    this.autoApply = 2;
    // Slot numbers, not statement order, fix each field's position in k. For example, refNumber is
    // assigned before txnDate, yet it sits at 8, after txnDate at 7.
    this.k[0] = (FieldDescriptor) this.txnId;
    this.k[1] = (FieldDescriptor) this.timeCreated;
    this.k[2] = (FieldDescriptor) this.timeModified;
    this.k[3] = (FieldDescriptor) this.editSequence;
    this.k[4] = (FieldDescriptor) this.txnNumber;
    this.k[8] = (FieldDescriptor) this.refNumber;
    this.k[7] = (FieldDescriptor) this.txnDate;
    this.k[9] = (FieldDescriptor) this.totalAmount;
    this.k[13] = (FieldDescriptor) this.unusedPayment;
    this.k[14] = (FieldDescriptor) this.unusedCredits;
    this.k[12] = (FieldDescriptor) this.depositToAccountRef;
    this.k[6] = (FieldDescriptor) this.arAccountRef;
    this.k[10] = (FieldDescriptor) this.paymentMethodRef;
    this.k[5] = (FieldDescriptor) this.customerRef;
    this.k[11] = (FieldDescriptor) this.memo;
    this.k[16 /*0x10*/] = (FieldDescriptor) this.extraField;
    this.k[17] = (FieldDescriptor) this.appliedToTxns;
    this.k[15] = (FieldDescriptor) this.creditCardTxnInfo;
  }

  public ReceivePayment(object A_0, object A_1)
    : base(A_1)
  {
    // A context of any other type is ignored, and bo keeps whatever the base constructor left
    // there. InitializeFields runs either way.
    if (A_0 is SessionContext)
      this.bo = (ComponentBase) (SessionContext) A_0;
    this.InitializeFields();
  }

  public int GetAutoApply() => this.autoApply;

  /// <summary>
  /// Stores 0, 1, 2 or 3. Any other value, such as 4 or -1, throws QbxmlException 104 and leaves
  /// the previous value in place.
  /// </summary>
  public void SetAutoApply(int A_0)
  {
    switch (A_0)
    {
      case 0:
      case 1:
      case 2:
      case 3:
        this.autoApply = A_0;
        break;
      default:
        throw new QbxmlException(104, "Bad value for enumerated field AutoApply.");
    }
  }

  public string GetTxnId() => this.txnId.a();

  public string GetRefNumber() => this.refNumber.a();

  public string GetTxnDate() => this.txnDate.a();

  public string GetCustomerFullName() => this.customerRef.a();

  public string GetCustomerListId() => this.customerRef.b();

  public string GetArAccountFullName() => this.arAccountRef.a();

  public string GetArAccountListId() => this.arAccountRef.b();

  public string GetMemo() => this.memo.a();

  public string GetAmount() => this.totalAmount.a();

  public string GetDepositToAccountFullName() => this.depositToAccountRef.a();

  public string GetDepositToAccountListId() => this.depositToAccountRef.b();

  public string GetPaymentMethodFullName() => this.paymentMethodRef.a();

  public string GetPaymentMethodListId() => this.paymentMethodRef.b();

  public string GetUnusedPayment() => this.unusedPayment.a();

  public string GetCreditCardTxnInfoValue() => this.creditCardTxnInfo.f();

  public ListReference GetAppliedToTxns() => this.appliedToTxns.d();

  public void SetRefNumber(string A_0) => this.refNumber.a(A_0);

  public void SetTxnDate(string A_0) => this.txnDate.a(A_0);

  public void SetCustomerFullName(string A_0) => this.customerRef.a(A_0);

  public void SetCustomerListId(string A_0) => this.customerRef.b(A_0);

  public void SetArAccountFullName(string A_0) => this.arAccountRef.a(A_0);

  public void SetArAccountListId(string A_0) => this.arAccountRef.b(A_0);

  public void SetMemo(string A_0) => this.memo.d(A_0);

  public void SetAmount(string A_0) => this.totalAmount.b(A_0);

  public void SetDepositToAccountListId(string A_0) => this.depositToAccountRef.b(A_0);

  public void SetDepositToAccountFullName(string A_0) => this.depositToAccountRef.a(A_0);

  public void SetPaymentMethodListId(string A_0) => this.paymentMethodRef.b(A_0);

  public void SetPaymentMethodFullName(string A_0) => this.paymentMethodRef.a(A_0);

  public void SetCreditCardTxnInfo(string A_0) => this.creditCardTxnInfo.a(A_0);

  public void SetAppliedToTxns(ListReference A_0) => this.appliedToTxns.c(A_0);

  protected internal override string GetFieldValue(QueryFilter A_0)
  {
    // Dispatch order: first the whole credit-card aggregate (tested with A_0.a against
    // "CreditCardTxnInfo" or "CCAggregate"), then paths under the input-info or result-info
    // prefixes, and otherwise the base class. In each credit-card branch, A_0.b() picks the
    // direction. When it is false, A_0.c() is passed into the field and the method falls through
    // to return "". When it is true, the field's value is returned.
    if (A_0.a("CreditCardTxnInfo") || A_0.a("CCAggregate"))
    {
      if (!A_0.b())
        this.SetCreditCardTxnInfo(A_0.c());
      else
        return this.GetCreditCardTxnInfoValue();
    }
    else if (A_0.a().StartsWith("CreditCardTxnInfo/CreditCardTxnInputInfo/"))
    {
      // 41 is the length of "CreditCardTxnInfo/CreditCardTxnInputInfo/" (17 + 1 + 22 + 1), so
      // PathHelper.a gets the full path together with that prefix length. Keep this number in step
      // with the prefix if either changes.
      if (!A_0.b())
        this.creditCardTxnInfo.a(PathHelper.a(A_0.a(), 41), A_0.c());
      else
        return this.creditCardTxnInfo.ah(PathHelper.a(A_0.a(), 41));
    }
    else if (A_0.a().StartsWith("CreditCardTxnInfo/CreditCardTxnResultInfo/"))
    {
      // 42 likewise equals the length of "CreditCardTxnInfo/CreditCardTxnResultInfo/" (17 + 1 + 23
      // + 1).
      if (!A_0.b())
        this.creditCardTxnInfo.a(PathHelper.a(A_0.a(), 42), A_0.c());
      else
        return this.creditCardTxnInfo.ah(PathHelper.a(A_0.a(), 42));
    }
    else
      return base.GetFieldValue(A_0);
    // Reached only after one of the three credit-card writes, so every write reports an empty
    // string.
    return "";
  }

  protected internal override void ApplyResponse(ResponseData A_0)
  {
    // The applied-to list is handed the response first, and base.ApplyResponse runs only after
    // that call returns.
    this.appliedToTxns.a(A_0);
    base.ApplyResponse(A_0);
  }

  protected internal override void ValidateVersion()
  {
    // Throws QbxmlException 752 whenever ax("6.0") is false. The message states the 6.0 floor for
    // modifying received payments.
    if (!this.ax("6.0"))
      throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Received Payments.");
  }

  protected internal override string ValidateRequiredFields(int A_0)
  {
    // Applies only when A_0 is 0. If AutoApply was set to 0 and the applied-to list's ah() returns
    // 0, the call fails with 201. The default AutoApply of 2 never trips this check, and other A_0
    // values go straight to the base check.
    if (A_0 == 0 && this.GetAutoApply() == 0 && this.GetAppliedToTxns().ah() == 0)
      throw new QbxmlException(201, "You must specify either the AutoApply property, or individual transactions in the ApplyTo array properties.");
    return base.ValidateRequiredFields(A_0);
  }
}
