namespace rqo240H {
	/// <summary>
	/// The base of the ItemReceipt operations (written from its callers lFF, lZo, GGM and lKR, and the ItemReceipts
	/// table): M sets the fields, K adds, b gets by id or updates, G deletes, s sets custom fields, p writes the row.
	/// </summary>
	internal class ItemReceiptExecutorBase : lSy {

		/// <summary>
		/// Header inputs (vendorname/vendorid, accountspayable/accountspayableid, date, referencenumber, memo,
		/// linktotxnid), the item lines (itemname#, itemquantity#, itemamount#, itemdescription#) and the expense
		/// lines (expenseaccount#, expenseamount#, expensememo#), each line added, or changed or removed by
		/// item_behavior#/expensebehavior# (lSy.LineAt).
		/// </summary>
		protected internal void M(llT context, lZF receipt) {
			SetField(context, receipt, "vendorname", "VendorName");
			SetField(context, receipt, "vendorid", "VendorId");
			SetField(context, receipt, "accountspayable", "APAccountName");
			SetField(context, receipt, "accountspayableid", "APAccountId");
			if (w(context.Wo("date"))) {
				receipt.Sk("TransactionDate=" + lSy.y(context.Wo("date")));
			}
			SetField(context, receipt, "referencenumber", "RefNumber");
			SetField(context, receipt, "memo", "Memo");
			if (w(context.Wo("linktotxnid"))) {
				receipt.iL(context.Wo("linktotxnid"));
			}
			for (int i = 0; i < LineCount(context, "itemname", "item_behavior"); i++) {
				int line = LineAt(context, "item_behavior", "itemlineid", i, receipt.i(), receipt.iJ, receipt.z, receipt.N, receipt.RC);
				if (line < 0) continue;
				if (!Ro.bo(context.ag("itemname", i))) receipt.RK(line, context.ag("itemname", i));
				if (!Ro.bo(context.ag("itemquantity", i))) receipt.Bo(line, context.ag("itemquantity", i));
				if (!Ro.bo(context.ag("itemamount", i))) receipt.F(line, lSy.cT(context.ag("itemamount", i), 2));
				if (!Ro.bo(context.ag("itemdescription", i))) receipt.RG(line, context.ag("itemdescription", i));
			}
			for (int i = 0; i < LineCount(context, "expenseaccount", "expensebehavior"); i++) {
				int line = LineAt(context, "expensebehavior", "expenselineid", i, receipt.C(), receipt.s, receipt.C, receipt.T, receipt.Q);
				if (line < 0) continue;
				if (!Ro.bo(context.ag("expenseaccount", i))) receipt.e(line, context.ag("expenseaccount", i));
				if (!Ro.bo(context.ag("expenseamount", i))) receipt.x(line, lSy.cT(context.ag("expenseamount", i), 2));
				if (!Ro.bo(context.ag("expensememo", i))) receipt.A(line, context.ag("expensememo", i));
			}
		}

		private void SetField(llT context, lZF receipt, string input, string field) {
			if (w(context.Wo(input))) {
				receipt.Sk(field + "=" + context.Wo(input));
			}
		}

		protected internal void K(llT context, lZF receipt) {
			receipt.kC();
			lay.Ij(receipt, context, null);
		}

		protected internal void b(llT context, lZF receipt, string id) {
			receipt.RA(id);
			lay.Ij(receipt, context, null);
		}

		protected internal void b(llT context, lZF receipt) {
			receipt.kb();
			lay.Ij(receipt, context, null);
		}

		protected internal void G(llT context, lZF receipt) {
			receipt.kF();
			lay.Ij(receipt, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the receipt QuickBooks returned.</summary>
		protected internal void s(llT context, lZF receipt) {
			int count = context.Wa("customfield_name");
			bool changed = false;
			receipt.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = receipt.Sk("Id");
			if (count > 0) {
				b(context, receipt, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.ag("customfield_name", i);
				if (!Ro.bo(name)) {
					string value = context.ag("customfield_value", i);
					receipt.Be(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				b(context, receipt, id);
			}
		}

		/// <summary>Writes the receipt as one row (the ItemReceipts columns and its custom fields).</summary>
		protected internal void p(llT context, lZF receipt) {
			b(context, (string)null, receipt.HX());
			context.aZ("id", receipt.Sk("Id"));
			context.aZ("editsequence", receipt.Sk("EditSequence"));
			context.aZ("timecreated", receipt.Sk("TimeCreated"));
			context.aZ("timemodified", receipt.Sk("TimeModified"));
			context.aZ("referencenumber", receipt.Sk("RefNumber"));
			context.aZ("date", receipt.Sk("TransactionDate"));
			context.aZ("memo", receipt.Sk("Memo"));
			context.aZ("vendorname", receipt.Sk("VendorName"));
			context.aZ("vendorid", receipt.Sk("VendorId"));
			context.aZ("totalamount", receipt.Sk("Amount"));
			context.aZ("itemcount", string.Concat(receipt.i()));
			context.aZ("expenseitemcount", string.Concat(receipt.C()));
			F(context, receipt.HX());
			WriteRecord(context, receipt.HX());
			Lines(context, receipt.HX());
			context.SY();
		}
	}
}
