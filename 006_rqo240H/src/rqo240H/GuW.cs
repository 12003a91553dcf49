/*
 * Updates an existing sales order, can move it to another customer, and rebuilds its addresses.
 * UpdateSalesOrder needs an "id" input and queries the order with u. When a customer name or id is
 * given, it queries that customer through a separate CustomerWrapper and takes the customer's
 * addresses; otherwise it keeps the order's own. It then sets both addresses, runs u and T, sends
 * the mod call h, and ends with l and G. Each remote call is logged before and after, and
 * exceptions are rewrapped as OperationFailedException, once inside the update and again in Run.
 */
using System;
namespace rqo240H
{
    class GuW : SalesOrderExecutorBase, Operation
    {
        #region MM Members
public void Run(OperationContext request)
{
    SalesOrderWrapper record = new SalesOrderWrapper(request);
    try
    {
        UpdateSalesOrder(request, record);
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

private void UpdateSalesOrder(OperationContext request, SalesOrderWrapper record)
{
    CustomerWrapper customer = new CustomerWrapper(request);
    string billing, shipping, id;
    string customerName, customerId;
    bool isGreater;
    isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
    if (!isGreater)
    {
        // The line return elements are always appended, so input "Memo" becomes
        // "IncludeRetElements=Memo,SalesOrderLineRet,SalesOrderLineGroupRet".
        record.Sk("IncludeRetElements=" + request.GetInput("includeretelements") + ",SalesOrderLineRet,SalesOrderLineGroupRet");
    }
    id = request.GetInput("id");
    // check for id
    isGreater = !TextHelper.IsEmpty(id);
    if (!isGreater)
    {
        throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "SalesOrder" });
    }
    // process the query response to get the list id and edit sequence.
    LogRequest(request, "SalesOrderQuery", null);
    try
    {
        u(request, record, id);
    }
    catch (Exception t)
    {
        throw new OperationFailedException(t);
    }
    finally
    {
        LogRequest(request, null, record.Hq());
    }

    LogResponse(request, "SalesOrderQuery", record.HX());
    customerName = request.GetInput("customername");
    customerId = request.GetInput("customerid");
    // When both inputs are empty the customer query is skipped; if both are given, customername
    // wins and customerid is ignored.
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
                oQ(request, customer, customerId);
                record.SetCustomerId(customerId);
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
        billing = customer.GetBillAddress();
        shipping = customer.GetShipAddress();
    }
    else
    {
        billing = record.GetBillAddress();
        shipping = record.GetShipAddress();
    }
    // Whichever address was chosen above is passed to BuildAddress as its third argument, with the
    // label "billing" or "shipping".
    record.SetBillAddress(this.BuildAddress(request, "billing", billing));
    record.SetShipAddress(this.BuildAddress(request, "shipping", shipping));
    // The two-argument u runs after the addresses are set; the three-argument u above was the
    // query by id.
    u(request, record);
    this.T(request, record);
    LogRequest(request, "SalesOrderMod", null);
    try
    {
        h(request, record);
    }
    catch (Exception e)
    {
        throw new OperationFailedException(e);
    }
    finally
    {
        LogRequest(request, null, record.Hq());
    }

    LogResponse(request, "SalesOrderMod", null);

    l(request, record);
    this.G(request, record);
}

        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }
}
}
