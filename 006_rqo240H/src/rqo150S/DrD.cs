/*
 * Merges two list records of the same type. Run requires an id or a name for each side, then
 * resolves each side through FindListEntry to an id and an edit sequence. It writes a ListMergeRq
 * request into the rawxml input and runs it through lPG. Lookup and validation failures are thrown
 * out of Run. Once the nested run starts, its outcome becomes one output row: success True, or
 * False with the innermost exception message.
 */
namespace rqo150S
{
  using System;
  using System.Data.SqlTypes;
  using System.Security;
  using System.Web;
  using rqo240H;
  

  internal class DrD : ExecutorBase, Operation, RowReceiver
  {

    // The rows the merge request returned.
    private SimpleList<AttributeBag> u = new SimpleList<AttributeBag>();

    public void Run(OperationContext context)
    {
      ReadConnection(context);
      AddConnectionSettings(context);

      // The version is taken from operationInput, while every other input here comes from context.
      string version = operationInput.Get("qbxmlversion");

      // Required
      string type = context.GetInput("Type");
      string mergeFromId = context.GetInput("MergeFromId");
      string mergeFromName = context.GetInput("MergeFromName");

      string mergeToId = context.GetInput("MergeToId");
      string mergeToName = context.GetInput("MergeToName");

      bool overwrite = TextHelper.ToBoolean(context.GetInput("OverwriteDuplicateShipToAddr"), false);

      // Each side needs only one of id or name. When both are given, FindListEntry searches with
      // both.
      if (TextHelper.IsEmpty(mergeFromId) && TextHelper.IsEmpty(mergeFromName))
        throw CodedErrors.Create("500", "Either the MergeFromId or MergeFromName must be specified.");

      if (TextHelper.IsEmpty(mergeToId) && TextHelper.IsEmpty(mergeToName))
        throw CodedErrors.Create("500", "Either the MergeToId or MergeToName must be specified.");

      // Both lookups finish before any XML is built, so an unknown Type or a missing record throws
      // before anything is sent.
      var mf = this.FindListEntry(type, mergeFromId, mergeFromName);
      var mt = this.FindListEntry(type, mergeToId, mergeToName);

      var sb = new System.Text.StringBuilder();
      // Every inserted value goes through SecurityElement.Escape, so characters such as < or & in
      // a version or id can't change the request's markup.
      sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
      sb.Append("<?qbxml version=\"" + SecurityElement.Escape(version) + "\"?>");

      sb.Append("<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><ListMergeRq>");
      sb.Append("<ListMergeType>" + SecurityElement.Escape(type) + "</ListMergeType>");
      sb.Append("<MergeFrom><ListID>" + SecurityElement.Escape(mf.Get("id")) + "</ListID><EditSequence>" + SecurityElement.Escape(mf.Get("editsequence")) + "</EditSequence></MergeFrom>");
      sb.Append("<MergeTo><ListID>" + SecurityElement.Escape(mt.Get("id")) + "</ListID><EditSequence>" + SecurityElement.Escape(mt.Get("editsequence")) + "</EditSequence></MergeTo>");
      // SameShipAddrOk is added only when the part before the first dot is above 8. For example,
      // "13.0" gives 13 and adds it, "8.0" gives 8 and leaves it out, and an empty version falls
      // to the 0 default.
      if (TextHelper.ToInt(TextHelper.Split(version, ".")[0], 0) > 8)
      {
        sb.Append("<SameShipAddrOk>" + (overwrite ? "1" : "0") + "</SameShipAddrOk>");
      }
      sb.Append("</ListMergeRq></QBXMLMsgsRq></QBXML>");

      operationInput.Set("rawxml", sb.ToString());

      this.u.Clear();
      // Only the nested run is guarded; its failure becomes the success=False row instead of
      // propagating.
      try
      {
        context.RunNestedInto(new lPG(), operationInput, this);
        context.SetValue("success", "True");
      }catch(Exception e)
      {
        context.SetValue("success", "False");
        context.SetValue("errormessage", e.GetBaseException().Message);
      }
      context.EndRow();
    }

    /// <summary>
    /// Runs a nested search for one record of the given type and returns a new bag holding only its
    /// id and editsequence. The search bag starts as a copy of operationInput's attributes, and id
    /// and name are then set when they are non-empty.
    /// </summary>
    private AttributeBag FindListEntry(String type, String id, String name)
    {
      AttributeBag entry = new AttributeBag();
      AttributeBag search = operationContext.NewInput();
      TextHelper.CopyAttributes(operationInput, search, false);

      if(!TextHelper.IsEmpty(id))
        search.Set("id", id);
      if (!TextHelper.IsEmpty(name))
        search.Set("name", name);

      String foundId = "";
      String editSequence = "";

      AttributeBag[] matches = null;

      // Type is matched case-insensitively against account, customer and vendor. Any other value
      // leaves matches null and reaches the not-found error below.
      if (type.ToLower().Equals("account"))
      {
        matches = operationContext.RunNestedForRows(new lPu(), search);
      }
      else if (type.ToLower().Equals("customer"))
      {
        matches = operationContext.RunNestedForRows(new lPe(), search);
      }
      else if (type.ToLower().Equals("vendor"))
      {
        matches = operationContext.RunNestedForRows(ExecutorBase.registry.Create("qbGetVendor"), search);
      }

      if (matches == null || matches.Length == 0)
      {
        // The message names the id when one was given, else the name. Type "Vendor" with an empty
        // id and name "Main" gives "Could not find Vendor with Name 'Main'."
        throw CodedErrors.Create("500", "Could not find " + type + " with " + (TextHelper.IsEmpty(id) ? "Name '" + name + "'." : "Id '" + id + "'."));
      }

      // When several rows match, each one overwrites the previous, so the last row's id and
      // editsequence are used.
      foreach (var match in matches)
      {
        foundId = match.Get("id");
        editSequence = match.Get("editsequence");
      }

      entry.Set("id", foundId);
      entry.Set("editsequence", editSequence);

      return entry;
    }

    public string mj()
    {
      System.Text.StringBuilder info = new System.Text.StringBuilder();
      info.Append("<rsb:info title='ListMerge' description='Merge two Accounts, Customers, or Vendors. Requires QBXML Version 7.0 or higher.' >");
      info.Append("<input name='Type'                           required='true'      desc='The type of the object to be merged.' values='Account,Customer,Vendor'  />");

      info.Append("<input name='MergeFromId'                    required='false'     desc='The Id of the object to be merged into another object. Either the name or Id must be specified for the From object.'  />");
      info.Append("<input name='MergeFromName'                  required='false'     desc='The name of the object to be merged into another object. Either the name or Id must be specified for the From object.'  />");

      info.Append("<input name='MergeToId'                      required='false'     desc='The Id of the object into which another object is merged. Either the name or Id must be specified for the To object.'  />");
      info.Append("<input name='MergeToName'                    required='false'     desc='The name of the object into which another object is merged. Either the name or Id must be specified for the To object.'  />");

      info.Append("<input name='OverwriteDuplicateShipToAddr'   required='false'     desc='If set to true, shipping addresses with the same name will be overwritten with the addresses in the object you are merging to.'  />");

      info.Append("<output name='Success'       desc='Whether the two objects were successfully merged.'  />");
      info.Append("<output name='ErrorMessage'  desc='The error message if there is a failure.'  />");


      info.Append("</rsb:info>");
      String result = info.ToString();
      return result;
    }
    
    public void ReceiveRow(AttributeBag row)
    {
      this.u.Add(row);
    }



  }
}
