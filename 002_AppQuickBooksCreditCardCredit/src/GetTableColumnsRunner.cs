/*
 * Adds no members; it runs exactly as GetTableColumnsProcedure.
 */
namespace App.QuickBooks.CreditCardCredit {
	internal class GetTableColumnsRunner : GetTableColumnsProcedure {
	}
}
