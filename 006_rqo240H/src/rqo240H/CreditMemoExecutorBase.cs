namespace rqo240H {
	/// <summary>
	/// The base of the CreditMemo operations (written from its callers lFG, lPn, GGx, Glj and DeleteCreditMemo,
	/// and the CreditMemos table): l sets the header fields or writes a row, G sets the lines, u gets by id or sets
	/// custom fields, V adds, h updates, i deletes, T writes the row.
	/// </summary>
	internal class CreditMemoExecutorBase : lSy {

		/// <summary>The inputs referencenumber, date and memo.</summary>
		protected internal void l(llT context, lMe memo) {
			if (w(context.Wo("referencenumber"))) {
				memo.Sk("RefNumber=" + context.Wo("referencenumber"));
			}
			if (w(context.Wo("date"))) {
				memo.Sk("TransactionDate=" + lSy.y(context.Wo("date")));
			}
			if (w(context.Wo("memo"))) {
				memo.Sk("Memo=" + context.Wo("memo"));
			}
		}

		/// <summary>
		/// The lines: itemname#/itemid# with itemquantity#, itemrate#, itemamount# and itemdescription#, each line
		/// added, or changed or removed by item_behavior# (lSy.ItemLines).
		/// </summary>
		protected internal void G(llT context, lMe memo) {
			ItemLines(context, memo.ItemLines(), () => new GMG());
		}

		protected internal void V(llT context, lMe memo) {
			memo.Add();
			lay.Ij(memo, context, null);
		}

		protected internal void u(llT context, lMe memo, string id) {
			memo.Get(id);
			lay.Ij(memo, context, null);
		}

		protected internal void h(llT context, lMe memo) {
			memo.Update();
			lay.Ij(memo, context, null);
		}

		protected internal void i(llT context, lMe memo) {
			memo.Delete();
			lay.Ij(memo, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the credit memo QuickBooks returned.</summary>
		protected internal void u(llT context, lMe memo) {
			int count = context.Wa("customfield_name");
			bool changed = false;
			memo.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = memo.Sk("Id");
			if (count > 0) {
				u(context, memo, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.ag("customfield_name", i);
				if (!Ro.bo(name)) {
					string value = context.ag("customfield_value", i);
					memo.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				u(context, memo, id);
			}
		}

		protected internal void T(llT context, lMe memo) {
			l(context, memo, "", new lTq<string>());
		}

		/// <summary>Writes the memo as one row (the CreditMemos columns and its custom fields).</summary>
		protected internal void l(llT context, lMe memo, string rowsNext, lTq<string> elements) {
			b(context, null, memo.HX());
			context.aZ("id", memo.Sk("Id"));
			context.aZ("editsequence", memo.Sk("EditSequence"));
			context.aZ("timecreated", memo.Sk("TimeCreated"));
			context.aZ("timemodified", memo.Sk("TimeModified"));
			context.aZ("referencenumber", memo.Sk("RefNumber"));
			context.aZ("date", memo.Sk("TransactionDate"));
			context.aZ("memo", memo.Sk("Memo"));
			context.aZ("customername", memo.Sk("CustomerName"));
			context.aZ("customerid", memo.Sk("CustomerId"));
			context.aZ("totalamount", memo.Sk("TotalAmount"));
			context.aZ("creditremaining", memo.Sk("CreditRemaining"));
			context.aZ("itemcount", string.Concat(memo.ww()));
			F(context, memo.HX());
			WriteRecord(context, memo.HX());
			Lines(context, memo.HX());
			context.aZ("rows@next", rowsNext);
			context.SY();
		}
	}
}
