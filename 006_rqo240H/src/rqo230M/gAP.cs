/*
 * Builds a sales order from a request by checking the customer fields, querying the customer by
 * name or id, and copying billing and shipping data from that query onto the order. It then takes
 * one of three routes, chosen by the "writetofile" and "isBatchRequest" values. Exceptions from
 * the query, the add step and the entry point are rethrown wrapped in QH.
 */
using System;

namespace rqo230M
{
    internal class gAP : gAW, dR
    {
        public void sr(mdY c)
        {
            // Each call creates a new order object from the request, so no order state is kept
            // between calls on this instance.
            gdm salesOrder = new gdm(c);
            try
            {
                AddSalesOrder(c, salesOrder);
            }
            catch (Exception error)
            {
                throw new QH(error);
            }
        }

        public string kW()
        {
            string c = "";
            return c;
        }

        private void AddSalesOrder(mdY request, gdm salesOrder)
        {
            gYs customerQuery = new gYs(request);
            String customerName = request.yO("customername");
            String customerId = request.yO("customerid");
            Exception error;
            string xml;
            // The request is rejected only when eV.Kc holds for both the name and the id, so
            // either one alone is enough to go on.
            bool condition = !eV.Kc(customerName) || !eV.Kc(customerId);
            if (!condition)
            {
                throw gHd.b("500", "Customer name or id is missing.", new object[0]);
            }
            // The batch flag is tested against "true" here and again before the order is built and
            // sent.
            condition = !eV.wo(request.yO("isBatchRequest"), "true");
            if (!condition)
            {
                this.bA(customerQuery, request, eV.we(customerId, customerName));
            }
            C(request, "CustomerQuery", (string)null);
            try
            {
                try
                {
                    // The name takes priority, and the id is used only when eV.Kc holds for the
                    // name.
                    condition = eV.Kc(customerName);
                    if (!condition)
                    {
                        bT(request, customerQuery, customerName);
                        salesOrder.U(customerName);
                    }
                    else
                    {
                        this.bb(request, customerQuery, customerId);
                        salesOrder.H(customerId);
                    }
                }
                catch (Exception queryError)
                {
                    error = queryError;
                    throw new QH(error);
                }
            }
            finally
            {
                // Runs in the finally block, so the query's rz output is passed to C even when the
                // query throws.
                C(request, (string)null, customerQuery.rz());
            }
            P(request, "CustomerQuery", customerQuery.JQ());
            salesOrder.F(this.i(request, "billing", customerQuery.b()));
            salesOrder.HF(this.i(request, "shipping", customerQuery.hK()));
            v(request, salesOrder);
            C(request, salesOrder);
            condition = !eV.wo(request.yO("isBatchRequest"), "true");
            if (!condition)
            {
                salesOrder.Lp(1);
            }
            C(request, "SalesOrderAdd", (string)null);
            // When eV.Kc holds for "writetofile", the order is sent through i; otherwise it is
            // marked "FullRequest=True" and its rz output goes to Pm.
            condition = !eV.Kc(request.yO("writetofile"));
            if (!condition)
            {
                try
                {
                    try
                    {
                        this.i(request, salesOrder);
                    }
                    catch (Exception addError)
                    {
                        error = addError;
                        throw new QH(error);
                    }
                }
                finally
                {
                    C(request, (string)null, salesOrder.rz());
                }
                P(request, "SalesOrderAdd", (string)null);
                P(request, salesOrder);
                condition = !eV.wo(request.yO("isBatchRequest"), "true");
                if (!condition)
                {
                    xml = salesOrder.rz();
                    // If either tag is absent, IndexOf gives -1, and that value is passed on to
                    // ggK.F.
                    xml = ggK.F(xml, xml.IndexOf("<SalesOrderAddRq>"), xml.IndexOf("</QBXMLMsgsRq>"));
                    request.Op("QBBatchRequestAggregate", xml);
                    // In batch mode the trimmed XML is stored under "QBBatchRequestAggregate"
                    // instead of being passed to j.
                    request.Lh();
                }
                else
                {
                    this.j(request, salesOrder);
                }
            }
            else
            {
                salesOrder.LG("FullRequest=True");
                salesOrder.Lp(1);
                this.i(request, salesOrder);
                Pm(request, salesOrder.rz());
            }
        }

        protected internal override int JE()
        {
            int c = 0;
            return c;
        }
    }
}
