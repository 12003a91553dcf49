/*
 * Runs one Get, Post, Merge or Delete request against a table. dR reads the column metadata and
 * the two key columns, fills the property row with request fields or response XPath mappings, and
 * hands that row to f.VY together with this instance. Child line tables are modelled as Of
 * relations built by k. e expands their XML input into indexed values, and T rebuilds that XML for
 * returned rows. dt and T both end with f.NJ, and T runs only when k registered at least one
 * relation. All state sits in instance fields set by dR, so dR must run before dt, T or the
 * helpers.
 */
using System;
using System.Collections.Generic;

namespace dro150Q {
  internal class KGm : SG, wy {
    /// <summary>
    /// Returns descriptor markup that declares any input name and any output name as accepted.
    /// </summary>
    public string xP() {
      KNp sb = new KNp();
      sb.YK("<rsb:info                     desc='Performs the desired procedure, setting up the connection first.'>");
      sb.YK("<input name='*'               desc='Inputs may vary for various operations.' />");
      sb.YK("<output name='*'              desc='Entities may be returned with many values.' />");
      sb.YK("</rsb:info>");
      return sb.ToString();
    }

    /// <summary>
    /// c holds the first key column name and t its supplied value; P and s do the same for the
    /// second key column.
    /// </summary>
    protected internal string c = "";
    protected internal string P = "";
    protected internal string A = "";
    protected internal string ceq = "";
    protected internal string t = "";
    protected internal string s = "";
    protected internal KQB f;
    /// <summary>
    /// One Of per child table, in ChildTables order; T pairs relation i with the i-th
    /// ChildXMLElements prefix, so both lists must share that order.
    /// </summary>
    protected internal Khm q = new Khm();
    protected internal int Q = 1;
    protected internal string o = "";
    /// <summary>
    /// D is the requested action; a Post that carries a key value is rewritten to Merge.
    /// </summary>
    protected internal string D;
    /// <summary>
    /// cep is the base path for response XPaths; u is the sub-repeat element whose last segment
    /// names list-line requests.
    /// </summary>
    protected internal string cep;
    protected internal string u;
    /// <summary>
    /// n is the query table's column metadata; S holds lower-cased list column names that start
    /// with ListPrefix, and x holds lower-cased required column names.
    /// </summary>
    protected internal Kmp[] n;
    protected internal KhG<string> S = new KhG<string>();
    protected internal KhG<string> x = new KhG<string>();
    protected internal string cer = "";



    /// <summary>
    /// Static and shared by all instances: maps the query service hashcode to the connection
    /// hashcode, and keeps only the first mapping for each key.
    /// </summary>
    protected internal static KhA v = new KhA();
    public void dR(KQB connection) {
      f = connection;
      Kmp props = f.NV();
      props.YB(f.mL());

      KGL.b(f, props);

      D = props.YN("Action");
      cep = Kty.rr(props.YN("RepeatElement"), "");

      u = Kty.rr(props.YN("SubRepeatElement"), "");

      A = Kty.rr(props.YN("ObjectName"), "");
      ceq = Kty.rr(props.YN("ObjectType"), "");

      Kmp queryProps = f.NV();
      KVf codg = (KVf)f.NH("language.service");
      Kmp connectionProps = codg.mK("_connection");
      Kmp queryService = codg.mK("_query");
      Kmp updateService = codg.mK("_update");

      cer = Kty.rr(queryService.YN("Table"), "");

      queryProps.xY("query:table", cer);
      queryProps.xY("connectionobject", Kty.rr(props.YN("connectionobject"), ""));

      n = f.wi(new Sj(), queryProps);

      // n must be loaded first because the key names come from its isKey flags; their values are
      // then read from the input by column name.
      string[] keyCols = GetKeyColumns();
      c = keyCols[0];
      t = Kty.rr(props.YN(c), "");
      P = keyCols[1];
      s = Kty.rr(props.YN(P), "");

      CollectColumnLists(props);

      if (D.Equals("Get")) {
        KGy.Vs(queryService, props, new string[] { "QueryXML", "Limit" });
        props.xY("PageSize", props.YN("PageSize"));
        props.xY("ItemsPushed", Kty.rr(props.YN("rows@next"), ""));

        k(props);
        AddResponsePaths(props);

        if (!v.ContainsKey(queryService.YN("_hashcode")))
          v.l(queryService.YN("_hashcode"), connectionProps.YN("_hashcode"));

        props.xY("connectionguid", queryService.YN("_hashcode"));

        // The second key value is preferred over the first when both are set.
        if (!Kty.fm(s))
          props.xY("ID", s);
        else if (!Kty.fm(t))
          props.xY("ID", t);

        f.VY(new KGx(), props, this);
      } else if (D.Equals("Post")) {

        k(props);
        AddRequestFields(updateService, props);

        // With neither key value set the request inserts; any key value makes it an update, and D
        // becomes Merge after the request fields were built under Post rules.
        if (Kty.fm(t) && Kty.fm(s)) {
          props.xY("Operation", "INSERT");
        } else {
          props.xY("Operation", "UPDATE");
          D = "Merge";
        }

        // Only the first output row is checked for responseXML.
        Kmp[] stringOutputs = f.wi(new KGS(), props);

        if (!Kty.fm(stringOutputs[0].YN("responseXML")))
          props.xY("responseXML", stringOutputs[0].YN("responseXML"));

        AddResponsePaths(props);
        f.VY(new KGx(), props, this);

      } else if (D.Equals("Merge")) {

        // Merge always needs the first key value; the second is required only when the table has a
        // second key column.
        if (Kty.fm(t))
          throw new KQp("AdoQBPOS", c + " must be set.");

        if (!Kty.fm(P) && Kty.fm(s))
          throw new KQp("AdoQBPOS", P + " must be set.");

        k(props);
        AddRequestFields(updateService, props);

        props.xY("Operation", "UPDATE");

        Kmp[] stringOuputs = f.wi(new KGS(), props);

        if (!Kty.fm(stringOuputs[0].YN("responseXML")))
          props.xY("responseXML", stringOuputs[0].YN("responseXML"));

        AddResponsePaths(props);
        f.VY(new KGx(), props, this);

      } else if (D.Equals("Delete")) {

        if (Kty.fm(t))
          throw new KQp("AdoQBPOS", c + " must be set.");

        // Without a second key value the whole record is deleted by the first key. With one, the
        // request is sent as an UPDATE built by AddRequestFields, which for CustomerShipAddresses
        // adds the writable list fields with empty values.
        if (Kty.fm(s)) {
          props.xY("requestFieldName#", c);
          props.xY("requestFieldValue#", t);
          props.xY("Operation", "DELETE");
        } else {
          AddRequestFields(updateService, props);
          props.xY("Operation", "UPDATE");
        }

        Kmp[] stringOutputs = f.wi(new KGS(), props);

        if (!Kty.fm(stringOutputs[0].YN("responseXML")))
          props.xY("responseXML", stringOutputs[0].YN("responseXML"));

        AddResponsePaths(props);
        f.VY(new KGx(), props, this);

      } else {
        throw new Ktp("Only Get, Post, Merge, and Delete are valid actions.");
      }
    }

    /// <summary>
    /// Post-processes a returned row, then writes it through T when child relations exist, since T
    /// rebuilds their XML.
    /// </summary>
    public void dt(Kmp row) {
      AddCustomFields(row);

      if (A.Equals("DataExtDef")) {
        KNp sb = new KNp();
        // Several AssignToObject values are joined into one string; values X and Y give "X,Y".
        for (int i = 0; i < row.YY("AssignToObject"); i++) {
          if (i > 0) {
            sb.YK(",");
          }
          sb.YK(row.xN("AssignToObject", i));
        }
        row.xY("AssignToObject", sb.ToString());
      }

      // An empty ship-address name defaults to BillingAddress.
      if (KNB.y(cer, "CustomerShipAddresses")) {
        if (Kty.fm(row.YN("shipaddressaddressname")))
          row.xH("shipaddressaddressname", "BillingAddress");
      }

      if (q.j() > 0) {
        T(row);
      } else {
        f.NJ();
      }
    }

    /// <summary>
    /// Builds one CustomField element for each index whose value is non-empty. Names and values are
    /// paired by index, so both arrays must line up. Stores the result only if something was
    /// written.
    /// </summary>
    private void AddCustomFields(Kmp row) {
      KNp customFieldString = new KNp();
      for (int i = 0; i < row.YY("CustomFieldName"); i++) {
        if (!Kty.fm(row.xN("CustomFieldValue", i))) {
          customFieldString.YK("<CustomField>");
          customFieldString.YK("<Name>").YK(Kty.fJ(row.xN("CustomFieldName", i))).YK("</Name>");
          customFieldString.YK("<Value>").YK(Kty.fJ(row.xN("CustomFieldValue", i))).YK("</Value>");
          customFieldString.YK("</CustomField>");
        }
      }
      if (customFieldString.T() > 0) {
        row.xY("CustomFields", customFieldString.ToString());
      }
    }

    /// <summary>
    /// First pass finds, for each child prefix, the highest row number seen in field names; fields
    /// with no child prefix are written as they are, one call per value. For prefix Line, a field
    /// "line_3_desc" raises the Line maximum to 3, since the text between the prefix and the next
    /// underscore is parsed as the row number.
    /// </summary>
    public void T(Kmp row) {
      string[] childPrefixes = Kty.rg(row.YN("ChildXMLElements"), ",");
      int[] prefixRows = new int[childPrefixes.Length];
      string[] names = row.YB();

      for (int i = 0; i < names.Length; i++) {
        string name = names[i];
        bool foundPrefix = false;

        for (int j = 0; j < childPrefixes.Length; j++) {
          // The match uses the lower-cased prefix, so mixed-case field names do not count as child
          // fields.
          if (name.StartsWith(childPrefixes[j].ToLower() + "_")) {
            foundPrefix = true;
            int ind2 = name.IndexOf('_', childPrefixes[j].Length + 1);

            if (ind2 > 0) {
              int prefix = Kty.T(KNB.M(name, childPrefixes[j].Length + 1, ind2), 0);

              if (prefix > prefixRows[j])
                prefixRows[j] = prefix;
            }
          }
        }

        if (!foundPrefix) {
          for (int j = 0; j < row.YY(name); j++) {
            f.wO(name, row.xN(name, j));
          }
        }
      }

      // Second pass builds each relation's XML from rows 0 to that prefix's maximum. Row 0 reads
      // names like Line_Desc and row 2 reads Line_2_Desc, where Desc is the relation column with
      // its prefix g removed.
      for (int i = 0; i < q.j(); i++) {
        KGm.Of relation = (KGm.Of)q.b(i);
        for (int j = 0; j <= prefixRows[i]; j++) {
          string suffix = "_";

          if (j > 0)
            suffix += Kty.fY(j) + "_";

          for (int k = 0; k < relation.Q.D(); k++) {
            string name = childPrefixes[i] + suffix + relation.Q.o(k).ToString().Substring(relation.g.Length);

            // Only a non-empty value opens a Row element, so rows without values leave no trace in
            // the XML.
            if (!Kty.fm(row.YN(name))) {
              if (Kty.fm(relation.u)) {
                relation.u = "<" + relation.f + "><Row>";
              } else if (relation.u.EndsWith("</Row>")) {
                relation.u += "<Row>";
              }

              relation.u += "<" + relation.Q.o(k) + ">" + Kty.fJ(row.YN(name)) + "</" + relation.Q.o(k) + ">";
            }
          }

          if (!Kty.fm(relation.u) && !relation.u.EndsWith("</Row>")) {
            relation.u += "</Row>";
          }
        }
        if (!Kty.fm(relation.u)) {
          relation.u = relation.u + "</" + relation.f + ">";
        }

        // The XML is written under the aggregate column name (empty when no values were found),
        // and u is cleared so the next row starts fresh.
        f.wO(relation.L, relation.u);
        relation.u = "";
      }

      f.NJ();
    }

    /// <summary>
    /// Registers response XPath mappings for each column. Paths and attribute names are added as
    /// matched pairs, so each pair must be written together and in this order.
    /// </summary>
    private void AddResponsePaths(Kmp row) {
      string listPrefix = Kty.rr(row.YN("ListPrefix"), "");

      for (int i = 0; i < n.Length; i++) {
        Kmp column = n[i];
        string columnName = Kty.rr(column.YN("columnName"), "");
        string columnXPath = Kty.rr(column.YN("other:xPath"), "");

        // CustomFields maps onto three parallel arrays under DataExtRet: names, values and owner
        // IDs.
        if (KNB.y(columnName, "CustomFields")) {
          row.xY("xmlArrayResponsePath#", cep + "/DataExtRet/DataExtName");
          row.xY("xmlArrayResponseAttrName#", "CustomFieldName");

          row.xY("xmlArrayResponsePath#", cep + "/DataExtRet/DataExtValue");
          row.xY("xmlArrayResponseAttrName#", "CustomFieldValue");

          row.xY("xmlArrayResponsePath#", cep + "/DataExtRet/OwnerID");
          row.xY("xmlArrayResponseAttrName#", "CustomFieldsOwnerID");
        } else if (KNB.y(columnName, "AssignToObject")) {
          row.xY("xmlArrayResponsePath#", cep + "/AssignToObject");
          row.xY("xmlArrayResponseAttrName#", "AssignToObject");
        } else if (!Kty.fm(columnXPath)) {
          // Relative paths are anchored under cep.
          if (!columnXPath.StartsWith("/") && !cep.EndsWith("/")) {
            columnXPath = cep + "/" + columnXPath;
          }

          // List columns use array paths so that every repeated element yields a value.
          if (!S.Contains(columnName.ToLower())) {
            row.xY("xmlResponsePath#", columnXPath);
            row.xY("xmlResponseAttrName#", columnName);
          } else {
            row.xY("xmlArrayResponsePath#", columnXPath);
            row.xY("xmlArrayResponseAttrName#", columnName);
          }
        } else if (Kty.k(column.YN("isList"), false)) {
          columnXPath = Kty.rr(row.YN("SubRepeatElement"), "");

          if (!columnXPath.EndsWith("/")) {
            columnXPath += "/";
          }

          if (columnName.StartsWith(listPrefix)) {
            columnXPath += columnName.Remove(0, listPrefix.Length);
            row.xY("xmlResponsePath#", columnXPath);
            row.xY("xmlResponseAttrName#", columnName);
          }
        }
      }
    }

    /// <summary>
    /// Collects names and values as parallel lists, then turns them into
    /// requestFieldName#/requestFieldValue# pairs. A value is found through the first index of its
    /// name.
    /// </summary>
    private void AddRequestFields(Kmp updateService, Kmp row) {
      Khx<string, int> columns = new Khx<string, int>();
      for (int i = 0; i < n.Length; ++i) {
        columns.D(n[i].YN("columnName").ToLower(), i);
      }

      KhG<string> names = new KhG<string>();
      KhG<string> values = new KhG<string>();
      int primaryKeyRow = 1;

      // When a second key value is given, the record's other existing lines are listed as P#1, P#2
      // and so on, and primaryKeyRow ends at the next slot for the targeted line. Existing lines
      // A, B, C with s = B give P#1 = A, P#2 = C and primaryKeyRow 3.
      if ((D.Equals("Post") || D.Equals("Merge") || D.Equals("Delete")) && !Kty.fm(s)) {
        string tableName = Kty.rr(row.YN("resource"), "");

        if (Kty.fm(tableName))
          throw new KQp("AdoQBPOS", "Resource must be set.");

        if (Kty.fm(t))
          throw new KQp("AdoQBPOS", "Missing required column: " + c);

        // For CustomerShipAddresses only Delete adds fields here. Each list column whose
        // isreadonly is explicitly false is added at row 1, empty except for the second key, which
        // carries s.
        if (row.YN("Resource").ToLower().Equals("customershipaddresses")) {
          if (D.Equals("Delete")) {
            foreach (string propName in S) {
              if (!Kty.k(n[columns.I(propName.ToLower())].YN("isreadonly"), true)) {
                if (KNB.y(propName, P)) {
                  names.Add(P + "#" + primaryKeyRow);
                  values.Add(s);
                } else {
                  names.Add(propName + "#" + primaryKeyRow);
                  values.Add("");
                }
              }
            }
          }
        } else {
          Kmp query = f.NV();

          // Brackets in the table name and double quotes in the key value are doubled inside their
          // delimiters.
          query.xY("query", "SELECT * FROM [" + tableName.Replace("]", "]]") + "] WHERE " + c + "=\"" + t.Replace("\"", "\"\"") + "\"");
          query.xY("connection", row.YN("connectionobject"));

          Kmp[] entities = f.wi(new UK(), query);

          foreach (Kmp entity in entities) {
            if (!entity.YN(P).Equals(s)) {
              names.Add(P + "#" + primaryKeyRow);
              values.Add(entity.YN(P));

              primaryKeyRow++;
            }
          }
        }
      }

      // Every update input is lower-cased and must hold a single value; repeated lines have to use
      // the hash notation.
      foreach (string propName in updateService.YB()) {
        if (updateService.YY(propName) > 1)
          throw new KQp("AdoQBPOS", "If you wish to update multiple line items, you must use the hash notation; for example, LineItem_Description#1 or LineItem_Description#2.");

        names.Add(propName.ToLower());
        values.Add(updateService.YN(propName));
      }

      // On Post without a first key value, every required column must appear plain or as #1. With
      // a key value, only the first key column is checked, and only if it is required.
      if (KNB.y(D, "Post")) {
        if (Kty.fm(t)) {
          foreach (string key in x) {
            if (!names.Contains(key.ToLower()) && !names.Contains(key.ToLower() + "#1")) {
              throw new KQp("AdoQBPOS", "Missing required column: " + key);
            }
          }
        } else if (x.Contains(c)) {
          if (!names.Contains(c.ToLower()) && !names.Contains(c.ToLower() + "#1")) {
            throw new KQp("AdoQBPOS", "Missing required column: " + c);
          }
        }
      }

      Khx<string, int> relationsIndex = new Khx<string, int>();
      for (int i = 0; i < q.j(); i++) {
        KGm.Of rel = (KGm.Of)q.b(i);

        relationsIndex.D(rel.L.ToLower(), i);
      }

      if (!Kty.fm(t) && columns.ContainsKey(c.ToLower())) {
        row.xY("requestFieldName#", c);
        row.xY("requestFieldValue#", t);
      }
      string listPrefix = Kty.rr(row.YN("ListPrefix"), "");
      if (!Kty.fm(s) && columns.ContainsKey(P.ToLower()) && !D.Equals("Delete")) {
        if (KNB.y(cer, "CustomerShipAddresses") && KNB.y(s, "BillingAddress")) {
          throw new KQp("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");
        }

        string primaryKeyRowName;
        // A second key that is a list column is addressed on its line at primaryKeyRow through
        // GetListFieldName.
        if (S.Contains(P.ToLower()) && P.StartsWith(listPrefix)) {
          primaryKeyRowName = GetListFieldName(Kty.fY(primaryKeyRow), KNB.b(P, listPrefix.Length));
          row.xY("requestFieldName#", primaryKeyRowName);
        } else {
          row.xY("requestFieldName#", P);
        }

        row.xY("requestFieldValue#", s);
      }

      // Each name is split at '#' into column and row index; names that match no column are
      // ignored.
      foreach (string name in names) {
        string curName = name;
        string ind = "";

        if (name.IndexOf('#') > 0) {
          int pos = name.IndexOf('#');
          curName = KNB.M(name, 0, pos);
          ind = KNB.b(name, pos + 1);
        }

        if (columns.ContainsKey(curName.ToLower())) {
          int column = columns.I(curName.ToLower());

          string dataType = n[column].YN("datatype");
          string isReadOnly = n[column].YN("isreadonly");

          // Read-only columns are dropped unless they carry a row index, which lets indexed
          // entries such as P#n through.
          if (Kty.k(isReadOnly, false) && name.IndexOf('#') <= 0)
            continue;

          // The plain second key is skipped because it was already sent as a key field.
          if (string.Equals(name, P, StringComparison.OrdinalIgnoreCase))
            continue;
          
          // An aggregate column's XML is expanded by e. Each value that is not a placeholder
          // becomes resource#row_column, where a trailing Ret turns into Add on Post or on Merge
          // rows without the key, and into Mod on Merge rows that have it.
          if (relationsIndex.ContainsKey(name)) {
            Of currentRel = (Of)q.b(relationsIndex.I(name));

            Kmp xmlRow = f.NV();

            e(xmlRow, currentRel.f, currentRel.L, updateService.YN(name), currentRel.V);

            Khx<string, string> lowerCols = new Khx<string, string>();
            foreach (string propName in currentRel.Q) {
              lowerCols.D(propName.ToLower(), propName);
            }

            string[] code = xmlRow.YB();
            for (int i = 0; i < code.Length; ++i) {
              string propName = code[i];

              if (lowerCols.ContainsKey(propName)) {
                for (int j = 0; j < xmlRow.YY(propName); ++j) {
                  if (!xmlRow.xN(propName, j).Equals("~DNA~")) {
                    string resource = currentRel.M;
                    if (resource.EndsWith("Ret")) {
                      if (D.Equals("Post") || (D.Equals("Merge") && !Kty.k(xmlRow.xN("RowHasKey", j), true)))
                        resource = KNB.M(resource, 0, resource.Length - 3) + "Add";
                      else if (D.Equals("Merge"))
                        resource = KNB.M(resource, 0, resource.Length - 3) + "Mod";
                    }
                    row.xY("requestFieldName#", resource + "#" + Kty.fY(j) + "_" + lowerCols.I(propName).Substring(currentRel.g.Length));
                    row.xY("requestFieldValue#", xmlRow.xN(propName, j));
                  }
                }
              }
            }
          } else if (S.Contains(curName.ToLower())) {
            string rowNum = ind;
            if (rowNum.Length == 0) {
              rowNum = Kty.fY(primaryKeyRow);
            }
            row.xY("requestFieldName#", GetListFieldName(rowNum, n[column].YN("columnName").Substring(listPrefix.Length)));
            row.xY("requestFieldValue#", values.o(names.IndexOf(name)));
          } else {
            // Other columns are named from their XPath: Kty.D swaps Ret/ for Add/, an absolute
            // path loses its leading slash, and a relative one uses underscores, so "ARef/ListID"
            // becomes "ARef_ListID". Without an XPath the column name is used.
            curName = n[column].YN("columnName");

            if (curName.IndexOf('#') > 0) {
              int pos = curName.IndexOf('#');
              curName = KNB.M(curName, 0, pos);
              ind = KNB.b(curName, pos + 1);
            }

            string requestName = "";
            string xmlPath = Kty.rr(n[column].YN("other:xPath"), "");

            if (xmlPath.Length > 0) {
              if (xmlPath.IndexOf("Ret/") > 0)
                xmlPath = Kty.D(xmlPath, "Ret/", "Add/");

              if (xmlPath.StartsWith("/")) {
                requestName = KNB.b(xmlPath, 1);
              } else {
                requestName += xmlPath.Replace('/', '_');
                requestName = Kty.D(requestName, "__", "_");
              }
            } else {
              requestName += Kty.rr(curName, "");
            }

            row.xY("requestFieldName#", requestName);

            // Boolean values are lower-cased, so True is sent as true.
            if (KNB.y(dataType, "boolean")) {
              row.xY("requestFieldValue#", values.o(names.IndexOf(name)).ToLower());
            } else {
              row.xY("requestFieldValue#", values.o(names.IndexOf(name)));
            }
          }
        }
      }
    }

    /// <summary>
    /// Takes the last segment of u, swaps a trailing Ret for Add on Post or Mod on Merge and
    /// Delete, and appends "#row_name". u "A/LineRet", Merge, row "2" and name "Qty" give
    /// "LineMod#2_Qty".
    /// </summary>
    private string GetListFieldName(string row, string name) {
      string requestMethod = KNB.b(u, u.LastIndexOf('/') + 1);
      if (requestMethod.EndsWith("Ret")) {
        if (D.Equals("Post")) {
          requestMethod = KNB.M(requestMethod, 0, requestMethod.Length - 3) + "Add";
        } else if (D.Equals("Merge") || D.Equals("Delete")) {
          requestMethod = KNB.M(requestMethod, 0, requestMethod.Length - 3) + "Mod";
        }
      }

      string primaryKeyRowName = requestMethod + "#" + row + "_" + name;
      return primaryKeyRowName;
    }

    /// <summary>
    /// Builds child relations when AggregateColumns and ChildTables are both set and have the same
    /// count; ChildPrefixes and ChildXMLElements are read at the same positions. Each relation
    /// keeps only the child table's list columns, with its key column as V, and is appended to q.
    /// If the connection holds XML for the aggregate column, e expands it into row and the table is
    /// added to deleteabsentlines, for example "Lines,".
    /// </summary>
    public void k(Kmp row) {
      if (!Kty.fm(f.Nm("AggregateColumns")) && !Kty.fm(f.Nm("ChildTables"))) {
        string relations = "";
        string[] aggregateColumns = Kty.rg(f.Nm("AggregateColumns"), ",");
        string[] childTables = Kty.rg(f.Nm("ChildTables"), ",");
        string[] childPrefixes = Kty.rg(f.Nm("ChildPrefixes"), ",");
        string[] childXMLElements = Kty.rg(f.Nm("ChildXMLElements"), ",");

        if (aggregateColumns.Length >= 1 && aggregateColumns.Length == childTables.Length) {
          for (int idx = 0; idx < childTables.Length; ++idx) {
            Of relation = new Of();

            relation.f = childTables[idx];
            relation.L = aggregateColumns[idx];
            relation.g = childPrefixes[idx];
            relation.M = childXMLElements[idx];

            Kmp query = f.NV();
            query.xY("query:table", relation.f);
            query.xY("connectionobject", KGL.E(f));

            Kmp[] childColumns = f.wi(new Sj(), query);
            foreach (Kmp childColumn in childColumns) {
              string name = childColumn.YN("ColumnName");
              string isList = childColumn.YN("IsList");

              // IsList must equal "true" exactly, while IsKey is compared after lower-casing.
              if (!Kty.fm(isList) && isList.Equals("true")) {
                relation.Q.Add(name);

                if (childColumn.YN("IsKey").ToLower().Equals("true")) {
                  relation.V = name;
                }
              }
            }

            q.Add(relation);

            string rel = f.Nm(relation.L);
            if (!Kty.fm(rel)) {
              relations = relations + relation.f + ",";
              e(row, relation.f, relation.L, rel, relation.V);
              row.YO(relation.L);
            }
          }
        }

        row.xY("deleteabsentlines", relations);
      }
    }

    /// <summary>
    /// Parses aggregate XML with a table root and Row children, and writes each child value into
    /// row under its element name at index row-1. When a row has a field that earlier rows lacked,
    /// it walks back and fills "~DNA~" until it reaches a row that has the field, so per-field
    /// arrays stay aligned by row. For Row 1 with A and Row 2 with A and B, B[1] is set and B[0]
    /// becomes "~DNA~". RowHasKey records, per row, whether the key column appeared.
    /// </summary>
    protected internal void e(Kmp row, string tableName, string aggregateColumn, string csv, string key) {
      SN xml = new SN();
      xml.p(csv);
      key = key.ToLower();
      try {
        string matchName = "/" + tableName;
        xml.j(matchName);
  
        // Positions in these paths are 1-based, so the loops run from 1 up to the child count.
        int rowCount = xml.C() + 1;
        for (int i = 1; i < rowCount; ++i) {
          xml.j(matchName + "/Row[" + i + "]");
          int columnCount = xml.C() + 1;
          bool foundKey = false;

          for (int j = 1; j < columnCount; ++j) {
            xml.j(matchName + "/Row[" + i + "]/[" + j + "]");

            if (KNB.y(tableName, "CustomerShipAddresses") && xml.q().ToLower().Equals(key) && xml.D().ToLower().Equals("billingaddress")) {
              throw new KQp("AdoQBPOS", "Cannot update a Billing Address using the ShipAddress fields.");
            }

            row.VO(xml.q(), Kty.fu(xml.D()), i - 1);
            if (xml.q().ToLower().Equals(key)) {
              foundKey = true;
            }

            for (int k = i - 1; k > 0; --k) {
              if (!xml.q(matchName + "/Row[" + k + "]/" + xml.q()))
                row.VO(xml.q(), "~DNA~", k - 1);
              else
                k = 0;
            }
          }

          row.VO("RowHasKey", Kty.fk(foundKey), i - 1);
        }
      }
      catch (KQp ex)
      {
        throw ex;
      }
      catch (Exception)
      {
        throw new Ktp("The input for " + aggregateColumn + " could not be parsed.");
      }
    }

    /// <summary>
    /// One child table relation: f is the table, L the aggregate column, Q its list columns, V its
    /// key column, g the prefix removed from column names and M its XML element. u is a scratch
    /// buffer T uses while building XML.
    /// </summary>
    protected internal sealed class Of {
      public string f = "";
      public string L = "";
      public KhG<string> Q = new KhG<string>();
      public string u = "";
      public string V = "";
      public string g = "";
      public string M = "";
    }

    /// <summary>
    /// Returns the first two columns flagged isKey, in metadata order; positions with no key column
    /// stay null.
    /// </summary>
    private string[] GetKeyColumns() {
      string[] retVal = new string[2];

      int resultPosition = 0;

      for (int i = 0; i < n.Length; ++i) {
        Kmp column = n[i];
        if (Kty.k(column.YN("isKey"), false)) {
          retVal[resultPosition] = column.YN("columnName");
          resultPosition++;

          if (resultPosition == 2) {
            return retVal;
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Required columns go to x and list columns that start with ListPrefix go to S, both
    /// lower-cased; an empty ListPrefix matches every list column.
    /// </summary>
    private void CollectColumnLists(Kmp row) {
      for (int i = 0; i < n.Length; ++i) {
        Kmp column = n[i];

        bool isList = Kty.k(column.YN("IsList"), false);
        bool isRequired = Kty.k(column.YN("Required"), false);
        string columnName = column.YN("ColumnName");

        if (isRequired) {
          x.Add(columnName.ToLower());
        }

        if (isList) {
          string listPrefix = Kty.rr(row.YN("ListPrefix"), "");
          if (columnName.StartsWith(listPrefix)) {
            S.Add(columnName.ToLower());
          }
        }       
      }
    }
  }
}
