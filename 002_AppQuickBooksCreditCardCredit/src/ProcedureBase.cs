/*
 * Base for procedures; Open does nothing unless a subclass overrides it.
 */
namespace App.QuickBooks.CreditCardCredit {
	internal class ProcedureBase {
		public virtual void Open(DataConnection connection) {
		}
	}
}
