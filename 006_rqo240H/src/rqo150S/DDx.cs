/*
 * Deletes one record chosen by the id input. Ct throws aHZ when aEr.Mh is true for id, prepares p
 * through s and DDF.K, and derives the operation name from csq. It then runs that operation with
 * itself as receiver, so items reach u through CQ. Finally it passes "id" with the input id to
 * context.tj and calls context.ei.
 */
namespace rqo150S
{
  using System;
  using System.Collections.Generic;
  using System.Web;


  internal class DDx : DDV, aMs, aDM
  {

    public void Ct(aLH context)
    {
      if (aEr.Mh(context.eA("id")))
        throw new aHZ("The Id must be specified to perform a delete.");
      s(context);
      DDF.K(context, p);
      string operation = "";
      // Known types use a type-specific name, e.g. csq "KnownList" with X "Vendor" gives
      // "qbDeleteVendor" and copies id into p. List and Transaction use the generic "qbDelete",
      // with objecttype "List" or "Txn" and objectname X.
      if (csq.Equals("KnownList") || csq.Equals("KnownTransaction"))
      {
        operation = "qbDelete" + X;
        p.SetAttr("id", context.eA("id"));
      }
      else if (csq.Equals("List") || csq.Equals("Transaction"))
      {
        operation = "qbDelete";
        if (csq.Equals("List"))
          p.SetAttr("objecttype", "List");
        else
          p.SetAttr("objecttype", "Txn");
        p.SetAttr("objectname", X);
      }
      else if (csq.Equals("LineItem"))
      {
        // LineItem runs "qbUpdate" + X rather than a delete operation, after W receives the id and
        // G is called with "DELETE".
        operation = "qbUpdate" + X;
        W(context.eA("id"));
        G(context, "DELETE");
      }

      // Any other csq leaves operation empty and throws here, after s and DDF.K have already run.
      if (aEr.Mh(operation))
        throw new aHZ("The ObjectType must be KnownList, KnownTransaction, LineItem, List, or Transaction.");

      this.u.Clear();
      ((aLE)context).DO(DDV.U.c(operation), p, this);
      context.tj("id", context.eA("id"));
      context.ei();

    }

    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info                     desc='Deletes a single entity, transaction, or line item from QuickBooks.'>");
      info.OL("<input name='entityname'      desc='The name of the entity being searched for.' required='true' />");
      info.OL("<input name='id'              desc='The Id of the object if performing a get operation.' required='true' />");
      info.OL("<input name='objecttype'      desc='The type of object. For instance, KnownTransaction, KnownList, LineItem, List, Transaction, or OtherCollection.' value='KnownList, KnownTransaction, LineItem, List, Transaction, OtherCollection' required='true' />");
      info.OL("<input name='conn'            desc='The connection property.' />");
      info.OL("<input name='*'               desc='Inputs may vary for various operations.' />");
      info.OL("<output name='id'             desc='Id of the returned entity.' />");
      info.OL("<output name='*'              desc='Entities may be returned with many values.' />");
      info.OL("</rsb:info>");
      String result = info.ToString();
      return result;
    }

    public void CQ(aVu item)
    {
      aoB row = ((aVZ)item).G();
      this.u.Add(row);
    }

  }
}
