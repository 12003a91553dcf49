using System;


namespace rqo240H {
/// <summary> Base component for the QuickBooks driver - will never be instantiated</summary>


internal abstract class QbxmlComponent:QbxmlSession {


   
    
   /// <summary>The last generated request</summary> 
    public System.String lastRequest;
    
    public System.String lastResponse;
    

    public bool IsRegionalVersion()
    {
        // This holds for every prefix that makes IsUkOrAustraliaVersion() true, and also for "CA".
        bool result = qbxmlVersion.StartsWith("CA", System.StringComparison.Ordinal) || qbxmlVersion.StartsWith("OZ", System.StringComparison.Ordinal) || qbxmlVersion.StartsWith("AU", System.StringComparison.Ordinal) || qbxmlVersion.StartsWith("UK", System.StringComparison.Ordinal);
        return  result?true:false;
    }
    public bool IsUkOrAustraliaVersion()
    {
        bool result = qbxmlVersion.StartsWith("OZ", System.StringComparison.Ordinal) || qbxmlVersion.StartsWith("AU", System.StringComparison.Ordinal) || qbxmlVersion.StartsWith("UK", System.StringComparison.Ordinal);
        return  result?true:false;
    }
    public bool IsExporting()
    {
        bool exporting = isExporting;
        return exporting;
    }
    
    
    
    /// <summary>Attribute names and values read from the imported document</summary>
    private ItemList         importNames;
    private ItemList         importValues;
    
    
   /// <summary> Names and values of response elements not matched to a field</summary>
    protected internal ItemList unmatchedNames;
    protected internal ItemList unmatchedValues;
    
    public ItemList customFieldNames;
    public ItemList customFieldValues;
    
    private ItemList appendAfterFields;
    
    private ItemList appendAfterValues;

    /// <summary>Database fields of the component</summary>
    protected internal QbField[] fields;
    protected internal int fieldCount;
    
    /// <summary>Global request mode - 0 => Synchronous , 1 => Async </summary>
    protected internal int requestMode;
    
    
    
    /// <summary>Comma separated list of elements to include in query responses</summary>
    protected internal System.String includeRetElements;
    
    
    /// <summary>QBXML Request/Response object</summary>
    public ExpandedXmlStreamParser responseParser = new ExpandedXmlStreamParser();
    
    /// <summary>Connection options; use passed XMLProlog?</summary>
    protected internal bool useXmlProlog = true;

    /// <summary>Connection options; auto-decode HTML characters?</summary>
    protected internal bool g = false;
    
    
    private bool isExporting = false;
    private bool isImporting = false;
    
    /// <summary>The sender name written to and read from exported documents.</summary>
    private System.String senderName = "";
    
    /// <summary>The sender address written to and read from exported documents.</summary>
    private System.String senderAddress = "";
    
    /// <summary> Global debug flag</summary>
    public static bool debug = false;
    
    /// <summary>Whether line items are forced to update.</summary>
    private bool forceLineItemUpdate = true;

    /// <summary>Initializes the new QbxmlComponent object</summary>
    /// <param name="parent">The parent component</param>
	internal QbxmlComponent(System.Object parent):base(parent)
	{
	    lastRequest = "";
	    lastResponse = "";
	    includeRetElements = "";
	    importNames = new ItemList();
	    importValues = new ItemList();
	    unmatchedNames = new ItemList();
	    unmatchedValues = new ItemList();
	    appendAfterFields = new ItemList();
	    appendAfterValues = new ItemList();
        responseParser.Reset();
	    requestMode = 0;
	}
    
    
    /// <summary>
    /// Gives the element name that GetAddStart(), GetAddEnd(), GetModStart(), GetModEnd(), IsObjectElement() and Export() wrap around the request body
    /// and the export content.
    /// </summary>
    internal abstract System.String GetObjectName();

    internal abstract System.String GetQueryStart();

   
    internal abstract System.String GetQueryEnd();

    internal abstract System.String GetDeleteStart();

   
    internal abstract System.String GetDeleteEnd();

    protected internal abstract void BuildFields();

	
    /// <summary>
    /// Opening tags for an add request. If GetObjectName() returns "X", the result is
    /// "&lt;XAddRq&gt;&lt;XAdd&gt;", and GetAddEnd() returns the matching "&lt;/XAdd&gt;&lt;/XAddRq&gt;".
    /// </summary>
    internal System.String GetAddStart()
    {
        System.String tag;
        System.String[] parts = new String[5];
        parts[0] = "<";
        parts[1] = GetObjectName();
        parts[2] = "AddRq><";
        parts[3] = GetObjectName();
        parts[4] = "Add>";
        tag = System.String.Concat(parts);
        return tag;
    }
    
    internal System.String GetAddEnd()
    {
        System.String tag;
        System.String[] parts = new String[5];
        parts[0] = "</";
        parts[1] = GetObjectName();
        parts[2] = "Add></";
        parts[3] = GetObjectName();
        parts[4] = "AddRq>";
        tag = System.String.Concat(parts);
        return tag;
    }

	/// <summary>
	/// Opening tags for a modify request. If GetObjectName() returns "X", the result is
	/// "&lt;XModRq&gt;&lt;XMod&gt;", and GetModEnd() gives the matching close.
	/// </summary>
	internal System.String GetModStart()
    {
        System.String tag;

        System.String[] parts = new String[5];
        parts[0] = "<";
        parts[1] = GetObjectName();
        parts[2] = "ModRq><";
        parts[3] = GetObjectName();
        parts[4] = "Mod>";
        tag = System.String.Concat(parts);
        return tag;
    }
    
    internal System.String GetModEnd()
    {
        System.String tag;
        System.String[] parts = new String[5];
        parts[0] = "</";
        parts[1] = GetObjectName();
        parts[2] = "Mod></";
        parts[3] = GetObjectName();
        parts[4] = "ModRq>";
        tag = System.String.Concat(parts);
        return tag;
    }
	
	/// <summary>
	/// Resolves a config name to a field index and a kind. An exact field name wins. Otherwise a
	/// "Name" or "Id" suffix is stripped and the base field is looked up, so "CustomerName" gives
	/// the field "Customer" with kind NameField. A negative index means no field was found.
	/// </summary>
	private FieldMatch FindField(System.String name)
	{
		int index = FindFieldIndex(name);
        int kind;
        FieldMatch result;
		if (index >= 0)
		{
			result = new FieldMatch(index, PlainField);
		}
		else
		{
			kind = PlainField;
            if (name.EndsWith("Name", System.StringComparison.Ordinal))
			{
				kind = NameField;
                index = FindFieldIndex(StringHelpers.Slice(name, 0, name.Length - 4));
			}
            else if (name.EndsWith("Id", System.StringComparison.Ordinal))
			{
				kind = IdField;
                index = FindFieldIndex(StringHelpers.Slice(name, 0, name.Length - 2));
			}
			result = new FieldMatch(index, kind);
		}
		return result;
	}
	
	protected internal int FindFieldIndex(System.String name)
	{
		int i = 0;
        while (i < fieldCount)
		{
			System.String fieldName = fields[i].oM();
            if (StringHelpers.EqualsIgnoreCase(fieldName, name))
			{
			    int found = i;
                return found;
			}
			i++;
		}
        // Callers test for index >= 0 and never for -1 exactly, so any negative value means "not
        // found".
        int notFound = -100;
        return notFound;
	}
	
	protected internal int IndexOfName(System.String[] names, System.String name, int count)
	{
		int found = - 1;
        int i = 0;
		while (i < count)
		{
			if (names[i].Equals(name))
			{
				found = i;
				// Setting i to count stops the loop, so the first matching name wins when names
				// repeat.
				i = count;
			}
			i++;
		}
	    int result = found;
        return result;
	}
	
	/// <summary>
	/// Copies the response value whose name matches the field's ZZ() name into the field. When
	/// markSet is true, as during import, the field is also flagged as user-set. Returns the
	/// matched position, or -1.
	/// </summary>
	protected internal int MatchField(QbField field, System.String[] names, System.String[] values, int count, bool markSet)
	{
        int index = IndexOfName(names, field.GetXmlName(), count);
        if (index != - 1)
		{
			field.SetText(values[index]);
            if (markSet && !field.HasValue())
			{
				field.SetModified(true);
			}
		}
		int result = index;
        return result;
	}
	
	/// <summary>
	/// Builds the request body for an operation from the fields in index order. The field order
	/// here becomes the element order in the XML.
	/// </summary>
	protected internal virtual System.String BuildRequestBody(int operation)
	{
		System.String request = "";
		int status;
		bool special = false;
		Xv(operation);
		int i = 0;
		while (i < fieldCount)
		{
			// Which fields take part depends on the connection mode, p() when base.y() holds and
			// b() otherwise. On an update (operation 1) in that mode, fields with oF() set are
			// left out.
			if (fields[i] != null && ((base.IsOnline() && fields[i].p()) || (!base.IsOnline() && fields[i].b()))
			    && !(operation == 1 && base.IsOnline() && fields[i].IsLocked()))
			{
			    status = fields[i].GetUsage(operation);
				// Status 3 hands the decision to the subclass through GetSpecialUsage(). Status 2 means the
				// field is not emitted, and status 0 means the field is required.
				special = status == 3;
				if (special)
				{
					status = GetSpecialUsage(i, operation);
				}
				if (status == 2 && fields[i].IsModified() && operation == 1)
				{
					ReportWarning(801, "User-set value of " + fields[i].oM() + ": " + fields[i].GetText() + " cannot be set for this operation. Ignoring.");
				}
				// Fields delegated through GetSpecialUsage() get their own message, so the two required-field
				// errors can be told apart.
				if (status == 0 && !fields[i].HasValue() && special)
				{
					throw new QbxmlException(201, "Field " + fields[i].oM() + " is required in this context.");
				}
				if (status == 0 && !fields[i].HasValue())
				{
					throw new QbxmlException(201, "Required field " + fields[i].oM() + " not specified.");
				}
				if (status != 2 && fields[i].IsIncluded(operation))
				{
					request += fields[i].e(operation);
				}
                // Raw text registered through "appendafter:<field>" goes straight after that
                // field's element, whether or not the field itself was written. It is matched by
                // the field's ZZ() name.
                int appendIndex = appendAfterFields.IndexOf(fields[i].GetXmlName());
				if (appendIndex != - 1)
				{
					request = System.String.Concat(request, appendAfterValues[appendIndex]);
				}
			}
            i++;
		}
		// Operations 7 and 8 are the export forms. Response elements that matched no field are
		// written back, so they survive an export and import round trip.
		if (operation == 7 || operation == 8)
		{
			i = 0;
			while (i < unmatchedNames.Count)
			{
				System.Object obj = request;
                request = System.String.Concat(obj, "<", unmatchedNames[i], ">");
				request = System.String.Concat(request, unmatchedValues[i]);
                obj = request;
                request = System.String.Concat(obj, "</", unmatchedNames[i], ">");
				i++;
			}
		}
		System.String result = request;
        return result;
	}
	
	/// <summary>
	/// Full request layout: prolog from p(), opening tags, body, closing tags, then the trailer
	/// from base.D(). StripMessageSet() later strips the message set wrapper by looking for that same trailer.
	/// </summary>
	protected internal virtual System.String BuildRequest(int operation, System.String start, System.String end)
	{
		System.String request;
        System.String[] parts = new String[5];
        parts[0] = GetRequestHeader();
        parts[1] = start;
        parts[2] = BuildRequestBody(operation);
        parts[3] = end;
        parts[4] = base.GetRequestFooter();
        request = System.String.Concat(parts);
        return request;
	}
	
	/// <summary>Checks whether this is an identifier field with a value or not.</summary>
	/// <returns> true if this is an identifier field with value set</returns>
	private bool HasIdValue()
	{
	    int i = 0;
		while (i < fieldCount)
		{
			if (fields[i] != null)
			{
                if (fields[i].oM().Equals("Id"))
				{
					if (fields[i].HasValue())
					{
					    bool found = true;
                        return found;
					}
				}
			}
            i++;
		}
        bool notFound = false;
        return notFound;
	}
	
	/// <summary>Creates the xml export document based on the set field values. If the primary key/id is 
    /// specified then the fields of an edit request are used.</summary>
	/// <returns> xml document</returns>
	public virtual System.String Export()
	{
		// IsExporting() reports this flag, so fields can see during BuildRequestBody() that the body is being built for
		// export.
		isExporting = true;
		// With an Id set, the export carries the edit fields (7). Without one it carries the add
		// fields (8).
		System.String body = BuildRequestBody(HasIdValue() ? 7 : 8);
		isExporting = false;
		
		System.String openTag = "<" + GetObjectName() + ">";
		System.String closeTag = "</" + GetObjectName() + ">";
		System.String content = "";
		
        if (!senderName.Equals(""))
		{
			content = content + "<SenderName>" + System.Security.SecurityElement.Escape(senderName) + "</SenderName>";
		}
        
        if (!senderAddress.Equals(""))
		{
			content = content + "<SenderAddress>" + System.Security.SecurityElement.Escape(senderAddress) + "</SenderAddress>";
		}
		
		content = content + openTag + body + closeTag;
        
        // The MIC covers only the content, meaning the sender elements and the object element, and
        // not the prolog or the root tag. Import() recomputes it over exactly this span, so the content
        // must not be changed after it is computed.
        int mic = MessageIntegrityCode.Compute(content);
        System.String document;

        document = "<?xml version=\"1.0\" ?>";
        document += "<AcctSync-Export Version=\"1.0.2" + "\" MIC=\"" + mic + "\">";
        document += content;
        document += "</AcctSync-Export>";
        
        System.String result = document;
        return result;
	}
	
	/// <summary>Launches a browser based client used for exporting.</summary>
	public void ExportToBrowser()
	{
		System.String export = Export();
        throw new QbxmlException(862, "There is no HTTP context.");
	}

	protected internal virtual bool IsObjectElement(System.String name)
	{
		bool matches = name.Equals(GetObjectName());
        return  matches?true:false;
	}
	
	/// <summary>Parses a response into the component.</summary>
	/// <param name="response">plain xml string or HTML encoded string
	/// </param>
	public virtual void ParseXml(System.String response)
	{
	    LoadResponse(response);
	}
	
	/// <summary>Imports an exported xml document into the component.</summary>
	/// <param name="document"></param>
	public virtual void Import(System.String document)
	{
        ItemList elements;
		try
		{
			// The previous import's attributes are dropped, even if this import fails.
			importNames = new ItemList();
			importValues = new ItemList();
			ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
            parser.Reset();
			parser.SetBuildDom(true);
			parser.Parse(document);
			parser.SelectPath("/AcctSync-Export");
			
            // The import parser uses the same HTML-decoding option as responses do.
            parser.repairEncoding = g;
			
			System.String version = "";
			System.String mic = "";
			
            int i = 0;
            while (i < parser.GetAttributeCount())
			{
				importNames.Add(parser.GetAttributeName(i));
				importValues.Add(parser.GetAttributeValue(i));
                if (parser.GetAttributeName(i).Equals("Version"))
				{
					version = parser.GetAttributeValue(i);
				}
                if (parser.GetAttributeName(i).Equals("MIC"))
				{
					mic = parser.GetAttributeValue(i);
				}
                i++;
			}
			
			int exportStart = document.IndexOf("<AcctSync-Export", System.StringComparison.Ordinal);
			// Searching from exportStart + 1 skips the root tag's own '<', so this finds the first
			// child element. The span from here to the closing root tag is what Export() hashed.
			int contentStart = document.IndexOf("<", exportStart + 1, System.StringComparison.Ordinal);
			int exportEnd = document.IndexOf("</AcctSync-Export>", System.StringComparison.Ordinal);
			
			// A missing root, a missing child or a closing tag ahead of the content all count as
			// malformed, before any hashing is done.
			if (exportStart == - 1 || contentStart == - 1 || exportEnd == - 1 || exportEnd < contentStart)
			{
				throw new QbxmlException(500, "Invalid data for import.");
			}
			System.String expectedMic = MessageIntegrityCode.Compute(StringHelpers.Slice(document, contentStart, exportEnd)).ToString();
			// The comparison is on strings, so a missing MIC attribute (an empty string) never
			// matches a computed value.
			if (!mic.Equals(expectedMic))
			{
				throw new QbxmlException(500, "Import: MIC does not match the document content.");
			}
			
			elements = parser.GetChildren();
			int objectCount = 0;
			i = 0;
			while (i < elements.Count)
			{
				ParsedElement element = (ParsedElement) elements[i];
				System.String elementName = element.GetName();
                if (elementName.Equals("SenderName"))
				{
					
					senderName = parser.GetRepairedText(element);
				}
				else if (elementName.Equals("SenderAddress"))
				{
					senderAddress = ExpandedXmlStreamParser.Decode(parser.GetContent(element));
				}
				else if (IsObjectElement(elementName))
				{
					objectCount++;
                    // A second object element ends the import with an error. By then the first
                    // object has already been loaded into the fields.
                    if (objectCount > 1)
					{
						throw new QbxmlException(500, "Can't import multiple objects at once.");
					}
					System.String objectXml = parser.GetOuterXml(element);
					isImporting = true;
					// Passing true marks every imported value as user-set, so a following add or
					// update sends it.
					ParseResponse(objectXml, true);
					isImporting = false;
				}
				else
				{
					throw new QbxmlException(500, "Import: Unrecognized element " + elementName + ".");
				}
				i++;
			}
		}
        catch (ComponentException ex)
		{
			isImporting = false;
			if (ex is QbxmlException)
			{
				throw ex;
			}
			throw new QbxmlException(500, "Invalid data for import.");
		}
	}
	
    /// <summary>
    /// Line items, line groups and custom field entries are handled elsewhere, so they are not kept
    /// as unmatched elements.
    /// </summary>
    private bool IsLineElement(System.String name)
	{
        bool result;
        if (name.IndexOf("LineRet", System.StringComparison.Ordinal) != - 1)
	               {
		               result = true;
	               }
	               else if (name.IndexOf("LineGroupRet", System.StringComparison.Ordinal) != - 1)
	               {
		               result = true;
	               }
	               else if (name.Equals("DataExtRet"))
	               {
		               result = true;
	               }
	               else
	               {
		               result = false;
	               }
		return result;
	}
    
	/// <summary>
	/// Adds one DataExtRet entry to the custom field lists customFieldNames and customFieldValues. It needs both a DataExtName
	/// and a DataExtValue element, and otherwise error 901 is raised.
	/// </summary>
	public void AddCustomFieldEntry(System.String dataExt)
	{
        int nameStart = dataExt.IndexOf("<DataExtName>", System.StringComparison.Ordinal);
        int nameEnd = - 1;
		if (nameStart != - 1)
		{
            nameEnd = dataExt.IndexOf("</DataExtName>", nameStart, System.StringComparison.Ordinal);
		}
        int valueStart = dataExt.IndexOf("<DataExtValue>", System.StringComparison.Ordinal);
        int valueEnd = - 1;
		if (valueStart != - 1)
		{
			valueEnd = dataExt.IndexOf("</DataExtValue>", valueStart, System.StringComparison.Ordinal);
		}
		if (nameEnd != - 1 && valueEnd != - 1)
		{
		    // 13 and 14 are the lengths of "<DataExtName>" and "<DataExtValue>", so only the inner
		    // text is taken before it is decoded.
		    System.String name = ExpandedXmlStreamParser.Decode(StringHelpers.Slice(dataExt, nameStart + 13, nameEnd));
            System.String value = ExpandedXmlStreamParser.Decode(StringHelpers.Slice(dataExt, valueStart + 14, valueEnd));
			customFieldNames.Add(name);
			customFieldValues.Add(value);
		}
		else
		{
			throw new QbxmlException(901, "Error in XML Parser: No elements available.");
		}
	}
	
	/// <summary>
	/// Spreads the children of the first response element over the fields. Anything that matches no
	/// field and is not a line element goes into unmatchedNames and unmatchedValues, and every DataExtRet is added to customFieldNames and
	/// customFieldValues.
	/// </summary>
	protected internal void ReadFields(ExpandedXmlStreamParser parser, bool importing)
	{
		parser.SelectPath("/[1]");
        ItemList elements = parser.GetChildren();
        int count = elements.Count;
        System.String[] names = new System.String[count];
        System.String[] values = new System.String[count];
        int i = 0;
        while (i < count)
		{
			ParsedElement element = (ParsedElement) elements[i];
			names[i] = element.GetName();
			if (element.GetChildCount() == 0)
			{
				values[i] = parser.GetRepairedText(element);
			}
			else
			{
				values[i] = parser.GetContent(element);
			}
            i = i + 1;
		}
        bool[] matched = new bool[count];
		// The unmatched-element and custom-field lists are rebuilt on every parse, so they
		// describe only the latest response.
		unmatchedNames = new ItemList();
		unmatchedValues = new ItemList();
		customFieldNames = new ItemList();
		customFieldValues = new ItemList();
		
        i = 0;
        while (i < count)
		{
			matched[i] = false;
            i = i + 1;
		}
        i = 0;
        while (i < fieldCount)
		{
			if (fields[i] != null)
			{
                int index = this.MatchField(fields[i], names, values, count, importing);
                if (index != - 1)
				{
					// If two fields share a ZZ() name, both mark the same element. An element is
					// counted as matched if any field took it.
					matched[index] = true;
				}
			}
            i = i + 1;
		}
        i = 0;
        while (i < count)
		{
			bool known = matched[i] ? true : IsLineElement(names[i]);
			if (!known)
			{
				unmatchedNames.Add(names[i]);
				unmatchedValues.Add(values[i]);
			}
            if (names[i].Equals("DataExtRet"))
			{
				this.AddCustomFieldEntry(values[i]);
			}
            i = i + 1;
		}
	}
	
	/// <summary>Parses other type elements encountered during a parse process</summary>
	/// <param name="parser"> element set returned so far by parser</param>
	protected internal virtual void ParseOtherElements(ExpandedXmlStreamParser parser)
	{
	}
	
	/// <summary>Parses through the xml response object, setting all component fields accordingly. Nested
	/// elements are handled via the ParseOtherElements override.</summary>
	/// <param name="response">String of xml to be parsed.</param>
	/// <param name="importing">True if the parsing is during an import operation.</param>
	protected internal virtual void ParseResponse(System.String response, bool importing)
	{
		ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
        parser.SetBuildDom(true);
        parser.Parse(response);
        parser.repairEncoding = g;
		this.ReadFields(parser, importing);
		ParseOtherElements(parser);
	}
	
	protected internal System.String CheckResponse(System.String response, int operation)
	{
        QbxmlException error = null;
		try
		{
            responseParser.Reset();
            responseParser.SetBuildDom(true);
            responseParser.Parse(response);

            // The sign-on response is checked only when U is not empty.
            if (!qboeFinalSessionTicket.Equals(""))
			{
				error = GetStatusError(responseParser, operation, "/" + GetXmlRootName() + "/SignonMsgsRs/SignonTicketRs");
			}
			if (error == null)
			{
                responseParser.SelectPath("/" + GetXmlRootName() + "/" + GetXmlRootName() + "MsgsRs");
                int count = responseParser.GetAttributeCount();
                int i = 0;
				while (i < count)
				{
                    // A messageSetStatusCode attribute on the message set is treated as a reused
                    // request Id.
                    if (responseParser.GetAttributeName(i).Equals("messageSetStatusCode"))
					{
						error = new QbxmlException(511, "The QBRequestId has been used previously for another request. Please use a different Id.");
					}
					i++;
				}
			}
			if (error == null)
			{
                responseParser.SelectPath("/" + GetXmlRootName() + "/" + GetXmlRootName() + "MsgsRs/[1]");
                // A non-numeric statusCode raises FormatException, which is reported as error 901
                // below.
                int statusCode = System.Int32.Parse(responseParser.GetAttributeValue("statusCode"));
				error = MapStatusCode(statusCode, ExpandedXmlStreamParser.Decode(responseParser.GetAttributeValue("statusMessage")), operation);
				if (error.GetCode() == 0)
				{
					System.String result = responseParser.GetContent();
                    return result;
				}
				// For codes that hM() accepts, the error becomes a warning through M() and "" is
				// returned, so SendAndParse() skips parsing the response.
				if (this.IsWarningCode(statusCode))
				{
					ReportWarning(statusCode, error.GetErrorMessage());
                    // continuable error
                    return "";
				}
			}
		}
		catch (System.FormatException )
		{
			throw new QbxmlException(901, "Failure to parse error code", response);
		}
		catch (ComponentException )
		{
			throw new QbxmlException(901, "Internal error in XML Parser (ParseForReturnedObject)", response);
		}
		if (error.GetCode() != 0)
		{
			throw error;
		}
		return "";
	}
	
	/// <summary>Sends the request to QuickBooks and parses the response.</summary>
	/// <param name="request">The request.</param>
	/// <param name="operation">The request type.</param>
	protected internal void SendAndParse(System.String request, int operation)
	{
        if (debug)
		{
			base.T("\n\n*** DEBUGGING INFO --- Outgoing To QB: \n" + request);
		}

        // When the prolog option is off, lastRequest records the request with its message set wrapper
        // stripped.
        lastRequest = request;

        if (!useXmlProlog)
		{
			lastRequest = StripMessageSet(lastRequest);
		}
		// In async mode nothing is sent and nothing is parsed. Only lastRequest is left set.
		if (requestMode == 1)
		{
			// Async
			return;
		}
		System.String response = SendRequest(request);
		if (debug)
		{
			base.T("\n\n*** DEBUGGING INFO --- Incoming From QB: \n" + response);
		}
		System.String result = CheckResponse(response, operation);
		// Fields are cleared after the status check and before the parse, so an error response
		// leaves the previous values untouched.
		Reset();
		lastResponse = result;
        // Only add (0), modify (1) and get (3) responses are parsed into fields. A delete response
        // is not.
        if ((operation == 3 || operation == 1 || operation == 0) && lastResponse.Length > 0)
		{
			ParseResponse(result, false);
		}
	}

	/// <summary>Sets up the <IncludeRetElement> section for conditional Query responses.</summary>
	protected internal System.String GetIncludeRetElements()
	{
        System.String elements;
        System.String[] list;
        int i;
        System.String result;
        // IncludeRetElement is used only from version 4.0 and only when the comma list includeRetElements is not
        // empty. Otherwise "" is returned.
        if (!base.IsVersionAtLeast("4.0") || ((ComponentBase)this).LengthOf(includeRetElements) == 0)
		{
			result = "";
		}
		else
		{
			elements = "";
            list = StringHelpers.SplitTrimmed(includeRetElements, ",");
			if (list != null)
			{
                i = 0;
				while (i < list.Length)
				{
					elements = elements + "<IncludeRetElement>" + list[i] + "</IncludeRetElement>";
                    i++;
				}
			}
			result = elements;
		}
		return result;
	}
	
	/// <summary>Strips the message set wrapper from the outgoing request.</summary>
	/// <returns> String</returns>
	/// <param name="request">String</param>
    protected internal System.String StripMessageSet(System.String request)
	{
        // Drops everything up to and including the ">" of the MsgsRq start tag, then cuts at the
        // base.D() trailer. Either step is skipped if its marker is missing.
        int index = request.IndexOf("<" + GetXmlRootName() + "MsgsRq", System.StringComparison.Ordinal);
		if (index != - 1)
		{
			index = request.IndexOf(">", index, System.StringComparison.Ordinal);
			if (index != - 1)
			{
				request = StringHelpers.SliceFrom(request, index + 1);
			}
		}
        index = request.IndexOf(base.GetRequestFooter(), System.StringComparison.Ordinal);
		if (index != - 1)
		{
			request = StringHelpers.Slice(request, 0, index);
		}
        System.String result = request;
        return result;
	}
	
	protected internal virtual System.String Xt(int index)
	{
		throw new QbxmlException(303, "Invalid field index " + index);
	}
	
	protected internal virtual void Xv(int operation)
	{
		
	}

	protected internal virtual int GetSpecialUsage(int index, int operation)
	{
		throw new QbxmlException(903, "Internal Error: Special usage for field " + index + " under operation " + operation + " should not exist");
	}

	protected internal virtual void vI(int index, int operation)
	{
		throw new QbxmlException(303, "Invalid field index " + index);
	}
	
	protected internal virtual void CheckUpdateSupported()
	{
		throw new QbxmlException(421, "Update is not supported for this component.");
	}

	/// <summary>Gets the request mode.</summary>
	public int GetRequestMode()
	{
		int mode = requestMode;
        return mode;
	}
	
	/// <summary>Sets the request mode.</summary>
	public void SetRequestMode(int mode)
	{
        // Only 0 (sync) and 1 (async) are accepted. requestMode is left unchanged on any other value.
        bool valid = mode == 1 || mode == 0;
		if (!valid)
		{
			throw new QbxmlException(832, "Invalid request mode.");
		}
		requestMode = mode;
	}
	
	/// <summary>Any component, on every request, generates a QB xml request. This is stored in
	/// this read only property.</summary>
	public System.String GetLastRequest()
	{
		System.String request = this.lastRequest;
		return request;
	}
	
	/// <summary>Any component, on every request, gets a response from before a parse
	/// of that response takes place. This is stored in this readonly property.</summary>
	public System.String GetLastResponse()
	{
		System.String response = lastResponse;
		return response;
	}

	/// <summary>
	/// Parses a response handed in from outside. A full envelope containing "&lt;" + unmatchedValues() + "&gt;"
	/// is first checked and unwrapped by CheckResponse(). An empty result leaves the fields cleared.
	/// </summary>
	public virtual void LoadResponse(System.String response)
	{
		Reset();
		if (response.IndexOf("<" + GetXmlRootName() + ">", System.StringComparison.Ordinal) != - 1)
		{
			response = CheckResponse(response, 0);
		}
		lastResponse = response;
        bool empty = response.Equals("");
		if (!empty)
		{
			ParseResponse(response, false);
		}
	}
	
	/// <summary>Ensures QBXMLOnline has been opened explicitly</summary>
	private void EnsureConnectionOpened()
	{
        // The check is skipped in async mode, and when base.y() is false. Otherwise U must be
        // non-empty.
        bool ready = requestMode == 1;
        if (ready)
        {
            return;
        }

        ready = !(base.IsOnline()) || qboeFinalSessionTicket.Length != 0;
        if (ready)
        {
            return;
        }

        throw new QbxmlException(821, "You must first explicitly open the connection to use QuickBooks Online.");
	}
	
	/// <summary>Sends an add request built from the set field values and
	/// parses the response into the fields.</summary>
	public virtual void Add()
	{
        EnsureConnectionOpened();
        System.String request = BuildRequest(0, GetAddStart(), GetAddEnd());
		SendAndParse(request, 0);
	}
	
	/// <summary>Sends an update request built from the set field values.</summary>
	public virtual void Update()
	{
        EnsureConnectionOpened();
	    // CheckUpdateSupported() raises error 421 unless a subclass overrides it, so components without update
	    // support stop here before a request is built.
	    RebuildFromConnectionString(false);
        CheckUpdateSupported();
        System.String request = BuildRequest(1, GetModStart(), GetModEnd());
		SendAndParse(request, 1);
	}
	
	/// <summary>Sends a delete request.</summary>
	public void WG()
	{
        EnsureConnectionOpened();
        System.String request = BuildRequest(5, GetDeleteStart(), GetDeleteEnd());
		SendAndParse(request, 5);
	}

	/// <summary>Gets the object with the given Id.</summary>
	/// <param name="id">The Id of the object</param>
	public virtual void Get(System.String id)
	{
        EnsureConnectionOpened();
		// Ids are trimmed, and an Id that is blank after trimming is rejected.
		id = id.Trim();
		if (id.Equals(""))
		{
			throw new QbxmlException(110, "An Id must be specified to Get.");
		}
        System.String[] parts = new System.String[5];
        parts[0] = GetRequestHeader(3);
        parts[1] = GetQueryStart();
        parts[2] = id;
        parts[3] = GetQueryEnd();
        parts[4] = base.GetRequestFooter();
        System.String request = System.String.Concat(parts);
		SendAndParse(request, 3);
	}
	
	/// <summary>
	/// By default no "Object.Field[index]" special field exists. Subclasses override this and SetIndexedSpecialField().
	/// </summary>
	internal virtual System.String GetIndexedSpecialField(System.String objectName, System.String fieldName, int index)
	{
		int code = 401;
        System.Object[] parts = new Object[7];
        parts[0] = "The field does not exist: ";
        parts[1] = objectName;
        parts[2] = ".";
        parts[3] = fieldName;
        parts[4] = "[";
        parts[5] = index;
        parts[6] = "]";
        throw new QbxmlException(code, System.String.Concat(parts));
	}

	internal virtual void SetIndexedSpecialField(System.String objectName, System.String fieldName, System.String value, int index)
	{
		int code = 401;
        System.Object[] parts = new Object[7];
        parts[0] = "The field does not exist: ";
        parts[1] = objectName;
        parts[2] = ".";
        parts[3] = fieldName;
        parts[4] = "[";
        parts[5] = index;
        parts[6] = "]";
        throw new QbxmlException(code, System.String.Concat(parts));
	}
	
	private void SetSpecialField(ConfigLine setting)
	{
        System.String objectName, fieldName, name, value;
        int index = - 1;
		name = setting.GetName();
        value = setting.GetValue();

		try
		{
		    // The name has the form "Object.Field". Any failure while splitting it becomes error
		    // 112.
		    int dot = name.IndexOf(".", System.StringComparison.Ordinal);
            index = setting.GetIndex();
			if (dot == - 1)
			{
				throw new QbxmlException(112, "Incorrect special field syntax.");
			}
            objectName = StringHelpers.Slice(name, 0, dot);
            fieldName = StringHelpers.SliceFrom(name, dot + 1);
            // A "Name" suffix sends the value wrapped in FullName, and an "Id" suffix wraps it in
            // ListID. In both cases the suffix is stripped from the field name.
            if (fieldName.EndsWith("Name", System.StringComparison.Ordinal))
			{
				fieldName = StringHelpers.Slice(fieldName, 0, fieldName.Length - 4);
				value = "<FullName>" + value + "</FullName>";
			}
            else if (fieldName.EndsWith("Id", System.StringComparison.Ordinal))
			{
				fieldName = StringHelpers.Slice(fieldName, 0, fieldName.Length - 2);
				value = "<ListID>" + value + "</ListID>";
			}
		}
        catch (System.Exception )
		{
			throw new QbxmlException(112, "Incorrect special field syntax.");
		}

		SetIndexedSpecialField(objectName, fieldName, value, index);
	}

	private System.String GetSpecialField(ConfigLine setting)
	{
		System.String objectName, fieldName, name;
        int index = - 1;
		name = setting.GetName();

		int dot;
		System.String suffix, value;
        ReferenceField reference;
        System.String result;
		try
		{
            dot = name.IndexOf(".", System.StringComparison.Ordinal);
            index = setting.GetIndex();
            if (dot == - 1)
			{
				throw new QbxmlException(112, "Incorrect special field syntax.");
			}
            objectName = StringHelpers.Slice(name, 0, dot);
            fieldName = StringHelpers.SliceFrom(name, dot + 1);
			suffix = "";
            if (fieldName.EndsWith("Name", System.StringComparison.Ordinal))
			{
				fieldName = StringHelpers.Slice(fieldName, 0, fieldName.Length - 4);
				suffix = "Name";
			}
            else if (fieldName.EndsWith("Id", System.StringComparison.Ordinal) && !fieldName.Equals("TransactionId") && !fieldName.Equals("LineId"))
			{
				fieldName = StringHelpers.Slice(fieldName, 0, fieldName.Length - 2);
				suffix = "Id";
			}
			value = GetIndexedSpecialField(objectName, fieldName, index);
			if (suffix.Equals(""))
			{
				result = value;
                return result;
			}
			// The raw reference XML is loaded into a temporary ReferenceField, and A() or F() then picks out
			// the requested part.
			reference = new ReferenceField(null, "", "", "", 0, 0, 2);
			reference.SetText(value);
            if (suffix.Equals("Name"))
			{
				result = reference.GetFullName();
                return result;
			}
			result = reference.GetListId();
		}
		catch (System.Exception ex)
		{
			// Errors already raised as ComponentException (including QbxmlException) are passed on. Anything else becomes
			// error 112.
			if (ex is ComponentException)
			{
				throw;
			}
			throw new QbxmlException(112, "Incorrect special field syntax.");
		}
		return result;
	}

	/// <summary>
	/// Writes one custom field through a separate DataExt request. A custom field not yet cached is
	/// added, and a cached one is modified. The object's Id must already be set.
	/// </summary>
	public void SetCustomField(System.String name, System.String value)
	{
	    System.String existing;
        DataExt customField;
        ConfigLine idSetting;
        System.String id;
        int position;
        if (!base.IsVersionAtLeast("3.0"))
		{
			throw new QbxmlException(752, "Setting custom fields requires that QBXMLVersion be at least 3.0.");
		}
		existing = GetCustomField(name);
		
        customField = new DataExt(((ComponentBase)this).ownerObject);
        customField.SetDebugTrace(GetDebugTrace());
		customField.events = events;
		customField.SetDataExtName(name);
		customField.J(value);
		if (this is QbListEntity)
		{
		    customField.T(1);
		}
		else if (this is TransactionBase)
		{
		    customField.T(2);
		}
        customField.p(GetObjectName());
		customField.acceptedServerCert = acceptedServerCert;
		idSetting = new ConfigLine("Id"); // no validation
		id = Config(idSetting);
        if (id == null || id.Equals(""))
		{
			throw new QbxmlException(- 1, "You must retreive this object from QuickBooks before setting custom fields.");
		}
		customField.u(id);
		customField.SetConnectionString(GetConnectionString());
		customField.SetQbxmlVersion(GetQbxmlVersion());
		// A custom field that does not exist yet, set to an empty value, sends no request and
		// leaves the cache as it is.
		if (existing.Equals(""))
		{
		    if (value.Equals(""))
			{
				return;
			}
			customField.Add();
		}
		else
		{
			customField.Update();
		}
		if (customFieldNames == null || customFieldValues == null)
		{
			customFieldNames = new ItemList();
			customFieldValues = new ItemList();
		}
		position = customFieldNames.IndexOf(name);
		if (position == - 1)
		{
			customFieldNames.Add(name);
			customFieldValues.Add(value);
		}
		else
		{
		    // An empty value removes the cached entry, so GetCustomField() then returns "" for it.
		    if (!value.Equals(""))
			{
				customFieldValues.SetAt(value, position);
			}
			else
			{
				customFieldNames.RemoveAt(position);
				customFieldValues.RemoveAt(position);
			}
		}
	}

	/// <summary>
	/// Custom field names are compared case-insensitively with the invariant culture. Both an
	/// unknown name and a null list give "".
	/// </summary>
	public System.String GetCustomField(System.String name)
	{
	    System.String result;
        if (customFieldNames == null)
		{
			result = "";
		}
		else
		{
		    int i;
            System.String customName;
            i = 0;
            while (i < customFieldNames.Count)
			{
                customName = (System.String) customFieldNames[i];
                if (customName.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
				{
                    result = (System.String) customFieldValues[i];
				    return result;
				}
				i++;
			}
			result = "";
		}
        return result;
	}

	public override void SetSpecialField(System.String name, System.String value)
	{
		
	}

	public override System.String GetSpecialField(System.String name)
	{
	    System.String result = "";
        return  result;
	}
	
	public virtual void Reset()
	{
		this.BuildFields();
		unmatchedNames = new ItemList();
        unmatchedValues = new ItemList();
        appendAfterFields = new ItemList();
        appendAfterValues = new ItemList();
		messageSetCounter = 0;
        RenewMessageSetId();
        return;
	}

    /// <summary>
    /// Config dispatcher. A dotted name is a special field, named settings come next, and any other
    /// name is a field, optionally with the "ro-" prefix. setting.A() means a read.
    /// </summary>
    protected internal override System.String Config(ConfigLine setting)
    {
        bool writable = true;
        System.String importName;
        
        int i;
        System.String appendField, fieldName;
        FieldMatch field;
        ReferenceField specialField;
        System.Exception error;
        System.String customValue;
        int position;
        System.String message, result;
        if (setting.GetName().IndexOf('.') != - 1)
        {
            if (!setting.IsRead())
            {
                SetSpecialField(setting);
            }
            else
            {
                result = GetSpecialField(setting);
                return result;
            }
            return "";
        }
        if (setting.IsNamed("FullRequest") || setting.IsNamed("IncludeXMLProlog"))
        {
            if (!setting.IsRead())
            {
                useXmlProlog = setting.GetBool();
            }
            else
            {
                // Concatenating a bool gives "True" or "False".
                result = System.String.Concat(new System.Object[] { useXmlProlog });
                return result;
            }
            return "";
        }
        if (setting.IsNamed("xpath"))
        {
            if (!setting.IsRead())
            {
                SelectPath(setting.GetValue());
            }
            else
            {
                result = GetCurrentPath();
                return result;
            }
            return "";
        }
        if (setting.IsNamed("HasXPath"))
        {
            result = PathExists(setting.GetValue()) ? "True" : "False";
            return result;
        }
        if (setting.IsNamed("XChildren"))
        {
            if (setting.IsRead())
            {
                result = System.String.Concat(new System.Object[] { GetChildCount() });
                return result;
            }
        }
        else if (setting.IsNamed("XElement"))
        {
            if (setting.IsRead())
            {
                result = GetElementName();
                return result;
            }
        }
        else if (setting.IsNamed("XText"))
        {
            if (setting.IsRead())
            {
                result = GetElementText();
                return result;
            }
        }
        else if (setting.IsNamed("Get"))
        {
            if (setting.IsRead())
            {
                result = "";
                return result;
            }
            result = BuildGetRequest(setting.GetValue());
            return result;
        }
        else if (setting.IsNamed("sendername"))
        {
            if (!setting.IsRead())
            {
                senderName = setting.GetValue();
            }
            else
            {
                result = senderName;
                return result;
            }
            return "";
        }
        else if (setting.IsNamed("senderaddress"))
        {
            if (!setting.IsRead())
            {
                senderAddress = setting.GetValue();
            }
            else
            {
                result = senderAddress;
                return result;
            }
            return "";
        }
        else if (setting.IsNamed("sendrawxml"))
        {
            if (setting.IsRead())
            {
                throw new ComponentException(401, "SendRawXML is a write-only configuration setting.");
            }
            result = SendToQuickBooks(setting.GetValue().Trim(), 0);
            return result;
        }
        else if (setting.IsNamed("sendauthorize") && setting.IsRead())
        {
            result = SendToQuickBooks(".", 105);
            return result;
        }
        else if (setting.IsNamed("QBFileStatus") && setting.IsRead())
        {
            result = SendToQuickBooks(".", 106);
            return result;
        }
        else if (setting.IsNamed("AutoDecode"))
        {
            if (setting.IsRead())
            {
                result = System.String.Concat(new System.Object[] { g });
                return result;
            }
            g = setting.GetBool();
            return "";
        }
        else if (setting.GetName().StartsWith("import-", System.StringComparison.Ordinal) && setting.IsRead())
        {
            // 7 is the length of "import-". The rest is matched exactly against the root attribute
            // names from the last import.
            importName = StringHelpers.SliceFrom(setting.GetName(), 7);
            i = 0;
            while (i < importNames.Count)
            {
                if (importName.Equals(importNames[i]))
                {
                    break;
                }
                i++;
            }
            if (i >= importNames.Count)
            {
                throw new QbxmlException(401, setting.GetName() + " may not be accessed by a Config query");
            }
            result = (System.String)importValues[i];
            return result;
        }
        else if (setting.IsNamed("acctsync-import") && !setting.IsRead())
        {
            Import(setting.GetValue());
            return "";
        }
        else if (setting.IsNamed("AXMImport") && !setting.IsRead())
        {
            Import(setting.GetValue());
            return "";
        }
        else if (setting.IsNamed("AXMExport"))
        {
            result = Export();
            return result;
        }
        else if (setting.IsNamed("WebExport"))
        {
            ExportToBrowser();
            return "";
        }
        else if (setting.IsNamed("forcelineitemupdate"))
        {
            if (!setting.IsRead())
            {
                forceLineItemUpdate = setting.GetBool();
            }
            else
            {
                result = forceLineItemUpdate ? "True" : "False";
                return result;
            }
            return "";
        }
        else if (setting.GetName().ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith("appendafter:", System.StringComparison.Ordinal))
        {
            if (!setting.IsRead())
            {
                // 12 is the length of "appendafter:". The prefix is matched case-insensitively and
                // the field name is trimmed. Reset() clears these entries after every response.
                appendField = StringHelpers.SliceFrom(setting.GetName(), 12).Trim();
                appendAfterFields.Add(appendField);
                appendAfterValues.Add(setting.GetValue());
                return "";
            }
        }
        else if (setting.IsNamed("IncludeRetElements"))
        {
            if (setting.IsRead())
            {
                result = includeRetElements;
                return result;
            }
            includeRetElements = setting.GetValue();
            return "";
        }
        else
        {
            // The "ro-" prefix lets a read-only field be written. 3 is the length of the prefix.
            if (setting.GetName().StartsWith("ro-", System.StringComparison.Ordinal))
            {
                fieldName = StringHelpers.SliceFrom(setting.GetName(), 3);
                writable = false;
            }
            else
            {
                fieldName = setting.GetName();
            }
            fieldName.Trim();
            field = FindField(fieldName);
            if (setting.IsRead())
            {
                if (field.index >= 0)
                {
                    // SetCustomField() == 1 marks a write-only field, and SetCustomField() == 0 marks a read-only field.
                    if (fields[field.index].J() == 1)
                    {
                        throw new QbxmlException(403, "Read access attempted of write only field " + fieldName);
                    }
                    if (field.kind == PlainField)
                    {
                        result = fields[field.index].GetText();
                        return result;
                    }
                    try
                    {
                        specialField = (ReferenceField)fields[field.index];
                    }
                    catch (System.Exception ex)
                    {
                        error = ex;
                        throw new QbxmlException(999, "Error parsing config name.");
                    }
                    if (field.kind == IdField)
                    {
                        result = specialField.GetListId();
                        return result;
                    }
                    result = specialField.GetFullName();
                    return result;
                }
                // Unknown names are read from custom fields, then from unmatched response
                // elements, then from the base class. A custom value of "" falls through to the
                // next source.
                customValue = GetCustomField(setting.GetName());
                if (!customValue.Equals(""))
                {
                    result = customValue;
                    return result;
                }
                position = unmatchedNames.IndexOf(setting.GetName());
                if (position != - 1)
                {
                    result = (System.String)unmatchedValues[position];
                    return result;
                }
                result = base.Config(setting);
                return result;
            }
            if (field.index >= 0)
            {
                if (fields[field.index].J() == 0 && writable)
                {
                    message = "Write access attempted of read only field " + fieldName;
                    throw new QbxmlException(402, message);
                }
                // The field is flagged as user-set before the value is stored, so BuildRequestBody() treats it
                // as specified.
                fields[field.index].SetModified(true);
                if (field.kind == PlainField)
                {
                    fields[field.index].SetText(setting.GetValue());
                }
                else 
                {
                    try
                    {
                        specialField = (ReferenceField)fields[field.index];
                    }
                    catch (System.Exception ex)
                    {
                        error = ex;
                        throw new QbxmlException(999, "Error parsing special field name.");
                    }
                    if (field.kind == IdField)
                    {
                        specialField.SetListId(setting.GetValue());
                    }
                    else if (field.kind == NameField)
                    {
                        specialField.SetFullName(setting.GetValue());
                    }
                }
                result = "";
                return result;
            }
            result = base.Config(setting);
            return result;
        }
        return "";
    }

    /// <summary>
    /// Builds the get request string for an Id without sending it. The prolog and trailer are added
    /// only when useXmlProlog is true.
    /// </summary>
    public System.String BuildGetRequest(System.String id)
    {
        id = id.Trim();
        if (id.Equals(""))
        {
            throw new QbxmlException(110, "An Id must be specified to Get.");
        }

        System.String request;
        if (useXmlProlog)
        {
            System.String[] parts = new System.String[5];
            parts[0] = GetRequestHeader(3);
            parts[1] = GetQueryStart();
            parts[2] = id;
            parts[3] = GetQueryEnd();
            parts[4] = base.GetRequestFooter();
            request = System.String.Concat(parts);
        }
        else
        {
            request = GetQueryStart() + id + GetQueryEnd();
        }
        return request;
    }

    public void SelectPath(System.String xpath)
    {
        responseParser.SelectPath(xpath);
        return;
    }

    public System.String GetCurrentPath()
    {
        System.String xpath = responseParser.GetCurrentPath();
        return xpath;
    }

    public int GetChildCount()
    {
        int children = responseParser.GetChildCount();
        return children;
    }

    public System.String GetElementName()
    {
        System.String element = responseParser.GetElementName();
        return element;
    }

    public System.String GetElementText()
    {
        System.String text = responseParser.GetElementText();
        return text;
    }

    public bool PathExists(System.String xpath)
    {
        bool exists = responseParser.PathExists(xpath);
        return exists;
    }

    public void Wl(System.String name)
    {
        bool valid = StringHelpers.IsNullOrEmpty(name);
        if (!valid)
        {
            throw new ComponentException(702, "Not yet implemented.");
        }
        return;
    }

    public void WG(System.String name)
    {
        bool valid = StringHelpers.IsNullOrEmpty(name);
        if (!valid)
        {
            throw new ComponentException(702, "Not yet implemented.");
        }
        return;
    }
    /// <summary>
    /// Field reference kinds from FindField(): the field itself, its Id part, or its Name part.
    /// </summary>
    private static int PlainField = 0, IdField = 1, NameField = 2;
	// class QbxmlComponent
}
}
