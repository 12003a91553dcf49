namespace rqo240H {
	/// <summary>
	/// The base of the Estimate operations (written from its callers lFh, lPS, Gli, GGa and DeleteEstimate, and the
	/// Estimates table, in the form of CreditMemoExecutorBase): A sets the header fields, x the lines, b adds, N gets by id, s updates,
	/// M deletes, y sets custom fields, G and i write the row.
	/// </summary>
	internal class EstimateExecutorBase : lSy {

		/// <summary>The inputs referencenumber, date, duedate, memo, ponumber and isactive.</summary>
		protected internal void A(llT context, lPl estimate) {
			if (w(context.Wo("referencenumber"))) {
				estimate.je(context.Wo("referencenumber"));
			}
			if (w(context.Wo("date"))) {
				estimate.lj(lSy.y(context.Wo("date")));
			}
			if (w(context.Wo("duedate"))) {
				estimate.i(lSy.y(context.Wo("duedate")));
			}
			if (w(context.Wo("memo"))) {
				estimate.jy(context.Wo("memo"));
			}
			if (w(context.Wo("ponumber"))) {
				estimate.jx(context.Wo("ponumber"));
			}
			if (w(context.Wo("isactive"))) {
				estimate.h(Ro.uN(context.Wo("isactive"), "true"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (lSy.LineAt).
		/// </summary>
		protected internal void x(llT context, lPl estimate) {
			for (int i = 0; i < LineCount(context, "itemname", "itemid", "item_behavior"); i++) {
				int line = LineAt(context, "item_behavior", "itemlineid", i, estimate.Q(), estimate.WT, estimate.y, estimate.K, estimate.y);
				if (line < 0) {
					continue;
				}
				string name = context.ag("itemname", i);
				string id = context.ag("itemid", i);
				string quantity = context.ag("itemquantity", i);
				string rate = context.ag("itemrate", i);
				string amount = context.ag("itemamount", i);
				string description = context.ag("itemdescription", i);
				if (!Ro.bo(name)) estimate.G(line, name);
				if (!Ro.bo(id)) estimate.i(line, id);
				if (!Ro.bo(quantity)) estimate.Ao(line, quantity);
				if (!Ro.bo(rate)) estimate.AS(line, lSy.cT(rate, 2));
				if (!Ro.bo(amount)) estimate.A(line, lSy.cT(amount, 2));
				if (!Ro.bo(description)) estimate.h(line, description);
			}
		}

		protected internal void b(llT context, lPl estimate) {
			estimate.TJ();
			lay.Ij(estimate, context, null);
		}

		protected internal void N(llT context, lPl estimate, string id) {
			estimate.ll(id);
			lay.Ij(estimate, context, null);
		}

		protected internal void s(llT context, lPl estimate) {
			estimate.Th();
			lay.Ij(estimate, context, null);
		}

		protected internal void M(llT context, lPl estimate) {
			estimate.TV();
			lay.Ij(estimate, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the estimate QuickBooks returned.</summary>
		protected internal void y(llT context, lPl estimate) {
			int count = context.Wa("customfield_name");
			bool changed = false;
			estimate.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = estimate.N();
			if (count > 0) {
				N(context, estimate, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.ag("customfield_name", i);
				if (!Ro.bo(name)) {
					string value = context.ag("customfield_value", i);
					estimate.AD(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				N(context, estimate, id);
			}
		}

		protected internal void G(llT context, lPl estimate) {
			i(context, estimate, "", new lTq<string>());
		}

		/// <summary>Writes the estimate as one row (the Estimates columns and its custom fields).</summary>
		protected internal void i(llT context, lPl estimate, string rowsNext, lTq<string> elements) {
			b(context, null, estimate.HX());
			context.aZ("id", estimate.N());
			context.aZ("editsequence", estimate.Sk("EditSequence"));
			context.aZ("timecreated", estimate.Sk("TimeCreated"));
			context.aZ("timemodified", estimate.Sk("TimeModified"));
			context.aZ("referencenumber", estimate.z());
			context.aZ("date", estimate.Sk("TransactionDate"));
			context.aZ("duedate", estimate.V());
			context.aZ("memo", estimate.l());
			context.aZ("ponumber", estimate.M());
			context.aZ("customername", estimate.J());
			context.aZ("customerid", estimate.A());
			context.aZ("subtotal", estimate.TA());
			context.aZ("totalamount", estimate.T());
			context.aZ("isactive", estimate.h() ? "true" : "false");
			context.aZ("itemcount", string.Concat(estimate.Q()));
			F(context, estimate.HX());
			WriteRecord(context, estimate.HX());
			Lines(context, estimate.HX());
			context.aZ("rows@next", rowsNext);
			context.SY();
		}
	}
}
