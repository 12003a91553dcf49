using System.Diagnostics;

using evdefen.util;
using evdefen.ds;

namespace App.QuickBooks.CreditCardCredit {
    class AddCheckOperation : QuickBooksRequestBase, ICommand {

		public void Process(IRequestContext context) {
			// Header fields go on first, then item lines, then expense lines, so lines are added
			// in that order.
			CheckRequestBuilder request = new CheckRequestBuilder();
			ApplyHeaderFields(context, request);
			ApplyItemLines(context, request);
			ApplyExpenseLines(context, request);

			// The flag name reads inverted: skipWrite is false when writetofile is true, so that
			// branch builds the full request and writes it out instead of sending it.
			bool skipWrite = !OptionParser.ParseBool(context.GetInput("writetofile"));
      if (!skipWrite) {
				request.Complete();
				ExecuteRequest(context, request);
				OutputResults(context, request);
				return;
      }
			// Only the non-sending path marks the request as full before building its XML.
			request.AddFlag("FullRequest=True");
      WriteRequest(context, request.BuildXml());
		}

		public string BuildInfoXml() {
			DescriptionBuilder sb = new DescriptionBuilder();
			sb.Append("<rsb:info                   " +
				"desc='Adds a Check in QuickBooks.'>"
				);
			sb.Append(InfoSections.HeaderInputs);
			sb.Append(InfoSections.AccountInputs);
			sb.Append(InfoSections.PayeeInputs);

			// Output items default to whole transactions unless lineitem or expenseitem is chosen.
			sb.Append("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, " +
				"each output item will be a transaction.' " +
				"default='transaction' " +
				"values='transaction,lineitem,expenseitem'/>");
			sb.Append(GetItemLineInputs());
			sb.Append(InfoSections.LineItemInputs);
			sb.Append(GetExpenseLineInputs());
			sb.Append(GetOutputs());
			sb.Append(QuickBooksRequestBase.StandardInputs);
			sb.Append(QuickBooksRequestBase.WriteToFileInputs);
			sb.Append(QuickBooksRequestBase.StandardOutputs);

			sb.Append("</rsb:info>");
			string s = sb.ToString();
			return s;
		}

    /// <summary>
    /// Always returns zero.
    /// </summary>
    protected internal override int GetExecutionOrder() {
      int order = 0;
      return order;
    }

	}
}
