using System.Globalization;

namespace rqo240H {
	/// <summary>
	/// The base of the Invoice operations (add, get, search, update, delete): l copies the header inputs to the invoice
	/// and G its line inputs (itemname#/itemid#, itemdescription#, itemquantity#, itemrate#, itemamount#; only inputs
	/// that are given; by item_behavior#: UPDATE changes, DELETE removes the line itemlineid# names, another adds a
	/// line, on a change (Hg() 1) a new one, TxnLineID -1, as OperationBase.LineAt reads them), T/i/V send the add/update/
	/// delete, G(id) gets one, u writes the custom fields of the response, l(culture) writes the invoice as a row (its
	/// lines and linked transactions also as OperationBase.Lines writes them).
	/// </summary>
	internal class InvoiceExecutorBase : OperationBase {

		protected internal void l(OperationContext request, InvoiceWrapper invoice) {
			if (request.GetInput("referencenumber") != null) {
				invoice.SetRefNumber(request.GetInput("referencenumber"));
			}
			if (IsGiven(request.GetInput("date"))) {
				invoice.SetDate(FormatDate(request.GetInput("date")));
			}
			if (IsGiven(request.GetInput("duedate"))) {
				invoice.SetDueDate(FormatDate(request.GetInput("duedate")));
			}
			if (request.GetInput("memo") != null) {
				invoice.SetMemo(request.GetInput("memo"));
			}
			if (request.GetInput("ponumber") != null) {
				invoice.SetPONumber(request.GetInput("ponumber"));
			}
			if (IsGiven(request.GetInput("terms"))) {
				invoice.SetTerms(request.GetInput("terms"));
			}
		}

		protected internal void G(OperationContext request, InvoiceWrapper invoice) {
			for (int n = 0; n < LineCount(request, "itemname", "itemid", "item_behavior"); n++) {
				int at = LineAt(request, "item_behavior", "itemlineid", n, invoice.LineCount(), i => invoice.Line(i) == null ? null : ((QbRefAggregateField) invoice.Line(i)).GetLineId(), invoice.RemoveLine, () => invoice.AddLine(), (i, value) => invoice.Line(i).SetLineId(value));
				if (at < 0) {
					continue;
				}
				InvoiceLine line = invoice.Line(at);
				if (IsGiven(request.GetInputAt("itemname", n))) {
					line.F(request.GetInputAt("itemname", n));
				}
				if (IsGiven(request.GetInputAt("itemid", n))) {
					line.SetOther2(request.GetInputAt("itemid", n));
				}
				if (IsGiven(request.GetInputAt("itemdescription", n))) {
					line.h(request.GetInputAt("itemdescription", n));
				}
				if (IsGiven(request.GetInputAt("itemquantity", n))) {
					line.b(request.GetInputAt("itemquantity", n));
				}
				if (IsGiven(request.GetInputAt("itemrate", n))) {
					line.SetRate(request.GetInputAt("itemrate", n));
				}
				if (IsGiven(request.GetInputAt("itemamount", n))) {
					line.SetOther1(request.GetInputAt("itemamount", n));
				}
			}
		}

		protected internal void G(OperationContext request, InvoiceWrapper invoice, string id) {
			invoice.GetById(id);
			ExchangeSteps.AfterExchange(invoice, request, null);
		}

		protected internal void T(OperationContext request, InvoiceWrapper invoice) {
			invoice.Add();
			ExchangeSteps.AfterExchange(invoice, request, null);
		}

		protected internal void i(OperationContext request, InvoiceWrapper invoice) {
			invoice.Update();
			ExchangeSteps.AfterExchange(invoice, request, null);
		}

		protected internal void V(OperationContext request, InvoiceWrapper invoice) {
			invoice.Delete();
			ExchangeSteps.AfterExchange(invoice, request, null);
		}

		protected internal void u(OperationContext request, InvoiceWrapper invoice) {
			WriteCustomFields(request, invoice.HX());
		}

		protected internal void l(OperationContext request, InvoiceWrapper invoice, CultureInfo culture) {
			l(request, invoice, "", new SimpleList<string>(), culture);
		}

		/// <summary>
		/// Writes the invoice as one row, its lines as itemlineid#, itemname#, itemid#, itemdescription#, itemquantity#,
		/// itemrate#, itemamount#; amounts in the culture given. A non-empty next gives rows@next.
		/// </summary>
		protected internal void l(OperationContext request, InvoiceWrapper invoice, string next, SimpleList<string> columns, CultureInfo culture) {
			request.SetValue("id", invoice.GetId());
			request.SetValue("editsequence", invoice.GetEditSequence());
			request.SetValue("timecreated", invoice.GetTimeCreated());
			request.SetValue("timemodified", invoice.GetTimeModified());
			request.SetValue("referencenumber", invoice.GetRefNumber());
			request.SetValue("date", invoice.GetDate());
			request.SetValue("memo", invoice.GetMemo());
			request.SetValue("customername", invoice.GetCustomerName());
			request.SetValue("customerid", invoice.GetCustomerId());
			request.SetValue("duedate", invoice.GetDueDate());
			request.SetValue("ponumber", invoice.GetPONumber());
			request.SetValue("subtotal", Amount(invoice.GetSubtotal(), culture));
			request.SetValue("balanceremaining", Amount(invoice.GetBalanceRemaining(), culture));
			request.SetValue("ispaid", invoice.GetIsPaid() ? "true" : "false");
			for (int n = 0; n < invoice.LineCount(); n++) {
				InvoiceLine line = invoice.Line(n);
				if (line == null) {
					continue;
				}
				request.SetValueAt("itemlineid", ((QbRefAggregateField) line).GetLineId(), n);
				request.SetValueAt("itemname", ((ItemLine) line).i(), n);
				request.SetValueAt("itemid", line.GetItemId(), n);
				request.SetValueAt("itemdescription", line.A(), n);
				request.SetValueAt("itemquantity", ((ItemLine) line).y(), n);
				request.SetValueAt("itemrate", line.GetRate(), n);
				request.SetValueAt("itemamount", Amount(line.Q(), culture), n);
			}
			Lines(request, invoice.HX());
			if (!TextHelper.IsEmpty(next)) {
				request.SetValue("rows@next", next);
			}
			request.EndRow();
		}

		private static string Amount(string value, CultureInfo culture) {
			double amount;
			return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out amount) ? amount.ToString("0.00", culture) : value;
		}
	}
}
