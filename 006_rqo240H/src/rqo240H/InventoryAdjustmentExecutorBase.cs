/*
 * Turns the operation's named inputs into an inventory adjustment request, and turns the returned
 * adjustment back into output values. The strings t and x describe the accepted inputs and
 * produced outputs; names ending in '#' repeat once per line item. F copies header fields and A
 * builds or edits line items, with EditMode deciding how: 0 rebuilds every line, 1 edits existing
 * lines. Callers run F and A before C, N, b or e sends the request. After a send, r, V and h emit
 * the header through M and each line through y, as one row for the whole adjustment or as one row
 * per line.
 */
namespace rqo240H {
    using System;
    using System.Data.Odbc;
    using System.Resources;
    using System.Web;

    internal class InventoryAdjustmentExecutorBase : OperationBase {
    /// <summary>
    /// Input descriptors for the adjustment. The '#' fields are read per line by A through
    /// GetInputAt. The values attribute on itemserialnumberaddedorremoved lists the two strings
    /// that A matches exactly.
    /// </summary>
    public static string t = "<input name=referencenumber          desc='The transaction reference number.'/>" +
        "<input name=account                  desc='The name of the Expense or Income account from which the Inventory Adjustment affects. Either account or accountid must be specified.'/>" +
        "<input name=accountid                desc='The id of the Expense or Income account from which the Inventory Adjustment affects. Either account or accountid must be specified.'/>" +
        "<input name=class                    desc='A reference to the class of transaction.'/>" +
        "<input name=classid                  desc='A reference to the class of transaction.'/>" +
        "<input name=customername             desc='The name of the customer on the inventory adjustment.'/>" +
        "<input name=customerid               desc='The id of the customer on the inventory adjustment.'/>" +
        "<input name=memo                     desc='A memo regarding this transaction.'/>" +
        "<input name=inventorysite            desc='The name of the inventory site on the inventory adjustment.'/>" +
        "<input name=inventorysiteid          desc='The id of the inventory site on the inventory adjustment.'/>" +
        "<input name=date                     desc='The date of the transaction.'/>" +
        "<input name=itemid#                  desc='The item identifier.'/>" +
        "<input name=itemname#                desc='The item name.'/>" +
        "<input name=itemnewquantity#         desc='The new quantity for this adjustment.'/>" +
        "<input name=itemnewvalue#            desc='New value of this adjustment.'/>" +
        "<input name=itemquantitydiff#        desc='The change in quantity for this adjustment.'/>" +
        "<input name=itemvaluediff#           desc='The change in value for this adjustment.'/>" +
        "<input name=itemlotnumber#           desc='The lot number for this adjustment.'/>" +
        "<input name=itemserialnumber#        desc='The serial number for this adjustment.'/>" +
        "<input name=itemserialnumberaddedorremoved# desc='Whether the serial number was added or removed for this adjustment.' values='Added,Removed'/>" +
         "<input name=iteminventorysitelocationid# desc='The id of the inventory site Location for this adjustment.' />" +
    "<input name=iteminventorysitelocationname# desc='The name of the inventory site Location for this adjustment.' />";
        /// <summary>
        /// Output descriptors. They include values that only come back from a response, such as id,
        /// itemlineid, itemcount, timecreated, timemodified and editsequence, which M and y fill.
        /// </summary>
        public static string x = "<output name=referencenumber          desc='The transaction reference number.'/>" +
          "<output name=id                       desc='The unique identifier for the inventory adjustment.'/>" +
          "<output name=account                  desc='The name of the Expense or Income account from which the Inventory Adjustment affects.'/>" +
          "<output name=accountid                desc='The id of the Expense or Income account from which the Inventory Adjustment affects.'/>" +
          "<output name=class                    desc='A reference to the class of transaction.'/>" +
          "<output name=classid                  desc='A reference to the class of transaction.'/>" +
          "<output name=customername             desc='The name of the customer on the inventory adjustment.'/>" +
          "<output name=customerid               desc='The id of the customer on the inventory adjustment.'/>" +
          "<output name=memo                     desc='A memo regarding this transaction.'/>" +
          "<output name=inventorysite            desc='The name of the inventory site on the inventory adjustment.'/>" +
          "<output name=inventorysiteid          desc='The id of the inventory site on the inventory adjustment.'/>" +
          "<output name=date                     desc='The date of the transaction.'/>" +
          "<output name=itemcount                desc='The count of line items.'/>" +
          "<output name=itemid#                  desc='The item identifier.'/>" +
          "<output name=itemname#                desc='The item name.'/>" +
          "<output name=itemlineid#              desc='The line id of the item.'/>" +
          "<output name=itemnewquantity#         desc='The new quantity for this adjustment.'/>" +
          "<output name=itemnewvalue#            desc='New value of this adjustment.'/>" +
          "<output name=itemquantitydiff#        desc='The change in quantity for this adjustment.'/>" +
          "<output name=itemvaluediff#           desc='The change in total value for this adjustment.'/>" +
          "<output name=itemlotnumber#           desc='The lot number for this adjustment.'/>" +
          "<output name=itemserialnumber#        desc='The serial number for this adjustment.'/>" +
          "<output name=itemserialnumberaddedorremoved# desc='Whether the serial number was added or removed for this adjustment.'/>" +
      "<output name=iteminventorysitelocationid# desc='The id of the inventory site Location for this adjustment.'/>" +
        "<output name=iteminventorysitelocationname# desc='The name of the inventory site Location for this adjustment.'/>" +
          "<output name=timecreated              desc='The time the invoice was created.'/>" +
            "<output name=timemodified             desc='The time the invoice was modified.'/>" +
            "<output name=editsequence             desc='An identifier for this copy of the object, used for versioning.'/>";


        /// <summary>
        /// Each header input is applied only when it is not null, so an input given as an empty
        /// string is still set. The account is not handled here; the calling operation sets it.
        /// Inventory site name and id are passed to Sk as "Name=value" strings rather than through
        /// typed setters.
        /// </summary>
        protected internal void F(OperationContext pi, InventoryAdjustmentWrapper oRows) {
            bool e = pi.GetInput("referencenumber") == null;
            if (!e)
            {
              oRows.SetRefNumber(pi.GetInput("referencenumber"));
            }

            e = pi.GetInput("class") == null;
            if (!e)
            {
              oRows.SetClassName(pi.GetInput("class"));
            }


            e = pi.GetInput("classid") == null;
            if (!e)
            {
              oRows.SetClassId(pi.GetInput("classid"));
            }

            e = pi.GetInput("customername") == null;
            if (!e)
            {
              oRows.SetCustomerName(pi.GetInput("customername"));
            }

            e = pi.GetInput("customerid") == null;
            if (!e)
            {
              oRows.SetCustomerId(pi.GetInput("customerid"));
            }

            e = pi.GetInput("memo") == null;
            if (!e)
            {
              oRows.SetMemo(pi.GetInput("memo"));
            }

            e = pi.GetInput("inventorysite") == null;
            if (!e)
            {
              oRows.Sk("InventorySiteName=" + pi.GetInput("inventorysite"));
            }

            e = pi.GetInput("inventorysiteid") == null;
            if (!e)
            {
              oRows.Sk("InventorySiteId=" + pi.GetInput("inventorysiteid"));
            }

            e = pi.GetInput("date") == null;
            if (!e)
            {
              // The date passes through OperationBase.FormatDate before it is set on the request.
              oRows.SetTxnDate(OperationBase.FormatDate(pi.GetInput("date")));
            }
        }


        /// <summary>
        /// Builds the request's line items from the per-line inputs, where the i-th value of each
        /// '#' input belongs to line i. In mode 0 the line count is the largest value count of any
        /// input whose name starts with "item". For example, three itemname values and two
        /// itemnewquantity values give three lines. In mode 1 the count comes from item_behavior,
        /// and each behavior (ADD, UPDATE, DELETE) chooses what happens to an existing line.
        /// </summary>
        protected internal void A(OperationContext pi, InventoryAdjustmentWrapper oRows)
        {

            String[] itemlineids = null;
            int numItems = 0;
            // The count before any change, used at the end to refuse an update that would leave an
            // adjustment with no lines when it had some.
            int orgCount = oRows.LineCount();
            if(EditMode() == 1)
            {
              // Snapshot of the existing line ids, taken before any add; each delete below removes
              // its id here too, so the indexes keep matching the lines.
              itemlineids = new String[oRows.LineCount()];
              for(int j = 0 ; j < oRows.LineCount() ; j++){ 
                    itemlineids[j] = oRows.GetLineId(j);
              }
            }
            
            if (EditMode() == 1)
            {
              // In update mode only as many lines are processed as there are item_behavior values;
              // extra values of other item inputs are ignored.
              numItems = pi.InputCount("item_behavior");
            }
            else if (EditMode() == 0)
            {
                    AttributeBag macros = pi.Inputs();
                    string[] items = macros.FindNames("item*");
                    numItems = 0;
                    for (int iter = 0; iter < items.Length; iter++)
                    {
                        if (macros.ValueCount(items[iter]) > numItems)
                        {
                          numItems = macros.ValueCount(items[iter]);
                        }
                    }
                    // Existing lines are dropped so that the add request holds only the lines
                    // given as inputs.
                    oRows.ClearLines();
            }
            SimpleList<string> oIterKeys = new SimpleList<string>();
            // Comma-joined ids of the lines named by UPDATE or DELETE inputs, read after the loop
            // when deleteabsentlines is set.
            String updalineids = "";
            for (int i = 0; i < numItems; i++)
            {
                string itmlnid = pi.GetInputAt("itemlineid", i);
                string itmnme = pi.GetInputAt("itemname", i);
                string itmid = pi.GetInputAt("itemid", i);
                string itmnquty = pi.GetInputAt("itemnewquantity", i);
                string itmnvlue = pi.GetInputAt("itemnewvalue", i);
                string itmquty = pi.GetInputAt("itemquantitydiff", i);
                string itmvlue = pi.GetInputAt("itemvaluediff", i);
                string itmserno = pi.GetInputAt("itemserialnumber", i);
                string itmsnaor = pi.GetInputAt("itemserialnumberaddedorremoved", i);
                string itmlcid  = pi.GetInputAt("iteminventorysitelocationid", i);
                string itmlname  = pi.GetInputAt("iteminventorysitelocationname", i);
                string itmln = pi.GetInputAt("itemlotnumber", i);
                string itmbhvr = pi.GetInputAt("item_behavior", i);
                if (!oIterKeys.Contains(itmlnid))
                {
                  oIterKeys.Add(itmlnid);
                }
                // In mode 0 every iteration appends exactly one line after ClearLines, so line
                // index i matches input index i.
                int lineIndex = i; 
                if (EditMode() == 1)
                {
                    if (TextHelper.IsEmpty(itmbhvr))
                    {
                        throw CodedErrors.Create("500", "The {0} must be specified for " +
              "Update items.", new object[1] { "item_behavior" });
                    }
                    // Behavior is compared case-insensitively through ToUpper. ADD gives the new
                    // line the id "-1", appends it at the end and points lineIndex at it.
                    if (itmbhvr.ToUpper().Equals("ADD"))
                    {
                        itmlnid = "-1";
                        lineIndex = oRows.LineCount();
                        oRows.AddLine();
                    }
                    else
                    {
                        // Every behavior other than ADD needs an itemlineid, which is looked up in
                        // the snapshot. For example, with a snapshot of [A,B,C] and itemlineid B,
                        // lineIndex becomes 1.
                        if (!TextHelper.IsEmpty(itmlnid))
                        {
                          updalineids = updalineids + itmlnid + ",";
                          int j = 0;
                          for (; j < itemlineids.Length; j++)
                          {
                            if (itemlineids[j].Equals(itmlnid))
                            {
                              lineIndex = j;
                              break;
                            }
                          }
                          // The search ran past the end without finding a match, so the id is not
                          // among the current lines.
                          if (j == itemlineids.Length)
                          {
                            throw CodedErrors.Create("500", "The line item of lineid {0} can not be found.", new object[1] { itmlnid });
                          }
                        }
                        else
                        {
                            throw CodedErrors.Create("500", "The {0} must be specified for " +
                          "update or delete line items.", new object[1] { "itemlineid" });
                        }
                    }
                    if (itmbhvr.ToUpper().Equals("DELETE"))
                    {
                        // Deleting shifts later lines down, so the snapshot is shifted the same
                        // way to keep its indexes matching the current lines.
                        oRows.RemoveLine(lineIndex);
                        // Example: deleting B from [A,B,C] at index 1 copies C into index 1,
                        // giving [A,C,C], and the resize trims it to [A,C].
                        Array.Copy(itemlineids, lineIndex + 1, itemlineids, lineIndex, itemlineids.Length - lineIndex - 1);
                        Array.Resize(ref itemlineids, itemlineids.Length - 1);
                        // Skips the field setters, so any other inputs given for a deleted line
                        // have no effect.
                        continue;
                    }
                    else if (itmbhvr.ToUpper().Equals("UPDATE"))
                    {
                        // An UPDATE that gives no item name or id keeps the line's current ones by
                        // reading them back, so they are sent again with the line.
                        if (itmnme == null)
                        {
                            itmnme = oRows.GetLineItemName(lineIndex);
                        }
                        if (itmid == null)
                        {
                            itmid = oRows.GetLineItemId(lineIndex);
                        }
                    }

                    // Reached for ADD, for UPDATE and for any other behavior whose line id was
                    // found; for ADD the id written is "-1".
                    oRows.SetLineId(lineIndex, itmlnid);

                }
                else if (EditMode() == 0)
                {
                    oRows.AddLine();
                }

                // New quantity is skipped only when empty, while the other fields use IsGiven.
                // Quantities pass 5 to TrimDecimals and values pass 2.
                if (!TextHelper.IsEmpty(itmnquty))
                {
                    oRows.SetLineNewQuantity(lineIndex, OperationBase.TrimDecimals(itmnquty, 5));
                }
                if (this.IsGiven(itmnvlue))
                {
                    oRows.SetLineNewValue(lineIndex, OperationBase.TrimDecimals(itmnvlue, 2));
                }
                if (this.IsGiven(itmid))
                {
                    oRows.SetLineItemId(lineIndex, itmid);
                }
                if (this.IsGiven(itmnme))
                {
                    oRows.SetLineItemName(lineIndex, itmnme);
                }

                if (this.IsGiven(itmquty))
                {
                    oRows.SetLineQuantityDifference(lineIndex, OperationBase.TrimDecimals(itmquty, 5));
                }
                if (this.IsGiven(itmvlue))
                {
                    oRows.SetLineValueDifference(lineIndex, OperationBase.TrimDecimals(itmvlue, 2));
                }
                // Lot number and serial number exclude each other: when a lot number is given, the
                // serial inputs for that line are ignored.
                if (this.IsGiven(itmln))
                {
                    oRows.Sk("Adjustments[" + lineIndex + "].LotNumber=" + itmln);
                }
                else if (this.IsGiven(itmserno))
                {
                    oRows.Sk("Adjustments[" + lineIndex + "].SerialNumber=" + itmserno);
                    // Added or Removed applies only when adding (mode 0) and is matched
                    // case-sensitively; any other value sets the serial number with no add or
                    // remove entry.
                    if (this.IsGiven(itmsnaor) && EditMode() == 0)
                    {
                        if (itmsnaor.Equals("Added"))
                        {
                            oRows.Sk("Adjustments[" + lineIndex + "].AddSerialNumber=" + itmserno);
                        }
                        else if (itmsnaor.Equals("Removed"))
                        {
                            oRows.Sk("Adjustments[" + lineIndex + "].RemoveSerialNumber=" + itmserno);
                        }
                    }
                }
                // Site location fields are set by index-qualified paths through Sk.
                if (this.IsGiven(itmlcid))
                {
                    oRows.Sk("Adjustments[" + lineIndex + "].InventorySiteLocationId=" + itmlcid);
                }
                if (this.IsGiven(itmlname))
                {
                    oRows.Sk("Adjustments[" + lineIndex + "].InventorySiteLocationName =" + itmlname);
                }
            }
            // When deleteabsentlines contains "invoicelineitems" (compared after ToLower), each
            // snapshot line whose id does not occur in updalineids is removed. Each such line is
            // found again by id among the current lines, because adds and deletes may have moved
            // it.
            if (EditMode() == 1)
            {
                if(!TextHelper.IsEmpty(pi.GetInput("deleteabsentlines"))){
                  string deleteAbsentVal = pi.GetInput("deleteabsentlines").ToLower();
                  if(deleteAbsentVal.Contains("invoicelineitems")){
                      for(int i = 0 ; i< itemlineids.Length ; i++ ){
                        string itm = itemlineids[i];
                        if(updalineids.IndexOf(itm) == -1){
                          for(int j =0 ; j< oRows.LineCount() ; j++){
                            if(itm.Equals(oRows.GetLineId(j))){
                              oRows.RemoveLine(j);
                              break;
                            }
                          }
                        }
                      }
                  }
                }
    
                // Example: an adjustment that had 2 lines, with both deleted or left out in this
                // update, ends with 0 lines and raises this error.
                if((EditMode() == 1) && oRows.LineCount() == 0 && orgCount != 0)
                {
                  throw CodedErrors.Create("500",
                                          "You may not delete the last Line Item in a Transaction. If you need to delete the transaction, perform a delete using the Transaction Id."
                                          );
                }
            }
        }

        /// <summary>
        /// Writes header outputs from the response. An empty oSet writes every field; otherwise a
        /// field is written only if its response element name is in oSet. date, timecreated and
        /// timemodified are skipped when empty. The raw line XML is added as ItemAggregate only
        /// when IncludeLineItems is true and at least one line exists.
        /// </summary>
        private void M(OperationContext pi, InventoryAdjustmentWrapper oRows, SimpleList<string> oSet)
        {
          int setSize = oSet.Size();
          if (setSize == 0  || oSet.Contains("TxnID")){
            pi.SetValue("id", oRows.GetTxnId());}
          
          if (setSize == 0  || oSet.Contains("RefNumber"))
          {
            pi.SetValue("referencenumber", oRows.GetRefNumber());
          }
          if (setSize == 0  || oSet.Contains("AccountRef"))
          {
            pi.SetValue("accountid", oRows.GetAccountId());
            pi.SetValue("account", oRows.GetAccountName());
          }
          if (setSize == 0  || oSet.Contains("ClassRef"))
          {
            pi.SetValue("classid", oRows.GetClassId());
            pi.SetValue("class", oRows.GetClassName());
          }
          if (setSize == 0  || oSet.Contains("CustomerRef"))
          {
            pi.SetValue("customerid", oRows.GetCustomerId());
            pi.SetValue("customername", oRows.GetCustomerName());
          }
          if(setSize == 0 || oSet.Contains("Memo")){
            pi.SetValue("memo", oRows.GetMemo());
          }
          if ((setSize == 0  || oSet.Contains("TxnDate")) && !TextHelper.IsEmpty( oRows.GetTxnDate()))
          {
            pi.SetValue("date", oRows.GetTxnDate());
          }
          if (setSize == 0  || oSet.Contains("InventorySiteRef"))
          {
            pi.SetValue("inventorysiteid", oRows.Sk("InventorySiteId"));
            pi.SetValue("inventorysite", oRows.Sk("InventorySiteName"));
          }
          if ((setSize == 0  || oSet.Contains("TimeCreated")) && ! TextHelper.IsEmpty( oRows.Sk("TimeCreated")))
          {
            pi.SetValue("timecreated", oRows.Sk("TimeCreated"));
          }
          if ((setSize == 0  || oSet.Contains("TimeModified")) && !TextHelper.IsEmpty( oRows.Sk("TimeModified")))
          {
            pi.SetValue("timemodified", oRows.Sk("TimeModified"));
          }
          if(setSize == 0  || oSet.Contains("EditSequence"))
          {
            pi.SetValue("editsequence", oRows.Sk("EditSequence"));
          }
          if (setSize == 0  || oSet.Contains("InventoryAdjustmentLineRet"))
          {
            int temp = oRows.LineCount();
            pi.SetValue("itemcount", "" + temp);
          }
          if ((setSize == 0  || oSet.Contains("InventoryAdjustmentLineRet")) && TextHelper.ToBoolean(pi.GetInput("IncludeLineItems"), false) && oRows.LineCount() > 0)
          {
              pi.SetValue("ItemAggregate", this.ExtractElements(oRows.HX(), "InventoryAdjustmentLineRet"));
          }
        }
        /// <summary>
        /// Writes each line's outputs. With perLine true, every line is written at index 0,
        /// combined with the header from M and ended as its own row, so 3 lines give 3 rows. With
        /// perLine false, the index runs 0 to N-1 within one row that the caller ends.
        /// </summary>
        private void y(OperationContext pi, InventoryAdjustmentWrapper oRows, bool perLine, string nextRow, SimpleList<string> fieldSet) {

          // Starts at -1 so that the first increment in the non-per-line case gives index 0.
          int index = -1;
          for (int iter = 0; iter < oRows.LineCount(); iter++)
          {
          if (perLine)
          {
              index = 0;
          }
          else
          {
            index ++;
          }
            pi.SetValueAt("itemid", oRows.GetLineItemId(iter), index);
            pi.SetValueAt("itemname", oRows.GetLineItemName(iter), index);
            pi.SetValueAt("itemlineid", oRows.GetLineId(iter), index);
            if (!TextHelper.IsEmpty(oRows.GetLineNewQuantity(iter)))
            {
              pi.SetValueAt("itemnewquantity", oRows.GetLineNewQuantity(iter), index);
            }
            if (!TextHelper.IsEmpty(oRows.y(iter)))
            {
              pi.SetValueAt("itemnewvalue", oRows.y(iter), index);
            }
            if (!TextHelper.IsEmpty(oRows.GetLineQuantityDifference(iter)))
            {
              pi.SetValueAt("itemquantitydiff", oRows.GetLineQuantityDifference(iter), index);
            }
            if (!TextHelper.IsEmpty(oRows.GetLineValueDifference(iter)))
            {
              pi.SetValueAt("itemvaluediff", oRows.GetLineValueDifference(iter), index);
            }
            // Lot, serial and location outputs are set without an emptiness check, unlike the
            // quantity and value fields above.
            pi.SetValueAt("itemlotnumber", oRows.Sk("Adjustments[" + iter + "].LotNumber"), index);
            pi.SetValueAt("itemserialnumber", oRows.Sk("Adjustments[" + iter + "].SerialNumber"), index);
            pi.SetValueAt("itemserialnumberaddedorremoved", oRows.Sk("Adjustments[" + iter + "].SerialNumberAddedOrRemoved"), index);
            pi.SetValueAt("iteminventorysitelocationid", oRows.Sk("Adjustments[" + iter + "].InventorySiteLocationId"), index);
            pi.SetValueAt("iteminventorysitelocationname", oRows.Sk("Adjustments[" + iter + "].InventorySiteLocationName"), index);
            // Line numbers are 1-based positions in response order, not line ids.
            pi.SetValueAt("itemlinenumber", "" + (iter + 1), index);

            if (perLine)
            {
              this.M(pi, oRows, fieldSet);
              pi.SetValue("rows@next", nextRow);
              pi.EndRow();
            }
          }
        }

        /// <summary>
        /// Output with an empty field set, which makes M write every header field; no next-row
        /// value is passed.
        /// </summary>
        protected internal void r(OperationContext pi, InventoryAdjustmentWrapper oRows) {
            this.V(pi, oRows,new SimpleList<string>());
        }

        protected internal void V(OperationContext pi, InventoryAdjustmentWrapper oRows, SimpleList<string> fieldSet) {
            this.h(pi, oRows, "", fieldSet);
        }

      /// <summary>
      /// Logs the response and then chooses the layout: outputitem equal to "lineitem"
      /// (case-sensitive) gives one row per line; anything else gives a single row with the header
      /// and every line. Any failure is rethrown wrapped in OperationFailedException.
      /// </summary>
      protected internal void h(OperationContext pi, InventoryAdjustmentWrapper oRows, string nextRow, SimpleList<string> fieldSet)
      {
            try
            {
              this.LogResponse(pi, null, oRows.HX());

              string v = pi.GetInput("outputitem");
              if (!TextHelper.IsEmpty(v) && v.Equals("lineitem")) {
                this.y(pi, oRows, true, nextRow, fieldSet);
              }
              else
              {
                this.M(pi, oRows, fieldSet);
                this.y(pi, oRows, false, nextRow, fieldSet);
                pi.SetValue("rows@next", nextRow);
                pi.EndRow();
              }

            }
            catch(Exception e)
            {
              throw new OperationFailedException(e);
            }

        }

        /// <summary>
        /// Each of these sets the operation on the request and then sends it through ExchangeSteps.AfterExchange.
        /// </summary>
        protected internal void C(OperationContext pi, InventoryAdjustmentWrapper oRows) {
            oRows.Add();
            ExchangeSteps.AfterExchange(oRows, pi, null);
        }

        protected internal void N(OperationContext pi, InventoryAdjustmentWrapper oRows, string value) {
            oRows.Get(value);
            ExchangeSteps.AfterExchange(oRows, pi, null);
        }

        protected internal void b(OperationContext pi, InventoryAdjustmentWrapper oRows) {
            oRows.Delete();
            ExchangeSteps.AfterExchange(oRows, pi, null);
        }

        protected internal void e(OperationContext pi, InventoryAdjustmentWrapper oRows) {
            // Unlike the other three senders, this one passes a bare name to Sk instead of calling
            // a wrapper method.
            oRows.Sk("UpdateAdjustInventory");
            ExchangeSteps.AfterExchange(oRows, pi, null);
        }



    }
}
