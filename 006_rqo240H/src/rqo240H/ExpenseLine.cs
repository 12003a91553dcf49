using System;

namespace rqo240H
{
	/// <summary>
	/// One expense line of a transaction (ExpenseLine): account, amount, memo, customer, class,
	/// sales tax code and billable status; its TxnLineID is the lead field of QbRefAggregateField.
	/// </summary>
	internal sealed class ExpenseLine : QbRefAggregateField, ICloneable
	{
		private ReferenceField account;
		private AmountField amount;
		private StringField memo;
		private ReferenceField customer;
		private ReferenceField classRef;
		private ReferenceField salesTaxCode;
		private EnumField billableStatus;

		public ExpenseLine()
		{
			V("ExpenseLine", 1, 1, 2);
		}

		/// <summary>
		/// Keeps the raw data after parsing, in W.
		/// </summary>
		public ExpenseLine(string data)
		{
			V("ExpenseLine", 1, 1, 2);
			SetText(data);
			((QbAggregateField)this).W = data;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		protected internal override void InitializeFields()
		{
			lineId = new StringField(null, "", "LineId", "TxnLineID", 2, 0, 2);
			account = new ReferenceField(null, "", "Account", "AccountRef", 1, 1, 2);
			amount = new AmountField(null, "", "Amount", "Amount", 1, 1, 2);
			memo = new StringField(null, "", "Memo", "Memo", 1, 1, 2);
			customer = new ReferenceField(null, "", "Customer", "CustomerRef", 1, 1, 2);
			classRef = new ReferenceField(null, "", "Class", "ClassRef", 1, 1, 2);
			salesTaxCode = new ReferenceField(null, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
			billableStatus = new EnumField(null, 0, "BillableStatus", "BillableStatus", 1, 1, 2, 3);
			salesTaxCode.h("6.0");
			billableStatus.h("2.0");
			billableStatus.e(false);
			billableStatus.F("Billable", 1);
			billableStatus.F("NotBillable", 2);
			billableStatus.F("HasBeenBilled", 3);
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[8];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = account;
			((QbFieldGroup)this).o[fieldCount++] = amount;
			((QbFieldGroup)this).o[fieldCount++] = memo;
			((QbFieldGroup)this).o[fieldCount++] = customer;
			((QbFieldGroup)this).o[fieldCount++] = classRef;
			((QbFieldGroup)this).o[fieldCount++] = salesTaxCode;
			((QbFieldGroup)this).o[fieldCount++] = billableStatus;
		}

		public string x() { return account.GetListId(); }
		public void V(string value) { account.SetListId(value); }
		public string s() { return account.GetFullName(); }
		public void b(string value) { account.SetFullName(value); }
		public string GetAmount() { return amount.GetValue(); }
		public void SetAmount(string value) { amount.ChangeValue(value); }
		public int GetBillableStatus() { return billableStatus.GetValue(); }
		public void SetBillableStatus(int value) { billableStatus.gc(value); }
		public string GetClassId() { return classRef.GetListId(); }
		public void SetClassId(string value) { classRef.SetListId(value); }
		public string GetClassName() { return classRef.GetFullName(); }
		public new void N(string value) { classRef.SetFullName(value); }
		public string J() { return customer.GetListId(); }
		public void l(string value) { customer.SetListId(value); }
		public string y() { return customer.GetFullName(); }
		public void M(string value) { customer.SetFullName(value); }
		public new string V() { return memo.GetValue(); }
		public void s(string value) { memo.ChangeValue(value); }
		public string h() { return salesTaxCode.GetListId(); }
		public void e(string value) { salesTaxCode.SetListId(value); }
		public string z() { return salesTaxCode.GetFullName(); }
		public void D(string value) { salesTaxCode.SetFullName(value); }
	}
}
