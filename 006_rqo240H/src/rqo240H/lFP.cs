/*
 * Adds a price level from one operation row. Run builds a wrapper and calls e, which requires a
 * name, copies inputs through b and i, and then either sends with F and writes results via M,
 * returns a batch fragment, or writes the built request to file.
 */
using System;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Transactions;
using System.Web.SessionState;
using System.Security.Principal;
using System.Management;
using System.Security.Permissions;

namespace rqo240H
{
  internal class lFP : PriceLevelExecutorBase, Operation
  {

    // Methods

    public void Run(OperationContext row)
    {
      PriceLevelWrapper priceLevel = new PriceLevelWrapper(row);
      try
      {
        this.e(row, priceLevel);
      }
      catch (Exception ex)
      {
        throw new OperationFailedException(ex);
      }
    }

    public string mj()
    {
      string text = "";
      return text;
    }

    private void e(OperationContext row, PriceLevelWrapper priceLevel)
    {
      string text;
      // A missing or empty name fails with 500 before any input is copied.
      if (TextHelper.IsEmpty(row.GetInput("name")))
      {
        throw CodedErrors.Create("500", "PriceLevel name is missing.", new object[0]);
      }
      this.b(row, priceLevel);
      this.i(row, priceLevel);
      if (TextHelper.EqualsIgnoreCase(row.GetInput("isBatchRequest"), "true"))
      {
        priceLevel.Sd(1);
      }
      // When writetofile is set, FullRequest is set, the request is built without being sent
      // (Sd(1)) and the whole of it is written to that file.
      this.LogRequest(row, "PriceLevelAdd", null);
      if (TextHelper.IsEmpty(row.GetInput("writetofile")))
      {
        try
        {
          this.F(row, priceLevel);
        }
        catch (Exception ex)
        {
          throw new OperationFailedException(ex);
        }
        finally
        {
          // The request text from Hq is logged even when F throws.
          this.LogRequest(row, null, priceLevel.Hq());
        }
        this.LogResponse(row, "PriceLevelAdd", null);
        // For batch requests, the text from "<PriceLevelAddRq>" up to "</QBXMLMsgsRq>" is returned
        // in a single QBBatchRequestAggregate row instead of result rows.
        if (TextHelper.EqualsIgnoreCase(row.GetInput("isBatchRequest"), "true"))
        {
          text = priceLevel.Hq();
          text = StringParts.Between(text, text.IndexOf("<PriceLevelAddRq>"), text.IndexOf("</QBXMLMsgsRq>"));
          row.SetValue("QBBatchRequestAggregate", text);
          row.EndRow();
        }
        else
        {
          this.M(row, priceLevel, "");
        }
      }
      else
      {
        priceLevel.Sk("FullRequest=True");
        priceLevel.Sd(1);
        this.F(row, priceLevel);
        this.WriteRequestToFile(row, priceLevel.Hq());
      }
    }

    /// <summary>
    /// Returning 0 makes the base method i count lines from the widest itemref input and call
    /// AddItem for each line.
    /// </summary>
    protected internal override int EditMode()
    {
      int num = 0;
      return num;
    }
  }
}
