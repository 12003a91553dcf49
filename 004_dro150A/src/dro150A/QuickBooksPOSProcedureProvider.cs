/*
 * Runs a Get, Post, Merge or Delete against one table by setting up an input bag and running
 * nested procedures. Run reads the table's column metadata first, and the key, required and list
 * column fields it fills are used by every later helper, so Run must start each call. Get hands
 * query settings and response XPaths to QBPOSReceiveData. Post, Merge and Delete turn input values
 * into numbered requestFieldName#/requestFieldValue# pairs, send them with QBPOSSendData, then
 * parse the reply the same way as Get. Each parsed row comes back through ReceiveRow, which folds
 * custom fields and child-table columns into XML aggregates before ending the row.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Reflection;
using App.QuickBooks.CreditCardCredit;
using rqo240H;
using ADO.NET;

namespace dro150A {
  /// <summary>
  /// The instance passes itself to RunNestedInto, so rows parsed by QBPOSReceiveData return to
  /// ReceiveRow. The fields below hold per-call state that Run sets and the private helpers read.
  /// </summary>
  internal class QBPOSAdoProcedure : Operation, RowReceiver {
    protected internal OperationContext Context;
    protected internal string ActionName;
    /// <summary>
    /// Set from the RepeatElement input; AddResponsePaths puts it in front of relative response
    /// XPaths and of the custom field and AssignToObject array paths.
    /// </summary>
    protected internal string r;
    /// <summary>
    /// Set from SubRepeatElement; GetListFieldName takes its last path segment as the element name
    /// for list fields.
    /// </summary>
    protected internal string P;
    /// <summary>
    /// One metadata row per table column, read by columnName, isKey, isList, Required, isreadonly,
    /// datatype and other:xPath.
    /// </summary>
    protected internal AttributeBag[] Columns;
    /// <summary>
    /// s and g receive the first and second key column names from GetKeyColumns in Run; the empty
    /// initial values are overwritten there.
    /// </summary>
    protected internal string s = "";
    protected internal string g = "";
    protected internal string a = "";
    protected internal string ObjectType = "";
    /// <summary>
    /// V and SecondKeyValue are the input values of the key columns named by s and g; an empty
    /// value means that key was not given.
    /// </summary>
    protected internal string V = "";
    protected internal string SecondKeyValue = "";
    /// <summary>
    /// Holds ChildTable objects in the order of the ChildTables input; WriteRowWithAggregates
    /// assumes position i here matches position i of ChildXMLElements.
    /// </summary>
    protected internal ObjectList ChildTables = new ObjectList();
    protected internal int e = 1;
    protected internal string cdp = "";
    /// <summary>
    /// Lower-cased names of list columns that start with ListPrefix, filled by CollectColumns and
    /// used to route values to repeated list elements.
    /// </summary>
    protected internal WalkableList<string> v = new WalkableList<string>();
    /// <summary>
    /// Lower-cased required column names, checked only for Post in AddRequestFields.
    /// </summary>
    protected internal WalkableList<string> RequiredColumns = new WalkableList<string>();
    protected internal string TableName = "";

    /// <summary>
    /// Describes one aggregate column: Table is the child table, h the aggregate column name,
    /// Prefix is stripped from ListColumns names, B comes from ChildXMLElements, and Xml is a
    /// per-row buffer.
    /// </summary>
    protected internal sealed class ChildTable {
      public string Table = "";
      public string h = "";
      public WalkableList<string> ListColumns = new WalkableList<string>();
      public string Xml = "";
      public string KeyColumn = "";
      public string Prefix = "";
      public string B = "";
    }

    /// <summary>
    /// Static, so shared by every instance: maps a query hash code to a connection hash code, and
    /// the first pairing stored for a query hash is kept.
    /// </summary>
    protected internal static LookupTable QueryConnections = new LookupTable();

    /// <summary>
    /// Returns fixed rsb:info markup declaring wildcard inputs and outputs.
    /// </summary>
    public string mj() {
      TextAppender info = new TextAppender();
        info.Append("<rsb:info                     desc='Performs the desired procedure, setting up the connection first.'>");
        info.Append("<input name='*'               desc='Inputs may vary for various operations.' />");
        info.Append("<output name='*'              desc='Entities may be returned with many values.' />");
        info.Append("</rsb:info>");

      string result = info.ToString();
        return result;
    }

    public void Run(OperationContext context) {
      Context = context;
      AttributeBag input = Context.NewInput();
      TextHelper.CopyAttributes(Context.Inputs(), input, false);
      QBPOSConnectionStringParser.ApplyConnectionAttributes(Context, input);

      ActionName = input.Get("Action");
      r = TextHelper.OrFallback(input.Get("RepeatElement"), "");
      P = TextHelper.OrFallback(input.Get("SubRepeatElement"), "");
      a = TextHelper.OrFallback(input.Get("ObjectName"), "");
      ObjectType = TextHelper.OrFallback(input.Get("ObjectType"), "");

      AttributeBag tableQuery = Context.NewInput();
      LanguageService languageService = (LanguageService)Context.GetObject("language.service");
      AttributeBag connection = languageService.Item("_connection");
      AttributeBag query = languageService.Item("_query");
      AttributeBag update = languageService.Item("_update");
      TableName = TextHelper.OrFallback(query.Get("Table"), "");

      tableQuery.Set("query:table", TableName);
      tableQuery.Set(DataConnection.ConnectionInput, TextHelper.OrFallback(input.Get("connectionobject"), ""));
      // Column metadata must be loaded before GetKeyColumns and CollectColumns, which both walk
      // Columns.
      Columns = Context.RunNestedForRows(new GetTableColumnsProcedure(), tableQuery);

      // With fewer than two key columns the unfilled array entries stay null, so g can be null and
      // SecondKeyValue then falls back to "".
      string[] keys = GetKeyColumns();
      s = keys[0];
      V = TextHelper.OrFallback(input.Get(s), "");
      g = keys[1];
      SecondKeyValue = TextHelper.OrFallback(input.Get(g), "");

      CollectColumns(input);

      if (ActionName.Equals("Get")) {
        QBPOSInputMapper.CopyInputs(query, input, new string[] { "QueryXML", "Limit" });
        input.Set("PageSize", input.Get("PageSize"));
        input.Set("ItemsPushed", TextHelper.OrFallback(input.Get("rows@next"), ""));

        SetUpChildTables(input);
        AddResponsePaths(input);
        if (!QueryConnections.ContainsKey(query.Get("_hashcode"))) {
          QueryConnections.Put(query.Get("_hashcode"), connection.Get("_hashcode"));
        }
        input.Set("connectionguid", query.Get("_hashcode"));
        // The second key takes precedence: with both keys set, ID is SecondKeyValue.
        if (!TextHelper.IsEmpty(SecondKeyValue))
          input.Set("ID", SecondKeyValue);
        else if (!TextHelper.IsEmpty(V))
          input.Set("ID", V);
        Context.RunNestedInto(new QBPOSReceiveData(), input, this);
      } else if (ActionName.Equals("Post")) {

        SetUpChildTables(input);
        AddRequestFields(update, input);
        // A Post that sets either key value is sent as an UPDATE, and ActionName is changed to "Merge" so
        // that later element naming and checks follow the Merge rules.
        if (!TextHelper.IsEmpty(V) || !TextHelper.IsEmpty(SecondKeyValue)) {
          input.Set("Operation", "UPDATE");
          ActionName = "Merge";
        }
        else
          input.Set("Operation", "INSERT");

        AttributeBag[] response = Context.RunNestedForRows(new QBPOSSendData(), input);
        if (!TextHelper.IsEmpty(response[0].Get("responseXML")))
          input.Set("responseXML", response[0].Get("responseXML"));
        AddResponsePaths(input);
        Context.RunNestedInto(new QBPOSReceiveData(), input, this);
      } else if (ActionName.Equals("Merge")) {
        // Merge always needs the first key; the second key is demanded only when the table has a
        // second key column.
        if (TextHelper.IsEmpty(V))
          throw new OperationException("AdoQBPOS", s + " must be set.");
        else if (!TextHelper.IsEmpty(g) && TextHelper.IsEmpty(SecondKeyValue))
          throw new OperationException("AdoQBPOS", g + " must be set.");

        SetUpChildTables(input);
        AddRequestFields(update, input);
        input.Set("Operation", "UPDATE");

        AttributeBag[] response = Context.RunNestedForRows(new QBPOSSendData(), input);
        if (!TextHelper.IsEmpty(response[0].Get("responseXML")))
          input.Set("responseXML", response[0].Get("responseXML"));
        AddResponsePaths(input);
        Context.RunNestedInto(new QBPOSReceiveData(), input, this);
      } else if (ActionName.Equals("Delete")) {
        if (TextHelper.IsEmpty(V))
          throw new OperationException("AdoQBPOS", s + " must be set.");

        // With a second key, deleting a line is sent as an UPDATE of the parent: AddRequestFields
        // either blanks the line's writable list columns or resends the other existing lines.
        if (!TextHelper.IsEmpty(SecondKeyValue)) {
          AddRequestFields(update, input);
          input.Set("Operation", "UPDATE");
        }
        else {
          // Without a second key the record is removed by its first key alone.
          input.Set("requestFieldName#", s);
          input.Set("requestFieldValue#", V);
          input.Set("Operation", "DELETE");
        }

        AttributeBag[] response = Context.RunNestedForRows(new QBPOSSendData(), input);
        // The answer to a delete holds no record: the record the send removed is the one row affected.
        if (TextHelper.ToBoolean(response[0].Get("success"), false))
          Context.SetObject("affectedrows", 1);
        if (!TextHelper.IsEmpty(response[0].Get("responseXML")))
          input.Set("responseXML", response[0].Get("responseXML"));
        AddResponsePaths(input);
        Context.RunNestedInto(new QBPOSReceiveData(), input, this);
      }
      else
        throw new OperationFailedException("Only Get, Post, Merge, and Delete are valid actions.");
    }

    public void ReceiveRow(AttributeBag row) {
      BuildCustomFields(row);

      // Several AssignToObject values are joined into one text value: values "A" and "B" become
      // "A,B".
      if (a.Equals("DataExtDef")) {
        TextAppender objects = new TextAppender();
        for (int i = 0; i < row.ValueCount("AssignToObject"); i++) {
          if (i > 0)
            objects.Append(",");
          objects.Append(row.GetAt("AssignToObject", i));
        }
        row.Set("AssignToObject", objects.ToString());
      }

      if (TextHelper.EqualsIgnoreCase(TableName, "CustomerShipAddresses")) {
        // Rows with no address name are reported as the billing address, matching the
        // BillingAddress checks made when writing.
        if (TextHelper.IsEmpty(row.Get("shipaddressaddressname"))) {
          row.Set("shipaddressaddressname#", "BillingAddress");
        }
      }

      // Rows are expanded into child-table aggregates only when child tables were set up by SetUpChildTables;
      // otherwise the row is emitted as it is.
      if (ChildTables.Size() > 0)
        WriteRowWithAggregates(row);
      else
        Context.EndRow();
    }

    /// <summary>
    /// Pairs CustomFieldName and CustomFieldValue by position and wraps each pair in CustomField
    /// XML, skipping pairs whose value is empty. Names [N1, N2] with values [x, ""] give one
    /// CustomField for N1; with no kept pairs CustomFields is left unset.
    /// </summary>
    private void BuildCustomFields(AttributeBag row) {
      TextAppender fields = new TextAppender();

      for (int i = 0; i < row.ValueCount("CustomFieldName"); i++) {
        if(!TextHelper.IsEmpty(row.GetAt("CustomFieldValue", i))){
          fields.Append("<CustomField>");
          fields.Append("<Name>").Append(TextHelper.XmlEscape(row.GetAt("CustomFieldName", i))).Append("</Name>");
          fields.Append("<Value>").Append(TextHelper.XmlEscape(row.GetAt("CustomFieldValue", i))).Append("</Value>");
          fields.Append("</CustomField>");
        }
      }

      if (fields.Length() > 0)
        row.Set("CustomFields", fields.ToString());
    }

    /// <summary>
    /// First pass: an attribute starting with an element name in lower case plus "_" is a child
    /// column, and the number up to the next underscore is its row index. For element "Item",
    /// "item_2_qty" yields index 2 while "item_qty" has no further underscore and counts as row 0.
    /// Other attributes are copied to the output unchanged.
    /// </summary>
    public void WriteRowWithAggregates(AttributeBag row) {
      string[] elements = TextHelper.Split(row.Get("ChildXMLElements"), ",");
      int[] maxIndexes = new int[elements.Length];
      string[] attrs = row.Names();

      for (int i = 0; i < attrs.Length; i++) {
        string attr = attrs[i];
        bool isChild = false;
        for (int j = 0; j < elements.Length; j++) {
          if (attr.StartsWith(elements[j].ToLower() + "_")) {
            isChild = true;
            int end = attr.IndexOf('_', elements[j].Length + 1);
            if (end > 0) {
              int index = TextHelper.ToInt(StringHelpers.Slice(attr, elements[j].Length + 1, end), 0);
              if (index > maxIndexes[j])
                maxIndexes[j] = index;
            }
          }
        }

        if (!isChild) {
          for (int j = 0; j < row.ValueCount(attr); j++)
            Context.SetValue(attr, row.GetAt(attr, j));
        }
      }

      for (int i = 0; i < ChildTables.Size(); i++) {
        QBPOSAdoProcedure.ChildTable child = (QBPOSAdoProcedure.ChildTable)ChildTables.Get(i);

        // The bound is inclusive, so row 0 is always tried. For element "Item" and list column
        // "LineQty" with prefix "Line", row 0 reads "Item_Qty" and row 2 reads "Item_2_Qty".
        for (int j = 0; j <= maxIndexes[i]; j++) {
          string separator = "_";
          if (j > 0)
            separator = separator + TextHelper.ToText(j) + "_";

          for (int n = 0; n < child.ListColumns.Size(); n++) {
            string attr = elements[i] + separator + child.ListColumns.Get(n).Substring(child.Prefix.Length);
            if (!TextHelper.IsEmpty(row.Get(attr))) {

              // The first non-empty value opens the table and a row; a value after a closed row
              // opens the next one, so rows with no values add nothing.
              if (TextHelper.IsEmpty(child.Xml))
                child.Xml = "<" + child.Table + "><Row>";
              else if (child.Xml.EndsWith("</Row>"))
                child.Xml += "<Row>";

              child.Xml += "<" + child.ListColumns.Get(n) + ">" + TextHelper.XmlEscape(row.Get(attr)) + "</" + child.ListColumns.Get(n) + ">";
            }
          }

          if (!TextHelper.IsEmpty(child.Xml) && !child.Xml.EndsWith("</Row>"))
            child.Xml += "</Row>";
        }

        if (!TextHelper.IsEmpty(child.Xml))
          child.Xml = child.Xml + "</" + child.Table + ">";

        // The aggregate is set even when empty, so every child column appears on each row.
        Context.SetValue(child.h, child.Xml);
        // Xml is cleared because child objects are kept in ChildTables and used again for the next row.
        child.Xml = "";
      }
      Context.EndRow();
    }

    /// <summary>
    /// For each column, adds a response XPath and the attribute name it fills to the input; each
    /// path is set before its name, so the two settings stay paired.
    /// </summary>
    private void AddResponsePaths(AttributeBag input) {
      string listPrefix = TextHelper.OrFallback(input.Get("ListPrefix"), "");

      foreach (AttributeBag column in Columns) {
        string columnName = TextHelper.OrFallback(column.Get("columnName"), "");
        string xPath = TextHelper.OrFallback(column.Get("other:xPath"), "");

        // These three array paths fill CustomFieldName, CustomFieldValue and CustomFieldsOwnerID,
        // which BuildCustomFields then pairs by position.
        if (TextHelper.EqualsIgnoreCase(columnName, "CustomFields")) {
          input.Set("xmlArrayResponsePath#", r + "/DataExtRet/DataExtName");
          input.Set("xmlArrayResponseAttrName#", "CustomFieldName");

          input.Set("xmlArrayResponsePath#", r + "/DataExtRet/DataExtValue");
          input.Set("xmlArrayResponseAttrName#", "CustomFieldValue");

          input.Set("xmlArrayResponsePath#", r + "/DataExtRet/OwnerID");
          input.Set("xmlArrayResponseAttrName#", "CustomFieldsOwnerID");
        }
        else if (TextHelper.EqualsIgnoreCase(columnName, "AssignToObject")) {
          input.Set("xmlArrayResponsePath#", r + "/AssignToObject");
          input.Set("xmlArrayResponseAttrName#", "AssignToObject");
        }
        else {
          if (!TextHelper.IsEmpty(xPath)) {
            // A relative path is put under r unless r ends with "/": r "ARet" and xPath "Name"
            // give "ARet/Name".
            if (!xPath.StartsWith("/") && !r.EndsWith("/"))
              xPath = r + "/" + xPath;

            // List columns repeat within a record, so they are read as arrays rather than single
            // values.
            if (!v.Contains(columnName.ToLower())) {
              input.Set("xmlResponsePath#", xPath);
              input.Set("xmlResponseAttrName#", columnName);
            }
            else {
              input.Set("xmlArrayResponsePath#", xPath);
              input.Set("xmlArrayResponseAttrName#", columnName);
            }
          }
          else if (TextHelper.ToBoolean(column.Get("isList"), false)) {
            xPath = TextHelper.OrFallback(input.Get("SubRepeatElement"), "");
            if (!xPath.EndsWith("/"))
              xPath += "/";

            if (columnName.StartsWith(listPrefix)) {
              xPath += columnName.Remove(0, listPrefix.Length);
              input.Set("xmlResponsePath#", xPath);
              input.Set("xmlResponseAttrName#", columnName);
            }
          }
        }
      }
    }

    /// <summary>
    /// Converts the update values into request field pairs on input. Names and fieldValues are
    /// parallel lists, and rowNumber counts list rows already claimed, so later list fields are
    /// numbered after them.
    /// </summary>
    private void AddRequestFields(AttributeBag values, AttributeBag input) {
      ValueMap < string, int > columnIndexes = new ValueMap<string, int>();
      for (int i = 0; i < Columns.Length; i++)
        columnIndexes.Set(Columns[i].Get("columnName").ToLower(), i);

      WalkableList < string > names = new WalkableList<string>();
      WalkableList < string > fieldValues = new WalkableList<string>();

      int rowNumber = 1;

      // A given second key means one line of a record is targeted, which requires the resource
      // name and the first key.
      if ((ActionName.Equals("Post") || ActionName.Equals("Merge") || ActionName.Equals("Delete")) && !TextHelper.IsEmpty(SecondKeyValue)) {
        string resource = TextHelper.OrFallback(input.Get("resource"), "");
        if(TextHelper.IsEmpty(resource))
          throw new OperationException("AdoQBPOS", "Resource must be set.");

        if (TextHelper.IsEmpty(V))
          throw new OperationException("AdoQBPOS", "Missing required column: " + s);

        if(input.Get("Resource").ToLower().Equals("customershipaddresses")){
          // Deleting a ship address sends g with the key value and an empty value for every other
          // writable list column; columns without an isreadonly value count as read-only here.
          if(ActionName.Equals("Delete")){
            foreach(string column in v){
              if(!TextHelper.ToBoolean(Columns[columnIndexes.Get(column.ToLower())].Get("isreadonly"), true)){
                if(TextHelper.EqualsIgnoreCase(column, g)){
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
          // Other resources are queried for the record's existing lines; closing brackets and
          // double quotes are doubled so the names and key stay inside their delimiters.
          AttributeBag lookup = Context.NewInput();
          lookup.Set("query", "SELECT * FROM [" + resource.Replace("]", "]]") + "] WHERE " + s + "=\"" + V.Replace("\"", "\"\"") + "\"");
          lookup.Set("connection", input.Get("connectionobject"));
          AttributeBag[] rows = Context.RunNestedForRows(new ExecuteQueryProcedure(), lookup);

          // Existing lines other than the targeted one are resent in order: lines A, B, C with
          // SecondKeyValue B give g#1=A and g#2=C, leaving rowNumber at 3.
          foreach (AttributeBag existing in rows) {
            if (!existing.Get(g).Equals(SecondKeyValue)) {
              names.Add(g + "#" + rowNumber);
              fieldValues.Add(existing.Get(g));
              rowNumber += 1;
            }
          }
        }
      }

      string[] attrs = values.Names();

      for (int i = 0; i < attrs.Length; i++)
      {
        // A multi-valued attribute cannot be mapped to one field, so line items must be addressed
        // with the hash notation instead.
        if (values.ValueCount(attrs[i]) > 1)
          throw new OperationException("AdoQBPOS", "If you wish to update multiple line items, you must use the hash notation; for example, LineItem_Description#1 or LineItem_Description#2.");
        names.Add(attrs[i].ToLower());
        fieldValues.Add(values.Get(attrs[i]));

      }

      // A Post without a first key is an insert, so every required column must be given, plain or
      // as "#1"; with a key only s is checked, if it is required.
      if (TextHelper.EqualsIgnoreCase(ActionName, "Post")) {
        if (TextHelper.IsEmpty(V)) {
          foreach (string required in RequiredColumns)
            if (!names.Contains(required.ToLower()) && !names.Contains(required.ToLower() + "#1"))
              throw new OperationException("AdoQBPOS", "Missing required column: " + required);
        }
        else if (RequiredColumns.Contains(s)) {
          if (!names.Contains(s.ToLower()) && !names.Contains(s.ToLower() + "#1"))
            throw new OperationException("AdoQBPOS", "Missing required column: " + s);
        }
      }


      // Maps lower-cased aggregate column names to their position in ChildTables.
      ValueMap<string, int> childIndexes = new ValueMap<string, int>();
      for (int i = 0; i < ChildTables.Size(); i++) {
        QBPOSAdoProcedure.ChildTable child = (QBPOSAdoProcedure.ChildTable)ChildTables.Get(i);
        childIndexes.Set(child.h.ToLower(), i);
      }

      if (!TextHelper.IsEmpty(V) && columnIndexes.ContainsKey(s.ToLower())) {
        input.Set("requestFieldName#", s);
        input.Set("requestFieldValue#", V);
      }

      string listPrefix = TextHelper.OrFallback(input.Get("ListPrefix"), "");
      // The second key is not sent for Delete, which was already handled above. A list key is
      // numbered after the resent lines: with rowNumber 3 it goes to element "#3_" plus the key
      // name without ListPrefix.
      if (!TextHelper.IsEmpty(SecondKeyValue) && columnIndexes.ContainsKey(g.ToLower()) && !ActionName.Equals("Delete")) {
        if(TextHelper.EqualsIgnoreCase(TableName, "CustomerShipAddresses") && TextHelper.EqualsIgnoreCase(SecondKeyValue, "BillingAddress"))
          throw new OperationException("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");

        if (v.Contains(g.ToLower()) && g.StartsWith(listPrefix)) {
          string fieldName = GetListFieldName(TextHelper.ToText(rowNumber), StringHelpers.SliceFrom(g, listPrefix.Length));
          input.Set("requestFieldName#", fieldName);
        }
        else {
          input.Set("requestFieldName#", g);
        }
        input.Set("requestFieldValue#", SecondKeyValue);
      }

      // A name such as "qty#2" is split into column "qty" and index "2"; names without a hash keep
      // an empty index.
      foreach (string name in names) {
        string column = name;
        string index = "";
        if (name.IndexOf('#') > 0) {
          int hash = name.IndexOf('#');
          column = StringHelpers.Slice(name, 0, hash);
          index = StringHelpers.SliceFrom(name, hash + 1);
        }

        if (columnIndexes.ContainsKey(column.ToLower())) {
          int columnIndex = columnIndexes.Get(column.ToLower());
          string dataType = Columns[columnIndex].Get("datatype");
          string readOnly = Columns[columnIndex].Get("isreadonly");

          // Read-only columns are skipped unless given with hash notation, such as the g#n names
          // added above.
          if (TextHelper.ToBoolean(readOnly, false) && name.IndexOf('#') <= 0)
            continue;

          // The second key was already sent above.
          if (TextHelper.EqualsIgnoreCase(name, g))
            continue;

          // An aggregate value is expanded into child rows and each value not marked "~DNA~"
          // becomes element#j_column with j counted from 0. With B "LineRet", Merge and a row that
          // has its key, column "LineQty" with prefix "Line" becomes "LineMod#0_Qty"; a row
          // without its key becomes "LineAdd#0_Qty".
          if (childIndexes.ContainsKey(name)) {
            QBPOSAdoProcedure.ChildTable child = (QBPOSAdoProcedure.ChildTable)ChildTables.Get(childIndexes.Get(name));

            AttributeBag childRows = Context.NewInput();
            ExpandChildXml(childRows, child.Table, child.h, values.Get(name), child.KeyColumn);
            ValueMap<string, string> childColumns = new ValueMap<string, string>();
            foreach (string childColumn in child.ListColumns)
              childColumns.Set(childColumn.ToLower(), childColumn);
            
            string[] childAttrs = childRows.Names();
            for (int i = 0; i < childAttrs.Length; i++) {
              string attr = childAttrs[i];
              if (childColumns.ContainsKey(attr)) {
                for (int j = 0; j < childRows.ValueCount(attr); j++) {
                  if (!childRows.GetAt(attr, j).Equals("~DNA~")) {

                    string element = child.B;
                    if (element.EndsWith("Ret")) {
                      if (ActionName.Equals("Post") || (ActionName.Equals("Merge") && !TextHelper.ToBoolean(childRows.GetAt("RowHasKey", j), true)))
                        element = StringHelpers.Slice(element, 0, element.Length - 3) + "Add";
                      else if (ActionName.Equals("Merge"))
                        element = StringHelpers.Slice(element, 0, element.Length - 3) + "Mod";
                    }

                    string fieldName = element + "#" + TextHelper.ToText(j) + "_" + childColumns.Get(attr).Substring(child.Prefix.Length);
                    input.Set("requestFieldName#", fieldName);
                    input.Set("requestFieldValue#", childRows.GetAt(attr, j));
                  }
                }
              }
            }
          }
          else if (v.Contains(column.ToLower())) {
            string rowIndex = index;
            if (rowIndex.Length == 0)
              rowIndex = TextHelper.ToText(rowNumber);
            string fieldName = GetListFieldName(rowIndex, Columns[columnIndex].Get("columnName").Substring(listPrefix.Length));

            input.Set("requestFieldName#", fieldName);
            input.Set("requestFieldValue#", fieldValues.Get(names.IndexOf(name)));
          }
          else {
            string columnName = Columns[columnIndex].Get("columnName");
            if (columnName.IndexOf('#') > 0) {
              int hash = columnName.IndexOf('#');
              columnName = StringHelpers.Slice(columnName, 0, hash);
              index = StringHelpers.SliceFrom(columnName, hash + 1);
            }

            string fieldName = "";
            // The request name is built from the XPath: "ItemRet/Name" becomes "ItemAdd/Name" and
            // then "ItemAdd_Name", doubled underscores are collapsed, and a leading "/" is just
            // dropped.
            string xPath = TextHelper.OrFallback(Columns[columnIndex].Get("other:xPath"), "");
            if (xPath.Length > 0) {
              if (xPath.IndexOf("Ret/") > 0)
                xPath = TextHelper.ReplaceAll(xPath, "Ret/", "Add/");
              if (xPath.StartsWith("/"))
                fieldName = StringHelpers.SliceFrom(xPath, 1);
              else {
                fieldName += xPath.Replace('/', '_');
                fieldName = TextHelper.ReplaceAll(fieldName, "__", "_");
              }
            }
            else
              fieldName += TextHelper.OrFallback(columnName, "");

            input.Set("requestFieldName#", fieldName);

            // Boolean values are lower-cased, so "True" is sent as "true".
            if (TextHelper.EqualsIgnoreCase(dataType, "boolean"))
              input.Set("requestFieldValue#", fieldValues.Get(names.IndexOf(name)).ToLower());
            else
              input.Set("requestFieldValue#", fieldValues.Get(names.IndexOf(name)));
          }
        }
      }
    }

    /// <summary>
    /// Uses the last segment of P, turning a trailing "Ret" into "Add" for Post or "Mod" for Merge
    /// and Delete. P "X/LineRet", Merge, row "2" and column "Qty" give "LineMod#2_Qty".
    /// </summary>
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

    /// <summary>
    /// Runs only when both AggregateColumns and ChildTables are given; ChildPrefixes and
    /// ChildXMLElements are read at the same positions. For each child table it loads the list
    /// columns and key column, then expands any XML given for the aggregate into input, removing
    /// the aggregate itself. Tables given XML are collected into deleteabsentlines, such as
    /// "T1,T2,", and that value is set even when no tables match.
    /// </summary>
    public void SetUpChildTables(AttributeBag input) {
      if (!TextHelper.IsEmpty(Context.GetInput("AggregateColumns")) && !TextHelper.IsEmpty(Context.GetInput("ChildTables"))) {
        string tables = "";
        string[] aggregates = TextHelper.Split(Context.GetInput("AggregateColumns"), ",");
        string[] childTables = TextHelper.Split(Context.GetInput("ChildTables"), ",");
        string[] prefixes = TextHelper.Split(Context.GetInput("ChildPrefixes"), ",");
        string[] elements = TextHelper.Split(Context.GetInput("ChildXMLElements"), ",");
        if (aggregates.Length >= 1 && aggregates.Length == childTables.Length)
          for (int i = 0; i < childTables.Length; i++) {
            QBPOSAdoProcedure.ChildTable child = new QBPOSAdoProcedure.ChildTable();
            child.Table = childTables[i];
            child.h = aggregates[i];
            child.Prefix = prefixes[i];
            child.B = elements[i];

            AttributeBag tableQuery = Context.NewInput();
            tableQuery.Set("query:table", child.Table);
            tableQuery.Set(DataConnection.ConnectionInput, QBPOSConnectionStringParser.GetConnectionObject(Context));
            AttributeBag[] columns = Context.RunNestedForRows(new GetTableColumnsProcedure(), tableQuery);

            for (int j = 0; j < columns.Length; j++) {
              AttributeBag column = columns[j];
              string columnName = column.Get("ColumnName");
              string isList = column.Get("IsList");
              // IsList must be exactly "true" here, while IsKey is compared without regard to
              // case.
              if (!TextHelper.IsEmpty(isList) && isList.Equals("true")) {
                child.ListColumns.Add(columnName);
                if (column.Get("IsKey").ToLower().Equals("true"))
                  child.KeyColumn = columnName;
              }
            }

            ChildTables.Add(child);
            string xml = Context.GetInput(child.h);
            if (!TextHelper.IsEmpty(xml)) {
              tables = tables + child.Table + ",";
              ExpandChildXml(input, child.Table, child.h, xml, child.KeyColumn);
              input.Remove(child.h);
            }
          }
        input.Set("deleteabsentlines", tables);
      }
    }

    /// <summary>
    /// Expects XML shaped as table element, then Row elements, then one element per column, and
    /// stores each column value at the zero-based row position in target. RowHasKey records per row
    /// whether keyColumn was present.
    /// </summary>
    protected internal void ExpandChildXml(AttributeBag target, string table, string aggregate, string xml, string keyColumn) {
      ExpandedXmlStreamParser reader = new ExpandedXmlStreamParser();
      reader.Parse(xml);
      keyColumn = keyColumn.ToLower();
      try {
        string root = "/" + table;
        reader.SelectPath(root);
        int rowEnd = reader.GetChildCount() + 1;
        for (int row = 1; row < rowEnd; row++) {
          reader.SelectPath(root + "/Row[" + row + "]");
          int columnEnd = reader.GetChildCount() + 1;
          bool hasKey = false;
          for (int column = 1; column < columnEnd; column++) {
            reader.SelectPath(root + "/Row[" + row + "]/[" + column + "]");

            // Ship address rows whose key is BillingAddress are refused, matching the same check
            // in AddRequestFields.
            if (TextHelper.EqualsIgnoreCase(table, "CustomerShipAddresses") && reader.GetElementName().ToLower().Equals(keyColumn) && reader.GetElementText().ToLower().Equals("billingaddress"))
              throw new OperationException("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");

            target.SetAt(reader.GetElementName(), TextHelper.XmlUnescape(reader.GetElementText()), row - 1);
            if (reader.GetElementName().ToLower().Equals(keyColumn))
              hasKey = true;

            // A column first seen in a later row is marked "~DNA~" in the earlier rows that lack
            // it, walking back until one has it. Row 1 with Qty and row 2 with Qty and Desc give
            // Desc "~DNA~" at 0 and its value at 1.
            for (int previous = row - 1; previous > 0; previous--) {
              if(!reader.PathExists(root + "/Row[" + previous + "]/" + reader.GetElementName()))
                target.SetAt(reader.GetElementName(), "~DNA~", previous - 1);
              else
                break;
            }
          }
          target.SetAt("RowHasKey", TextHelper.ToText(hasKey), row - 1);
        }
      }
      catch (OperationException error) {
        throw error;
      }
      catch (Exception) {
        throw new OperationFailedException("The input for " + aggregate + " could not be parsed.");
      }
    }

    /// <summary>
    /// Returns the first two columns flagged isKey, in metadata order, stopping at the second.
    /// </summary>
    private string[] GetKeyColumns() {
      string[] keys = new string[2];
      int count = 0;
      foreach (AttributeBag column in Columns) {
        if (TextHelper.ToBoolean(column.Get("isKey"), false)) {
          keys[count] = column.Get("columnName");
          count++;
          if (count == 2)
            return keys;
        }
      }

      return keys;
    }

    /// <summary>
    /// Records required columns and list columns; with an empty ListPrefix every list column
    /// matches, because any name starts with "".
    /// </summary>
    private void CollectColumns(AttributeBag input) {
      foreach (AttributeBag column in Columns) {
        bool isList = TextHelper.ToBoolean(column.Get("IsList"), false);
        bool required = TextHelper.ToBoolean(column.Get("Required"), false);
        string name = column.Get("ColumnName");

        if (required)
          RequiredColumns.Add(name.ToLower());
        if (isList) {
          string listPrefix = TextHelper.OrFallback(input.Get("ListPrefix"), "");
          if (name.StartsWith(listPrefix))
            v.Add(name.ToLower());
        }
      }
    }
  }

  /// <summary>
  /// Both members forward directly to a private QBPOSQueryItemImpl created with each item.
  /// </summary>
  internal class QBPOSQueryItem : QueryItem {
    private QBPOSQueryItemImpl inner = new QBPOSQueryItemImpl();

    public override WalkableList<string> Names() {
      WalkableList<string> result = inner.Names();
      return result;
    }

    public override string ValueOf(string name, QueryItemContext context) {
      string result = inner.ValueOf(name, context);
      return result;
    }
  }
}
