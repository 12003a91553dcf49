using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Reflection;

namespace dro150A {
  internal class LXB : oP, Xf {
    protected internal LAt cdn;
    protected internal string K;
    protected internal string r;
    protected internal string P;
    protected internal LEN[] t;
    protected internal string s = "";
    protected internal string g = "";
    protected internal string a = "";
    protected internal string W = "";
    protected internal string V = "";
    protected internal string c = "";
    protected internal LfA cdo = new LfA();
    protected internal int e = 1;
    protected internal string cdp = "";
    protected internal LfP<string> v = new LfP<string>();
    protected internal LfP<string> cdq = new LfP<string>();
    protected internal string cdr = "";

    protected internal sealed class dA {
      public string M = "";
      public string h = "";
      public LfP<string> k = new LfP<string>();
      public string Q = "";
      public string x = "";
      public string K = "";
      public string B = "";
    }

    protected internal static Lfm d = new Lfm();

    public string Kp() {
      LVK info = new LVK();
        info.vr("<rsb:info                     desc='Performs the desired procedure, setting up the connection first.'>");
        info.vr("<input name='*'               desc='Inputs may vary for various operations.' />");
        info.vr("<output name='*'              desc='Entities may be returned with many values.' />");
        info.vr("</rsb:info>");

      string result = info.ToString();
        return result;
    }

    public void So(LAt context) {
      cdn = context;
      LEN input = cdn.Mr();
      input.CopyFrom(cdn.Fd());
      LXP.KC(cdn, input);

      K = input.GetAttr("Action");
      r = LRN.AA(input.GetAttr("RepeatElement"), "");
      P = LRN.AA(input.GetAttr("SubRepeatElement"), "");
      a = LRN.AA(input.GetAttr("ObjectName"), "");
      W = LRN.AA(input.GetAttr("ObjectType"), "");

      LEN tableQuery = cdn.Mr();
      LYB languageService = (LYB)cdn.ML("language.service");
      LEN connection = languageService.Fh("_connection");
      LEN query = languageService.Fh("_query");
      LEN update = languageService.Fh("_update");
      cdr = LRN.AA(query.GetAttr("Table"), "");

      tableQuery.SetAttr("query:table", cdr);
      tableQuery.SetAttr("connectionobject", LRN.AA(input.GetAttr("connectionobject"), ""));
      t = cdn.ni(new oJ(), tableQuery);

      string[] keys = GetKeyColumns();
      s = keys[0];
      V = LRN.AA(input.GetAttr(s), "");
      g = keys[1];
      c = LRN.AA(input.GetAttr(g), "");

      CollectColumns(input);

      if (K.Equals("Get")) {
        LUh.P(query, input, new string[] { "QueryXML", "Limit" });
        input.SetAttr("PageSize", input.GetAttr("PageSize"));
        input.SetAttr("ItemsPushed", LRN.AA(input.GetAttr("rows@next"), ""));

        Y(input);
        AddResponsePaths(input);
        if (!d.ContainsKey(query.GetAttr("_hashcode"))) {
          d.f(query.GetAttr("_hashcode"), connection.GetAttr("_hashcode"));
        }
        input.SetAttr("connectionguid", query.GetAttr("_hashcode"));
        if (!LRN.AK(c))
          input.SetAttr("ID", c);
        else if (!LRN.AK(V))
          input.SetAttr("ID", V);
        cdn.rv(new LUN(), input, this);
      } else if (K.Equals("Post")) {

        Y(input);
        AddRequestFields(update, input);
        // A Post that sets either key value is sent as an UPDATE, and K is changed to "Merge" so
        // that later element naming and checks follow the Merge rules.
        if (!LRN.AK(V) || !LRN.AK(c)) {
          input.SetAttr("Operation", "UPDATE");
          K = "Merge";
        }
        else
          input.SetAttr("Operation", "INSERT");

        LEN[] response = cdn.ni(new LUE(), input);
        if (!LRN.AK(response[0].GetAttr("responseXML")))
          input.SetAttr("responseXML", response[0].GetAttr("responseXML"));
        AddResponsePaths(input);
        cdn.rv(new LUN(), input, this);
      } else if (K.Equals("Merge")) {
        if (LRN.AK(V))
          throw new LAN("AdoQBPOS", s + " must be set.");
        else if (!LRN.AK(g) && LRN.AK(c))
          throw new LAN("AdoQBPOS", g + " must be set.");

        Y(input);
        AddRequestFields(update, input);
        input.SetAttr("Operation", "UPDATE");

        LEN[] response = cdn.ni(new LUE(), input);
        if (!LRN.AK(response[0].GetAttr("responseXML")))
          input.SetAttr("responseXML", response[0].GetAttr("responseXML"));
        AddResponsePaths(input);
        cdn.rv(new LUN(), input, this);
      } else if (K.Equals("Delete")) {
        if (LRN.AK(V))
          throw new LAN("AdoQBPOS", s + " must be set.");

        // When the second key is set, only the line-item fields are written as an UPDATE;
        // otherwise the whole record is deleted by its first key.
        if (!LRN.AK(c)) {
          AddRequestFields(update, input);
          input.SetAttr("Operation", "UPDATE");
        }
        else {
          input.SetAttr("requestFieldName#", s);
          input.SetAttr("requestFieldValue#", V);
          input.SetAttr("Operation", "DELETE");
        }

        LEN[] response = cdn.ni(new LUE(), input);
        if (!LRN.AK(response[0].GetAttr("responseXML")))
          input.SetAttr("responseXML", response[0].GetAttr("responseXML"));
        AddResponsePaths(input);
        cdn.rv(new LUN(), input, this);
      }
      else
        throw new LRt("Only Get, Post, Merge, and Delete are valid actions.");
    }

    public void St(LEN row) {
      BuildCustomFields(row);

      if (a.Equals("DataExtDef")) {
        LVK objects = new LVK();
        for (int i = 0; i < row.GetAttrCount("AssignToObject"); i++) {
          if (i > 0)
            objects.vr(",");
          objects.vr(row.GetAttr("AssignToObject", i));
        }
        row.SetAttr("AssignToObject", objects.ToString());
      }

      if (LVh.V(cdr, "CustomerShipAddresses")) {
        // Ship-address rows with no address name get "BillingAddress", so the billing entry can be
        // told apart.
        if (LRN.AK(row.GetAttr("shipaddressaddressname"))) {
          row.AppendAttr("shipaddressaddressname", "BillingAddress");
        }
      }

      // Rows are expanded into child-table aggregates only when child tables were set up by Y;
      // otherwise the row is emitted as it is.
      if (cdo.G() > 0)
        D(row);
      else
        cdn.My();
    }

    private void BuildCustomFields(LEN row) {
      LVK fields = new LVK();

      for (int i = 0; i < row.GetAttrCount("CustomFieldName"); i++) {
        // Custom fields with empty values are left out of the built XML.
        if(!LRN.AK(row.GetAttr("CustomFieldValue", i))){
          fields.vr("<CustomField>");
          fields.vr("<Name>").vr(row.GetAttr("CustomFieldName", i)).vr("</Name>");
          fields.vr("<Value>").vr(row.GetAttr("CustomFieldValue", i)).vr("</Value>");
          fields.vr("</CustomField>");
        }
      }

      if (fields.J() > 0)
        row.SetAttr("CustomFields", fields.ToString());
    }

    public void D(LEN row) {
      string[] elements = LRN.AL(row.GetAttr("ChildXMLElements"), ",");
      int[] maxIndexes = new int[elements.Length];
      string[] attrs = row.ListAttrs();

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
              int index = LRN.H(LVh.f(attr, elements[j].Length + 1, end), 0);
              if (index > maxIndexes[j])
                maxIndexes[j] = index;
            }
          }
        }

        if (!isChild) {
          for (int j = 0; j < row.GetAttrCount(attr); j++)
            cdn.nU(attr, row.GetAttr(attr, j));
        }
      }

      for (int i = 0; i < cdo.G(); i++) {
        LXB.dA child = (LXB.dA)cdo.a(i);

        // Index 0 stands for the plain "element_" form, and any j above 0 stands for "element_j_".
        for (int j = 0; j <= maxIndexes[i]; j++) {
          string separator = "_";
          if (j > 0)
            separator = separator + LRN.Au(j) + "_";

          for (int n = 0; n < child.k.G(); n++) {
            string attr = elements[i] + separator + child.k.w(n).Substring(child.K.Length);
            if (!LRN.AK(row.GetAttr(attr))) {

              // Each row is opened only when its first non-empty value is found, so rows with no
              // values add no empty Row element.
              if (LRN.AK(child.Q))
                child.Q = "<" + child.M + "><Row>";
              else if (child.Q.EndsWith("</Row>"))
                child.Q += "<Row>";

              child.Q += "<" + child.k.w(n) + ">" + LRN.Ar(row.GetAttr(attr)) + "</" + child.k.w(n) + ">";
            }
          }

          if (!LRN.AK(child.Q) && !child.Q.EndsWith("</Row>"))
            child.Q += "</Row>";
        }

        // The outer element is closed only when at least one row was written; otherwise an empty
        // value is emitted for the aggregate column.
        if (!LRN.AK(child.Q))
          child.Q = child.Q + "</" + child.M + ">";

        cdn.nU(child.h, child.Q);
        // Q is cleared because child objects are kept in cdo and used again for the next row.
        child.Q = "";
      }
      cdn.My();
    }

    private void AddResponsePaths(LEN input) {
      string listPrefix = LRN.AA(input.GetAttr("ListPrefix"), "");

      foreach (LEN column in t) {
        string columnName = LRN.AA(column.GetAttr("columnName"), "");
        string xPath = LRN.AA(column.GetAttr("other:xPath"), "");

        if (LVh.V(columnName, "CustomFields")) {
          // For each CustomFields column, three array response paths are set in order, one each
          // for name, value and owner ID.
          input.SetAttr("xmlArrayResponsePath#", r + "/DataExtRet/DataExtName");
          input.SetAttr("xmlArrayResponseAttrName#", "CustomFieldName");

          input.SetAttr("xmlArrayResponsePath#", r + "/DataExtRet/DataExtValue");
          input.SetAttr("xmlArrayResponseAttrName#", "CustomFieldValue");

          input.SetAttr("xmlArrayResponsePath#", r + "/DataExtRet/OrderID");
          input.SetAttr("xmlArrayResponseAttrName#", "CustomFieldsOwnerID");
        }
        else if (LVh.V(columnName, "AssignToObject")) {
          input.SetAttr("xmlArrayResponsePath#", r + "/AssignToObject");
          input.SetAttr("xmlArrayResponseAttrName#", "AssignToObject");
        }
        else {
          if (!LRN.AK(xPath)) {
            // A relative xPath is resolved against the repeat element unless that element already
            // ends in "/".
            if (!xPath.StartsWith("/") && !r.EndsWith("/"))
              xPath = r + "/" + xPath;

            if (!v.Contains(columnName)) {
              input.SetAttr("xmlResponsePath#", xPath);
              input.SetAttr("xmlResponseAttrName#", columnName);
            }
            else {
              input.SetAttr("xmlArrayResponsePath#", xPath);
              input.SetAttr("xmlArrayResponseAttrName#", columnName);
            }
          }
          else if (LRN.X(column.GetAttr("isList"), false)) {
            xPath = LRN.AA(input.GetAttr("SubRepeatElement"), "");
            if (!xPath.EndsWith("/"))
              xPath += "/";

            if (columnName.StartsWith(listPrefix)) {
              xPath += columnName.Remove(0, listPrefix.Length);
              input.SetAttr("xmlResponsePath#", xPath);
              input.SetAttr("xmlResponseAttrName#", columnName);
            }
          }
        }
      }
    }

    private void AddRequestFields(LEN values, LEN input) {
      LfR < string, int > columnIndexes = new LfR<string, int>();
      for (int i = 0; i < t.Length; i++)
        columnIndexes.O(t[i].GetAttr("columnName").ToLower(), i);

      LfP < string > names = new LfP<string>();
      LfP < string > fieldValues = new LfP<string>();

      int rowNumber = 1;

      if ((K.Equals("Post") || K.Equals("Merge") || K.Equals("Delete")) && !LRN.AK(c)) {
        string resource = LRN.AA(input.GetAttr("resource"), "");
        if(LRN.AK(resource))
          throw new LAN("AdoQBPOS", "Resource must be set.");

        if (LRN.AK(V))
          throw new LAN("AdoQBPOS", "Missing required column: " + s);

        if(input.GetAttr("Resource").ToLower().Equals("customershipaddresses")){
          if(K.Equals("Delete")){
            foreach(string column in v){
              if(!LRN.X(t[columnIndexes.D(column.ToLower())].GetAttr("isreadonly"), true)){
                if(LVh.V(column, g)){
                  names.Add(g + "#" + rowNumber);
                  fieldValues.Add(c);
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
          LEN lookup = cdn.Mr();
          // The resource name is bracket-quoted with "]" doubled and the key value is
          // double-quoted with '"' doubled, so neither can end its quoting early inside the lookup
          // query.
          lookup.SetAttr("query", "SELECT * FROM [" + resource.Replace("]", "]]") + "] WHERE " + s + "=\"" + V.Replace("\"", "\"\"") + "\"");
          lookup.SetAttr("connection", input.GetAttr("connectionobject"));
          LEN[] rows = cdn.ni(new oq(), lookup);

          // Every existing row whose second key differs from the one being changed is sent back by
          // its own value under numbered names (#1, #2, ...), so the request carries the sibling
          // lines that are kept.
          foreach (LEN existing in rows) {
            if (!existing.GetAttr(g).Equals(c)) {
              names.Add(g + "#" + rowNumber);
              fieldValues.Add(existing.GetAttr(g));
              rowNumber += 1;
            }
          }
        }
      }

      string[] attrs = values.ListAttrs();

      for (int i = 0; i < attrs.Length; i++)
      {
        // A column given more than once cannot be matched to a single line, so the hash form is
        // required.
        if (values.GetAttrCount(attrs[i]) > 1)
          throw new LAN("AdoQBPOS", "If you wish to update multiple line items, you must use the hash notation; for example, LineItem_Description#1 or LineItem_Description#2.");
        names.Add(attrs[i].ToLower());
        fieldValues.Add(values.GetAttr(attrs[i]));

      }

      // On Post without the first key, every required column must be present, either plain or as
      // its "#1" form; when the first key is set, only that key is checked if it is required.
      if (LVh.V(K, "Post")) {
        if (LRN.AK(V)) {
          foreach (string required in cdq)
            if (!names.Contains(required.ToLower()) && !names.Contains(required.ToLower() + "#1"))
              throw new LAN("AdoQBPOS", "Missing required column: " + required);
        }
        else if (cdq.Contains(s)) {
          if (!names.Contains(s.ToLower()) && !names.Contains(s.ToLower() + "#1"))
            throw new LAN("AdoQBPOS", "Missing required column: " + s);
        }
      }


      LfR<string, int> childIndexes = new LfR<string, int>();
      for (int i = 0; i < cdo.G(); i++) {
        LXB.dA child = (LXB.dA)cdo.a(i);
        childIndexes.O(child.h.ToLower(), i);
      }

      if (!LRN.AK(V) && columnIndexes.ContainsKey(s.ToLower())) {
        input.SetAttr("requestFieldName#", s);
        input.SetAttr("requestFieldValue#", V);
      }

      string listPrefix = LRN.AA(input.GetAttr("ListPrefix"), "");
      // On Delete the second key is left out here, because AddRequestFields already wrote it into
      // the names list.
      if (!LRN.AK(c) && columnIndexes.ContainsKey(g.ToLower()) && !K.Equals("Delete")) {
        if(LVh.V(cdr, "CustomerShipAddresses") && LVh.V(c, "BillingAddress"))
          throw new LAN("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");

        if (v.Contains(g.ToLower()) && g.StartsWith(listPrefix)) {
          string fieldName = GetListFieldName(LRN.Au(rowNumber), LVh.e(g, listPrefix.Length));
          input.SetAttr("requestFieldName#", fieldName);
        }
        else {
          input.SetAttr("requestFieldName#", g);
        }
        input.SetAttr("requestFieldValue#", c);
      }

      foreach (string name in names) {
        string column = name;
        string index = "";
        if (name.IndexOf('#') > 0) {
          int hash = name.IndexOf('#');
          column = LVh.f(name, 0, hash);
          index = LVh.e(name, hash + 1);
        }

        if (columnIndexes.ContainsKey(column.ToLower())) {
          int columnIndex = columnIndexes.D(column.ToLower());
          string dataType = t[columnIndex].GetAttr("datatype");
          string readOnly = t[columnIndex].GetAttr("isreadonly");

          // Read-only columns are skipped unless they were given with a hash index, which marks
          // them as line-item references.
          if (LRN.X(readOnly, false) && name.IndexOf('#') <= 0)
            continue;

          if (name.Equals(g))
            continue;

          if (childIndexes.ContainsKey(name)) {
            LXB.dA child = (LXB.dA)cdo.a(childIndexes.D(name));

            LEN childRows = cdn.Mr();
            E(childRows, child.M, child.h, values.GetAttr(name), child.x);
            LfR<string, string> childColumns = new LfR<string, string>();
            foreach (string childColumn in child.k)
              childColumns.O(childColumn.ToLower(), childColumn);
            
            string[] childAttrs = childRows.ListAttrs();
            for (int i = 0; i < childAttrs.Length; i++) {
              string attr = childAttrs[i];
              if (childColumns.ContainsKey(attr)) {
                for (int j = 0; j < childRows.GetAttrCount(attr); j++) {
                  // Cells holding the "~DNA~" marker from back-filling are skipped, so no request
                  // field is written for a column that row never had.
                  if (!childRows.GetAttr(attr, j).Equals("~DNA~")) {

                    string element = child.B;
                    // A "...Ret" element name becomes "...Add" on Post, or on Merge when the row
                    // has no key column, and "...Mod" for other Merge rows; for example "ItemRet"
                    // becomes "ItemAdd" or "ItemMod".
                    if (element.EndsWith("Ret")) {
                      if (K.Equals("Post") || (K.Equals("Merge") && !LRN.X(childRows.GetAttr("RowHasKey", j), true)))
                        element = LVh.f(element, 0, element.Length - 3) + "Add";
                      else if (K.Equals("Merge"))
                        element = LVh.f(element, 0, element.Length - 3) + "Mod";
                    }

                    // The built name takes the form element#row_column, with the child prefix
                    // removed from the column; row j here is the zero-based position inside the
                    // child XML.
                    string fieldName = element + "#" + LRN.Au(j) + "_" + childColumns.D(attr).Substring(child.K.Length);
                    input.SetAttr("requestFieldName#", fieldName);
                    input.SetAttr("requestFieldValue#", childRows.GetAttr(attr, j));
                  }
                }
              }
            }
          }
          else if (v.Contains(column.ToLower())) {
            string rowIndex = index;
            if (rowIndex.Length == 0)
              rowIndex = LRN.Au(rowNumber);
            string fieldName = GetListFieldName(rowIndex, t[columnIndex].GetAttr("columnName").Substring(listPrefix.Length));

            input.SetAttr("requestFieldName#", fieldName);
            input.SetAttr("requestFieldValue#", fieldValues.w(names.IndexOf(name)));
          }
          else {
            string columnName = t[columnIndex].GetAttr("columnName");
            // Anything after '#' in the column name is cut off, so the request field uses only the
            // base name.
            if (columnName.IndexOf('#') > 0) {
              int hash = columnName.IndexOf('#');
              columnName = LVh.f(columnName, 0, hash);
              index = LVh.e(columnName, hash + 1);
            }

            string fieldName = "";
            string xPath = LRN.AA(t[columnIndex].GetAttr("other:xPath"), "");
            if (xPath.Length > 0) {
              // The first "Ret/" in the xPath becomes "Add/" so that response paths map to request
              // element names; a leading "/" marks a path that is used as it stands.
              if (xPath.IndexOf("Ret/") > 0)
                xPath = LRN.V(xPath, "Ret/", "Add/");
              if (xPath.StartsWith("/"))
                fieldName = LVh.e(xPath, 1);
              else {
                fieldName += xPath.Replace('/', '_');
                fieldName = LRN.V(fieldName, "__", "_");
              }
            }
            else
              fieldName += LRN.AA(columnName, "");

            input.SetAttr("requestFieldName#", fieldName);

            // Boolean values are lowercased because the request expects "true" or "false".
            if (LVh.V(dataType, "boolean"))
              input.SetAttr("requestFieldValue#", fieldValues.w(names.IndexOf(name)).ToLower());
            else
              input.SetAttr("requestFieldValue#", fieldValues.w(names.IndexOf(name)));
          }
        }
      }
    }

    private string GetListFieldName(string rowIndex, string column) {
      string element = LVh.e(P, P.LastIndexOf('/') + 1);
      if (element.EndsWith("Ret"))
      {
        if (K.Equals("Post"))
          element = LVh.f(element, 0, element.Length - 3) + "Add";
        else if(K.Equals("Merge") || K.Equals("Delete"))
          element = LVh.f(element, 0, element.Length - 3) + "Mod";
      }

      string fieldName = element + "#" + rowIndex + "_" + column;
      return fieldName;
    }

    public void Y(LEN input) {
      // Child tables are set up only when both AggregateColumns and ChildTables are set, and only
      // when their counts match; the prefix and element lists are read at the same index, so they
      // must be at least that long.
      if (!LRN.AK(cdn.MF("AggregateColumns")) && !LRN.AK(cdn.MF("ChildTables"))) {
        string tables = "";
        string[] aggregates = LRN.AL(cdn.MF("AggregateColumns"), ",");
        string[] childTables = LRN.AL(cdn.MF("ChildTables"), ",");
        string[] prefixes = LRN.AL(cdn.MF("ChildPrefixes"), ",");
        string[] elements = LRN.AL(cdn.MF("ChildXMLElements"), ",");
        if (aggregates.Length >= 1 && aggregates.Length == childTables.Length)
          for (int i = 0; i < childTables.Length; i++) {
            LXB.dA child = new LXB.dA();
            child.M = childTables[i];
            child.h = aggregates[i];
            child.K = prefixes[i];
            child.B = elements[i];

            LEN tableQuery = cdn.Mr();
            tableQuery.SetAttr("query:table", child.M);
            tableQuery.SetAttr("connectionobject", LXP.m(cdn));
            LEN[] columns = cdn.ni(new oJ(), tableQuery);

            for (int j = 0; j < columns.Length; j++) {
              LEN column = columns[j];
              string columnName = column.GetAttr("ColumnName");
              string isList = column.GetAttr("IsList");
              if (!LRN.AK(isList) && isList.Equals("true")) {
                child.k.Add(columnName);
                if (column.GetAttr("IsKey").ToLower().Equals("true"))
                  child.x = columnName;
              }
            }

            cdo.Add(child);
            string xml = cdn.MF(child.h);
            if (!LRN.AK(xml)) {
              tables = tables + child.M + ",";
              E(input, child.M, child.h, xml, child.x);
              // The raw aggregate XML is removed after being expanded into indexed attributes, so
              // it is not also sent as a plain field.
              input.ClearAttrs(child.h);
            }
          }
        // The names of the child tables that were given (each followed by a comma) go into
        // deleteabsentlines; this is set to an empty string when no child XML was given.
        input.SetAttr("deleteabsentlines", tables);
      }
    }

    protected internal void E(LEN target, string table, string aggregate, string xml, string keyColumn) {
      oV reader = new oV();
      reader.O(xml);
      keyColumn = keyColumn.ToLower();
      try {
        string root = "/" + table;
        reader.B(root);
        // Element numbering begins at 1, so the bounds are count+1 and exclusive.
        int rowEnd = reader.B() + 1;
        for (int row = 1; row < rowEnd; row++) {
          reader.B(root + "/Row[" + row + "]");
          int columnEnd = reader.B() + 1;
          bool hasKey = false;
          for (int column = 1; column < columnEnd; column++) {
            reader.B(root + "/Row[" + row + "]/[" + column + "]");

            if (LVh.V(table, "CustomerShipAddresses") && reader.s().ToLower().Equals(keyColumn) && reader.R().ToLower().Equals("billingaddress"))
              throw new LAN("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");

            target.SetAttr(reader.s(), LRN.AY(reader.R()), row - 1);
            if (reader.s().ToLower().Equals(keyColumn))
              hasKey = true;

            // A column missing from earlier rows is back-filled with the "~DNA~" marker at those
            // positions, so indexes stay aligned across rows; the walk stops at the first earlier
            // row that has the column.
            for (int previous = row - 1; previous > 0; previous--) {
              if(!reader.G(root + "/Row[" + previous + "]/" + reader.s()))
                target.SetAttr(reader.s(), "~DNA~", previous - 1);
              else
                break;
            }
          }
          // RowHasKey marks each row as holding the child key column or not; this chooses Add or
          // Mod in AddRequestFields.
          target.SetAttr("RowHasKey", LRN.AP(hasKey), row - 1);
        }
      }
      catch (LAN error) {
        throw error;
      }
      catch (Exception) {
        throw new LRt("The input for " + aggregate + " could not be parsed.");
      }
    }

    /// <summary>
    /// Returns the first two key columns in table order; any slot with no key column stays null.
    /// </summary>
    private string[] GetKeyColumns() {
      string[] keys = new string[2];
      int count = 0;
      foreach (LEN column in t) {
        if (LRN.X(column.GetAttr("isKey"), false)) {
          keys[count] = column.GetAttr("columnName");
          count++;
          if (count == 2)
            return keys;
        }
      }

      return keys;
    }

    private void CollectColumns(LEN input) {
      foreach (LEN column in t) {
        bool isList = LRN.X(column.GetAttr("IsList"), false);
        bool required = LRN.X(column.GetAttr("Required"), false);
        string name = column.GetAttr("ColumnName");

        if (required)
          cdq.Add(name.ToLower());
        if (isList) {
          // Only list columns whose names start with ListPrefix are kept in v, so the prefix can
          // later be removed to give the sub-element field name.
          string listPrefix = LRN.AA(input.GetAttr("ListPrefix"), "");
          if (name.StartsWith(listPrefix))
            v.Add(name.ToLower());
        }
      }
    }
  }

  internal class LXq : UG {
    private LXd inner = new LXd();

    public override LfP<string> SL() {
      LfP<string> result = inner.SL();
      return result;
    }

    public override string yM(string name, JU context) {
      string result = inner.yM(name, context);
      return result;
    }
  }
}
