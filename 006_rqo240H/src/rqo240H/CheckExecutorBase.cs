namespace rqo240H {
	/// <summary>
	/// The base of the Check operations (add, get, search, update, delete): N copies the inputs to the check (payee,
	/// account, date, reference number, memo, address, to-be-printed, the item lines itemname#/itemid#/
	/// itemdescription#/itemquantity#/itemcost#/itemamount# and the expense lines expenseaccount#/expenseaccountid#/
	/// expenseamount#/expensememo#; only inputs that are given; each line added, or changed or removed by
	/// item_behavior#/expensebehavior# as lSy.LineAt reads them), V/u/i send the add/update/delete, D gets one by ID,
	/// x writes the custom fields of the response, K/b write the check as a row (with its lines as lSy.Lines writes
	/// them).
	/// </summary>
	internal class CheckExecutorBase : lSy {

		protected internal void N(llT request, lMu check) {
			if (w(request.Wo("payeename"))) {
				check.ss(request.Wo("payeename"));
			}
			if (w(request.Wo("payeeid"))) {
				check.sp(request.Wo("payeeid"));
			}
			if (w(request.Wo("accountname"))) {
				check.s(request.Wo("accountname"));
			}
			if (w(request.Wo("accountid"))) {
				check.p(request.Wo("accountid"));
			}
			if (w(request.Wo("date"))) {
				check.sX(y(request.Wo("date")));
			}
			if (request.Wo("referencenumber") != null) {
				check.sH(request.Wo("referencenumber"));
			}
			if (request.Wo("memo") != null) {
				check.sn(request.Wo("memo"));
			}
			if (request.SR().Wg("address*").Length > 0) {
				check.r(F(request, "address", check.i()));
			}
			if (!Ro.bo(request.Wo("istobeprinted"))) {
				check.pX(GuD.b(request.Wo("istobeprinted")));
			}
			for (int n = 0; n < LineCount(request, "itemname", "itemid", "item_behavior"); n++) {
				int line = LineAt(request, "item_behavior", "itemlineid", n, check.D(), check.pL, check.pr, check.s, check.en);
				if (line < 0) {
					continue;
				}
				if (w(request.ag("itemname", n))) {
					check.eU(line, request.ag("itemname", n));
				}
				if (w(request.ag("itemid", n))) {
					check.ed(line, request.ag("itemid", n));
				}
				if (w(request.ag("itemdescription", n))) {
					check.ew(line, request.ag("itemdescription", n));
				}
				if (w(request.ag("itemquantity", n))) {
					check.eP(line, request.ag("itemquantity", n));
				}
				if (w(request.ag("itemcost", n))) {
					check.eq(line, request.ag("itemcost", n));
				}
				if (w(request.ag("itemamount", n))) {
					check.eb(line, request.ag("itemamount", n));
				}
			}
			for (int n = 0; n < LineCount(request, "expenseaccount", "expenseaccountid", "expensebehavior"); n++) {
				int line = LineAt(request, "expensebehavior", "expenselineid", n, check.V(), check.pn, check.D, check.Q, check.h);
				if (line < 0) {
					continue;
				}
				if (w(request.ag("expenseaccount", n))) {
					check.e(line, request.ag("expenseaccount", n));
				}
				if (w(request.ag("expenseaccountid", n))) {
					check.F(line, request.ag("expenseaccountid", n));
				}
				if (w(request.ag("expenseamount", n))) {
					check.b(line, request.ag("expenseamount", n));
				}
				if (w(request.ag("expensememo", n))) {
					check.G(line, request.ag("expensememo", n));
				}
			}
		}

		protected internal void V(llT request, lMu check) {
			check.aQ();
			lay.Ij(check, request, null);
		}

		protected internal void u(llT request, lMu check) {
			check.ap();
			lay.Ij(check, request, null);
		}

		protected internal void i(llT request, lMu check) {
			check.aV();
			lay.Ij(check, request, null);
		}

		protected internal void D(llT request, lMu check, string id) {
			check.sr(id);
			lay.Ij(check, request, null);
		}

		protected internal void x(llT request, lMu check) {
			F(request, check.HX());
		}

		protected internal void K(llT request, lMu check) {
			b(request, check, "", new lTq<string>());
		}

		/// <summary>
		/// Writes the check as one row, its item lines as itemlineid#, itemname#, itemid#, itemquantity#, itemamount#,
		/// itemdescription#, its expense lines as expenselineid#, expenseaccount#, expenseaccountid#, expenseamount#,
		/// expensememo#. A non-empty next gives rows@next.
		/// </summary>
		protected internal void b(llT request, lMu check, string next, lTq<string> columns) {
			request.aZ("id", check.ai());
			request.aZ("referencenumber", check.al());
			request.aZ("date", check.aw());
			request.aZ("memo", check.N());
			request.aZ("payeename", check.u());
			request.aZ("payeeid", check.J());
			request.aZ("accountname", check.C());
			request.aZ("accountid", check.e());
			request.aZ("amount", check.l());
			for (int n = 0; n < check.D(); n++) {
				request.jW("itemlineid", check.pD(n), n);
				request.jW("itemname", check.pO(n), n);
				request.jW("itemid", check.pU(n), n);
				request.jW("itemquantity", check.pK(n), n);
				request.jW("itemamount", check.pe(n), n);
				request.jW("itemdescription", check.pY(n), n);
			}
			for (int n = 0; n < check.V(); n++) {
				request.jW("expenselineid", check.pn(n), n);
				request.jW("expenseaccount", check.Q(n), n);
				request.jW("expenseaccountid", check.e(n), n);
				request.jW("expenseamount", check.O(n), n);
				request.jW("expensememo", check.pp(n), n);
			}
			WriteRecord(request, check.HX());
			Lines(request, check.HX());
			if (!Ro.bo(next)) {
				request.aZ("rows@next", next);
			}
			request.SY();
		}
	}
}
