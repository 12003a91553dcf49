/*
 * Describes one Account list record as a set of typed XML fields. The constructor keeps the
 * context when it is an AccountEvents and then calls BuildFields. BuildFields creates each field
 * with its names, its add, modify and filter usage codes and its version limits, registers the
 * account-type names, and stores the fields in order in the base field array. The public setters
 * and getters forward to those fields. CheckUpdateSupported refuses modify requests below version
 * 6.0, and ParseOtherElements, given a parsed response, replaces account type 18 with 0.
 */
using System;

namespace rqo240H
{
	internal sealed class QbAccount : QbListEntity
	{
		internal override string GetObjectName()
		{
			string str = "Account";
			return str;
		}

		/// <summary>
		/// BuildFields has to run here because every getter and setter dereferences the field
		/// references it assigns; a context of any other type leaves events unchanged.
		/// </summary>
		public QbAccount(object context, object owner) : base(owner)
		{
			if (context is AccountEvents)
			{
				this.events = context as AccountEvents;
			}
			this.BuildFields();
		}

		protected internal override void BuildFields()
		{
			// A new thirty-slot array is allocated and fieldCount restarts at 0, so calling
			// BuildFields again replaces the whole set rather than appending to it.
			base.fields = new QbField[30];
			this.fieldCount = 0;
			// The three integers after the two names are addMode, modMode and filterMode. GetUsage
			// returns addMode for render mode 0 and modMode for mode 1, where 0 means required, 1
			// optional and 2 left out. Example: idField (2, 0, 0) is left out of adds and required
			// in modifications.
			this.idField = new StringField(this, "", "Id", "ListID", 2, 0, 0);
			this.timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			this.timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			this.editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0, 16);
			// nameField (0, 1, 2) is required when adding and optional when modifying.
			this.nameField = new StringField(this, "", "AccountName", "Name", 0, 1, 2, 31);
			this.fullNameField = new StringField(this, "", "FullName", "FullName", 2, 2, 0, 159);
			this.isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			this.parentField = new ReferenceField(this, "", "Parent", "ParentRef", 1, 1, 2);
			// Fields built with 2, 2, such as sublevelField and both balances, are left out of add
			// and modify requests.
			this.sublevelField = new NumberField(this, 0, "Sublevel", "Sublevel", 2, 2, 0);
			this.accountTypeField = new EnumField(this, 0, "AccountType", "AccountType", 0, 1, 2, 18);
			this.specialAccountTypeField = new StringField(this, "", "SpecialAccountType", "SpecialAccountType", 2, 2, 2);
			this.accountNumberField = new StringField(this, "", "AccountNumber", "AccountNumber", 1, 1, 2, 7);
			this.bankNumberField = new StringField(this, "", "BankNumber", "BankNumber", 1, 1, 2, 25);
			this.descriptionField = new StringField(this, "", "Description", "Desc", 1, 1, 2, 200);
			this.nonInclusiveBalanceField = new AmountField(this, "", "NonInclusiveBalance", "Balance", 2, 2, 0);
			this.balanceField = new AmountField(this, "", "Balance", "TotalBalance", 2, 2, 0);
			this.taxLineInfoField = new StringField(this, "", "TaxLineInfo", "TaxLineInfoRet", 2, 2, 0);
			this.cashFlowClassificationField = new StringField(this, "", "CashFlowClassification", "CashFlowClassification", 2, 2, 0);
			this.openingBalanceField = new AmountField(this, "", "OpeningBalance", "OpenBalance", 1, 1, 2);
			this.openingBalanceDateField = new DateField(this, "", "OpeningBalanceDate", "OpenBalanceDate", 1, 1, 2);
			this.salesTaxCodeField = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
			this.taxLineIdField = new StringField(this, "", "TaxLineId", "TaxLineID", 1, 1, 2);
			this.isTaxAccountField = new BoolField(this, false, "IsTaxAccount", "IsTaxAccount", 2, 2, 0);
			this.currencyField = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
			// h sets minVersion, so IsIncluded drops these three fields unless the session passes
			// IsVersionAtLeast for 6.0, 7.0 and 8.0 respectively.
			this.salesTaxCodeField.h("6.0");
			this.taxLineIdField.h("7.0");
			this.currencyField.h("8.0");
			// Mark sets isMarked, which makes p() return false for these five fields.
			this.isActiveField.Mark();
			this.bankNumberField.Mark();
			this.salesTaxCodeField.Mark();
			this.taxLineIdField.Mark();
			this.currencyField.Mark();
			// Names are registered against the values 1 to 18; 0 has no name and is the value
			// ParseOtherElements falls back to, and 18 is the "???" entry it replaces.
			this.accountTypeField.F("AccountsPayable", 1);
			this.accountTypeField.F("AccountsReceivable", 2);
			this.accountTypeField.F("Bank", 3);
			this.accountTypeField.F("CostOfGoodsSold", 4);
			this.accountTypeField.F("CreditCard", 5);
			this.accountTypeField.F("Equity", 6);
			this.accountTypeField.F("Expense", 7);
			this.accountTypeField.F("FixedAsset", 8);
			this.accountTypeField.F("Income", 9);
			this.accountTypeField.F("LongTermLiability", 10);
			this.accountTypeField.F("OtherAsset", 11);
			this.accountTypeField.F("OtherCurrentAsset", 12);
			this.accountTypeField.F("OtherCurrentLiability", 13);
			this.accountTypeField.F("OtherExpense", 14);
			this.accountTypeField.F("OtherIncome", 15);
			this.accountTypeField.F("NonPosting", 16);
			this.accountTypeField.F("Suspense", 17);
			this.accountTypeField.F("???", 18);
			// The array holds 30 slots but only 24 fields are stored, so fieldCount ends at 24. The order
			// here is the order in which fields are stored in o.
			base.fields[this.fieldCount++] = this.idField;
			base.fields[this.fieldCount++] = this.timeCreatedField;
			base.fields[this.fieldCount++] = this.timeModifiedField;
			base.fields[this.fieldCount++] = this.editSequenceField;
			base.fields[this.fieldCount++] = this.nameField;
			base.fields[this.fieldCount++] = this.fullNameField;
			base.fields[this.fieldCount++] = this.isActiveField;
			base.fields[this.fieldCount++] = this.parentField;
			base.fields[this.fieldCount++] = this.sublevelField;
			base.fields[this.fieldCount++] = this.accountTypeField;
			base.fields[this.fieldCount++] = this.specialAccountTypeField;
			base.fields[this.fieldCount++] = this.accountNumberField;
			base.fields[this.fieldCount++] = this.bankNumberField;
			base.fields[this.fieldCount++] = this.descriptionField;
			base.fields[this.fieldCount++] = this.nonInclusiveBalanceField;
			base.fields[this.fieldCount++] = this.balanceField;
			base.fields[this.fieldCount++] = this.taxLineInfoField;
			base.fields[this.fieldCount++] = this.cashFlowClassificationField;
			base.fields[this.fieldCount++] = this.openingBalanceField;
			base.fields[this.fieldCount++] = this.openingBalanceDateField;
			base.fields[this.fieldCount++] = this.salesTaxCodeField;
			base.fields[this.fieldCount++] = this.taxLineIdField;
			base.fields[this.fieldCount++] = this.currencyField;
			base.fields[this.fieldCount++] = this.isTaxAccountField;
		}

		public void SetIsActive(bool isActive)
		{
			this.isActiveField.M(isActive);
		}

		public void SetParentId(string parentId)
		{
			this.parentField.SetFullName(parentId);
		}

		public void SetParentName(string parentName)
		{
			this.parentField.SetListId(parentName);
		}

		public string GetId()
		{
			string str = this.idField.GetValue();
			return str;
		}

		public bool GetIsActive()
		{
			bool flag = this.isActiveField.GetValue();
			return flag;
		}

		public string GetParentId()
		{
			string str = this.parentField.GetFullName();
			return str;
		}

		public void SetAccountName(string accountName)
		{
			this.nameField.V(accountName);
		}

		public void SetAccountNumber(string accountNumber)
		{
			this.accountNumberField.V(accountNumber);
		}

		public void SetBankNumber(string bankNumber)
		{
			this.bankNumberField.V(bankNumber);
		}

		public void SetOpeningBalance(string openingBalance)
		{
			this.openingBalanceField.ChangeValue(openingBalance);
		}

		public void SetOpeningBalanceDate(string openingBalanceDate)
		{
			this.openingBalanceDateField.V(openingBalanceDate);
		}

		public void SetDescription(string description)
		{
			this.descriptionField.V(description);
		}

		/// <summary>
		/// Takes the numeric account type; BuildFields maps 1 to AccountsPayable through 17 to
		/// Suspense.
		/// </summary>
		public void SetAccountType(int accountType)
		{
			this.accountTypeField.gc(accountType);
		}

		public string GetParentName()
		{
			string str = this.parentField.GetListId();
			return str;
		}

		protected internal override void CheckUpdateSupported()
		{
			// Overrides the empty QbListEntity check: error 421 is thrown when the session is
			// below version 6.0, and at 6.0 or later the method returns with no effect.
			bool flag = !((QbxmlSession)this).IsVersionAtLeast("6.0");
			if (!flag)
			{
				return;
			}
			throw new QbxmlException(421, "QBXMLVersion must be 6.0 or higher to modify Accounts.");
		}

		public string GetAccountName()
		{
			string str = this.nameField.GetValue();
			return str;
		}

		protected internal override void ParseOtherElements(ExpandedXmlStreamParser response)
		{
			// Value 18 is the "???" entry registered in BuildFields; it is logged with code 104
			// and reset, so GetAccountType returns 0 instead of 18 afterwards.
			bool flag = this.GetAccountType() != 18;
			if (!flag)
			{
				this.Log(104, "QuickBooks has returned an undocumented Account Type.");
				this.SetAccountType(0);
			}
		}

		public string GetAccountNumber()
		{
			string str = this.accountNumberField.GetValue();
			return str;
		}

		public string GetBankNumber()
		{
			string str = this.bankNumberField.GetValue();
			return str;
		}

		/// <summary>
		/// Reads balanceField, whose element is TotalBalance; the element named Balance is held in
		/// nonInclusiveBalanceField, which has no getter here.
		/// </summary>
		public string GetBalance()
		{
			string str = this.balanceField.GetValue();
			return str;
		}

		public string GetDescription()
		{
			string str = this.descriptionField.GetValue();
			return str;
		}

		public int GetAccountType()
		{
			int num = this.accountTypeField.GetValue();
			return num;
		}

		/// <summary>
		/// Each field reference below is assigned in BuildFields and stays null until the
		/// constructor has called it.
		/// </summary>
		internal StringField idField;

		internal StringField timeCreatedField;

		internal StringField timeModifiedField;

		internal StringField editSequenceField;

		internal StringField nameField;

		internal StringField fullNameField;

		internal StringField accountNumberField;

		internal StringField bankNumberField;

		internal StringField descriptionField;

		internal StringField taxLineInfoField;

		internal StringField cashFlowClassificationField;

		internal StringField taxLineIdField;

		internal AmountField nonInclusiveBalanceField;

		internal AmountField balanceField;

		internal AmountField openingBalanceField;

		internal BoolField isActiveField;

		internal BoolField isTaxAccountField;

		internal ReferenceField parentField;

		internal ReferenceField salesTaxCodeField;

		internal NumberField sublevelField;

		internal EnumField accountTypeField;

		internal DateField openingBalanceDateField;

		internal StringField specialAccountTypeField;

		internal ReferenceField currencyField;
	}
}
