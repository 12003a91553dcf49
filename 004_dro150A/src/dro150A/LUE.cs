using System;

namespace dro150A {
/// <summary>
/// Inserts, updates or deletes a QBPOS record, then writes each custom field as a separate DataExt
/// request.
/// </summary>
internal class LUE : LUK, oP, Bo {
	/// <summary>
	/// Field names containing "_" after the first character are grouped by the text before the
	/// first "_" into one XML value, e.g. Addr_City and Addr_Zip become an Addr value with /City
	/// and /Zip.
	/// </summary>
	public static LfR<string, string> u(LEN rb) {

		LfR<string, string> results = new LfR<string, string>();
		LfR<string, string> flatResults = new LfR<string, string>();

		// Parse out the fields contained in each of the RequestField pairs
		for (int i = 0; i < rb.GetAttrCount("RequestFieldName"); i++) {

			string currName = rb.GetAttr("RequestFieldName", i);

			// An index of 0 (a leading "_") keeps the name as a top-level field.
			if (currName.IndexOf('_') > 0) {

				// This is a "flat" object/list/etc., be careful not to overwrite "real" top level fields.
				// Use "_" to represent the "/".
				flatResults.O(currName, rb.GetAttr("RequestFieldValue", i));

			} else {

				// Use the top-level add
				results.O(currName, rb.GetAttr("RequestFieldValue", i));

			}

		}

		// Handle any "flat" fields
		if (flatResults.J() > 0) {

			while (flatResults.J() > 0) {

				// Get the prefix from the first entry, which is what we use to group other matching "flat" 
				// results into a proper XML structure for processing it.
				LBY sb = new LBY();
				sb.LW(false);

				Lff enumer = flatResults.H();
				string tempVal = (string)enumer.ME();
				string tempPrefix = LVh.f(tempVal, 0, tempVal.IndexOf('_'));

				// The part after the first _ becomes the XML path of the value.
				string xmlPath = "/" + LVh.e(tempVal, tempVal.IndexOf('_') + 1);

				sb.Kq(xmlPath, flatResults.D(tempVal));

				// We need to make sure we remove the val, or we'll end up in an infinite loop
				flatResults.O(tempVal);

				// Find all fields that have the same prefix and add them to the same XML group
				while (enumer.Mi()) {

					tempVal = (string)enumer.ME();
					string prefix = LVh.f(tempVal, 0, tempVal.IndexOf('_'));
					if (prefix == tempPrefix) {

						xmlPath = "/" + LVh.e(tempVal, tempVal.IndexOf('_') + 1);
						
						sb.Kq(xmlPath, flatResults.D(tempVal));

						flatResults.O(tempVal);

					}

				}

				results.O(tempPrefix, sb.ToString());
			
			}

		}

		return results;

	}

	public string Kp() {

		LVK sb = new LVK();
		sb.vr("<rsb:info" + 
                            "                            " + 
                            "desc='Performs an INSERT (put) on the desired QBPOS object.' >");
		sb.vr(LUK.a);
		sb.vr("<input name='ObjectName'             " + 
                            "desc='The API name of QBPOS object, used in the URL.' required=true />");
		sb.vr("<input name='ObjectType'             " + 
                            "desc='The API type of QBPOS object, used in the URL.' required=true />");
		sb.vr("<input name='RequestFieldName#'      " + 
                            "desc='Collection of request field names to be renamed, each name must have a RequestFieldValue matching it.' />");
		sb.vr("<input name='RequestFieldValue#'     " + 
                            "desc='Collection of request field values, each value must have an RequestFieldName matching it.' />");
		sb.vr("<input name='Operation'              " + 
                            "desc='The type of operation you wish to perform when submitting the QBPOS data.' values='INSERT,UPDATE,DELETE' required=true />");
		sb.vr("<input name='QBPOSXMLVersion'        " + 
                            "desc='The version of QBPOSXML used in the outgoing message.' />");
		sb.vr("<input name='QBPOSVersion'           " + 
                            "desc='The QB POS software version used in the outgoing message to perform a connection. />");
		sb.vr("<input name='QBPOSPractice'          " + 
                            "desc='Specifies whether to use the practice portion of QB POS. />");
		sb.vr("<input name='Conn'                   " + 
                            "desc='The connection property.' />");
		sb.vr("<output name='*'                     " + 
                            "desc='Entities may be returned with many values.' />");
		sb.vr("</rsb:info>");
		return sb.ToString();

	}

	public void So(LAt rb) {

		e = rb;
		this.v = LRN.AA(rb.MF("ObjectName"), "");
		if (LRN.AK(this.v)) {
			throw new LAN("QBPOSOpsSendData", "ObjectName must be set.");
		}

		base.P = LRN.AA(rb.MF("ObjectType"), "");
		if (LRN.AK(base.P)) {
			throw new LAN("QBPOSOpsSendData", "ObjectType must be set.");
		}

		if (rb.MS("RequestFieldName") != rb.MS("RequestFieldValue")) {
			throw new LAN("QBPOSOpsSendData", "You must specify a RequestFieldName for each RequestFieldValue, and vice versa.");
		}

		string responseMsg = "";

		string op = rb.MF("Operation");

		LfR<string, string> coll = u(rb.Fd());

		// DataExts
		string ownerID = "0";
		string customFieldName = "";
		// OwnerID is taken out of the record fields and used only for the DataExt requests; for
		// DataExtDef it stays as an ordinary field.
		if (coll.ContainsKey("OwnerID") && !(this.v.Equals("DataExtDef"))) {
			ownerID = coll.D("OwnerID");
			coll.O("OwnerID");
		}

		// The CustomFields XML is taken out so it is not sent as part of the main record.
		if (coll.ContainsKey("CustomFields")) {
			customFieldName = coll.D("CustomFields");
			coll.O("CustomFields");
		}

		// Default table
		LEN tableMapping = rb.Mr();

		// We split this off into a separate table, and execute a query and an additional insert using it
		if (!(LRN.AK(customFieldName))) {

			try {
				oV xmlG = new oV();
			// The value is wrapped in an Item element so that several CustomField elements parse
			// as one document.
			xmlG.O("<Item>" + customFieldName + "</Item>");
			xmlG.B("/");

			int xCount = xmlG.B();
			for (int i = 1; i <= xCount; i++) {

				xmlG.B("/Item/CustomField[" + i + "]/Name");
				string xmlName = xmlG.R();

				// A custom field with no name is skipped; one with no value is written as an empty
				// value.
				if (!(LRN.AK(xmlName))) {
					tableMapping.SetAttr("customfield_name#", LRN.AY(xmlName));
				} else {
					continue;
				}

				xmlG.B("/Item/CustomField[" + i + "]/Value");
				string xmlValue = xmlG.R();

				if (LRN.AK(xmlValue)) {
					tableMapping.SetAttr("customfield_value#", "");
				} else {
					tableMapping.SetAttr("customfield_value#", LRN.AY(xmlValue));
				}

			}

			} catch (Exception ex) {
				throw new LAN("QBPOSOpsSendData", "CustomFields contains an invalid XML format.");
			}

		}


		oh xmlI = new oh();

		xmlI.T("QBPOS=True");
		xmlI.T("QBPOSVersion=" + LRN.AA(rb.MF("QBPOSVersion"), "11"));
		xmlI.T("QBPOSPractice=" + (LRN.X(rb.MF("QBPOSPractice"), false) ? "True" : "False"));
		xmlI.B(LRN.AA(rb.MF("QBPOSXMLVersion"), "1.0"));
		xmlI.l(LRN.AA(rb.MF("Conn"), ""));
		xmlI.s(this.v);
		xmlI.N(base.P);

		Lff enumer = coll.H();

		while (enumer.Mi()) {

			string tempKey = (string)enumer.ME();

			string finalKey = tempKey;
			// A "#" suffix lets the same field name be given more than once; only the text before
			// it is sent.
			if (finalKey.IndexOf('#') > 0) {
				finalKey = LVh.f(finalKey, 0, finalKey.IndexOf('#'));
			}

			xmlI.X(finalKey, coll.D(tempKey));

		}

		responseMsg = performOperation(xmlI, op);

		// Inserts, as we cannot write multiple DataExts
		if (tableMapping.GetAttrCount("customfield_name") > 0) {

			string listIDStr = "";
			oV xmlG = new oV();
			xmlG.O(responseMsg);
			// If the response has no ListID, the DataExt requests are sent with an empty ListID.
			if (xmlG.G("/[1]/ListID")) {
				xmlG.B("/[1]/ListID");
				listIDStr = xmlG.R();
			}

			for (int i = 0; i < tableMapping.GetAttrCount("customfield_name"); i++) {

				// The same request object is reset and rebuilt for each custom field.
				xmlI.B();

				xmlI.T("QBPOS=True");
				xmlI.T("QBPOSVersion=" + LRN.AA(rb.MF("QBPOSVersion"), "11"));
				xmlI.T("QBPOSPractice=" + (LRN.X(rb.MF("QBPOSPractice"), false) ? "True" : "False"));
				xmlI.B(LRN.AA(rb.MF("QBPOSXMLVersion"), "1.0"));
				xmlI.l(LRN.AA(rb.MF("Conn"), ""));
				xmlI.s("DataExt");
				xmlI.N("List");
				xmlI.X("OwnerID", ownerID);
				xmlI.X("DataExtName", tableMapping.GetAttr("customfield_name", i));
				xmlI.X("ListDataExtType", this.v);
				xmlI.X("ListObjRef", "<ListID>" + listIDStr + "</ListID>");
				xmlI.X("DataExtValue", tableMapping.GetAttr("customfield_value", i));

				// Each DataExt request uses the caller's Operation, so an UPDATE also updates each
				// custom field.
				performOperation(xmlI, op);

			}

		}

		// Finally set it all here.
		rb.nU("success", "true");
		rb.nU("responseXml", responseMsg);
		rb.My();

	}

	/// <summary>
	/// Runs INSERT, UPDATE or DELETE, matched by LVh.V, logs the request and response, and turns
	/// failures into LAN errors with the provider's error number when one was captured.
	/// </summary>
	private string performOperation(oh n, string o) {

		string listID = LRN.Ai(LRN.P(), (LRN.ccs));

		try {

			if (LVh.V(o, "INSERT")) {

				n.Y();
				l(LUK.R, e.MF("logfile"), n.k(), o);
				l(LUK.p, e.MF("logfile"), n.l(), o);
				return n.l();

			} else if (LVh.V(o, "UPDATE")) {

				n.R();
				l(LUK.R, e.MF("logfile"), n.k(), o);
				l(LUK.p, e.MF("logfile"), n.l(), o);
				return n.l();

			} else if (LVh.V(o, "DELETE")) {

				n.I();
				l(LUK.R, e.MF("logfile"), n.k(), o);
				l(LUK.p, e.MF("logfile"), n.l(), o);
				return n.l();

			} else {

				throw new LAN("QBPOSOpsSendData", "Invalid operation type specified.");

			}

		} catch (LAN ex) {

			this.hasError = true;
			l(LUK.R, e.MF("logfile"), n.k(), o);

			l(LUK.p, e.MF("logfile"), n.l(), o);

			if (errorResponse == null) {
				throw new LAN("QBPOSOpsSendData", ex.c());
			}

			if (LRN.AK(errorResponse.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"))) {
				throw new LAN("QBPOSOpsSendData", errorResponse.GetAttr("ErrorNumber") + ":" + errorResponse.GetAttr("Message"));
			}

			if (!(LRN.AK(errorResponse.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message")))) {
				throw new LAN("QBPOSOpsSendData", errorResponse.GetAttr("ErrorNumber") + ":" + errorResponse.GetAttr("Elements_DataContractBase_ValidationErrors_ValidationError_Message"));
			}

			throw new LAN("QBPOSOpsSendData", ex.c());

		} catch (Exception ex) {

			this.hasError = true;
			l(LUK.R, e.MF("logfile"), n.k(), o);
			throw new LAN("QBPOSOpsSendData", ex.Message);

		}

	}

	/// <summary>
	/// Rows that arrive after a failure are kept as the error response used by the next error
	/// message.
	/// </summary>
	public void Sg(LAt rb) {

		if (hasError) {
			errorResponse = rb.FZ();
		}

	}

	protected internal bool hasError = false;

	protected internal LEN errorResponse = null;

}
}
