namespace rqo240H {
	/// <summary>
	/// The base of the SalesReceipt operations (written from its callers SalesReceiptAdd, lZT, Guj and lKe, and
	/// the SalesReceipts table): F sets the header fields or gets by id, r sets the lines, p adds, u updates,
	/// e deletes, T sets custom fields, x writes the row.
	/// </summary>
	internal class SalesReceiptExecutorBase : OperationBase {

		/// <summary>The inputs referencenumber, date and memo.</summary>
		protected internal void F(OperationContext context, SalesReceiptWrapper receipt) {
			if (IsGiven(context.GetInput("referencenumber"))) {
				receipt.Sk("RefNumber=" + context.GetInput("referencenumber"));
			}
			if (IsGiven(context.GetInput("date"))) {
				receipt.Sk("TransactionDate=" + OperationBase.FormatDate(context.GetInput("date")));
			}
			if (IsGiven(context.GetInput("memo"))) {
				receipt.Sk("Memo=" + context.GetInput("memo"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (OperationBase.ItemLines).
		/// </summary>
		protected internal void r(OperationContext context, SalesReceiptWrapper receipt) {
			ItemLines(context, receipt.ItemLines(), () => new SalesReceiptLine());
		}

		protected internal void p(OperationContext context, SalesReceiptWrapper receipt) {
			receipt.Add();
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		protected internal void F(OperationContext context, SalesReceiptWrapper receipt, string id) {
			receipt.Get(id);
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		protected internal void u(OperationContext context, SalesReceiptWrapper receipt) {
			receipt.Update();
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		protected internal void e(OperationContext context, SalesReceiptWrapper receipt) {
			receipt.Delete();
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the receipt QuickBooks returned.</summary>
		protected internal void T(OperationContext context, SalesReceiptWrapper receipt) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			receipt.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = receipt.Sk("Id");
			if (count > 0) {
				F(context, receipt, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					receipt.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				F(context, receipt, id);
			}
		}

		/// <summary>Writes the receipt as one row (the SalesReceipts columns and its custom fields).</summary>
		protected internal void x(OperationContext context, SalesReceiptWrapper receipt) {
			LogResponse(context, null, receipt.HX());
			context.SetValue("id", receipt.Sk("Id"));
			context.SetValue("editsequence", receipt.Sk("EditSequence"));
			context.SetValue("timecreated", receipt.Sk("TimeCreated"));
			context.SetValue("timemodified", receipt.Sk("TimeModified"));
			context.SetValue("referencenumber", receipt.Sk("RefNumber"));
			context.SetValue("date", receipt.Sk("TransactionDate"));
			context.SetValue("memo", receipt.Sk("Memo"));
			context.SetValue("customername", receipt.Sk("CustomerName"));
			context.SetValue("customerid", receipt.Sk("CustomerId"));
			context.SetValue("totalamount", receipt.Sk("TotalAmount"));
			context.SetValue("itemcount", string.Concat(receipt.LineCount()));
			WriteCustomFields(context, receipt.HX());
			WriteRecord(context, receipt.HX());
			Lines(context, receipt.HX());
			context.EndRow();
		}
	}
}
