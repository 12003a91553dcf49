internal partial class VendorCredit : ReceiptBase
{
  internal override string GetTypeName() => nameof (VendorCredit);

  /// <summary>
  /// Reports VendorCredit.p, the slot InitializeFields gives aoe, which is one of the two fields
  /// ValidateRequiredFields requires to be non-empty.
  /// </summary>
  internal override int GetPrimaryIndex() => VendorCredit.p;

  /// <summary>
  /// Reports VendorCredit.r, the slot of aoo, the other field that check looks at.
  /// </summary>
  internal override int GetSecondaryIndex() => VendorCredit.r;

  protected internal override void InitializeFields()
  {
    // Runs first so the inherited fields slotted below exist. The base's k is then replaced by a
    // fresh array of VendorCredit.w slots.
    base.InitializeFields();
    this.k = new FieldDescriptor[VendorCredit.w];
    this.akk = VendorCredit.w;
    ((AmountTxnBase) this).h = new AmountField((object) this, "", "Amount", "CreditAmount", 2, 2, 0);
    // Rebuilds b as the linked-transaction field before it is slotted and before GetLinkedTxns
    // reads it.
    this.b = new LinkedTxnField((ComponentBase) this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
    this.aom.am("8.0");
    this.aon.am("8.0");
    this.amy.am("8.0");
    this.k[0] = (FieldDescriptor) this.aog;
    this.k[1] = (FieldDescriptor) this.aoi;
    this.k[2] = (FieldDescriptor) this.aoj;
    this.k[3] = (FieldDescriptor) this.aok;
    this.k[4] = (FieldDescriptor) this.aoh;
    this.k[5] = (FieldDescriptor) this.aoq;
    this.k[6] = (FieldDescriptor) this.b;
    this.k[7] = (FieldDescriptor) ((AmountTxnBase) this).f;
    this.k[8] = (FieldDescriptor) ((AmountTxnBase) this).h;
    this.k[9] = (FieldDescriptor) this.aol;
    this.k[10] = (FieldDescriptor) ((AmountTxnBase) this).g;
    this.k[11] = (FieldDescriptor) this.aom;
    this.k[VendorCredit.m] = (FieldDescriptor) this.aon;
    this.k[VendorCredit.n] = (FieldDescriptor) this.amy;
    this.k[VendorCredit.q] = (FieldDescriptor) this.aop;
    this.k[VendorCredit.r] = (FieldDescriptor) this.aoo;
    this.k[VendorCredit.o] = (FieldDescriptor) ((AmountTxnBase) this).n;
    this.k[VendorCredit.p] = (FieldDescriptor) this.aoe;
    this.k[VendorCredit.s] = (FieldDescriptor) this.b;
    this.k[VendorCredit.t] = (FieldDescriptor) this.amw;
    this.k[VendorCredit.u] = (FieldDescriptor) this.amx;
    this.k[VendorCredit.v] = (FieldDescriptor) this.e;
  }

  public VendorCredit(object A_0, object A_1)
    : base(A_1)
  {
    // Only a VendorCreditContext is stored in bo. InitializeFields runs for any A_0.
    if (A_0 is VendorCreditContext)
      this.bo = (ComponentBase) (VendorCreditContext) A_0;
    this.InitializeFields();
  }

  protected internal override string ValidateRequiredFields(int A_0)
  {
    // Fails with 999 only when aoo and aoe are both null or both have ah() of 0. One non-empty
    // list is enough, after which the base checks run.
    if ((this.aoo.d() == null || this.aoo.d().ah() == 0) && (this.aoe.d() == null || this.aoe.d().ah() == 0))
      throw new QbxmlException(999, "You must include Items or Expenses in a Vendor Credit.");
    return base.ValidateRequiredFields(A_0);
  }

  public ListReference GetLinkedTxns() => this.b.d();

  protected internal override void ValidateVersion()
  {
    // Throws QbxmlException 752 unless ax("8.0") holds. The message states the 8.0 floor for
    // modifying vendor credits.
    if (!this.ax("8.0"))
      throw new QbxmlException(752, "QBXMLVersion must be 8.0 or higher to modify Vendor Credits.");
  }
}
