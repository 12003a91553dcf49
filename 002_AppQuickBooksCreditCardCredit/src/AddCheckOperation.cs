/*
 * Builds a QuickBooks add-check request from the operation context, then either sends it or writes
 * it to a file. Header fields, body fields and line items are added in that order. If writetofile
 * is empty, the request is completed, executed and its results written out. Otherwise the full
 * request is written to the file. mj returns an rsb:info description of the inputs and outputs.
 */
using System.Diagnostics;

using rqo240H;
using DescriptionBuilder = System.Text.StringBuilder;

namespace App.QuickBooks.CreditCardCredit {
    class AddCheckOperation : ConnectorBase, Operation {

		public void Run(OperationContext context) {
			RequestBuilder request = new RequestBuilder(new Check(null, new object()));
			AddHeaderFields(context, request);
			AddBodyFields(context, request);
			AddLineItems(context, request);

			// skipWrite is true when writetofile names a file: the send branch is skipped and the full
			// request is written out instead.
			bool skipWrite = !TextHelper.IsEmpty(context.GetInput("writetofile"));
      if (!skipWrite) {
				// Complete runs only on the send path; the file path skips it and instead tags the
				// request with FullRequest=True.
				request.Complete();
				Execute(context, request);
				WriteResults(context, request);
				return;
      }
			request.AddAttribute("FullRequest=True");
      WriteRequestToFile(context, request.GetRequest());
		}

		public string mj() {
			DescriptionBuilder sb = new DescriptionBuilder();
			sb.Append("<rsb:info                   " +
				"desc='Adds a Check in QuickBooks.'>"
				);
			sb.Append(InfoSections.Header);
			sb.Append(InfoSections.Inputs);

			// outputitem falls back to transaction; GetExtraInputs appends its inputs after it,
			// still before the outputs section.
			sb.Append("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, " +
				"each output item will be a transaction.' " +
				"default='transaction' " +
				"values='transaction,lineitem,expenseitem'/>");
			sb.Append(GetExtraInputs());
			sb.Append(InfoSections.Outputs);
			sb.Append(ConnectorBase.CommonOutputs);

			sb.Append("</rsb:info>");
			string s = sb.ToString();
			return s;
		}

    /// <summary>
    /// Always returns zero.
    /// </summary>
    protected internal override int GetPriority() {
      int order = 0;
      return order;
    }

	}
}
