/*
 * Builds, sends and reads request messages for one kind of entity, on top of the session base
 * class. Subclasses supply the entity name and tags and fill Fields. BuildRequestBody turns those
 * fields into XML, and BuildEnvelope wraps it. SendRequest stores the result in OutgoingXml and
 * sends it unless Mode is 1; ParseReturnedObject then checks the reply's status, and
 * ApplyResponseXml loads the returned values back into Fields. Reply elements that no field claims
 * are kept in ResponseNames/ResponseValues, and custom-data pairs in DataExtNames/DataExtValues;
 * each parse rebuilds these lists. ReadProperty routes named settings to these fields, to
 * checksummed export and import, and to the Builder's last parsed reply.
 */
using System;

namespace App.Networking {
    internal abstract class QbRequestProcessor : QbSession {
        /// <summary>
        /// Starts with encoded requests, no sender name or address, empty append-after lists and
        /// Mode 0, so requests are actually sent. State carries three pieces of shared state:
        /// Prefix holds the sender name, IsDone is set only while an import is being applied, and
        /// Items holds the append-after field names that pair by position with AppendAfterValues.
        /// </summary>
        internal QbRequestProcessor(object owner) : base(owner) {
            State = new StringPool.PoolCursor();
            Builder = new XmlText();
            EncodeRequests = true;
            AutoDecode = false;
            IsExporting = false;
            bool importing = false;
            State.IsDone = importing;
            string senderName = "";
            State.Prefix = senderName;
            this.SenderAddress = "";
            ForceLineItemUpdate = true;
            OutgoingXml = "";
            Response = "";
            IncludeRetElements = "";
            ImportAttributeNames = new StringList();
            ImportAttributeValues = new StringList();
            this.ResponseNames = new StringList();
            ResponseValues = new StringList();
            var appendAfterNames = new StringList();
            State.Items = appendAfterNames;
            AppendAfterValues = new StringList();
            Builder.ResetNodeState();
            Mode = 0;
        }

        /// <summary>
        /// Parser that ParseReturnedObject reloads with each reply. The xpath, HasXPath, XChildren,
        /// XElement and XText settings navigate whatever it last loaded.
        /// </summary>
        public XmlText Builder;
        /// <summary>
        /// Last request text handed to SendRequest; when EncodeRequests is false it holds only the
        /// inner request, without the outer wrapper.
        /// </summary>
        public string OutgoingXml;
        /// <summary>
        /// Object XML taken from the last reply, or an empty string when the reply was an ignored
        /// warning.
        /// </summary>
        public string Response;
        /// <summary>
        /// Root attribute names and values from the last import, paired by position; ReadProperty
        /// serves them through "import-" settings.
        /// </summary>
        StringList ImportAttributeNames;
        StringList ImportAttributeValues;
        /// <summary>
        /// Reply elements that matched no field and are not line or custom-data elements.
        /// BuildRequestBody echoes them back for operations 7 and 8.
        /// </summary>
        protected internal StringList ResponseNames;
        protected internal StringList ResponseValues;
        /// <summary>
        /// Custom-data name/value pairs from the last parsed reply. They stay null until
        /// ReadResponseFields first runs.
        /// </summary>
        public StringList DataExtNames;
        public StringList DataExtValues;
        /// <summary>
        /// Raw XML fragments inserted after the field whose display name sits at the same index in
        /// State.Items.
        /// </summary>
        private StringList AppendAfterValues;
        /// <summary>
        /// The three kinds are stored in IndexRange.End by ResolveField: 0 is the field itself, 1
        /// is reached through an "Id" suffix, 2 through a "Name" suffix.
        /// </summary>
        private static int FieldKindValue = 0;
        private static int FieldKindId = 1;
        private static int FieldKindName = 2;
        protected internal ListItemBase[] Fields;
        /// <summary>
        /// Only the first FieldCount entries of Fields are scanned; null entries are skipped by the
        /// body, export and response loops.
        /// </summary>
        protected internal int FieldCount;
        /// <summary>
        /// When Mode is 1, SendRequest stops after setting OutgoingXml and EnsureConnection skips
        /// its ticket check.
        /// </summary>
        protected internal int Mode;
        protected internal bool EncodeRequests;
        protected internal string IncludeRetElements;
        protected internal  bool AutoDecode;
        /// <summary>
        /// True only while BuildExportXml builds its body; UsesManagedSecurity reports it.
        /// </summary>
        bool IsExporting;
        string SenderAddress;
        bool ForceLineItemUpdate;
        internal string ObjectName;
        internal StringList ExtraValues;
        internal bool IsEnabled2;
        StringPool.PoolCursor State;
        public static bool DebugLogging = false;
        internal abstract string EntityName ();
        internal abstract string IdOpenTag ();
        internal abstract string IdCloseTag ();
        internal abstract string QueryTag ();
        internal abstract string ModifyTag ();
        protected internal abstract void ResetState3 ();
        /// <summary>
        /// Opening tags of an Add request. For entity "X" this returns
        /// "&lt;XAddRq&gt;&lt;XAdd&gt;", and BuildAddRequestEnd returns the matching close tags.
        /// </summary>
        internal string ParseConnectionString() {
            return "<" + EntityName() + "AddRq><" + EntityName() + "Add>";
        }
        internal string BuildAddRequestEnd() {
            return "</" + EntityName() + "Add></" + EntityName() + "AddRq>";
        }
        /// <summary>
        /// Opening and closing tags of a Mod request, used by Modify. Calls written as
        /// base.GetAbsoluteTimeout() reach the session's method, not this one.
        /// </summary>
        internal string GetConfigFlags() {
            return "<" + EntityName() + "ModRq><" + EntityName() + "Mod>";
        }
        internal string GetAbsoluteTimeout() {
            return "</" + EntityName() + "Mod></" + EntityName() + "ModRq>";
        }
        /// <summary>
        /// Both checks look at prefixes of Version; every prefix that GetRecordToFile accepts is
        /// also accepted here, while "CA" is accepted only here.
        /// </summary>
        public  bool HasFlags() {
            return Version.StartsWith("CA") ||Version.StartsWith("OZ") || Version.StartsWith("AU") || Version.StartsWith("UK");
        }
        public  bool GetRecordToFile() {
            return Version.StartsWith("OZ") || Version.StartsWith("AU") || Version.StartsWith("UK");
        }
        public bool UsesManagedSecurity() {
            return IsExporting;
        }

        /// <summary>
        /// Resolves a setting name to a field index and kind. An exact field match wins with kind
        /// 0. Otherwise a name ending in "Name" is retried with length minus 4 (kind 2), or one
        /// ending in "Id" with length minus 2 (kind 1). A failed lookup leaves the index at -100,
        /// so callers test Start &lt; 0.
        /// </summary>
        private IndexRange ResolveField(string name) {
            int index = FindFieldIndex(name);
            int kind;

            if (index >= 0) {
                return new IndexRange(index, FieldKindValue);
            }

            kind = FieldKindValue;

            if (name.EndsWith("Name")) {
                kind = FieldKindName;

                index = FindFieldIndex(StringUtil.X(name, 0, name.Length - 4));
            } else {
                if (name.EndsWith("Id")) {
                    kind = FieldKindId;

                    index = FindFieldIndex(StringUtil.X(name, 0, name.Length - 2));
                }
            }

            return new IndexRange(index, kind);
        }

        /// <summary>
        /// Linear scan comparing each field identifier to name with StringUtil.Js; returns -100,
        /// not -1, when nothing matches.
        /// </summary>
        protected internal int FindFieldIndex(string name) {
            int index = 0;

            for (; index < FieldCount; index++) {
                if (StringUtil.Js(Fields[index].GetIdentifier(), name)) {
                    return index;
                }
            }

            return -100;
        }

        /// <summary>
        /// Returns the first exact match among the first count names, or -1. Setting i to count
        /// ends the loop after the first hit.
        /// </summary>
        protected internal int FindNameIndex(string[] names, string name, int count) {
            int found = -1;

            for (var i = 0; i < count; i++) {
                if (names[i].Equals(name)) {
                    found = i;

                    i = count;
                }
            }

            return found;
        }

        /// <summary>
        /// Copies a reply value into a field whose display name matches a reply element, and
        /// returns that element's index so the caller can mark it as consumed. With markDirty, used
        /// by import, the field is flagged dirty unless it already reports changes, so a later
        /// request sends it.
        /// </summary>
        protected internal int ApplyResponseField(ListItemBase field, string[] names, string[] values, int count, bool markDirty) {
            int index = FindNameIndex(names, field.GetDisplayName(), count);

            if (index != -1) {
                field.ParseXml(values[index]);

                if (markDirty && !field.HasChanges()) {
                    field.SetDirty(true);
                }
            }

            return index;
        }

        /// <summary>
        /// Emits one XML fragment per eligible field in Fields order. When the session's
        /// GetRecordToFile is true, locked fields are skipped; otherwise active fields are skipped;
        /// suppressed fields are also skipped for operation 1 in the first case. SetFlags runs
        /// first so an override can adjust fields before they are read.
        /// </summary>
        protected internal virtual string BuildRequestBody(int operation) {
            string body = "";
            int usage, appendIndex;
            bool special = false;
            this.SetFlags(operation);

            for (var i = 0; i < FieldCount; i++) {
                if (Fields[i] != null && !((base.GetRecordToFile() && Fields[i].IsLocked()) || (!base.GetRecordToFile() && Fields[i].IsActive()))
                    && !(operation == 1 && base.GetRecordToFile() && Fields[i].IsSuppressed())) {
                    // Usage codes from ResolveMode: 0 means required, 2 means not sendable for
                    // this operation, and 3 is resolved through ThrowSpecialUsage, whose base
                    // version throws 903. Any other value is emitted without a check.
                    usage = Fields[i].ResolveMode(operation);
                    special = usage == 3;

                    if (special) {
                        usage = ThrowSpecialUsage(i, operation);
                    }

                    // A dirty field that cannot be sent under operation 1 only raises warning 801
                    // and is left out; it does not stop the request.
                    if (usage == 2 && Fields[i].IsDirty() && operation == 1) {
                        RaiseWarning(801, "User-set value of " + Fields[i].GetIdentifier() + ": " + Fields[i].BuildXmlSafe() + " cannot be set for this operation. Ignoring.");
                    }

                    // Both checks throw 201 for a required field with no changes; the first gives
                    // the wording used when the requirement came from a special usage.
                    if (usage == 0 && !Fields[i].HasChanges() && special) {
                        throw new QbException(201, "Field " + Fields[i].GetIdentifier() + " is required in this context.");
                    }

                    if (usage == 0 && !Fields[i].HasChanges()) {
                        throw new QbException(201, "Required field " + Fields[i].GetIdentifier() + " not specified.");
                    }

                    if (usage != 2 && Fields[i].IsVisibleFor(operation)) {
                        body += Fields[i].BuildXmlForMode(operation);
                    }

                    // Append-after fragments are added even when the field's own XML was not, as
                    // long as the field passed the eligibility filter.
                    appendIndex = State.Items.IndexOf(Fields[i].GetDisplayName());

                    if (appendIndex != -1) {
                        body += AppendAfterValues.b(appendIndex);
                    }
                }
            }

            // Operations 7 and 8 are used by export; leftover reply elements are written back as
            // "<name>value</name>", with values inserted as stored.
            if (operation == 7 || operation == 8) {
                for (var i = 0; i < this.ResponseNames.Q(); i++) {
                    body += "<" + this.ResponseNames.b(i) + ">" + ResponseValues.b(i);
                    body += "</" + this.ResponseNames.b(i) + ">";
                }
            }

            return body;
        }

        /// <summary>
        /// The request is prefix, start tags, field body, end tags and footer, in that order; the
        /// message prefix and footer come from the session.
        /// </summary>
        protected internal virtual string BuildEnvelope(int operation, string start, string end) {
            var request = this.BuildRequestMessage() + start + BuildRequestBody(operation) + end + GetRequestFooter();

            return request;
        }

        /// <summary>
        /// True only when a non-null field named exactly "Id" reports changes; export uses this to
        /// choose operation 7 over 8.
        /// </summary>
        bool HasIdValue() {
            for (var i = 0; i < FieldCount; i++) {
                if (Fields[i] != null) {
                    if (Fields[i].GetIdentifier().Equals("Id")) {
                        if (Fields[i].HasChanges()) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a standalone export document: optional SenderName and SenderAddress, then the
        /// entity element with the field body. Checksum.P runs over exactly that content and is
        /// written into the MIC attribute, so any change to the content after this point would no
        /// longer match. IsExporting is set only around the body build.
        /// </summary>
        public virtual string BuildExportXml() {
            IsExporting = true;
            string body = BuildRequestBody(HasIdValue() ? 7 : 8);
            IsExporting = false;

            var openTag = "<" + EntityName() + ">";
            var closeTag = "</" + EntityName() + ">";
            string content = "";
            if (!this.State.Prefix.Equals(""))
                content += "<SenderName>" + this.State.Prefix + "</SenderName>";
            if (!this.SenderAddress.Equals(""))
                content += "<SenderAddress>" + this.SenderAddress + "</SenderAddress>";

            content += openTag + body + closeTag;

            int checksum = Checksum.P(content);

            var xml = "<?xml version=\"1.0\" ?>";
            xml += "<AcctSync-Export Version=\"1.0.2" + "\" MIC=\"" + checksum + "\">";
            xml += content;
            xml += "</AcctSync-Export>";

            return xml;
        }
        /// <summary>
        /// Builds the export XML and then always throws 862; the built text is not used.
        /// </summary>
        public void GetVersion() {
            System.String exportXml = BuildExportXml();
            throw new QbException(862, "There is no HTTP context.");
        }

        /// <summary>
        /// Here the check is only whether name equals EntityName(); import uses it to recognise the
        /// single entity element.
        /// </summary>
        protected internal virtual bool IsSessionVersionAtMost(string name) {
            return name.Equals(EntityName());
        }

        public virtual void ProcessResponse(string xml) {
            ProcessResponseXml(xml);
        }

        /// <summary>
        /// Reads an export document. Root attributes go to the import lists, and SenderName and
        /// SenderAddress are restored. Exactly one entity element is applied with markDirty true,
        /// so the imported values count as user changes; a second entity element or any other
        /// element throws 500. QbException errors pass through unchanged, other caught errors
        /// become 500, and IsDone is cleared on failure.
        /// </summary>
        public virtual void ImportAcctSync(string data) {
            try {
                this.ImportAttributeNames = new StringList();
                this.ImportAttributeValues = new StringList();
                var parser = new XmlText();
                parser.ResetNodeState();
                parser.SetBuildDom(true);

                parser.AppendText(data);

                parser.ValidateXPath("/AcctSync-Export");

                parser.UseStrictMode = AutoDecode;

                // The loop bound and the per-index accessors come from the parser after moving to
                // the root, so the lists hold the root's attributes, for example an import-MIC
                // lookup.
                for (var i = 0; i < parser.GetLastError(); i++) {
                    ImportAttributeNames.Add(parser.SetFlags(i));
                    ImportAttributeValues.Add(parser.GetAttributeValueAt(i));
                }

                var children = parser.GetCurrentChildren();

                int objectCount = 0;

                for (var i = 0; i < children.Q(); i++) {
                    XmlNode node = (XmlNode)children.m(i);
                    var name = node.GetLocalName();

                    if (name.Equals("SenderName")) {
                        this.State.Prefix = (string)parser.GetLatin1Text(node);
                    } else if (name.Equals("SenderAddress")) {
                        this.SenderAddress = parser.GetNodeText(node);
                    } else if (IsSessionVersionAtMost(name)) {
                        objectCount++;

                        if (objectCount > 1) {
                            throw new QbException(500, "Can't import multiple objects at once.");
                        }

                        var objectXml = parser.GetElementText(node);
                        // IsDone is true only while ApplyResponseXml runs for imported data; it is
                        // not reset if that call throws anything other than a CryptoException.
                        this.State.IsDone = true;
                        this.ApplyResponseXml((string)objectXml, true);
                        this.State.IsDone = false;
                    } else {
                        throw new QbException(500, "Import: Unrecognized element " + name + ".");
                    }
                }
            } catch (CryptoException ex) {
                this.State.IsDone = false;

                if (ex is QbException) {
                    throw ex;
                }

                throw new QbException(500, "Invalid data for import.");
            }
        }

        /// <summary>
        /// Elements named like line items or custom data count as handled even when no field
        /// matched them, so they never reach ResponseNames.
        /// </summary>
        bool IsLineElement(string name) {
            if (name.IndexOf("LineRet") != -1) {
                return true;
            }

            if (name.IndexOf("LineGroupRet") != -1) {
                return true;
            }

            if (name.Equals("DataExtRet")) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pulls the first DataExtName and DataExtValue out of one custom-data element. The offsets
        /// 13 and 14 are the lengths of "&lt;DataExtName&gt;" and "&lt;DataExtValue&gt;". Both
        /// values are unescaped before being added, and if either pair of tags is missing the
        /// method throws 901. It expects DataExtNames and DataExtValues to have been created by
        /// ReadResponseFields.
        /// </summary>
        public void ParseDataExtRet(string xml) {
            int nameStart = xml.IndexOf("<DataExtName>");
            int nameEnd = -1;

            if (nameStart != -1) {
                nameEnd = xml.IndexOf("</DataExtName>", nameStart);
            }

            int valueStart = xml.IndexOf("<DataExtValue>");
            int valueEnd = -1;

            if (valueStart != -1) {
                valueEnd = xml.IndexOf("</DataExtValue>", valueStart);
            }

            if (nameEnd != -1 && valueEnd != -1) {
                var name = XmlText.UnescapeXml(StringUtil.X(xml, nameStart + 13, nameEnd));
                var value = XmlText.UnescapeXml(StringUtil.X(xml, valueStart + 14, valueEnd));

                DataExtNames.Add(name);
                DataExtValues.Add(value);
            } else {
                throw new QbException(901, "Error in XML Parser: No elements available.");
            }
        }

        /// <summary>
        /// Matches each child of the parser's first element against Fields by display name. A child
        /// that no field claims and that is not a line element is kept in
        /// ResponseNames/ResponseValues. Every DataExtRet child is also split into the custom-data
        /// lists. All four lists are replaced first, so only the latest reply's leftovers remain.
        /// </summary>
        protected internal void ReadResponseFields(XmlText parser, bool markDirty) {
            parser.ValidateXPath("/[1]");
            var children = parser.GetCurrentChildren();

            int count = children.Q();

            var names = new string[count];
            var values = new string[count];

            for (var i = 0; i < count; i++) {
                var node = (XmlNode)children.m(i);

                names[i] = node.GetLocalName();

                // GetNewLine() selects which of the two text accessors reads the child's value.
                if (node.GetNewLine() == 0) {
                    values[i] = parser.GetLatin1Text(node);
                } else {
                    values[i] = parser.GetNodeText(node);
                }
            }

            var matched = new bool[count];

            this.ResponseNames = new StringList();
            this.ResponseValues = new StringList();
            this.DataExtNames = new StringList();
            this.DataExtValues = new StringList();

            for (var i = 0; i < count; i++) {
                matched[i] = false;
            }

            for (var i = 0; i < FieldCount; i++) {
                if (Fields[i] != null) {
                    var index = ApplyResponseField(Fields[i], names, values, count, markDirty);

                    if (index != -1) {
                        matched[index] = true;
                    }
                }
            }

            for (var i = 0; i < count; i++) {
                bool handled;

                if (!matched[i]) {
                    handled = IsLineElement(names[i]);
                } else {
                    handled = true;
                }

                if (!handled) {
                    this.ResponseNames.Add(names[i]);
                    ResponseValues.Add(values[i]);
                }

                if (names[i].Equals("DataExtRet")) {
                    ParseDataExtRet(values[i]);
                }
            }
        }


        /// <summary>
        /// Hook called after the fields are read, with the same parser; subclasses can pull out
        /// line items or other nested data here.
        /// </summary>
        protected internal virtual void OnResponseParsed(XmlText parser) {

        }

        /// <summary>
        /// Parses the object XML with its own parser, not Builder, so Builder keeps the full reply
        /// for the xpath settings. AutoDecode sets strict mode before the fields are read.
        /// </summary>
        protected internal virtual void ApplyResponseXml(string xml, bool markDirty) {
            var parser = new XmlText();
            parser.SetBuildDom(true);
            parser.AppendText(xml);
            parser.UseStrictMode = AutoDecode;

            this.ReadResponseFields(parser, markDirty);
            this.OnResponseParsed(parser);
        }

        /// <summary>
        /// Checks a full reply and returns the inner object XML. If a session ticket is set, the
        /// sign-on status is checked first through the session's overload. A messageSetStatusCode
        /// attribute on the MsgsRs element gives error 511. Otherwise the first child's statusCode
        /// is mapped through CreateErrorForStatus: code 0 returns the contents, an ignored status
        /// raises a warning and returns "", and any other code is thrown after the try block. A
        /// statusCode that is not a number becomes 901.
        /// </summary>
        protected internal string ParseReturnedObject(string xml, int operation) {
            CryptoException error = null;
            int attributeCount, i, statusCode;

            try {
                Builder.ResetNodeState();
                Builder.SetBuildDom(true);
                Builder.AppendText(xml);

                if (!FinalSessionTicket.Equals("")) {
                    error = ParseReturnedObject(Builder, operation, "/" + base.GetAbsoluteTimeout() + "/SignonMsgsRs/SignonTicketRs");
                }

                if (error == null) {
                    Builder.ValidateXPath("/" + base.GetAbsoluteTimeout() + "/" + base.GetAbsoluteTimeout() + "MsgsRs");
                    attributeCount = Builder.GetLastError();

                    for (i = 0; i < attributeCount; i++) {
                        if (Builder.SetFlags(i).Equals("messageSetStatusCode")) {
                            error = new QbException(511, "The QBRequestId has been used previously for another request. Please use a different Id.");
                        }
                    }
                }

                if (error == null) {
                    Builder.ValidateXPath("/" + base.GetAbsoluteTimeout() + "/" + base.GetAbsoluteTimeout() + "MsgsRs/[1]");

                    statusCode = int.Parse(Builder.GetAttributeValue("statusCode"));
                    error = CreateErrorForStatus(statusCode, XmlText.UnescapeXml(Builder.GetAttributeValue("statusMessage")), operation);

                    if (((QbException)error).GetErrorCode() == 0) {
                        return Builder.GetXContents();
                    }

                    if (IsIgnoredWarning(statusCode)) {
                        RaiseWarning(statusCode, ((QbException)error).GetMessageText());

                        return "";
                    }
                }
            } catch(System.FormatException) {
                throw new QbException(901, "Failure to parse error code", xml);
            } catch(CryptoException) {
                throw new QbException(901, "Internal error in XML Parser (ParseForReturnedObject)", xml);
            }

            if (((QbException)error).GetErrorCode() != 0) {
                throw error;
            }

            return "";
        }


        /// <summary>
        /// Order matters here. OutgoingXml is set before the Mode 1 early return, so a caller can
        /// read the request without sending it. ResetSession runs after the reply is parsed and
        /// before ApplyResponseXml, so append-after settings and leftover reply elements last for
        /// one request only. Only Add (0), Mod (1) and Get (3) replies are loaded back into Fields.
        /// </summary>
        protected internal void SendRequest(string request, int operation) {
            if (DebugLogging) {
                base.DoNothing("\n\n*** DEBUGGING INFO --- Outgoing To QB: \n" + request);
            }

            OutgoingXml = request;

            if (!EncodeRequests) {
                OutgoingXml = SetConfigString(OutgoingXml);
            }

            if (Mode == 1) {
                return;
            }

            object reply = ProcessRequest(request);

            if (DebugLogging) {
                base.DoNothing("\n\n*** DEBUGGING INFO --- Incoming From QB: \n" + (string)reply);
            }

            object result = ParseReturnedObject((string)reply, operation);
            ResetSession();

            Response = (string)result;

            switch (operation) {
                case 3:
                case 1:
                case 0:

                    if (Response.Length > 0) {
                        ApplyResponseXml((string)result, false);
                    }

                    break;
            }
        }
        /// <summary>
        /// Trims a full request to its inner part. The index just past the "&gt;" of the opening
        /// MsgsRq tag is passed to StringUtil.JW, and the index of the request footer to
        /// StringUtil.X. Each step is skipped when its marker is not found.
        /// </summary>
        protected internal string SetConfigString(string request) {
            int index = request.IndexOf("<" + base.GetAbsoluteTimeout() + "MsgsRq");
            string result;

            if (index != -1) {
                index = request.IndexOf(">", index);

                if (index != -1) {
                    request = StringUtil.JW(request, index + 1);
                }
            }

            index = request.IndexOf(GetRequestFooter());

            if (index != -1) {
                request = StringUtil.X(request, 0, index);
            }

            result = request;

            return result;
        }

        /// <summary>
        /// The base versions of these hooks throw; a subclass that uses special usages, field
        /// indexes or Modify has to override the matching one.
        /// </summary>
        protected internal virtual string GetFieldName(int index) {
            throw new QbException(303, "Invalid field index " + index);
        }

        protected internal virtual void SetFlags(int operation) {

        }

        protected internal virtual int ThrowSpecialUsage(int index, int operation) {
            throw new QbException(903, "Internal Error: Special usage for field " + index + " under operation " + operation + " should not exist");
        }

        protected internal virtual void ThrowInvalidFieldIndex(int index, int operation) {
            throw new QbException(303, "Invalid field index " + index);
        }

        protected internal virtual void ThrowUpdateUnsupported() {
            throw new QbException(421, "Update is not supported for this component.");
        }

        /// <summary>
        /// Accepts either a full reply or bare object XML. Only text containing the session's outer
        /// opening tag is checked for status; the rest is loaded directly. ResetSession runs first,
        /// so earlier append-after settings are discarded.
        /// </summary>
        public virtual void ProcessResponseXml(string xml) {
            ResetSession();

            if (xml.IndexOf("<" + base.GetAbsoluteTimeout() + ">") != -1) {
                xml = ParseReturnedObject(xml, 0);
            }

            Response = xml;

            if (!xml.Equals("")) {
                ApplyResponseXml(xml, false);
            }
        }

        /// <summary>
        /// A connection check is needed only when the session's GetRecordToFile is true: an empty
        /// session ticket then throws 821. In Mode 1 nothing is checked.
        /// </summary>
        void EnsureConnection() {
            if (Mode == 1) {
                return;
            }

            if (base.GetRecordToFile() && FinalSessionTicket.Length == 0) {
                throw new QbException(821, "You must first explicitly open the connection to use QuickBooks Online.");
            }
        }

        /// <summary>
        /// Sends an Add request (operation 0) built from the current field values.
        /// </summary>
        public virtual void GetMultibyteFlag() {
            EnsureConnection();

            var request = BuildEnvelope(0, ParseConnectionString(), BuildAddRequestEnd());

            SendRequest((string)request, 0);
        }

        /// <summary>
        /// Initialize(false) runs before the update-support check, and the base
        /// ThrowUpdateUnsupported throws 421. Modify therefore reaches SendRequest only in
        /// subclasses that override that check.
        /// </summary>
        public virtual void Modify() {
            EnsureConnection();

            Initialize(false);

            this.ThrowUpdateUnsupported();

            var request = BuildEnvelope(1, GetConfigFlags(), GetAbsoluteTimeout());

            SendRequest((string)request, 1);
        }

        /// <summary>
        /// The trimmed id is placed between the subclass's id tags inside the session's operation-3
        /// message wrapper; an empty or whitespace-only id throws 110.
        /// </summary>
        public virtual void Get(string id) {
            EnsureConnection();

            id = id.Trim();

            if (id.Equals("")) {
                throw new QbException(110, "An Id must be specified to Get.");
            }

            var request = BuildRequestMessageOptions(3) + this.IdOpenTag() + id + this.IdCloseTag() + GetRequestFooter();

            SendRequest((string)request, 3);
        }

        /// <summary>
        /// Base versions always throw 401 with the object, field and index; subclasses override
        /// them to read or write nested object fields.
        /// </summary>
        internal virtual string ThrowFieldNotFound(string objectName, string fieldName, int index) {
            throw new QbException(401, "The field does not exist: " + objectName + "." + fieldName + "[" + index + "]");
        }

        internal virtual void ThrowFieldNotFoundAt(string objectName, string fieldName, string value, int index) {
            throw new QbException(401, "The field does not exist: " + objectName + "." + fieldName + "[" + index + "]");
        }

        /// <summary>
        /// Writes "object.field" settings. A field ending in "Name" has the suffix removed and the
        /// value wrapped in FullName tags, and one ending in "Id" is wrapped in ListID tags. Any
        /// error while splitting, including a name without a dot, becomes 112 before the write hook
        /// runs.
        /// </summary>
        void SetSpecialFieldValue(ConfigProperty property) {
            string objectName, fieldName, name, value;
            int index = -1;

            name = property.n();
            value = property.r();

            try {
                int dot = name.IndexOf(".");

                index = property.w();

                if (dot == -1) {
                    throw new QbException(112, "Incorrect special field syntax.");
                }

                objectName = StringUtil.X(name, 0, dot);
                fieldName = StringUtil.JW(name, dot + 1);

                if (fieldName.EndsWith("Name")) {
                    fieldName = StringUtil.X(fieldName, 0, fieldName.Length - 4);
                   
                    value = "<FullName>" + value + "</FullName>";
                } 
                else if (fieldName.EndsWith("Id")) {
                    fieldName = StringUtil.X(fieldName, 0, fieldName.Length - 2);
                   
                    value = "<ListID>" + value + "</ListID>";
                }
            }
            catch(Exception) {
                throw new QbException(112, "Incorrect special field syntax.");
            }

            ThrowFieldNotFoundAt(objectName, fieldName, value, index);
        }

        /// <summary>
        /// Reads "object.field" settings through ThrowFieldNotFound. Unlike the setter,
        /// TransactionId and LineId keep their suffix and are returned raw. For the Name and Id
        /// suffixes, the returned XML is parsed into a ListReference and IsGated() or GetKind() is
        /// returned. CryptoException errors propagate; others become 112.
        /// </summary>
        string GetSpecialFieldValue(ConfigProperty property) {
            string objectName, fieldName;
            string suffix, name;
            int index = -1;

            name = property.n();

            try {
                int dot = name.IndexOf(".");

                index = property.w();

                if (dot == -1) {
                    throw new QbException(112, "Incorrect special field syntax.");
                }

                objectName = StringUtil.X(name, 0, dot);

                fieldName = StringUtil.JW(name, dot + 1);

                suffix = "";

                if (fieldName.EndsWith("Name")) {
                    fieldName = StringUtil.X(fieldName, 0, fieldName.Length - 4);

                    suffix = "Name";
                }
                else if (fieldName.EndsWith("Id") && !fieldName.Equals("TransactionId")
                    && !fieldName.Equals("LineId")) {
                    fieldName = StringUtil.X(fieldName, 0, fieldName.Length - 2);

                    suffix = "Id";
                }

                var value = ThrowFieldNotFound(objectName, fieldName, index);

                if (suffix.Equals("")) {
                    return value;
                }

                ListReference reference = new ListReference(null, "", "", "", 0, 0, 2);

                reference.ParseXml(value);

                if (suffix.Equals("Name")) {
                    return reference.IsGated();
                }

                return reference.GetKind();
            } catch(Exception ex) {
                if (ex is CryptoException) {
                    throw (CryptoException)ex;
                }

                throw new QbException(112, "Incorrect special field syntax.");
            }
        }

        /// <summary>
        /// Case-insensitive lookup in the custom-data pairs from the last reply; it returns "" when
        /// none were parsed or none match, so an empty value cannot be told apart from a missing
        /// one.
        /// </summary>
        public string FindDataExtValue(string name) {
            int i;
            string current;

            if (DataExtNames == null) {
                return "";
            }

            for (i = 0; i < DataExtNames.Q(); i++) {
                current = (string)DataExtNames.m(i);

                if (current.ToLower().Equals(name.ToLower())) {
                    return (string)DataExtValues.m(i);
                }
            }

            return "";
        }

        public override void SetSpecialField(string name, string value) {

        }

        public override string GetSpecialField(string name) {
            return "";
        }

        /// <summary>
        /// Clears per-request state: the subclass hook, leftover reply elements, append-after pairs
        /// and the message-set counter, then renews the message-set id.
        /// </summary>
        public virtual void ResetSession() {
            ResetState3();

            this.ResponseNames = new StringList();
            this.ResponseValues = new StringList();
            var appendAfterNames = new StringList();
            this.State.Items = appendAfterNames;
            this.AppendAfterValues = new StringList();

            MessageSetCounter = 0;

            this.RenewMessageSetId();
        }

        /// <summary>
        /// Central dispatcher for named settings. For each name it checks, one branch of F() stores
        /// the value from r() and returns "", and the other returns the current value. Dotted names
        /// go to the special-field methods, and a list of fixed keywords is checked next. Any other
        /// name is resolved as a field, with an optional "ro-" prefix that skips the read-only
        /// check on writes. Names that are not fields fall back to custom data, then leftover reply
        /// elements, then the base class.
        /// </summary>
        protected internal override string ReadProperty(ConfigProperty property) {
            bool checkReadOnly = true;

            if (property.n().IndexOf('.') != -1) {
                if (!property.F()) {
                    this.SetSpecialFieldValue(property);
                } else {
                    return this.GetSpecialFieldValue(property);
                }

                return "";
            }

            // Both names control EncodeRequests, which decides whether BuildGetRequest and
            // SendRequest keep the full request wrapper.
            if (property.w("FullRequest") || property.w("IncludeXMLProlog")) {
                if (!property.F()) {
                    this.EncodeRequests = property.D();
                } else {
                    return "" + (this.EncodeRequests);
                }

                return "";
            }

            if (property.w("xpath")) {
                if (!property.F()) {
                    this.SetRequestXml(property.r());
                } else {
                    return this.GetRequestXml();
                }

                return "";
            }

            if (property.w("HasXPath")) {
                return this.HasXPathMatch(property.r()) ? "True" : "False";
            }

            if (property.w("XChildren")) {
                if (property.F()) {
                    return "" + this.CountRequestChildren();
                }

                return "";
            } else if (property.w("XElement")) {
                if (property.F()) {
                    return this.GetElementValue();
                }

                return "";
            } else if (property.w("XText")) {
                if (property.F()) {
                    return this.GetTextValue();
                }

                return "";
            } else if (property.w("Get")) {
                if (property.F()) {
                    return "";
                } else {
                    return this.BuildGetRequest(property.r());
                }
            } else if (property.w("sendername")) {
                if (!property.F()) {
                    this.State.Prefix = property.r();
                } else {
                    return this.State.Prefix;
                }

                return "";
            } else if (property.w("senderaddress")) {
                if (!property.F()) {
                    this.SenderAddress = property.r();
                } else {
                    return this.SenderAddress;
                }

                return "";
            } else if (property.w("sendrawxml")) {
                if (property.F()) {
                    throw new CryptoException(401, "SendRawXML is a write-only configuration setting.");
                }

                // Sends the trimmed raw text through ExecuteRequest with code 0; sendauthorize and
                // QBFileStatus pass "." with codes 105 and 106.
                return ExecuteRequest(property.r().Trim(), 0);
            } else if (property.w("sendauthorize") && property.F()) {
                return ExecuteRequest(".", 105);
            } else if (property.w("QBFileStatus") && property.F()) {
                return ExecuteRequest(".", 106);
            } else if (property.w("AutoDecode")) {
                if (property.F()) {
                    return "" + this.AutoDecode;
                } else {
                    this.AutoDecode = property.D();
                }

                return "";
            } else if (property.n().StartsWith("import-") && property.F()) {
                var attributeName = StringUtil.JW(property.n(), 7);
                var index = 0;

                for (index = 0; index < this.ImportAttributeNames.Q(); index++) {
                    if (attributeName.Equals(this.ImportAttributeNames.b(index))) {
                        break;
                    }
                }

                if (index >= this.ImportAttributeNames.Q()) {
                    throw new QbException(401, property.n() + " may not be accessed by a Config query");
                }

                return (string)this.ImportAttributeValues.b(index);
            } else if (property.w("acctsync-import") && !property.F()) {
                this.ImportAcctSync(property.r());

                return "";
            } else if (property.w("AXMImport") && !property.F()) {
                this.ImportAcctSync(property.r());

                return "";
            } else if (property.w("AXMExport")) {
                return (BuildExportXml());
            } else if (property.w("WebExport")) {
                GetVersion();

                return "";
            } else if (property.w("forcelineitemupdate")) {
                if (!property.F()) {
                    this.ForceLineItemUpdate = property.D();
                } else {
                    return (ForceLineItemUpdate ? "True" : "False");
                }

                return "";
            } else if (property.n().ToLower().StartsWith("appendafter:")) {
                if (!property.F()) {
                    var afterName = StringUtil.JW(property.n(), 12).Trim();

                    this.State.Items.Add(afterName);
                    this.AppendAfterValues.Add(property.r());

                    return "";
                }

                return "";
            } else if (property.w("IncludeRetElements")) {
                if (property.F()) {
                    return this.IncludeRetElements;
                } else {
                    this.IncludeRetElements = property.r();

                    return "";
                }
            }

            string name;
            IndexRange field;

            if (property.n().StartsWith("ro-")) {
                name = StringUtil.JW(property.n(), 3);
                checkReadOnly = false;
            } else {
                name = property.n();
            }

            name = name.Trim();

            field = this.ResolveField(name);

            if (property.F()) {
                if (field.Start < 0) {
                    // These fallbacks use the untrimmed property name, with any "ro-" prefix still
                    // present, not the resolved field name.
                    var dataExtValue = this.FindDataExtValue(property.n());

                    if (!dataExtValue.Equals("")) {
                        return dataExtValue;
                    }

                    var responseIndex = this.ResponseNames.IndexOf(property.n());

                    if (responseIndex != -1) {
                        return (string)this.ResponseValues.b(responseIndex);
                    }

                    return base.ReadProperty(property);
                }

                // Kind 1 fields are write-only and cannot be read; on writes, kind 0 is
                // read-only.
                if (Fields[field.Start].GetKind() == 1) {
                    throw new QbException(403, "Read access attempted of write only field " + name);
                }

                // A kind-0 match returns the field's own XML-safe text. Id and Name kinds need the
                // field to be a ListReference, and a failed cast becomes 999.
                if (field.End == FieldKindValue) {
                    return Fields[field.Start].BuildXmlSafe();
                }

                ListReference reference;

                try {
                    reference = (ListReference)Fields[field.Start];
                }
                catch (Exception) {
                    throw new QbException(999, "Error parsing config name.");
                }

                if (field.End == FieldKindId) {
                    return reference.GetKind();
                }

                return (reference.IsGated());
            }

            if (field.Start >= 0) {
                // Writes to kind-0 fields throw 402 unless the name had the "ro-" prefix. The
                // field is marked dirty before its value is parsed, so it is sent even if parsing
                // leaves it unchanged.
                if (Fields[field.Start].GetKind() == 0 && checkReadOnly) {
                    string message = "Write access attempted of read only field " + name;

                    throw new QbException(402, message);
                }

                Fields[field.Start].SetDirty(true);

                if (field.End == FieldKindValue) {
                    Fields[field.Start].ParseXml(property.r());
                } else {
                    ListReference reference;

                    try {
                        reference = (ListReference)Fields[field.Start];
                    }
                    catch (Exception) {
                        throw new QbException(999, "Error parsing special field name.");
                    }

                    if (field.End == FieldKindId) {
                        reference.SetListId(property.r());
                    } else if (field.End == FieldKindName) {
                        reference.SetFullName(property.r());
                    }
                }

                return "";
            }

            return base.ReadProperty(property);
        }

        /// <summary>
        /// Returns the Get request text without sending it; when EncodeRequests is false, only the
        /// id element is returned, for example "&lt;tag&gt;id&lt;/tag&gt;" using the subclass's
        /// tags.
        /// </summary>
        public string BuildGetRequest(string id) {
            id = id.Trim();

            if (id.Equals("")) {
                throw new QbException(110, "An Id must be specified to Get.");
            }

            string request;

            if (EncodeRequests) {
                request = BuildRequestMessageOptions(3) + this.IdOpenTag() + id + this.IdCloseTag() + GetRequestFooter();
            } else {
                request = this.IdOpenTag() + id + this.IdCloseTag();
            }

            return request;
        }

        /// <summary>
        /// These accessors work on Builder, which holds the last reply loaded by
        /// ParseReturnedObject; the path set here decides which node the XChildren, XElement and
        /// XText settings read.
        /// </summary>
        public void SetRequestXml(string xpath) {
            Builder.ValidateXPath(xpath);
        }

        public string GetRequestXml() {
            return Builder.GetLocalName();
        }

        public int CountRequestChildren() {
            return Builder.GetNodeIndex();
        }

        public string GetElementValue() {
            return Builder.GetNodeName();
        }

        public string GetTextValue() {
            return Builder.GetNodeContent();
        }

        public bool HasXPathMatch(string xpath) {
            return Builder.HasXPathMatch(xpath);
        }

    }
}
