/*
 * Builds a QuickBooks credit card credit request from the context's inputs, then either executes
 * it and writes results or saves the full request to a file, depending on the 'writetofile' input.
 * GetDescription assembles the connector's input and output metadata markup.
 */
namespace App.QuickBooks.CreditCardCredit {
  internal class CreditCardCreditConnector : ConnectorBase, ICommand {
    public void Process(IRequestContext b) {
      RequestBuilder c = new RequestBuilder();
      // Header, body and line items all go into one builder, in this order, before it is completed
      // or written out.
      AddHeaderFields(b, c);
      AddBodyFields(b, c);
      AddLineItems(b, c);
      bool n = !OptionParser.ParseBool(b.GetInput("writetofile"));
      if (!n) {
        c.Complete();
        Execute(b, c);
        WriteResults(b, c);
      } else {
        c.AddAttribute("FullRequest=True");
        WriteRequestToFile(b, c.GetRequest());
      }
    }
    public string GetDescription() {
      DescriptionBuilder b = new DescriptionBuilder();
      b.Append("<rsb:info             desc='Adds a Credit card credit in QuickBooks.'>");
      b.Append(InfoSections.Header);
      b.Append(InfoSections.Inputs);
      b.Append("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
      b.Append(InfoSections.Outputs);
      b.Append(GetExtraInputs());
      b.Append(ConnectorBase.CommonOutputs);
      // The closing tag must come last so every appended section stays inside the info element.
      b.Append("</rsb:info>");
      string c = b.ToString();
      return c;
    }
    protected internal override int GetPriority() {
      int b = 0;
      return b;
    }
  }
}
