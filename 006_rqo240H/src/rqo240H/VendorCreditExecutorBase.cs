namespace rqo240H {
	/// <summary>
	/// The base of the VendorCredit operations (written from its callers lqx, lZc, GuB, lKF and GlP, and the
	/// VendorCredits table): G sets the fields, J adds, x gets by id, h updates, b deletes, A sets custom fields,
	/// C and i write the row.
	/// </summary>
	internal class VendorCreditExecutorBase : lSy {

		/// <summary>
		/// Header inputs (vendorname/vendorid, accountspayable/accountspayableid, date, referencenumber, memo), the item
		/// lines (itemname#/itemid#, itemquantity#, itemcost#, itemamount#, itemdescription#) and the expense lines
		/// (expenseaccount#/expenseaccountid#, expenseamount#, expensememo#), each line added, or changed or removed by
		/// item_behavior#/expensebehavior# (lSy.ItemLines, ExpenseLines).
		/// </summary>
		protected internal void G(llT context, Guh credit) {
			SetField(context, credit, "vendorname", "VendorName");
			SetField(context, credit, "vendorid", "VendorId");
			SetField(context, credit, "accountspayable", "APAccountName");
			SetField(context, credit, "accountspayableid", "APAccountId");
			if (w(context.Wo("date"))) {
				credit.Sk("TransactionDate=" + lSy.y(context.Wo("date")));
			}
			SetField(context, credit, "referencenumber", "RefNumber");
			SetField(context, credit, "memo", "Memo");
			ItemLines(context, credit.ItemLines(), () => new Gql());
			ExpenseLines(context, credit.ExpenseLines());
		}

		private void SetField(llT context, Guh credit, string input, string field) {
			if (w(context.Wo(input))) {
				credit.Sk(field + "=" + context.Wo(input));
			}
		}

		protected internal void J(llT context, Guh credit) {
			credit.Add();
			lay.Ij(credit, context, null);
		}

		protected internal void x(llT context, Guh credit, string id) {
			credit.Get(id);
			lay.Ij(credit, context, null);
		}

		protected internal void h(llT context, Guh credit) {
			credit.Update();
			lay.Ij(credit, context, null);
		}

		protected internal void b(llT context, Guh credit) {
			credit.Delete();
			lay.Ij(credit, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the credit QuickBooks returned.</summary>
		protected internal void A(llT context, Guh credit) {
			int count = context.Wa("customfield_name");
			bool changed = false;
			credit.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = credit.Sk("Id");
			if (count > 0) {
				x(context, credit, id);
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
				x(context, credit, id);
			}
		}

		protected internal void C(llT context, Guh credit) {
			i(context, credit, "", new lTq<string>());
		}

		/// <summary>Writes the credit as one row (the VendorCredits columns and its custom fields).</summary>
		protected internal void i(llT context, Guh credit, string rowsNext, lTq<string> elements) {
			b(context, null, credit.HX());
			context.aZ("id", credit.Sk("Id"));
			context.aZ("editsequence", credit.Sk("EditSequence"));
			context.aZ("timecreated", credit.Sk("TimeCreated"));
			context.aZ("timemodified", credit.Sk("TimeModified"));
			context.aZ("referencenumber", credit.Sk("RefNumber"));
			context.aZ("date", credit.Sk("TransactionDate"));
			context.aZ("memo", credit.Sk("Memo"));
			context.aZ("vendorname", credit.Sk("VendorName"));
			context.aZ("vendorid", credit.Sk("VendorId"));
			context.aZ("creditamount", credit.Sk("Amount"));
			context.aZ("itemcount", string.Concat(credit.h()));
			context.aZ("expenseitemcount", string.Concat(credit.y()));
			F(context, credit.HX());
			WriteRecord(context, credit.HX());
			Lines(context, credit.HX());
			context.aZ("rows@next", rowsNext);
			context.SY();
		}
	}
}
