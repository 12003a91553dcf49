namespace rqo240H {
	/// <summary>
	/// The base of the CreditMemo operations (written from its callers lFG, lPn, GGx, Glj and DeleteCreditMemo,
	/// and the CreditMemos table): l sets the header fields or writes a row, G sets the lines, u gets by id or sets
	/// custom fields, V adds, h updates, i deletes, T writes the row.
	/// </summary>
	internal class CreditMemoExecutorBase : OperationBase {

		/// <summary>The inputs referencenumber, date and memo.</summary>
		protected internal void l(OperationContext context, CreditMemoWrapper memo) {
			if (IsGiven(context.GetInput("referencenumber"))) {
				memo.Sk("RefNumber=" + context.GetInput("referencenumber"));
			}
			if (IsGiven(context.GetInput("date"))) {
				memo.Sk("TransactionDate=" + OperationBase.FormatDate(context.GetInput("date")));
			}
			if (IsGiven(context.GetInput("memo"))) {
				memo.Sk("Memo=" + context.GetInput("memo"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (OperationBase.ItemLines).
		/// </summary>
		protected internal void G(OperationContext context, CreditMemoWrapper memo) {
			ItemLines(context, memo.ItemLines(), () => new CreditMemoLine());
		}

		protected internal void V(OperationContext context, CreditMemoWrapper memo) {
			memo.Add();
			ExchangeSteps.AfterExchange(memo, context, null);
		}

		protected internal void u(OperationContext context, CreditMemoWrapper memo, string id) {
			memo.Get(id);
			ExchangeSteps.AfterExchange(memo, context, null);
		}

		protected internal void h(OperationContext context, CreditMemoWrapper memo) {
			memo.Update();
			ExchangeSteps.AfterExchange(memo, context, null);
		}

		protected internal void i(OperationContext context, CreditMemoWrapper memo) {
			memo.Delete();
			ExchangeSteps.AfterExchange(memo, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the credit memo QuickBooks returned.</summary>
		protected internal void u(OperationContext context, CreditMemoWrapper memo) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			memo.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = memo.Sk("Id");
			if (count > 0) {
				u(context, memo, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					memo.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				u(context, memo, id);
			}
		}

		protected internal void T(OperationContext context, CreditMemoWrapper memo) {
			l(context, memo, "", new SimpleList<string>());
		}

		/// <summary>Writes the memo as one row (the CreditMemos columns and its custom fields).</summary>
		protected internal void l(OperationContext context, CreditMemoWrapper memo, string rowsNext, SimpleList<string> elements) {
			LogResponse(context, null, memo.HX());
			context.SetValue("id", memo.Sk("Id"));
			context.SetValue("editsequence", memo.Sk("EditSequence"));
			context.SetValue("timecreated", memo.Sk("TimeCreated"));
			context.SetValue("timemodified", memo.Sk("TimeModified"));
			context.SetValue("referencenumber", memo.Sk("RefNumber"));
			context.SetValue("date", memo.Sk("TransactionDate"));
			context.SetValue("memo", memo.Sk("Memo"));
			context.SetValue("customername", memo.Sk("CustomerName"));
			context.SetValue("customerid", memo.Sk("CustomerId"));
			context.SetValue("totalamount", memo.Sk("TotalAmount"));
			context.SetValue("creditremaining", memo.Sk("CreditRemaining"));
			context.SetValue("itemcount", string.Concat(memo.LineCount()));
			WriteCustomFields(context, memo.HX());
			WriteRecord(context, memo.HX());
			Lines(context, memo.HX());
			context.SetValue("rows@next", rowsNext);
			context.EndRow();
		}
	}
}
