using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace rqo240H {
	internal partial class OperationBase {
		/// <summary>Writes the lines of a record into the row being written (Lines(AttributeBag, string)).</summary>
		protected internal static void Lines(OperationContext context, string xml) {
			Lines(context.CurrentRow(), xml);
		}

		/// <summary>
		/// Writes the lines of a record into a row, named as p(OperationContext, PathXmlReader, string) names the lines of a record it reads
		/// (SearchExecutorBase): the values of an element's first line under Element_…, of its line n under Element[n]_…, each line's
		/// XML under ElementAgg. The lines are the elements p takes as lines and the repeated aggregates p reads as
		/// one: AppliedToTxnRet, a customer's ShipToAddress, AdditionalNotesRet and ContactsRet, an item group's
		/// ItemGroupLine and an employee's Earnings (in EmployeePayrollInfo). xml is the record (XRet) or a response
		/// holding it. The line item tables read these values (ExecutorBase.b). A line whose XML the row already holds (written by
		/// p, which WriteRecord runs first) is not added again.
		/// </summary>
		protected internal static void Lines(AttributeBag row, string xml) {
			XElement record;
			try {
				record = XDocument.Parse(xml).Root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName.EndsWith("Ret"));
			} catch (XmlException) {
				return;
			}
			if (record == null) {
				return;
			}
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (XElement line in record.Elements().Concat(record.Elements("EmployeePayrollInfo").Elements("Earnings"))) {
				string name = line.Name.LocalName;
				if (!(name.Equals("LinkedTxn") || name.EndsWith("LineRet") || name.Equals("JournalDebitLine") || name.Equals("JournalCreditLine")
						|| name.Equals("RelatedUnit") || name.Equals("DefaultUnit") || name.Equals("PriceLevelPerItemRet") || name.Equals("RateHistory")
						|| name.Equals("AppliedToTxnRet") || name.Equals("ShipToAddress") || name.Equals("AdditionalNotesRet") || name.Equals("ContactsRet")
						|| name.Equals("ItemGroupLine") || name.Equals("Earnings"))) {
					continue;
				}
				int n;
				counts[name] = n = (counts.TryGetValue(name, out n) ? n : 0) + 1;
				string aggregate = (name.Equals("LineRet") ? "LineAggregate" : name) + "Agg";
				if (row.ValueCount(aggregate) < n) {
					row.Set(aggregate + "#", line.ToString(SaveOptions.DisableFormatting));
				}
				string prefix = n == 1 ? name : name + "[" + n + "]";
				foreach (XElement leaf in line.Descendants().Where(e => !e.HasElements)) {
					row.Set(prefix + "_" + string.Join("_", leaf.AncestorsAndSelf().TakeWhile(e => e != line).Reverse().Select(e => e.Name.LocalName)) + "#", leaf.Value);
				}
			}
		}

		/// <summary>How many line inputs a request holds: the most values one of the inputs named holds.</summary>
		protected internal static int LineCount(OperationContext request, params string[] inputs) {
			return inputs.Max(input => request.InputCount(input));
		}

		/// <summary>
		/// The line that line input n stands for among a transaction's count lines, read as InvoiceExecutorBase reads item_behavior and
		/// itemlineid (the inputs ExecutorBase.l names: behavior, e.g. expensebehavior, and lineId, e.g. expenselineid): UPDATE
		/// gives the index of the line whose TxnLineID (id) lineId# names, DELETE removes that line (remove) and gives
		/// -1, another action adds a line (add) and gives its index, on a change (Hg() 1) a new one (setId -1). A line
		/// ID that no line has gives 500, and so does deleting the last line of the list (a change that sends no line of
		/// a list keeps its lines; QBDeposit and lfq refuse it the same way).
		/// </summary>
		protected internal int LineAt(OperationContext request, string behavior, string lineId, int n, int count, Func<int, string> id, Action<int> remove, Action add, Action<int, string> setId) {
			string action = (request.GetInputAt(behavior, n) ?? "").ToUpper();
			if (!action.Equals("UPDATE") && !action.Equals("DELETE")) {
				add();
				if (EditMode() == 1) {
					setId(count, "-1");
				}
				return count;
			}
			string line = request.GetInputAt(lineId, n);
			int at = count - 1;
			while (at >= 0 && id(at) != line) {
				at--;
			}
			if (at < 0) {
				throw CodedErrors.Create("500", "The line item of lineid {0} can not be found.", new object[] { line });
			}
			if (action.Equals("DELETE")) {
				if (count == 1) {
					throw CodedErrors.Create("500", "You may not delete the last Line Item in a Transaction. If you need to delete the transaction, perform a delete using the Transaction Id.", new object[0]);
				}
				remove(at);
				return -1;
			}
			return at;
		}

		/// <summary>LineAt over an entity's list of lines (QbRefAggregateField), new lines made by create.</summary>
		protected internal int LineAt(OperationContext request, string behavior, string lineId, int n, IList lines, Func<QbRefAggregateField> create) {
			return LineAt(request, behavior, lineId, n, lines.Count, i => ((QbRefAggregateField) lines[i]).GetLineId(), lines.RemoveAt, () => lines.Add(create()), (i, value) => ((QbRefAggregateField) lines[i]).SetLineId(value));
		}

		/// <summary>
		/// Changes an entity's item lines (new ones made by create) by the item inputs, line by line as LineAt reads
		/// item_behavior#/itemlineid#: itemname#, itemid#, itemdescription#, itemquantity#, itemrate# (a line with a
		/// rate), itemcost#, itemamount#, only those given.
		/// </summary>
		protected internal void ItemLines(OperationContext request, IList lines, Func<ItemLine> create) {
			for (int n = 0; n < LineCount(request, "itemname", "itemid", "item_behavior"); n++) {
				int at = LineAt(request, "item_behavior", "itemlineid", n, lines, create);
				if (at < 0) {
					continue;
				}
				ItemLine line = (ItemLine) lines[at];
				if (IsGiven(request.GetInputAt("itemname", n))) {
					line.itemRef.SetFullName(request.GetInputAt("itemname", n));
				}
				if (IsGiven(request.GetInputAt("itemid", n))) {
					line.itemRef.SetListId(request.GetInputAt("itemid", n));
				}
				if (IsGiven(request.GetInputAt("itemdescription", n))) {
					line.desc.ChangeValue(request.GetInputAt("itemdescription", n));
				}
				if (IsGiven(request.GetInputAt("itemquantity", n))) {
					line.quantity.ChangeValue(request.GetInputAt("itemquantity", n));
				}
				if (IsGiven(request.GetInputAt("itemrate", n)) && line is PricedItemLine) {
					((PricedItemLine) line).rate.ChangeValue(Amount(request.GetInputAt("itemrate", n)));
				}
				if (IsGiven(request.GetInputAt("itemcost", n))) {
					line.cost.ChangeValue(Amount(request.GetInputAt("itemcost", n)));
				}
				if (IsGiven(request.GetInputAt("itemamount", n))) {
					line.amount.ChangeValue(Amount(request.GetInputAt("itemamount", n)));
				}
			}
		}

		/// <summary>
		/// Changes an entity's expense lines (ExpenseLine) by the expense inputs, line by line as LineAt reads expensebehavior#/
		/// expenselineid#: expenseaccount#, expenseaccountid#, expenseamount#, expensememo#, only those given.
		/// </summary>
		protected internal void ExpenseLines(OperationContext request, IList lines) {
			for (int n = 0; n < LineCount(request, "expenseaccount", "expenseaccountid", "expensebehavior"); n++) {
				int at = LineAt(request, "expensebehavior", "expenselineid", n, lines, () => new ExpenseLine());
				if (at < 0) {
					continue;
				}
				ExpenseLine line = (ExpenseLine) lines[at];
				if (IsGiven(request.GetInputAt("expenseaccount", n))) {
					line.b(request.GetInputAt("expenseaccount", n));
				}
				if (IsGiven(request.GetInputAt("expenseaccountid", n))) {
					line.V(request.GetInputAt("expenseaccountid", n));
				}
				if (IsGiven(request.GetInputAt("expenseamount", n))) {
					line.SetAmount(Amount(request.GetInputAt("expenseamount", n)));
				}
				if (IsGiven(request.GetInputAt("expensememo", n))) {
					line.s(request.GetInputAt("expensememo", n));
				}
			}
		}

		/// <summary>An amount given as two decimals (cT); an empty one as it is.</summary>
		private static string Amount(string value) {
			return TextHelper.IsEmpty(value) ? value : TrimDecimals(value, 2);
		}
	}
}
