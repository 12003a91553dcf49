/*
 * Describes and runs the command that adds a credit card charge in QuickBooks. Execute builds one
 * ResponseWriter and passes it through a fixed chain of calls, and the "writetofile" option picks
 * how the chain ends. BuildDescription joins an rsb:info block from fixed and shared sections.
 */
using System;
using System.Xml.Serialization;

namespace App.QuickBooks.CreditCardCredit
{
  internal class CreditCardChargeCommand : CommandBase, ICommand 
  {
    internal static char[] TrimCharacters;

    public void Execute(IRequestContext context)
    {
      ResponseWriter writer = new ResponseWriter();
      this.qd(context, writer);
      this.q(context, writer);
      this.f(context, writer);

      // When "writetofile" parses as true, two more writer steps run; otherwise the writer is
      // marked FullRequest=True and its result is passed on.
      if (OptionParser.Bo(context.vH("writetofile")))
      {
        writer.LN();
        this.a(context, writer);
        this.j(context, writer);
      }
      else
      {
        writer.TT("FullRequest=True");
        this.kM(context, writer.LL());
      }
    }

    public String BuildDescription()
    {
      DescriptionBuilder builder = new DescriptionBuilder();

      builder.bv("<rsb:info             desc='Adds a Credit card charge in QuickBooks.'>");
      // outputitem defaults to transaction and accepts transaction, lineitem or expenseitem.
      builder.bv("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
      builder.bv(InfoSections.Y);
      builder.bv(InfoSections.p);
      builder.bv(InfoSections.C);
      builder.bv(this.x());
      builder.bv(CommandBase.M);
      // The closing tag comes last so the rsb:info element wraps every section added above.
      builder.bv("</rsb:info>");
      string str = builder.ToString();
      return str;
    }


    protected override internal int GetRetryCount()
    {
      // Zero means this command reports no retries.
      int i = 0;
      return i;
    }
  }
}
