using System;

namespace EvdeFen.ODBCU {
  class ItemAdd : AbstractExecute, IUpdate {
    public void Update(IRow Row){
      CreateQBWriter qbWriter = new CreateQBWriter(Row);
      try {
        InternalExecute(Row, qbWriter);  
      }
      catch (Exception ex) {
        throw new ODBCException(ex);
      }
    }

    /// <summary>
    /// This operation always yields an empty result string.
    /// </summary>
    public String GetResult() {
      String Value = "";
      return Value;
    }

    private void InternalExecute(IRow Row, CreateQBWriter qbWriter) {
      // A missing name fails here with code "500", before any writer setup or request state is
      // touched.
      if (Utilities.IsNullOrEmpty(Row.Get("name"))) {
        throw ODBCCriticalException.Create("500", "Item name is missing.");
      }

      Initialize(Row, qbWriter);

      // Batch requests are indented one level, since they are later nested inside a combined batch
      // request.
      if (Utilities.EqualsIgnoreCase(Row.Get("isBatchRequest"), "true")){
        qbWriter.SetTab(1);  
      }

      SetUpRequest(Row, "ItemAdd", null);

      // Without "writetofile" nothing goes to disk; the request is kept in memory instead.
      if (!Utilities.IsNullOrEmpty(Row.Get("writetofile"))) {
        try {
          StartupSavePassThroughHeader(Row, qbWriter);
        }
        catch (Exception ex) {
          throw new ODBCException(ex);
        }
        finally {
          // Runs even when the header fails, so the request is always re-set with whatever the
          // writer holds before the exception propagates.
          SetUpRequest(Row, null, qbWriter.GetResult());
        }

        BaseServerAddWrite(Row, "ItemAdd", null);
      
        EndAddWrite(Row, qbWriter);
      
        if (Utilities.EqualsIgnoreCase(Row.Get("isBatchRequest"), "true")){
          String result = qbWriter.GetResult();
          if (Utilities.EqualsIgnoreCase(Row.Get("type"), "Group")) {
            // In batch mode only the slice from this type's request element up to the closing
            // messages tag is kept, so it can be joined into a shared aggregate; the start marker
            // must match the request name the writer emits for this type.
            result = StringUtil.Substring(result, result.IndexOf("<ItemGroupAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "Inventory")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemInventoryAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "InventoryAssembly")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemInventoryAssemblyAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));  
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "NonInventory")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemNonInventoryAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "OtherCharge")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemOtherChargeAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "SubTotal")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemSubtotalAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));  
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "Payment")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemPaymentAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "SalesTax")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemSalesTaxAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "SalesTaxGroup")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemSalesTaxGroupAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "Discount")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemDiscountAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "FixedAsset")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemFixedAssetAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else if (Utilities.EqualsIgnoreCase(Row.Get("type"), "Receipt")) {
            result = StringUtil.Substring(result, result.IndexOf("<ItemReceiptAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          } else {
            result = StringUtil.Substring(result, result.IndexOf("<ItemServiceAddRq>"), result.IndexOf("</QBXMLMsgsRq>"));
          }

          Row.AddValue("QBBatchRequestAggregate", result);
          Row.SetStatus();
        } else {
          // save the results to the passthrough disk file
          SavePassthroughResults(Row, qbWriter);
        } 
      } else {
        // save the results to the passthrough memory file
        qbWriter.Append("FullRequest=True");
        SetMemoryResults(Row, qbWriter.GetResult());
      }
    }

    /// <summary>
    /// No result columns are produced by an add.
    /// </summary>
    protected internal override int GetColumns() {
      int Columns = 0;
      return Columns;

    }
  }
}
