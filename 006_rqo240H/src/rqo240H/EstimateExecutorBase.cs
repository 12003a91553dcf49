namespace rqo240H {
	/// <summary>
	/// The base of the Estimate operations (written from its callers lFh, lPS, Gli, GGa and DeleteEstimate, and the
	/// Estimates table, in the form of CreditMemoExecutorBase): A sets the header fields, x the lines, b adds, N gets by id, s updates,
	/// M deletes, y sets custom fields, G and i write the row.
	/// </summary>
	internal class EstimateExecutorBase : OperationBase {

		/// <summary>The inputs referencenumber, date, duedate, memo, ponumber and isactive.</summary>
		protected internal void A(OperationContext context, EstimateWrapper estimate) {
			if (IsGiven(context.GetInput("referencenumber"))) {
				estimate.je(context.GetInput("referencenumber"));
			}
			if (IsGiven(context.GetInput("date"))) {
				estimate.lj(OperationBase.FormatDate(context.GetInput("date")));
			}
			if (IsGiven(context.GetInput("duedate"))) {
				estimate.i(OperationBase.FormatDate(context.GetInput("duedate")));
			}
			if (IsGiven(context.GetInput("memo"))) {
				estimate.jy(context.GetInput("memo"));
			}
			if (IsGiven(context.GetInput("ponumber"))) {
				estimate.jx(context.GetInput("ponumber"));
			}
			if (IsGiven(context.GetInput("isactive"))) {
				estimate.h(TextHelper.EqualsIgnoreCase(context.GetInput("isactive"), "true"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (OperationBase.LineAt).
		/// </summary>
		protected internal void x(OperationContext context, EstimateWrapper estimate) {
			for (int i = 0; i < LineCount(context, "itemname", "itemid", "item_behavior"); i++) {
				int line = LineAt(context, "item_behavior", "itemlineid", i, estimate.Q(), estimate.WT, estimate.y, estimate.K, estimate.y);
				if (line < 0) {
					continue;
				}
				string name = context.GetInputAt("itemname", i);
				string id = context.GetInputAt("itemid", i);
				string quantity = context.GetInputAt("itemquantity", i);
				string rate = context.GetInputAt("itemrate", i);
				string amount = context.GetInputAt("itemamount", i);
				string description = context.GetInputAt("itemdescription", i);
				if (!TextHelper.IsEmpty(name)) estimate.G(line, name);
				if (!TextHelper.IsEmpty(id)) estimate.i(line, id);
				if (!TextHelper.IsEmpty(quantity)) estimate.Ao(line, quantity);
				if (!TextHelper.IsEmpty(rate)) estimate.AS(line, OperationBase.TrimDecimals(rate, 2));
				if (!TextHelper.IsEmpty(amount)) estimate.A(line, OperationBase.TrimDecimals(amount, 2));
				if (!TextHelper.IsEmpty(description)) estimate.h(line, description);
			}
		}

		protected internal void b(OperationContext context, EstimateWrapper estimate) {
			estimate.TJ();
			ExchangeSteps.AfterExchange(estimate, context, null);
		}

		protected internal void N(OperationContext context, EstimateWrapper estimate, string id) {
			estimate.ll(id);
			ExchangeSteps.AfterExchange(estimate, context, null);
		}

		protected internal void s(OperationContext context, EstimateWrapper estimate) {
			estimate.Th();
			ExchangeSteps.AfterExchange(estimate, context, null);
		}

		protected internal void M(OperationContext context, EstimateWrapper estimate) {
			estimate.TV();
			ExchangeSteps.AfterExchange(estimate, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the estimate QuickBooks returned.</summary>
		protected internal void y(OperationContext context, EstimateWrapper estimate) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			estimate.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = estimate.N();
			if (count > 0) {
				N(context, estimate, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					estimate.AD(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				N(context, estimate, id);
			}
		}

		protected internal void G(OperationContext context, EstimateWrapper estimate) {
			i(context, estimate, "", new SimpleList<string>());
		}

		/// <summary>Writes the estimate as one row (the Estimates columns and its custom fields).</summary>
		protected internal void i(OperationContext context, EstimateWrapper estimate, string rowsNext, SimpleList<string> elements) {
			LogResponse(context, null, estimate.HX());
			context.SetValue("id", estimate.N());
			context.SetValue("editsequence", estimate.Sk("EditSequence"));
			context.SetValue("timecreated", estimate.Sk("TimeCreated"));
			context.SetValue("timemodified", estimate.Sk("TimeModified"));
			context.SetValue("referencenumber", estimate.z());
			context.SetValue("date", estimate.Sk("TransactionDate"));
			context.SetValue("duedate", estimate.V());
			context.SetValue("memo", estimate.l());
			context.SetValue("ponumber", estimate.M());
			context.SetValue("customername", estimate.J());
			context.SetValue("customerid", estimate.A());
			context.SetValue("subtotal", estimate.TA());
			context.SetValue("totalamount", estimate.T());
			context.SetValue("isactive", estimate.h() ? "true" : "false");
			context.SetValue("itemcount", string.Concat(estimate.Q()));
			WriteCustomFields(context, estimate.HX());
			WriteRecord(context, estimate.HX());
			Lines(context, estimate.HX());
			context.SetValue("rows@next", rowsNext);
			context.EndRow();
		}
	}
}
