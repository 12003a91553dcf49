using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace rqo240H {
	internal partial class ExecutorBase {
		/// <summary>The operations by the name a script or an executor calls them.</summary>
		internal static Registry registry = new Registry ();

		/// <summary>
		/// The operations by name: the statement executors the .rsd scripts call, the procedures the .rsb scripts call
		/// and the qb… requests the executors send (qb + verb + object name for the known objects, qb + verb for the
		/// generic ones). Each name gives a new instance of its class; a class of another part shipped beside the
		/// driver is named by its assembly-qualified name. The operations of a provider (the QuickBooks POS module) are
		/// those it registers when its settings class loads.
		/// </summary>
		internal class Registry {
			private static readonly string[] Names = {
				"quickbooksadoDesktopSelect", "rqo220j.bWb",
				"quickbooksadoDesktopInsert", "rqo240H.lan",
				"quickbooksadoDesktopUpdate", "rqo220j.bWR",
				"quickbooksadoDesktopDelete", "rqo220j.biA",
				"CreateReportSchema", "rqo240H.laF",
				"qbReportGeneralSummary", "rqo240H.GeneralSummaryReport", "qbReportGeneralDetail", "rqo240H.GeneralDetailReport", "qbReportAging", "rqo240H.AgingReport",
				"qbReportBudgetSummary", "rqo240H.BudgetSummaryReport", "qbReportJob", "rqo240H.JobReport", "qbReportTime", "rqo240H.TimeReport",
				"qbReportPayrollDetail", "rqo240H.PayrollDetailReport", "qbReportPayrollSummary", "rqo240H.PayrollSummaryReport",
				"qbReportCustomDetail", "rqo240H.CustomDetailReport", "qbReportCustomSummary", "rqo240H.CustomSummaryReport",
				"TestConnection", "rqo240H.GGj",
				"qbAdd", "rqo240H.ObjectAddExecutor",
				"qbUpdate", "rqo240H.GGB",
				"qbDelete", "rqo240H.DeleteEntity",
				"qbGet", "rqo240H.lPG",
				"qbSearchEntities", "rqo240H.SearchEntities",
				// The objects with no search operation of their own in the tree: the generic search (querytype from the script).
				"qbSearchEmployee", "rqo240H.SearchEntities",
				"qbSearchBill", "rqo240H.SearchEntities",
				"qbSearchSalesReceipt", "rqo240H.SearchEntities",
				"qbSearchPurchaseOrder", "rqo240H.SearchEntities",
				"qbSearchSalesOrder", "rqo240H.SearchEntities",
				"qbSearchTimeTracking", "rqo240H.SearchEntities",
				"qbSearchReceivePayment", "rqo240H.SearchEntities",
				"qbSearchJournalEntry", "rqo240H.SearchEntities",
				"qbSearchAccount", "rqo240H.SearchEntities",
				"qbSearchDeposit", "rqo240H.SearchEntities",
				"qbSearchPriceLevel", "rqo240H.SearchEntities",
				"qbSearchItemReceipt", "rqo240H.SearchEntities",
				"qbSearchCharge", "rqo240H.SearchEntities",
				"qbSearchTransaction", "rqo240H.GlM",
				"qbGetTransaction", "rqo240H.GlM",
				"qbGetCompany", "rqo240H.lPR",
				"qbGetCount", "rqo240H.lPh",
				"qbSearchDeletedEntities", "rqo240H.GlG",
				"qbSearchDeletedTransactions", "rqo240H.GlG",
				"qbSearchCustomer", "rqo240H.Gll",
				"qbGetCustomer", "rqo240H.lPe",
				"qbAddCustomer", "rqo240H.QBAddCustomerCmd",
				"qbUpdateCustomer", "rqo240H.GGn",
				"qbDeleteCustomer", "rqo240H.DeleteCustomer",
				"qbSearchVendor", "rqo240H.GlK",
				"qbGetVendor", "rqo240H.lZR",
				"qbAddVendor", "EvdeFen.ODBCm.QB.VendorAdd70",
				"qbUpdateVendor", "rqo240H.Guu",
				"qbDeleteVendor", "rqo240H.lKS",
				"qbAddVendor", "EvdeFen.ODBCm.QB.VendorAdd70",
				"qbAddItem", "EvdeFen.ODBCU.ItemAdd",
				"quickbooksadoDesktopExecuteReport", "rqo150S.DDu",
				"ListMerge", "rqo150S.DrD",
				"qbGetEmployee", "rqo240H.lPa",
				"qbAddEmployee", "rqo240H.lFR",
				"qbUpdateEmployee", "rqo240H.GGD",
				"qbDeleteEmployee", "rqo240H.DeleteEmployee",
				"qbAddAccount", "rqo240H.AccountAddExecutor",
				"qbUpdateAccount", "rqo240H.GGT",
				"qbDeleteAccount", "rqo240H.DeleteAccount",
				"qbSearchItem", "rqo240H.Glh",
				"qbGetItem", "rqo240H.lPM",
				"qbUpdateItem", "rqo240H.GGq",
				"qbDeleteItem", "rqo240H.DeleteItem",
				"qbSearchInvoice", "rqo240H.Glc",
				"qbGetInvoice", "rqo240H.lPq",
				"qbAddInvoice", "rqo240H.lFe",
				"qbUpdateInvoice", "rqo240H.GGF",
				"qbDeleteInvoice", "rqo240H.DeleteInvoice",
				"qbUpdateBill", "rqo240H.GGV",
				"qbGetAccount", "rqo240H.lPu",
				"qbGetBill", "rqo240H.lPB",
				"qbAddBill", "rqo240H.lSS",
				"qbSearchCheck", "rqo240H.GjZ",
				"qbGetCheck", "rqo240H.lPi",
				"qbAddCheck", "App.QuickBooks.CreditCardCredit.AddCheckOperation, AppQuickBooksCreditCardCredit",
				"qbUpdateCheck", "rqo240H.GGc",
				"qbDeleteCheck", "rqo240H.DeleteCheck",
				"qbSearchCreditCardCharge", "rqo240H.Glo",
				"qbGetCreditCardCharge", "rqo240H.lPy",
				"qbAddCreditCardCharge", "rqo240H.lFo",
				"qbUpdateCreditCardCharge", "rqo240H.GGh",
				"qbDeleteCreditCardCharge", "rqo240H.DeleteCreditCardCharge",
				"qbSearchCreditCardCredit", "rqo240H.GlW",
				"qbGetCreditCardCredit", "rqo240H.lPx",
				"qbAddCreditCardCredit", "rqo240H.lFj",
				"qbUpdateCreditCardCredit", "rqo240H.GGy",
				"qbDeleteCreditCardCredit", "rqo240H.DeleteCreditCardCredit",
				"qbSearchCreditMemo", "rqo240H.Glj",
				"qbGetCreditMemo", "rqo240H.lPn",
				"qbAddCreditMemo", "rqo240H.lFG",
				"qbUpdateCreditMemo", "rqo240H.GGx",
				"qbDeleteCreditMemo", "rqo240H.DeleteCreditMemo",
				"qbGetDeposit", "rqo240H.lPD",
				"qbAddDeposit", "rqo240H.QBAddDepositCmd",
				"qbUpdateDeposit", "rqo240H.GGe",
				"qbDeleteDeposit", "rqo240H.DeleteDeposit",
				"qbSearchEstimate", "rqo240H.Gli",
				"qbGetEstimate", "rqo240H.lPS",
				"qbAddEstimate", "rqo240H.lFh",
				"qbUpdateEstimate", "rqo240H.GGa",
				"qbDeleteEstimate", "rqo240H.DeleteEstimate",
				"qbSearchInventoryAdjustment", "rqo240H.GlR",
				"qbGetInventoryAdjustment", "rqo240H.lPF",
				"qbAddInventoryAdjustment", "rqo240H.lFx",
				"qbUpdateInventoryAdjustment", "rqo240H.GGS",
				"qbDeleteInventoryAdjustment", "rqo240H.DeleteInventoryAdjustment",
				"qbGetItemReceipt", "rqo240H.lZo",
				"qbAddItemReceipt", "rqo240H.lFF",
				"qbUpdateItemReceipt", "rqo240H.GGM",
				"qbDeleteItemReceipt", "rqo240H.lKR",
				"qbGetJournalEntry", "rqo240H.lZW",
				"qbAddJournalEntry", "rqo240H.lFM",
				"qbUpdateJournalEntry", "rqo240H.GGK",
				"qbDeleteJournalEntry", "rqo240H.lKc",
				"qbGetPriceLevel", "rqo240H.lZj",
				"qbAddPriceLevel", "rqo240H.lFP",
				"qbUpdatePriceLevel", "rqo240H.GGP",
				"qbDeletePriceLevel", "rqo240H.lKh",
				"qbGetPurchaseOrder", "rqo240H.lZl",
				"qbAddPurchaseOrder", "rqo240H.lqo",
				"qbUpdatePurchaseOrder", "rqo240H.GGZ",
				"qbDeletePurchaseOrder", "rqo240H.lKy",
				"qbGetReceivePayment", "rqo240H.lZu",
				"qbAddReceivePayment", "rqo240H.lqj",
				"qbUpdateReceivePayment", "rqo240H.Guo",
				"qbDeleteReceivePayment", "rqo240H.lKx",
				"qbGetSalesOrder", "rqo240H.lZB",
				"qbAddSalesOrder", "rqo240H.lqG",
				"qbUpdateSalesOrder", "rqo240H.GuW",
				"qbDeleteSalesOrder", "rqo240H.lKn",
				"qbGetSalesReceipt", "rqo240H.lZT",
				"qbAddSalesReceipt", "rqo240H.SalesReceiptAdd",
				"qbUpdateSalesReceipt", "rqo240H.Guj",
				"qbDeleteSalesReceipt", "rqo240H.lKe",
				"qbGetTimeTracking", "rqo240H.lZi",
				"qbAddTimeTracking", "rqo240H.TimeTrackingAdd",
				"qbUpdateTimeTracking", "rqo240H.GuG",
				"qbDeleteTimeTracking", "rqo240H.lKa",
				"qbSearchVendorCredit", "rqo240H.GlP",
				"qbGetVendorCredit", "rqo240H.lZc",
				"qbAddVendorCredit", "rqo240H.lqx",
				"qbUpdateVendorCredit", "rqo240H.GuB",
				"qbDeleteVendorCredit", "rqo240H.lKF",
				"qbSearchBillPaymentCheck", "rqo240H.GjK",
				"qbGetBillPaymentCheck", "rqo240H.lPT",
				"qbAddBillPaymentCheck", "rqo240H.lSq",
				"qbUpdateBillPaymentCheck", "rqo240H.GGi",
				"qbDeleteBillPaymentCheck", "rqo240H.DeleteBillPayment",
				"qbSearchBillPaymentCreditCard", "rqo240H.GjP",
				"qbGetBillPaymentCreditCard", "rqo240H.lPV",
				"qbAddBillPaymentCreditCard", "rqo240H.lSM",
				"qbUpdateBillPaymentCreditCard", "rqo240H.GGR",
				"qbDeleteBillPaymentCreditCard", "rqo240H.DeleteBillPaymentCreditCard",
				"qbGetCharge", "rqo240H.lZV",
				"qbAddCharge", "rqo240H.StatementChargeAdd",
				"qbUpdateCharge", "rqo240H.Gul",
				"qbDeleteCharge", "rqo240H.lKD",
				"qbDeleteBill", "rqo240H.DeleteBill",
				"adoExecuteQuery", "App.QuickBooks.CreditCardCredit.ExecuteQueryProcedure, AppQuickBooksCreditCardCredit",
				"adoExecuteStatement", "App.QuickBooks.CreditCardCredit.ExecuteStatementProcedure, AppQuickBooksCreditCardCredit",
				"adoGetTables", "App.QuickBooks.CreditCardCredit.GetTablesProcedure, AppQuickBooksCreditCardCredit",
				"adoGetTableColumns", "App.QuickBooks.CreditCardCredit.GetTableColumnsProcedure, AppQuickBooksCreditCardCredit",
			};

			/// <summary>The settings classes of the providers shipped beside the driver; loading one registers the provider.</summary>
			private static readonly string[] Providers = { "ADO.NET.QBPOSProviderSettings, dro150A" };
			private bool providersLoaded;
			private List<KeyValuePair<ValueMap<string, Type>, QueryItemFactory>> provided = new List<KeyValuePair<ValueMap<string, Type>, QueryItemFactory>> ();

			/// <summary>Registers a provider: its operations by (upper-case) name and the factory of its query item.</summary>
			public void Register (ValueMap<string, Type> operations, QueryItemFactory queryItems) {
				provided.Add (new KeyValuePair<ValueMap<string, Type>, QueryItemFactory> (operations, queryItems));
			}

			/// <summary>The query item of the provider an operation belongs to, or null.</summary>
			public QueryItem QueryItemFor (Operation operation) {
				foreach (var provider in provided)
					if (provider.Key.ContainsValue (operation.GetType ())) return provider.Value == null ? null : provider.Value.Create ();
				return null;
			}

			private Type Provided (string name) {
				if (!providersLoaded) {
					providersLoaded = true;
					foreach (string settings in Providers) {
						Type type = Type.GetType (settings);
						if (type != null) RuntimeHelpers.RunClassConstructor (type.TypeHandle);
					}
				}
				foreach (var provider in provided) {
					Type type = provider.Key.Get (name.ToUpperInvariant ());
					if (type != null) return type;
				}
				return null;
			}

			private Dictionary<string, string> classes = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

			public Registry () {
				for (int i = 0; i < Names.Length; i += 2) classes [Names [i]] = Names [i + 1];
			}

			/// <summary>A new instance of the named operation; a name or class not known is an error.</summary>
			public Operation Create (string name) {
				string typeName;
				Type type = name == null ? null : classes.TryGetValue (name, out typeName) ? Type.GetType (typeName) : Provided (name);
				if (type == null) throw CodedErrors.Create ("500", "The operation {0} is not known.", name);
				return (Operation) Activator.CreateInstance (type, true);
			}
		}
	}
}
