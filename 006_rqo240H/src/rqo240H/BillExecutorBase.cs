namespace rqo240H {
	/// <summary>
	/// The base of the Bill operations (add, get, update, delete): F copies the inputs to the bill (vendor, AP account,
	/// date, due date, reference number, memo, terms, the item lines itemname#/itemid#/itemdescription#/itemquantity#/
	/// itemcost#/itemamount# and the expense lines expenseaccount#/expenseaccountid#/expenseamount#/expensememo#; only
	/// inputs that are given; each line added, or changed or removed by item_behavior#/expensebehavior# as OperationBase.LineAt
	/// reads them), O/A/w send the add/update/delete, G gets one by ID, K writes the custom fields of the response, y
	/// writes the bill as a row (with its lines as OperationBase.Lines writes them).
	/// </summary>
	internal class BillExecutorBase : OperationBase {

		protected internal void F(OperationContext request, BillWrapper bill) {
			if (IsGiven(request.GetInput("vendorname"))) {
				bill.aQ(request.GetInput("vendorname"));
			}
			if (IsGiven(request.GetInput("vendorid"))) {
				bill.aJ(request.GetInput("vendorid"));
			}
			if (IsGiven(request.GetInput("apaccountname"))) {
				bill.M(request.GetInput("apaccountname"));
			}
			if (IsGiven(request.GetInput("apaccountid"))) {
				bill.i(request.GetInput("apaccountid"));
			}
			if (IsGiven(request.GetInput("date"))) {
				bill.ab(FormatDate(request.GetInput("date")));
			}
			if (IsGiven(request.GetInput("duedate"))) {
				bill.e(FormatDate(request.GetInput("duedate")));
			}
			if (request.GetInput("referencenumber") != null) {
				bill.ae(request.GetInput("referencenumber"));
			}
			if (request.GetInput("memo") != null) {
				bill.aM(request.GetInput("memo"));
			}
			if (IsGiven(request.GetInput("terms"))) {
				bill.ah(request.GetInput("terms"));
			}
			for (int n = 0; n < LineCount(request, "itemname", "itemid", "item_behavior"); n++) {
				int line = LineAt(request, "item_behavior", "itemlineid", n, bill.G(), bill.Mk, bill.MM, bill.u, bill.gf);
				if (line < 0) {
					continue;
				}
				if (IsGiven(request.GetInputAt("itemname", n))) {
					bill.go(line, request.GetInputAt("itemname", n));
				}
				if (IsGiven(request.GetInputAt("itemid", n))) {
					bill.gr(line, request.GetInputAt("itemid", n));
				}
				if (IsGiven(request.GetInputAt("itemdescription", n))) {
					bill.ge(line, request.GetInputAt("itemdescription", n));
				}
				if (IsGiven(request.GetInputAt("itemquantity", n))) {
					bill.gN(line, request.GetInputAt("itemquantity", n));
				}
				if (IsGiven(request.GetInputAt("itemcost", n))) {
					bill.gT(line, request.GetInputAt("itemcost", n));
				}
				if (IsGiven(request.GetInputAt("itemamount", n))) {
					bill.gg(line, request.GetInputAt("itemamount", n));
				}
			}
			for (int n = 0; n < LineCount(request, "expenseaccount", "expenseaccountid", "expensebehavior"); n++) {
				int line = LineAt(request, "expensebehavior", "expenselineid", n, bill.F(), bill.G, bill.y, bill.l, bill.y);
				if (line < 0) {
					continue;
				}
				if (IsGiven(request.GetInputAt("expenseaccount", n))) {
					bill.J(line, request.GetInputAt("expenseaccount", n));
				}
				if (IsGiven(request.GetInputAt("expenseaccountid", n))) {
					bill.i(line, request.GetInputAt("expenseaccountid", n));
				}
				if (IsGiven(request.GetInputAt("expenseamount", n))) {
					bill.T(line, request.GetInputAt("expenseamount", n));
				}
				if (IsGiven(request.GetInputAt("expensememo", n))) {
					bill.V(line, request.GetInputAt("expensememo", n));
				}
			}
		}

		protected internal void O(OperationContext request, BillWrapper bill) {
			bill.Dc();
			ExchangeSteps.AfterExchange(bill, request, null);
		}

		protected internal void A(OperationContext request, BillWrapper bill) {
			bill.Dn();
			ExchangeSteps.AfterExchange(bill, request, null);
		}

		protected internal void w(OperationContext request, BillWrapper bill) {
			bill.DQ();
			ExchangeSteps.AfterExchange(bill, request, null);
		}

		protected internal void G(OperationContext request, BillWrapper bill, string id) {
			bill.ap(id);
			ExchangeSteps.AfterExchange(bill, request, null);
		}

		protected internal void K(OperationContext request, BillWrapper bill) {
			WriteCustomFields(request, bill.HX());
		}

		/// <summary>
		/// Writes the bill as one row, its expense lines as expenselineid#, expenseaccount#, expenseaccountid#,
		/// expenseamount#, expensememo#; a bill QuickBooks answered with no match (no ID) writes no row.
		/// </summary>
		protected internal void y(OperationContext request, BillWrapper bill) {
			if (TextHelper.IsEmpty(bill.Dy())) return;
			request.SetValue("id", bill.Dy());
			request.SetValue("referencenumber", bill.DH());
			request.SetValue("date", bill.Ds());
			request.SetValue("memo", bill.z());
			request.SetValue("vendorname", bill.Dt());
			request.SetValue("vendorid", bill.Do());
			request.SetValue("duedate", bill.s());
			request.SetValue("amountdue", bill.D());
			request.SetValue("ispaid", bill.w() ? "true" : "false");
			for (int n = 0; n < bill.F(); n++) {
				request.SetValueAt("expenselineid", bill.G(n), n);
				request.SetValueAt("expenseaccount", bill.b(n), n);
				request.SetValueAt("expenseaccountid", bill.h(n), n);
				request.SetValueAt("expenseamount", bill.J(n), n);
				request.SetValueAt("expensememo", bill.D(n), n);
			}
			WriteRecord(request, bill.HX());
			Lines(request, bill.HX());
			request.EndRow();
		}
	}
}
