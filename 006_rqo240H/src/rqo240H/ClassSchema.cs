/*
 * Shared helpers for operations that build request XML from row inputs, send it through the client
 * wrappers and copy the response XML back into the row as named values. Inputs are read with
 * OperationContext.GetInput and results go out through SetValue or SetValueAt; the XML is
 * assembled by string concatenation and read either by IndexOf scanning or through a
 * PathXmlReader. Filter helpers push inputs onto a QbxmlQueryWrapper, and CloseQuery works with
 * the static queriesById table so the connection closes only after the last tracked query is gone.
 * The static strings at the end are the input and output descriptions that operations add to their
 * schemas.
 */
using System;
using System.Globalization;

namespace rqo240H {

  internal partial class OperationBase {

    /// <summary>
    /// An empty value yields an empty string rather than an empty element, so callers can append
    /// optional fields without checking first; nested calls such as
    /// ElementXml("TransactionDateRangeFilter", ElementXml("FromTxnDate", "")) collapse to nothing.
    /// </summary>
    protected internal string ElementXml(string name, string value) {
      if(TextHelper.IsEmpty(value)) {
        return "";
      }
      // The value is inserted as is, so it must already be XML-escaped.
      return "<" + name + ">" + value + "</" + name + ">";
    }

    /// <summary>
    /// Unlike the string overload, this one always emits the element, even for zero.
    /// </summary>
    protected internal string ElementXml(string name, int value) {
      return "<" + name + ">" + value + "</" + name + ">";
    }

    /// <summary>
    /// Used where a wrapper element needs two child elements, for example the match criterion and
    /// the value of a ref number filter.
    /// </summary>
    protected internal string Wrap(string name, string first, string second) {
      return "<" + name + ">" + first + second + "</" + name + ">";
    }

    /// <summary>
    /// Returns -1 for null or empty input, and 0 when the text does not parse, because TryParse
    /// leaves result at 0 on failure. RequireVersion relies on this.
    /// </summary>
    protected internal double ParseNumber(string value) {
      if(value == null || value.Equals("")) {
        return -1;
      }
      double result = 0;
      double.TryParse(value, out result);
      return result;
    }

    /// <summary>
    /// Every tag is found by its first occurrence anywhere in xml, so the caller should pass just
    /// the one address block. Each offset such as start + 7 is the length of the opening tag, so
    /// Between returns only the inner text.
    /// </summary>
    protected internal void WriteAddress(OperationContext item, string prefix, string xml) {
      try {
        string full = "";
        string line1 = "";
        int start = xml.IndexOf("<Addr1>");
        if(start != -1) {
          int end = xml.IndexOf("</Addr1>", start);
          if(end != -1) {
            line1 = TextHelper.XmlUnescape(StringParts.Between(xml, start + 7, end));
            full = line1;
          }
        }
        // The second line joins the first with ", ", and only when the first was found.
        string line2 = "";
        start = xml.IndexOf("<Addr2>");
        if(start != -1) {
          int end = xml.IndexOf("</Addr2>", start);
          if(end != -1) {
            line2 = TextHelper.XmlUnescape(StringParts.Between(xml, start + 7, end));
            full = full + (full.Equals("") ? "" : ", ") + line2;
          }
        }
        // Lines three to five and the city each start a new CRLF line, even when nothing came
        // before them.
        string line3 = "";
        start = xml.IndexOf("<Addr3>");
        if(start != -1) {
          int end = xml.IndexOf("</Addr3>", start);
          if(end != -1) {
            line3 = TextHelper.XmlUnescape(StringParts.Between(xml, start + 7, end));
            full = full + "\r\n" + line3;
          }
        }
        string line4 = "";
        start = xml.IndexOf("<Addr4>");
        if(start != -1) {
          int end = xml.IndexOf("</Addr4>", start);
          if(end != -1) {
            line4 = TextHelper.XmlUnescape(StringParts.Between(xml, start + 7, end));
            full = full + "\r\n" + line4;
          }
        }
        string line5 = "";
        start = xml.IndexOf("<Addr5>");
        if(start != -1) {
          int end = xml.IndexOf("</Addr5>", start);
          if(end != -1) {
            line5 = TextHelper.XmlUnescape(StringParts.Between(xml, start + 7, end));
            full = full + "\r\n" + line5;
          }
        }
        string city = "";
        start = xml.IndexOf("<City>");
        if(start != -1) {
          int end = xml.IndexOf("</City>", start);
          if(end != -1) {
            city = TextHelper.XmlUnescape(StringParts.Between(xml, start + 6, end));
            full = full + "\r\n" + city;
          }
        }
        // The state follows the city after ", ", or starts its own line when there is no city. For
        // example, Addr1 "1 Main", Addr2 "Suite 2", City "Springfield", State "IL" and PostalCode
        // "62701" give "1 Main, Suite 2\r\nSpringfield, IL 62701".
        string state = "";
        start = xml.IndexOf("<State>");
        if(start != -1) {
          int end = xml.IndexOf("</State>", start);
          if(end != -1) {
            state = TextHelper.XmlUnescape(StringParts.Between(xml, start + 7, end));
            full = full + (city.Equals("") ? "\r\n" : ", ") + state;
          }
        }
        // Postal code, country and note are each appended after a single space on the current
        // line.
        string postalCode = "";
        start = xml.IndexOf("<PostalCode>");
        if(start != -1) {
          int end = xml.IndexOf("</PostalCode>", start);
          if(end != -1) {
            postalCode = TextHelper.XmlUnescape(StringParts.Between(xml, start + 12, end));
            full = full + " " + postalCode;
          }
        }
        string country = "";
        start = xml.IndexOf("<Country>");
        if(start != -1) {
          int end = xml.IndexOf("</Country>", start);
          if(end != -1) {
            country = TextHelper.XmlUnescape(StringParts.Between(xml, start + 9, end));
            full = full + " " + country;
          }
        }
        string note = "";
        start = xml.IndexOf("<Note>");
        if(start != -1) {
          int end = xml.IndexOf("</Note>", start);
          if(end != -1) {
            note = TextHelper.XmlUnescape(StringParts.Between(xml, start + 6, end));
            full = full + " " + note;
          }
        }
        // Each part is written separately as well as joined, and parts that were not found are
        // written as empty strings, so every prefixed output is always set.
        item.SetValue(prefix + "address", full);
        item.SetValue(prefix + "line1", line1);
        item.SetValue(prefix + "line2", line2);
        item.SetValue(prefix + "line3", line3);
        item.SetValue(prefix + "line4", line4);
        item.SetValue(prefix + "line5", line5);
        item.SetValue(prefix + "city", city);
        item.SetValue(prefix + "state", state);
        item.SetValue(prefix + "postalcode", postalCode);
        item.SetValue(prefix + "country", country);
        item.SetValue(prefix + "note", note);
      } catch(System.Exception ex) {
        throw new OperationFailedException(ex);
      }
    }

    /// <summary>
    /// The default address is passed to BqK.l only when it is non-empty, useDefaultAddress is true,
    /// and no input name matches prefix + "*". If even one prefixed input is present, the address
    /// is built from the individual inputs instead.
    /// </summary>
    protected internal string BuildAddress(OperationContext item, string prefix, string defaultAddress) {
      // When the input is absent, ToBoolean gets true as its fallback value.
      bool useDefault = TextHelper.ToBoolean(item.GetInput("useDefaultAddress"), true);
      bool hasFields = false;
      if(item.Inputs().FindNames(prefix + "*").Length > 0) {
        hasFields = true;
      }
      try {
        BqK address = new BqK();
        if(!TextHelper.IsEmpty(defaultAddress) && useDefault && !hasFields) {
          address.l(defaultAddress);
        } else {
          if(item.GetInput(prefix + "line1") != null) {
            address.T(item.GetInput(prefix + "line1"));
          }
          if(item.GetInput(prefix + "line2") != null) {
            address.V(item.GetInput(prefix + "line2"));
          }
          if(item.GetInput(prefix + "line3") != null) {
            address.i(item.GetInput(prefix + "line3"));
          }
          if(item.GetInput(prefix + "line4") != null) {
            address.h(item.GetInput(prefix + "line4"));
          }
          if(item.GetInput(prefix + "line5") != null) {
            address.y(item.GetInput(prefix + "line5"));
          }
          if(item.GetInput(prefix + "city") != null) {
            address.G(item.GetInput(prefix + "city"));
          }
          if(item.GetInput(prefix + "state") != null) {
            address.D(item.GetInput(prefix + "state"));
          }
          if(item.GetInput(prefix + "postalcode") != null) {
            address.e(item.GetInput(prefix + "postalcode"));
          }
          if(item.GetInput(prefix + "country") != null) {
            address.u(item.GetInput(prefix + "country"));
          }
          if(item.GetInput(prefix + "note") != null) {
            address.x(item.GetInput(prefix + "note"));
          }
        }
        // The result is read back through BqK.l() in both branches.
        return address.l();
      } catch(System.Exception ex) {
        throw new OperationFailedException(ex);
      }
    }

    /// <summary>
    /// Same as the three-argument form with an empty kind.
    /// </summary>
    protected internal static string AddressOutputs(string prefix, string entity) {
      return AddressOutputs(prefix, entity, "");
    }

    /// <summary>
    /// The kind is placed directly before "address", so a non-empty kind needs a trailing space.
    /// For example, prefix "bill_", entity "invoice" and kind "billing " give the output bill_line1
    /// described as "First line of the billing address for the invoice."
    /// </summary>
    protected internal static string AddressOutputs(string prefix, string entity, string kind) {
      return "<output name=" + prefix + "address       desc='The full " + kind + "address of the " + entity
        + ".'/><output name=" + prefix + "line1         desc='First line of the " + kind + "address for the " + entity
        + ".'/><output name=" + prefix + "line2         desc='Second line of the " + kind + "address for the " + entity
        + ".'/><output name=" + prefix + "line3         desc='Third line of the " + kind + "address for the " + entity
        + ".'/><output name=" + prefix + "line4         desc='Fourth line of the " + kind + "address for the " + entity
        + ".'/><output name=" + prefix + "line5         desc='Fifth line of the " + kind + "address for the " + entity
        + ".'/><output name=" + prefix + "city          desc='City name for the " + kind + "address of the " + entity
        + ".'/><output name=" + prefix + "state         desc='State name for the " + kind + "address of the " + entity
        + ".'/><output name=" + prefix + "postalcode    desc='Postal code for the " + kind + "address of the " + entity
        + ".'/><output name=" + prefix + "country       desc='Country for the " + kind + "address of the " + entity
        + ".'/><output name=" + prefix + "note          desc='Note for the " + kind + "address of the " + entity
        + ".'/>";
    }

    protected internal static string AddressInputs(string prefix, string entity) {
      return AddressInputs(prefix, entity, "");
    }

    /// <summary>
    /// Matches AddressOutputs except that there is no prefix + "address" entry; the full address is
    /// an output only, while BuildAddress reads these ten inputs.
    /// </summary>
    protected internal static string AddressInputs(string prefix, string entity, string kind) {
      return "<input name=" + prefix + "line1         desc='First line of the " + kind + "address for the " + entity
        + ".'/><input name=" + prefix + "line2         desc='Second line of the " + kind + "address for the " + entity
        + ".'/><input name=" + prefix + "line3         desc='Third line of the " + kind + "address for the " + entity
        + ".'/><input name=" + prefix + "line4         desc='Fourth line of the " + kind + "address for the " + entity
        + ".'/><input name=" + prefix + "line5         desc='Fifth line of the " + kind + "address for the " + entity
        + ".'/><input name=" + prefix + "city          desc='City name for the " + kind + "address of the " + entity
        + ".'/><input name=" + prefix + "state         desc='State name for the " + kind + "address of the " + entity
        + ".'/><input name=" + prefix + "postalcode    desc='Postal code for the " + kind + "address of the " + entity
        + ".'/><input name=" + prefix + "country       desc='Country for the " + kind + "address of the " + entity
        + ".'/><input name=" + prefix + "note          desc='Note for the " + kind + "address of the " + entity
        + ".'/>";
    }

    /// <summary>
    /// Reads the indexed input holding CustomField name/value elements, and emits one DataExt
    /// element per pair, with OwnerID fixed at 0.
    /// </summary>
    protected internal string BuildDataExt(OperationContext item, string name, int index) {
      SimpleList<string[]> fields = ParseNameValuePairs(item.GetInputAt(name, index), name, "CustomField");
      TextAppender result = new TextAppender();
      foreach(string[] field in fields) {
        result.Append(string.Format("<DataExt><OwnerID>0</OwnerID><DataExtName>{0}</DataExtName><DataExtValue>{1}</DataExtValue></DataExt>", field[0], field[1]));
      }
      return result.ToString();
    }

    protected internal string GetCustomFields(OperationContext item, string xml) {
      return GetCustomFields(item, xml, false, item.GetInput("customFieldMode"));
    }

    /// <summary>
    /// With lineOnly set, the search for the first DataExtRet starts at the last "LineRet&gt;"
    /// marker, which skips custom fields that appear earlier in the document. The end is always the
    /// last closing tag in the whole string.
    /// </summary>
    protected internal string GetCustomFields(OperationContext item, string xml, bool lineOnly, string mode) {
      int from = 0;
      if(lineOnly && xml.IndexOf("LineRet>") > -1) {
        from = xml.LastIndexOf("LineRet>");
      }
      int start = xml.IndexOf("<DataExtRet>", from);
      int end = xml.LastIndexOf("</DataExtRet>");
      if(start != -1 && end != -1) {
        // Adding 13, the length of "</DataExtRet>", keeps the closing tag so the extracted block
        // is well formed.
        return FormatCustomFields(StringParts.Between(xml, start, end + 13), mode);
      }
      return "";
    }

    /// <summary>
    /// A null mode is treated as empty, and any mode other than JSON (compared case-insensitively)
    /// produces CustomField XML elements.
    /// </summary>
    protected internal string FormatCustomFields(string xml, string mode) {
      if(mode == null) {
        mode = "";
      }
      TextAppender result = new TextAppender();
      // The wrapper root lets several sibling DataExtRet blocks load as one document. Every child
      // of Item is counted, and the loop addresses them by 1-based index.
      xml = "<Item>" + xml + "</Item>";
      PathXmlReader reader = new PathXmlReader();
      reader.Load(xml);
      reader.MoveTo("/Item");
      if(reader.ChildCount() > 0) {
        int count = reader.ChildCount();
        for(int n = 1; n <= count; n++) {
          reader.MoveTo("/Item/DataExtRet[" + n + "]/DataExtName");
          string name = reader.Text();
          reader.MoveTo("/Item/DataExtRet[" + n + "]/DataExtValue");
          string value = reader.Text();
          // JSON mode emits unquoted name:value pairs joined by ", ", with list separators
          // escaped. Two fields Color/Red and Size/L become "{Color:Red, Size:L}".
          if(StringParts.EqualsIgnoreCase(mode, "JSON")) {
            if(n > 1) {
              result.Append(", ");
            }
            result.Append(string.Format("{0}:{1}", TextHelper.EscapeListSeparators(name), TextHelper.EscapeListSeparators(value)));
          } else {
            // In XML mode only the value is escaped; the name is appended as read.
            result.Append("<CustomField><Name>").Append(name).Append("</Name><Value>").Append(TextHelper.XmlEscape(value)).Append("</Value></CustomField>");
          }
        }
      }
      // In JSON mode the braces are added even when there are no fields, giving "{}".
      if(StringParts.EqualsIgnoreCase(mode, "JSON")) {
        return "{" + result.ToString() + "}";
      }
      return result.ToString();
    }

    /// <summary>
    /// Writes each name/value pair to customfield_name and customfield_value at consecutive indices
    /// starting at 0.
    /// </summary>
    protected internal void WriteCustomFields(OperationContext item, string xml) {
      int index = 0;
      int from = 0;
      // Only DataExtRet blocks after the later of the last "LineRet>" and "LineGroupRet>" markers
      // are read, so custom fields inside line items are not written here.
      int lineRet = xml.LastIndexOf("LineRet>");
      int groupRet = xml.LastIndexOf("LineGroupRet>");
      if(groupRet > -1 || lineRet > -1) {
        from = groupRet > lineRet ? groupRet : lineRet;
      }
      int start = xml.IndexOf("<DataExtRet>", from);
      int end = xml.IndexOf("</DataExtRet>", from);
      while(start != -1 && end != -1) {
        string block = StringParts.Between(xml, start, end + 13);
        int nameStart = block.IndexOf("<DataExtName>");
        int nameEnd = -1;
        if(nameStart != -1) {
          nameEnd = block.IndexOf("</DataExtName>", nameStart);
        }
        int valueStart = block.IndexOf("<DataExtValue>");
        int valueEnd = -1;
        if(valueStart != -1) {
          valueEnd = block.IndexOf("</DataExtValue>", valueStart);
        }
        // A block missing either its name or its value is skipped without using an index, so the
        // written indices stay contiguous.
        if(nameEnd != -1 && valueEnd != -1) {
          string name = TextHelper.XmlUnescape(StringParts.Between(block, nameStart + 13, nameEnd));
          string value = TextHelper.XmlUnescape(StringParts.Between(block, valueStart + 14, valueEnd));
          item.SetValueAt("customfield_name", name, index);
          item.SetValueAt("customfield_value", value, index);
          index++;
        }
        // The next search starts past the current opening tag (12 characters) and closing tag (13
        // characters), so each block is visited exactly once.
        start = xml.IndexOf("<DataExtRet>", start + 12);
        end = xml.IndexOf("</DataExtRet>", end + 13);
      }
    }

    /// <summary>
    /// Parses input such as
    /// "&lt;CustomField&gt;&lt;Name&gt;Color&lt;/Name&gt;&lt;Value&gt;Red&lt;/Value&gt;&lt;/CustomField&gt;"
    /// into a list of two-element arrays, here one array holding "Color" and "Red". An empty input
    /// returns an empty list.
    /// </summary>
    protected internal SimpleList<string[]> ParseNameValuePairs(string xml, string inputName, string element) {
      SimpleList<string[]> pairs = new SimpleList<string[]>();
      if(!TextHelper.IsEmpty(xml)) {
        PathXmlReader reader = new PathXmlReader();
        reader.Load("<Item>" + xml + "</Item>");
        reader.MoveTo("/Item");
        int count = reader.ChildCount();
        try {
          for(int n = 1; n < count + 1; n++) {
            string[] pair = new string[2];
            reader.MoveTo("/Item/" + element + "[" + n + "]/Name");
            pair[0] = reader.Text();
            // Entries with an empty name are dropped. An empty value is kept as read and is not
            // unescaped.
            if(TextHelper.IsEmpty(pair[0])) {
              continue;
            }
            pair[0] = TextHelper.XmlUnescape(pair[0]);
            reader.MoveTo("/Item/" + element + "[" + n + "]/Value");
            pair[1] = reader.Text();
            if(!TextHelper.IsEmpty(pair[1])) {
              pair[1] = TextHelper.XmlUnescape(pair[1]);
            }
            pairs.Add(pair);
          }
        } catch(System.Exception) {
          // Any reader failure is reported as coded error 500 that names the input, not as the
          // original exception.
          throw CodedErrors.Create("500", "The {0} input has an invalid format.", new object[] { inputName });
        }
      }
      return pairs;
    }

    /// <summary>
    /// The action is used in both the request and the inner element names, as in DataExtModRq and
    /// DataExtMod, and the message is sent with onError set to stopOnError. For example, ("Mod",
    /// false, "Customer", "80000001-1", "", "Color", "Red") yields a DataExtMod with
    /// ListDataExtType Customer, ListObjRef/ListID 80000001-1 and DataExtValue Red.
    /// </summary>
    protected internal static string BuildDataExtRequest(string action, bool isTxn, string type, string ownerId, string lineId, string name, string value) {
      string request = string.Format("<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><DataExt{0}Rq><DataExt{1}><OwnerID>0</OwnerID><DataExtName>{2}</DataExtName>", action, action, name);
      // List objects are referenced through ListObjRef/ListID. Transactions use TxnID, plus
      // TxnLineID when a line id is given.
      if(!isTxn) {
        request += string.Format("<ListDataExtType>{0}</ListDataExtType><ListObjRef><ListID>{1}</ListID></ListObjRef>", type, ownerId);
      } else {
        request += string.Format("<TxnDataExtType>{0}</TxnDataExtType><TxnID>{1}</TxnID>{2}", type, ownerId, TextHelper.IsEmpty(lineId) ? "" : "<TxnLineID>" + lineId + "</TxnLineID>", action);
      }
      // A deletion carries no value element. Every other action includes DataExtValue, even when
      // the value is empty.
      if(!action.Equals("Del")) {
        request = request + "<DataExtValue>" + value + "</DataExtValue>";
      }
      request += string.Format("</DataExt{0}></DataExt{0}Rq></QBXMLMsgsRq></QBXML>", action, action);
      return request;
    }

    /// <summary>
    /// Creates a fresh RawRequestWrapper for the row and passes it the connection string through Sv
    /// before sending.
    /// </summary>
    protected internal string SendRaw(OperationContext item, string request, string connection) {
      RawRequestWrapper client = new RawRequestWrapper(item);
      client.Sv(connection);
      return SendRaw(item, request, client);
    }

    /// <summary>
    /// When T() is 0, the response comes from p. When T() is 1 after the exchange step, it is taken
    /// from HX instead. ExchangeSteps.AfterExchange runs between the two checks in either case, so
    /// it can change T() before the second check.
    /// </summary>
    protected internal string SendRaw(OperationContext item, string request, RawRequestWrapper client) {
      string response = null;
      if(client.T() == 0) {
        response = client.p(request);
      }
      ExchangeSteps.AfterExchange(client, item, request);
      if(client.T() == 1) {
        response = client.HX();
      }
      return response;
    }

    /// <summary>
    /// The coded errors thrown inside are caught by the outer handler, so callers always receive
    /// them wrapped in OperationFailedException.
    /// </summary>
    protected internal void ApplyListFilters(OperationContext item, QbxmlQueryWrapper query, string fromModified, string toModified, string maxResults) {
      try {
        query.h(true);
        if(!TextHelper.IsEmpty(fromModified)) {
          query.xF(fromModified);
        }
        if(!TextHelper.IsEmpty(toModified)) {
          query.xT(toModified);
        }
        // Name matching defaults to CONTAINS. The match type is upper-cased, and any value outside
        // the handled set raises a coded error.
        string name = item.GetInput("name");
        if(!TextHelper.IsEmpty(item.GetInput("name"))) {
          string matchType;
          if(!TextHelper.IsEmpty(item.GetInput("namematchtype"))) {
            matchType = item.GetInput("namematchtype").ToUpper();
          } else {
            matchType = "CONTAINS";
          }
          if(matchType.EndsWith("STARTSWITH")) {
            query.xP(name);
          } else if(matchType.Equals("ENDSWITH")) {
            query.xM(name);
          } else if(matchType.Equals("CONTAINS")) {
            query.xU(name);
          } else {
            throw CodedErrors.Create("500", "An unknown matchtype was specified: {0}.", new object[] { matchType });
          }
        }
        // activestatus is compared case-sensitively: empty maps to 0, ALL to 3, ACTIVE to 1 and
        // INACTIVE to 2, and any other value leaves N unset.
        string activeStatus = item.GetInput("activestatus");
        if(TextHelper.IsEmpty(activeStatus)) {
          query.N(0);
        } else if(activeStatus.Equals("ALL")) {
          query.N(3);
        } else if(activeStatus.Equals("ACTIVE")) {
          query.N(1);
        } else if(activeStatus.Equals("INACTIVE")) {
          query.N(2);
        }
        // isactive is applied after activestatus and overrides it. For example, activestatus=ALL
        // with isactive=false ends with N(2). Values other than true/t/1 or false/f/0 leave the
        // earlier setting in place.
        if(!TextHelper.IsEmpty(item.GetInput("isactive"))) {
          string isActive = item.GetInput("isactive").ToLower();
          if(isActive.Equals("true") || isActive.Equals("t") || isActive.Equals("1")) {
            query.N(1);
          } else if(isActive.Equals("false") || isActive.Equals("f") || isActive.Equals("0")) {
            query.N(2);
          }
        }
        // maxResults must convert through InputParser.ToNumber. Any failure there becomes the
        // MaxResults coded error.
        if(!TextHelper.IsEmpty(maxResults)) {
          try {
            query.F((int) InputParser.ToNumber(maxResults));
          } catch(System.Exception) {
            throw CodedErrors.Create("500", "A non-integral value was specified for {0}, which must be an integer.", new object[] { "MaxResults" });
          }
        }
      } catch(System.Exception ex) {
        throw new OperationFailedException(ex);
      }
    }

    protected internal void ApplyTransactionFilters(OperationContext item, QbxmlQueryWrapper query, string refNumber, string filter1, string filter2, string filter3, string filter4, string filter5, string filter6, string fromModified, string toModified, string maxResults) {
      try {
        string connection = item.GetInput("");
        query.SP(connection);
        query.x(true);
        // Line items are included by default. Only an includelineitems value of "false", in any
        // case, turns them off.
        query.h(true);
        if(!TextHelper.IsEmpty(item.GetInput(""))) {
          if(item.GetInput("").ToLower().Equals("false")) {
            query.x(false);
          }
        }
        if(!TextHelper.IsEmpty(item.GetInput("includelineitems"))) {
          if(item.GetInput("includelineitems").ToLower().Equals("false")) {
            query.h(false);
          }
        }
        if(!TextHelper.IsEmpty(refNumber)) {
          string matchType;
          // Reference number matching also defaults to CONTAINS here, and additionally accepts
          // EXACT.
          if(!TextHelper.IsEmpty(item.GetInput("referencenumbermatchtype"))) {
            matchType = item.GetInput("referencenumbermatchtype").ToUpper();
          } else {
            matchType = "CONTAINS";
          }
          if(matchType.EndsWith("STARTSWITH")) {
            query.xO(refNumber);
          } else if(matchType.Equals("ENDSWITH")) {
            query.xj(refNumber);
          } else if(matchType.Equals("CONTAINS")) {
            query.xS(refNumber);
          } else if(matchType.Equals("EXACT")) {
            query.xg(refNumber);
          } else {
            throw CodedErrors.Create("500", "An unknown matchtype was specified: {0}.", new object[] { matchType });
          }
        }
        // The six positional filters each go to their own setter in order (r, O, y, C, xW, xa),
        // and only when non-empty.
        if(!TextHelper.IsEmpty(filter1)) {
          query.r(filter1);
        }
        if(!TextHelper.IsEmpty(filter2)) {
          query.O(filter2);
        }
        if(!TextHelper.IsEmpty(filter3)) {
          query.y(filter3);
        }
        if(!TextHelper.IsEmpty(filter4)) {
          query.C(filter4);
        }
        if(!TextHelper.IsEmpty(filter5)) {
          query.xW(filter5);
        }
        if(!TextHelper.IsEmpty(filter6)) {
          query.xa(filter6);
        }
        if(!TextHelper.IsEmpty(fromModified)) {
          query.xF(fromModified);
        }
        if(!TextHelper.IsEmpty(toModified)) {
          query.xT(toModified);
        }
        if(!TextHelper.IsEmpty(maxResults)) {
          try {
            query.F((int) InputParser.ToNumber(maxResults));
          } catch(System.Exception) {
            throw CodedErrors.Create("500", "A non-integral value was specified for {0}, which must be an integer.", new object[] { "MaxResults" });
          }
        }
      } catch(System.Exception ex) {
        throw new OperationFailedException(ex);
      }
    }

    /// <summary>
    /// MaxReturned is always emitted first. Each later filter is appended only when its inputs are
    /// present, in the fixed order of this method.
    /// </summary>
    protected internal string BuildTransactionFilters(OperationContext item, int maxReturned) {
      TextAppender filter = new TextAppender();
      try {
        filter.Append(ElementXml("MaxReturned", maxReturned));
        string refNumber = item.GetInput("referencenumber");
        if(!TextHelper.IsEmpty(refNumber)) {
          // Unlike ApplyTransactionFilters, there is no default match type here. A reference
          // number given without referencenumbermatchtype adds no ref number filter at all.
          string matchType = item.GetInput("referencenumbermatchtype");
          if(!TextHelper.IsEmpty(matchType)) {
            matchType = matchType.ToUpper();
            // EXACT uses the case-sensitive ref number element. The other match types wrap a
            // MatchCriterion and the RefNumber inside RefNumberFilter.
            if(matchType.Equals("EXACT")) {
              filter.Append(ElementXml("RefNumberCaseSensitive", refNumber));
            } else if(matchType.Equals("STARTSWITH")) {
              filter.Append(Wrap("RefNumberFilter", ElementXml("MatchCriterion", "StartsWith"), ElementXml("RefNumber", refNumber)));
            } else if(matchType.Equals("ENDSWITH")) {
              filter.Append(Wrap("RefNumberFilter", ElementXml("MatchCriterion", "EndsWith"), ElementXml("RefNumber", refNumber)));
            } else if(matchType.Equals("CONTAINS")) {
              filter.Append(Wrap("RefNumberFilter", ElementXml("MatchCriterion", "Contains"), ElementXml("RefNumber", refNumber)));
            } else {
              throw CodedErrors.Create("500", "An unknown matchtype was specified: {0}.", new object[] { matchType });
            }
          }
        }
        string fromModified = FormatDateTime(item, item.GetInput("startmodifieddate"));
        string toModified = FormatDateTime(item, item.GetInput("endmodifieddate"));
        // The range may be one-sided; then only the bound that was given goes inside the range
        // element.
        if(!TextHelper.IsEmpty(fromModified) && !TextHelper.IsEmpty(toModified)) {
          filter.Append(Wrap("TransactionModifiedDateRangeFilter", ElementXml("FromModifiedDate", fromModified), ElementXml("ToModifiedDate", toModified)));
        } else if(!TextHelper.IsEmpty(fromModified)) {
          filter.Append(ElementXml("TransactionModifiedDateRangeFilter", ElementXml("FromModifiedDate", fromModified)));
        } else if(!TextHelper.IsEmpty(toModified)) {
          filter.Append(ElementXml("TransactionModifiedDateRangeFilter", ElementXml("ToModifiedDate", toModified)));
        }
        // A date input overrides both starttxndate and endtxndate, producing a range whose two
        // bounds are that one day.
        string date = FormatDate(item.GetInput("date"));
        string fromDate = TextHelper.IsEmpty(date) ? FormatDate(item.GetInput("starttxndate")) : date;
        string toDate = TextHelper.IsEmpty(date) ? FormatDate(item.GetInput("endtxndate")) : date;
        if(!TextHelper.IsEmpty(fromDate) && !TextHelper.IsEmpty(toDate)) {
          filter.Append(Wrap("TransactionDateRangeFilter", ElementXml("FromTxnDate", fromDate), ElementXml("ToTxnDate", toDate)));
        } else if(!TextHelper.IsEmpty(fromDate)) {
          filter.Append(ElementXml("TransactionDateRangeFilter", ElementXml("FromTxnDate", fromDate)));
        } else if(!TextHelper.IsEmpty(toDate)) {
          filter.Append(ElementXml("TransactionDateRangeFilter", ElementXml("ToTxnDate", toDate)));
        }
        // Each reference filter prefers the id input over the name input; see BuildRefFilter.
        filter.Append(BuildRefFilter(item, "TransactionEntityFilter", "Entity", "EntityId"));
        filter.Append(BuildRefFilter(item, "TransactionAccountFilter", "AccountName", "AccountId"));
        filter.Append(BuildRefFilter(item, "TransactionItemFilter", "ItemName", "ItemId"));
        filter.Append(BuildRefFilter(item, "TransactionClassFilter", "ClassName", "ClassId"));
        if(!TextHelper.IsEmpty(item.GetInput("txntype"))) {
          // A comma-separated txntype such as "Invoice,Bill" becomes two TxnTypeFilter elements
          // inside one TransactionTypeFilter.
          string[] types = TextHelper.Split(item.GetInput("txntype"), ",");
          TextAppender typeFilter = new TextAppender();
          for(int n = 0; n < types.Length; n++) {
            typeFilter.Append(ElementXml("TxnTypeFilter", types[n]));
          }
          filter.Append(ElementXml("TransactionTypeFilter", typeFilter.ToString()));
        }
        string detailLevel = item.GetInput("detaillevel");
        if(!TextHelper.IsEmpty(detailLevel)) {
          filter.Append(ElementXml("TransactionDetailLevelFilter", detailLevel));
        }
        string postingStatus = item.GetInput("postingstatus");
        if(!TextHelper.IsEmpty(postingStatus)) {
          filter.Append(ElementXml("TransactionPostingStatusFilter", postingStatus));
        }
        // paidstatus is matched case-insensitively: ALL maps to Either, PAID to Closed and UNPAID
        // to Open. Other values add nothing.
        string paidStatus = item.GetInput("paidstatus");
        if(!TextHelper.IsEmpty(paidStatus)) {
          if(paidStatus.ToUpper().Equals("ALL")) {
            filter.Append(ElementXml("TransactionPaidStatusFilter", "Either"));
          } else if(paidStatus.ToUpper().Equals("PAID")) {
            filter.Append(ElementXml("TransactionPaidStatusFilter", "Closed"));
          } else if(paidStatus.ToUpper().Equals("UNPAID")) {
            filter.Append(ElementXml("TransactionPaidStatusFilter", "Open"));
          }
        }
      } catch(System.Exception ex) {
        throw new OperationFailedException(ex);
      }
      return filter.ToString();
    }

    /// <summary>
    /// The input names are the lower-cased keys, so "EntityId" reads input "entityid". A non-empty
    /// id yields a ListID reference and wins over the name. With neither input, the result is
    /// empty.
    /// </summary>
    protected internal string BuildRefFilter(OperationContext item, string filterName, string nameKey, string idKey) {
      string name = item.GetInput(nameKey.ToLower());
      string id = item.GetInput(idKey.ToLower());
      if(!TextHelper.IsEmpty(id)) {
        return ElementXml(filterName, ElementXml("ListID", id));
      }
      if(!TextHelper.IsEmpty(name)) {
        return ElementXml(filterName, ElementXml("FullName", name));
      }
      return "";
    }

    /// <summary>
    /// Walks the children of the node at path recursively, writing leaf text and whole aggregates
    /// into the row. The reader position is restored before each loop step, because ChildCount and
    /// ChildName refer to the current node.
    /// </summary>
    protected internal void WriteElements(OperationContext item, PathXmlReader reader, string path) {
      reader.MoveTo(path);
      for(int n = 0; n < reader.ChildCount(); n++) {
        string element = reader.ChildName(n);
        // Repeating aggregates such as linked transactions, any *LineRet, journal lines, units,
        // price levels and rate history are stored whole as OuterXml under element + "Agg#". Their
        // children are then also written through the recursive call.
        if(element.Equals("LinkedTxn") || element.EndsWith("LineRet") || element.Equals("JournalDebitLine") || element.Equals("JournalCreditLine")
            || element.Equals("RelatedUnit") || element.Equals("DefaultUnit") || element.Equals("PriceLevelPerItemRet") || element.Equals("RateHistory")) {
          reader.MoveTo(path + "/[" + (n + 1) + "]");
          // Only an element named exactly LineRet is stored under the fixed key LineAggregateAgg#.
          // Names like ItemLineRet keep their own name.
          if(element.Equals("LineRet")) {
            item.SetValue("LineAggregateAgg#", reader.OuterXml());
          } else {
            item.SetValue(element + "Agg#", reader.OuterXml());
          }
          WriteElements(item, reader, path + "/[" + (n + 1) + "]/");
          reader.MoveTo(path);
        } else if(!TextHelper.IsEmpty(reader.ChildText(n))) {
          // Below the top level, the key is the current path without its root segment, with
          // slashes turned into underscores. For example, "/CustomerRet/BillAddress" gives
          // "BillAddress", so a City child is stored as "BillAddress_City#".
          if(StringParts.From(path, 1).IndexOf("/") > -1) {
            string prefix = TextHelper.ReplaceAll(reader.CurrentPath().Substring(reader.CurrentPath().Substring(1).IndexOf("/") + 2), "/", "_");
            item.SetValue(prefix + "_" + reader.ChildName(n) + "#", reader.ChildText(n));
          } else {
            // Children of the root element are stored under their own name plus "#".
            item.SetValue(reader.ChildName(n) + "#", reader.ChildText(n));
          }
        } else {
          // A child with no text is treated as a container and descended into. An empty leaf has
          // no children, so it writes nothing.
          WriteElements(item, reader, path + "/" + reader.ChildName(n));
        }
      }
      // Moves back to the parent after descending into a named child, so the caller's loop
      // continues from the right node.
      if(path.IndexOf("/" + reader.ElementName()) > 0) {
        reader.MoveTo("..");
      }
    }

    /// <summary>Writes every element of a returned record (its XML) into the row, as a search writes it (SearchExecutorBase.i, p).</summary>
    protected internal void WriteRecord(OperationContext item, string xml) {
      if(TextHelper.IsEmpty(xml)) {
        return;
      }
      PathXmlReader reader = new PathXmlReader();
      reader.KeepDocument(true);
      reader.Load(xml);
      reader.MoveTo("/");
      // The walk starts at the root element's own path, so the record's direct fields get keys
      // without a prefix.
      WriteElements(item, reader, "/" + reader.ElementName());
    }

    /// <summary>
    /// The base returns -1; only a result of 1 changes how IsGiven behaves.
    /// </summary>
    protected internal virtual int EditMode() {
      return -1;
    }

    internal bool IsGiven(string value) {
      // When EditMode is 1, an empty string counts as given, and only null counts as absent. In
      // every other mode a value must be non-null and non-empty.
      return EditMode() == 1 ? value != null : value != null && !value.Equals("");
    }

    protected internal void RequireVersion(string version, double minimum) {
      // A missing version parses to -1 and an unparseable one to 0, so both fail any positive
      // minimum. For example, "6.0" against a minimum of 7.0 throws coded error 500.
      if(ParseNumber(version) < minimum) {
        throw CodedErrors.Create("500", "The lowest QBXML version required by the operation is {0}.", new object[] { minimum });
      }
    }

    protected internal static string FormatDate(string value) {
      // Empty input stays empty; anything else is parsed by DateValue and formatted as yyyy-MM-dd.
      return TextHelper.IsEmpty(value) ? "" : DateValue.Parse(value, false, true).Format("yyyy-MM-dd");
    }

    protected internal string FormatDateTime(string value) {
      return TextHelper.IsEmpty(value) ? "" : DateValue.Parse(value, false, true).Format("");
    }

    protected internal string FormatDateTime(OperationContext item, string value) {
      // The context argument is not used; this simply forwards to the one-argument form.
      return FormatDateTime(value);
    }

    /// <summary>
    /// Cuts the value to at most digits decimal places without rounding, or appends ".00" when
    /// there is no decimal point. For example, "12.3456" with 2 gives "12.34", "12" gives "12.00",
    /// and "12.3" is returned unchanged.
    /// </summary>
    protected internal static string TrimDecimals(string value, int digits) {
      if(!TextHelper.IsEmpty(value)) {
        int point = value.IndexOf('.');
        if(point > -1 && value.Length > point + digits + 1) {
          value = StringParts.Between(value, 0, point + digits + 1);
        } else if(point == -1) {
          value += ".00";
        }
      }
      return value;
    }

    protected internal static string FormatAmount(double amount, int digits) {
      // Always formats with two decimal places. Because no format provider is passed, the decimal
      // separator follows the current culture.
      return string.Format("{0:0.00}", amount);
    }

    /// <summary>
    /// When writetofile is set, the request XML is saved to that file and logged at level 3, and
    /// the row is ended with a message instead of being sent.
    /// </summary>
    protected internal void WriteRequestToFile(OperationContext item, string xml) {
      string file = item.GetInput("writetofile");
      if(!TextHelper.IsEmpty(file)) {
        TextFiles.Write(item, xml, file, 2, true);
        ((OperationConnection) item.GetObject("connection")).GetLog().Write(3, LogCategory.File, xml, new object[0]);
        item.EndRowWithMessage("writetofile", "The request XML aggregate is saved to " + file);
      }
    }

    /// <summary>
    /// Logs under the name entityname + "Query", so the header line reads like "CustomerQueryRq",
    /// with the body taken from the wrapper's SearchAggregate.
    /// </summary>
    protected internal void LogQueryRequest(OperationContext item, QbxmlQueryWrapper query) {
      LogRequest(item, item.GetInput("entityname") + "Query", query.Sk("SearchAggregate"));
    }

    /// <summary>
    /// Writes nothing when the connection has no log. The request name goes at level 2 and the full
    /// XML at level 3, both tagged with the connectionId input or an empty id.
    /// </summary>
    protected internal void LogRequest(OperationContext item, string name, string xml) {
      ConnectionLog log = ((OperationConnection) item.GetObject("connection")).GetLog();
      if(log != null) {
        string connectionId = TextHelper.OrFallback(item.GetInput("connectionId"), "");
        if(!TextHelper.IsEmpty(name)) {
          log.Write(2, LogCategory.Request.ForConnection(connectionId), " {0}Rq", new object[] { name });
        }
        if(!TextHelper.IsEmpty(xml)) {
          log.Write(3, LogCategory.Request.ForConnection(connectionId), xml, new object[0]);
        }
      }
    }

    /// <summary>
    /// Mirrors LogRequest for responses, with an "Rs" suffix on the name.
    /// </summary>
    protected internal void LogResponse(OperationContext item, string name, string xml) {
      ConnectionLog log = ((OperationConnection) item.GetObject("connection")).GetLog();
      if(log != null) {
        string connectionId = TextHelper.OrFallback(item.GetInput("connectionId"), "");
        if(!TextHelper.IsEmpty(name)) {
          log.Write(2, LogCategory.Response.ForConnection(connectionId), "{0}Rs", new object[] { name });
        }
        if(!TextHelper.IsEmpty(xml)) {
          log.Write(3, LogCategory.Response.ForConnection(connectionId), xml, new object[0]);
        }
      }
    }

    /// <summary>
    /// Info messages are written at level 3 only, so they appear only at the more detailed
    /// verbosity.
    /// </summary>
    protected internal void LogMessage(OperationContext item, string message) {
      ConnectionLog log = ((OperationConnection) item.GetObject("connection")).GetLog();
      if(log != null) {
        string connectionId = TextHelper.OrFallback(item.GetInput("connectionId"), "");
        log.Write(3, LogCategory.Info.ForConnection(connectionId), message, new object[0]);
      }
    }

    /// <summary>
    /// The connection is opened only when the request is not being written to a file and the
    /// wrapper reports mode 0.
    /// </summary>
    protected internal void ce(OperationContext item, QbxmlQueryWrapper query) {
      if(TextHelper.IsEmpty(item.GetInput("writetofile")) && query.GetMode() == 0) {
        query.OpenConnection();
      }
    }

    /// <summary>
    /// Applies the fixed settings first, then the optional ones that come from inputs. The version
    /// and connection string are passed through SP and Sv only when they are given.
    /// </summary>
    public static void ApplyConnectionSettings(OperationContext item, ComponentWrapper client) {
      client.Sk("EnforceMaxLength=False");
      client.Sk("IgnoreQBOEWarnings=True");
      client.Sk("AuthFlags=15");
      client.Sk("UserAgent=EvdeFen Data Provider Engine - www.evdefen.example - Accepts: gzip");
      if(!TextHelper.IsEmpty(item.GetInput("delayafteropen"))) {
        client.Sk("DelayAfterOpen=" + item.GetInput("delayafteropen"));
      }
      string recordFile = item.GetInput("recordtofile");
      if(!TextHelper.IsEmpty(recordFile)) {
        client.Sk("RecordToFile=\"" + recordFile + "\"");
      }
      // The version input is qbxmlversion (QbxmlVersionInput); with no version the session keeps its own (QbxmlSession.k).
      if(!TextHelper.IsEmpty(item.GetInput("qbxmlversion"))) {
        client.SP(item.GetInput("qbxmlversion"));
      }
      string conn = item.GetInput("conn");
      if(!TextHelper.IsEmpty(conn)) {
        client.Sv(conn);
      }
      int mode;
      // The special provideroperation value forces mode 1. Otherwise the mode depends on another
      // input.
      if(TextHelper.EqualsIgnoreCase(item.GetInput("provideroperation"), "reckonaccountshostedadoops")) {
        mode = 1;
      } else {
        mode = TextHelper.IsEmpty(item.GetInput("")) ? 0 : 1;
      }
      client.Sd(mode);
      // Failures while applying the SSL server certificate are wrapped in
      // OperationFailedException.
      try {
        string serverCert = item.GetInput("SSLServerCert");
        if(!TextHelper.IsEmpty(serverCert)) {
          client.Sk("SSLAcceptServerCert=" + serverCert);
        }
      } catch(System.Exception ex) {
        throw new OperationFailedException(ex);
      }
    }

    protected internal void CloseQuery(OperationContext item, QbxmlQueryWrapper query) {
      CloseQuery(item, query, "");
    }

    /// <summary>
    /// Nothing is closed while writing to a file. When M() is above 0, StopIterator is set and one
    /// more SearchNext is sent through cN to end the iteration.
    /// </summary>
    protected internal void CloseQuery(OperationContext item, QbxmlQueryWrapper query, string id) {
      bool writingToFile = !TextHelper.IsEmpty(item.GetInput("writetofile"));
      try {
        if(!writingToFile) {
          if(query.M() > 0) {
            LogMessage(item, "Closed query " + id);
            query.Sk("StopIterator=True");
            cN(query, item);
          }
          LogMessage(item, "Closed connection " + id);
          // queriesById is static and shared by all instances. The connection closes only once no
          // tracked query ids remain and the wrapper is in mode 0.
          if(queriesById.ContainsKey(id)) {
            queriesById.Remove(id);
          }
          if(queriesById.Size() == 0 && query.GetMode() == 0) {
            query.CloseConnection();
          }
        }
      } catch(System.Exception) {
      }
    }

    /// <summary>
    /// Appends each comma-separated piece to values in order. An empty list adds nothing.
    /// </summary>
    protected internal static void AddCommaSeparated(string list, SimpleList<string> values) {
      if(!TextHelper.IsEmpty(list)) {
        foreach(string value in TextHelper.Split(list, ',')) {
          values.Add(value);
        }
      }
    }

    /// <summary>
    /// Null, empty or "invariant" in any case gives the invariant culture. Any other name goes to
    /// CultureInfo.GetCultureInfo, which throws CultureNotFoundException for unknown names.
    /// </summary>
    public static CultureInfo GetCulture(string name) {
      CultureInfo invariant = CultureInfo.InvariantCulture;
      if(TextHelper.IsEmpty(name)) {
        return invariant;
      }
      if(name.ToLowerInvariant().Equals("invariant")) {
        return invariant;
      }
      return CultureInfo.GetCultureInfo(name);
    }

    /// <summary>
    /// Collects every occurrence of the element, including its tags, and then cuts the scanned
    /// prefix from xml. The end offset adds element.Length + 3, the length of the closing tag; for
    /// "Item" that is the 7 characters of "&lt;/Item&gt;".
    /// </summary>
    protected internal string ExtractElements(string xml, string element) {
      TextAppender result = new TextAppender();
      while(TextHelper.Contains(xml, "<" + element + ">", true)) {
        int start = xml.IndexOf("<" + element + ">");
        int end = xml.IndexOf("</" + element + ">") + element.Length + 3;
        result.Append(xml, start, end);
        if(end < xml.Length) {
          xml = StringParts.Between(xml, end, xml.Length - 1);
        } else {
          xml = "";
        }
      }
      return result.Length() > 0 ? result.ToString() : "";
    }

    public static void StubTraffic(ComponentWrapper client, OperationContext item) {
      StubTraffic(client, null, item);
    }

    /// <summary>
    /// While recording, the client's HX response is stored under the ticket. While replaying, the
    /// stored response is looked up and handed to the client through SB. Without a ticket, the key
    /// falls back to client.Hq().
    /// </summary>
    public static void StubTraffic(ComponentWrapper client, string ticket, OperationContext item) {
      TrafficStub session = new TrafficStub(item);
      if(session.IsRecording()) {
        session.Record(TextHelper.OrFallback(ticket, client.Hq()), client.HX());
      } else if(session.IsReplaying()) {
        session.Replay(TextHelper.OrFallback(ticket, client.Hq()));
        client.SB(session.GetResponse());
      }
    }

    /// <summary>
    /// Fetches the next page of the query and then runs the shared post-exchange step with no
    /// request text; cB does the same for the first search.
    /// </summary>
    protected internal void cN(QbxmlQueryWrapper query, OperationContext item) {
      query.SearchNext();
      ExchangeSteps.AfterExchange(query, item, null);
    }

    protected internal void cB(OperationContext item, QbxmlQueryWrapper query) {
      query.Search();
      ExchangeSteps.AfterExchange(query, item, null);
    }

    /// <summary>
    /// oQ and oV, oF and oL, and ow and oS each pair a lookup by id with a lookup by name, and each
    /// follows its single call with the shared post-exchange step.
    /// </summary>
    protected internal void oQ(OperationContext item, CustomerWrapper request, string id) {
      request.GetById(id);
      ExchangeSteps.AfterExchange(request, item, null);
    }

    protected internal void oV(OperationContext item, CustomerWrapper request, string id) {
      request.GetByName(id);
      ExchangeSteps.AfterExchange(request, item, null);
    }

    protected internal void oF(OperationContext item, AccountWrapper request, string id) {
      request.GetById(id);
      ExchangeSteps.AfterExchange(request, item, null);
    }

    protected internal void oL(OperationContext item, AccountWrapper request, string id) {
      request.GetByName(id);
      ExchangeSteps.AfterExchange(request, item, null);
    }

    protected internal void ow(OperationContext item, VendorWrapper request, string id) {
      request.Get(id);
      ExchangeSteps.AfterExchange(request, item, null);
    }

    protected internal void oS(OperationContext item, VendorWrapper request, string id) {
      request.GetByName(id);
      ExchangeSteps.AfterExchange(request, item, null);
    }

    /// <summary>
    /// Does nothing for the special provideroperation value. Otherwise the query is sent only in
    /// request mode 0, while the post-exchange step runs in every mode.
    /// </summary>
    protected internal void cL(OperationContext item, CompanyWrapper request) {
      if(!TextHelper.EqualsIgnoreCase(item.GetInput("provideroperation"), "reckonaccountshostedadoops")) {
        if(request.GetRequestMode() == 0) {
          request.Query();
        }
        ExchangeSteps.AfterExchange(request, item, null);
      }
    }
    /// <summary>
    /// On every call with a non-empty key, replaces lookupResponses with the shared
    /// "lookupresponse" table from qB. When the key is present, the client gets mode 1 and the
    /// stored response through SB, and any other key leaves the client unchanged.
    /// </summary>
    public void UseLookupResponse(ComponentWrapper client, OperationContext item, string key) {
      if(!TextHelper.IsEmpty(key)) {
        lookupResponses = (LookupTable) qB.GetParameter(qB.GetSharedParameters(item), "lookupresponse");
        if(lookupResponses.ContainsKey(key)) {
          client.Sd(1);
          client.SB((string) lookupResponses.Get(key));
        }
      }
    }

    public bool djn = false;
    /// <summary>
    /// Reassigned by UseLookupResponse, so this initial empty table is only used when no lookup has
    /// happened yet.
    /// </summary>
    protected internal LookupTable lookupResponses = new LookupTable();
    public OperationBase() {
    }
    /// <summary>
    /// Static, so one table of open query ids is shared by every operation; CloseQuery reads and
    /// removes entries from it.
    /// </summary>
    protected internal static LookupTable queriesById = new LookupTable();

    public static string ConnectionInput = " <input name=conn              desc='Connection String consisting of various QuickBooks connection properties for connecting to a QuickBooks instance. If QuickBooks is not running locally, a URL must be specified (i.e. URL=\"http://myserver\"). If opening a QuickBooks file locally and QuickBooks is not already open, a company file must be specified. Example:  CompanyFile=\"C:\\mycompanyfile.qbw\". Other possible values to provide are ApplicationName, User, Password, DelayAfterClose. If using QuickBooks Online Edition: QBOEConnectionTicket, QBOESessionTicket, QBOELogin. ' source='qb_conn'/>";
    public static string QbxmlVersionInput = " <input name=qbxmlversion      desc='The version of QBXML used. It is recommended that you set the QBXMLVersion property to correspond to the version of QuickBooks you are interacting with. The default value is 6.0.'  def='6.0' />";
    public static string LogInputs = "<input name=logfile desc='Specifies a file where the request and response XML is logged.'/><input name=verbosity    desc='An integer describing the level of logging detail to use.'/>";
    public static string WriteToFileInput = "<input name=writetofile desc='Specifies a file where the send raw XML aggregate saved.' />";
    public static string UseLastSessionInput = "<input name=uselastsession desc='Set to True to use last QuickBooks online session ticket. Once you get an \"Invalid ticket\" exception, please set this to False to update new session ticket, then you can set this back to True to use the new session. This only works for QuickBooks Online.' values='True,False' default='False' />";
    /// <summary>
    /// Static initializers run in textual order, so this concatenation must stay below the four
    /// strings it joins. WriteToFileInput is not part of it.
    /// </summary>
    public static string ConnectionInputs = ConnectionInput + QbxmlVersionInput + LogInputs +UseLastSessionInput;
    protected internal static LookupTable sharedLookups = new LookupTable();
    public static string JobInputs = "<input name=job_status              desc='The current status of the job.'/><input name=job_startdate           desc='The start date of the job.'/><input name=job_projectedenddate    desc='The expected end date for the job.'/><input name=job_enddate             desc='The actual end date for the job.'/><input name=job_description         desc='A description of the job.'/>";
    public static string CreditCardInputs = "<input name=creditcard_address        desc='The address associated with the "
        + "CreditCard.'/><input name=creditcard_expmonth       desc='The expiration month associated with the "
        + "CreditCard.'/><input name=creditcard_expyear        desc='The expiration year associated with the "
        + "CreditCard.'/><input name=creditcard_nameoncard     desc='The name as it appears on the customer's "
        + "CreditCard.'/><input name=creditcard_number         desc='The credit card number on file for this "
        + "customer.'/><input name=creditcard_postalcode     desc='The postal code associated with the Address "
        + "and Number on file for this customer.'/>";
    /// <summary>
    /// The "#" names match the indexed customfield_name and customfield_value values that
    /// WriteCustomFields writes with SetValueAt.
    /// </summary>
    public static string CustomFieldInputs = "<input name=customfield_name#         desc='The name of a custom field, which has "
        + "been defined by the user from within the QuickBooks UI.'/><input name=customfield_value#        "
        + "desc='The value of a custom field.'/>";
    public static string CustomFieldOutputs = "<output name=customfield_name#        desc='The name of a custom field.'/><output "
        + "name=customfield_value#       desc='The value of a custom field.'/>";
    public static string ItemCustomFieldOutputs = "<output name=itemcustomfields#       desc='The qb aggregate of a item custom field.'/>";
    public static string ExpenseCustomFieldOutputs = "<output name=expensecustomfield#       desc='The qb aggregate of an expense custom field.'/>";
    public static string CreditCardOutputs = "<output name=creditcard_address        desc='The address associated with the "
        + "CreditCard.'/><output name=creditcard_expmonth       desc='The expiration month associated with the "
        + "CreditCard.'/><output name=creditcard_expyear        desc='The expiration year associated with the "
        + "CreditCard.'/><output name=creditcard_nameoncard     desc='The name as it appears on the customer's "
        + "CreditCard.'/><output name=creditcard_number         desc='The credit card number on file for this "
        + "customer.'/><output name=creditcard_postalcode     desc='The postal code associated with the Address "
        + "and Number on file for this customer.'/>";
    /// <summary>
    /// The outputs add job_typeid and job_typename beyond the five inputs in JobInputs.
    /// </summary>
    public static string JobOutputs = "<output name=job_status             desc='The current status of the job.'/>"
        + "<output name=job_startdate          desc='The start date of the job.'/><output name=job_projectedenddate   "
        + "desc='The expected end date for the job.'/><output name=job_enddate            desc='The actual end "
        + "date for the job.'/><output name=job_description        desc='A description of the job.'/><output "
        + "name=job_typeid             desc='A job type reference Id.'/><output name=job_typename           "
        + "desc='The name of the job type.'/>";
    public static string LinkedTransactionOutputs = "<output name=transactionid#                   desc='ID of a linked "
        + "transaction.'/><output name=transactiontype#                 desc='Type of a linked transaction.'/>"
        + "<output name=transactionreferencenumber#            desc='Reference number of a linked transaction.'/>"
        + "<output name=transactionlinktype#             desc='Indicates the nature of a link between the "
        + "transactions (based on amount value or quantity).'/><output name=transactionamount#               "
        + "desc='Amount of a linked transaction.'/><output name=transactiondate#                 desc='Date "
        + "of a linked transaction.'/>";
  }
}
