namespace rqo240H {
	/// <summary>
	/// The base of the Check operations (add, get, search, update, delete): N copies the inputs to the check (payee,
	/// account, date, reference number, memo, address, to-be-printed, the item lines itemname#/itemid#/
	/// itemdescription#/itemquantity#/itemcost#/itemamount# and the expense lines expenseaccount#/expenseaccountid#/
	/// expenseamount#/expensememo#; only inputs that are given; each line added, or changed or removed by
	/// item_behavior#/expensebehavior# as OperationBase.LineAt reads them), V/u/i send the add/update/delete, D gets one by ID,
	/// x writes the custom fields of the response, K/b write the check as a row (with its lines as OperationBase.Lines writes
	/// them).
	/// </summary>
	internal class CheckExecutorBase : OperationBase {

		protected internal void N(OperationContext request, CheckWrapper check) {
			if (IsGiven(request.GetInput("payeename"))) {
				check.ss(request.GetInput("payeename"));
			}
			if (IsGiven(request.GetInput("payeeid"))) {
				check.sp(request.GetInput("payeeid"));
			}
			if (IsGiven(request.GetInput("accountname"))) {
				check.s(request.GetInput("accountname"));
			}
			if (IsGiven(request.GetInput("accountid"))) {
				check.p(request.GetInput("accountid"));
			}
			if (IsGiven(request.GetInput("date"))) {
				check.sX(FormatDate(request.GetInput("date")));
			}
			if (request.GetInput("referencenumber") != null) {
				check.sH(request.GetInput("referencenumber"));
			}
			if (request.GetInput("memo") != null) {
				check.sn(request.GetInput("memo"));
			}
			if (request.Inputs().FindNames("address*").Length > 0) {
				check.r(BuildAddress(request, "address", check.i()));
			}
			if (!TextHelper.IsEmpty(request.GetInput("istobeprinted"))) {
				check.pX(InputParser.ToBoolean(request.GetInput("istobeprinted")));
			}
			for (int n = 0; n < LineCount(request, "itemname", "itemid", "item_behavior"); n++) {
				int line = LineAt(request, "item_behavior", "itemlineid", n, check.D(), check.pL, check.pr, check.s, check.en);
				if (line < 0) {
					continue;
				}
				if (IsGiven(request.GetInputAt("itemname", n))) {
					check.eU(line, request.GetInputAt("itemname", n));
				}
				if (IsGiven(request.GetInputAt("itemid", n))) {
					check.ed(line, request.GetInputAt("itemid", n));
				}
				if (IsGiven(request.GetInputAt("itemdescription", n))) {
					check.ew(line, request.GetInputAt("itemdescription", n));
				}
				if (IsGiven(request.GetInputAt("itemquantity", n))) {
					check.eP(line, request.GetInputAt("itemquantity", n));
				}
				if (IsGiven(request.GetInputAt("itemcost", n))) {
					check.eq(line, request.GetInputAt("itemcost", n));
				}
				if (IsGiven(request.GetInputAt("itemamount", n))) {
					check.eb(line, request.GetInputAt("itemamount", n));
				}
			}
			for (int n = 0; n < LineCount(request, "expenseaccount", "expenseaccountid", "expensebehavior"); n++) {
				int line = LineAt(request, "expensebehavior", "expenselineid", n, check.V(), check.pn, check.D, check.Q, check.h);
				if (line < 0) {
					continue;
				}
				if (IsGiven(request.GetInputAt("expenseaccount", n))) {
					check.e(line, request.GetInputAt("expenseaccount", n));
				}
				if (IsGiven(request.GetInputAt("expenseaccountid", n))) {
					check.F(line, request.GetInputAt("expenseaccountid", n));
				}
				if (IsGiven(request.GetInputAt("expenseamount", n))) {
					check.b(line, request.GetInputAt("expenseamount", n));
				}
				if (IsGiven(request.GetInputAt("expensememo", n))) {
					check.G(line, request.GetInputAt("expensememo", n));
				}
			}
		}

		protected internal void V(OperationContext request, CheckWrapper check) {
			check.aQ();
			ExchangeSteps.AfterExchange(check, request, null);
		}

		protected internal void u(OperationContext request, CheckWrapper check) {
			check.ap();
			ExchangeSteps.AfterExchange(check, request, null);
		}

		protected internal void i(OperationContext request, CheckWrapper check) {
			check.aV();
			ExchangeSteps.AfterExchange(check, request, null);
		}

		protected internal void D(OperationContext request, CheckWrapper check, string id) {
			check.sr(id);
			ExchangeSteps.AfterExchange(check, request, null);
		}

		protected internal void x(OperationContext request, CheckWrapper check) {
			WriteCustomFields(request, check.HX());
		}

		protected internal void K(OperationContext request, CheckWrapper check) {
			b(request, check, "", new SimpleList<string>());
		}

		/// <summary>
		/// Writes the check as one row, its item lines as itemlineid#, itemname#, itemid#, itemquantity#, itemamount#,
		/// itemdescription#, its expense lines as expenselineid#, expenseaccount#, expenseaccountid#, expenseamount#,
		/// expensememo#. A non-empty next gives rows@next.
		/// </summary>
		protected internal void b(OperationContext request, CheckWrapper check, string next, SimpleList<string> columns) {
			request.SetValue("id", check.ai());
			request.SetValue("referencenumber", check.al());
			request.SetValue("date", check.aw());
			request.SetValue("memo", check.N());
			request.SetValue("payeename", check.u());
			request.SetValue("payeeid", check.J());
			request.SetValue("accountname", check.C());
			request.SetValue("accountid", check.e());
			request.SetValue("amount", check.l());
			for (int n = 0; n < check.D(); n++) {
				request.SetValueAt("itemlineid", check.pD(n), n);
				request.SetValueAt("itemname", check.pO(n), n);
				request.SetValueAt("itemid", check.pU(n), n);
				request.SetValueAt("itemquantity", check.pK(n), n);
				request.SetValueAt("itemamount", check.pe(n), n);
				request.SetValueAt("itemdescription", check.pY(n), n);
			}
			for (int n = 0; n < check.V(); n++) {
				request.SetValueAt("expenselineid", check.pn(n), n);
				request.SetValueAt("expenseaccount", check.Q(n), n);
				request.SetValueAt("expenseaccountid", check.e(n), n);
				request.SetValueAt("expenseamount", check.O(n), n);
				request.SetValueAt("expensememo", check.pp(n), n);
			}
			WriteRecord(request, check.HX());
			Lines(request, check.HX());
			if (!TextHelper.IsEmpty(next)) {
				request.SetValue("rows@next", next);
			}
			request.EndRow();
		}
	}
}
