/*
 * Adds an estimate for a customer found by name or id. The customer is queried first, its billing
 * address and, conditionally, its shipping address are copied onto the estimate, and base-class A
 * and x fill the rest. The request is then sent and output is emitted, or, when writetofile is
 * set, the request text is written to that file. In batch mode the built request fragment is
 * emitted instead of the normal output.
 */
namespace rqo240H {
  using System;
  using System.Globalization;
  using System.Data.Odbc;
  using System.Resources;
  using System.Web;
  internal class lFh : EstimateExecutorBase, Operation
  {
    /// <summary>
    /// Handles the data event of the addestimate command.
    /// </summary>
    /// <param name="pi">a reference to the row pipeline instance. </param>
    public void Run(OperationContext pi)
    {
        EstimateWrapper oRows = new EstimateWrapper(pi);
        try
        {
            this.V(pi, oRows);
        }
        catch (Exception e)
        {
            throw new OperationFailedException(e);
        }
    }

    public string mj()
    {
        string protocol = "";
        return protocol;
    }

    /// <summary>
    /// Set the Customer Information.
    /// </summary>
    /// <param name="pi">a pointer to row pipeline instance</param>
    /// <param name="oRows">Request instance where the values needs to
    /// bet set</param>
    private void V(OperationContext pi, EstimateWrapper oRows)
    {
      CustomerWrapper customerQuery = new CustomerWrapper(pi);
      string name = pi.GetInput("customername");
      string id = pi.GetInput("customerid");

      // At least one of name or id is required; when both are given, the name is used in the
      // lookup below.
      if (TextHelper.IsEmpty(name) && TextHelper.IsEmpty(id))
      {
        throw CodedErrors.Create("500",
                          "Customer name or id is missing."
                          );
      }
      if (TextHelper.EqualsIgnoreCase(pi.GetInput("isBatchRequest"), "true"))
      {
        // In batch mode the id is passed here when present, and the name otherwise.
        UseLookupResponse(customerQuery, pi, TextHelper.OrFallback(id, name));
      }

      this.LogRequest(pi, "CustomerQuery", null);

      try
      {
        if (!TextHelper.IsEmpty(name))
        {
          this.oV(pi, customerQuery, name);
          oRows.V(name);
        }
        else
        {
          this.oQ(pi, customerQuery, id);
          oRows.G(id);
        }
      }
      catch (Exception e)
      {
        throw new OperationFailedException(e);
      }
      finally
      {
        // Runs in finally, so the query text is logged even when the lookup fails.
        this.LogRequest(pi, null, customerQuery.Hq());
      }

      this.LogResponse(pi, "CustomerQuery", customerQuery.HX());

      oRows.l(this.BuildAddress(pi, "billing", customerQuery.GetBillAddress()));
      // ShippingAddress is set unless the value of PC() is one of the six listed strings or
      // converts to a number below 7.
      if (!((customerQuery.PC().Equals("CA2.0")) || (customerQuery.PC().Equals("CA3.0")) || (customerQuery.PC().Equals("UK2.0")) || (customerQuery.PC().Equals("UK3.0"))
        || (customerQuery.PC().Equals("OZ2.0")) || (customerQuery.PC().Equals("AU3.0")) || (TextHelper.ToDouble(customerQuery.PC(), 8, CultureInfo.InvariantCulture) < 7)))
      {
        oRows.Sk("ShippingAddress=" + this.BuildAddress(pi, "shipping", customerQuery.GetShipAddress()));
      }

      this.A(pi, oRows);
      this.x(pi, oRows);
      if (TextHelper.EqualsIgnoreCase(pi.GetInput("isBatchRequest"), "true"))
      {
        oRows.Sd(1);
      }
      this.LogRequest(pi, "EstimateAdd", null);

      // With writetofile empty the request is sent now; otherwise it is built unsent (Sd(1)) and
      // the full request text is written to that file instead.
      if (TextHelper.IsEmpty(pi.GetInput("writetofile")))
      {
        try
        {
          b(pi, oRows);
        }
        catch (Exception e)
        {
          throw new OperationFailedException(e);
        }
        finally
        {
          this.LogRequest(pi, null, oRows.Hq());
        }

        this.LogResponse(pi, "EstimateAdd", null);

        this.y(pi, oRows);
        if (TextHelper.EqualsIgnoreCase(pi.GetInput("isBatchRequest"), "true"))
        {
          string res = oRows.Hq();
          // Batch output is the request text from <EstimateAddRq> up to </QBXMLMsgsRq>, emitted as
          // one row in QBBatchRequestAggregate.
          res = StringParts.Between(res, res.IndexOf("<EstimateAddRq>"), res.IndexOf("</QBXMLMsgsRq>"));
          pi.SetValue("QBBatchRequestAggregate", res);
          pi.EndRow();
        }
        else
        {
          this.G(pi, oRows);
        }
      }
      else
      {
        oRows.Sk("FullRequest=True");
        oRows.Sd(1);
        b(pi, oRows);
        WriteRequestToFile(pi, oRows.Hq());
      }

    }

    /// <summary>
    /// Returning 0 makes the inherited line-item code treat every line as new.
    /// </summary>
    protected internal override int EditMode()
    {
      int inventoryadjustmentaggregatesearch = 0;
      return inventoryadjustmentaggregatesearch;
    }

  }

}
