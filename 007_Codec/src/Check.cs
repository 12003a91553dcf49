/*
 * Defines the Check transaction on AmountTxnBase. InitializeFields runs the base setup, then
 * builds a Check.y-slot descriptor table k. The table holds inherited members plus check-specific
 * payee, account, address, print flag, tax and apply-to-transaction fields, and it uses Check's
 * own amount (base.h) and date (base.f) objects. The accessors forward to those shared field
 * objects. ResolveRequestValue handles two filter keys for the ApplyCheckToTxn field and hands
 * every other key to the base class.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal partial class Check : AmountTxnBase {
	internal override string TxnTypeName()
	{
		return "Check";
	}

	internal override int GetStartIndex()
	{
		return Check.s;
	}

	internal override int GetEndIndex()
	{
		return Check.u;
	}

	protected internal override void InitializeFields()
	{
		base.InitializeFields();
		((ComponentsBase)this).k = new FieldDescriptor[Check.y];
		fieldCount = Check.y;
		this.payee = new ReferenceField(this, "", "Payee", "PayeeEntityRef", 1, 1, 2);
		this.account = new ReferenceField(this, "", "Account", "AccountRef", 0, 1, 2);
		// base.h and, two lines below, base.f are overwritten with new objects before slotting, so
		// slots 9 and 8 receive these replacements rather than the objects the base setup left.
		base.h = new AmountField(((object)this), "", "Amount", "Amount", 2, 2, 0);
		this.address = new AddressField(((object)this), "", "Address", "Address", 1, 1, 2);
		this.isToBePrinted = new BoolField(this, false, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
		base.f = new DateField(((object)this), "", "TransactionDate", "TxnDate", 0, 1, 2);
		this.salesTaxCode = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
		this.isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
		this.applyCheckToTxn = new ApplyCheckField(this, "ApplyCheckToTxn", "ApplyCheckToTxn", 1, 1, 2);
		this.isTaxIncluded.am("6.0");
		this.salesTaxCode.am("6.0");
		this.applyCheckToTxn.am("7.0");
		this.address.ay();
		this.salesTaxCode.ay();
		this.isTaxIncluded.ay();
		// The following assignments use explicit indexes, so their shuffled order (6, 8, 5, ...)
		// builds the same table unless two indexes coincide; in that case the later statement
		// wins.
		this.applyCheckToTxn.ay();
		((ComponentsBase)this).k[0] = aog;
		((ComponentsBase)this).k[1] = aoi;
		((ComponentsBase)this).k[2] = aoj;
		((ComponentsBase)this).k[3] = aok;
		((ComponentsBase)this).k[4] = aoh;
		((ComponentsBase)this).k[6] = this.payee;
		((ComponentsBase)this).k[8] = base.f;
		((ComponentsBase)this).k[5] = this.account;
		((ComponentsBase)this).k[9] = base.h;
		((ComponentsBase)this).k[Check.r] = base.n;
		((ComponentsBase)this).k[Check.s] = aoe;
		((ComponentsBase)this).k[Check.t] = aop;
		((ComponentsBase)this).k[Check.u] = aoo;
		((ComponentsBase)this).k[11] = this.address;
		((ComponentsBase)this).k[10] = base.g;
		((ComponentsBase)this).k[7] = aol;
		((ComponentsBase)this).k[Check.n] = this.isTaxIncluded;
		((ComponentsBase)this).k[Check.o] = this.salesTaxCode;
		((ComponentsBase)this).k[Check.m] = this.isToBePrinted;
		((ComponentsBase)this).k[Check.v] = amw;
		((ComponentsBase)this).k[Check.w] = amx;
		((ComponentsBase)this).k[Check.x] = ((TransactionBase)this).e;
		((ComponentsBase)this).k[Check.p] = amy;
		((ComponentsBase)this).k[Check.q] = this.applyCheckToTxn;
	}

	protected internal override void ValidateForModify()
	{
		// Modification needs ax("6.0") to return true, else code 752.
		if ((!this.ax("6.0")))
			throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Checks.");
	}

	public Check(object context, object parent) : base(parent)
	{
		// Only a CheckContext is stored in bo; other context objects are dropped, and the fields
		// are built in either case.
		if (context is CheckContext)
			((ComponentBase)this).bo = (CheckContext)context;
		this.InitializeFields();
	}

	public string GetPayeeFullName()
	{
		return this.payee.a();
	}

	public string GetPayeeListId()
	{
		return this.payee.b();
	}

	public string GetAccountFullName()
	{
		return this.account.a();
	}

	public string GetAccountListId()
	{
		return this.account.b();
	}

	public string GetAddress()
	{
		return this.address.o();
	}

	public bool GetIsToBePrinted()
	{
		return this.isToBePrinted.d();
	}

	public void SetPayeeListId(string value)
	{
		this.payee.b(value);
	}

	public void SetPayeeFullName(string value)
	{
		this.payee.a(value);
	}

	public void SetAccountListId(string value)
	{
		this.account.b(value);
	}

	public void SetAccountFullName(string value)
	{
		this.account.a(value);
	}

	public void SetAddress(string value)
	{
		this.address.o(value);
	}

	public void SetIsToBePrinted(bool value)
	{
		this.isToBePrinted.a(value);
	}

	protected internal override string ResolveRequestValue(QueryFilter filter)
	{
		// Both ApplyCheckToTxn keys follow one pattern. When filter.b() is true, the value is read
		// through ah with the element name "TxnID" or "Amount". Otherwise filter.c() is written
		// under that name and EmptyValue.ag is returned.
		string result = null;

        if ((filter.a("ApplyCheckToTxnId"))) {
            if ((filter.b()))
                result = this.applyCheckToTxn.ah("TxnID");
            else {
                this.applyCheckToTxn.a("TxnID", filter.c());
                result = EmptyValue.ag;
            }
        } else if ((filter.a("ApplyCheckToTxnAmount"))) {
            if ((filter.b()))
                result = this.applyCheckToTxn.ah("Amount");
            else {
                this.applyCheckToTxn.a("Amount", filter.c());
                result = EmptyValue.ag;
            }
        } else
            result = base.ResolveRequestValue(filter);

		return result;
	}
}
