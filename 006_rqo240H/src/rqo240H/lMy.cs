using System;

namespace rqo240H {
	/// <summary>
	/// The CreditCardCredit wrapper (entity CreditCardCredit): the CreditCardCharge wrapper lMj over the other entity, with b/p
	/// counting the item and expense lines.
	/// </summary>
	internal class lMy : lMj {

		public lMy() {
		}

		public lMy(OperationContext settings) {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		protected override CardTxnBase Create() {
			return new CreditCardCredit(this, this);
		}

		public int b() {
			return x();
		}

		public int p() {
			return K();
		}
	}
}
