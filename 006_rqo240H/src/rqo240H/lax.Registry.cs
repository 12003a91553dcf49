using System;
using System.Collections.Generic;

namespace rqo240H {
	internal partial class lax {
		/// <summary>The operations by the name a script or an executor calls them.</summary>
		internal static Registry dif = new Registry ();

		/// <summary>
		/// The operations by name: the statement executors the .rsd scripts call, the procedures the .rsb scripts call
		/// and the qb… requests the executors send (qb + verb + object name for the known objects, qb + verb for the
		/// generic ones). Each name gives a new instance of its class.
		/// </summary>
		internal class Registry {
			private static readonly string[] Names = {
				"quickbooksadoDesktopSelect", "rqo220j.bWb",
				"quickbooksadoDesktopInsert", "rqo240H.lan",
				"quickbooksadoDesktopUpdate", "rqo220j.bWR",
				"quickbooksadoDesktopDelete", "rqo220j.biA",
				"CreateReportSchema", "rqo240H.laF",
				"TestConnection", "rqo240H.GGj",
				"qbAdd", "rqo240H.ObjectAddExecutor",
				"qbUpdate", "rqo240H.GGB",
				"qbDelete", "rqo240H.DeleteEntity",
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
				"qbUpdateVendor", "rqo240H.Guu",
				"qbDeleteVendor", "rqo240H.lKS",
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
				"qbDeleteBill", "rqo240H.DeleteBill",
			};

			private Dictionary<string, string> classes = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

			public Registry () {
				for (int i = 0; i < Names.Length; i += 2) classes [Names [i]] = Names [i + 1];
			}

			/// <summary>A new instance of the named operation; a name or class not known is an error.</summary>
			public MM e (string name) {
				string typeName;
				Type type = name != null && classes.TryGetValue (name, out typeName) ? typeof (Registry).Assembly.GetType (typeName) : null;
				if (type == null) throw Goy.F ("500", "The operation {0} is not known.", name);
				return (MM) Activator.CreateInstance (type, true);
			}
		}
	}
}
