/*
 * Defines the Bill transaction on top of ReceiptBase. InitializeFields builds a descriptor table k
 * of Bill.aa slots that mixes inherited field objects with Bill's own due date, amount, link id,
 * terms, paid flag, tax and linked-transaction fields. The public getters and setters forward to
 * those same field objects, so the table and the accessors share one set of instances. The
 * constructor keeps a BillContext when it is given one and then builds the fields. GetStartIndex
 * and GetEndIndex report the slots Bill.t and Bill.v, which hold aoe and aoo.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal partial class Bill : ReceiptBase {
	internal override string TxnTypeName()
	{
		return "Bill";
	}

	internal override int GetStartIndex()
	{
		return Bill.t;
	}

	internal override int GetEndIndex()
	{
		return Bill.v;
	}

	protected internal override void InitializeFields()
	{
		// The base setup runs first, and k is then replaced by a new array. Anything the base
		// placed in the old array is dropped, and only the inherited members named below are
		// carried into the Bill layout.
		base.InitializeFields();
		((ComponentsBase)this).k = new FieldDescriptor[Bill.aa];
		// fieldCount is set straight to the array length here, rather than counted up as slots are
		// filled.
		fieldCount = Bill.aa;
		this.dueDate = new DateField(((object)this), "", "DueDate", "DueDate", 1, 1, 2);
		((AmountTxnBase)this).h = new AmountField(((object)this), "", "Amount", "AmountDue", 2, 2, 0);
		this.linkToTxnId = new StringField(((object)this), "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
		this.terms = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
		this.isPaid = new BoolField(this, false, "IsPaid", "IsPaid", 2, 2, 0);
		isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
		salesTaxCode = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
		((TransactionBase)this).b = new LinkedTxnField(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
		this.linkToTxnId.am("4.0");
		// The assignments after this call fill slots by explicit index, so their order only
		// matters if two indexes coincide; in that case the later assignment wins. Any slot below
		// Bill.aa that is never assigned stays null.
		this.linkToTxnId.ay();
		((ComponentsBase)this).k[0] = aog;
		((ComponentsBase)this).k[1] = aoi;
		((ComponentsBase)this).k[2] = aoj;
		((ComponentsBase)this).k[3] = aok;
		((ComponentsBase)this).k[4] = aoh;
		((ComponentsBase)this).k[5] = aoq;
		((ComponentsBase)this).k[7] = ((AmountTxnBase)this).f;
		((ComponentsBase)this).k[6] = base.b;
		((ComponentsBase)this).k[8] = this.dueDate;
		((ComponentsBase)this).k[9] = ((AmountTxnBase)this).h;
		((ComponentsBase)this).k[Bill.r] = this.linkToTxnId;
		((ComponentsBase)this).k[10] = aol;
		((ComponentsBase)this).k[11] = this.terms;
		((ComponentsBase)this).k[Bill.m] = ((AmountTxnBase)this).g;
		((ComponentsBase)this).k[Bill.n] = isTaxIncluded;
		((ComponentsBase)this).k[Bill.o] = salesTaxCode;
		((ComponentsBase)this).k[Bill.s] = ((AmountTxnBase)this).n;
		((ComponentsBase)this).k[Bill.t] = aoe;
		((ComponentsBase)this).k[Bill.u] = aop;
		((ComponentsBase)this).k[Bill.v] = aoo;
		((ComponentsBase)this).k[Bill.w] = ((TransactionBase)this).b;
		((ComponentsBase)this).k[Bill.q] = this.isPaid;
		((ComponentsBase)this).k[Bill.x] = amw;
		((ComponentsBase)this).k[Bill.y] = amx;
		((ComponentsBase)this).k[Bill.z] = ((TransactionBase)this).e;
		((ComponentsBase)this).k[Bill.p] = amy;
	}

	public Bill(object context, object parent) : base(parent)
	{
		// Any other context type is ignored and bo keeps whatever the base constructor left;
		// InitializeFields runs after this check in either case.
		if (context is BillContext)
			((ComponentBase)this).bo = (BillContext)context;
		this.InitializeFields();
	}

	protected internal override void ValidateForModify()
	{
		// Modification is refused with code 752 whenever ax("3.0") returns false; nothing else is
		// checked.
		if ((!this.ax("3.0")))
			throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify invoices.");
	}

	public string GetDueDate()
	{
		return this.dueDate.a();
	}

	public string GetTermsListId()
	{
		return this.terms.b();
	}

	public string GetTermsFullName()
	{
		return this.terms.a();
	}

	public bool IsPaid()
	{
		return this.isPaid.d();
	}

	public string GetLinkToTxnId()
	{
		return this.linkToTxnId.a();
	}

	public ListReference GetLinkedTxn()
	{
		return ((TransactionBase)this).b.d();
	}

	public void SetDueDate(string value)
	{
		this.dueDate.d(value);
	}

	public void SetTermsFullName(string value)
	{
		this.terms.a(value);
	}

	public void SetTermsListId(string value)
	{
		this.terms.b(value);
	}

	public void SetLinkToTxnId(string value)
	{
		this.linkToTxnId.d(value);
	}
}
