namespace rqo240H {
	/// <summary>
	/// The base of the ItemReceipt operations (written from its callers lFF, lZo, GGM and lKR, and the ItemReceipts
	/// table): M sets the fields, K adds, b gets by id or updates, G deletes, s sets custom fields, p writes the row.
	/// </summary>
	internal class ItemReceiptExecutorBase : OperationBase {

		/// <summary>
		/// Header inputs (vendorname/vendorid, accountspayable/accountspayableid, date, referencenumber, memo,
		/// linktotxnid), the item lines (itemname#, itemquantity#, itemamount#, itemdescription#) and the expense
		/// lines (expenseaccount#, expenseamount#, expensememo#), each line added, or changed or removed by
		/// item_behavior#/expensebehavior# (OperationBase.LineAt).
		/// </summary>
		protected internal void M(OperationContext context, ItemReceiptWrapper receipt) {
			SetField(context, receipt, "vendorname", "VendorName");
			SetField(context, receipt, "vendorid", "VendorId");
			SetField(context, receipt, "accountspayable", "APAccountName");
			SetField(context, receipt, "accountspayableid", "APAccountId");
			if (IsGiven(context.GetInput("date"))) {
				receipt.Sk("TransactionDate=" + OperationBase.FormatDate(context.GetInput("date")));
			}
			SetField(context, receipt, "referencenumber", "RefNumber");
			SetField(context, receipt, "memo", "Memo");
			if (IsGiven(context.GetInput("linktotxnid"))) {
				receipt.iL(context.GetInput("linktotxnid"));
			}
			for (int i = 0; i < LineCount(context, "itemname", "item_behavior"); i++) {
				int line = LineAt(context, "item_behavior", "itemlineid", i, receipt.i(), receipt.iJ, receipt.z, receipt.N, receipt.RC);
				if (line < 0) continue;
				if (!TextHelper.IsEmpty(context.GetInputAt("itemname", i))) receipt.RK(line, context.GetInputAt("itemname", i));
				if (!TextHelper.IsEmpty(context.GetInputAt("itemquantity", i))) receipt.Bo(line, context.GetInputAt("itemquantity", i));
				if (!TextHelper.IsEmpty(context.GetInputAt("itemamount", i))) receipt.F(line, OperationBase.TrimDecimals(context.GetInputAt("itemamount", i), 2));
				if (!TextHelper.IsEmpty(context.GetInputAt("itemdescription", i))) receipt.RG(line, context.GetInputAt("itemdescription", i));
			}
			for (int i = 0; i < LineCount(context, "expenseaccount", "expensebehavior"); i++) {
				int line = LineAt(context, "expensebehavior", "expenselineid", i, receipt.C(), receipt.s, receipt.C, receipt.T, receipt.Q);
				if (line < 0) continue;
				if (!TextHelper.IsEmpty(context.GetInputAt("expenseaccount", i))) receipt.e(line, context.GetInputAt("expenseaccount", i));
				if (!TextHelper.IsEmpty(context.GetInputAt("expenseamount", i))) receipt.x(line, OperationBase.TrimDecimals(context.GetInputAt("expenseamount", i), 2));
				if (!TextHelper.IsEmpty(context.GetInputAt("expensememo", i))) receipt.A(line, context.GetInputAt("expensememo", i));
			}
		}

		private void SetField(OperationContext context, ItemReceiptWrapper receipt, string input, string field) {
			if (IsGiven(context.GetInput(input))) {
				receipt.Sk(field + "=" + context.GetInput(input));
			}
		}

		protected internal void K(OperationContext context, ItemReceiptWrapper receipt) {
			receipt.kC();
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		protected internal void b(OperationContext context, ItemReceiptWrapper receipt, string id) {
			receipt.RA(id);
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		protected internal void b(OperationContext context, ItemReceiptWrapper receipt) {
			receipt.kb();
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		protected internal void G(OperationContext context, ItemReceiptWrapper receipt) {
			receipt.kF();
			ExchangeSteps.AfterExchange(receipt, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the receipt QuickBooks returned.</summary>
		protected internal void s(OperationContext context, ItemReceiptWrapper receipt) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			receipt.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = receipt.Sk("Id");
			if (count > 0) {
				b(context, receipt, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					receipt.Be(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				b(context, receipt, id);
			}
		}

		/// <summary>Writes the receipt as one row (the ItemReceipts columns and its custom fields).</summary>
		protected internal void p(OperationContext context, ItemReceiptWrapper receipt) {
			LogResponse(context, (string)null, receipt.HX());
			context.SetValue("id", receipt.Sk("Id"));
			context.SetValue("editsequence", receipt.Sk("EditSequence"));
			context.SetValue("timecreated", receipt.Sk("TimeCreated"));
			context.SetValue("timemodified", receipt.Sk("TimeModified"));
			context.SetValue("referencenumber", receipt.Sk("RefNumber"));
			context.SetValue("date", receipt.Sk("TransactionDate"));
			context.SetValue("memo", receipt.Sk("Memo"));
			context.SetValue("vendorname", receipt.Sk("VendorName"));
			context.SetValue("vendorid", receipt.Sk("VendorId"));
			context.SetValue("totalamount", receipt.Sk("Amount"));
			context.SetValue("itemcount", string.Concat(receipt.i()));
			context.SetValue("expenseitemcount", string.Concat(receipt.C()));
			WriteCustomFields(context, receipt.HX());
			WriteRecord(context, receipt.HX());
			Lines(context, receipt.HX());
			context.EndRow();
		}
	}
}
