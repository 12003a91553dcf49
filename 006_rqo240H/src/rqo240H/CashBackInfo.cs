using System;

namespace rqo240H
{
	/// <summary>
	/// The cash back part of a deposit (CashBackInfoAdd/Mod, CashBackInfoRet): account, memo and
	/// amount; its TxnLineID is the lead field of QbRefAggregateField.
	/// </summary>
	internal sealed class CashBackInfo : QbRefAggregateField
	{
		private ReferenceField account;
		private StringField memo;
		private AmountField amount;

		internal CashBackInfo(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
			SetBaseName(fieldName);
			SetElementName(xmlName);
		}

		protected internal override void InitializeFields()
		{
			lineId = new StringField(null, "", "LineId", "TxnLineID", 2, 0, 2);
			account = new ReferenceField(null, "", "Account", "AccountRef", 1, 1, 2);
			memo = new StringField(null, "", "Memo", "Memo", 1, 1, 2);
			amount = new AmountField(null, "", "Amount", "Amount", 1, 1, 2);
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[4];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = account;
			((QbFieldGroup)this).o[fieldCount++] = memo;
			((QbFieldGroup)this).o[fieldCount++] = amount;
		}

		/// <summary>The returned element holds the children only: they are parsed under a root of this name.</summary>
		internal override void SetText(string value)
		{
			base.SetText(value.Length == 0 ? value : "<" + GetXmlName() + ">" + value + "</" + GetXmlName() + ">");
		}

		public string AccountId() { return account.GetListId(); }
		public void AccountId(string value) { account.SetListId(value); }
		public string AccountName() { return account.GetFullName(); }
		public void AccountName(string value) { account.SetFullName(value); }
		public string Memo() { return memo.GetValue(); }
		public void Memo(string value) { memo.ChangeValue(value); }
		public string Amount() { return amount.GetValue(); }
		public void Amount(string value) { amount.ChangeValue(value); }
	}
}
