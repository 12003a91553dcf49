/*
 * Sends insert, update or delete requests for QBPOS objects. UG validates the inputs and turns
 * RequestFieldName/RequestFieldValue pairs into fields through e, which folds '_' names into one
 * nested value per prefix. Each field is then set on a bz connection before SendRequest runs the
 * chosen operation. OwnerID and CustomFields are taken out of the fields first. After the main
 * request, each custom field is sent as a separate DataExt request tied to the ListID from the
 * first response. SendRequest and Ux share hasError and errorResponse to build error messages.
 */
using System;


namespace dro150M{
  internal class dQP : dQd, gy, Us {

    /// <summary>
    /// Splits request fields into flat and nested sets. Each outer pass takes one nested key and
    /// writes every nested key with the same prefix into one dUj writer, under the path after the
    /// first '_'. It then removes those keys and stores the writer's text under the prefix.
    /// Example: Address_City and Address_Zip give one fields entry, Address, holding paths /City
    /// and /Zip.
    /// </summary>
    public static dcX<string, string> e(dAH input) {
      dcX<string, string> fields = new dcX<string, string>();
      dcX<string, string> nestedFields = new dcX<string, string>();

      for (int index = 0; index < input.mA("RequestFieldName"); index++) {
        String name = input.rE("RequestFieldName", index);
        // A leading '_' gives index 0, so such a name stays flat.
        if (name.IndexOf('_') > 0) {
          nestedFields.O(name, input.rE("RequestFieldValue", index));
        }
        else {
          fields.O(name, input.rE("RequestFieldValue", index));
        }
      }

      while (nestedFields.R() > 0) {
        dUj writer = new dUj();
        writer.C(false);
        dcT keys = nestedFields.L();
        string key = (string) keys.mP();
        string prefix = dcE.V(key, 0, key.IndexOf('_'));
        // Only the first '_' splits the key, so Address_Ship_City writes path /Ship_City under
        // prefix Address.
        string path = "/" + dcE.I(key, key.IndexOf('_') + 1);
        writer.e(path, nestedFields.Y(key));
        nestedFields.I(key);

        while (keys.mT()) {
          key = (string) keys.mP();
          if (dcE.V(key, 0, key.IndexOf('_')) == prefix) {
            path = "/" + dcE.I(key, key.IndexOf('_') + 1);
            writer.e(path, nestedFields.Y(key));
            nestedFields.I(key);
          }
        }

        fields.O(prefix, writer.ToString());
      }

      dcX<string, string> result = fields;
      return result;
    }

    /// <summary>
    /// Gets the function information.
    /// </summary>
    /// <returns>The info.</returns>
    public string rv() {
      dXd utils = new dXd();
      utils.QD("<rsb:info                            desc='Performs an INSERT (put) on the desired QBPOS object.' >");
      utils.QD(dQd.F);
      utils.QD("<input name='ObjectName'             desc='The API name of QBPOS object, used in the URL.' required=true />");
      utils.QD("<input name='ObjectType'             desc='The API type of QBPOS object, used in the URL.' required=true />");
      utils.QD("<input name='RequestFieldName#'      desc='Collection of request field names to be renamed, each name must have a RequestFieldValue matching it.' />");
      utils.QD("<input name='RequestFieldValue#'     desc='Collection of request field values, each value must have an RequestFieldName matching it.' />");
      utils.QD("<input name='Operation'              desc='The type of operation you wish to perform when submitting the QBPOS data.' values='INSERT,UPDATE,DELETE' required=true />");
      utils.QD("<input name='QBPOSXMLVersion'        desc='The version of QBPOSXML used in the outgoing message.' />");
      utils.QD("<input name='QBPOSVersion'           desc='The QB POS software version used in the outgoing message to perform a connection. />");
      utils.QD("<input name='QBPOSPractice'          desc='Specifies whether to use the practice portion of QB POS. />");
      utils.QD("<input name='Conn'                   desc='The connection property.' />");
      utils.QD("<output name='*'                     desc='Entities may be returned with many values.' />");
      utils.QD("</rsb:info>");

      String retString;
      retString = utils.ToString();

      return retString;
    }

    public void UG(dPz context) {
      this.l = context;
      D = dnH.K(context.ml("ObjectName"), "");
      if (dnH.JK(D)) {
        throw new dFH("QBPOSOpsSendData", "ObjectName must be set.");
      }

      T = dnH.K(context.ml("ObjectType"), "");
      if (dnH.JK(T)) {
        throw new dFH("QBPOSOpsSendData", "ObjectType must be set.");
      }

      // e pairs names with values by index, so unequal counts are rejected first.
      if (context.mU("RequestFieldName") != context.mU("RequestFieldValue")) {
        throw new dFH("QBPOSOpsSendData", "You must specify a RequestFieldName for each RequestFieldValue, and vice versa.");
      }

      string response = "";
      string operation = context.ml("Operation");
      dcX<string, string> fields = dQP.e(context.lo());
      string ownerId = "0";
      string customFields = "";

      // OwnerID is removed from the request fields and kept for the DataExt requests, defaulting
      // to 0. For DataExtDef it stays a normal field and ownerId keeps 0.
      if (fields.ContainsKey("OwnerID") && !D.Equals("DataExtDef")) {
        ownerId = fields.Y("OwnerID");
        fields.I("OwnerID");
      }
      
      // CustomFields is removed so it is not sent as a field of the main request; its content is
      // parsed below.
      if (fields.ContainsKey("CustomFields")) {
        customFields = fields.Y("CustomFields");
        fields.I("CustomFields");
      }

      dAH customFieldData = context.mD();
      if (!dnH.JK(customFields)) {
        try {
          gc customFieldXml = new gc();
          // The value is wrapped in one Item root so several CustomField siblings parse as a
          // single document. The elements are then read 1-based up to count.
          customFieldXml.PW("<Item>" + customFields + "</Item>");
          customFieldXml.B("/");
          int count = customFieldXml.e();
          for (int index = 1; index <= count; index++) {
            customFieldXml.B("/Item/CustomField[" + index + "]/Name");
            string fieldName = customFieldXml.Y();
            // A CustomField without a Name is skipped along with its value, which keeps
            // customfield_name# and customfield_value# aligned by index. An empty Value is still
            // recorded as an empty string.
            if (!dnH.JK(fieldName)) {
              customFieldData.rr("customfield_name#", dnH.JT(fieldName));
            }
            else {
              continue;
            }

            customFieldXml.B("/Item/CustomField[" + index + "]/Value");
            string fieldValue = customFieldXml.Y();
            if (dnH.JK(fieldValue)) {
              customFieldData.rr("customfield_value#", "");
            }
            else {
              customFieldData.rr("customfield_value#", dnH.JT(fieldValue));
            }
          }
        }
        catch (Exception) {
          // Any failure while parsing the custom fields is reported as an invalid XML format.
          throw new dFH("QBPOSOpsSendData", "CustomFields contains an invalid XML format.");
        }
      }

      bz connection = new bz();
      connection.B("QBPOS=True");
      connection.B("QBPOSVersion=" + dnH.K(context.ml("QBPOSVersion"), "11"));
      connection.B("QBPOSPractice=" + (dnH.u(context.ml("QBPOSPractice"), false) ? "True" : "False"));
      connection.C(dnH.K(context.ml("QBPOSXMLVersion"), "1.0"));
      connection.j(dnH.K(context.ml("Conn"), ""));
      connection.s(D);
      connection.d(T);

      dcT keys = fields.L();
      while (keys.mT()) {
        string xmlPath = (string) keys.mP();
        string name = xmlPath;
        // A '#' suffix lets one name appear several times among the keys, and only the part before
        // '#' is sent. Example: Line#1 and Line#2 are both sent as Line.
        if (name.IndexOf('#') > 0) {
          name = dcE.V(name, 0, name.IndexOf('#'));
        }

        connection.M(name, fields.Y(xmlPath));
      }

      response = this.SendRequest(connection, operation);

      // Custom fields are written only after the main request, because each DataExt request needs
      // the ListID from its response. listId stays empty when /[1]/ListID is absent.
      if (customFieldData.mA("customfield_name") > 0) {
        string listId = "";
        gc customFieldXml = new gc();
        customFieldXml.PW(response);
        if (customFieldXml.N("/[1]/ListID")) {
          customFieldXml.B("/[1]/ListID");
          listId = customFieldXml.Y();
        }

        for (int index = 0; index < customFieldData.mA("customfield_name"); index++) {
          // The same connection object is reused: F is called and every setting is reapplied
          // before each DataExt request.
          connection.F();
          connection.B("QBPOS=True");
          connection.B("QBPOSVersion=" + dnH.K(context.ml("QBPOSVersion"), "11"));
          connection.B("QBPOSPractice=" + (dnH.u(context.ml("QBPOSPractice"), false) ? "True" : "False"));
          connection.C(dnH.K(context.ml("QBPOSXMLVersion"), "1.0"));
          connection.j(dnH.K(context.ml("Conn"), ""));
          connection.s("DataExt");
          connection.d("List");
          connection.M("OwnerID", ownerId);
          // SecurityElement.Escape replaces XML special characters in the name and value before
          // they are embedded. The ListID is placed into its element as read.
          connection.M("DataExtName", System.Security.SecurityElement.Escape(customFieldData.rE("customfield_name", index)));
          connection.M("ListDataExtType", D);
          connection.M("ListObjRef", "<ListID>" + listId + "</ListID>");
          connection.M("DataExtValue", System.Security.SecurityElement.Escape(customFieldData.rE("customfield_value", index)));
          // Each DataExt request uses the caller's Operation, and its response is discarded; only
          // the main response is output as responseXml.
          this.SendRequest(connection, operation);
        }
      }

      context.EJ("success", "true");
      context.EJ("responseXml", response);
      context.mf();
    }

    /// <summary>
    /// Performs the operation and returns the response.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="operation">The operation.</param>
    private string SendRequest(bz connection, string operation) {
      String toXml = dnH.IB(dnH.L(), dnH.cdg);
      try {
        // Operation selects K, O or j on the connection. Every branch runs the two o calls and
        // returns V().
        if (dcE.d(operation, "INSERT")) {
          connection.K();
          o(dQd.ceo, this.l.ml("logfile"), connection.u(), operation);
          o(dQd.d, this.l.ml("logfile"), connection.V(), operation);
          return connection.V();
        }
        else if (dcE.d(operation, "UPDATE")) {
          connection.O();
          o(dQd.ceo, this.l.ml("logfile"), connection.u(), operation);
          o(dQd.d, this.l.ml("logfile"), connection.V(), operation);
          return connection.V();
        }
        else if (dcE.d(operation, "DELETE")) {
          connection.j();
          o(dQd.ceo, this.l.ml("logfile"), connection.u(), operation);
          o(dQd.d, this.l.ml("logfile"), connection.V(), operation);
          return connection.V();
        }
        else {
          // This dFH is caught by the first catch below. An unknown operation therefore also sets
          // hasError and, with no errorResponse, is rethrown with err.Y().
          throw new dFH("QBPOSOpsSendData", "Invalid operation type specified.");
        }
      } catch (dFH err) {
        this.hasError = true;
        o(dQd.ceo, this.l.ml("logfile"), connection.u(), operation);
        o(dQd.d, this.l.ml("logfile"), connection.V(), operation);

        // The text is chosen as in ThrowResponseError in dQH: the raw text without errorResponse,
        // otherwise ErrorNumber:Message, or ErrorNumber with the validation message.
        if (this.errorResponse == null) {
          throw new dFH("QBPOSOpsSendData", err.Y());
        }

        if (dnH.JK(this.errorResponse.mi("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
          throw new dFH("QBPOSOpsSendData", this.errorResponse.mi("ErrorNumber") + ":" + this.errorResponse.mi("Message"));
        }

        if (!dnH.JK(this.errorResponse.mi("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
          throw new dFH("QBPOSOpsSendData", this.errorResponse.mi("ErrorNumber") + ":" + this.errorResponse.mi("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
        }

        throw new dFH("QBPOSOpsSendData", err.Y());
      } catch (Exception err) {
        // Other exceptions run only the first o call before being wrapped in dFH with their
        // message.
        this.hasError = true;
        o(dQd.ceo, this.l.ml("logfile"), connection.u(), operation);
        throw new dFH("QBPOSOpsSendData", err.Message);
      }
    }

    /// <summary>
    /// Only records the context as errorResponse after a failure. Nothing is pushed here, since UG
    /// pushes its own success row.
    /// </summary>
    public void Ux(dPz context) {
      if (this.hasError) {
        this.errorResponse = context.lZ();
      }
    }

    protected internal bool hasError = false;
    protected internal dAH errorResponse = null;
  }
}
