namespace rqo240H {
	/// <summary>
	/// The base of the SalesOrder operations (written from its callers lqG, lZB, GuW and lKn, and the SalesOrders
	/// table): u sets the header fields or gets by id, T sets the lines, V adds, h updates, i deletes, l sets
	/// custom fields, G writes the row.
	/// </summary>
	internal class SalesOrderExecutorBase : lSy {

		/// <summary>The inputs referencenumber, date and memo.</summary>
		protected internal void u(llT context, GjD order) {
			if (w(context.Wo("referencenumber"))) {
				order.Sk("RefNumber=" + context.Wo("referencenumber"));
			}
			if (w(context.Wo("date"))) {
				order.Sk("TransactionDate=" + lSy.y(context.Wo("date")));
			}
			if (w(context.Wo("memo"))) {
				order.Sk("Memo=" + context.Wo("memo"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (lSy.ItemLines).
		/// </summary>
		protected internal void T(llT context, GjD order) {
			ItemLines(context, order.ItemLines(), () => new GPy());
		}

		protected internal void V(llT context, GjD order) {
			order.Add();
			lay.Ij(order, context, null);
		}

		protected internal void u(llT context, GjD order, string id) {
			order.Get(id);
			lay.Ij(order, context, null);
		}

		protected internal void h(llT context, GjD order) {
			order.Update();
			lay.Ij(order, context, null);
		}

		protected internal void i(llT context, GjD order) {
			order.Delete();
			lay.Ij(order, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the order QuickBooks returned.</summary>
		protected internal void l(llT context, GjD order) {
			int count = context.Wa("customfield_name");
			bool changed = false;
			order.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = order.Sk("Id");
			if (count > 0) {
				u(context, order, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.ag("customfield_name", i);
				if (!Ro.bo(name)) {
					string value = context.ag("customfield_value", i);
					order.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				u(context, order, id);
			}
		}

		/// <summary>Writes the order as one row (the SalesOrders columns and its custom fields).</summary>
		protected internal void G(llT context, GjD order) {
			b(context, null, order.HX());
			context.aZ("id", order.Sk("Id"));
			context.aZ("editsequence", order.Sk("EditSequence"));
			context.aZ("timecreated", order.Sk("TimeCreated"));
			context.aZ("timemodified", order.Sk("TimeModified"));
			context.aZ("referencenumber", order.Sk("RefNumber"));
			context.aZ("date", order.Sk("TransactionDate"));
			context.aZ("memo", order.Sk("Memo"));
			context.aZ("customername", order.Sk("CustomerName"));
			context.aZ("customerid", order.Sk("CustomerId"));
			context.aZ("totalamount", order.Sk("Amount"));
			context.aZ("isfullyinvoiced", order.Sk("IsFullyInvoiced"));
			context.aZ("itemcount", string.Concat(order.LineCount()));
			F(context, order.HX());
			WriteRecord(context, order.HX());
			Lines(context, order.HX());
			context.SY();
		}
	}
}
