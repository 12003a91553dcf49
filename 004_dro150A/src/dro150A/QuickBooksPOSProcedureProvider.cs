using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Reflection;
using App.QuickBooks.CreditCardCredit;
using rqo240H;
using ADO.NET;

namespace dro150A {
  internal class QBPOSAdoProcedure : MM, Wol {
    protected internal llT Context;
    protected internal string ActionName;
    protected internal string r;
    protected internal string P;
    protected internal lua[] Columns;
    protected internal string s = "";
    protected internal string g = "";
    protected internal string a = "";
    protected internal string ObjectType = "";
    protected internal string V = "";
    protected internal string SecondKeyValue = "";
    protected internal lTF ChildTables = new lTF();
    protected internal int e = 1;
    protected internal string cdp = "";
    protected internal Wii<string> v = new Wii<string>();
    protected internal Wii<string> RequiredColumns = new Wii<string>();
    protected internal string TableName = "";

    protected internal sealed class ChildTable {
      public string Table = "";
      public string h = "";
      public Wii<string> ListColumns = new Wii<string>();
      public string Xml = "";
      public string KeyColumn = "";
      public string Prefix = "";
      public string B = "";
    }

    protected internal static lVj QueryConnections = new lVj();

    public string mj() {
      lVn info = new lVn();
        info.cP("<rsb:info                     desc='Performs the desired procedure, setting up the connection first.'>");
        info.cP("<input name='*'               desc='Inputs may vary for various operations.' />");
        info.cP("<output name='*'              desc='Entities may be returned with many values.' />");
        info.cP("</rsb:info>");

      string result = info.ToString();
        return result;
    }

    public void mU(llT context) {
      Context = context;
      lua input = Context.SI();
      Ro.ai(Context.SR(), input, false);
      QBPOSConnectionStringParser.ApplyConnectionAttributes(Context, input);

      ActionName = input.Wq("Action");
      r = Ro.uo(input.Wq("RepeatElement"), "");
      P = Ro.uo(input.Wq("SubRepeatElement"), "");
      a = Ro.uo(input.Wq("ObjectName"), "");
      ObjectType = Ro.uo(input.Wq("ObjectType"), "");

      lua tableQuery = Context.SI();
      LYB languageService = (LYB)Context.Wk("language.service");
      lua connection = languageService.Fh("_connection");
      lua query = languageService.Fh("_query");
      lua update = languageService.Fh("_update");
      TableName = Ro.uo(query.Wq("Table"), "");

      tableQuery.oq("query:table", TableName);
      tableQuery.oq(DataConnection.ConnectionInput, Ro.uo(input.Wq("connectionobject"), ""));
      Columns = Context.ni(new GetTableColumnsProcedure(), tableQuery);

      string[] keys = GetKeyColumns();
      s = keys[0];
      V = Ro.uo(input.Wq(s), "");
      g = keys[1];
      SecondKeyValue = Ro.uo(input.Wq(g), "");

      CollectColumns(input);

      if (ActionName.Equals("Get")) {
        QBPOSInputMapper.CopyInputs(query, input, new string[] { "QueryXML", "Limit" });
        input.oq("PageSize", input.Wq("PageSize"));
        input.oq("ItemsPushed", Ro.uo(input.Wq("rows@next"), ""));

        SetUpChildTables(input);
        AddResponsePaths(input);
        if (!QueryConnections.ContainsKey(query.Wq("_hashcode"))) {
          QueryConnections.y(query.Wq("_hashcode"), connection.Wq("_hashcode"));
        }
        input.oq("connectionguid", query.Wq("_hashcode"));
        if (!Ro.bo(SecondKeyValue))
          input.oq("ID", SecondKeyValue);
        else if (!Ro.bo(V))
          input.oq("ID", V);
        Context.jc(new QBPOSReceiveData(), input, this);
      } else if (ActionName.Equals("Post")) {

        SetUpChildTables(input);
        AddRequestFields(update, input);
        // A Post that sets either key value is sent as an UPDATE, and K is changed to "Merge" so
        // that later element naming and checks follow the Merge rules.
        if (!Ro.bo(V) || !Ro.bo(SecondKeyValue)) {
          input.oq("Operation", "UPDATE");
          ActionName = "Merge";
        }
        else
          input.oq("Operation", "INSERT");

        lua[] response = Context.ni(new QBPOSSendData(), input);
        if (!Ro.bo(response[0].Wq("responseXML")))
          input.oq("responseXML", response[0].Wq("responseXML"));
        AddResponsePaths(input);
        Context.jc(new QBPOSReceiveData(), input, this);
      } else if (ActionName.Equals("Merge")) {
        if (Ro.bo(V))
          throw new OperationException("AdoQBPOS", s + " must be set.");
        else if (!Ro.bo(g) && Ro.bo(SecondKeyValue))
          throw new OperationException("AdoQBPOS", g + " must be set.");

        SetUpChildTables(input);
        AddRequestFields(update, input);
        input.oq("Operation", "UPDATE");

        lua[] response = Context.ni(new QBPOSSendData(), input);
        if (!Ro.bo(response[0].Wq("responseXML")))
          input.oq("responseXML", response[0].Wq("responseXML"));
        AddResponsePaths(input);
        Context.jc(new QBPOSReceiveData(), input, this);
      } else if (ActionName.Equals("Delete")) {
        if (Ro.bo(V))
          throw new OperationException("AdoQBPOS", s + " must be set.");

        // When the second key is set, only the line-item fields are written as an UPDATE;
        // otherwise the whole record is deleted by its first key.
        if (!Ro.bo(SecondKeyValue)) {
          AddRequestFields(update, input);
          input.oq("Operation", "UPDATE");
        }
        else {
          input.oq("requestFieldName#", s);
          input.oq("requestFieldValue#", V);
          input.oq("Operation", "DELETE");
        }

        lua[] response = Context.ni(new QBPOSSendData(), input);
        // The answer to a delete holds no record: the record the send removed is the one row affected.
        if (Ro.uE(response[0].Wq("success"), false))
          Context.Wk("affectedrows", 1);
        if (!Ro.bo(response[0].Wq("responseXML")))
          input.oq("responseXML", response[0].Wq("responseXML"));
        AddResponsePaths(input);
        Context.jc(new QBPOSReceiveData(), input, this);
      }
      else
        throw new iG("Only Get, Post, Merge, and Delete are valid actions.");
    }

    public void aU(lua row) {
      BuildCustomFields(row);

      if (a.Equals("DataExtDef")) {
        lVn objects = new lVn();
        for (int i = 0; i < row.WX("AssignToObject"); i++) {
          if (i > 0)
            objects.cP(",");
          objects.cP(row.oE("AssignToObject", i));
        }
        row.oq("AssignToObject", objects.ToString());
      }

      if (Ro.uN(TableName, "CustomerShipAddresses")) {
        // Ship-address rows with no address name get "BillingAddress", so the billing entry can be
        // told apart.
        if (Ro.bo(row.Wq("shipaddressaddressname"))) {
          row.oq("shipaddressaddressname#", "BillingAddress");
        }
      }

      // Rows are expanded into child-table aggregates only when child tables were set up by Y;
      // otherwise the row is emitted as it is.
      if (ChildTables.h() > 0)
        WriteRowWithAggregates(row);
      else
        Context.SY();
    }

    private void BuildCustomFields(lua row) {
      lVn fields = new lVn();

      for (int i = 0; i < row.WX("CustomFieldName"); i++) {
        // Custom fields with empty values are left out of the built XML.
        if(!Ro.bo(row.oE("CustomFieldValue", i))){
          fields.cP("<CustomField>");
          fields.cP("<Name>").cP(row.oE("CustomFieldName", i)).cP("</Name>");
          fields.cP("<Value>").cP(row.oE("CustomFieldValue", i)).cP("</Value>");
          fields.cP("</CustomField>");
        }
      }

      if (fields.l() > 0)
        row.oq("CustomFields", fields.ToString());
    }

    public void WriteRowWithAggregates(lua row) {
      string[] elements = Ro.ta(row.Wq("ChildXMLElements"), ",");
      int[] maxIndexes = new int[elements.Length];
      string[] attrs = row.Sv();

      for (int i = 0; i < attrs.Length; i++) {
        string attr = attrs[i];
        bool isChild = false;
        for (int j = 0; j < elements.Length; j++) {
          // Attribute names are matched in lower case against "element_"; the number between the
          // first and second underscore gives the highest line index seen, for example
          // "item_3_desc" gives 3.
          if (attr.StartsWith(elements[j].ToLower() + "_")) {
            isChild = true;
            int end = attr.IndexOf('_', elements[j].Length + 1);
            if (end > 0) {
              int index = Ro.um(StringHelpers.Slice(attr, elements[j].Length + 1, end), 0);
              if (index > maxIndexes[j])
                maxIndexes[j] = index;
            }
          }
        }

        if (!isChild) {
          for (int j = 0; j < row.WX(attr); j++)
            Context.aZ(attr, row.oE(attr, j));
        }
      }

      for (int i = 0; i < ChildTables.h(); i++) {
        QBPOSAdoProcedure.ChildTable child = (QBPOSAdoProcedure.ChildTable)ChildTables.p(i);

        // Index 0 stands for the plain "element_" form, and any j above 0 stands for "element_j_".
        for (int j = 0; j <= maxIndexes[i]; j++) {
          string separator = "_";
          if (j > 0)
            separator = separator + Ro.bg(j) + "_";

          for (int n = 0; n < child.ListColumns.tY(); n++) {
            string attr = elements[i] + separator + child.ListColumns.ov(n).Substring(child.Prefix.Length);
            if (!Ro.bo(row.Wq(attr))) {

              // Each row is opened only when its first non-empty value is found, so rows with no
              // values add no empty Row element.
              if (Ro.bo(child.Xml))
                child.Xml = "<" + child.Table + "><Row>";
              else if (child.Xml.EndsWith("</Row>"))
                child.Xml += "<Row>";

              child.Xml += "<" + child.ListColumns.ov(n) + ">" + Ro.bm(row.Wq(attr)) + "</" + child.ListColumns.ov(n) + ">";
            }
          }

          if (!Ro.bo(child.Xml) && !child.Xml.EndsWith("</Row>"))
            child.Xml += "</Row>";
        }

        // The outer element is closed only when at least one row was written; otherwise an empty
        // value is emitted for the aggregate column.
        if (!Ro.bo(child.Xml))
          child.Xml = child.Xml + "</" + child.Table + ">";

        Context.aZ(child.h, child.Xml);
        // Q is cleared because child objects are kept in ChildTables and used again for the next row.
        child.Xml = "";
      }
      Context.SY();
    }

    private void AddResponsePaths(lua input) {
      string listPrefix = Ro.uo(input.Wq("ListPrefix"), "");

      foreach (lua column in Columns) {
        string columnName = Ro.uo(column.Wq("columnName"), "");
        string xPath = Ro.uo(column.Wq("other:xPath"), "");

        if (Ro.uN(columnName, "CustomFields")) {
          // For each CustomFields column, three array response paths are set in order, one each
          // for name, value and owner ID.
          input.oq("xmlArrayResponsePath#", r + "/DataExtRet/DataExtName");
          input.oq("xmlArrayResponseAttrName#", "CustomFieldName");

          input.oq("xmlArrayResponsePath#", r + "/DataExtRet/DataExtValue");
          input.oq("xmlArrayResponseAttrName#", "CustomFieldValue");

          input.oq("xmlArrayResponsePath#", r + "/DataExtRet/OrderID");
          input.oq("xmlArrayResponseAttrName#", "CustomFieldsOwnerID");
        }
        else if (Ro.uN(columnName, "AssignToObject")) {
          input.oq("xmlArrayResponsePath#", r + "/AssignToObject");
          input.oq("xmlArrayResponseAttrName#", "AssignToObject");
        }
        else {
          if (!Ro.bo(xPath)) {
            // A relative xPath is resolved against the repeat element unless that element already
            // ends in "/".
            if (!xPath.StartsWith("/") && !r.EndsWith("/"))
              xPath = r + "/" + xPath;

            if (!v.Contains(columnName)) {
              input.oq("xmlResponsePath#", xPath);
              input.oq("xmlResponseAttrName#", columnName);
            }
            else {
              input.oq("xmlArrayResponsePath#", xPath);
              input.oq("xmlArrayResponseAttrName#", columnName);
            }
          }
          else if (Ro.uE(column.Wq("isList"), false)) {
            xPath = Ro.uo(input.Wq("SubRepeatElement"), "");
            if (!xPath.EndsWith("/"))
              xPath += "/";

            if (columnName.StartsWith(listPrefix)) {
              xPath += columnName.Remove(0, listPrefix.Length);
              input.oq("xmlResponsePath#", xPath);
              input.oq("xmlResponseAttrName#", columnName);
            }
          }
        }
      }
    }

    private void AddRequestFields(lua values, lua input) {
      jDh < string, int > columnIndexes = new jDh<string, int>();
      for (int i = 0; i < Columns.Length; i++)
        columnIndexes.l(Columns[i].Wq("columnName").ToLower(), i);

      Wii < string > names = new Wii<string>();
      Wii < string > fieldValues = new Wii<string>();

      int rowNumber = 1;

      if ((ActionName.Equals("Post") || ActionName.Equals("Merge") || ActionName.Equals("Delete")) && !Ro.bo(SecondKeyValue)) {
        string resource = Ro.uo(input.Wq("resource"), "");
        if(Ro.bo(resource))
          throw new OperationException("AdoQBPOS", "Resource must be set.");

        if (Ro.bo(V))
          throw new OperationException("AdoQBPOS", "Missing required column: " + s);

        if(input.Wq("Resource").ToLower().Equals("customershipaddresses")){
          if(ActionName.Equals("Delete")){
            foreach(string column in v){
              if(!Ro.uE(Columns[columnIndexes.l(column.ToLower())].Wq("isreadonly"), true)){
                if(Ro.uN(column, g)){
                  names.Add(g + "#" + rowNumber);
                  fieldValues.Add(SecondKeyValue);
                }
                else{
                  names.Add(column + "#" + rowNumber);
                  fieldValues.Add("");
                }
              }
            }
          }
        }
        else{
          lua lookup = Context.SI();
          // The resource name is bracket-quoted with "]" doubled and the key value is
          // double-quoted with '"' doubled, so neither can end its quoting early inside the lookup
          // query.
          lookup.oq("query", "SELECT * FROM [" + resource.Replace("]", "]]") + "] WHERE " + s + "=\"" + V.Replace("\"", "\"\"") + "\"");
          lookup.oq("connection", input.Wq("connectionobject"));
          lua[] rows = Context.ni(new ExecuteQueryProcedure(), lookup);

          // Every existing row whose second key differs from the one being changed is sent back by
          // its own value under numbered names (#1, #2, ...), so the request carries the sibling
          // lines that are kept.
          foreach (lua existing in rows) {
            if (!existing.Wq(g).Equals(SecondKeyValue)) {
              names.Add(g + "#" + rowNumber);
              fieldValues.Add(existing.Wq(g));
              rowNumber += 1;
            }
          }
        }
      }

      string[] attrs = values.Sv();

      for (int i = 0; i < attrs.Length; i++)
      {
        // A column given more than once cannot be matched to a single line, so the hash form is
        // required.
        if (values.WX(attrs[i]) > 1)
          throw new OperationException("AdoQBPOS", "If you wish to update multiple line items, you must use the hash notation; for example, LineItem_Description#1 or LineItem_Description#2.");
        names.Add(attrs[i].ToLower());
        fieldValues.Add(values.Wq(attrs[i]));

      }

      // On Post without the first key, every required column must be present, either plain or as
      // its "#1" form; when the first key is set, only that key is checked if it is required.
      if (Ro.uN(ActionName, "Post")) {
        if (Ro.bo(V)) {
          foreach (string required in RequiredColumns)
            if (!names.Contains(required.ToLower()) && !names.Contains(required.ToLower() + "#1"))
              throw new OperationException("AdoQBPOS", "Missing required column: " + required);
        }
        else if (RequiredColumns.Contains(s)) {
          if (!names.Contains(s.ToLower()) && !names.Contains(s.ToLower() + "#1"))
            throw new OperationException("AdoQBPOS", "Missing required column: " + s);
        }
      }


      jDh<string, int> childIndexes = new jDh<string, int>();
      for (int i = 0; i < ChildTables.h(); i++) {
        QBPOSAdoProcedure.ChildTable child = (QBPOSAdoProcedure.ChildTable)ChildTables.p(i);
        childIndexes.l(child.h.ToLower(), i);
      }

      if (!Ro.bo(V) && columnIndexes.ContainsKey(s.ToLower())) {
        input.oq("requestFieldName#", s);
        input.oq("requestFieldValue#", V);
      }

      string listPrefix = Ro.uo(input.Wq("ListPrefix"), "");
      // On Delete the second key is left out here, because AddRequestFields already wrote it into
      // the names list.
      if (!Ro.bo(SecondKeyValue) && columnIndexes.ContainsKey(g.ToLower()) && !ActionName.Equals("Delete")) {
        if(Ro.uN(TableName, "CustomerShipAddresses") && Ro.uN(SecondKeyValue, "BillingAddress"))
          throw new OperationException("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");

        if (v.Contains(g.ToLower()) && g.StartsWith(listPrefix)) {
          string fieldName = GetListFieldName(Ro.bg(rowNumber), StringHelpers.SliceFrom(g, listPrefix.Length));
          input.oq("requestFieldName#", fieldName);
        }
        else {
          input.oq("requestFieldName#", g);
        }
        input.oq("requestFieldValue#", SecondKeyValue);
      }

      foreach (string name in names) {
        string column = name;
        string index = "";
        if (name.IndexOf('#') > 0) {
          int hash = name.IndexOf('#');
          column = StringHelpers.Slice(name, 0, hash);
          index = StringHelpers.SliceFrom(name, hash + 1);
        }

        if (columnIndexes.ContainsKey(column.ToLower())) {
          int columnIndex = columnIndexes.l(column.ToLower());
          string dataType = Columns[columnIndex].Wq("datatype");
          string readOnly = Columns[columnIndex].Wq("isreadonly");

          // Read-only columns are skipped unless they were given with a hash index, which marks
          // them as line-item references.
          if (Ro.uE(readOnly, false) && name.IndexOf('#') <= 0)
            continue;

          if (Ro.uN(name, g))
            continue;

          if (childIndexes.ContainsKey(name)) {
            QBPOSAdoProcedure.ChildTable child = (QBPOSAdoProcedure.ChildTable)ChildTables.p(childIndexes.l(name));

            lua childRows = Context.SI();
            ExpandChildXml(childRows, child.Table, child.h, values.Wq(name), child.KeyColumn);
            jDh<string, string> childColumns = new jDh<string, string>();
            foreach (string childColumn in child.ListColumns)
              childColumns.l(childColumn.ToLower(), childColumn);
            
            string[] childAttrs = childRows.Sv();
            for (int i = 0; i < childAttrs.Length; i++) {
              string attr = childAttrs[i];
              if (childColumns.ContainsKey(attr)) {
                for (int j = 0; j < childRows.WX(attr); j++) {
                  // Cells holding the "~DNA~" marker from back-filling are skipped, so no request
                  // field is written for a column that row never had.
                  if (!childRows.oE(attr, j).Equals("~DNA~")) {

                    string element = child.B;
                    // A "...Ret" element name becomes "...Add" on Post, or on Merge when the row
                    // has no key column, and "...Mod" for other Merge rows; for example "ItemRet"
                    // becomes "ItemAdd" or "ItemMod".
                    if (element.EndsWith("Ret")) {
                      if (ActionName.Equals("Post") || (ActionName.Equals("Merge") && !Ro.uE(childRows.oE("RowHasKey", j), true)))
                        element = StringHelpers.Slice(element, 0, element.Length - 3) + "Add";
                      else if (ActionName.Equals("Merge"))
                        element = StringHelpers.Slice(element, 0, element.Length - 3) + "Mod";
                    }

                    // The built name takes the form element#row_column, with the child prefix
                    // removed from the column; row j here is the zero-based position inside the
                    // child XML.
                    string fieldName = element + "#" + Ro.bg(j) + "_" + childColumns.l(attr).Substring(child.Prefix.Length);
                    input.oq("requestFieldName#", fieldName);
                    input.oq("requestFieldValue#", childRows.oE(attr, j));
                  }
                }
              }
            }
          }
          else if (v.Contains(column.ToLower())) {
            string rowIndex = index;
            if (rowIndex.Length == 0)
              rowIndex = Ro.bg(rowNumber);
            string fieldName = GetListFieldName(rowIndex, Columns[columnIndex].Wq("columnName").Substring(listPrefix.Length));

            input.oq("requestFieldName#", fieldName);
            input.oq("requestFieldValue#", fieldValues.ov(names.IndexOf(name)));
          }
          else {
            string columnName = Columns[columnIndex].Wq("columnName");
            // Anything after '#' in the column name is cut off, so the request field uses only the
            // base name.
            if (columnName.IndexOf('#') > 0) {
              int hash = columnName.IndexOf('#');
              columnName = StringHelpers.Slice(columnName, 0, hash);
              index = StringHelpers.SliceFrom(columnName, hash + 1);
            }

            string fieldName = "";
            string xPath = Ro.uo(Columns[columnIndex].Wq("other:xPath"), "");
            if (xPath.Length > 0) {
              // The first "Ret/" in the xPath becomes "Add/" so that response paths map to request
              // element names; a leading "/" marks a path that is used as it stands.
              if (xPath.IndexOf("Ret/") > 0)
                xPath = Ro.Mk(xPath, "Ret/", "Add/");
              if (xPath.StartsWith("/"))
                fieldName = StringHelpers.SliceFrom(xPath, 1);
              else {
                fieldName += xPath.Replace('/', '_');
                fieldName = Ro.Mk(fieldName, "__", "_");
              }
            }
            else
              fieldName += Ro.uo(columnName, "");

            input.oq("requestFieldName#", fieldName);

            // Boolean values are lowercased because the request expects "true" or "false".
            if (Ro.uN(dataType, "boolean"))
              input.oq("requestFieldValue#", fieldValues.ov(names.IndexOf(name)).ToLower());
            else
              input.oq("requestFieldValue#", fieldValues.ov(names.IndexOf(name)));
          }
        }
      }
    }

    private string GetListFieldName(string rowIndex, string column) {
      string element = StringHelpers.SliceFrom(P, P.LastIndexOf('/') + 1);
      if (element.EndsWith("Ret"))
      {
        if (ActionName.Equals("Post"))
          element = StringHelpers.Slice(element, 0, element.Length - 3) + "Add";
        else if(ActionName.Equals("Merge") || ActionName.Equals("Delete"))
          element = StringHelpers.Slice(element, 0, element.Length - 3) + "Mod";
      }

      string fieldName = element + "#" + rowIndex + "_" + column;
      return fieldName;
    }

    public void SetUpChildTables(lua input) {
      // Child tables are set up only when both AggregateColumns and ChildTables are set, and only
      // when their counts match; the prefix and element lists are read at the same index, so they
      // must be at least that long.
      if (!Ro.bo(Context.Wo("AggregateColumns")) && !Ro.bo(Context.Wo("ChildTables"))) {
        string tables = "";
        string[] aggregates = Ro.ta(Context.Wo("AggregateColumns"), ",");
        string[] childTables = Ro.ta(Context.Wo("ChildTables"), ",");
        string[] prefixes = Ro.ta(Context.Wo("ChildPrefixes"), ",");
        string[] elements = Ro.ta(Context.Wo("ChildXMLElements"), ",");
        if (aggregates.Length >= 1 && aggregates.Length == childTables.Length)
          for (int i = 0; i < childTables.Length; i++) {
            QBPOSAdoProcedure.ChildTable child = new QBPOSAdoProcedure.ChildTable();
            child.Table = childTables[i];
            child.h = aggregates[i];
            child.Prefix = prefixes[i];
            child.B = elements[i];

            lua tableQuery = Context.SI();
            tableQuery.oq("query:table", child.Table);
            tableQuery.oq(DataConnection.ConnectionInput, QBPOSConnectionStringParser.GetConnectionObject(Context));
            lua[] columns = Context.ni(new GetTableColumnsProcedure(), tableQuery);

            for (int j = 0; j < columns.Length; j++) {
              lua column = columns[j];
              string columnName = column.Wq("ColumnName");
              string isList = column.Wq("IsList");
              if (!Ro.bo(isList) && isList.Equals("true")) {
                child.ListColumns.Add(columnName);
                if (column.Wq("IsKey").ToLower().Equals("true"))
                  child.KeyColumn = columnName;
              }
            }

            ChildTables.Add(child);
            string xml = Context.Wo(child.h);
            if (!Ro.bo(xml)) {
              tables = tables + child.Table + ",";
              ExpandChildXml(input, child.Table, child.h, xml, child.KeyColumn);
              // The raw aggregate XML is removed after being expanded into indexed attributes, so
              // it is not also sent as a plain field.
              input.WZ(child.h);
            }
          }
        // The names of the child tables that were given (each followed by a comma) go into
        // deleteabsentlines; this is set to an empty string when no child XML was given.
        input.oq("deleteabsentlines", tables);
      }
    }

    protected internal void ExpandChildXml(lua target, string table, string aggregate, string xml, string keyColumn) {
      ExpandedXmlStreamParser reader = new ExpandedXmlStreamParser();
      reader.Parse(xml);
      keyColumn = keyColumn.ToLower();
      try {
        string root = "/" + table;
        reader.SelectPath(root);
        // Element numbering begins at 1, so the bounds are count+1 and exclusive.
        int rowEnd = reader.GetChildCount() + 1;
        for (int row = 1; row < rowEnd; row++) {
          reader.SelectPath(root + "/Row[" + row + "]");
          int columnEnd = reader.GetChildCount() + 1;
          bool hasKey = false;
          for (int column = 1; column < columnEnd; column++) {
            reader.SelectPath(root + "/Row[" + row + "]/[" + column + "]");

            if (Ro.uN(table, "CustomerShipAddresses") && reader.GetElementName().ToLower().Equals(keyColumn) && reader.GetElementText().ToLower().Equals("billingaddress"))
              throw new OperationException("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");

            target.jX(reader.GetElementName(), Ro.bY(reader.GetElementText()), row - 1);
            if (reader.GetElementName().ToLower().Equals(keyColumn))
              hasKey = true;

            // A column missing from earlier rows is back-filled with the "~DNA~" marker at those
            // positions, so indexes stay aligned across rows; the walk stops at the first earlier
            // row that has the column.
            for (int previous = row - 1; previous > 0; previous--) {
              if(!reader.PathExists(root + "/Row[" + previous + "]/" + reader.GetElementName()))
                target.jX(reader.GetElementName(), "~DNA~", previous - 1);
              else
                break;
            }
          }
          // RowHasKey marks each row as holding the child key column or not; this chooses Add or
          // Mod in AddRequestFields.
          target.jX("RowHasKey", Ro.bg(hasKey), row - 1);
        }
      }
      catch (OperationException error) {
        throw error;
      }
      catch (Exception) {
        throw new iG("The input for " + aggregate + " could not be parsed.");
      }
    }

    /// <summary>
    /// Returns the first two key columns in table order; any slot with no key column stays null.
    /// </summary>
    private string[] GetKeyColumns() {
      string[] keys = new string[2];
      int count = 0;
      foreach (lua column in Columns) {
        if (Ro.uE(column.Wq("isKey"), false)) {
          keys[count] = column.Wq("columnName");
          count++;
          if (count == 2)
            return keys;
        }
      }

      return keys;
    }

    private void CollectColumns(lua input) {
      foreach (lua column in Columns) {
        bool isList = Ro.uE(column.Wq("IsList"), false);
        bool required = Ro.uE(column.Wq("Required"), false);
        string name = column.Wq("ColumnName");

        if (required)
          RequiredColumns.Add(name.ToLower());
        if (isList) {
          // Only list columns whose names start with ListPrefix are kept in v, so the prefix can
          // later be removed to give the sub-element field name.
          string listPrefix = Ro.uo(input.Wq("ListPrefix"), "");
          if (name.StartsWith(listPrefix))
            v.Add(name.ToLower());
        }
      }
    }
  }

  internal class QBPOSQueryItem : UG {
    private QBPOSQueryItemImpl inner = new QBPOSQueryItemImpl();

    public override Wii<string> SL() {
      Wii<string> result = inner.SL();
      return result;
    }

    public override string yM(string name, JU context) {
      string result = inner.yM(name, context);
      return result;
    }
  }
}
