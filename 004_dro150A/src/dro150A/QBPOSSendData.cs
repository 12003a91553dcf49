/*
 * Writes one QBPOS object through GPB as an INSERT, UPDATE or DELETE. Run checks the inputs, and u
 * folds the RequestFieldName and RequestFieldValue pairs into a field map, grouping names that
 * contain an underscore into XML fragments. OwnerID and CustomFields are taken out of that map,
 * and the remaining fields are set with M before performOperation runs. When CustomFields held
 * named entries, one extra DataExt request per entry follows. Each uses the ListID read from the
 * first response. The output row carries success and the main response XML. ReceiveRow only
 * captures an error row while hasError is set, and performOperation reads it when building its
 * error message.
 */
using System;
using rqo240H;

namespace dro150A {
internal class QBPOSSendData : QBPOSOperationLogger, Operation, IRowReceiver {
	/// <summary>
	/// Pairs each RequestFieldName with the RequestFieldValue at the same index; Run checks that
	/// the counts match before calling. A name with an underscore after its first character is
	/// grouped by the text before the first underscore. For example, Addr_City=Oslo and
	/// Addr_Street=Main become one entry, Addr, holding the XML built from paths /City and /Street.
	/// Names with no underscore, or with one only at the start, are kept as top-level fields.
	/// </summary>
	public static ValueMap<string, string> u(AttributeBag rb) {

		ValueMap<string, string> results = new ValueMap<string, string>();
		ValueMap<string, string> flatResults = new ValueMap<string, string>();

		// Parse out the fields contained in each of the RequestField pairs
		for (int i = 0; i < rb.ValueCount("RequestFieldName"); i++) {

			string currName = rb.GetAt("RequestFieldName", i);

			if (currName.IndexOf('_') > 0) {

				// This is a "flat" object/list/etc., be careful not to overwrite "real" top level fields.
				// Use "_" to represent the "/".
				flatResults.Set(currName, rb.GetAt("RequestFieldValue", i));

			} else {

				// Use the top-level add
				results.Set(currName, rb.GetAt("RequestFieldValue", i));

			}

		}

		// Handle any "flat" fields
		if (flatResults.Size() > 0) {

			// Each pass removes at least the first remaining key, so the loop ends once every flat
			// field has been grouped.
			while (flatResults.Size() > 0) {

				// Get the prefix from the first entry, which is what we use to group other matching "flat" 
				// results into a proper XML structure for processing it.
				XmlPathBuilder sb = new XmlPathBuilder();
				sb.SetDeclaration(false);

				ItemWalker enumer = flatResults.WalkKeys();
				string tempVal = (string)enumer.Next();
				// The first remaining key sets the group prefix, for example "Addr" from
				// "Addr_City".
				string tempPrefix = StringHelpers.Slice(tempVal, 0, tempVal.IndexOf('_'));

				// The part after the first _ becomes the XML path of the value.
				string xmlPath = "/" + StringHelpers.SliceFrom(tempVal, tempVal.IndexOf('_') + 1);

				sb.Add(xmlPath, flatResults.Get(tempVal));

				// We need to make sure we remove the val, or we'll end up in an infinite loop
				flatResults.Remove(tempVal);

				// Find all fields that have the same prefix and add them to the same XML group
				while (enumer.HasNext()) {

					// Later keys with the same prefix join this group and are removed, so they are
					// not picked up again as the start of another group.
					tempVal = (string)enumer.Next();
					string prefix = StringHelpers.Slice(tempVal, 0, tempVal.IndexOf('_'));
					if (prefix == tempPrefix) {

						xmlPath = "/" + StringHelpers.SliceFrom(tempVal, tempVal.IndexOf('_') + 1);
						
						sb.Add(xmlPath, flatResults.Get(tempVal));

						flatResults.Remove(tempVal);

					}

				}

				// The grouped XML is stored under the bare prefix as one top-level field.
				results.Set(tempPrefix, sb.ToString());
			
			}

		}

		return results;

	}

	/// <summary>
	/// Builds the rsb:info descriptor; RequestFieldName# and RequestFieldValue# are matched by
	/// index in u.
	/// </summary>
	public string mj() {

		TextAppender sb = new TextAppender();
		sb.Append("<rsb:info" + 
                            "                            " + 
                            "desc='Performs an INSERT (put) on the desired QBPOS object.' >");
		sb.Append(QBPOSOperationLogger.NamespaceDeclaration);
		sb.Append("<input name='ObjectName'             " + 
                            "desc='The API name of QBPOS object, used in the URL.' required=true />");
		sb.Append("<input name='ObjectType'             " + 
                            "desc='The API type of QBPOS object, used in the URL.' required=true />");
		sb.Append("<input name='RequestFieldName#'      " + 
                            "desc='Collection of request field names to be renamed, each name must have a RequestFieldValue matching it.' />");
		sb.Append("<input name='RequestFieldValue#'     " + 
                            "desc='Collection of request field values, each value must have an RequestFieldName matching it.' />");
		sb.Append("<input name='Operation'              " + 
                            "desc='The type of operation you wish to perform when submitting the QBPOS data.' values='INSERT,UPDATE,DELETE' required=true />");
		sb.Append("<input name='QBPOSXMLVersion'        " + 
                            "desc='The version of QBPOSXML used in the outgoing message.' />");
		sb.Append("<input name='QBPOSVersion'           " + 
                            "desc='The QB POS software version used in the outgoing message to perform a connection.' />");
		sb.Append("<input name='QBPOSPractice'          " + 
                            "desc='Specifies whether to use the practice portion of QB POS.' />");
		sb.Append("<input name='Conn'                   " + 
                            "desc='The connection property.' />");
		sb.Append("<output name='*'                     " + 
                            "desc='Entities may be returned with many values.' />");
		sb.Append("</rsb:info>");
		return sb.ToString();

	}

	public void Run(OperationContext rb) {

		CurrentOperation = rb;
		this.EntityName = TextHelper.OrFallback(rb.GetInput("ObjectName"), "");
		if (TextHelper.IsEmpty(this.EntityName)) {
			throw new OperationException("QBPOSOpsSendData", "ObjectName must be set.");
		}

		base.TableName = TextHelper.OrFallback(rb.GetInput("ObjectType"), "");
		if (TextHelper.IsEmpty(base.TableName)) {
			throw new OperationException("QBPOSOpsSendData", "ObjectType must be set.");
		}

		// Checked before u runs, because u reads RequestFieldValue at every index of
		// RequestFieldName.
		if (rb.InputCount("RequestFieldName") != rb.InputCount("RequestFieldValue")) {
			throw new OperationException("QBPOSOpsSendData", "You must specify a RequestFieldName for each RequestFieldValue, and vice versa.");
		}

		string responseMsg = "";

		string op = rb.GetInput("Operation");

		ValueMap<string, string> coll = u(rb.Inputs());

		// DataExts
		string ownerID = "0";
		string customFieldName = "";
		if (coll.ContainsKey("OwnerID") && !(this.EntityName.Equals("DataExtDef"))) {
			ownerID = coll.Get("OwnerID");
			coll.Remove("OwnerID");
		}

		// CustomFields is removed so it is never sent as an ordinary field on the main request.
		if (coll.ContainsKey("CustomFields")) {
			customFieldName = coll.Get("CustomFields");
			coll.Remove("CustomFields");
		}

		// Default table
		AttributeBag tableMapping = rb.NewInput();

		// We split this off into a separate table, and execute a query and an additional insert using it
		if (!(TextHelper.IsEmpty(customFieldName))) {

			try {
				ExpandedXmlStreamParser xmlG = new ExpandedXmlStreamParser();
			// The fragment is wrapped in a single Item root so several CustomField elements can be
			// walked as children, by index from 1.
			xmlG.Parse("<Item>" + customFieldName + "</Item>");
			xmlG.SelectPath("/");

			int xCount = xmlG.GetChildCount();
			for (int i = 1; i <= xCount; i++) {

				xmlG.SelectPath("/Item/CustomField[" + i + "]/Name");
				string xmlName = xmlG.GetElementText();

				// Entries without a Name are skipped and add no value, so names and values stay
				// aligned by index.
				if (!(TextHelper.IsEmpty(xmlName))) {
					// Written with the '#' suffix and later read back by index under the plain
					// name; the text is unescaped here and escaped again when sent.
					tableMapping.Set("customfield_name#", TextHelper.XmlUnescape(xmlName));
				} else {
					continue;
				}

				xmlG.SelectPath("/Item/CustomField[" + i + "]/Value");
				string xmlValue = xmlG.GetElementText();

				if (TextHelper.IsEmpty(xmlValue)) {
					tableMapping.Set("customfield_value#", "");
				} else {
					tableMapping.Set("customfield_value#", TextHelper.XmlUnescape(xmlValue));
				}

			}

			} catch (Exception ex) {
				// Any failure while parsing or walking the fragment is reported as invalid
				// CustomFields XML.
				throw new OperationException("QBPOSOpsSendData", "CustomFields contains an invalid XML format.");
			}

		}


		GPB xmlI = new GPB(null, new object());

		xmlI.Config("QBPOS=True");
		// QBPOSVersion defaults to "11" on this path and QBPOSXMLVersion to "1.0".
		xmlI.Config("QBPOSVersion=" + TextHelper.OrFallback(rb.GetInput("QBPOSVersion"), "11"));
		xmlI.Config("QBPOSPractice=" + (TextHelper.ToBoolean(rb.GetInput("QBPOSPractice"), false) ? "True" : "False"));
		xmlI.SetQbxmlVersion(TextHelper.OrFallback(rb.GetInput("QBPOSXMLVersion"), "1.0"));
		xmlI.SetConnectionString(TextHelper.OrFallback(rb.GetInput("Conn"), ""));
		xmlI.F(this.EntityName);
		xmlI.e(base.TableName);

		ItemWalker enumer = coll.WalkKeys();

		while (enumer.HasNext()) {

			string tempKey = (string)enumer.Next();

			string finalKey = tempKey;
			// Any text from a '#' onward is dropped from the key, so "Name#2" is sent as Name; a
			// '#' at position 0 is left in place.
			if (finalKey.IndexOf('#') > 0) {
				finalKey = StringHelpers.Slice(finalKey, 0, finalKey.IndexOf('#'));
			}

			xmlI.M(finalKey, coll.Get(tempKey));

		}

		responseMsg = performOperation(xmlI, op);

		// Inserts, as we cannot write multiple DataExts
		if (tableMapping.ValueCount("customfield_name") > 0) {

			string listIDStr = "";
			ExpandedXmlStreamParser xmlG = new ExpandedXmlStreamParser();
			xmlG.Parse(responseMsg);
			// The ListID of the first element of the main response is used when present; otherwise
			// an empty ListID is sent.
			if (xmlG.PathExists("/[1]/ListID")) {
				xmlG.SelectPath("/[1]/ListID");
				listIDStr = xmlG.GetElementText();
			}

			for (int i = 0; i < tableMapping.ValueCount("customfield_name"); i++) {

				// xmlI is reused: Reset is called and the same connection settings are applied
				// again before each DataExt request.
				xmlI.Reset();

				xmlI.Config("QBPOS=True");
				xmlI.Config("QBPOSVersion=" + TextHelper.OrFallback(rb.GetInput("QBPOSVersion"), "11"));
				xmlI.Config("QBPOSPractice=" + (TextHelper.ToBoolean(rb.GetInput("QBPOSPractice"), false) ? "True" : "False"));
				xmlI.SetQbxmlVersion(TextHelper.OrFallback(rb.GetInput("QBPOSXMLVersion"), "1.0"));
				xmlI.SetConnectionString(TextHelper.OrFallback(rb.GetInput("Conn"), ""));
				xmlI.F("DataExt");
				xmlI.e("List");
				xmlI.M("OwnerID", ownerID);
				xmlI.M("DataExtName", TextHelper.XmlEscape(tableMapping.GetAt("customfield_name", i)));
				xmlI.M("ListDataExtType", this.EntityName);
				xmlI.M("ListObjRef", "<ListID>" + listIDStr + "</ListID>");
				xmlI.M("DataExtValue", TextHelper.XmlEscape(tableMapping.GetAt("customfield_value", i)));

				// Uses the same operation as the main request and discards its response. A failure
				// here throws after the main write has already been done.
				performOperation(xmlI, op);

			}

		}

		// Finally set it all here.
		rb.SetValue("success", "true");
		rb.SetValue("responseXml", responseMsg);
		rb.EndRow();

	}

	/// <summary>
	/// Runs INSERT, UPDATE or DELETE, matched by LVh.V, logs the request and response, and turns
	/// failures into OperationException errors with the provider's error number when one was captured.
	/// </summary>
	private string performOperation(GPB n, string o) {

		try {

			// The operation name is compared without regard to case, so insert and INSERT are
			// treated the same.
			if (TextHelper.EqualsIgnoreCase(o, "INSERT")) {

				n.Add();
				LogExchange(QBPOSOperationLogger.RequestSent, CurrentOperation.GetInput("logfile"), n.GetLastRequest(), o);
				LogExchange(QBPOSOperationLogger.ResponseReceived, CurrentOperation.GetInput("logfile"), n.GetLastResponse(), o);
				return n.GetLastResponse();

			} else if (TextHelper.EqualsIgnoreCase(o, "UPDATE")) {

				n.Update();
				LogExchange(QBPOSOperationLogger.RequestSent, CurrentOperation.GetInput("logfile"), n.GetLastRequest(), o);
				LogExchange(QBPOSOperationLogger.ResponseReceived, CurrentOperation.GetInput("logfile"), n.GetLastResponse(), o);
				return n.GetLastResponse();

			} else if (TextHelper.EqualsIgnoreCase(o, "DELETE")) {

				n.WG();
				LogExchange(QBPOSOperationLogger.RequestSent, CurrentOperation.GetInput("logfile"), n.GetLastRequest(), o);
				LogExchange(QBPOSOperationLogger.ResponseReceived, CurrentOperation.GetInput("logfile"), n.GetLastResponse(), o);
				return n.GetLastResponse();

			} else {

				// An unknown operation name is caught by the OperationException handler below, so
				// it is logged and mapped like a provider error.
				throw new OperationException("QBPOSOpsSendData", "Invalid operation type specified.");

			}

		} catch (OperationException ex) {

			// Both request and response are logged, then the error is built in the same order as
			// in ReceiveData: caught message, "ErrorNumber:Message", or "ErrorNumber:" followed by
			// the validation message.
			this.hasError = true;
			LogExchange(QBPOSOperationLogger.RequestSent, CurrentOperation.GetInput("logfile"), n.GetLastRequest(), o);

			LogExchange(QBPOSOperationLogger.ResponseReceived, CurrentOperation.GetInput("logfile"), n.GetLastResponse(), o);

			if (errorResponse == null) {
				throw new OperationException("QBPOSOpsSendData", ex.Message);
			}

			if (TextHelper.IsEmpty(errorResponse.Get("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
				throw new OperationException("QBPOSOpsSendData", errorResponse.Get("ErrorNumber") + ":" + errorResponse.Get("Message"));
			}

			if (!(TextHelper.IsEmpty(errorResponse.Get("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))) {
				throw new OperationException("QBPOSOpsSendData", errorResponse.Get("ErrorNumber") + ":" + errorResponse.Get("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
			}

			throw new OperationException("QBPOSOpsSendData", ex.Message);

		} catch (Exception ex) {

			// Other exceptions log only the request and rethrow their own message as an
			// OperationException.
			this.hasError = true;
			LogExchange(QBPOSOperationLogger.RequestSent, CurrentOperation.GetInput("logfile"), n.GetLastRequest(), o);
			throw new OperationException("QBPOSOpsSendData", ex.Message);

		}

	}

	/// <summary>
	/// Never writes rows; it only keeps the current row as errorResponse while hasError is set, and
	/// the output row comes from Run.
	/// </summary>
	public void ReceiveRow(OperationContext rb) {

		if (hasError) {
			errorResponse = rb.CurrentRow();
		}

	}

	protected internal bool hasError = false;

	protected internal AttributeBag errorResponse = null;

}
}
