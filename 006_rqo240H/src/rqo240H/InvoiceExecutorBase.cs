using System.Globalization;

namespace rqo240H {
	/// <summary>
	/// The base of the Invoice operations (add, get, search, update, delete): l copies the header inputs to the invoice
	/// and G its line inputs (itemname#/itemid#, itemdescription#, itemquantity#, itemrate#, itemamount#; only inputs
	/// that are given; by item_behavior#: UPDATE changes, DELETE removes the line itemlineid# names, another adds a
	/// line, on a change (Hg() 1) a new one, TxnLineID -1, as lSy.LineAt reads them), T/i/V send the add/update/
	/// delete, G(id) gets one, u writes the custom fields of the response, l(culture) writes the invoice as a row (its
	/// lines and linked transactions also as lSy.Lines writes them).
	/// </summary>
	internal class InvoiceExecutorBase : lSy {

		protected internal void l(llT request, lZx invoice) {
			if (request.Wo("referencenumber") != null) {
				invoice.SetRefNumber(request.Wo("referencenumber"));
			}
			if (w(request.Wo("date"))) {
				invoice.SetDate(y(request.Wo("date")));
			}
			if (w(request.Wo("duedate"))) {
				invoice.SetDueDate(y(request.Wo("duedate")));
			}
			if (request.Wo("memo") != null) {
				invoice.SetMemo(request.Wo("memo"));
			}
			if (request.Wo("ponumber") != null) {
				invoice.SetPONumber(request.Wo("ponumber"));
			}
			if (w(request.Wo("terms"))) {
				invoice.SetTerms(request.Wo("terms"));
			}
		}

		protected internal void G(llT request, lZx invoice) {
			for (int n = 0; n < LineCount(request, "itemname", "itemid", "item_behavior"); n++) {
				int at = LineAt(request, "item_behavior", "itemlineid", n, invoice.bH(), i => invoice.Line(i) == null ? null : ((Gqj) invoice.Line(i)).D(), invoice.RemoveLine, () => invoice.AddLine(), (i, value) => invoice.Line(i).N(value));
				if (at < 0) {
					continue;
				}
				GKo line = invoice.Line(at);
				if (w(request.ag("itemname", n))) {
					line.F(request.ag("itemname", n));
				}
				if (w(request.ag("itemid", n))) {
					line.A(request.ag("itemid", n));
				}
				if (w(request.ag("itemdescription", n))) {
					line.h(request.ag("itemdescription", n));
				}
				if (w(request.ag("itemquantity", n))) {
					line.b(request.ag("itemquantity", n));
				}
				if (w(request.ag("itemrate", n))) {
					line.Xg(request.ag("itemrate", n));
				}
				if (w(request.ag("itemamount", n))) {
					line.y(request.ag("itemamount", n));
				}
			}
		}

		protected internal void G(llT request, lZx invoice, string id) {
			invoice.GetById(id);
			lay.Ij(invoice, request, null);
		}

		protected internal void T(llT request, lZx invoice) {
			invoice.Add();
			lay.Ij(invoice, request, null);
		}

		protected internal void i(llT request, lZx invoice) {
			invoice.Update();
			lay.Ij(invoice, request, null);
		}

		protected internal void V(llT request, lZx invoice) {
			invoice.Delete();
			lay.Ij(invoice, request, null);
		}

		protected internal void u(llT request, lZx invoice) {
			F(request, invoice.HX());
		}

		protected internal void l(llT request, lZx invoice, CultureInfo culture) {
			l(request, invoice, "", new lTq<string>(), culture);
		}

		/// <summary>
		/// Writes the invoice as one row, its lines as itemlineid#, itemname#, itemid#, itemdescription#, itemquantity#,
		/// itemrate#, itemamount#; amounts in the culture given. A non-empty next gives rows@next.
		/// </summary>
		protected internal void l(llT request, lZx invoice, string next, lTq<string> columns, CultureInfo culture) {
			request.aZ("id", invoice.GetId());
			request.aZ("editsequence", invoice.GetEditSequence());
			request.aZ("timecreated", invoice.GetTimeCreated());
			request.aZ("timemodified", invoice.GetTimeModified());
			request.aZ("referencenumber", invoice.GetRefNumber());
			request.aZ("date", invoice.GetDate());
			request.aZ("memo", invoice.GetMemo());
			request.aZ("customername", invoice.GetCustomerName());
			request.aZ("customerid", invoice.GetCustomerId());
			request.aZ("duedate", invoice.GetDueDate());
			request.aZ("ponumber", invoice.GetPONumber());
			request.aZ("subtotal", Amount(invoice.GetSubtotal(), culture));
			request.aZ("balanceremaining", Amount(invoice.GetBalanceRemaining(), culture));
			request.aZ("ispaid", invoice.GetIsPaid() ? "true" : "false");
			for (int n = 0; n < invoice.bH(); n++) {
				GKo line = invoice.Line(n);
				if (line == null) {
					continue;
				}
				request.jW("itemlineid", ((Gqj) line).D(), n);
				request.jW("itemname", ((Gql) line).i(), n);
				request.jW("itemid", line.N(), n);
				request.jW("itemdescription", line.A(), n);
				request.jW("itemquantity", ((Gql) line).y(), n);
				request.jW("itemrate", line.i(), n);
				request.jW("itemamount", Amount(line.Q(), culture), n);
			}
			Lines(request, invoice.HX());
			if (!Ro.bo(next)) {
				request.aZ("rows@next", next);
			}
			request.SY();
		}

		private static string Amount(string value, CultureInfo culture) {
			double amount;
			return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out amount) ? amount.ToString("0.00", culture) : value;
		}
	}
}
