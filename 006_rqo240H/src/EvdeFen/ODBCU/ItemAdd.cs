/*
 * Builds and runs an item-add request for one row. Run wraps the row in an ItemWrapper and hands
 * both to InternalExecute, which checks the "name" input, initializes, logs and then takes one of
 * three paths. Without "writetofile", the request goes through StartupSavePassThroughHeader and
 * EndAddWrite. In batch mode it then cuts a type-specific fragment out of the wrapper's Hq() text
 * and stores it on the row as QBBatchRequestAggregate; otherwise SavePassthroughResults writes the
 * result. With "writetofile", the text from Hq() is passed to WriteRequestToFile.
 */
using System;
using rqo240H;

namespace EvdeFen.ODBCU {
  class ItemAdd : AbstractExecute, Operation {
    /// <summary>
    /// Any exception from InternalExecute, including the coded "500" error and an
    /// OperationFailedException it already threw, is wrapped in a new OperationFailedException.
    /// </summary>
    public void Run(OperationContext Row){
      ItemWrapper qbWriter = new ItemWrapper(Row);
      try {
        InternalExecute(Row, qbWriter);  
      }
      catch (Exception ex) {
        throw new OperationFailedException(ex);
      }
    }

    /// <summary>
    /// Always returns the empty string.
    /// </summary>
    public String mj() {
      String Value = "";
      return Value;
    }

    private void InternalExecute(OperationContext Row, ItemWrapper qbWriter) {
      // This check runs before Initialize, so a missing name fails before anything is set up or
      // logged.
      if (TextHelper.IsEmpty(Row.GetInput("name"))) {
        throw CodedErrors.Create("500", "Item name is missing.");
      }

      Initialize(Row, qbWriter);

      // The comparison ignores case, so "TRUE" also turns on batch mode.
      if (TextHelper.EqualsIgnoreCase(Row.GetInput("isBatchRequest"), "true")){
        qbWriter.Sd(1);  
      }

      LogRequest(Row, "ItemAdd", null);

      // Without "writetofile" the request is sent (or batched); with it, the full request is saved to that file.
      if (TextHelper.IsEmpty(Row.GetInput("writetofile"))) {
        try {
          StartupSavePassThroughHeader(Row, qbWriter);
        }
        catch (Exception ex) {
          throw new OperationFailedException(ex);
        }
        finally {
          // Because this is in finally, the request text is logged even when the header step
          // throws.
          LogRequest(Row, null, qbWriter.Hq());
        }

        LogResponse(Row, "ItemAdd", null);
      
        EndAddWrite(Row, qbWriter);
      
        if (TextHelper.EqualsIgnoreCase(Row.GetInput("isBatchRequest"), "true")){
          String result = qbWriter.Hq();
          // The "type" input picks the opening tag where the fragment starts, and each fragment
          // ends at "</QBXMLMsgsRq>". Matching ignores case, so "inventory" selects the Inventory
          // tag. Any type not listed here, including an empty one, falls through to the
          // ItemServiceAddRq tag.
          if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "Group")) {
            result = StringParts.Between(result, result.IndexOf("<ItemGroupAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "Inventory")) {
            result = StringParts.Between(result, result.IndexOf("<ItemInventoryAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "InventoryAssembly")) {
            result = StringParts.Between(result, result.IndexOf("<ItemInventoryAssemblyAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));  
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "NonInventory")) {
            result = StringParts.Between(result, result.IndexOf("<ItemNonInventoryAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "OtherCharge")) {
            result = StringParts.Between(result, result.IndexOf("<ItemOtherChargeAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "SubTotal")) {
            result = StringParts.Between(result, result.IndexOf("<ItemSubtotalAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));  
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "Payment")) {
            result = StringParts.Between(result, result.IndexOf("<ItemPaymentAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "SalesTax")) {
            result = StringParts.Between(result, result.IndexOf("<ItemSalesTaxAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "SalesTaxGroup")) {
            result = StringParts.Between(result, result.IndexOf("<ItemSalesTaxGroupAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "Discount")) {
            result = StringParts.Between(result, result.IndexOf("<ItemDiscountAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "FixedAsset")) {
            result = StringParts.Between(result, result.IndexOf("<ItemFixedAssetAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (TextHelper.EqualsIgnoreCase(Row.GetInput("type"), "Receipt")) {
            result = StringParts.Between(result, result.IndexOf("<ItemReceiptAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else {
            result = StringParts.Between(result, result.IndexOf("<ItemServiceAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          }

          // In batch mode the row is ended here with the fragment, and SavePassthroughResults is
          // not called.
          Row.SetValue("QBBatchRequestAggregate", result);
          Row.EndRow();
        } else {
          // write the added item as the result row
          SavePassthroughResults(Row, qbWriter);
        } 
      } else {
        // save the full request to the writetofile file
        qbWriter.Sk("FullRequest=True");
        qbWriter.Sd(1);
        StartupSavePassThroughHeader(Row, qbWriter);
        WriteRequestToFile(Row, qbWriter.Hq());
      }
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    protected internal override int EditMode() {
      int Columns = 0;
      return Columns;

    }
  }
}
