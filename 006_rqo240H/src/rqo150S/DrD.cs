namespace rqo150S
{
  using System;
  using System.Data.SqlTypes;
  using System.Security;
  using System.Web;
  
  using value = rst.value;
  using oFK = rsb.oFK;
  using oMO = rsb.oMO;
  using aDC = rsb.aDC;
  using xTI = rsb.xTI;

  internal class DrD : DDV, aMs, aDM
  {

    public void Ct(aLH context)
    {
      R = context;
      p = context.eu();
      aEr.UU(context.ej(), p, false);

      DDF.c(context, p);
      DDF.K(context, p);

      // The request version is read once, both for the header and to decide which elements are
      // valid.
      string version = p.GetAttr("qbxmlversion");

      // Required
      string type = context.eA("Type");
      string mergeFromId = context.eA("MergeFromId");
      string mergeFromName = context.eA("MergeFromName");

      string mergeToId = context.eA("MergeToId");
      string mergeToName = context.eA("MergeToName");

      bool overwrite = aEr.QN(context.eA("OverwriteDuplicateShipToAddr"), false);

      // Each side of the merge needs an id or a name; both may be given.
      if (aEr.Mh(mergeFromId) && aEr.Mh(mergeFromName))
        throw new aHZ("Either the MergeFromId or MergeFromName must be specified.");

      if (aEr.Mh(mergeToId) && aEr.Mh(mergeToName))
        throw new aHZ("Either the MergeToId or MergeToName must be specified.");

      // Both entries are looked up before any XML is built, so a missing entry throws and nothing
      // is sent.
      var mf = this.FindListEntry(type, mergeFromId, mergeFromName);
      var mt = this.FindListEntry(type, mergeToId, mergeToName);

      var sb = new atD();
      sb.OL("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
      // All caller values are XML-escaped because the request is built as raw text.
      sb.OL("<?qbxml version=\"" + SecurityElement.Escape(version) + "\"?>");

      sb.OL("<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><ListMergeRq>");
      sb.OL("<ListMergeType>" + SecurityElement.Escape(type) + "</ListMergeType>");
      sb.OL("<MergeFrom><ListID>" + SecurityElement.Escape(mf.K("id")) + "</ListID><EditSequence>" + SecurityElement.Escape(mf.K("editsequence")) + "</EditSequence></MergeFrom>");
      sb.OL("<MergeTo><ListID>" + SecurityElement.Escape(mt.K("id")) + "</ListID><EditSequence>" + SecurityElement.Escape(mt.K("editsequence")) + "</EditSequence></MergeTo>");
      // Only the major part of the version counts: "13.0" gives 13 and adds the element, "8.0"
      // gives 8 and leaves it out. A version that does not parse counts as 0.
      if (aEr.Mw(aFu.q(version, ".")[0], 0) > 8)
      {
        sb.OL("<SameShipAddrOk>" + (overwrite ? "1" : "0") + "</SameShipAddrOk>");
      }
      sb.OL("</ListMergeRq></QBXMLMsgsRq></QBXML>");

      p.SetAttr("rawxml", sb.ToString());

      this.u.Clear();
      // Failures of the merge itself become a success=False row with the message instead of an
      // exception; lookup failures above still throw.
      try
      {
        ((aLE)context).DO(new DsQ(), p, this);
        context.tj("success", "True");
      }catch(Exception e)
      {
        context.tj("success", "False");
        context.tj("errormessage", e.GetBaseException().Message);
      }
      context.ei();
    }

    /// <summary>
    /// Resolves a merge side to its list id and edit sequence; the edit sequence is needed for the
    /// merge to be accepted.
    /// </summary>
    private aFP FindListEntry(String type, String id, String name)
    {
      aFP entry = new aFP();
      aVu search = R.eu();
      aEr.UU(p, search, false);

      if(!aEr.Mh(id))
        search.SetAttr("id", id);
      if (!aEr.Mh(name))
        search.SetAttr("name", name);

      String foundId = "";
      String editSequence = "";

      aVu[] matches = null;

      // Types other than account, customer or vendor leave matches null and end in the not-found
      // error.
      if (type.ToLower().Equals("account"))
      {
        matches = ((aLE)R).tu(new DsF(), search);
      }
      else if (type.ToLower().Equals("customer"))
      {
        matches = ((aLE)R).tu(new DWM(), search);
      }
      else if (type.ToLower().Equals("vendor"))
      {
        matches = ((aLE)R).tu(new DWC(), search);
      }

      if (matches == null || matches.Length == 0)
      {
        // The message names the id when one is given and the name otherwise.
        throw new aHZ("Could not find " + type + " with " + (aEr.Mh(id) ? "Name '" + name + "'." : "Id '" + id + "'."));
      }

      // When several entries match, the last one wins.
      foreach (var match in matches)
      {
        foundId = match.GetAttr("qb:id");
        editSequence = match.GetAttr("qb:editsequence");
      }

      entry.d("id", foundId);
      entry.d("editsequence", editSequence);

      return entry;
    }

    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info title='ListMerge' description='Merge two Accounts, Customers, or Vendors. Requires QBXML Version 7.0 or higher.' >");
      info.OL("<input name='Type'                           required='true'      desc='The type of the object to be merged.' values='Account,Customer,Vendor'  />");

      info.OL("<input name='MergeFromId'                    required='false'     desc='The Id of the object to be merged into another object. Either the name or Id must be specified for the From object.'  />");
      info.OL("<input name='MergeFromName'                  required='false'     desc='The name of the object to be merged into another object. Either the name or Id must be specified for the From object.'  />");

      info.OL("<input name='MergeToId'                      required='false'     desc='The Id of the object into which another object is merged. Either the name or Id must be specified for the To object.'  />");
      info.OL("<input name='MergeToName'                    required='false'     desc='The name of the object into which another object is merged. Either the name or Id must be specified for the To object.'  />");

      info.OL("<input name='OverwriteDuplicateShipToAddr'   required='false'     desc='If set to true, shipping addresses with the same name will be overwritten with the addresses in the object you are merging to.'  />");

      info.OL("<output name='Success'       desc='Whether the two objects were successfully merged.'  />");
      info.OL("<output name='ErrorMessage'  desc='The error message if there is a failure.'  />");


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
