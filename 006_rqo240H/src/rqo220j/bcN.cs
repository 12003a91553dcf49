/*
 * Builds a credit memo request from context values. It looks up the customer by name, or by id
 * when no name is given, then fills billing and shipping addresses and more fields through c and
 * y. It then either stores part of the request text as a batch aggregate, passes the request to A,
 * or, when "writetofile" is set, marks it as a full request and gives its text to sL. Exceptions
 * from these steps are rethrown wrapped in dP.
 */
using System;

namespace rqo220j
{
    /// <summary>
    /// Adds a new credit memo.
    /// </summary>
    internal class bcN : bcb, mt
    {
        public void sw(tfx context)
        {
            bxO creditMemo = new bxO(context);

            try
            {
                p(context, creditMemo);
            }
            catch (Exception ex)
            {
                throw new dP(ex);
            }
        }

        public string qf()
        {
            string str = "";
            return str;
        }

        private void p(tfx context, bxO creditMemo)
        {
            bxf customerQuery = new bxf(context);
            string customerName = context.Px("customername");
            string customerId = context.Px("customerid");

            // Fails only when both values are empty. When both are present, the name is used and
            // the id is ignored.
            if ((iJ.QV(customerName) && iJ.QV(customerId)))
                throw bOq.B("500", "Customer name or id is missing.");

            Cp(context, "CustomerQuery", null);

            try
            {
                if (!iJ.QV(customerName))
                {
                    CB(context, customerQuery, customerName);
                    creditMemo.c(customerName);
                }
                else
                {
                    Cn(context, customerQuery, customerId);
                    creditMemo.L(customerId);
                }
            }
            catch (Exception ex)
            {
                throw new dP(ex);
            }
            finally
            {
                // This runs even when the lookup throws, so Cp always receives the query's xP
                // output.
                Cp(context, null, customerQuery.xP());
            }

            CC(context, "CustomerQuery", customerQuery.xd());
            creditMemo.W(B(context, "billing", customerQuery.m()));
            creditMemo.vD(B(context, "shipping", customerQuery.ga()));
            c(context, creditMemo);
            y(context, creditMemo);

            if (iJ.QT(context.Px("isBatchRequest"), "true"))
            {
                creditMemo.IM(1);
            }

            Cp(context, "CreditMemoAdd", null);

            // An empty "writetofile" value selects the in-process path. Any other value takes the
            // full-request branch below.
            if (iJ.QV(context.Px("writetofile")))
            {
                try
                {
                    t(context, creditMemo);
                }
                catch (Exception ex)
                {
                    throw new dP(ex);
                }
                finally
                {
                    Cp(context, null, creditMemo.xP());
                }
                CC(context, "CreditMemoAdd", null);

                u(context, creditMemo);
                if (iJ.QT(context.Px("isBatchRequest"), "true"))
                {
                    string strAgg = creditMemo.xP();
                    // Passes the positions of "<CreditMemoAddRq>" and "</QBXMLMsgsRq>" in the
                    // request text to tgO.L. The result is stored in context as
                    // "QBBatchRequestAggregate" rather than passed to A.
                    strAgg = tgO.L(strAgg, strAgg.IndexOf("<CreditMemoAddRq>"), strAgg.IndexOf("</QBXMLMsgsRq>"));
                    context.No("QBBatchRequestAggregate", strAgg);
                    context.Ij();
                }
                else
                    A(context, creditMemo);
            }
            else
            {
                // In this branch, IM(1) is set whatever the value of isBatchRequest.
                creditMemo.Ij("FullRequest=True");
                creditMemo.IM(1);
                t(context, creditMemo);
                sL(context, creditMemo.xP());
            }
        }

        protected internal override int xI()
        {
            int i = 0;
            return i;
        }
    }
}
