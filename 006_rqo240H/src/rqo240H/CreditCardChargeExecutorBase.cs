namespace rqo240H {
	/// <summary>
	/// The base of the CreditCardCharge operations (written from its callers lFo, lPy, GGh, Glo and
	/// DeleteCreditCardCharge, and the CreditCardCharges table): V sets the fields, C adds, M gets by id or
	/// deletes, p updates or writes a row, G sets custom fields, b writes the row.
	/// </summary>
	internal class CreditCardChargeExecutorBase : OperationBase {

		/// <summary>
		/// Header inputs (accountname/accountid, payeename/payeeid, date, referencenumber, memo), the item lines
		/// (itemname#/itemid#, itemquantity#, itemcost#, itemamount#, itemdescription#) and the expense lines
		/// (expenseaccount#/expenseaccountid#, expenseamount#, expensememo#), each line added, or changed or removed by
		/// item_behavior#/expensebehavior# (OperationBase.ItemLines, ExpenseLines).
		/// </summary>
		protected internal void V(OperationContext context, CreditCardChargeWrapper charge) {
			SetField(context, charge, "accountname", "AccountName");
			SetField(context, charge, "accountid", "AccountId");
			SetField(context, charge, "payeename", "PayeeName");
			SetField(context, charge, "payeeid", "PayeeId");
			if (IsGiven(context.GetInput("date"))) {
				charge.Sk("TransactionDate=" + OperationBase.FormatDate(context.GetInput("date")));
			}
			SetField(context, charge, "referencenumber", "RefNumber");
			SetField(context, charge, "memo", "Memo");
			ItemLines(context, charge.ItemLines(), () => new ItemLine());
			ExpenseLines(context, charge.ExpenseLines());
		}

		private void SetField(OperationContext context, CreditCardChargeWrapper charge, string input, string field) {
			if (IsGiven(context.GetInput(input))) {
				charge.Sk(field + "=" + context.GetInput(input));
			}
		}

		protected internal void C(OperationContext context, CreditCardChargeWrapper charge) {
			charge.Add();
			ExchangeSteps.AfterExchange(charge, context, null);
		}

		protected internal void M(OperationContext context, CreditCardChargeWrapper charge, string id) {
			charge.Get(id);
			ExchangeSteps.AfterExchange(charge, context, null);
		}

		protected internal void p(OperationContext context, CreditCardChargeWrapper charge) {
			charge.Update();
			ExchangeSteps.AfterExchange(charge, context, null);
		}

		protected internal void M(OperationContext context, CreditCardChargeWrapper charge) {
			charge.Delete();
			ExchangeSteps.AfterExchange(charge, context, null);
		}

		/// <summary>Sets the customfield_name/customfield_value pairs on the charge QuickBooks returned.</summary>
		protected internal void G(OperationContext context, CreditCardChargeWrapper charge) {
			int count = context.InputCount("customfield_name");
			bool changed = false;
			charge.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string id = charge.Sk("Id");
			if (count > 0) {
				M(context, charge, id);
			}
			for (int i = 0; i < count; i++) {
				string name = context.GetInputAt("customfield_name", i);
				if (!TextHelper.IsEmpty(name)) {
					string value = context.GetInputAt("customfield_value", i);
					charge.SetCustomField(name, value == null ? "" : value);
					changed = true;
				}
			}
			if (changed) {
				M(context, charge, id);
			}
		}

		protected internal void b(OperationContext context, CreditCardChargeWrapper charge) {
			p(context, charge, "", new SimpleList<string>());
		}

		/// <summary>Writes the charge as one row (the CreditCardCharges columns and its custom fields).</summary>
		protected internal void p(OperationContext context, CreditCardChargeWrapper charge, string rowsNext, SimpleList<string> elements) {
			LogResponse(context, null, charge.HX());
			context.SetValue("id", charge.Sk("Id"));
			context.SetValue("editsequence", charge.Sk("EditSequence"));
			context.SetValue("timecreated", charge.Sk("TimeCreated"));
			context.SetValue("timemodified", charge.Sk("TimeModified"));
			context.SetValue("referencenumber", charge.Sk("RefNumber"));
			context.SetValue("date", charge.Sk("TransactionDate"));
			context.SetValue("memo", charge.Sk("Memo"));
			context.SetValue("payeename", charge.Sk("PayeeName"));
			context.SetValue("payeeid", charge.Sk("PayeeId"));
			context.SetValue("accountname", charge.Sk("AccountName"));
			context.SetValue("accountid", charge.Sk("AccountId"));
			context.SetValue("amount", charge.Sk("Amount"));
			context.SetValue("itemcount", string.Concat(charge.ItemLineCount()));
			context.SetValue("expenseitemcount", string.Concat(charge.ExpenseLineCount()));
			WriteCustomFields(context, charge.HX());
			WriteRecord(context, charge.HX());
			Lines(context, charge.HX());
			context.SetValue("rows@next", rowsNext);
			context.EndRow();
		}
	}
}
