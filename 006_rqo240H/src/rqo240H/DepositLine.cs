using System;

namespace rqo240H
{
	/// <summary>
	/// One line of a deposit (DepositLine), written from its wrapper DepositWrapperBase: a received payment (its
	/// TxnID and line) or an entity, account, memo, check number, payment method, class and amount;
	/// its TxnLineID is the lead field of QbRefAggregateField.
	/// </summary>
	internal sealed class DepositLine : QbRefAggregateField, ICloneable
	{
		private StringField txnType;
		private StringField refTxnId;
		private StringField paymentTxnId;
		private StringField paymentTxnLineId;
		private ReferenceField entity;
		private ReferenceField account;
		private StringField memo;
		private StringField checkNumber;
		private ReferenceField paymentMethod;
		private ReferenceField classRef;
		private AmountField amount;

		public DepositLine()
		{
			V("DepositLine", 1, 1, 2);
		}

		/// <summary>
		/// Keeps the raw data after parsing, in W.
		/// </summary>
		public DepositLine(string data)
		{
			V("DepositLine", 1, 1, 2);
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
			txnType = new StringField(null, "", "TxnType", "TxnType", 2, 2, 0);
			refTxnId = new StringField(null, "", "RefTxnId", "TxnID", 2, 2, 0);
			paymentTxnId = new StringField(null, "", "PaymentTxnId", "PaymentTxnID", 1, 1, 2);
			paymentTxnLineId = new StringField(null, "", "PaymentTxnLineId", "PaymentTxnLineID", 1, 1, 2);
			entity = new ReferenceField(null, "", "Entity", "EntityRef", 1, 1, 2);
			account = new ReferenceField(null, "", "Account", "AccountRef", 1, 1, 2);
			memo = new StringField(null, "", "Memo", "Memo", 1, 1, 2);
			checkNumber = new StringField(null, "", "CheckNumber", "CheckNumber", 1, 1, 2);
			paymentMethod = new ReferenceField(null, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
			classRef = new ReferenceField(null, "", "Class", "ClassRef", 1, 1, 2);
			amount = new AmountField(null, "", "Amount", "Amount", 1, 1, 2);
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[12];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = txnType;
			((QbFieldGroup)this).o[fieldCount++] = refTxnId;
			((QbFieldGroup)this).o[fieldCount++] = paymentTxnId;
			((QbFieldGroup)this).o[fieldCount++] = paymentTxnLineId;
			((QbFieldGroup)this).o[fieldCount++] = entity;
			((QbFieldGroup)this).o[fieldCount++] = account;
			((QbFieldGroup)this).o[fieldCount++] = memo;
			((QbFieldGroup)this).o[fieldCount++] = checkNumber;
			((QbFieldGroup)this).o[fieldCount++] = paymentMethod;
			((QbFieldGroup)this).o[fieldCount++] = classRef;
			((QbFieldGroup)this).o[fieldCount++] = amount;
		}

		/// <summary>The type of the transaction the line refers to (read only).</summary>
		public string TxnType() { return txnType.GetValue(); }
		public string O() { return account.GetListId(); }
		public void x(string value) { account.SetListId(value); }
		public new string T() { return account.GetFullName(); }
		public void l(string value) { account.SetFullName(value); }
		public string GetAmount() { return amount.GetValue(); }
		public void SetAmount(string value) { amount.ChangeValue(value); }
		public string GetCheckNumber() { return checkNumber.GetValue(); }
		public void SetCheckNumber(string value) { checkNumber.ChangeValue(value); }
		public string GetClassId() { return classRef.GetListId(); }
		public new void N(string value) { classRef.SetListId(value); }
		public string GetClassName() { return classRef.GetFullName(); }
		public void s(string value) { classRef.SetFullName(value); }
		public string x() { return entity.GetListId(); }
		public new void p(string value) { entity.SetListId(value); }
		public string i() { return entity.GetFullName(); }
		public void y(string value) { entity.SetFullName(value); }
		public string G() { return memo.GetValue(); }
		public void SetMemo(string value) { memo.ChangeValue(value); }
		public string GetPaymentTxnId() { return paymentTxnId.GetValue(); }
		public void SetPaymentTxnId(string value) { paymentTxnId.ChangeValue(value); }
		public string GetPaymentTxnLineId() { return paymentTxnLineId.GetValue(); }
		public void SetPaymentTxnLineId(string value) { paymentTxnLineId.ChangeValue(value); }
		public string F() { return paymentMethod.GetListId(); }
		public void J(string value) { paymentMethod.SetListId(value); }
		public string K() { return paymentMethod.GetFullName(); }
		public new void G(string value) { paymentMethod.SetFullName(value); }
		public string GetRefTxnId() { return refTxnId.GetValue(); }
	}
}
