/*
 * Builds XML query and delete request fragments for one entity and turns XML responses into
 * name/data entries. QueryRequest holds the entity name, an object kind and three option flags;
 * its tag methods and BuildEnvelope assemble request text. ProcessResponseXml clears session state
 * and then sends a response either to the aggregate parser or to ApplyResponseXml. Both paths end
 * in ParseResults, which fills the results buffer with ResponseEntry objects, and failures raised
 * by the XML builder are rethrown as QbException. PacketHeader reads a fixed sequence of fields
 * from a PacketBuffer, while ResultHolder and SessionState only hold fields.
 */
namespace App.Networking
{
    using System;
    using System.Collections;

    /// <summary>
    /// Request processor whose output depends on ObjectName and the entity name kept in
    /// entityState; the flags change only the Txn close tag.
    /// </summary>
    internal sealed class QueryRequest : QbRequestProcessor
    {
        /// <summary>
        /// Element names from the last ApplyResponseXml call, kept at the same positions as the
        /// values in ExtraValues so BuildRequestBody can pair them by index.
        /// </summary>
        private DataBuffer fieldNames;
        private DataBuffer results;
        /// <summary>
        /// Exposed only through the ParseResponse property; nothing in this class reads it.
        /// </summary>
        private bool parseResponse;
        private bool includeLinkedTxns;
        /// <summary>
        /// Text placed between the request header and footer by GetLastError; ResetSession replaces
        /// it with a fresh builder.
        /// </summary>
        internal TextBuilder Builder2;
        private Envelope.EdKeyState entityState;

        /// <summary>
        /// Starts with kind "List", an empty entity name and both flags off, so IdCloseTag adds no
        /// options. The context becomes the Listener only when it is a SessionContext; other
        /// objects are ignored. ResetState3 is called last so the buffers exist before any parse.
        /// </summary>
        public QueryRequest(object context, object owner) : base(owner)
        {
            this.entityState = new Envelope.EdKeyState();
            object T = "";
            this.entityState.T = T as string;
            this.ObjectName = "List";
            this.results = new DataBuffer();
            this.parseResponse = true;
            this.IsEnabled2 = false;
            this.includeLinkedTxns = false;
            this.Builder2 = new TextBuilder();
            if (context is SessionContext)
            {
                this.Listener = (SessionContext) context;
            }
            this.ResetState3();
        }

        internal override string EntityName()
        {
            object T = this.entityState.T;
            return (T as string);
        }

        /// <summary>
        /// With entity "Invoice" and ObjectName "Txn" this gives
        /// "&lt;InvoiceQueryRq&gt;&lt;TxnID&gt;", and IdCloseTag closes the same two elements.
        /// </summary>
        internal override string IdOpenTag()
        {
            object T;
            object[] objArray1 = new string[] { "<", this.entityState.T, "QueryRq><", this.ObjectName, "ID>" };
            T = string.Concat(objArray1);
            return (string) T;
        }

        /// <summary>
        /// Option elements go after the ID element and before the closing query element, and only
        /// when ObjectName is exactly "Txn". Example: Txn with IsEnabled2 set and entity Invoice
        /// gives
        /// "&lt;/TxnID&gt;&lt;IncludeLineItems&gt;true&lt;/IncludeLineItems&gt;&lt;/InvoiceQueryRq&gt;".
        /// </summary>
        internal override string IdCloseTag()
        {
            object instance = "</" + this.ObjectName + "ID>";
            if (this.ObjectName.Equals("Txn"))
            {
                if (this.IsEnabled2)
                {
                    instance = ((string) instance) + "<IncludeLineItems>true</IncludeLineItems>";
                }
                if (this.includeLinkedTxns)
                {
                    instance = ((string) instance) + "<IncludeLinkedTxns>true</IncludeLinkedTxns>";
                }
            }
            object obj3 = ((string) instance) + "</" + this.entityState.T + "QueryRq>";
            return (string) obj3;
        }

        /// <summary>
        /// Opens a delete request in which the entity name is the delete type. With kind "List" and
        /// entity "Customer": "&lt;ListDelRq&gt;&lt;ListDelType&gt;Customer&lt;/ListDelType&gt;".
        /// ModifyTag supplies the matching closing element.
        /// </summary>
        internal override string QueryTag()
        {
            object T;
            object[] objArray1 = new string[] { "<", this.ObjectName, "DelRq><", this.ObjectName, "DelType>", this.entityState.T, "</", this.ObjectName, "DelType>" };
            T = string.Concat(objArray1);
            return (string) T;
        }

        internal override string ModifyTag()
        {
            object instance = "</" + this.ObjectName + "DelRq>";
            return (string) instance;
        }

        /// <summary>
        /// Gives fresh buffers for names, values and results; the constructor relies on this before
        /// any parse.
        /// </summary>
        protected internal override void ResetState3()
        {
            this.fieldNames = new DataBuffer();
            this.ExtraValues = new DataBuffer();
            this.results = new DataBuffer();
        }

        /// <summary>
        /// Loads the response into the builder as a DOM and takes the children of the root. Each
        /// child's local name goes to fieldNames and its text to ExtraValues, in the same loop step
        /// so positions line up. When GetNewLine returns zero the node's own text is used;
        /// otherwise the builder supplies it. The flag argument is not used.
        /// </summary>
        protected internal override void ApplyResponseXml(string response, bool flag)
        {
            try
            {
                ArrayList list;
                int num;
                this.results = new DataBuffer();
                this.Builder.ResetNodeState();
                this.Builder.SetBuildDom(true);
                this.Builder.AppendText(response);
                this.Builder.ValidateXPath("/[1]");
                list = this.Builder.GetCurrentChildren();
                for (num = 0; num < ((DataBuffer) list).Q(); num++)
                {
                    object node = ((DataBuffer) list).m(num);
                    string str = ((XmlNode) node).GetLocalName();
                    object value = "";
                    if (((XmlNode) node).GetNewLine() == 0)
                    {
                        value = ((XmlNode) node).GetText();
                    }
                    else
                    {
                        value = this.Builder.GetNodeText((XmlNode) node);
                    }
                    this.fieldNames.X(str);
                    this.ExtraValues.X((string) value);
                }
                // The DOM is still loaded here, which ParseResults needs, and it raises on error
                // status codes.
                this.ParseAllResults();
            }
            catch (CryptoException exception)
            {
                // Builder failures become QbException 901, with the response text attached.
                object obj2 = exception;
                throw new QbException(901, "Error in XML Parser:" + ((CryptoException) obj2).GetMessageText(), response);
            }
        }

        /// <summary>
        /// Order is fixed: message options, prefix, body, suffix, then footer.
        /// </summary>
        protected internal override string BuildEnvelope(int mode, string prefix, string suffix)
        {
            object instance = this.BuildRequestMessageOptions(mode) + prefix + this.BuildRequestBody(mode) + suffix + this.GetRequestFooter();
            return (string) instance;
        }

        /// <summary>
        /// Wraps each stored value in an element named by the field at the same index. In mode 5
        /// the loop stops after the first field, so for fields A and B only the A element is
        /// written.
        /// </summary>
        protected internal override string BuildRequestBody(int mode)
        {
            object instance = new TextBuilder();
            for (int i = 0; i < ((DataBuffer) this.fieldNames).Q(); i++)
            {
                ((TextBuilder) instance).yf("<" + ((string) this.fieldNames.b(i)) + ">");
                ((TextBuilder) instance).yf((string) this.ExtraValues.b(i));
                ((TextBuilder) instance).yf("</" + ((string) this.fieldNames.b(i)) + ">");
                if (mode == 5)
                {
                    break;
                }
            }
            return ((TextBuilder) instance).r();
        }

        /// <summary>
        /// Drops parsed results and queued text and clears the builder's node state before the base
        /// reset runs.
        /// </summary>
        public override void ResetSession()
        {
            this.results = new DataBuffer();
            this.Builder2 = new TextBuilder();
            this.Builder.ResetNodeState();
            base.ResetSession();
        }

        /// <summary>
        /// Joins the request header, the text gathered in Builder2 and the footer; ReadProperty
        /// returns it for QueueAggregate.
        /// </summary>
        internal string GetLastError()
        {
            object instance = this.BuildRequestMessage() + this.Builder2.r() + this.GetRequestFooter();
            return (string) instance;
        }

        /// <summary>
        /// Handles a response whose root element name comes from GetAbsoluteTimeout. It loads the
        /// DOM, checks the signon ticket reply when FinalSessionTicket is non-empty, then moves to
        /// the MsgsRs element under the root.
        /// </summary>
        private void ParseAggregateResponse(string response)
        {
            object obj2;
            try
            {
                this.Builder.ResetNodeState();
                this.Builder.SetBuildDom(true);
                this.Builder.AppendText(response);
            }
            catch (CryptoException exception2)
            {
                obj2 = exception2;
                throw new QbException(901, "Internal error in XML Parser (ParseForReturnedObject)");
            }
            if (!this.FinalSessionTicket.Equals(""))
            {
                // The helper's return value is thrown as-is when it is not null, so a bad ticket
                // reply stops parsing before any results are read.
                obj2 = this.ParseReturnedObject(this.Builder, -1, "/" + ((QbSession) this).GetAbsoluteTimeout() + "/SignonMsgsRs/SignonTicketRs");
                if (obj2 != null)
                {
                    throw ((CryptoException) obj2);
                }
            }
            try
            {
                object[] objArray1 = new string[] { "/", ((QbSession) this).GetAbsoluteTimeout(), "/", ((QbSession) this).GetAbsoluteTimeout(), "MsgsRs" };
                this.Builder.ValidateXPath(string.Concat(objArray1));
            }
            catch (CryptoException exception3)
            {
                obj2 = exception3;
                throw new QbException(901, "Internal error in XML Parser (ParseForReturnedObject)");
            }
            // Loop bound comes from the builder; a match on messageSetStatusCode at any index
            // throws before results are parsed.
            int num = this.Builder.GetLastError();
            for (int i = 0; i < num; i++)
            {
                if (this.Builder.SetFlags(i).Equals("messageSetStatusCode"))
                {
                    throw new QbException(0x1ff, "The QBRequestId has been used previously for another request. Please use a different Id.");
                }
            }
            // False means error statuses are recorded in the entries rather than thrown.
            this.ParseResults(false);
        }

        /// <summary>
        /// Maps a response element name to an object kind. Order matters: the
        /// ItemAssembliesCanBuild check in the first branch sends that name to QBObject instead of
        /// Item. Other names lose a QueryRs, AddRs, ModRs or Ret ending, so CustomerQueryRs becomes
        /// Customer and a name with none of these endings is returned unchanged.
        /// </summary>
        private string GetObjectName(string name)
        {
            object compareTo;
            if (name.StartsWith("Item") && !name.StartsWith("ItemAssembliesCanBuild"))
            {
                compareTo = "Item";
            }
            else if (name.StartsWith("CreditCardCharge"))
            {
                compareTo = "CCCharge";
            }
            else if (name.StartsWith("CreditCardCredit"))
            {
                compareTo = "CCCredit";
            }
            else if ((((name.StartsWith("Class") || name.StartsWith("CustomerType")) || (name.StartsWith("JobType") || name.StartsWith("PaymentMethod"))) || ((name.StartsWith("PayrollItemWage") || name.StartsWith("SalesTaxCode")) || (name.StartsWith("ShipMethod") || name.StartsWith("SalesRep")))) || name.StartsWith("VendorType"))
            {
                compareTo = "QBLists";
            }
            else if ((((name.StartsWith("BillToPay") || name.StartsWith("ItemAssembliesCanBuild")) || (name.StartsWith("ListDeleted") || name.StartsWith("ReceivePaymentToDeposit"))) || ((name.StartsWith("Preferences") || name.StartsWith("SalesTaxPaymentCheck")) || name.StartsWith("TxnDeleted"))))
            {
                compareTo = "QBObject";
            }
            else if (name.EndsWith("QueryRs"))
            {
                compareTo = ByteUtil.X(name, 0, name.Length - "QueryRs".Length);
            }
            else if (!name.EndsWith("AddRs") && !name.EndsWith("ModRs"))
            {
                if (name.EndsWith("Ret"))
                {
                    compareTo = ByteUtil.X(name, 0, name.Length - "Ret".Length);
                }
                else
                {
                    compareTo = name;
                }
            }
            else
            {
                // AddRs and ModRs both have five characters, so subtracting the AddRs length fits
                // both endings.
                compareTo = ByteUtil.X(name, 0, name.Length - "AddRs".Length);
            }
            return (string) compareTo;
        }

        private void ParseAllResults()
        {
            this.ParseResults(true);
        }

        /// <summary>
        /// Without a root/rootMsgsRs node, only a root element whose name ends in Ret gives a
        /// single entry. Otherwise every child under that node gives one entry, named by
        /// GetObjectName.
        /// </summary>
        private void ParseResults(bool throwOnError)
        {
            this.results = new DataBuffer();
            object T = "/" + ((QbSession) this).GetAbsoluteTimeout() + "/" + ((QbSession) this).GetAbsoluteTimeout() + "MsgsRs/";
            if (!this.Builder.NavigateToNode((string) T))
            {
                this.Builder.ValidateXPath("/");
                if (this.Builder.GetNodeName().EndsWith("Ret"))
                {
                    this.results.X(new ResponseEntry(this.GetObjectName(this.Builder.GetNodeName()), this.Builder.GetNodeText()));
                }
            }
            else
            {
                ArrayList list;
                int num;
                list = this.Builder.GetCurrentChildren();
                for (num = 0; num < ((DataBuffer) list).Q(); num++)
                {
                    Exception exception;
                    object instance = ((DataBuffer) list).m(num);
                    object compareTo = this.GetObjectName(((XmlNode) instance).GetLocalName());
                    string str = this.Builder.FindChildText((XmlNode) instance, "statusCode");
                    // A status code must be a non-empty run of ASCII digits. "0" and "3120" pass,
                    // while "" and "-1" fail, since '-' sorts below '0'. A very long digit run
                    // still makes int.Parse throw OverflowException.
                    if (((string) str).Length == 0)
                    {
                        throw new QbException(0x385, "Failure to parse error code");
                    }
                    for (int i = 0; i < ((string) str).Length; i++)
                    {
                        if (str[i] < '0')
                        {
                            throw new QbException(0x385, "Failure to parse error code");
                        }
                        if (str[i] > '9')
                        {
                            throw new QbException(0x385, "Failure to parse error code");
                        }
                    }
                    int iCode = int.Parse((string) str);
                    object b = this.Builder.FindChildText((XmlNode) instance, "statusMessage");
                    object obj4 = this.CreateErrorForStatus(iCode, (string) b, -1);
                    object obj5 = this.Builder.GetNodeText((XmlNode) instance);
                    // A nonzero error code is thrown in throw mode unless IsIgnoredWarning accepts
                    // it, in which case a warning is raised instead. In every error case the entry
                    // data is rewrapped in the root and MsgsRs elements, so it can be parsed as a
                    // full response later.
                    if (((obj4 != null) && (obj4 is CryptoException)) && (((CryptoException) obj4).GetErrorCode() != 0))
                    {
                        if (throwOnError)
                        {
                            if (!this.IsIgnoredWarning(iCode))
                            {
                                throw (CryptoException) obj4;
                            }
                            this.RaiseWarning(iCode, ((CryptoException) obj4).GetMessageText());
                        }
                        object[] objArray1 = new string[] { "<", ((QbSession) this).GetAbsoluteTimeout(), "><", ((QbSession) this).GetAbsoluteTimeout(), "MsgsRs>", this.Builder.GetElementText((XmlNode) instance), "</", ((QbSession) this).GetAbsoluteTimeout(), "MsgsRs></", ((QbSession) this).GetAbsoluteTimeout(), ">" };
                        obj5 = string.Concat(objArray1);
                    }
                    try
                    {
                        this.results.X(new ResponseEntry((string) compareTo, (string) obj5));
                    }
                    catch (CryptoException exception2)
                    {
                        exception = exception2;
                        throw new QbException(901, "Internal error in XML Parser (ParseResults).");
                    }
                }
            }
        }

        /// <summary>
        /// Session state is always reset first, so results from an earlier response never mix with
        /// the new one. An empty string is stored but not parsed.
        /// </summary>
        public override void ProcessResponseXml(string response)
        {
            this.ResetSession();
            this.Response = response;
            if (response.IndexOf("<" + ((QbSession) this).GetAbsoluteTimeout() + ">") != -1)
            {
                this.ParseAggregateResponse(response);
            }
            else if (!response.Equals(""))
            {
                this.ApplyResponseXml(response, false);
            }
        }

        /// <summary>
        /// Four property names get special handling and all others go to the base class. Each flag
        /// branch either returns the current value as text ("True" or "False", from concatenating a
        /// bool) or stores a new value and returns an empty string.
        /// </summary>
        protected internal override string ReadProperty(ConfigProperty property)
        {
            object instance;
            if (property.w("QueueAggregate"))
            {
                if (property.F())
                {
                    instance = this.GetLastError();
                }
                else
                {
                    instance = base.ReadProperty(property);
                }
            }
            else if (property.w("ParseResponse"))
            {
                if (property.F())
                {
                    instance = "" + this.parseResponse;
                }
                else
                {
                    this.parseResponse = property.D();
                    instance = "";
                }
            }
            else if (property.w("IncludeLineItems"))
            {
                if (property.F())
                {
                    instance = "" + this.IsEnabled2;
                }
                else
                {
                    this.IsEnabled2 = property.D();
                    instance = "";
                }
            }
            else if (!property.w("IncludeLinkedTxns"))
            {
                instance = base.ReadProperty(property);
            }
            else if (property.F())
            {
                instance = "" + this.includeLinkedTxns;
            }
            else
            {
                this.includeLinkedTxns = property.D();
                instance = "";
            }
            return (string) instance;
        }

        protected internal override void ThrowUpdateUnsupported()
        {
        }
    }

    /// <summary>
    /// Pairs an object kind with the XML text of one response element. MemberwiseClone makes a
    /// shallow copy, which is enough because both fields are immutable strings.
    /// </summary>
    internal sealed class ResponseEntry : ICloneable
    {
        public ResponseEntry() : this("", "")
        {
        }

        public ResponseEntry(string name, string data)
        {
            this.data = data;
            this.name = name;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        private string data = "";
        private string name = "";
    }

    internal sealed class PacketHeader
    {
        public PacketHeader()
        {
            this.Length = 0;
            this.EntryCount = 0;
            this.Flags = 0;
            this.Offset = 0;
            this.Marker = 0;
            this.Checksum = 0;
            this.Kind = 0;
        }

        /// <summary>
        /// Reads fields in a fixed order, and every read moves the buffer position, so the order
        /// cannot change. Length is read first, and start is taken after it so the tail check
        /// counts only bytes that follow Length. Version 1 headers have no Flags field, and Flags
        /// then stays 0.
        /// </summary>
        public void Read(int version, PacketBuffer buffer)
        {
            this.Length = buffer.ReadInt32();
            int start = buffer.GetPosition();
            this.EntryCount = buffer.ReadInt16();
            this.Strings.g(buffer.ReadBytes(buffer.ReadInt16()));
            for (int i = 0; i < this.EntryCount; i++)
            {
                this.Items.n(ByteUtil.Jr(buffer.ReadBytes(buffer.ReadInt16())));
            }
            if (version != 1)
            {
                this.Flags = buffer.ReadInt32();
            }
            this.Offset = buffer.ReadInt32();
            this.Marker = buffer.ReadByte();
            this.Kind = buffer.ReadInt16();
            int n = buffer.ReadInt16();
            this.Blobs.F(buffer.ReadBytes(n), n);
            // The checksum is optional: it is read only when at least four bytes of the stated
            // Length remain. For example, Length 20 with 16 bytes consumed leaves 4, so it is
            // read; with 17 consumed it stays 0.
            if ((this.Length - (buffer.GetPosition() - start)) >= 4)
            {
                this.Checksum = buffer.ReadInt32();
            }
        }

        public int Length;
        public int EntryCount;
        public int Flags;
        public int Offset;
        public int Marker;
        public int Checksum;
        public int Kind;
        public ByteBuffer Strings = new ByteBuffer();
        public EventListener Items = new EventListener();
        public BlobTable Blobs = new BlobTable();
    }

    internal sealed class ResultHolder
    {
        public ResultHolder()
        {
        }

        public DataBuffer Entries = new DataBuffer();
    }

    /// <summary>
    /// Plain holder of session fields. Clone is shallow, so a copy shares the Buffer, Prefix and
    /// Suffix arrays and the Pending and Completed buffers with the original.
    /// </summary>
    internal sealed class SessionState : CertificateBase
    {
        public SessionState()
        {
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        public string Label = "";
        public string Detail = "";
        public int Status = 0;
        public byte[] Buffer = LineConstants.EmptyBytes;
        public long StartTicks = 0L;
        public long Size2 = 0L;
        public long Position2 = 0L;
        public long Limit = 0L;
        public DataBuffer Pending = new DataBuffer();
        public DataBuffer Completed = new DataBuffer();
        public bool IsActive3 = false;
        public int Priority = 0;
        public byte[] Prefix = LineConstants.EmptyBytes;
        public byte[] Suffix = LineConstants.EmptyBytes;
    }
}
