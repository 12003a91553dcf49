using System;
using System.Xml.Serialization;
using rqo240H;
using DescriptionBuilder = System.Text.StringBuilder;

namespace App.QuickBooks.CreditCardCredit
{
  internal class CreditCardChargeCommand : ConnectorBase, MM 
  {
    internal static char[] TrimCharacters;

    public void mU(llT context)
    {
      RequestBuilder writer = new RequestBuilder(new Gqa(null, new object()));
      this.AddHeaderFields(context, writer);
      this.AddBodyFields(context, writer);
      this.AddLineItems(context, writer);

      // When the writetofile option is set, the request is only written out for saving; otherwise
      // it is sent and the resulting transactions are returned.
      if (Ro.bo(context.Wo("writetofile")))
      {
        writer.Complete();
        this.Execute(context, writer);
        this.WriteResults(context, writer);
      }
      else
      {
        // Marks the writer's content as the complete request before it is handed on to be sent.
        writer.AddAttribute("FullRequest=True");
        this.WriteRequestToFile(context, writer.GetRequest());
      }
    }

    /// <summary>
    /// Describes the operation's inputs, with transaction as the default output item.
    /// </summary>
    public String mj()
    {
      DescriptionBuilder builder = new DescriptionBuilder();

      builder.Append("<rsb:info             desc='Adds a Credit card charge in QuickBooks.'>");
      builder.Append("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
      builder.Append(InfoSections.Header);
      builder.Append(InfoSections.Inputs);
      builder.Append(InfoSections.Outputs);
      builder.Append(this.GetExtraInputs());
      builder.Append(ConnectorBase.CommonOutputs);
      builder.Append("</rsb:info>");
      string str = builder.ToString();
      return str;
    }


    /// <summary>
    /// A count of zero means no retries.
    /// </summary>
    protected override internal int GetPriority()
    {
      int i = 0;
      return i;
    }
  }
}
