namespace rqo240H {
	/// <summary>
	/// The base of the SalesOrder operations (written from its callers lqG, lZB, GuW and lKn, and the SalesOrders
	/// table): u sets the header fields or gets by id, T sets the lines, V adds, h updates, i deletes, l sets
	/// custom fields, G writes the row.
	/// </summary>
	internal class SalesOrderExecutorBase : OperationBase {

		/// <summary>The inputs referencenumber, date and memo.</summary>
		protected internal void u(OperationContext context, SalesOrderWrapper order) {
			if (IsGiven(context.GetInput("referencenumber"))) {
				order.Sk("RefNumber=" + context.GetInput("referencenumber"));
			}
			if (IsGiven(context.GetInput("date"))) {
				order.Sk("TransactionDate=" + OperationBase.FormatDate(context.GetInput("date")));
			}
			if (IsGiven(context.GetInput("memo"))) {
				order.Sk("Memo=" + context.GetInput("memo"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (OperationBase.ItemLines).
		/// </summary>
		protected internal void T(OperationContext context, SalesOrderWrapper order) {
			ItemLines(context, order.ItemLines(), () => new SalesOrderLine());
		}

		protected internal void V(OperationContext context, SalesOrderWrapper order) {
			order.Add();
			ExchangeSteps.AfterExchange(order, context, null);
		}

		protected internal void u(OperationContext context, SalesOrderWrapper order, string id) {
			order.Get(id);
			ExchangeSteps.AfterExchange(order, context, null);
		}

		protected internal void h(OperationContext context, SalesOrderWrapper order) {
			order.Update();
			ExchangeSteps.AfterExchange(order, context, null);
		}

		protected internal void i(OperationContext context, SalesOrderWrapper order) {
			order.Delete();
			ExchangeSteps.AfterExchange(order, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the order QuickBooks returned.</summary>
		protected internal void l(OperationContext context, SalesOrderWrapper order) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			order.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = order.Sk("Id");
			if (count > 0) {
				u(context, order, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					order.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				u(context, order, id);
			}
		}

		/// <summary>Writes the order as one row (the SalesOrders columns and its custom fields).</summary>
		protected internal void G(OperationContext context, SalesOrderWrapper order) {
			LogResponse(context, null, order.HX());
			context.SetValue("id", order.Sk("Id"));
			context.SetValue("editsequence", order.Sk("EditSequence"));
			context.SetValue("timecreated", order.Sk("TimeCreated"));
			context.SetValue("timemodified", order.Sk("TimeModified"));
			context.SetValue("referencenumber", order.Sk("RefNumber"));
			context.SetValue("date", order.Sk("TransactionDate"));
			context.SetValue("memo", order.Sk("Memo"));
			context.SetValue("customername", order.Sk("CustomerName"));
			context.SetValue("customerid", order.Sk("CustomerId"));
			context.SetValue("totalamount", order.Sk("Amount"));
			context.SetValue("isfullyinvoiced", order.Sk("IsFullyInvoiced"));
			context.SetValue("itemcount", string.Concat(order.LineCount()));
			WriteCustomFields(context, order.HX());
			WriteRecord(context, order.HX());
			Lines(context, order.HX());
			context.EndRow();
		}
	}
}
