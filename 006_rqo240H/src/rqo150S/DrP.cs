/*
 * Checks the connection: p comes from context.eu(), passes through DDF.c and DDF.K, and tL runs
 * DYZ with it. QX gives a fixed description with one success output.
 */
namespace rqo150S
{
  using System;
  using System.Web;
  

  internal class DrP : DDV, aMs
  {

    public void Ct(aLH context)
    {
      p = context.eu();
      DDF.c(context, p);
      DDF.K(context, p);
      ((aLE)context).tL(new DYZ(), p);
    }
    
    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info                     desc='Test the connection to see if we can communicate with QuickBooks.'>");
      info.OL("<output name='success'        desc='Whether the test was successful or not.' />");
      info.OL("</rsb:info>");
      String result = info.ToString();
      return result;
    }

  }
}
