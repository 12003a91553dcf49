/*
 * Parses XML or HTML markup in chunks. AppendText or AppendChars add input to TextBuffer, and
 * ProcessInput then runs a character-driven state machine, kept in state.Mode, from wherever the
 * previous chunk stopped. Token boundaries are indexes into TextBuffer (RetryCount, tokenEnd,
 * textStart, markEnd, MarkStart and the entity indexes); when CacheContent is off, CompactBuffer
 * drops consumed text and shifts all of them together. Recognized pieces go through the On* hooks
 * to an optional ParseListener, attributes collect in Attributes, and with BuildDom elements form
 * an XmlNode tree that SelectNode and NavigateToNode walk by slash-separated paths. XML mode adds
 * namespace scoping, tag-balance checks and stricter character checks, and ReadProperty exposes
 * the options by name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace App.Networking {
    /// <summary>
    /// RetryCount, ConfigValue, IsEnabled, IsVerified and IsFinalized are inherited from
    /// SecurityProvider. Here they hold the start of the current token, the current attribute name,
    /// the HTMLComments option, the flag that makes '&amp;' ordinary text, and the
    /// AllowLeadingDigit option.
    /// </summary>
    internal class MarkupParser : SecurityProvider {
        /// <summary>
        /// Matches name=value pairs in a '&lt;?...?&gt;' block. Group 1 is the name and group 2 an
        /// optional opening quote. Group 3 is the value up to the matching quote, or a run of word
        /// characters when unquoted, and \2? takes the closing quote.
        /// </summary>
        private static AlgorithmNamePattern attributePattern;
        /// <summary>
        /// Per-character class bits indexed by UTF-16 code unit: bit 1 marks whitespace, bit 2 a
        /// character that may start a name, and bit 4 one that may continue a name. Every instance
        /// reads this table until it calls EnsurePrivateCharTable.
        /// </summary>
        public static byte[] CharFlags;
        /// <summary>
        /// Starts as the shared CharFlags and is replaced by a private copy before it is modified,
        /// so SetAllowLeadingDigit does not alter the table other instances read.
        /// </summary>
        private byte[] charTable;
        private StringPool stringPool;
        /// <summary>
        /// Holds the input text. Every position field is an index into it, and those fields are
        /// shifted down whenever CompactBuffer removes consumed text from the front.
        /// </summary>
        protected internal StringBuilder TextBuffer;
        /// <summary>
        /// XML mode turns on namespace resolution, the end-tag balance check and stricter character
        /// checks; SetBuildDom(true) sets it.
        /// </summary>
        private bool xmlMode;
        /// <summary>
        /// The ValidateLessThanSign option: in XML mode, a '&lt;' that does not begin a tag throws
        /// code 204 instead of being read as text.
        /// </summary>
        private bool validateLessThan;
        /// <summary>
        /// Element names opened in XML mode, used as a stack so each end tag can be checked against
        /// the latest open element.
        /// </summary>
        protected internal DataBuffer OpenElements;
        private NamespaceScopes namespaceScopes;
        /// <summary>
        /// Namespace declarations of the current tag, added when collectNamespaces is set. Each new
        /// XmlNode receives this list, and NavigateToNode swaps it for the selected node's list.
        /// </summary>
        protected internal DataBuffer NamespaceDecls;
        private bool collectNamespaces;
        private bool resolveXPathOnSet;
        /// <summary>
        /// Attributes of the tag being read. A fresh buffer is made at each '&lt;' instead of
        /// clearing this one, because OpenElement passes this same object to the XmlNode it builds.
        /// </summary>
        protected internal DataBuffer Attributes;
        protected internal XmlNode DocumentRoot;
        /// <summary>
        /// The element that the node accessors and relative paths use; during a BuildDom parse it
        /// is the innermost open element.
        /// </summary>
        protected internal XmlNode CurrentNode;
        /// <summary>
        /// Result of the last SelectNode call, cached together with state.LastXPath.
        /// </summary>
        private XmlNode lastSelectedNode;
        /// <summary>
        /// Set while inside a SCRIPT element, where ProcessInput reads start tags as text.
        /// </summary>
        private bool inScript;
        /// <summary>
        /// End of the current token; RetryCount marks its start, and after each event RetryCount is
        /// moved up to tokenEnd to mark that text as consumed.
        /// </summary>
        private int tokenEnd;
        /// <summary>
        /// Start of text not yet reported; the pending run is textStart up to state.TextEnd.
        /// </summary>
        private int textStart;
        /// <summary>
        /// Exclusive end of the marked range that begins at state.MarkStart, used for names,
        /// attribute values, comments and declarations.
        /// </summary>
        private int markEnd;
        /// <summary>
        /// The entity name being read runs from entityStart, just after '&amp;', to entityEnd, the
        /// index of the character that ended it.
        /// </summary>
        private int entityStart;
        private int entityEnd;
        /// <summary>
        /// Collects an attribute value piece by piece once the value contains an entity reference.
        /// useValueBuilder tells UsesManagedSecurity to read the builder instead of the plain
        /// marked range.
        /// </summary>
        private TextBuilder valueBuilder;
        private bool useValueBuilder;
        private ParseListener listener;
        private bool checkPendingException;
        private bool keepPrefixes;
        /// <summary>
        /// ResourceLocation of each element opened in XML mode. TrackElement pushes an entry and
        /// pops it at the matching end tag, and AddNamespace fills in the namespace of entries
        /// whose prefix is still unresolved.
        /// </summary>
        private Stack<ResourceLocation> elementStack;
        /// <summary>
        /// Scanner position and options. Mode is the state-machine state; Position is the next
        /// TextBuffer index to read; ElementStart is the index of the '&lt;' that began the latest
        /// tag; BufferOffset counts characters CompactBuffer has removed. PrefixFlags keeps bit 1
        /// for IgnoreBadAttributePrefixes and bit 2 for IgnoreBadElementPrefixes.
        /// </summary>
        private struct ParserState {
            internal int Mode;
            internal string ElementName;
            internal int Position;
            internal int ElementStart;
            internal int BufferOffset;
            internal int TextEnd;
            internal int MarkStart;
            internal int PrefixFlags;
            internal string XPath;
            internal bool BuildDom;
            internal bool CacheContent;
            internal string LastXPath;
            internal bool FlushOnNewLine;
            internal bool PreserveWhitespace;
            internal bool ErrorOnMissingAttribute;
            internal int StringProcessingOptions;
            internal string DeclaredEncoding;
            internal bool DisableEntityEvent;
            internal bool FireAttributeEvents;
        }
        private ParserState state;
        /// <summary>
        /// Fills CharFlags. The value 6 sets bits 2 and 4, so the listed ranges may both start and
        /// continue a name, while 4 alone marks characters that may only continue one. Whitespace
        /// bit 1 goes to space, tab, line feed, carriage return and form feed, and every other code
        /// unit keeps 0 and ends a name.
        /// </summary>
        static MarkupParser() {
            attributePattern = new AlgorithmNamePattern("(\\w*)=(\"|')?((?:(?<=')[^']*)|(?:(?<=\")[^\"]*)|[\\w]*)\\2?");
            CharFlags = new byte[65536];
            CharFlags[32] |= 1;
            CharFlags[9] |= 1;
            CharFlags[10] |= 1;
            CharFlags[13] |= 1;
            CharFlags[12] |= 1;
            CharFlags[58] |= 6;
            CharFlags[95] |= 6;
            // 65..90 and 97..122 are the ASCII letters 'A'..'Z' and 'a'..'z'; the later ranges
            // extend name characters beyond ASCII and leave gaps unflagged.
            int code = 65;
            while (code <= 90) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 97;
            while (code <= 122) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 192;
            while (code <= 214) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 216;
            while (code <= 246) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 248;
            while (code <= 767) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 880;
            while (code <= 893) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 895;
            while (code <= 8191) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 8204;
            while (code <= 8205) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 8304;
            while (code <= 8591) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 11264;
            while (code <= 12271) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 12289;
            while (code <= 55295) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 63744;
            while (code <= 64975) {
                CharFlags[code] |= 6;
                code++;
            }
            code = 65008;
            while (code <= 65533) {
                CharFlags[code] |= 6;
                code++;
            }
            CharFlags[45] |= 4;
            CharFlags[46] |= 4;
            CharFlags[183] |= 4;
            // Digits 48..57 ('0'..'9') may continue a name but, lacking bit 2, may start one only
            // after SetAllowLeadingDigit adds that bit.
            code = 48;
            while (code <= 57) {
                CharFlags[code] |= 4;
                code++;
            }
            code = 768;
            while (code <= 879) {
                CharFlags[code] |= 4;
                code++;
            }
            code = 8255;
            while (code <= 8256) {
                CharFlags[code] |= 4;
                code++;
            }
        }
        /// <summary>
        /// The listener arrives as object and is kept only when it is a ParseListener; otherwise
        /// the event hooks have nobody to call. PrefixFlags 3 sets both ignore-bad-prefix bits, so
        /// by default unknown prefixes are reported through FireError instead of thrown.
        /// CreateCollections runs last because ResetParser, which it calls, needs those collections
        /// and also sets up a fresh StringPool and TextBuffer.
        /// </summary>
        public MarkupParser(object listener, object owner): base(owner) {
            this.charTable = CharFlags;
            this.state.Mode = 0;
            this.stringPool = null;
            this.state.ElementName = null;
            this.ConfigValue = null;
            this.TextBuffer = null;
            this.xmlMode = false;
            this.state.BuildDom = false;
            this.state.CacheContent = true;
            this.validateLessThan = true;
            this.IsEnabled = false;
            this.OpenElements = null;
            this.NamespaceDecls = null;
            this.collectNamespaces = true;
            this.state.XPath = "";
            this.resolveXPathOnSet = true;
            this.Attributes = null;
            this.DocumentRoot = null;
            this.CurrentNode = null;
            this.state.PrefixFlags = 3;
            this.state.FlushOnNewLine = true;
            this.inScript = false;
            this.state.PreserveWhitespace = false;
            this.state.ErrorOnMissingAttribute = false;
            this.state.Position = 0;
            this.valueBuilder = new TextBuilder();
            this.useValueBuilder = false;
            this.listener = null;
            this.checkPendingException = true;
            this.IsFinalized = false;
            this.IsVerified = false;
            this.keepPrefixes = true;
            this.state.DisableEntityEvent = false;
            this.state.FireAttributeEvents = false;
            this.state.StringProcessingOptions = 0;
            this.state.DeclaredEncoding = "";
            this.elementStack = new Stack<ResourceLocation>();
            if (listener is ParseListener) {
                this.listener = (ParseListener)listener;
            }
            this.CreateCollections();
        }
        /// <summary>
        /// Drops the references to buffers, tree and collections before handing off to the base
        /// class.
        /// </summary>
        public override void DisposeCore(bool disposing) {
            this.OpenElements = null;
            this.namespaceScopes = null;
            this.Attributes = null;
            this.NamespaceDecls = null;
            this.stringPool = null;
            this.DocumentRoot = null;
            this.CurrentNode = null;
            this.TextBuffer = null;
            base.DisposeCore(disposing);
        }
        /// <summary>
        /// Gets or sets an option by name. A property with no value is a read and returns the
        /// setting as a string, with bools rendered as "True" or "False". A property with a value
        /// is a write and returns "". Names not matched here go to the base class, including
        /// read-only names such as XContents given a value, and HasXPath given none.
        /// </summary>
        protected internal override string ReadProperty(ConfigProperty property) {
            // IgnoreBadAttributePrefixes is stored as bit 1 of PrefixFlags and read back through
            // GetMultibyteFlag.
            if (property.NameEquals("IgnoreBadAttributePrefixes")) {
                if (property.HasNoValue()) {
                    return ("" + this.GetMultibyteFlag());
                } else {
                    this.SetFlag(property.ValueAsBool());
                }
            } else if (property.NameEquals("IgnoreBadElementPrefixes")) {
                if (property.HasNoValue()) {
                    return ("" + this.GetIgnoreBadElementPrefixes());
                } else {
                    this.SetIgnoreBadElementPrefixes(property.ValueAsBool());
                }
            } else if (property.NameEquals("CacheContent")) {
                if (property.HasNoValue()) {
                    return ("" + this.GetCacheContent());
                } else {
                    this.SetCacheContent(property.ValueAsBool());
                }
            } else if (property.NameEquals("DisableEvalEntityEvent")) {
                if (property.HasNoValue()) {
                    return ("" + this.GetDisableEvalEntityEvent());
                } else {
                    this.SetDisableEvalEntityEvent(property.ValueAsBool());
                }
            } else if (property.NameEquals("HTMLComments")) {
                if (property.HasNoValue()) {
                    // HTMLComments lives in the inherited IsEnabled, which the comment-ending
                    // state reads.
                    return ("" + this.IsEnabled);
                } else {
                    this.IsEnabled = property.ValueAsBool();
                }
            } else if (property.NameEquals("ResolveXPathOnSet")) {
                if (property.HasNoValue()) {
                    return ("" + this.resolveXPathOnSet);
                } else {
                    this.resolveXPathOnSet = property.ValueAsBool();
                }
            } else if (property.NameEquals("CustomNamespace")) {
                // CustomNamespace can only be written; a read returns "".
                if (property.HasNoValue()) {
                    return ("");
                } else {
                    this.AddNamespace(property.Value());
                }
            } else if (property.NameEquals("PreserveWhitespace")) {
                if (property.HasNoValue()) {
                    return ("" + this.state.PreserveWhitespace);
                } else {
                    this.state.PreserveWhitespace = property.ValueAsBool();
                }
            } else if (property.NameEquals("ErrorOnEmptyAttr")) {
                if (property.HasNoValue()) {
                    return ("" + this.state.ErrorOnMissingAttribute);
                } else {
                    this.state.ErrorOnMissingAttribute = property.ValueAsBool();
                }
            } else if (property.NameEquals("HasXPath") && !property.HasNoValue()) {
                return ("" + this.HasXPathMatch(property.Value()));
            } else if (property.NameEquals("CheckPendingException")) {
                if (property.HasNoValue()) {
                    return ("" + this.checkPendingException);
                } else {
                    this.checkPendingException = property.ValueAsBool();
                }
            } else if (property.NameEquals("AllowLeadingDigit")) {
                // AllowLeadingDigit lives in the inherited IsFinalized.
                if (property.HasNoValue()) {
                    return ("" + this.GetAllowLeadingDigit());
                } else {
                    this.SetAllowLeadingDigit(property.ValueAsBool());
                }
            } else if (property.NameEquals("XContents") && property.HasNoValue()) {
                return (this.GetXContents());
            } else if (property.NameEquals("RawText") && property.HasNoValue()) {
                return (this.GetTokenText());
            } else if (property.NameEquals("StringProcessingOptions")) {
                if (property.HasNoValue()) {
                    return ("" + this.GetStringProcessingOptions());
                } else {
                    this.SetStringProcessingOptions(property.ValueAsInt());
                }
            } else if (property.NameEquals("CurrentElementOffset") && property.HasNoValue()) {
                // When content is cached the buffer is never compacted, so ElementStart is already
                // absolute. Otherwise BufferOffset adds back the removed prefix: 500 removed
                // characters and ElementStart 12 give 512.
                return (this.state.CacheContent ? ("" + this.state.ElementStart) : ("" + (this.state.BufferOffset + this.state.ElementStart)));
            } else if (property.NameEquals("ValidateLessThanSign")) {
                if (property.HasNoValue()) {
                    return ("" + this.validateLessThan);
                } else {
                    this.validateLessThan = property.ValueAsBool();
                }
            } else return base.ReadProperty(property);
            // Every successful write ends here.
            return "";
        }
        protected internal bool GetDisableEvalEntityEvent() {
            return this.state.DisableEntityEvent;
        }
        protected internal void SetDisableEvalEntityEvent(bool value) {
            this.state.DisableEntityEvent = value;
        }
        protected internal int GetStringProcessingOptions() {
            return this.state.StringProcessingOptions;
        }
        protected internal void SetStringProcessingOptions(int value) {
            this.state.StringProcessingOptions = value;
        }
        /// <summary>
        /// Takes "prefix:uri" and splits it at the first colon, so "a:urn:x" yields prefix "a" and
        /// URI "urn:x"; text without a colon is ignored. While elements are open, it only sets the
        /// namespace of open stack entries that have that prefix and an empty namespace. With no
        /// element open, it adds the declaration to the namespace scopes.
        /// </summary>
        public void AddNamespace(string declaration) {
            int colon = declaration.IndexOf(":");
            if (colon > -1) {
                string prefix = ByteUtil.Slice(declaration, 0, colon);
                string uri = ByteUtil.SubstringFrom(declaration, colon + 1);
                XmlAttribute namespaceDecl = new XmlAttribute(uri, prefix);

                if (this.collectNamespaces) this.NamespaceDecls.Add(namespaceDecl);

                int openCount = this.elementStack.Count;
                if (openCount > 0) {
                    foreach (ResourceLocation location in this.elementStack) {
                        if (location.Prefix.Equals(prefix) && location.BaseUri.Equals(""))
                            location.BaseUri = uri;
                    }
                } else {
                    this.namespaceScopes.AddAttribute(namespaceDecl);
                }
            }
        }
        /// <summary>
        /// Sets or clears bit 1 without touching bit 2; from the default 3, SetFlag(false) leaves
        /// 2.
        /// </summary>
        public void SetFlag(bool value) {
            this.state.PrefixFlags = value ? this.state.PrefixFlags | 1 : this.state.PrefixFlags & ~1;
        }
        public bool GetMultibyteFlag() {
            return (this.state.PrefixFlags & 1) != 0;
        }
        /// <summary>
        /// Does the same for bit 2: from 3, passing false leaves 1.
        /// </summary>
        public void SetIgnoreBadElementPrefixes(bool value) {
            this.state.PrefixFlags = value ? this.state.PrefixFlags | 2 : this.state.PrefixFlags & ~2;
        }
        public bool GetIgnoreBadElementPrefixes() {
            return (this.state.PrefixFlags & 2) != 0;
        }
        /// <summary>
        /// Text of the latest token, from RetryCount to tokenEnd; the RawText property returns
        /// this.
        /// </summary>
        public string GetTokenText() {
            return this.TextBuffer.ToString(this.RetryCount, this.tokenEnd - this.RetryCount);
        }
        public string GetSpanText() {
            return this.TextBuffer.ToString(this.textStart, this.state.TextEnd - this.textStart);
        }
        public string GetMarkedText() {
            return this.TextBuffer.ToString(this.state.MarkStart, this.markEnd - this.state.MarkStart);
        }
        /// <summary>
        /// Returns the value of the attribute being ended. Without entity references it is the
        /// marked range, or "" when that range is empty. With references, valueBuilder already
        /// holds the literal pieces and expansions, and only the tail after the last reference is
        /// added here. For a="x&amp;amp;y" the builder holds "x" and the expansion, and "y" is
        /// appended.
        /// </summary>
        public string UsesManagedSecurity() {
            string value;
            if (this.useValueBuilder) {
                if (this.state.MarkStart < this.markEnd) this.valueBuilder.Add(this.TextBuffer.ToString(this.state.MarkStart, this.markEnd - this.state.MarkStart));
                value = this.valueBuilder.Text();
            } else value = this.markEnd <= this.state.MarkStart ? "" : this.TextBuffer.ToString(this.state.MarkStart, this.markEnd - this.state.MarkStart);
            return value;
        }
        /// <summary>
        /// Both arguments are TextBuffer indexes, and end is exclusive.
        /// </summary>
        public string GetBufferRange(int start, int end) {
            return this.TextBuffer.ToString(start, end - start);
        }
        /// <summary>
        /// The collections are created before ResetParser runs because it clears them.
        /// </summary>
        private void CreateCollections() {
            this.OpenElements = new DataBuffer();
            this.namespaceScopes = new NamespaceScopes();
            this.Attributes = new DataBuffer();
            this.NamespaceDecls = new DataBuffer();
            this.ResetParser();
        }
        /// <summary>
        /// Returns scanning to text mode at index 0 with an empty buffer, no tree and a fresh
        /// StringPool, so names interned for an earlier document are not kept.
        /// </summary>
        private void ResetParser() {
            this.state.Mode = 0;
            this.inScript = false;
            this.state.ElementName = "";
            this.ConfigValue = "";
            this.state.Position = 0;
            this.state.ElementStart = 0;
            this.RetryCount = 0;
            this.tokenEnd = 0;
            this.state.BufferOffset = 0;
            this.textStart = 0;
            this.state.TextEnd = 0;
            this.state.MarkStart = 0;
            this.markEnd = 0;
            this.entityStart = 0;
            this.entityEnd = 0;
            this.OpenElements.Clear();
            this.namespaceScopes.Reset();
            this.DocumentRoot = null;
            this.CurrentNode = null;
            this.Attributes.Clear();
            this.NamespaceDecls.Clear();
            this.stringPool = new StringPool();
            // After the buffer is replaced, the call that follows reaches SecurityProvider's
            // SetConfigString through a cast; this class's own method of that name would append
            // the text to the input and parse it.
            this.TextBuffer = new StringBuilder();
            ((SecurityProvider)this).SetConfigString("utf-8");
        }
        /// <summary>
        /// Returns the number of entries in Attributes, which after NavigateToNode are the selected
        /// node's.
        /// </summary>
        internal int GetLastError() {
            return this.Attributes.ItemCount();
        }
        /// <summary>
        /// Name of the attribute at index; entries are QualifiedAttribute objects, and the index
        /// goes straight to ValueAt.
        /// </summary>
        internal string SetFlags(int index) {
            QualifiedAttribute attribute = (QualifiedAttribute)this.Attributes.ValueAt(index);
            return attribute.GetName();
        }
        internal string GetAttributeValueAt(int index) {
            QualifiedAttribute attribute = (QualifiedAttribute)this.Attributes.ValueAt(index);
            return attribute.GetValue();
        }
        /// <summary>
        /// Linear search using case-sensitive Equals, so the first entry wins when a name repeats.
        /// A missing name returns "", or throws code 107 when ErrorOnEmptyAttr is set.
        /// </summary>
        internal string FindAttributeValue(string name) {
            for (int index = 0; index < this.Attributes.ItemCount(); index++) {
                QualifiedAttribute attribute = (QualifiedAttribute)this.Attributes.ValueAt(index);
                if (attribute.GetName().Equals(name))
                    return attribute.GetValue();
            }
            if (this.state.ErrorOnMissingAttribute) throw new CryptoException(107, "Attribute does not exist.");
            return "";
        }
        public string GetAttributeValue(string name) {
            return this.FindAttributeValue(name);
        }
        /// <summary>
        /// Appends text to the input and parses it, exactly as AppendText does.
        /// </summary>
        public void SetConfigString(string text) {
            this.AppendText(text);
        }
        /// <summary>
        /// Flushes any pending text and resets the parser through ResetNodeState.
        /// </summary>
        public virtual void IsMono() {
            this.ResetNodeState();
        }
        public void SetCacheContent(bool value) {
            this.state.CacheContent = value;
        }
        public bool GetCacheContent() {
            return this.state.CacheContent;
        }
        public DataBuffer GetAttributes() {
            return this.Attributes;
        }
        /// <summary>
        /// Stores one attribute with its resolved namespace URI and prefix; EndAttribute uses this
        /// when FireAttributeEvents is off.
        /// </summary>
        internal void AddAttribute(string name, string namespaceUri, string prefix, string value) {
            this.Attributes.Add(new QualifiedAttribute(name, namespaceUri, prefix, value));
        }
        /// <summary>
        /// Returns a new empty buffer rather than null when no element is current.
        /// </summary>
        public DataBuffer GetCurrentChildren() {
            if (this.CurrentNode == null) return new DataBuffer();
            return this.CurrentNode.GetChildList();
        }
        public bool GetAllowLeadingDigit() {
            return this.IsFinalized;
        }
        /// <summary>
        /// Adding bit 2 to digits 48..57 lets names start with a digit. The table is made private
        /// first, so the shared CharFlags that other parsers read stays unchanged.
        /// </summary>
        public void SetAllowLeadingDigit(bool allow) {
            if (allow) {
                this.EnsurePrivateCharTable();
                for (int code = 48; code < 58; code++) {
                    this.charTable[code] |= 2;
                }
            }
            this.IsFinalized = allow;
        }
        /// <summary>
        /// Building the tree turns on XML mode and content caching. Nodes keep TextBuffer indexes,
        /// and CompactBuffer would shift the buffer under them. Passing false turns caching off but
        /// leaves XML mode as it was.
        /// </summary>
        public void SetBuildDom(bool value) {
            this.state.BuildDom = value;
            if (value) {
                this.xmlMode = true;
                this.state.CacheContent = true;
            } else {
                this.state.CacheContent = false;
            }
        }
        /// <summary>
        /// Appends a chunk and parses it. LastXPath is cleared so SelectNode does not answer from a
        /// cache built on the earlier tree. Without caching, CompactBuffer runs before the append
        /// and shifts state.Position, so the parse end is computed afterwards: with Position 30
        /// after compaction and 20 new characters, parsing runs to index 50.
        /// </summary>
        public virtual void AppendText(string text) {
            this.state.LastXPath = "";
            if (this.state.CacheContent) {
                this.TextBuffer.Append(text);
            } else {
                this.CompactBuffer();
                this.TextBuffer.Append(text);
            }
            int length = text.Length;
            this.ParseBuffered(this.state.Position + length);
        }
        /// <summary>
        /// Works like AppendText for part of an array. A null array or a negative offset is
        /// ignored, and a count running past the end is cut: offset 8 and count 10 on a 12-element
        /// array append 4 characters.
        /// </summary>
        public virtual void AppendChars(char[] chars, int offset, int count) {
            if (chars == null || offset < 0) return;
            this.state.LastXPath = "";
            if (offset + count > chars.Length) {
                count = chars.Length - offset;
            }
            if (this.state.CacheContent) {
                this.TextBuffer.Append(chars, offset, count);
            } else {
                this.CompactBuffer();
                this.TextBuffer.Append(chars, offset, count);
            }
            this.state.LastXPath = "";
            this.ParseBuffered(this.state.Position + count);
        }
        /// <summary>
        /// Ends the current document. If no text run is recorded while scanning text, whitespace
        /// after markup or an entity, state.TextEnd is moved to Position so FlushText reports
        /// whatever follows textStart. Then all scan state and the path cache are cleared, and
        /// SetError is given null.
        /// </summary>
        public virtual void ResetNodeState() {
            if (this.textStart >= this.state.TextEnd && (this.state.Mode == 8 || this.state.Mode == 0 || this.state.Mode == 14)) {
                this.state.TextEnd = this.state.Position;
            }
            this.FlushText(0);
            this.ResetParser();
            this.state.XPath = "";
            this.state.LastXPath = "";
            this.lastSelectedNode = null;
            this.SetError(null);
        }
        /// <summary>
        /// Both node-text readers return "" without caching, since the node's indexes are valid
        /// only in an uncompacted buffer. This one slices from level to position, and CloseElement
        /// sets position when the element ends.
        /// </summary>
        public string GetNodeText() {
            if (!(this.CurrentNode != null && this.state.CacheContent)) {
                return ("");
            }
            return this.GetNodeSlice(this.CurrentNode.level, this.CurrentNode.position);
        }
        /// <summary>
        /// Slices ordinal to size. CloseElement sets size to the '&lt;' of the end tag, or to
        /// ordinal for an empty element, which makes the result "".
        /// </summary>
        public string GetXContents() {
            if (!(this.CurrentNode != null && this.state.CacheContent)) {
                return ("");
            }
            return this.GetNodeSlice(this.CurrentNode.ordinal, this.CurrentNode.size);
        }
        public string GetNodeSlice(int start, int end) {
            return this.TextBuffer.ToString(start, end - start);
        }
        public string GetNodeName() {
            if (this.CurrentNode == null) {
                return ("");
            }
            return (this.CurrentNode.GetLocalName());
        }
        public int GetNodeIndex() {
            if (this.CurrentNode == null) {
                return 0;
            }
            return (this.CurrentNode.GetNewLine());
        }
        public string GetNodeContent() {
            if (this.CurrentNode == null) {
                return ("");
            }
            return (this.CurrentNode.nodeText.ToString());
        }
        public string GetLocalName() {
            return this.state.XPath;
        }
        /// <summary>
        /// Answers without moving CurrentNode. Null, "" and "." count as no match, as does a
        /// document parsed without BuildDom.
        /// </summary>
        public bool HasXPathMatch(string path) {
            if (path == null || path.Equals("") || path.Equals(".")) {
                return false;
            }
            if (this.DocumentRoot == null) {
                return false;
            }
            return !(this.SelectNode(path) == null);
        }
        /// <summary>
        /// Repeating the last absolute path returns the cached node without walking the tree;
        /// appending input clears that cache. An absolute path, or any path when no element is
        /// current, starts at DocumentRoot; otherwise it starts at CurrentNode. For "/a/b" the
        /// leading slash is removed and "a/b" is split on '/'.
        /// </summary>
        public XmlNode SelectNode(string path) {
            if (path.Equals(this.state.LastXPath) && this.state.LastXPath.StartsWith("/")) {
                return this.lastSelectedNode;
            }
            this.state.LastXPath = path;
            bool absolute = false;
            if (path.StartsWith("/")) {
                absolute = true;
                path = ByteUtil.SubstringFrom(path, 1);
            }
            XmlNode node = null;
            if (absolute || this.CurrentNode == null) {
                node = this.DocumentRoot;
            } else {
                node = this.CurrentNode;
            }
            PathSegments segments = new PathSegments(path, "/");
            // node.SelectNode walks the segments only when L() returns true and a start node
            // exists; otherwise the start node itself is returned and cached.
            if (segments.L() && node != null) {
                node = node.SelectNode(segments, absolute) ;
            }
            this.lastSelectedNode = node;
            return node;
        }
        /// <summary>
        /// Throws code 207 when a non-empty path other than "." cannot be reached; a document
        /// without a tree still gets code 210 from NavigateToNode.
        /// </summary>
        public void ValidateXPath(string path) {
            if (path != null && !path.Equals("") && !path.Equals(".")) {
                if (!this.NavigateToNode(path)) {
                    throw new CryptoException(207, "Invalid XPath.");
                }
            }
        }
        /// <summary>
        /// Moves CurrentNode to the selected node and makes Attributes and NamespaceDecls that
        /// node's lists, so the attribute accessors then answer for it. On a miss nothing changes
        /// and false is returned.
        /// </summary>
        public bool NavigateToNode(string path) {
            if (path == null || path.Equals("") || path.Equals(".")) {
                return false;
            }
            if (this.DocumentRoot == null) {
                throw new CryptoException(210, "DOM tree unavailable (set BuildDOM to true and reparse).");
            }
            XmlNode node = this.SelectNode(path);
            if (node != null) {
                this.CurrentNode = node;
                this.Attributes = this.CurrentNode.childNodes;
                this.NamespaceDecls = this.CurrentNode.attributes;
                // With ResolveXPathOnSet, the path stored for GetLocalName is the string the
                // node's GetOsMajorVersion returns, not the one passed in.
                if (this.resolveXPathOnSet) {
                    path = node.GetOsMajorVersion();
                }
                this.state.XPath = path;
            }
            return node != null;
        }
        /// <summary>
        /// Reports resolved entity text as characters and marks it consumed. Empty text returns
        /// early and leaves RetryCount and textStart where they were.
        /// </summary>
        private void EmitText(string text) {
            if (text.Length <= 0) return;
            this.OnCharacters(text);
            if (this.state.BuildDom && this.CurrentNode != null) {
                this.CurrentNode.nodeText += text;
            }
            this.RetryCount = this.tokenEnd;
            this.textStart = this.state.TextEnd;
        }
        /// <summary>
        /// Reports the pending run textStart..state.TextEnd and marks it consumed. Mode 0 sends it
        /// all as characters and mode 1 all as whitespace. Mode 2 splits trailing whitespace off as
        /// a whitespace event unless PreserveWhitespace is set. Mode 3 sends the text without its
        /// trailing whitespace and leaves that whitespace pending. With "ab  " before a '&lt;',
        /// mode 2 sends "ab" and then "  ".
        /// </summary>
        private void FlushText(int mode) {
            // With no pending text, textStart moves to Position. The exception is the
            // skip-whitespace-after-markup state without PreserveWhitespace, where textStart stays
            // put so the skipped whitespace can later be reported as one run.
            if (this.textStart >= this.state.TextEnd) {
                if (this.state.PreserveWhitespace || this.state.Mode != 8) this.textStart = this.state.Position;
                return;
            }
            string text;
            int end;
            switch (mode) {
            case 0:
                text = this.GetSpanText();
                this.OnCharacters(text);
                if (this.state.BuildDom && this.CurrentNode != null) {
                    this.CurrentNode.nodeText += text;
                }
                break;
            case 1:
                this.OnWhitespace(this.GetSpanText());
                break;
            case 2:
                end = this.state.TextEnd;
                if (!this.state.PreserveWhitespace) {
                    while (end > this.textStart && (this.charTable[this.TextBuffer[end - 1]] & 1) != 0) {
                        end--;
                    }
                }
                if (end > this.textStart) {
                    text = this.TextBuffer.ToString(this.textStart, end - this.textStart);
                    this.OnCharacters(text);
                    if (this.state.BuildDom && this.CurrentNode != null) {
                        this.CurrentNode.nodeText += text;
                    }
                }
                if (end < this.state.TextEnd) {
                    this.OnWhitespace(this.TextBuffer.ToString(end, this.state.TextEnd - end));
                }
                break;
            // Mode 3 is used at each newline in text. The run up to its last non-whitespace
            // character is sent, and textStart stops there, so the trailing whitespace, newline
            // included, begins the next run.
            case 3:
                end = this.state.TextEnd;
                while (end > this.textStart && (this.charTable[this.TextBuffer[end - 1]] & 1) != 0) {
                    end--;
                }
                if (end > this.textStart) {
                    text = this.TextBuffer.ToString(this.textStart, end - this.textStart);
                    this.OnCharacters(text);
                    this.RetryCount = this.tokenEnd;
                    if (this.state.BuildDom && this.CurrentNode != null) {
                        this.CurrentNode.nodeText += text;
                    }
                }
                this.textStart = end;
                return;
            }
            this.RetryCount = this.tokenEnd;
            this.textStart = this.state.TextEnd;
        }
        /// <summary>
        /// Expands an entity name held in buffer[start..end): the five predefined names by exact
        /// length and spelling, '#' followed by decimal digits, or '#x' followed by hex digits.
        /// '#65' parses to 65 and adds 'A'. Only lowercase 'x' selects hex. When parsing or
        /// conversion throws, nothing is added, and the caller then writes the reference back
        /// unchanged.
        /// </summary>
        private void AppendEntityValue(StringBuilder buffer, int start, int end,
        TextBuilder output) {

            int length = end - start;

            if (length == 2 && buffer[start] == 'l' && buffer[start + 1] == 't') {
                output.Add('<');
            } else if (length == 2 && buffer[start] == 'g' && buffer[start + 1] == 't') {
                output.Add('>');
            } else if (length == 3 && buffer[start] == 'a' && buffer[start + 1] == 'm' && buffer[start +
            2] == 'p') {

                output.Add('&');
            } else if (length == 4 && buffer[start] == 'a' && buffer[start + 1] == 'p' && buffer[start
            + 2] == 'o' && buffer[start + 3] == 's') {

                output.Add('\'');
            } else if (length == 4 && buffer[start] == 'q' && buffer[start + 1] == 'u' && buffer[start
            + 2] == 'o' && buffer[start + 3] == 't') {

                output.Add('"');
            } else if (length > 0 && buffer[start] == '#') {
                try {
                    int code;
                    if (buffer[start + 1] == 'x') {
                        code = ByteUtil.ParseHex(buffer.ToString(start + 2, end - (start + 2)));
                    } else {
                        code = int.Parse(buffer.ToString(start + 1, end - (start + 1)));
                    }
                    // Values above 0xFFFF become a surrogate pair.
                    output.Add(code > 0xFFFF ? char.ConvertFromUtf32(code) : ((char)code).ToString());
                } catch (Exception) {
                }
            }
        }
        /// <summary>
        /// Turns the entity just read into text. Names are expanded only with BuildDom or
        /// StringProcessingOptions 1. Otherwise, or when expansion yields nothing, the reference is
        /// rebuilt from '&amp;', the name, and the terminator only if that was ';', so "&amp;foo "
        /// becomes "&amp;foo" and the caller reads the space again. Unless DisableEvalEntityEvent
        /// is set, the listener then sees the name and may replace the value.
        /// </summary>
        private string ResolveEntity(char terminator) {
            TextBuilder value = new TextBuilder(16);

            if (this.state.BuildDom || (this.state.StringProcessingOptions == 1)) {
                this.AppendEntityValue(this.TextBuffer, this.entityStart, this.entityEnd, value);
            }

            if (value.Length() == 0) {
                string name = this.GetBufferRange(this.entityStart, this.entityEnd);
                // In XML mode, a reference that cannot be resolved and that ByteUtil.IsEmptyText flags is
                // reported as an unescaped '&'. The character just before entityStart is the '&'.
                if (this.xmlMode && ByteUtil.IsEmptyText(name)) throw new CryptoException(204, "Unescaped character "
                + this.TextBuffer[this.entityStart - 1] + " in the XML");
                value.Add('&');
                value.Add(name);
                if (terminator == ';') {
                    value.Add(terminator);
                }
            }

            if (!this.state.DisableEntityEvent) {
                string entityName = this.GetBufferRange(this.entityStart, this.entityEnd);
                this.OnEntityReference(entityName, value);
            }
            return value.Text();
        }
        /// <summary>
        /// Ends a tag name marked from state.MarkStart to markEnd. In XML mode the namespace scope
        /// is entered here, before any attribute is read, so this tag's xmlns attributes land in
        /// the element's own scope. The name is also pushed for the balance check in CloseElement.
        /// </summary>
        private void EndElementName() {
            this.state.ElementName = this.stringPool.Intern(this.TextBuffer, this.state.MarkStart, this.markEnd);
            this.state.MarkStart = this.state.Position;
            // ConfigValue holds the current attribute name, so the tag starts with none.
            this.ConfigValue = "";
            if (this.xmlMode) {

                this.namespaceScopes.EnterScope();
                this.OpenElements.AddItem(this.state.ElementName);
            }
        }
        /// <summary>
        /// Attribute names share the string pool with element names. MarkStart then moves past the
        /// name, so an attribute without a value ends with an empty range.
        /// </summary>
        private void EndAttributeName() {
            this.ConfigValue = this.stringPool.Intern(this.TextBuffer, this.state.MarkStart, this.markEnd);
            this.state.MarkStart = this.state.Position;
        }
        /// <summary>
        /// Finishes one attribute, using the name in ConfigValue and the value from
        /// UsesManagedSecurity. In XML mode "xmlns" declares the default namespace and "xmlns:p"
        /// the prefix p. Attributes of this tag already stored with that prefix are given the URI,
        /// because they were resolved before the declaration was seen. In &lt;e p:a="1"
        /// xmlns:p="u"&gt;, attribute a gets "u".
        /// </summary>
        private void EndAttribute() {
            if (this.xmlMode && this.ConfigValue.StartsWith("xmlns")) {
                string prefix = "";
                int colon = this.ConfigValue.IndexOf(":");
                if (colon > 0) prefix = ByteUtil.SubstringFrom(this.ConfigValue, colon + 1);
                string uri = this.GetMarkedText();
                XmlAttribute namespaceDecl = new XmlAttribute(uri, prefix);

                if (this.collectNamespaces) {
                    this.NamespaceDecls.Add(namespaceDecl);
                }

                this.namespaceScopes.AddAttribute(namespaceDecl);
                for (int index = 0; index < this.Attributes.ItemCount(); index++) {
                    QualifiedAttribute attribute = (QualifiedAttribute)this.Attributes.GetAt(index);
                    if (attribute != null && prefix.Equals(attribute.GetPrefix())) {
                        attribute.SetNamespace(uri);
                    }
                }

                this.OnNamespaceDecl(prefix, uri);
            } else {
                // With FireAttributeEvents the pair goes only to OnAttributeDecl and is not
                // stored.
                if (this.state.FireAttributeEvents) {
                    this.OnAttributeDecl(this.ConfigValue,
                    this.UsesManagedSecurity());
                } else {
                    ResourceLocation location;
                    // A prefix lookup that throws is caught here, and the attribute is kept as a
                    // ResourceLocation built from the raw name.
                    try {
                        location = this.ResolveAttributeName(this.ConfigValue);
                    } catch (CryptoException) {
                        location = new ResourceLocation(this.ConfigValue);
                    }
                    this.AddAttribute(location.Value, location.BaseUri, location.Prefix, this.UsesManagedSecurity());
                }
            }

            // Clearing the name, moving MarkStart and dropping useValueBuilder make the next
            // attribute start from nothing.
            this.ConfigValue = "";
            this.state.MarkStart = this.state.Position;
            this.useValueBuilder = false;
        }
        /// <summary>
        /// A self-closing tag produces an open event and then a close event, both flagged as empty.
        /// </summary>
        private void EmptyElement() {
            this.OpenElement(true);
            this.CloseElement(true);
        }
        /// <summary>
        /// Reports a start tag and, with BuildDom, adds an XmlNode. A SCRIPT name in any letter
        /// case switches to script content. In XML mode names are resolved through TrackElement;
        /// otherwise prefixes are kept or stripped according to keepPrefixes.
        /// </summary>
        private void OpenElement(bool isEmpty) {
            if (this.state.ElementName.Length == 6 && ByteUtil.SameIgnoringCase("SCRIPT", this.state.ElementName)) {
                this.inScript = true;
            }
            ResourceLocation location;
            if (this.state.BuildDom || this.xmlMode) {
                if (this.xmlMode) {
                    location = this.TrackElement(this.state.ElementName, true);
                } else location = new ResourceLocation(this.keepPrefixes ? this.state.ElementName : this.StripPrefix(
                    this.state.ElementName));

                this.OnElementOpen(location.BaseUri, location.Value, this.state.ElementName, isEmpty);
                if (this.state.BuildDom) {
                    // The first node built becomes DocumentRoot; each later node is appended to
                    // the current node and then becomes current itself.
                    this.CurrentNode = new XmlNode(this.CurrentNode, location, this.Attributes, this.NamespaceDecls, this.state.ElementStart,
                    this.state.Position);
                    if (this.CurrentNode.GetParent() == null) this.DocumentRoot = this.CurrentNode; else
                        this.CurrentNode.GetParent().AppendChild(this.CurrentNode);
                    // A cached empty selection might now match the new node, so the cached path is
                    // dropped to make SelectNode walk again.
                    if (this.lastSelectedNode == null && this.state.LastXPath != null && this.state.LastXPath.Length >
                    0) {
                        this.state.LastXPath = "";
                    }
                }
            } else {
                this.OnElementOpen("", this.keepPrefixes ? this.state.ElementName : this.StripPrefix(this.state.ElementName),
                this.state.ElementName, isEmpty);
            }
            // Everything up to the end of the tag counts as consumed.
            this.RetryCount = this.tokenEnd;
        }
        /// <summary>
        /// Reports an end tag. Pending text is flushed first, so character events arrive before the
        /// close. For a self-closing tag the name is the one just opened; otherwise it is the end
        /// tag's name as marked by the end-tag states.
        /// </summary>
        private void CloseElement(bool isEmpty) {
            this.FlushText(0);
            string name = isEmpty ? (this.state.ElementName) : this.stringPool.Intern(this.TextBuffer, this.state.MarkStart,
            this.markEnd);

            if (this.inScript && ByteUtil.SameIgnoringCase(name, "SCRIPT")) {
                this.inScript = false;
            }
            ResourceLocation location;
            if (this.state.BuildDom || this.xmlMode) {
                if (this.xmlMode) {
                    location = this.TrackElement(name, false);
                } else location = new ResourceLocation(this.keepPrefixes ? name :
                    this.StripPrefix(name));

                // Records where the element ends. position takes state.Position, just past the '>'
                // in the usual case. size takes the index of the end tag's '<', or ordinal for an
                // empty element.
                if (this.state.BuildDom && this.CurrentNode != null) {
                    this.CurrentNode.position = this.state.Position;
                    if (isEmpty) this.CurrentNode.size = this.CurrentNode.ordinal; else this.CurrentNode.size = this.state.ElementStart;
                    // Whitespace-only content otherwise goes out as whitespace events and is never
                    // added to nodeText. With PreserveWhitespace it is stored as the text of a
                    // node that has none.
                    if (this.state.PreserveWhitespace && this.CurrentNode.GetText().Length == 0) {
                        if (this.CurrentNode.size > this.CurrentNode.ordinal) {
                            bool allWhitespace = true;
                            int index = this.CurrentNode.ordinal;
                            while (allWhitespace && index < this.CurrentNode.size) {
                                if ((this.charTable[this.TextBuffer[index]] & 1) == 0) allWhitespace = false;
                                index++;
                            }
                            string text = this.GetNodeSlice(this.CurrentNode.ordinal, this.CurrentNode.size);
                            if (allWhitespace) this.CurrentNode.SetText(text);
                        }
                    }
                }

                // The parent is read before the close event. The root has no parent, so
                // CurrentNode stays on the root after the document closes and the node accessors
                // keep answering for it.
                XmlNode parent = this.CurrentNode == null ? null : this.CurrentNode.GetParent() ;

                this.OnElementClose(location.BaseUri, location.Value, name, isEmpty);
                if (this.state.BuildDom && parent != null) this.CurrentNode = parent;
                // The close event has already been sent, so a mismatched end tag reaches the
                // listener before code 201 is thrown. On a match the name is popped,
                // OnNamespaceEnd receives GetValue of each declaration in this element's scope,
                // and the scope is left.
                if (this.xmlMode) {

                    if (this.OpenElements.IsEmpty() || !name.Equals(this.OpenElements.LastItem())) {
                        throw new CryptoException(201, "Unbalanced element tag: " + name);
                    }
                    this.OpenElements.DeleteAt(this.OpenElements.ItemCount() - 1);
                    List<XmlAttribute> scope = this.namespaceScopes.GetCurrentScope() ;
                    if (scope != null) {
                        for (int index = 0; index < scope.Count; index++) {
                            this.OnNamespaceEnd(scope[index].GetValue());
                        }
                    }

                    this.namespaceScopes.ExitScope();
                }
            } else {
                this.OnElementClose("", this.keepPrefixes ? name : this.StripPrefix(name), name, isEmpty);
            }

            this.state.MarkStart = this.state.Position;
            this.RetryCount = this.tokenEnd;
        }
        /// <summary>
        /// The comment text runs from just after '&lt;!--' to just before the closing dashes, as
        /// marked by the comment states.
        /// </summary>
        private void HandleComment() {
            this.FlushText(0);
            this.OnComment(this.GetMarkedText());
            this.RetryCount = this.tokenEnd;
        }
        /// <summary>
        /// Handles any '&lt;?...?&gt;' block. Text after the first space is scanned for name=value
        /// pairs: 'xml version="1.0" encoding="utf-8"' yields version and encoding, and the
        /// encoding value is also kept in DeclaredEncoding. The pairs stay in Attributes only while
        /// OnXmlDeclaration runs and are cleared afterwards.
        /// </summary>
        private void HandleXmlDeclaration() {
            this.FlushText(0);
            string declaration;
            if (this.state.MarkStart < this.markEnd)
                declaration = this.GetBufferRange(this.state.MarkStart, this.markEnd);
            else declaration = "";
            int space = declaration.IndexOf(" ");
            if (space > -1) {
                string rest = ByteUtil.SubstringFrom(declaration, space + 1);
                RegexReplacer match = attributePattern.FindAll(rest);
                // Pairs are read only when IsAtEnd returns true, then one more per MoveNext until
                // that returns false.
                if (match.IsAtEnd()) {
                    do {
                        string name = match.GetGroupValue(1);
                        string value = match.GetGroupValue(3);
                        if (ByteUtil.SameIgnoringCase(name, "encoding")) {
                            this.state.DeclaredEncoding = value;
                        }

                        if (this.state.FireAttributeEvents) {
                            this.OnAttributeDecl(name, value);
                        } else
                            this.Attributes.Add(new QualifiedAttribute(name, "", "", value));
                    } while (match.MoveNext());
                }
            }

            this.OnXmlDeclaration(declaration);
            if (!this.state.FireAttributeEvents) this.Attributes.Clear();

            this.RetryCount = this.tokenEnd;
            this.state.MarkStart = this.state.Position;
        }
        /// <summary>
        /// The declaration text runs from just after '&lt;!' to just before the closing '&gt;',
        /// including any internal subset.
        /// </summary>
        private void HandleDocType() {
            this.FlushText(0);
            this.OnDocType(this.GetMarkedText());
            this.RetryCount = this.tokenEnd;
        }
        /// <summary>
        /// Reports a '&lt;![kind[...]]&gt;' section. The kind is the marked text between '&lt;!['
        /// and the inner '[', and the content is the run between that '[' and ']]&gt;'. For
        /// '&lt;![CDATA[a&lt;b]]&gt;' the listener gets "CDATA" and "a&lt;b", and with BuildDom the
        /// content joins the current node's text. The listener receives the kind trimmed, while the
        /// CDATA check below compares it untrimmed and case-sensitively.
        /// </summary>
        private void HandleSection() {
            string kind = this.GetMarkedText();
            string content = "";
            if (this.state.TextEnd > this.textStart) content = this.GetSpanText();
            this.CompareIgnoreCase(kind.Trim(), content);

            if (this.state.BuildDom && kind.Equals("CDATA")
            && this.CurrentNode != null) {
                this.CurrentNode.nodeText += content;
            }
            this.RetryCount = this.tokenEnd;
            this.textStart = this.state.Position;
            this.state.MarkStart = this.state.Position;
        }
        /// <summary>
        /// In XML mode, resolves an element's namespace and keeps elementStack in step with open
        /// tags. An end tag whose name matches the top entry pops it and reuses its resolution. A
        /// different name is resolved afresh without popping, and the OpenElements check in
        /// CloseElement then rejects it. Peek on an empty stack throws InvalidOperationException,
        /// which is turned into code 201 here.
        /// </summary>
        private ResourceLocation TrackElement(string name, bool opening) {
            ResourceLocation location = null;

            if (opening) {
                location = this.ResolveElementName(name);
                this.elementStack.Push(location);
            } else {
                try {
                    location = this.elementStack.Peek();
                } catch (Exception) {
                    throw new CryptoException(201, "Unbalanced element tag: " + name);
                }
                if (location.Name.Equals(name)) {
                    this.elementStack.Pop();
                } else {
                    location = this.ResolveElementName(name);
                }
            }
            return location;
        }

        /// <summary>
        /// Splits at the first colon: "a:b" gives prefix "a" and local name "b", while a leading
        /// colon, as in ":b", counts as no prefix. The empty prefix is looked up like any other.
        /// </summary>
        private ResourceLocation ResolveElementName(string name) {
            int colon = name.IndexOf(':');
            string localName;
            string prefix;
            if (colon > 0) {
                localName = ByteUtil.SubstringFrom(name, colon + 1);
                prefix = ByteUtil.Slice(name, 0, colon);
            } else {
                localName = name;
                prefix = "";
            }
            string namespaceUri = this.LookupElementNamespace(prefix);

            return new ResourceLocation(prefix, localName, namespaceUri, name);
        }
        /// <summary>
        /// An undeclared prefix throws code 202 unless IgnoreBadElementPrefixes (bit 2) is set; in
        /// that case it is reported through FireError and the namespace is "".
        /// </summary>
        private string LookupElementNamespace(string prefix) {
            XmlAttribute namespaceDecl = this.namespaceScopes.FindAttribute(prefix) ;
            if (namespaceDecl == null) {
                string message = "Unknown element prefix (can't find namespace).";
                if (!this.GetIgnoreBadElementPrefixes()) {
                    throw new CryptoException(202, message);
                }
                this.FireError(202, message);
                return ("");
            } else return (namespaceDecl.GetValue());
        }
        /// <summary>
        /// Unlike element names, an unprefixed attribute gets namespace "" with no lookup.
        /// Undeclared prefixes follow IgnoreBadAttributePrefixes (bit 1) and throw code 203 when it
        /// is clear.
        /// </summary>
        private string LookupAttributeNamespace(string prefix) {
            if (prefix == null || prefix.Length == 0) {
                return "";
            }
            XmlAttribute namespaceDecl = this.namespaceScopes.FindAttribute(prefix) ;
            if (namespaceDecl == null) {
                string message = "Unknown attribute prefix (can't find namespace).";
                if (!this.GetMultibyteFlag()) {
                    throw new CryptoException(203, message);
                }
                this.FireError(203, message);
                return ("");
            } else return (namespaceDecl.GetValue());
        }
        /// <summary>
        /// Drops the prefix for events when keepPrefixes is false; a colon at index 0 leaves the
        /// name unchanged.
        /// </summary>
        private string StripPrefix(string name) {
            int colon = name.IndexOf(':');
            if (colon > 0) {
                return (ByteUtil.SubstringFrom(name, colon + 1));
            } else return name;
        }
        /// <summary>
        /// Frees consumed input when content is not cached. It cuts the front of the buffer and
        /// shifts every index by the same amount, with indexes below the cut clamped to 0, while
        /// BufferOffset adds up the removed characters for absolute offsets. With RetryCount 100
        /// outside text mode, the first 100 characters go, BufferOffset rises by 100, and Position
        /// 130 becomes 30. In text mode, when unreported text starts before RetryCount, the cut is
        /// made at textStart so that text survives.
        /// </summary>
        private void CompactBuffer() {
            if (this.state.Mode == 0 && this.textStart < this.RetryCount) {
                this.TextBuffer.Remove(0, this.textStart);
                this.RetryCount = this.textStart;
                this.state.BufferOffset = this.state.BufferOffset + this.textStart;
            } else if (this.RetryCount > 0) {
                int count = this.RetryCount < this.TextBuffer.Length ? this.RetryCount : this.TextBuffer.Length;
                this.TextBuffer.Remove(0, count);
                this.state.BufferOffset = this.state.BufferOffset + count;
            }
            if (this.RetryCount > 0) {
                this.state.MarkStart = this.state.MarkStart < this.RetryCount ? 0 : this.state.MarkStart - this.RetryCount;
                this.markEnd = this.markEnd < this.RetryCount ? 0 : this.markEnd - this.RetryCount;
                this.textStart = this.textStart < this.RetryCount ? 0 : this.textStart - this.RetryCount;
                this.state.TextEnd = this.state.TextEnd < this.RetryCount ? 0 : this.state.TextEnd - this.RetryCount;
                this.tokenEnd = this.tokenEnd < this.RetryCount ? 0 : this.tokenEnd - this.RetryCount;
                this.state.Position = this.state.Position < this.RetryCount ? 0 : this.state.Position - this.RetryCount;
                this.state.ElementStart = this.state.ElementStart < this.RetryCount ? 0 : this.state.ElementStart - this.RetryCount;
                this.entityStart = this.entityStart < this.RetryCount ? 0 : this.entityStart - this.RetryCount;
                this.entityEnd = this.entityEnd < this.RetryCount ? 0 : this.entityEnd - this.RetryCount;
                this.RetryCount = 0;
            }
        }
        /// <summary>
        /// The reserved prefix "xml" maps to its fixed namespace URI without a lookup; any other
        /// prefix, or none, goes to LookupAttributeNamespace.
        /// </summary>
        private ResourceLocation ResolveAttributeName(string name) {
            string localName = name;
            string namespaceUri = "";
            string prefix = "";
            int colon = name.IndexOf(':');
            if (colon > 0) {
                prefix = ByteUtil.Slice(name, 0, colon);
                if (prefix.Equals("xml")) {
                    namespaceUri = "http://www.w3.org/XML/1998/namespace";
                }
                localName = ByteUtil.SubstringFrom(name, colon + 1);
            }
            if (namespaceUri.Length == 0) namespaceUri = this.LookupAttributeNamespace(prefix);
            return new ResourceLocation(prefix, localName, namespaceUri, name);
        }
        /// <summary>
        /// Parses up to end and then, when CheckPendingException is set, calls the inherited
        /// RethrowPendingError.
        /// </summary>
        private void ParseBuffered(int end) {
            this.ProcessInput(end);
            if (this.checkPendingException) this.RethrowPendingError();
        }
        /// <summary>
        /// Runs the state machine from state.Position to end. Each state either reads characters
        /// itself or sets the next state. On reaching end it returns with Mode and all indexes
        /// kept, so the next chunk resumes mid-token. Decrementing Position makes the current
        /// character be read again by the next state. States 8, 2 and 13 are tested before the
        /// switch because each hands the same character on to another state.
        /// </summary>
        private void ProcessInput(int end) {
            while (true) {
                if (this.state.Position == end) return;
                char ch = this.TextBuffer[this.state.Position];
                this.state.Position++;

                // After markup, whitespace is skipped. If the skipped run ends at '<', or
                // whitespace is not preserved, it is reported as one whitespace event ending
                // before the current character. That character is then handled as text.
                if (this.state.Mode == 8) {
                    while ((this.charTable[ch] & 1) != 0) {
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    if (ch == '<' || !this.state.PreserveWhitespace) {
                        this.tokenEnd = this.state.Position - 1;
                        this.state.TextEnd = this.state.Position - 1;
                        this.state.MarkStart = this.state.Position - 1;
                        this.FlushText(1);
                    }
                    this.state.Mode = 0;
                }
                // Looks at the character after '<'. A name start, '/', '?' or '!' begins a tag;
                // anything else makes the '<' ordinary text, as in "a < b", which XML mode with
                // ValidateLessThanSign rejects with code 204.
                if (this.state.Mode == 2) {
                    this.state.ElementStart = this.state.Position - 2;
                    if ((this.charTable[ch] & 2) == 0 && ch != '/' && ch != '?' && ch != '!') {
                        this.textStart = this.state.Position - 2;
                        this.state.Mode = 0;
                        this.state.Position--;
                        if (this.xmlMode && this.validateLessThan && this.TextBuffer[this.state.Position - 1] == '<')
                            throw new CryptoException(204, "Unescaped character < in the XML");
                        continue;
                    }
                    this.state.Mode = 1;
                }
                // Looks at the character after '</'. Anything but a name start makes the '</'
                // text. Otherwise the name is read, and markEnd stops at its first non-name
                // character.
                if (this.state.Mode == 13) {
                    if (this.TextBuffer[this.state.Position - 2] == '/' && (this.charTable[ch] & 2) == 0) {
                        this.textStart--;
                        this.state.Mode = 0;
                        this.state.Position--;
                        continue;
                    }
                    while ((this.charTable[ch] & 4) != 0) {
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    this.state.Mode = 29;
                    this.markEnd = this.state.Position - 1;
                }

                switch (this.state.Mode) {
                // Text. '&' starts an entity unless IsVerified is set. '<' ends the run with its
                // trailing whitespace split off, and with FlushOnNewLine each newline sends the
                // text so far.
                case 0:
                    while (true) {
                        if (ch == '&' && !this.IsVerified) {
                            this.state.TextEnd = this.state.Position - 1;
                            this.entityStart = this.state.Position;
                            this.state.Mode = 14;
                            break;
                        }
                        if (ch == '<') {
                            this.tokenEnd = this.state.Position - 1;
                            this.state.TextEnd = this.state.Position - 1;
                            this.state.MarkStart = this.state.Position;
                            this.FlushText(2);
                            this.state.Mode = 2;
                            if (!this.state.FireAttributeEvents) this.Attributes = new DataBuffer();
                            break;
                        }
                        if (ch == '\n' && this.state.FlushOnNewLine) {
                            this.tokenEnd = this.state.Position;
                            this.state.TextEnd = this.state.Position;
                            this.FlushText(3);
                        }
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    break;
                // Entity in text: '#' and name characters extend the name. The first other
                // character ends it; the text before '&' is flushed, and the expansion is sent as
                // its own characters event.
                case 14:
                    while (this.state.Mode == 14) {
                        if ((this.charTable[ch] & 4) != 0 || ch == '#') {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        } else {
                            this.tokenEnd = this.state.Position;
                            this.entityEnd = this.state.Position - 1;
                            this.FlushText(0);
                            string text = this.ResolveEntity(ch);
                            this.state.TextEnd = this.state.Position;
                            this.EmitText(text);
                            this.state.Mode = 0;
                            // A reference ended by a character other than ';' (such as "&amp " or
                            // "&lt<") reads that character again as normal text.
                            if (ch != ';') {
                                this.textStart--;
                                this.state.Position--;
                            }
                        }
                    }
                    break;
                // Entity in an unquoted value. The literal part before '&' and the expansion go
                // into valueBuilder, and the value state resumes. After ';' the next literal part
                // starts past it; any other terminator is read again by the value state, and the
                // next literal part begins at it.
                case 15:
                    while (this.state.Mode == 15) {
                        if ((this.charTable[ch] & 4) != 0 || ch == '#') {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        } else {
                            this.tokenEnd = this.state.Position;
                            this.entityEnd = this.state.Position - 1;
                            string text = this.ResolveEntity(ch);
                            // The range check skips an empty literal part, such as when the value
                            // starts with '&'.
                            if (this.markEnd > this.state.MarkStart) this.valueBuilder.Add(this.GetBufferRange(this.state.MarkStart, this.markEnd));
                            this.valueBuilder.Add(text);
                            this.markEnd = this.state.MarkStart = this.entityEnd;
                            this.state.Mode = 7;
                            if (ch != ';') {
                                this.state.Position--;
                            } else {
                                this.state.MarkStart = this.state.Position;
                            }
                        }
                    }
                    break;
                // Same as state 15 for single-quoted values, returning to state 11.
                case 16:
                    while (this.state.Mode == 16) {
                        if ((this.charTable[ch] & 4) != 0 || ch == '#') {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        } else {
                            this.tokenEnd = this.state.Position;
                            this.entityEnd = this.state.Position - 1;
                            string text = this.ResolveEntity(ch);
                            this.valueBuilder.Add(this.GetBufferRange(this.state.MarkStart, this.markEnd));
                            this.valueBuilder.Add(text);
                            this.markEnd = this.state.MarkStart = this.entityEnd;
                            this.state.Mode = 11;
                            if (ch != ';') {
                                this.state.Position--;
                            } else {
                                this.state.MarkStart = this.state.Position;
                            }
                        }
                    }
                    break;
                // Same as state 15 for double-quoted values, returning to state 12.
                case 17:
                    while (this.state.Mode == 17) {
                        if ((this.charTable[ch] & 4) != 0 || ch == '#') {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        } else {
                            this.tokenEnd = this.state.Position;
                            this.entityEnd = this.state.Position - 1;
                            string text = this.ResolveEntity(ch);
                            this.valueBuilder.Add(this.GetBufferRange(this.state.MarkStart, this.markEnd));
                            this.valueBuilder.Add(text);
                            this.markEnd = this.state.MarkStart = this.entityEnd;
                            this.state.Mode = 12;
                            if (ch != ';') {
                                this.state.Position--;
                            } else {
                                this.state.MarkStart = this.state.Position;
                            }
                        }
                    }
                    break;
                // Inside '<?': only a '>' right after '?' ends the block, and the marked text
                // stops before the '?'.
                case 21:
                    while (this.state.Mode == 21) {
                        if (ch == '>' && this.TextBuffer[this.state.Position - 2] == '?') {
                            this.tokenEnd = this.state.Position;
                            this.markEnd = this.state.Position - 2;
                            this.HandleXmlDeclaration();
                            this.state.Mode = 8;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                // '<!-' followed by '-' opens a comment whose text starts here; anything else is
                // read as a declaration.
                case 19:
                    if (ch == '-') {
                        this.state.MarkStart = this.state.Position;
                        this.state.Mode = 20;
                    } else {
                        this.state.Mode = 23;
                    }
                    break;
                // Comment body: a '-' may begin the closing dashes.
                case 20:
                    while (this.state.Mode == 20) {
                        if (ch == '-') {
                            this.state.Mode = 30;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                // A second '-' completes '--'; otherwise the first dash belonged to the comment.
                case 30:
                    if (ch == '-') {
                        this.state.Mode = 31;
                    } else {
                        this.state.Mode = 20;
                    }
                    break;
                // After '--' a comment must end with '>', or code 204 is thrown, in XML and HTML
                // alike. With HTMLComments set, another '-' returns to state 19, and whitespace
                // right after '--' reports the comment while staying in this state.
                case 31:
                    if (this.IsEnabled) {
                        if (ch == '-') {
                            this.state.Mode = 19;
                            break;
                        }
                        if (char.IsWhiteSpace(ch)) {
                            if (this.TextBuffer[this.state.Position - 3] == '-' && this.TextBuffer[this.state.Position - 2] == '-') {
                                this.tokenEnd = this.state.Position;
                                this.markEnd = this.state.Position - 3;
                                this.HandleComment();
                            }
                            break;
                        }
                    }
                    if (ch != '>') {
                        throw new CryptoException(204, "Invalid XML: extra characters in comment declaration.");
                    }
                    this.tokenEnd = this.state.Position;
                    this.markEnd = this.state.Position - 3;
                    this.HandleComment();
                    this.textStart = this.state.Position;
                    this.state.Mode = 8;
                    break;
                // After '<![': the text up to '[' is the section kind, and ']>' closes a section
                // that has no content.
                case 25:
                    while (this.state.Mode == 25) {
                        if (ch == '[') {
                            this.state.Mode = 24;
                            this.textStart = this.state.Position;
                            this.markEnd = this.state.Position - 1;
                        } else if (ch == '>' && this.TextBuffer[this.state.Position - 2] == ']') {
                            this.tokenEnd = this.state.Position;
                            this.markEnd = this.state.Position - 2;
                            this.HandleSection();
                            this.state.Mode = 0;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                // Section content runs to ']]>'; state.TextEnd stops before the two brackets.
                case 24:
                    while (this.state.Mode == 24) {
                        if (ch == '>' && this.TextBuffer[this.state.Position - 2] == ']' && this.TextBuffer[this.state.Position - 3] == ']') {
                            this.tokenEnd = this.state.Position;
                            this.state.TextEnd = this.state.Position - 3;
                            this.HandleSection();
                            this.state.Mode = 0;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                // After '<!': '[' opens a section, '-' may open a comment, '>' ends an empty '<!>'
                // without any event, and anything else starts a declaration such as a DOCTYPE.
                case 22:
                    switch (ch) {
                    case '[':
                        this.state.MarkStart = this.state.Position;
                        this.state.Mode = 25;
                        break;
                    case '-':
                        this.state.Mode = 19;
                        break;
                    case '>':
                        this.textStart = this.state.Position;
                        this.state.Mode = 8;
                        break;
                    default:
                        this.state.Mode = 23;
                        break;
                    }
                    break;
                // Declaration: '>' ends it only outside a bracketed internal subset and outside
                // quotes, so the '>' inside '[<!ENTITY a "b">]' does not end it.
                case 23:
                    while (this.state.Mode == 23) {
                        switch (ch) {
                        case '>':
                            this.tokenEnd = this.state.Position;
                            this.markEnd = this.state.Position - 1;
                            this.HandleDocType();
                            this.state.Mode = 8;
                            break;
                        case '[':
                            this.state.Mode = 28;
                            break;
                        case '"':
                            this.state.Mode = 27;
                            break;
                        case '\'':
                            this.state.Mode = 26;
                            break;
                        default:
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                            break;
                        }
                    }
                    break;
                // Internal subset, skipped up to ']'.
                case 28:
                    while (this.state.Mode == 28) {
                        if (ch == ']') {
                            this.state.Mode = 23;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                // Quoted text inside a declaration, skipped to its closing quote; state 27 does
                // the same for double quotes.
                case 26:
                    while (this.state.Mode == 26) {
                        if (ch == '\'') {
                            this.state.Mode = 23;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                case 27:
                    while (this.state.Mode == 27) {
                        if (ch == '"') {
                            this.state.Mode = 23;
                        } else {
                            if (this.state.Position == end) return;
                            ch = this.TextBuffer[this.state.Position++];
                        }
                    }
                    break;
                // Tag name: name characters are consumed, and the first other character decides
                // what kind of tag this is. Inside SCRIPT content a start tag goes back to text
                // mode along with its '<', while end tags, '<!' and '<?' are still parsed.
                case 1:
                    while ((this.charTable[ch] & 4) != 0) {
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    this.tokenEnd = this.state.Position;
                    if (ch == '!') {
                        this.state.MarkStart = this.state.Position;
                        this.FlushText(0);
                        this.state.Mode = 22;
                    } else if (ch == '?') {
                        this.state.MarkStart = this.state.Position;
                        this.FlushText(0);
                        this.state.Mode = 21;
                    } else if (ch == '/' && this.TextBuffer[this.state.Position - 2] == '<') {
                        this.state.Mode = 13;
                        this.state.MarkStart = this.state.Position;
                    } else if (this.inScript) {
                        this.textStart--;
                        this.state.Mode = 0;
                        this.state.Position--;
                    } else {
                        // markEnd stops before the character that ended the name, and a '/>' right
                        // after the name makes an empty element.
                        this.markEnd = this.state.Position - 1;
                        this.EndElementName();
                        if (ch == '>') {
                            this.textStart = this.state.Position;
                            if (this.TextBuffer[this.state.Position - 2] == '/') {
                                this.EmptyElement();
                            } else {
                                this.OpenElement(false);
                            }
                            this.state.Mode = 8;
                        } else {
                            this.state.Mode = 3;
                        }
                    }
                    break;
                // Between attributes: whitespace and '/' are skipped, with textStart moving along.
                // In XML mode an attribute name must begin with a name-start character, or code
                // 204 is thrown.
                case 3:
                    while ((this.charTable[ch] & 1) != 0 || ch == '/') {
                        this.textStart = this.state.Position;
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    if (ch == '>') {
                        this.tokenEnd = this.state.Position;
                        this.textStart = this.state.Position;
                        if (this.TextBuffer[this.state.Position - 2] == '/') {
                            this.EmptyElement();
                        } else {
                            this.OpenElement(false);
                        }
                        this.state.Mode = 8;
                    } else {
                        if (this.xmlMode && (this.charTable[ch] & 2) == 0) {
                            throw new CryptoException(204,
                            "Invalid character " + ch + " used as the Attribute Name"
                            );
                        }
                        this.state.MarkStart = this.state.Position - 1;
                        this.state.Mode = 4;
                    }
                    break;
                // Attribute name, ended by whitespace, '=', '/' or '>'. Whitespace may still be
                // followed by '='. '/' or '>' ends an attribute with no value, so <input disabled>
                // stores disabled with "".
                case 4:
                    while (true) {
                        bool isSpace = (this.charTable[ch] & 1) != 0;
                        bool isClose = ch == '>';
                        bool isEquals = ch == '=';
                        bool isSlash = ch == '/';
                        if (isSlash || isEquals || isClose || isSpace) {
                            this.markEnd = this.state.Position - 1;
                            this.EndAttributeName();
                            if (isSpace) {
                                this.state.Mode = 5;
                                this.state.MarkStart = this.state.Position;
                            } else if (isEquals) {
                                this.state.Mode = 6;
                            } else {
                                this.markEnd = this.state.Position - 1;
                                this.EndAttribute();
                                if (isClose) {
                                    this.textStart = this.state.Position;
                                    if (this.TextBuffer[this.state.Position - 2] == '/') {
                                        this.EmptyElement();
                                    } else {
                                        this.OpenElement(false);
                                    }
                                    this.state.Mode = 8;
                                } else {
                                    this.state.Mode = 5;
                                }
                            }
                            break;
                        }
                        if (this.xmlMode && (this.charTable[ch] & 4) == 0) throw new CryptoException(204, "Invalid character " + ch + " used as the Attribute Name");
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    break;
                // After a name and whitespace: '=' leads to the value and '>' ends the tag. Any
                // other character ends the earlier attribute with an empty value and starts the
                // next name.
                case 5:
                    while ((this.charTable[ch] & 1) != 0) {
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    this.state.MarkStart = this.state.Position - 1;
                    switch (ch) {
                    case '>':
                        this.tokenEnd = this.state.Position;
                        this.markEnd = this.state.Position - 1;
                        this.EndAttribute();
                        if (this.TextBuffer[this.state.Position - 2] == '/') {
                            this.EmptyElement();
                        } else {
                            this.OpenElement(false);
                        }
                        this.state.Mode = 8;
                        break;
                    case '=':
                        this.state.Mode = 6;
                        break;
                    default:
                        this.markEnd = this.state.Position - 1;
                        this.EndAttribute();
                        this.state.MarkStart = this.state.Position - 1;
                        this.state.Mode = 4;
                        break;
                    }
                    break;
                // After '=': a quote selects a quoted state with MarkStart after the quote, '&'
                // starts an entity at the very beginning of an unquoted value, and other
                // characters start an unquoted value. In HTML, '>' here ends the attribute and the
                // tag; XML rejects it.
                case 6:
                    while ((this.charTable[ch] & 1) != 0) {
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    switch (ch) {
                    case '>':
                        if (this.xmlMode) {
                            throw new CryptoException(204, "Invalid XML markup.");
                        }
                        this.tokenEnd = this.state.Position;
                        this.markEnd = this.state.Position - 1;
                        this.EndAttribute();
                        if (this.TextBuffer[this.state.Position - 2] == '/') {
                            this.EmptyElement();
                        } else {
                            this.OpenElement(false);
                        }
                        this.state.Mode = 8;
                        break;
                    case '\'':
                        this.state.Mode = 11;
                        this.state.MarkStart = this.state.Position;
                        break;
                    case '"':
                        this.state.Mode = 12;
                        this.state.MarkStart = this.state.Position;
                        break;
                    case '&':
                        this.state.Mode = 15;
                        this.entityStart = this.state.Position;
                        this.useValueBuilder = true;
                        this.valueBuilder.SetLength(0);
                        break;
                    default:
                        this.state.MarkStart = this.state.Position - 1;
                        this.state.Mode = 7;
                        break;
                    }
                    break;
                // Unquoted value, ended by whitespace or '>'. A '/' just before '>' makes the
                // element empty and is left out of the value, so <a b=c/> gives b the value "c".
                // Here '&' starts an entity regardless of IsVerified.
                case 7:
                    while (true) {
                        bool isClose = ch == '>';
                        if (ch == '&') {
                            this.state.Mode = 15;
                            this.entityStart = this.state.Position;
                            if (!this.useValueBuilder) {
                                this.useValueBuilder = true;
                                this.valueBuilder.SetLength(0);
                            }
                            this.markEnd = this.state.Position - 1;
                            break;
                        }
                        if ((this.charTable[ch] & 1) != 0 || isClose) {
                            this.markEnd = this.state.Position - 1;
                            bool selfClosing = this.TextBuffer[this.state.Position - 2] == '/';
                            if (isClose && selfClosing) {
                                this.markEnd = this.state.Position - 2;
                            }
                            this.tokenEnd = this.state.Position;
                            this.EndAttribute();
                            if (isClose) {
                                this.textStart = this.state.Position;
                                if (selfClosing) {
                                    this.EmptyElement();
                                } else {
                                    this.OpenElement(false);
                                }
                                this.state.Mode = 8;
                            } else {
                                this.state.Mode = 3;
                            }
                            break;
                        }
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    break;
                // Single-quoted value: markEnd stops before the closing quote, then state 3
                // resumes. '&' starts an entity unless IsVerified is set; state 12 does the same
                // for double quotes.
                case 11:
                    while (true) {
                        if (ch == '&' && !this.IsVerified) {
                            if (!this.useValueBuilder) {
                                this.useValueBuilder = true;
                                this.valueBuilder.SetLength(0);
                            }
                            this.markEnd = this.state.Position - 1;
                            this.entityStart = this.state.Position;
                            this.state.Mode = 16;
                            break;
                        }
                        if (ch == '\'') {
                            this.markEnd = this.state.Position - 1;
                            this.EndAttribute();
                            this.state.Mode = 3;
                            break;
                        }
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    break;
                case 12:
                    while (true) {
                        if (ch == '&' && !this.IsVerified) {
                            if (!this.useValueBuilder) {
                                this.useValueBuilder = true;
                                this.valueBuilder.SetLength(0);
                            }
                            this.markEnd = this.state.Position - 1;
                            this.entityStart = this.state.Position;
                            this.state.Mode = 17;
                            break;
                        }
                        if (ch == '"') {
                            this.markEnd = this.state.Position - 1;
                            this.EndAttribute();
                            this.state.Mode = 3;
                            break;
                        }
                        if (this.state.Position == end) return;
                        ch = this.TextBuffer[this.state.Position++];
                    }
                    break;
                // After an end tag's name, whitespace is skipped. The first other character closes
                // the element, and if it is not '>', the rest of the tag is handled by state 18.
                case 29:
                    if ((this.charTable[ch] & 1) == 0) {
                        this.tokenEnd = this.state.Position;
                        this.CloseElement(false);
                        this.state.Mode = ch != '>' ? 18 : 8;
                    }
                    break;
                // Extra characters in an end tag: XML rejects them with code 204, and HTML skips
                // ahead to '>'.
                case 18:
                    if (this.xmlMode) {
                        throw new CryptoException(204, "Invalid XML markup.");
                    }
                    if (ch == '>') {
                        this.state.Mode = 0;
                    }
                    break;
                default:
                    break;
                }
            }
        }
        /// <summary>
        /// Copy-on-write: the first modification makes a private copy of CharFlags, and later calls
        /// find the private table and do nothing.
        /// </summary>
        private void EnsurePrivateCharTable() {
            if (this.charTable == CharFlags) {
                this.charTable = new byte[CharFlags.Length];
                ArrayUtil.CopyElements(CharFlags, 0, this.charTable, 0, CharFlags.Length);
            }
        }
        /// <summary>
        /// Forwards to the listener when one was given. The hooks below do the same, except
        /// OnAttributeDecl.
        /// </summary>
        public virtual void OnCharacters(string text) {
            if (this.listener != null) {
                this.listener.V(text);
            }
        }
        public virtual void OnNamespaceDecl(string prefix, string uri) {
            if (this.listener != null) {
                this.listener.n(prefix, uri);
            }
        }
        public virtual void OnNamespaceEnd(string uri) {
            if (this.listener != null) {
                this.listener.J(uri);
            }
        }
        public virtual void OnWhitespace(string text) {
            if (this.listener != null) {
                this.listener.x(text);
            }
        }
        /// <summary>
        /// The value is passed in a one-element array. Whatever text[0] holds after the call
        /// replaces the builder's contents and becomes the entity's text.
        /// </summary>
        public virtual void OnEntityReference(string name, TextBuilder value) {
            if (this.listener != null) {
                string[] text = new string[1];
                text[0] = value.Text();
                this.listener.J(name, text);
                value.SetLength(0);
                value.Add(text[0]);
            }
        }
        public virtual void OnElementOpen(string namespaceUri, string localName, string qualifiedName, bool isEmpty) {
            if (this.listener != null) {
                this.listener.C(namespaceUri, localName, qualifiedName, isEmpty);
            }
        }
        public virtual void OnElementClose(string namespaceUri, string localName, string qualifiedName, bool isEmpty) {
            if (this.listener != null) {
                this.listener.U(namespaceUri, localName, qualifiedName, isEmpty);
            }
        }
        /// <summary>
        /// Receives attribute and '&lt;?...?&gt;' pairs when FireAttributeEvents is set; this
        /// version discards them.
        /// </summary>
        public virtual void OnAttributeDecl(string name, string value) {
        }
        public virtual void OnXmlDeclaration(string text) {
            if (this.listener != null) {
                this.listener.u(text);
            }
        }
        public virtual void OnComment(string text) {
            if (this.listener != null) {
                this.listener.Q(text);
            }
        }
        /// <summary>
        /// Receives the trimmed section kind and its content from HandleSection.
        /// </summary>
        public virtual void CompareIgnoreCase(string kind, string content) {
            if (this.listener != null) {
                this.listener.f(kind, content);
            }
        }
        public virtual void OnDocType(string text) {
            if (this.listener != null) {
                this.listener.B(text);
            }
        }
        /// <summary>
        /// Sends the error code and message to the listener; prefix errors that are ignored rather
        /// than thrown arrive here.
        /// </summary>
        public override void FireError(int code, string message) {
            if (this.listener != null) {
                this.listener.G(code, message);
            }
        }
    }
}
