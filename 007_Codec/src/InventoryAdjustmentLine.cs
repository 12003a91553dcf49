/*
 * Defines the inventory adjustment transaction. InitializeFields builds a 12-slot table k without
 * calling the base setup. Header fields from the transaction id through the memo take slots 0 to
 * 10, and the adjustment line list takes slot 11, which is saved as lastFieldIndex and returned by
 * GetLineListIndex. The constructor keeps a TransactionContext if it is given one. Accessors
 * forward to the field objects, and ResolveRequestValue reads or writes a value on one line for
 * the "Adjustments.LotNumber" key.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal partial class InventoryAdjustment : TransactionBase {
	internal override string TxnTypeName()
	{
		return "InventoryAdjustment";
	}

	public InventoryAdjustment(object context, object parent) : base(parent)
	{
		// Only a TransactionContext is stored in bo; InitializeFields runs in either case.
		if (context is TransactionContext)
			((ComponentBase)this).bo = (TransactionContext)context;
		this.InitializeFields();
	}

	protected internal override void InitializeFields()
	{
		// The array has 12 slots (11 + 1), one for each of the twelve increments below.
		base.k = new FieldDescriptor[11 + 1];
		txnId = new StringField(((object)this), "", "Id", "TxnID", 2, 2, 0);
		timeCreated = new StringField(((object)this), "", "TimeCreated", "TimeCreated", 2, 2, 0);
		timeModified = new StringField(((object)this), "", "TimeModified", "TimeModified", 2, 2, 0);
		editSequence = new StringField(((object)this), "", "EditSequence", "EditSequence", 2, 2, 2, 16);
		transactionNumber = new NumberField(((object)this), 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
		account = new ReferenceField(this, "", "Account", "AccountRef", 0, 2, 2);
		txnDate = new DateField(((object)this), "", "TransactionDate", "TxnDate", 1, 2, 2);
		refNumber = new StringField(((object)this), "", "RefNumber", "RefNumber", 1, 2, 2, 20);
		customer = new ReferenceField(this, "", "Customer", "CustomerRef", 1, 2, 2);
		classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 2, 2);
		memo = new StringField(((object)this), "", "Memo", "Memo", 1, 2, 2, 4095);
		this.lines = new LineList(this, "InventoryAdjustmentLine", "", "InventoryAdjustmentLineRet", "", 0, 2, 2);
		// Running counter: each fieldCount++ stores the field at the current count, so txnId goes
		// to slot 0 and lines to slot 11.
		fieldCount = 0;
		base.k[fieldCount++] = txnId;
		base.k[fieldCount++] = timeCreated;
		base.k[fieldCount++] = timeModified;
		base.k[fieldCount++] = editSequence;
		base.k[fieldCount++] = transactionNumber;
		base.k[fieldCount++] = account;
		base.k[fieldCount++] = txnDate;
		base.k[fieldCount++] = refNumber;
		base.k[fieldCount++] = customer;
		base.k[fieldCount++] = classRef;
		base.k[fieldCount++] = memo;
		base.k[fieldCount++] = this.lines;
		// fieldCount is 12 here, so lastFieldIndex is 11, the lines slot.
		lastFieldIndex = fieldCount - 1;
	}

	/// <summary>
	/// A version starting with "1." is rejected before the base check runs.
	/// </summary>
	public override void CheckVersion(string version)
	{
		// For example, "1.5" is found at position 1 and throws, while "12.0" is found at position
		// 2 and reaches the base check.
		if ((Strings.InStr(1, version, "1.", CompareMethod.Binary) == 1))
			throw new QbxmlException(999, "The AdjustInventory component requires that QBXMLVersion be 2.0 or higher.");
		base.CheckVersion(version);
	}

	public string GetTxnId()
	{
		return txnId.a();
	}

	public string GetAccountFullName()
	{
		return account.a();
	}

	public string GetAccountListId()
	{
		return account.b();
	}

	public string GetClassListId()
	{
		return classRef.a();
	}

	public string GetClassFullName()
	{
		return classRef.b();
	}

	public string GetCustomerListId()
	{
		return customer.a();
	}

	public string GetCustomerFullName()
	{
		return customer.b();
	}

	public string GetMemo()
	{
		return memo.a();
	}

	public string GetRefNumber()
	{
		return refNumber.a();
	}

	public string GetTxnDate()
	{
		return txnDate.a();
	}

	public void SetAccountListId(string value)
	{
		account.b(value);
	}

	public void SetAccountFullName(string value)
	{
		account.a(value);
	}

	public void SetClassListId(string value)
	{
		classRef.a(value);
	}

	public void SetClassFullName(string value)
	{
		classRef.b(value);
	}

	public void SetCustomerFullName(string value)
	{
		customer.b(value);
	}

	public void SetCustomerListId(string value)
	{
		customer.a(value);
	}

	public void SetRefNumber(string value)
	{
		refNumber.d(value);
	}

	public void SetTxnDate(string value)
	{
		txnDate.d(value);
	}

	public void SetMemo(string value)
	{
		memo.d(value);
	}

	internal override int GetOwnerIndex()
	{
		// No owner slot is reported; -1 is returned.
		return -1;
	}

	internal override int GetLineListIndex()
	{
		// Returns the line list slot, which is 11 once InitializeFields has run.
		return lastFieldIndex;
	}

	public ListReference GetLines()
	{
		return this.lines.d();
	}

	public void SetLines(ListReference value)
	{
		this.lines.c(value);
	}

	protected internal override string ResolveRequestValue(QueryFilter filter)
	{
		string result = null;
		int i = default(int);

		// filter.d() picks the line position, and the element from lines.d().f(i) is cast to
		// LineItem. With filter.b() true its h() value is returned; otherwise filter.c() is passed
		// to its b and EmptyValue.ag is returned.
		if (filter.a("Adjustments.LotNumber")) {
			i = filter.d();

			if (filter.b()) {
				result = ((LineItem)this.lines.d().f(i)).h();
			} else {
				((LineItem)this.lines.d().f(i)).b(filter.c());
				result = EmptyValue.ag;
			}
		} else {
			// Every other key is resolved by the base class.
			result = base.ResolveRequestValue(filter);
		}

		return result;
	}
}
