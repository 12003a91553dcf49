/*
 * Models a bill payment made by check (method 0) or by credit card (method 1). InitializeFields
 * creates eighteen field objects, stores them in k in a fixed order and records the IsToBePrinted
 * slot in lineIndex. It then calls SetPaymentMethod(0), so every new instance starts as a check.
 * SetPaymentMethod passes codes to the bank account, credit card account, ref number and print
 * flag fields. The chosen method then drives the type name, the add and modify checks, and
 * ResolveLineIndex.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal partial class BillPayment : TransactionBase {
	public BillPayment(object context, object parent) : base(parent)
	{
		// lineIndex is -1 until InitializeFields, called next, records the real slot, so before
		// then ResolveLineIndex matches no field index.
		this.lineIndex = -1;
		if (context is BillPaymentContext)
			((ComponentBase)this).bo = (BillPaymentContext)context;
		this.InitializeFields();
	}

	internal override string TxnTypeName()
	{
		// Method 0 gives "BillPaymentCheck" and method 1 gives "BillPaymentCreditCard";
		// SetPaymentMethod rejects every other value.
		return "BillPayment" + ((this.GetPaymentMethod() == 0) ? "Check" : "CreditCard");
	}

	internal override int GetStartIndex()
	{
		return -1;
	}

	internal override int GetEndIndex()
	{
		return -1;
	}

	protected internal override void InitializeFields()
	{
		base.k = new FieldDescriptor[17 + 1];
		// This count is provisional. It is reset to 0 below and rebuilt by the increments, ending
		// again at 18.
		fieldCount = 18;
		this.txnId = new StringField(((object)this), "", "Id", "TxnID", 2, 0, 0);
		this.timeCreated = new StringField(((object)this), "", "TimeCreated", "TimeCreated", 2, 2, 0);
		this.timeModified = new StringField(((object)this), "", "TimeModified", "TimeModified", 2, 2, 0);
		this.editSequence = new StringField(((object)this), "", "EditSequence", "EditSequence", 2, 0, 0);
		this.transactionNumber = new NumberField(((object)this), 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
		this.payeeEntity = new ReferenceField(this, "", "PayeeEntity", "PayeeEntityRef", 0, 2, 2);
		this.apAccount = new ReferenceField(this, "", "APAccount", "APAccountRef", 1, 2, 2);
		this.txnDate = new DateField(((object)this), "", "TxnDate", "TxnDate", 1, 1, 2);
		this.bankAccount = new ReferenceField(this, "", "BankAccount", "BankAccountRef", 0, 1, 0);
		this.creditCardAccount = new ReferenceField(this, "", "CreditCardAccount", "CreditCardAccountRef", 0, 2, 2);
		this.amount = new AmountField(((object)this), "", "Amount", "Amount", 2, 1, 2);
		this.amy = new RateField2(((object)this), "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
		this.isToBePrinted = new BoolField(this, false, "IsToBePrinted", "IsToBePrinted", 1, 3, 2);
		this.refNumber = new StringField(((object)this), "", "RefNumber", "RefNumber", 1, 1, 2);
		this.memo = new StringField(((object)this), "", "Memo", "Memo", 1, 1, 2);
		this.address = new AddressField(((object)this), "", "Address", "Address", 2, 2, 0);
		this.addressBlock = new AddressField(((object)this), "", "AddressBlock", "AddressBlock", 2, 2, 0);
		this.appliedToTxns = new AppliedToTxnField(this, "AppliedToTxn", "", "AppliedToTxnRet", "", 0, 1, 2);
		this.addressBlock.a(true);
		this.amy.am("8.0");
		// Each assignment below stores at the running count and then increments it, so txnId lands
		// in slot 0 and addressBlock in slot 17.
		fieldCount = 0;
		base.k[fieldCount++] = this.txnId;
		base.k[fieldCount++] = this.timeCreated;
		base.k[fieldCount++] = this.timeModified;
		base.k[fieldCount++] = this.editSequence;
		base.k[fieldCount++] = this.transactionNumber;
		base.k[fieldCount++] = this.payeeEntity;
		base.k[fieldCount++] = this.apAccount;
		base.k[fieldCount++] = this.txnDate;
		base.k[fieldCount++] = this.bankAccount;
		base.k[fieldCount++] = this.creditCardAccount;
		base.k[fieldCount++] = this.amount;
		base.k[fieldCount++] = this.amy;
		base.k[fieldCount++] = this.isToBePrinted;
		// isToBePrinted has just been stored at 12 and fieldCount is now 13, so lineIndex becomes
		// 12. Inserting a field above this line shifts that value.
		this.lineIndex = fieldCount - 1;
		base.k[fieldCount++] = this.refNumber;
		base.k[fieldCount++] = this.memo;
		base.k[fieldCount++] = this.appliedToTxns;
		base.k[fieldCount++] = this.address;
		base.k[fieldCount++] = this.addressBlock;
		// This call must come after the fields exist, because SetPaymentMethod calls f on four of
		// them.
		this.SetPaymentMethod(0);
	}

	protected internal override void ValidateForModify()
	{
		// Two rules are checked in order: first the ax("6.0") check (code 752), then the payment
		// method must be 0, otherwise code 421.
		bool @bool = this.ax("6.0");
		if ((!@bool))
			throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify BillPayments.");
		@bool = this.GetPaymentMethod() == 0;
		if ((!@bool))
			throw new QbxmlException(421, "Updates are only allowed for the 'Check' PaymentMethod.");
	}

	public override void CheckVersion(string version)
	{
		// InStr is 1-based, so only a version beginning with "1." returns 1. For example, "1.1"
		// throws, while "11.0" yields 2 and "2.0" yields 0, and both go on to the base check.
		if ((Strings.InStr(1, version, "1.", CompareMethod.Binary) == 1))
			throw new QbxmlException(999, "The BillPayment component requires that QBXMLVersion be 2.0 or higher.");
		base.CheckVersion(version);
	}

	public override void ValidateBeforeAdd()
	{
		// Credit card payments skip this test. For method 0, isToBePrinted.e() or refNumber.e()
		// must be true, else code 201 is thrown before base validation runs.
		bool @bool = (!(this.GetPaymentMethod() == 0));
		if ((!@bool))
		{
			@bool = this.isToBePrinted.e() || this.refNumber.e();
			if ((!@bool))
				throw new QbxmlException(201, "You must set IsToBePrinted or RefNumber when adding Bill Payment Check transactions.");
		}
		base.ValidateBeforeAdd();
	}

	protected internal override int ResolveLineIndex(int fieldIndex, int mode)
	{
		// Only the slot in lineIndex (12, the IsToBePrinted field) is handled here. Mode 1 with
		// refNumber.e() true returns 2, and any other combination returns 1. Every other index
		// goes to the base class.
		bool @bool = (!(fieldIndex == this.lineIndex));
		if ((!@bool))
		{
			@bool = (mode != 1) || (!this.refNumber.e());
			if ((!@bool))
				return 2;
			else
				return 1;
		}
		else
			return base.ResolveLineIndex(fieldIndex, mode);
	}

	public int GetPaymentMethod()
	{
		return this.paymentMethod;
	}

	public string GetTxnId()
	{
		return this.txnId.a();
	}

	public string GetApAccountFullName()
	{
		return this.apAccount.b();
	}

	public string GetApAccountListId()
	{
		return this.apAccount.a();
	}

	public string GetBankAccountFullName()
	{
		return this.bankAccount.b();
	}

	public string GetBankAccountListId()
	{
		return this.bankAccount.a();
	}

	public string GetCreditCardFullName()
	{
		return this.creditCardAccount.b();
	}

	public string GetCreditCardListId()
	{
		return this.creditCardAccount.a();
	}

	public bool GetIsToBePrinted()
	{
		return this.isToBePrinted.d();
	}

	public string GetMemo()
	{
		return this.memo.a();
	}

	public string GetPayeeFullName()
	{
		return this.payeeEntity.b();
	}

	public string GetPayeeListId()
	{
		return this.payeeEntity.a();
	}

	public string GetRefNumber()
	{
		return this.refNumber.a();
	}

	public string GetTxnDate()
	{
		return this.txnDate.a();
	}

	public string GetAmount()
	{
		return this.amount.a();
	}

	public string GetAddress()
	{
		return this.address.o();
	}

	public void SetApAccountListId(string value)
	{
		this.apAccount.a(value);
	}

	public void SetApAccountFullName(string value)
	{
		this.apAccount.b(value);
	}

	public void SetBankAccountListId(string value)
	{
		this.bankAccount.a(value);
	}

	public void SetBankAccountFullName(string value)
	{
		this.bankAccount.b(value);
	}

	public void SetCreditCardListId(string value)
	{
		this.creditCardAccount.a(value);
	}

	public void SetCreditCardFullName(string value)
	{
		this.creditCardAccount.b(value);
	}

	public void SetIsToBePrinted(bool value)
	{
		this.isToBePrinted.a(value);
	}

	public void SetMemo(string value)
	{
		this.memo.a(value);
	}

	public void SetPayeeListId(string value)
	{
		this.payeeEntity.a(value);
	}

	public void SetPayeeFullName(string value)
	{
		this.payeeEntity.b(value);
	}

	public void SetRefNumber(string value)
	{
		this.refNumber.a(value);
	}

	public void SetTxnDate(string value)
	{
		this.txnDate.a(value);
	}

	public void SetAmount(string value)
	{
		this.amount.a(value);
	}

	public void SetPaymentMethod(int value)
	{
		switch (value)
		{
			// The two methods pass mirrored codes. A check gives the bank account 0 and the credit
			// card account 2, and a card reverses them. refNumber and isToBePrinted get 1 and 1
			// for a check, and 0 and 2 for a card.
			case 0:
				this.bankAccount.f(0);
				this.creditCardAccount.f(2);
				this.refNumber.f(1);
				this.isToBePrinted.f(1);
				break;
			case 1:
				this.bankAccount.f(2);
				this.creditCardAccount.f(0);
				this.refNumber.f(0);
				this.isToBePrinted.f(2);
				break;
			default:
				// An unknown value throws code 104 before paymentMethod is written, so the
				// previous method and field codes stay in place.
				throw new QbxmlException(104, "Invalid value for PaymentMethod.");
		}
		this.paymentMethod = value;
	}

	public ListReference GetAppliedToTxns()
	{
		return this.appliedToTxns.d();
	}

	public void SetAppliedToTxns(ListReference value)
	{
		this.appliedToTxns.c(value);
	}

	protected internal override void ApplyResponse(ResponseData response)
	{
		// appliedToTxns takes the response before the base class processes it.
		this.appliedToTxns.a(response);
		base.ApplyResponse(response);
	}
}
