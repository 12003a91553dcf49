/*
 * Lists deleted records. Ct picks a deleted-entities or deleted-transactions search from csq, runs
 * it with itself as receiver, and passes one id per result to tj, closing each with ei. For
 * LineItem and OtherCollection it then runs Drr through PushLineItems. A rows@next input skips the
 * deleted search and only continues that line item listing.
 */
namespace rqo150S
{
  using System;
  using System.Collections.Generic;
  using System.Web;
  
  using ArrayList = System.Collections.ArrayList;

  internal class Dra : DDV, aMs, aDM
  {

    public void Ct(aLH context)
    {
      s(context);
      DDF.K(context, p);

      string operation = "";
      String listObjectType = "";
      var service = ((aLE)context).s();
      var query = service.l("_query");
      // Only the modified-date bounds come from the query; each is copied into p only when aEr.Mh
      // is false for it.
      if (!aEr.Mh(query.o("QBStartModifiedDate")))
        p.SetAttr("startmodifieddate", query.o("QBStartModifiedDate"));
      if (!aEr.Mh(query.o("QBEndModifiedDate")))
        p.SetAttr("endmodifieddate", query.o("QBEndModifiedDate"));
      if (csq.Equals("KnownList") || csq.Equals("List"))
      {
        operation = "qbSearchDeletedEntities";
      } 
      else if (csq.Equals("KnownTransaction") || csq.Equals("Transaction"))
      {
        operation = "qbSearchDeletedTransactions";
      }
      else if (csq.Equals("LineItem") || csq.Equals("OtherCollection"))
      {
        // listtype "List" searches deleted entities and later passes KnownList to PushLineItems.
        // Any other value, including none, uses transactions and KnownTransaction.
        string listType = context.eA("listtype");
        if (listType != null && listType.Equals("List"))
        {
          listObjectType = "KnownList";
          operation = "qbSearchDeletedEntities";
        }
        else
        {
          listObjectType = "KnownTransaction";
          operation = "qbSearchDeletedTransactions";
        }
      }

      // This comes before the empty-operation check, so a rows@next continuation never throws for
      // an unknown csq. For types other than LineItem and OtherCollection, listObjectType is still
      // empty here.
      if (!aEr.Mh(context.eA("rows@next")))
      {
        PushLineItems(context, listObjectType);
        return;
      }

      if (aEr.Mh(operation))
        throw new aHZ("The object type must be KnownList, KnownTransaction, LineItem, List, or Transaction.");

      p.SetAttr("querytype", X);
      p.SetAttr("txntype", X);

      this.u.Clear();
      ((aLE)context).DO(DDV.U.c(operation), p, this);

      for (int i = 0; i < this.u.q(); i++)
      {
        aVu row = (aVu)this.u.Y(i);
        String id = "";
        // The id attribute follows the search that ran: qb:listid for entities, qb:txnid for
        // transactions. The id stays empty when aEr.Mh is true for that attribute.
        if (operation.Equals("qbSearchDeletedEntities"))
        {
          if (!aEr.Mh(row.GetAttr("qb:listid")))
            id = row.GetAttr("qb:listid");
        }
        else if (operation.Equals("qbSearchDeletedTransactions"))
        {
          if (!aEr.Mh(row.GetAttr("qb:txnid")))
            id = row.GetAttr("qb:txnid");
        }

        if (csq.Equals("LineItem") || csq.Equals("OtherCollection"))
        {
          // In line item modes, deleteby holds the column name r() + "id", and that column holds
          // the id.
          String key = r();
          context.tj("deleteby", key + "id");
          context.tj(key + "id", id);
        }
        else
        {
          context.tj("id", id);
        }
        context.ei();
      }

      if (csq.Equals("LineItem") || csq.Equals("OtherCollection"))
      {
        PushLineItems(context, listObjectType);
      }
 
    }

    /// <summary>
    /// Runs Drr with a fresh input from the context, objecttype set to the given kind and
    /// outputitem cleared. For each result it passes deleteby, the r()-based id taken from qb:id,
    /// and any rows@next to tj.
    /// </summary>
    private void PushLineItems(aLH context, String objectType)
    {
      aVu input = context.eu();
      aEr.UU(context.ej(), input, false);
      input.SetAttr("objecttype", objectType);
      input.ClearAttrs("outputitem");
      // u is shared with Ct, so clearing it here drops the deleted-search rows, which have already
      // been passed on.
      this.u.Clear();
      ((aLE)context).DO(new Drr(), input, this);

      for (int i = 0; i < this.u.q(); i++)
      {
        aVu row = (aVu)this.u.Y(i);
        String key = r();
        context.tj("deleteby", key + "id");
        context.tj(key + "id", row.GetAttr("qb:id"));
        if (!aEr.Mh(row.GetAttr("rows@next")))
          context.tj("rows@next", row.GetAttr("rows@next"));
        context.ei();
      }

    }

    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info                            desc='Gets the deleted rows from the specified table in QuickBooks.'>");
      info.OL("<input name='entityname'      desc='The name of the entity being searched for.' required='true' />");
      info.OL("<input name='objecttype'      desc='The type of object. For instance, KnownTransaction, KnownList, LineItem, List, Transaction, or OtherCollection.' value='KnownList, KnownTransaction, LineItem, List, Transaction, OtherCollection' required='true' />");
      info.OL("<input name='listtype'        desc='The type of list. For instance, Txn or List.' value='Txn, List' />");
      info.OL("<input name='conn'            desc='The connection property.' />");
      info.OL("<input name='*'               desc='Inputs may vary for various operations.' />");
      info.OL("<output name='*'              desc='Entities may be returned with many values.' />");
      info.OL("</rsb:info>");
      String result = info.ToString();
      return result;
    }

    public void CQ(aVu item)
    {
      this.u.Add(item);
    }

  }
}
