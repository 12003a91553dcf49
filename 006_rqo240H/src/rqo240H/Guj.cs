/*
 * Updates an existing sales receipt, can move it to another customer, and rebuilds its addresses.
 * Run checks the "id" input before calling UpdateSalesReceipt, which checks it again, so a missing
 * id fails with the same code 500 error either way. The update queries the receipt with F and,
 * when a name or id is given, queries a customer through a separate CustomerWrapper. It then sets
 * both addresses, runs F and r, sends the mod call u, and ends with T and x. Each remote call is
 * logged before and after, and exceptions are rewrapped as OperationFailedException at each level.
 */
using System;
namespace rqo240H
{
    class Guj : SalesReceiptExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            SalesReceiptWrapper record = new SalesReceiptWrapper(request);
            try
            {
                string id = request.GetInput("id");
                // A missing id is thrown inside the try, so the caller gets it wrapped in
                // OperationFailedException rather than bare.
                if (!TextHelper.IsEmpty(id))
                    UpdateSalesReceipt(request, record);
                else
                {
                    throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "SalesReceipt" });
                }
              
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
        }

        public string mj()
        {
            string s = "";
            return s;
        }

        #endregion
        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }

        private void UpdateSalesReceipt(OperationContext request, SalesReceiptWrapper record)
        {
            #region Begin
            CustomerWrapper customer = new CustomerWrapper(request);
            string billing, shipping, id;
            string customerName, customerId;
            bool isGreater;
            isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
            if (!isGreater)
            {
                record.Sk("IncludeRetElements=" + request.GetInput("includeretelements"));
            }
            id = request.GetInput("id");
            // check for id
            isGreater = !TextHelper.IsEmpty(id);
            if (!isGreater)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "SalesReceipt" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "SalesReceiptQuery", null);
            try
            {
                // The three-argument F is the query by id; the two-argument F below runs after the
                // addresses are set.
                this.F(request, record, id);
            }
            catch (Exception t)
            {
                throw new OperationFailedException(t);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "SalesReceiptQuery", record.HX());
            customerName = request.GetInput("customername");
            customerId = request.GetInput("customerid");
            // If both customer inputs are empty the customer query is skipped and the receipt
            // keeps its own addresses; if both are set, customername wins.
            isGreater = TextHelper.IsEmpty(customerName) && TextHelper.IsEmpty(customerId);
            if (!isGreater)
            {
                LogRequest(request, "CustomerQuery", null);
                try
                {
                    isGreater = TextHelper.IsEmpty(customerName);
                    if (!isGreater)
                    {
                        oV(request, customer, customerName);
                        record.SetCustomerName(customerName);
                    }
                    else
                    {
                        // Reached only with an empty customername, where the outer test has
                        // already made customerid non-empty, so the lookup by id runs.
                        isGreater = TextHelper.IsEmpty(customerId);
                        if (!isGreater)
                        {
                            oQ(request, customer, customerId);
                            record.SetCustomerId(customerId);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new OperationFailedException(e);
                }
                finally
                {
                    LogRequest(request, null, customer.Hq());
                }
                LogResponse(request, "CustomerQuery", customer.HX());
                // Addresses are read from the customer wrapper after its query, so the looked-up
                // customer's addresses, not the receipt's, become the starting values below.
                billing = customer.GetBillAddress();
                shipping = customer.GetShipAddress();
            }
            else
            {
                billing = record.GetBillAddress();
                shipping = record.GetShipAddress();
            }
            // BuildAddress gets the chosen address as its third argument, labelled "billing" or
            // "shipping"; both setters run on every path.
            record.SetBillAddress(this.BuildAddress(request, "billing", billing));
            record.SetShipAddress(this.BuildAddress(request, "shipping", shipping));
            this.F(request, record);
            r(request, record);
            LogRequest(request, "SalesReceiptMod", null);
            try
            {
                u(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // Runs even when u throws, so a failed mod's request text is logged.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "SalesReceiptMod", null);

            this.T(request, record);
            this.x(request, record);
            #endregion
        }
    }


}
