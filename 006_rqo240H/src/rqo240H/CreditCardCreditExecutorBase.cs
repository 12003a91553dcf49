namespace rqo240H {
	/// <summary>
	/// The base of the CreditCardCredit operations (written from its callers lFj, lPx, GGy, GlW and
	/// DeleteCreditCardCredit, and the CreditCardCredits table): the CreditCardCharge base CreditCardChargeExecutorBase under the names these
	/// callers use: u sets the fields, l adds, w gets by id, N updates, F deletes, G (CreditCardChargeExecutorBase's) sets custom fields,
	/// V and A write the row.
	/// </summary>
	internal class CreditCardCreditExecutorBase : CreditCardChargeExecutorBase {

		protected internal void u(llT context, lMy credit) {
			V(context, (lMj)credit);
		}

		protected internal void l(llT context, lMy credit) {
			C(context, credit);
		}

		protected internal void w(llT context, lMy credit, string id) {
			M(context, credit, id);
		}

		protected internal void N(llT context, lMy credit) {
			p(context, credit);
		}

		protected internal void F(llT context, lMy credit) {
			M(context, credit);
		}

		protected internal void V(llT context, lMy credit) {
			b(context, credit);
		}

		protected internal void A(llT context, lMy credit, string rowsNext, lTq<string> elements) {
			p(context, credit, rowsNext, elements);
		}
	}
}
