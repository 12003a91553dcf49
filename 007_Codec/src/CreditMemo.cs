/*
 * Defines the credit memo transaction on CreditTxnBase. InitializeFields runs the base setup, then
 * builds a CreditMemo.aq-slot table k from inherited members plus its own total, credit remaining,
 * template, linked-transaction and line-group fields. GetLinesIndex reports slot CreditMemo.ai,
 * which holds the line group, and GetOwnerIndex reports -1. The accessors forward to the field
 * objects, and modification requires ax("3.0") to return true.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal partial class CreditMemo : CreditTxnBase {
	internal override string TxnTypeName()
	{
		return "CreditMemo";
	}

	internal override int GetLinesIndex()
	{
		return CreditMemo.ai;
	}

	internal override int GetOwnerIndex()
	{
		// No owner slot is reported; -1 is returned.
		return -1;
	}

	protected internal override void InitializeFields()
	{
		base.InitializeFields();
		((ComponentsBase)this).k = new FieldDescriptor[CreditMemo.aq];
		// fieldCount is set straight to the array length instead of being counted as slots fill.
		fieldCount = CreditMemo.aq;
		this.totalAmount = new AmountField(((object)this), "", "TotalAmount", "TotalAmount", 2, 2, 0);
		this.creditRemaining = new AmountField(((object)this), "", "CreditRemaining", "CreditRemaining", 2, 2, 0);
		template = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
		((TransactionBase)this).b = new LinkedTxnField(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
		// lines is stored at CreditMemo.ai, the index GetLinesIndex returns, so changing either
		// one means keeping them in step.
		this.lines = new TxnLineGroup(this, "CreditMemoLine", "CreditMemoLineGroup", "CreditMemoLineRet", "CreditMemoLineGroupRet", 1, 1, 2);
		// template is the only field here that is given a version string. After this line, slots
		// are filled by explicit index, and a later assignment to the same index would replace an
		// earlier one.
		template.am("3.0");
		((ComponentsBase)this).k[0] = aro;
		((ComponentsBase)this).k[1] = ((CreditMemoBase)this).c;
		((ComponentsBase)this).k[2] = ((CreditMemoBase)this).d;
		((ComponentsBase)this).k[3] = ((CreditMemoBase)this).e;
		((ComponentsBase)this).k[4] = arp;
		((ComponentsBase)this).k[5] = ((CreditMemoBase)this).f;
		((ComponentsBase)this).k[7] = ask;
		((ComponentsBase)this).k[10] = ((CreditMemoBase)this).g;
		((ComponentsBase)this).k[9] = ((CreditMemoBase)this).h;
		((ComponentsBase)this).k[CreditMemo.t] = arq;
		((ComponentsBase)this).k[CreditMemo.q] = arr;
		((ComponentsBase)this).k[CreditMemo.ai] = this.lines;
		((ComponentsBase)this).k[CreditMemo.m] = ars;
		((ComponentsBase)this).k[11] = art;
		((ComponentsBase)this).k[CreditMemo.u] = aru;
		((ComponentsBase)this).k[CreditMemo.v] = arv;
		((ComponentsBase)this).k[CreditMemo.w] = arw;
		((ComponentsBase)this).k[CreditMemo.y] = arx;
		((ComponentsBase)this).k[CreditMemo.z] = this.totalAmount;
		((ComponentsBase)this).k[CreditMemo.aa] = ((CreditMemoBase)this).q;
		((ComponentsBase)this).k[CreditMemo.ab] = ary;
		((ComponentsBase)this).k[CreditMemo.ac] = arz;
		((ComponentsBase)this).k[CreditMemo.ad] = ash;
		((ComponentsBase)this).k[CreditMemo.ae] = asi;
		((ComponentsBase)this).k[CreditMemo.r] = asa;
		((ComponentsBase)this).k[CreditMemo.n] = asl;
		((ComponentsBase)this).k[CreditMemo.o] = base.b;
		((ComponentsBase)this).k[CreditMemo.p] = base.c;
		((ComponentsBase)this).k[CreditMemo.af] = asb;
		((ComponentsBase)this).k[CreditMemo.ag] = asj;
		((ComponentsBase)this).k[CreditMemo.x] = asc;
		((ComponentsBase)this).k[CreditMemo.s] = asd;
		((ComponentsBase)this).k[6] = ase;
		((ComponentsBase)this).k[CreditMemo.aj] = ((TransactionBase)this).b;
		((ComponentsBase)this).k[CreditMemo.ak] = amw;
		((ComponentsBase)this).k[CreditMemo.al] = amx;
		((ComponentsBase)this).k[CreditMemo.am] = ((TransactionBase)this).e;
		((ComponentsBase)this).k[8] = template;
		((ComponentsBase)this).k[CreditMemo.an] = this.creditRemaining;
		((ComponentsBase)this).k[CreditMemo.ao] = asf;
		((ComponentsBase)this).k[CreditMemo.ap] = asg;
		((ComponentsBase)this).k[CreditMemo.ah] = amy;
	}

	public CreditMemo(object context, object parent) : base(parent)
	{
		// Only a CreditMemoContext is kept in bo; InitializeFields runs afterwards either way.
		if (context is CreditMemoContext)
			((ComponentBase)this).bo = (CreditMemoContext)context;
		this.InitializeFields();
	}

	public string GetTotalAmount()
	{
		return this.totalAmount.a();
	}

	public override ListReference GetLines()
	{
		return this.lines.d();
	}

	public ListReference GetLinkedTxn()
	{
		return ((TransactionBase)this).b.d();
	}

	public void SetLines(ListReference value)
	{
		this.lines.c(value);
	}

	protected internal override void ValidateForModify()
	{
		// Refused with code 752 whenever ax("3.0") is false.
		if ((!this.ax("3.0")))
			throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify Credit Memos.");
	}
}
