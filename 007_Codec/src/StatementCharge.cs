/// <summary>
/// Describes a statement charge as 23 field objects that InitializeFields packs into k in statement
/// order. The constructor stores a StatementChargeContext in bo when one is given and then builds
/// the fields. Every public getter and setter only forwards to one of those fields. SetQbxmlVersion
/// refuses 1.x versions, and ValidateVersion separately requires 3.0 before a charge can be
/// modified.
/// </summary>
internal class StatementCharge : TransactionBase
{
  internal override int GetMaximumIndex() => -1;

  internal override int GetMinimumIndex() => -1;

  /// <summary>
  /// Returns "Charge" rather than the class name, unlike ReceivePayment or TimeTracking, which
  /// return nameof of their class.
  /// </summary>
  internal override string GetTypeName() => "Charge";

  public StatementCharge(object A_0, object A_1)
    : base(A_1)
  {
    // Any context that is not a StatementChargeContext leaves bo as the base constructor set it.
    // The fields are built in every case.
    if (A_0 is StatementChargeContext)
      this.bo = (ComponentBase) (StatementChargeContext) A_0;
    this.InitializeFields();
  }

  protected internal override void InitializeFields()
  {
    // Every field is built before k is allocated, because the packing below reads each of them.
    this.bof = new StringField((object) this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
    this.bog = new StringField((object) this, "", "TimeModified", "TimeModified", 2, 2, 0);
    this.boh = new StringField((object) this, "", "EditSequence", "EditSequence", 2, 0, 2, 16 /*0x10*/);
    this.bnp = new ReferenceField((TransactionBase) this, "", "Customer", "CustomerRef", 0, 1, 2);
    this.bnq = new DateField((object) this, "", "TransactionDate", "TxnDate", 1, 1, 2);
    this.bnr = new StringField((object) this, "", "RefNumber", "RefNumber", 1, 1, 2);
    this.bns = new ReferenceField((TransactionBase) this, "", "Item", "ItemRef", 0, 1, 2);
    this.bnt = new RateField2((object) this, "", "Quantity", "Quantity", 1, 1, 2);
    this.bod = new AmountField((object) this, "", "Rate", "Rate", 1, 1, 2);
    this.bnu = new StringField((object) this, "", "Desc", "Desc", 1, 1, 2);
    this.bnv = new ReferenceField((TransactionBase) this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
    this.bnw = new ReferenceField((TransactionBase) this, "", "Class", "ClassRef", 1, 1, 2);
    this.bnx = new DateField((object) this, "", "BilledDate", "BilledDate", 1, 1, 2);
    this.bny = new DateField((object) this, "", "DueDate", "DueDate", 1, 1, 2);
    this.bnz = new ReferenceField((TransactionBase) this, "", "OverrideItemAccount", "OverrideItemAccountRef", 1, 1, 2);
    this.boa = new StringField((object) this, "", "UnitOfMeasure", "UnitOfMeasure", 1, 1, 2);
    this.boe = new StringField((object) this, "", "Id", "TxnID", 2, 0, 2);
    this.boh = new StringField((object) this, "", "EditSequence", "EditSequence", 2, 0, 2);
    this.boj = new ReferenceField((TransactionBase) this, "", "OverrideUOMSet", "OverrideUOMSetRef", 2, 1, 2);
    this.boc = new AmountField((object) this, "", "BalanceRemaining", "BalanceRemaining", 2, 2, 0);
    this.boi = new StringField((object) this, "", "TransactionNumber", "TxnNumber", 2, 2, 0);
    this.bok = new BoolField((ComponentsBase) this, false, "IsPaid", "IsPaid", 2, 2, 0);
    this.b = new LinkedTxnField((ComponentBase) this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
    this.bob = new AmountField((object) this, "", "Amount", "Amount", 1, 1, 2);
    this.boa.am("7.0");
    this.boj.am("7.0");
    this.bnz.am("3.0");
    // k has 23 slots, and akk is reset to 0 and post-incremented once per field. Slot order
    // therefore follows statement order, and akk ends at 23. A further field needs a larger array,
    // or its write throws IndexOutOfRangeException.
    this.k = new FieldDescriptor[23];
    this.akk = 0;
    // For example, boe lands in slot 0 and b in slot 22, the last one.
    this.k[this.akk++] = (FieldDescriptor) this.boe;
    this.k[this.akk++] = (FieldDescriptor) this.bof;
    this.k[this.akk++] = (FieldDescriptor) this.bog;
    this.k[this.akk++] = (FieldDescriptor) this.boh;
    this.k[this.akk++] = (FieldDescriptor) this.boi;
    this.k[this.akk++] = (FieldDescriptor) this.bnp;
    this.k[this.akk++] = (FieldDescriptor) this.bnq;
    this.k[this.akk++] = (FieldDescriptor) this.bnr;
    this.k[this.akk++] = (FieldDescriptor) this.bns;
    this.k[this.akk++] = (FieldDescriptor) this.bnt;
    this.k[this.akk++] = (FieldDescriptor) this.boa;
    this.k[this.akk++] = (FieldDescriptor) this.boj;
    this.k[this.akk++] = (FieldDescriptor) this.bod;
    this.k[this.akk++] = (FieldDescriptor) this.bob;
    this.k[this.akk++] = (FieldDescriptor) this.boc;
    this.k[this.akk++] = (FieldDescriptor) this.bnu;
    this.k[this.akk++] = (FieldDescriptor) this.bnv;
    this.k[this.akk++] = (FieldDescriptor) this.bnw;
    this.k[this.akk++] = (FieldDescriptor) this.bnx;
    this.k[this.akk++] = (FieldDescriptor) this.bny;
    this.k[this.akk++] = (FieldDescriptor) this.bnz;
    this.k[this.akk++] = (FieldDescriptor) this.bok;
    this.k[this.akk++] = (FieldDescriptor) this.b;
  }

  protected internal override void ValidateVersion()
  {
    // Throws QbxmlException 752 unless ax("3.0") holds, so a version accepted by SetQbxmlVersion
    // can still fail here.
    if (!this.ax("3.0"))
      throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Statement Charges.");
  }

  public override void SetQbxmlVersion(string A_0)
  {
    // Only a version starting with "1." is refused, also with 752. "2.0" passes here but still
    // fails the 3.0 check in ValidateVersion.
    if (A_0.StartsWith("1."))
      throw new QbxmlException(752, "The StatementCharge component requires that QBXMLVersion be 2.0 or higher.");
    base.SetQbxmlVersion(A_0);
  }

  /// <summary>
  /// The getters and setters below each forward to a single field. Reference fields expose a full
  /// name through a and a list id through b.
  /// </summary>
  public string GetCustomerFullName() => this.bnp.a();

  public string GetCustomerListId() => this.bnp.b();

  public string GetArAccountFullName() => this.bnv.a();

  public string GetArAccountListId() => this.bnv.b();

  public string GetAmount() => this.bob.a();

  public string GetBalanceRemaining() => this.boc.a();

  public string GetBilledDate() => this.bnx.a();

  public string GetClassFullName() => this.bnw.a();

  public string GetClassListId() => this.bnw.b();

  public string GetDescription() => this.bnu.a();

  public string GetDueDate() => this.bny.a();

  public bool GetIsPaid() => this.bok.d();

  public string GetItemListId() => this.bns.b();

  public string GetItemFullName() => this.bns.a();

  public ListReference GetLinkedTxns() => this.b.d();

  /// <summary>
  /// Quantity is read through b, while SetQuantity writes through a.
  /// </summary>
  public string GetQuantity() => this.bnt.b();

  public string GetRate() => this.bod.a();

  public string GetRefNumber() => this.bnr.a();

  public string GetTransactionDate() => this.bnq.a();

  public string GetTxnId() => this.boe.a();

  public void SetCustomerListId(string A_0) => this.bnp.b(A_0);

  public void SetCustomerFullName(string A_0) => this.bnp.a(A_0);

  public void SetArAccountListId(string A_0) => this.bnv.b(A_0);

  public void SetArAccountFullName(string A_0) => this.bnv.a(A_0);

  public void SetAmount(string A_0) => this.bob.a(A_0);

  public void SetBilledDate(string A_0) => this.bnx.a(A_0);

  public void SetClassListId(string A_0) => this.bnw.b(A_0);

  public void SetClassFullName(string A_0) => this.bnw.a(A_0);

  public void SetDescription(string A_0) => this.bnu.a(A_0);

  public void SetDueDate(string A_0) => this.bny.a(A_0);

  public void SetItemFullName(string A_0) => this.bns.a(A_0);

  public void SetItemListId(string A_0) => this.bns.b(A_0);

  public void SetLinkedTxns(ListReference A_0) => this.b.c(A_0);

  public void SetQuantity(string A_0) => this.bnt.a(A_0);

  public void SetRate(string A_0) => this.bod.a(A_0);

  public void SetRefNumber(string A_0) => this.bnr.a(A_0);

  public void SetTransactionDate(string A_0) => this.bnq.a(A_0);
}
