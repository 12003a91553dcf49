/*
 * Handles a CheckAdd request by building a gfA from the given mdY and running a sequence of steps
 * on both, with any exception rethrown wrapped in QH. Which path runs depends on the "writetofile"
 * and "isBatchRequest" values read from the mdY. Batch requests store a slice of the request text
 * instead of calling i.
 */
using System;
using System.Management;
using System.Web.UI;

namespace rqo230M
{
    /// <summary>
    /// An implementation of the CheckAdd method for qbXML.
    /// </summary>
    class QbCheckAdd : gPQ, dR
    {
      public void sr(mdY oSt)
      {
        gfA oRqb = new gfA(oSt);
        try
        {
          this.ProcessRequest(oSt, oRqb);
        }
        catch (Exception ex)
        {
          throw new QH(ex);
        }
      }

      public string kW()
      {
        string sQB = "";
        return sQB;
      }

      private void ProcessRequest(mdY oSt, gfA oRqb)
      {
        this.S(oSt, oRqb);
        // Because bz is negated, the block runs when eV.wo holds for the "isBatchRequest" value
        // and "true".
        bool bz = !eV.wo(oSt.yO("isBatchRequest"), "true");
        if (!bz)
        {
          oRqb.Lp(1);
        }
        C(oSt, "CheckAdd", null);
        bz = !eV.Kc(oSt.yO("writetofile"));
        if (!bz)
        {
          try
          {
            this.l(oSt, oRqb);
          }
          catch (Exception ex)
          {
            throw new QH(ex);
          }
          finally
          {
            // In finally, so C still gets oRqb.rz() when l throws.
            this.C(oSt, null, oRqb.rz());
          }
          this.P(oSt, "CheckAdd", null);
          this.g(oSt, oRqb);
          bz = !eV.wo(oSt.yO("isBatchRequest"), "true");
          if (!bz)
          {
            string sT = oRqb.rz();
            // Keeps the span ggK.F takes from the "<CheckAddRq>" index up to the "</QBXMLMsgsRq>"
            // index.
            sT = ggK.F(sT, sT.IndexOf( "<CheckAddRq>" ), sT.IndexOf( "</QBXMLMsgsRq>" ));
            oSt.Op( "QBBatchRequestAggregate", sT );
            oSt.Lh();
          }
          else
          {
            this.i(oSt, oRqb);
          }
        }
        else
        {
          // Reached when eV.Kc is false for "writetofile".
          oRqb.LG( "FullRequest=True" );
          oRqb.Lp(1);
          this.l(oSt, oRqb);
          this.Pm(oSt, oRqb.rz());
        }
      }

      protected internal override int JE()
      {
        int kXt = 0;
        return kXt;
      }
    }
}
