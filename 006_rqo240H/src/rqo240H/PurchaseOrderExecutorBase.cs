namespace rqo240H {
	/// <summary>
	/// The base of the PurchaseOrder operations (written from its callers lqo, lZl, GGZ and lKy, and the
	/// PurchaseOrders table): x sets the header fields or custom fields, b sets the lines or gets by id, h sets the
	/// ship-to address, D adds, C updates, i deletes, e writes the row.
	/// </summary>
	internal class PurchaseOrderExecutorBase : OperationBase {

		/// <summary>The inputs referencenumber, date and memo (mode is "add" or "update").</summary>
		protected internal void x(OperationContext context, PurchaseOrderWrapper order, string mode) {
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
		protected internal void b(OperationContext context, PurchaseOrderWrapper order) {
			ItemLines(context, order.ItemLines(), () => new PurchaseOrderLine());
		}

		/// <summary>The ship-to address from the shipping inputs (shippingline1…, shippingcity…).</summary>
		protected internal void h(OperationContext context, PurchaseOrderWrapper order) {
			if (context.Inputs().FindNames("shipping*").Length > 0) {
				order.ShipAddress(BuildAddress(context, "shipping", ""));
			}
		}

		protected internal void D(OperationContext context, PurchaseOrderWrapper order) {
			order.Add();
			ExchangeSteps.AfterExchange(order, context, null);
		}

		protected internal void b(OperationContext context, PurchaseOrderWrapper order, string id) {
			order.Get(id);
			ExchangeSteps.AfterExchange(order, context, null);
		}

		protected internal void C(OperationContext context, PurchaseOrderWrapper order) {
			order.Update();
			ExchangeSteps.AfterExchange(order, context, null);
		}

		protected internal void i(OperationContext context, PurchaseOrderWrapper order) {
			order.Delete();
			ExchangeSteps.AfterExchange(order, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the order QuickBooks returned.</summary>
		protected internal void x(OperationContext context, PurchaseOrderWrapper order) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			order.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = order.Sk("Id");
			if (count > 0) {
				b(context, order, id);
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
				b(context, order, id);
			}
		}

		/// <summary>Writes the order as one row (the PurchaseOrders columns and its custom fields).</summary>
		protected internal void e(OperationContext context, PurchaseOrderWrapper order) {
			LogResponse(context, (string)null, order.HX());
			context.SetValue("id", order.Sk("Id"));
			context.SetValue("editsequence", order.Sk("EditSequence"));
			context.SetValue("timecreated", order.Sk("TimeCreated"));
			context.SetValue("timemodified", order.Sk("TimeModified"));
			context.SetValue("referencenumber", order.Sk("RefNumber"));
			context.SetValue("date", order.Sk("TransactionDate"));
			context.SetValue("memo", order.Sk("Memo"));
			context.SetValue("vendorname", order.Sk("VendorName"));
			context.SetValue("vendorid", order.Sk("VendorId"));
			context.SetValue("totalamount", order.Sk("TotalAmount"));
			context.SetValue("isfullyreceived", order.Sk("IsFullyReceived"));
			context.SetValue("itemcount", string.Concat(order.LineCount()));
			WriteCustomFields(context, order.HX());
			WriteRecord(context, order.HX());
			Lines(context, order.HX());
			context.EndRow();
		}
	}
}
