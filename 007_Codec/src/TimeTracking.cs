/// <summary>
/// Holds a time-tracking transaction as 16 field objects in k, slots 0 to 15 filled in order. The
/// constructor builds the fields first and only then stores a TimeTrackingContext in bo. Setters
/// and getters forward to single fields. The billable state is kept in three fields at once:
/// SetBillableStatus writes the status enum and both flags together, and GetFieldUsage derives the
/// usage of the customer and service-item slots from the isBillable flag.
/// </summary>
internal class TimeTracking : TransactionBase
{
  private StringField txnId;
  private StringField timeCreated;
  private StringField timeModified;
  private StringField editSequence;
  private DateField txnDate;
  private ReferenceField employeeRef;
  private ReferenceField customerRef;
  private ReferenceField serviceItemRef;
  private DurationField duration;
  private ReferenceField classRef;
  private ReferenceField payrollWageItemRef;
  private StringField notes;
  private BoolFlagField isBillable;
  private BoolFlagField isBilled;
  private RateField rate;
  private EnumField billableStatus;

  /// <summary>
  /// Builds the text that closes a TxnID query. For this class it yields
  /// "&lt;/TxnID&gt;&lt;/TimeTrackingQueryRq&gt;".
  /// </summary>
  internal override string GetQueryClosingXml() => "</TxnID></" + this.GetTypeName() + "QueryRq>";

  internal override string GetTypeName() => nameof (TimeTracking);

  internal override int GetMaximumIndex() => -1;

  internal override int GetMinimumIndex() => -1;

  protected internal override void InitializeFields()
  {
    // The array length and akk are both 16, and slots 0 to 15 are each filled once below in
    // statement order.
    this.k = new FieldDescriptor[16 /*0x10*/];
    this.akk = 16 /*0x10*/;
    this.txnId = new StringField((object) this, "", "Id", "TxnID", 2, 0, 0);
    this.timeCreated = new StringField((object) this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
    this.timeModified = new StringField((object) this, "", "TimeModified", "TimeModified", 2, 2, 0);
    this.editSequence = new StringField((object) this, "", "EditSequence", "EditSequence", 2, 0, 0, 16 /*0x10*/);
    this.txnDate = new DateField((object) this, "", "TransactionDate", "TxnDate", 0, 1, 2);
    this.employeeRef = new ReferenceField((TransactionBase) this, "", "Employee", "EntityRef", 0, 0, 2);
    // customerRef and serviceItemRef are the only fields here built with 3 as their first numeric
    // argument. They sit in slots 6 and 7, the two indices GetFieldUsage answers for.
    this.customerRef = new ReferenceField((TransactionBase) this, "", "Customer", "CustomerRef", 3, 1, 2);
    this.serviceItemRef = new ReferenceField((TransactionBase) this, "", "ServiceItem", "ItemServiceRef", 3, 1, 2);
    this.rate = new RateField((ComponentsBase) this, "", "Rate", "Rate", 1, 2, 2);
    this.duration = new DurationField((object) this, 0, "Duration", "Duration", 0, 0, 2);
    this.classRef = new ReferenceField((TransactionBase) this, "", "Class", "ClassRef", 1, 1, 2);
    this.payrollWageItemRef = new ReferenceField((TransactionBase) this, "", "PayrollWageItem", "PayrollItemWageRef", 1, 1, 2);
    this.notes = new StringField((object) this, "", "Notes", "Notes", 1, 1, 2, 4095 /*0x0FFF*/);
    this.isBillable = new BoolFlagField((object) this, 0, "IsBillable", "IsBillable", 1, 1, 2);
    this.isBilled = new BoolFlagField((object) this, 0, "IsBilled", "IsBilled", 2, 1, 0);
    this.billableStatus = new EnumField((ComponentsBase) this, 0, "BillableStatus", "BillableStatus", 1, 1, 2, 3);
    // The names registered on the status field pair Billable with 1, NotBillable with 2 and
    // HasBeenBilled with 3. These are the codes SetBillableStatus tests.
    this.billableStatus.a("Billable", 1);
    this.billableStatus.a("NotBillable", 2);
    this.billableStatus.a("HasBeenBilled", 3);
    this.billableStatus.am("6.0");
    this.isBillable.aj("5.0");
    this.isBilled.aj("5.0");
    this.k[0] = (FieldDescriptor) this.txnId;
    this.k[1] = (FieldDescriptor) this.timeCreated;
    this.k[2] = (FieldDescriptor) this.timeModified;
    this.k[3] = (FieldDescriptor) this.editSequence;
    this.k[4] = (FieldDescriptor) this.txnDate;
    this.k[5] = (FieldDescriptor) this.employeeRef;
    this.k[6] = (FieldDescriptor) this.customerRef;
    this.k[7] = (FieldDescriptor) this.serviceItemRef;
    this.k[8] = (FieldDescriptor) this.rate;
    this.k[9] = (FieldDescriptor) this.duration;
    this.k[10] = (FieldDescriptor) this.classRef;
    this.k[11] = (FieldDescriptor) this.payrollWageItemRef;
    this.k[12] = (FieldDescriptor) this.notes;
    this.k[13] = (FieldDescriptor) this.billableStatus;
    this.k[14] = (FieldDescriptor) this.isBillable;
    this.k[15] = (FieldDescriptor) this.isBilled;
  }

  public TimeTracking(object A_0, object A_1)
    : base(A_1)
  {
    // Fields are built before the context check, the reverse of the other transaction
    // constructors. bo is only set when A_0 is a TimeTrackingContext.
    this.InitializeFields();
    if (A_0 is TimeTrackingContext)
      this.bo = (ComponentBase) (TimeTrackingContext) A_0;
  }

  public void SetTransactionDate(string A_0) => this.txnDate.a(A_0);

  public void SetEmployeeListId(string A_0) => this.employeeRef.b(A_0);

  public void SetEmployeeFullName(string A_0) => this.employeeRef.a(A_0);

  public void SetCustomerListId(string A_0) => this.customerRef.b(A_0);

  public void SetCustomerFullName(string A_0) => this.customerRef.a(A_0);

  public void SetServiceItemListId(string A_0) => this.serviceItemRef.b(A_0);

  public void SetServiceItemFullName(string A_0) => this.serviceItemRef.a(A_0);

  public void SetPayrollWageListId(string A_0) => this.payrollWageItemRef.b(A_0);

  public void SetPayrollWageFullName(string A_0) => this.payrollWageItemRef.a(A_0);

  public void SetDuration(string A_0) => this.duration.b(A_0);

  public void SetNotes(string A_0) => this.notes.a(A_0);

  public string GetTxnId() => this.txnId.a();

  public string GetTransactionDate() => this.txnDate.a();

  public string GetEmployeeFullName() => this.employeeRef.a();

  public string GetEmployeeListId() => this.employeeRef.b();

  public string GetCustomerFullName() => this.customerRef.a();

  public string GetServiceItemFullName() => this.serviceItemRef.a();

  public string GetServiceItemListId() => this.serviceItemRef.b();

  public string GetPayrollWageFullName() => this.payrollWageItemRef.a();

  public string GetPayrollWageListId() => this.payrollWageItemRef.b();

  public string GetCustomerListId() => this.customerRef.b();

  public string GetDuration() => this.duration.a();

  public string GetNotes() => this.notes.a();

  public int GetBillableStatus() => this.billableStatus.b();

  protected internal override int GetFieldUsage(int A_0, int A_1)
  {
    // Slots 6 and 7, customerRef and serviceItemRef, both yield 0 when isBillable.b() returns 1,
    // and 1 otherwise. Any other index throws QbxmlException 904 with the index appended, for
    // example "...field 5".
    switch (A_0)
    {
      case 6:
        return this.isBillable.b() == 1 ? 0 : 1;
      case 7:
        return this.isBillable.b() == 1 ? 0 : 1;
      default:
        throw new QbxmlException(904, "Internal error: Unknown usage for field " + (object) A_0);
    }
  }

  protected internal override void ValidateVersion()
  {
    // Throws QbxmlException 752 unless ax("6.0") holds. The message states the 6.0 floor for
    // modifying time-tracking transactions.
    if (!this.ax("6.0"))
      throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Time Tracking transactions.");
  }

  public void SetBillableStatus(int A_0)
  {
    // The status goes to the enum, and both flags are first given 0. A code of 1 then gives
    // isBillable 1, 2 gives it 2, and 3 gives isBilled 1 while isBillable keeps 0. Any other code
    // leaves both flags at 0.
    this.billableStatus.a(A_0);
    this.isBillable.a(0);
    this.isBilled.a(0);
    if (A_0 == 1)
      this.isBillable.a(1);
    if (A_0 == 2)
      this.isBillable.a(2);
    if (A_0 != 3)
      return;
    this.isBilled.a(1);
  }
}
