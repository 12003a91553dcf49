using System;

namespace rqo240H
{
	/// <summary>
	/// One line of a journal entry (written from its wrapper JournalEntryWrapperBase): a debit (type 0) or credit (type 1)
	/// line with account, amount, memo, entity, class, sales tax item and billable status; its
	/// TxnLineID is the lead field of QbRefAggregateField. Added as JournalDebitLine/JournalCreditLine, changed as
	/// JournalLineMod with its JournalLineType.
	/// </summary>
	internal sealed class JournalLine : QbRefAggregateField, ICloneable
	{
		private EnumField lineType;
		private ReferenceField account;
		private AmountField amount;
		private StringField memo;
		private ReferenceField entity;
		private ReferenceField classRef;
		private ReferenceField salesTaxItem;
		private EnumField billableStatus;

		public JournalLine()
		{
			V("JournalLine", 1, 1, 2);
		}

		/// <summary>
		/// Keeps the raw data after parsing, in W; a JournalCreditLine element gives type 1.
		/// </summary>
		public JournalLine(string data)
		{
			V("JournalLine", 1, 1, 2);
			SetText(data);
			((QbAggregateField)this).W = data;
			lineType.p(data.StartsWith("<JournalCreditLine", StringComparison.Ordinal) ? 1 : 0);
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		protected internal override void InitializeFields()
		{
			lineId = new StringField(null, "", "LineId", "TxnLineID", 2, 0, 2);
			lineType = new EnumField(null, -1, "JournalLineType", "JournalLineType", 2, 1, 2, 1);
			lineType.F("Debit", 0);
			lineType.F("Credit", 1);
			account = new ReferenceField(null, "", "Account", "AccountRef", 1, 1, 2);
			amount = new AmountField(null, "", "Amount", "Amount", 1, 1, 2);
			memo = new StringField(null, "", "Memo", "Memo", 1, 1, 2);
			entity = new ReferenceField(null, "", "Entity", "EntityRef", 1, 1, 2);
			classRef = new ReferenceField(null, "", "Class", "ClassRef", 1, 1, 2);
			salesTaxItem = new ReferenceField(null, "", "ItemSalesTax", "ItemSalesTaxRef", 1, 1, 2);
			billableStatus = new EnumField(null, 0, "BillableStatus", "BillableStatus", 1, 1, 2, 3);
			billableStatus.h("2.0");
			billableStatus.e(false);
			billableStatus.F("Billable", 1);
			billableStatus.F("NotBillable", 2);
			billableStatus.F("HasBeenBilled", 3);
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[9];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = lineType;
			((QbFieldGroup)this).o[fieldCount++] = account;
			((QbFieldGroup)this).o[fieldCount++] = amount;
			((QbFieldGroup)this).o[fieldCount++] = memo;
			((QbFieldGroup)this).o[fieldCount++] = entity;
			((QbFieldGroup)this).o[fieldCount++] = classRef;
			((QbFieldGroup)this).o[fieldCount++] = salesTaxItem;
			((QbFieldGroup)this).o[fieldCount++] = billableStatus;
		}

		/// <summary>An added line is a JournalDebitLine or JournalCreditLine element.</summary>
		public override string GetAddOpenTag()
		{
			return "<Journal" + (lineType.GetValue() == 1 ? "Credit" : "Debit") + "Line>";
		}

		public override string GetAddCloseTag()
		{
			return "</Journal" + (lineType.GetValue() == 1 ? "Credit" : "Debit") + "Line>";
		}

		public string e() { return account.GetListId(); }
		public void y(string value) { account.SetListId(value); }
		public string F() { return account.GetFullName(); }
		public new void D(string value) { account.SetFullName(value); }
		public string GetAmount() { return amount.GetValue(); }
		public void SetAmount(string value) { amount.ChangeValue(value); }
		public int GetBillableStatus() { return billableStatus.GetValue(); }
		public void SetBillableStatus(int value) { billableStatus.gc(value); }
		public string GetClassId() { return classRef.GetListId(); }
		public new void V(string value) { classRef.SetListId(value); }
		public string GetClassName() { return classRef.GetFullName(); }
		public void SetClassName(string value) { classRef.SetFullName(value); }
		public string O() { return entity.GetListId(); }
		public void l(string value) { entity.SetListId(value); }
		public string y() { return entity.GetFullName(); }
		public void Q(string value) { entity.SetFullName(value); }
		public int GetLineType() { return lineType.GetValue(); }
		public void SetLineType(int value) { lineType.gc(value); }
		public string GetMemo() { return memo.GetValue(); }
		public void s(string value) { memo.ChangeValue(value); }
		public string G() { return salesTaxItem.GetListId(); }
		public void x(string value) { salesTaxItem.SetListId(value); }
		public string s() { return salesTaxItem.GetFullName(); }
		public new void u(string value) { salesTaxItem.SetFullName(value); }
	}
}
