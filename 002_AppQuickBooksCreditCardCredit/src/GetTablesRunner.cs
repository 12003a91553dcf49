/*
 * Adds no members; it runs exactly as GetTablesProcedure.
 */
namespace App.QuickBooks.CreditCardCredit {
	internal class GetTablesRunner : GetTablesProcedure {
	}
}
