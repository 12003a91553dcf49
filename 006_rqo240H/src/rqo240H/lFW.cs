namespace rqo240H {
	/// <summary>
	/// The base of the CreditCardCredit operations (written from its callers lFj, lPx, GGy, GlW and
	/// DeleteCreditCardCredit, and the CreditCardCredits table): u sets the fields, l adds, w gets by id, N updates,
	/// F deletes, G sets custom fields, V and A write the row.
	/// </summary>
	internal class lFW : lSy {

		/// <summary>
		/// Header inputs (accountname/accountid, payeename/payeeid, date, referencenumber, memo), one item
		/// line per itemname/itemid (itemquantity, itemamount, itemdescription) and one expense line per
		/// expenseaccount/expenseaccountid (expenseamount, expensememo).
		/// </summary>
		protected internal void u(llT context, lMy credit) {
			SetField(context, credit, "accountname", "AccountName");
			SetField(context, credit, "accountid", "AccountId");
			SetField(context, credit, "payeename", "PayeeName");
			SetField(context, credit, "payeeid", "PayeeId");
			if (w(context.Wo("date"))) {
				credit.Sk("TransactionDate=" + lSy.y(context.Wo("date")));
			}
			SetField(context, credit, "referencenumber", "RefNumber");
			SetField(context, credit, "memo", "Memo");
			int items = System.Math.Max(context.Wa("itemname"), context.Wa("itemid"));
			for (int i = 0; i < items; i++) {
				string amount = context.ag("itemamount", i);
				credit.AddItemLine(context.ag("itemname", i), context.ag("itemid", i), context.ag("itemquantity", i), Ro.bo(amount) ? amount : lSy.cT(amount, 2), context.ag("itemdescription", i));
			}
			int expenses = System.Math.Max(context.Wa("expenseaccount"), context.Wa("expenseaccountid"));
			for (int i = 0; i < expenses; i++) {
				string amount = context.ag("expenseamount", i);
				credit.AddExpenseLine(context.ag("expenseaccount", i), context.ag("expenseaccountid", i), Ro.bo(amount) ? amount : lSy.cT(amount, 2), context.ag("expensememo", i));
			}
		}

		private void SetField(llT context, lMy credit, string input, string field) {
			if (w(context.Wo(input))) {
				credit.Sk(field + "=" + context.Wo(input));
			}
		}

		protected internal void l(llT context, lMy credit) {
			credit.Add();
			lay.Ij(credit, context, null);
		}

		protected internal void w(llT context, lMy credit, string id) {
			credit.Get(id);
			lay.Ij(credit, context, null);
		}

		protected internal void N(llT context, lMy credit) {
			credit.Update();
			lay.Ij(credit, context, null);
		}

		protected internal void F(llT context, lMy credit) {
			credit.Delete();
			lay.Ij(credit, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the credit QuickBooks returned.</summary>
		protected internal void G(llT context, lMy credit) {
			int count = context.Wa("customfield_name");
			bool changed = false;
			credit.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = credit.Sk("Id");
			if (count > 0) {
				w(context, credit, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.ag("customfield_name", i);
				if (!Ro.bo(name)) {
					string value = context.ag("customfield_value", i);
					credit.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				w(context, credit, id);
			}
		}

		protected internal void V(llT context, lMy credit) {
			A(context, credit, "", new lTq<string>());
		}

		/// <summary>Writes the credit as one row (the CreditCardCredits columns and its custom fields).</summary>
		protected internal void A(llT context, lMy credit, string rowsNext, lTq<string> elements) {
			b(context, null, credit.HX());
			context.aZ("id", credit.Sk("Id"));
			context.aZ("editsequence", credit.Sk("EditSequence"));
			context.aZ("timecreated", credit.Sk("TimeCreated"));
			context.aZ("timemodified", credit.Sk("TimeModified"));
			context.aZ("referencenumber", credit.Sk("RefNumber"));
			context.aZ("date", credit.Sk("TransactionDate"));
			context.aZ("memo", credit.Sk("Memo"));
			context.aZ("payeename", credit.Sk("PayeeName"));
			context.aZ("payeeid", credit.Sk("PayeeId"));
			context.aZ("accountname", credit.Sk("AccountName"));
			context.aZ("accountid", credit.Sk("AccountId"));
			context.aZ("amount", credit.Sk("Amount"));
			context.aZ("itemcount", string.Concat(credit.b()));
			context.aZ("expenseitemcount", string.Concat(credit.p()));
			F(context, credit.HX());
			context.aZ("rows@next", rowsNext);
			context.SY();
		}
	}
}
