/*
 * Reads records of the kind named by csq. Ct sets an operation name and search filters on p from
 * the context and from the language.service _query and _connection entries. It runs the operation
 * with itself as receiver, so results reach u through CQ. It then calls o or Y for lists and
 * transactions, pages through rows@next for line items, or calls q for other collections.
 */
namespace rqo150S
{
  using System;
  using System.Collections.Generic;
  using System.Data.SqlTypes;
  using System.Security;
  using System.Web;


  internal class Drr : DDV, aMs, aDM
  {

    public void Ct(aLH context)
    {
      s(context);
      DDF.K(context, p);

      string operation = "";
      // With X "Invoice", an id for which aEr.Mh is false gives "qbGetInvoice"; otherwise the name
      // is "qbSearchInvoice".
      if (csq.Equals("KnownList") || csq.Equals("KnownTransaction"))
      {
        if (aEr.Mh(context.eA("id")))
          operation = "qbSearch" + X;
        else
          operation = "qbGet" + X;
      }
      else if (csq.Equals("List") || csq.Equals("Transaction"))
      {
        // Generic reads use qbSearchEntities or qbGet, with objecttype "Txn" or "List" and X as
        // both specialquerytype and objectname. querytype, read from R rather than context, is
        // then mandatory.
        if (aEr.Mh(context.eA("id")))
          operation = "qbSearchEntities";
        else
          operation = "qbGet";
        if (csq.Equals("Transaction"))
          p.SetAttr("objecttype", "Txn");
        else
          p.SetAttr("objecttype", "List");
        p.SetAttr("specialquerytype", X);
        p.SetAttr("objectname", X);
        if (aEr.Mh(R.eA("querytype")))
          throw new aHZ("A query type must be specified if the object type is " + csq + ".");
        p.SetAttr("querytype", R.eA("querytype"));
      }
      else if (csq.Equals("LineItem"))
      {
        operation = "qbSearch" + X;

        String key = r();

        if (!aEr.Mh(context.eA("id")))
        {
          operation = "qbGet" + X;
          // The id is passed with "|" to aEr.Qe. ids[0] becomes the id, and ids[1] goes to csr
          // when there is more than one part.
          String[] ids = aEr.Qe(context.eA("id"), "|");
          p.SetAttr("id", ids[0]);
          if (ids.Length > 1)
            csr = ids[1];
        }
        else if (!aEr.Mh(context.eA(key + "id")))
        {
          operation = "qbGet" + X;
          p.SetAttr("id", context.eA(key + "id"));
        }
      }
      else if (csq.Equals("OtherCollection"))
      {
        operation = "qbSearchEntities";
        p.SetAttr("specialquerytype", X);
        p.SetAttr("objectname", X);
        if (aEr.Mh(R.eA("querytype")))
          throw new aHZ("A query type must be specified if the object type is " + csq + ".");
        p.SetAttr("querytype", R.eA("querytype"));
        // objecttype comes from the listtype input, while the XML below reads listtype back from
        // p.
        p.SetAttr("objecttype", R.eA("listtype"));
        String key = r();

        if (!aEr.Mh(context.eA("id")))
        {
          operation = "qbGet";
          String[] ids = aEr.Qe(context.eA("id"), "|");
          p.SetAttr("id", ids[0]);
          if (ids.Length > 1)
            csr = ids[1];
          String version = p.GetAttr("qbxmlversion");
          // Element names are built from X and p's listtype. For example, X "Foo" and listtype
          // "Txn" give <FooQueryRq><TxnID>…</TxnID></FooQueryRq>.
          p.SetAttr("rawxml", "<?xml version=\"1.0\" ?><?qbxml version=\"" + SecurityElement.Escape(version) + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + X + "QueryRq><" + p.GetAttr("listtype") + "ID>" + SecurityElement.Escape(ids[0]) + "</" + p.GetAttr("listtype") + "ID></" + X + "QueryRq></QBXMLMsgsRq></QBXML>");
        }
        else if (!aEr.Mh(context.eA(key + "id")))
        {
          operation = "qbGet";
          p.SetAttr("id", context.eA(key + "id"));
        }
      }

      // default to ignoring ispaid flag:
      p.SetAttr("PaidStatus", "ALL");
      // ispaid is compared lowercased: 1, t or true give PAID; 0, f or false give UNPAID; any
      // other text, e.g. "yes", leaves ALL.
      if (!aEr.Mh(context.eA("ispaid")))
      {
        String flag = context.eA("ispaid").ToLower();
        if (flag.Equals("1") || flag.Equals("t") || flag.Equals("true"))
        {
          p.SetAttr("PaidStatus", "PAID");
        } 
        else if (flag.Equals("0") || flag.Equals("f") || flag.Equals("false"))
        {
          p.SetAttr("PaidStatus", "UNPAID");
        }
      }

      // default to ignoring isactive flag:
      p.SetAttr("ActiveStatus", "ALL");
      // isactive follows the same rule, mapping to ACTIVE, INACTIVE or the ALL default.
      if (!aEr.Mh(context.eA("isactive")))
      {
        String flag = context.eA("isactive").ToLower();
        if (flag.Equals("1") || flag.Equals("t") || flag.Equals("true"))
        {
          p.SetAttr("ActiveStatus", "ACTIVE");
        }
        else if (flag.Equals("0") || flag.Equals("f") || flag.Equals("false"))
        {
          p.SetAttr("ActiveStatus", "INACTIVE");
        }
      }
      var service = (aNV)context.ew("language.service");
      var connection = service.ee("_connection");
      var query = service.ee("_query");

      String selectedColumns = query.GetAttr("QBSelectedColumns");
      // The selected columns pass unchanged as includeretelements. customFieldMode is copied from
      // the connection attribute named by DDF.S.
      p.SetAttr("includeretelements", selectedColumns);

      p.SetAttr("customFieldMode", connection.GetAttr(DDF.S));

      String startModified = query.GetAttr("QBStartModifiedDate");
      String endModified = query.GetAttr("QBEndModifiedDate");
      String startTxn = query.GetAttr("QBStartTxnDate");
      String endTxn = query.GetAttr("QBEndTxnDate");

      // Can't do both at once.
      if ((!aEr.Mh(startModified) || !aEr.Mh(endModified)) && (!aEr.Mh(startTxn) || !aEr.Mh(endTxn)))
        throw new aHZ("QuickBooks only allows either TimeModified or Date to be specified in this query.");
      // The check above rejects any modified-date bound combined with any txn-date bound, e.g.
      // QBStartModifiedDate with QBEndTxnDate. Each bound that passes is copied only when aEr.Mh
      // is false for it.
      if (!aEr.Mh(startModified))
        p.SetAttr("startmodifieddate", startModified);
      if (!aEr.Mh(endModified))
        p.SetAttr("endmodifieddate", endModified);
      if (!aEr.Mh(startTxn))
        p.SetAttr("starttxndate", startTxn);
      if (!aEr.Mh(endTxn))
        p.SetAttr("endtxndate", endTxn);

      if (!aEr.Mh(query.GetAttr("QBNameMatchType")))
        p.SetAttr("namematchtype", query.GetAttr("QBNameMatchType"));
      if (!aEr.Mh(query.GetAttr("QBReferenceNumberMatchType")))
        p.SetAttr("referencenumbermatchtype", query.GetAttr("QBReferenceNumberMatchType"));
      if (!aEr.Mh(query.GetAttr("QBReferenceNumber")))
        p.SetAttr("referencenumber", query.GetAttr("QBReferenceNumber"));

      // Either total balance or min/max, but not both:
      if (!aEr.Mh(query.GetAttr("QBTotalBalance")))
        p.SetAttr("totalbalance", query.GetAttr("QBTotalBalance"));
      else if (!aEr.Mh(query.GetAttr("QBMaxBalance")))
        p.SetAttr("maxbalance", query.GetAttr("QBMaxBalance"));
      else if (!aEr.Mh(query.GetAttr("QBMinBalance")))
        p.SetAttr("minbalance", query.GetAttr("QBMinBalance"));

      // Only one balance filter was set above, chosen in the order total, max, min, so
      // QBMaxBalance with QBMinBalance keeps just maxbalance. The filters from here on are
      // independent of each other.
      if (!aEr.Mh(query.GetAttr("QBName")))
        p.SetAttr("name", query.GetAttr("QBName"));
      if (!aEr.Mh(query.GetAttr("QBEntity")))
        p.SetAttr("entity", query.GetAttr("QBEntity"));
      if (!aEr.Mh(query.GetAttr("QBItem")))
        p.SetAttr("item", query.GetAttr("QBItem"));
      if (!aEr.Mh(query.GetAttr("QBAccount")))
        p.SetAttr("account", query.GetAttr("QBAccount"));
      if (!aEr.Mh(query.GetAttr("QBClass")))
        p.SetAttr("class", query.GetAttr("QBClass"));

      // Match types are copied under shorter names, e.g. QBEntityMatchType becomes entitytype.
      if (!aEr.Mh(query.GetAttr("QBEntityMatchType")))
        p.SetAttr("entitytype", query.GetAttr("QBEntityMatchType"));
      if (!aEr.Mh(query.GetAttr("QBAccountMatchType")))
        p.SetAttr("accounttype", query.GetAttr("QBAccountMatchType"));
      if (!aEr.Mh(query.GetAttr("QBClassMatchType")))
        p.SetAttr("classtype", query.GetAttr("QBClassMatchType"));
      if (!aEr.Mh(query.GetAttr("QBItemMatchType")))
        p.SetAttr("itemtype", query.GetAttr("QBItemMatchType"));

      // An entityname of "transaction" in any case turns off line items.
      if (p.GetAttr("entityname").ToLower().Equals("transaction"))
      {
        p.SetAttr("includelineitems", "false");
      }

      // An unrecognised csq reaches this throw only after all filters are set. The querytype
      // throws above fire first for List, Transaction and OtherCollection.
      if (aEr.Mh(operation))
        throw new aHZ("The ObjectType must be KnownList, KnownTransaction, LineItem, List, or Transaction.");

      I(p);

      csp = R.eu();
      // DDF.h runs on csp only when pseudocolumns contains a '*'.
      if (!aEr.Mh(context.eA("pseudocolumns")) && context.eA("pseudocolumns").IndexOf('*') != -1)
      {
        DDF.h(csp, R);
      }

      V(this);

      // Only the first connection hashcode seen for a query hashcode is stored; later calls with
      // the same query hashcode leave the entry unchanged.
      if (!DDV.Q.ContainsKey(query.GetAttr("_hashcode")))
        DDV.Q.d(query.GetAttr("_hashcode"), connection.GetAttr("_hashcode"));    // the connection hashcode.
      p.SetAttr("connectionguid", query.GetAttr("_hashcode"));

      this.u.Clear();
      ((aLE)context).DO(DDV.U.c(operation), p, this);

      // After the run, w becomes a prefixed lowercase name, e.g. "TxnLineID" becomes
      // "qb:txnlineid".
      if (!aEr.Mh(w))
        w = "qb:" + w.ToLower();

      if (csq.Equals("List") || csq.Equals("Transaction") || csq.Equals("KnownList") || csq.Equals("KnownTransaction"))
      {
        if (e.q() >= 1)
        {
          o();
        }
        else
        {
          Y();
        }
      }
      else if (csq.Equals("LineItem"))
      {
        // Line items come in pages. While aEr.Mh is false for the string from b, it is sent back
        // as rows@next and the operation runs again with u cleared, so each pass holds one page.
        String nextRows = b(w, false);

        while (!aEr.Mh(nextRows))
        {
          p.SetAttr("rows@next", nextRows);
          this.u.Clear();
          ((aLE)context).DO(DDV.U.c(operation), p, this);

          nextRows = b(w, false);
        }
      }
      else if (csq.Equals("OtherCollection"))
      {
        q(w);
      }
    }

    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info                     desc='Searches for an entity in QuickBooks given an objecttype, entityname, and .'>");
      info.OL("<input name='entityname'      desc='The name of the entity being searched for.' required='true' />");
      info.OL("<input name='objecttype'      desc='The type of object. For instance, KnownTransaction, KnownList, LineItem, List, Transaction, or OtherCollection.' value='KnownList, KnownTransaction, LineItem, List, Transaction, OtherCollection, IPPTransaction, IPPEntity' required='true' />");
      info.OL("<input name='id'              desc='The Id of the object if performing a get operation.' />");
      info.OL("<input name='linekey'         desc='The line item key if the object type requires it.' />");
      info.OL("<input name='querytype'       desc='The type of query to use. Required if the object type is List or Transaction.' />");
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
      // Each item is cast to aVZ, and only its G() result is stored.
      aoB row = ((aVZ)item).G();
      this.u.Add(row);
    }

  }
}
