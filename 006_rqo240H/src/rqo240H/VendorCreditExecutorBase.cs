namespace rqo240H {
	/// <summary>
	/// The base of the VendorCredit operations (written from its callers lqx, lZc, GuB, lKF and GlP, and the
	/// VendorCredits table): G sets the fields, J adds, x gets by id, h updates, b deletes, A sets custom fields,
	/// C and i write the row.
	/// </summary>
	internal class VendorCreditExecutorBase : OperationBase {

		/// <summary>
		/// Header inputs (vendorname/vendorid, accountspayable/accountspayableid, date, referencenumber, memo), the item
		/// lines (itemname#/itemid#, itemquantity#, itemcost#, itemamount#, itemdescription#) and the expense lines
		/// (expenseaccount#/expenseaccountid#, expenseamount#, expensememo#), each line added, or changed or removed by
		/// item_behavior#/expensebehavior# (OperationBase.ItemLines, ExpenseLines).
		/// </summary>
		protected internal void G(OperationContext context, VendorCreditWrapper credit) {
			SetField(context, credit, "vendorname", "VendorName");
			SetField(context, credit, "vendorid", "VendorId");
			SetField(context, credit, "accountspayable", "APAccountName");
			SetField(context, credit, "accountspayableid", "APAccountId");
			if (IsGiven(context.GetInput("date"))) {
				credit.Sk("TransactionDate=" + OperationBase.FormatDate(context.GetInput("date")));
			}
			SetField(context, credit, "referencenumber", "RefNumber");
			SetField(context, credit, "memo", "Memo");
			ItemLines(context, credit.ItemLines(), () => new ItemLine());
			ExpenseLines(context, credit.ExpenseLines());
		}

		private void SetField(OperationContext context, VendorCreditWrapper credit, string input, string field) {
			if (IsGiven(context.GetInput(input))) {
				credit.Sk(field + "=" + context.GetInput(input));
			}
		}

		protected internal void J(OperationContext context, VendorCreditWrapper credit) {
			credit.Add();
			ExchangeSteps.AfterExchange(credit, context, null);
		}

		protected internal void x(OperationContext context, VendorCreditWrapper credit, string id) {
			credit.Get(id);
			ExchangeSteps.AfterExchange(credit, context, null);
		}

		protected internal void h(OperationContext context, VendorCreditWrapper credit) {
			credit.Update();
			ExchangeSteps.AfterExchange(credit, context, null);
		}

		protected internal void b(OperationContext context, VendorCreditWrapper credit) {
			credit.Delete();
			ExchangeSteps.AfterExchange(credit, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the credit QuickBooks returned.</summary>
		protected internal void A(OperationContext context, VendorCreditWrapper credit) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			credit.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = credit.Sk("Id");
			if (count > 0) {
				x(context, credit, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					credit.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				x(context, credit, id);
			}
		}

		protected internal void C(OperationContext context, VendorCreditWrapper credit) {
			i(context, credit, "", new SimpleList<string>());
		}

		/// <summary>Writes the credit as one row (the VendorCredits columns and its custom fields).</summary>
		protected internal void i(OperationContext context, VendorCreditWrapper credit, string rowsNext, SimpleList<string> elements) {
			LogResponse(context, null, credit.HX());
			context.SetValue("id", credit.Sk("Id"));
			context.SetValue("editsequence", credit.Sk("EditSequence"));
			context.SetValue("timecreated", credit.Sk("TimeCreated"));
			context.SetValue("timemodified", credit.Sk("TimeModified"));
			context.SetValue("referencenumber", credit.Sk("RefNumber"));
			context.SetValue("date", credit.Sk("TransactionDate"));
			context.SetValue("memo", credit.Sk("Memo"));
			context.SetValue("vendorname", credit.Sk("VendorName"));
			context.SetValue("vendorid", credit.Sk("VendorId"));
			context.SetValue("creditamount", credit.Sk("Amount"));
			context.SetValue("itemcount", string.Concat(credit.ItemLineCount()));
			context.SetValue("expenseitemcount", string.Concat(credit.ExpenseLineCount()));
			WriteCustomFields(context, credit.HX());
			WriteRecord(context, credit.HX());
			Lines(context, credit.HX());
			context.SetValue("rows@next", rowsNext);
			context.EndRow();
		}
	}
}
