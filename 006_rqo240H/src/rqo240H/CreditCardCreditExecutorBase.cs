namespace rqo240H {
	/// <summary>
	/// The base of the CreditCardCredit operations (written from its callers lFj, lPx, GGy, GlW and
	/// DeleteCreditCardCredit, and the CreditCardCredits table): the CreditCardCharge base CreditCardChargeExecutorBase under the names these
	/// callers use: u sets the fields, l adds, w gets by id, N updates, F deletes, G (CreditCardChargeExecutorBase's) sets custom fields,
	/// V and A write the row.
	/// </summary>
	internal class CreditCardCreditExecutorBase : CreditCardChargeExecutorBase {

		protected internal void u(OperationContext context, CreditCardCreditWrapper credit) {
			V(context, (CreditCardChargeWrapper)credit);
		}

		protected internal void l(OperationContext context, CreditCardCreditWrapper credit) {
			C(context, credit);
		}

		protected internal void w(OperationContext context, CreditCardCreditWrapper credit, string id) {
			M(context, credit, id);
		}

		protected internal void N(OperationContext context, CreditCardCreditWrapper credit) {
			p(context, credit);
		}

		protected internal void F(OperationContext context, CreditCardCreditWrapper credit) {
			M(context, credit);
		}

		protected internal void V(OperationContext context, CreditCardCreditWrapper credit) {
			b(context, credit);
		}

		protected internal void A(OperationContext context, CreditCardCreditWrapper credit, string rowsNext, SimpleList<string> elements) {
			p(context, credit, rowsNext, elements);
		}
	}
}
