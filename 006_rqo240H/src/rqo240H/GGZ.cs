/*
 * Updates an existing purchase order and can move it to another vendor. UpdatePurchaseOrder needs
 * an "id" input, queries the order, and drops lines whose rate percent contains "%". When a vendor
 * name or id is given, it queries that vendor through a separate VendorWrapper and records the
 * vendor on the order. It then sets the vendor address, runs x with "update", b and h, sends the
 * mod call C, and finishes with x and e. Each remote call is logged before and after, and
 * exceptions are rewrapped as OperationFailedException, once inside the update and again in Run.
 */
using System;

namespace rqo240H
{
    class GGZ : PurchaseOrderExecutorBase, Operation 
    {
        #region MM Members

                public void Run(OperationContext request)
                {
                    PurchaseOrderWrapper record = new PurchaseOrderWrapper(request);
                    try
                    {
                        UpdatePurchaseOrder(request, record);
                    }
                    catch (Exception e)
                    {
                        throw new OperationFailedException(e);
                    }
                }

                #endregion
                #region MM Members


        public string mj()
        {
            string s = "";
            return s;
        }

        #endregion

        private void UpdatePurchaseOrder(OperationContext request, PurchaseOrderWrapper record)
        {
            #region Begin
            VendorWrapper vendor = new VendorWrapper(request);
            int k;
            string id, vendorId, vendorName;
            bool isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
            if (!isGreater)
            {
                record.Sk("IncludeRetElements=" + request.GetInput("includeretelements"));
            }
            id = request.GetInput("id");
            // check for id
            isGreater = !TextHelper.IsEmpty(id);
            if (!isGreater)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "PurchaseOrder" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "PurchaseOrderQuery", null);
            try
            {
                b(request, record, id);
            }
            catch (Exception t)
            {
                throw new OperationFailedException(t);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "PurchaseOrderQuery", record.HX());

            // LineCount is re-read on every pass, and the k-- after a removal makes the next pass
            // test the same index k again.
            for (k = 0; k < record.LineCount(); k++)
            {
                isGreater = !record.GetLineRatePercent(k).Contains("%");
                if (!isGreater)
                {
                    record.RemoveLine(k);
                    k--;
                }
            }
            vendorId = request.GetInput("vendorid");
            vendorName = request.GetInput("vendorname");
            // The vendor query is skipped only when both vendor inputs are empty; if both are
            // given, the name wins and vendorid is ignored.
            isGreater = TextHelper.IsEmpty(vendorName) && TextHelper.IsEmpty(vendorId);
           
            if (!isGreater)
            {
                LogRequest(request, "VendorQuery", null);
                try
                {
                    isGreater = TextHelper.IsEmpty(vendorName);
                    if (!isGreater)
                    {
                        oS(request, vendor, vendorName);
                        record.SetVendorName(vendorName);
                    }
                    else
                    {
                        ow(request, vendor, vendorId);
                        record.SetVendorId(vendorId);
                    }
                }
                catch (Exception e)
                {
                    throw new OperationFailedException(e);
                }
                finally
                {
                    LogRequest(request, null, vendor.Hq());
                }
                LogResponse(request, "VendorQuery", vendor.HX());

            }
            // The address is set whether or not a vendor was looked up, using BuildAddress with
            // the label "vendor" and an empty third argument.
            record.SetVendorAddress(this.BuildAddress(request, "vendor", ""));
            this.x(request, record, "update");
            b(request, record);
            h(request, record);
            LogRequest(request, "PurchaseOrderMod", null);
            try
            {
                isGreater = record.LineCount() > 1;
                if (isGreater)
                {
                    for (k = 0; k < record.LineCount(); k++)
                    {
                        isGreater = !TextHelper.IsEmpty(request.GetInput("ismanuallyclosed"));
                        if (!isGreater)
                            record.SetLineManuallyClosed(k, 0);
                    }
                }
                C(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "PurchaseOrderMod", null);

            this.x(request, record);
            e(request, record);

            #endregion
        }


        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }
    }
}
