/*
 * Models a deposit with its own field setup. Unlike Bill or Check, InitializeFields does not call
 * the base version; it fills a 13-slot table k in sequence, from the transaction id at slot 0 to
 * the deposit line list at slot 12. That last index is saved in lastFieldIndex for GetEndIndex.
 * Cash-back accessors all go through one CashBackInfo object, and line access goes through a
 * DepositLineList. ResolveRequestValue handles a cash-back aggregate key and a per-line TxnType
 * key and passes other keys to the base class.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal partial class Deposit : TransactionBase {
	internal override string TxnTypeName()
	{
		return "Deposit";
	}

	public Deposit(object context, object parent) : base(parent)
	{
		if (context is DepositContext)
			((ComponentBase)this).bo = (DepositContext)context;
		this.InitializeFields();
	}

	protected internal override void InitializeFields()
	{
		// The array has 13 slots (12 + 1), one for each of the thirteen increments below, so
		// adding a field means changing both the size and the sequence.
		base.k = new FieldDescriptor[12 + 1];
		this.txnId = new StringField(((object)this), "", "Id", "TxnID", 2, 0, 0);
		this.timeCreated = new StringField(((object)this), "", "TimeCreated", "TimeCreated", 2, 2, 0);
		this.timeModified = new StringField(((object)this), "", "TimeModified", "TimeModified", 2, 2, 0);
		this.editSequence = new StringField(((object)this), "", "EditSequence", "EditSequence", 2, 0, 2, 16);
		this.transactionNumber = new NumberField(((object)this), 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
		this.txnDate = new DateField(((object)this), "", "TransactionDate", "TxnDate", 1, 1, 2);
		this.memo = new StringField(((object)this), "", "Memo", "Memo", 1, 1, 2, 4095);
		this.depositTotal = new AmountField(((object)this), "", "DepositTotal", "DepositTotal", 2, 2, 0);
		this.depositToAccount = new ReferenceField(this, "", "DepositToAccount", "DepositToAccountRef", 0, 1, 2);
		this.cashBackInfo = new CashBackInfo(this, "CashBackInfo", "CashBackInfoRet", 1, 1, 2);
		this.depositLines = new DepositLineList(this, "DepositLine", "", "DepositLineRet", "", 1, 1, 2);
		this.amy = new RateField2(((object)this), "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
		this.currency = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
		this.amy.am("8.0");
		this.currency.am("8.0");
		// fieldCount is set only here, starting the running slot counter at 0.
		fieldCount = 0;
		base.k[fieldCount++] = this.txnId;
		base.k[fieldCount++] = this.timeCreated;
		base.k[fieldCount++] = this.timeModified;
		base.k[fieldCount++] = this.editSequence;
		base.k[fieldCount++] = this.transactionNumber;
		base.k[fieldCount++] = this.txnDate;
		base.k[fieldCount++] = this.depositToAccount;
		base.k[fieldCount++] = this.memo;
		base.k[fieldCount++] = this.depositTotal;
		base.k[fieldCount++] = this.cashBackInfo;
		base.k[fieldCount++] = this.currency;
		base.k[fieldCount++] = this.amy;
		base.k[fieldCount++] = this.depositLines;
		// depositLines sits at slot 12 and fieldCount is now 13, so lastFieldIndex is 12.
		this.lastFieldIndex = fieldCount - 1;
	}

	/// <summary>
	/// The same rule as the other components: a version starting with "1." is refused.
	/// </summary>
	public override void CheckVersion(string version)
	{
		// For example, "1.0" matches at position 1 and throws code 999, while "10.0" matches at 2
		// and proceeds to the base check.
		if ((Strings.InStr(1, version, "1.", CompareMethod.Binary) == 1))
			throw new QbxmlException(999, "The Deposit component requires that QBXMLVersion be 2.0 or higher.");
		base.CheckVersion(version);
	}

	public string GetTxnId()
	{
		return this.txnId.a();
	}

	public string GetMemo()
	{
		return this.memo.a();
	}

	public string GetTxnDate()
	{
		return this.txnDate.a();
	}

	public string GetDepositTotal()
	{
		return this.depositTotal.a();
	}

	public string GetDepositToAccountListId()
	{
		return this.depositToAccount.a();
	}

	public string GetDepositToAccountFullName()
	{
		return this.depositToAccount.b();
	}

	public string GetCashBackAccountFullName()
	{
		return this.cashBackInfo.b();
	}

	public string GetCashBackMemo()
	{
		return this.cashBackInfo.h();
	}

	public string GetCashBackAmount()
	{
		return this.cashBackInfo.g();
	}

	public string GetCashBackAccountListId()
	{
		return this.cashBackInfo.a();
	}

	public string GetCashBackDetails()
	{
		return this.cashBackInfo.d();
	}

	public ListReference GetDepositLines()
	{
		return this.depositLines.d();
	}

	public void SetTxnDate(string value)
	{
		this.txnDate.d(value);
	}

	public void SetMemo(string value)
	{
		this.memo.d(value);
	}

	public void SetDepositToAccountListId(string value)
	{
		this.depositToAccount.a(value);
	}

	public void SetDepositToAccountFullName(string value)
	{
		this.depositToAccount.b(value);
	}

	public void SetCashBackMemo(string value)
	{
		this.cashBackInfo.f(value);
	}

	public void SetCashBackAccountFullName(string value)
	{
		this.cashBackInfo.a(value);
	}

	public void SetCashBackAmount(string value)
	{
		this.cashBackInfo.d(value);
	}

	public void SetCashBackAccountListId(string value)
	{
		this.cashBackInfo.e(value);
	}

	public void SetDepositLines(ListReference value)
	{
		this.depositLines.c(value);
	}

	internal override int GetStartIndex()
	{
		// The start index is -1, paired with an end index of lastFieldIndex (12).
		return -1;
	}

	internal override int GetEndIndex()
	{
		return this.lastFieldIndex;
	}

	protected internal override void ApplyResponse(ResponseData response)
	{
		base.ApplyResponse(response);
	}

	protected internal override void ValidateForModify()
	{
		// Modification needs ax("7.0") to return true, the highest threshold among these
		// components' modify checks.
		if ((!this.ax("7.0")))
			throw new QbxmlException(752, "QBXMLVersion must be 7.0 or higher to modify Deposits.");
	}

	protected internal override string ResolveRequestValue(QueryFilter filter)
	{
		int i = default(int);

        // With filter.b() true, the aggregate comes from cashBackInfo.c(). Otherwise filter.c() is
        // handed to cashBackInfo.c(string) and control falls through to the final return.
        if ((filter.a("CashBackItemsAggregate"))) {
            if ((filter.b()))
                return this.cashBackInfo.c();
            else
                this.cashBackInfo.c(filter.c());
        } else if ((filter.a("TxnType"))) {
            // filter.d() selects the line position. With filter.b() true, the element at that
            // position in GetDepositLines() is cast to DepositLine and its h() is returned; the
            // cast throws InvalidCastException if the element is another type.
            i = filter.d();
            if ((filter.b()))
                return ((DepositLine) this.GetDepositLines().e(i)).h();
        } else
            return base.ResolveRequestValue(filter);
        // Any path that has not returned earlier ends with an empty string, not EmptyValue.ag as
        // Check returns.
        return "";
	}
}
