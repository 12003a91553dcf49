using System;

namespace rqo240H {
	/// <summary>
	/// The CreditCardCredit wrapper (entity CreditCardCredit): the CreditCardCharge wrapper CreditCardChargeWrapper over the other entity, with b/p
	/// counting the item and expense lines.
	/// </summary>
	internal class CreditCardCreditWrapper : CreditCardChargeWrapper {

		public CreditCardCreditWrapper() {
		}

		public CreditCardCreditWrapper(OperationContext settings) {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		protected override CardTxnBase Create() {
			return new CreditCardCredit(this, this);
		}

		public int b() {
			return ItemLineCount();
		}

		public int p() {
			return ExpenseLineCount();
		}
	}
}
