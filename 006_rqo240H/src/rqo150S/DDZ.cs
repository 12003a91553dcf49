/*
 * Runs the operation named by the operationname input. Ct stores the context in R, takes p from
 * context.eu() and passes p through aEr.UU, DDF.c and DDF.K. It then hands p to the operation that
 * DDV.U.c returns for that name. QX returns a fixed description of those inputs.
 */
namespace rqo150S
{
  using System;
  using System.Web;


  internal class DDZ : DDV, aMs
  {

    public void Ct(aLH context)
    {
      R = context;
      p = context.eu();
      aEr.UU(context.ej(), p, false);
      DDF.c(context, p);
      DDF.K(context, p);

      string operation = context.eA("operationname");

      this.u.Clear();
      ((aLE)context).tL(DDV.U.c(operation), p);
    }

    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info                     desc='Executes a stored procedure.'>");
      info.OL("<input name='operationname'   desc='The name of the operation being executed.' required='true' />");
      info.OL("<input name='*'               desc='Inputs may vary for various operations.' />");
      info.OL("<output name='id'             desc='Id of the returned entity.' />");
      info.OL("<output name='*'              desc='Entities may be returned with many values.' />");
      info.OL("</rsb:info>");
      String result = info.ToString();
      return result;
    }

  }
}
