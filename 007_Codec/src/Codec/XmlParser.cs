/*
 * Streams XML-like text one character at a time through a numbered state machine and reports what
 * it recognizes to an optional events sink given to the constructor. Callers feed text through
 * AppendText or AppendEscaped, which hand each character to AppendCharacter; HandleChar then moves
 * between states, gathering text in textBuffer, names and values in parser.Buffer and entity names
 * in entityName, and calls the Finish helpers, StartElement and EndElement when a construct
 * closes. Those helpers resolve prefixes against a stack of namespace scopes, cache resolved names
 * in the entities table, can build a tree of Checks nodes, and fire the On callbacks. ReadString
 * reads and sets the switches by key, and ResetAll or Flush returns the parser to its starting
 * state.
 */
namespace Codec {
    using System;
    using System.Collections;

    internal sealed class XmlParser : ManagedResource {
        /// <summary>
        /// Passed as the isEmpty argument of StartElement and EndElement; the static constructor
        /// sets emptyTag to true and openTag to false.
        /// </summary>
        private static bool emptyTag;
        private static bool openTag;
        /// <summary>
        /// Compiled once in the static constructor and run over the body of each processing
        /// instruction to pull out name and value pairs from groups 1 and 3.
        /// </summary>
        private static PatternMatcher encodingPattern;
        private ResourceRecord defaultNamespace;
        /// <summary>
        /// Current state of HandleChar; 0 is plain text, and the other numbers are the tag,
        /// attribute, entity, comment, declaration and section states handled there.
        /// </summary>
        private int state;
        /// <summary>
        /// The character seen before parser.LastChar, updated together with it in ProcessChar so
        /// state 24 can check for two closing brackets before '&gt;'.
        /// </summary>
        private char previousChar;
        private ComparisonHelper textBuffer;
        private ComparisonHelper entityName;
        private ComparisonHelper entityValue;
        /// <summary>
        /// While non-null, AppendCharacter copies every input character here and the entity and
        /// comment states take their HasValueBuffer branches instead of resolving or reporting.
        /// </summary>
        private ComparisonHelper valueBuffer;
        /// <summary>
        /// Copy of every character fed in since the last reset, so its indexes line up with
        /// parser.Position and the Start and End offsets kept on nodes can be cut out by
        /// GetSubstring.
        /// </summary>
        protected internal ComparisonHelper captureBuffer;
        private string elementName;
        private string attributeName;
        /// <summary>
        /// When true, element and attribute names are resolved against namespace declarations, end
        /// tags are matched against openElements, and some malformed input throws instead of being
        /// tolerated.
        /// </summary>
        private bool processNamespaces;
        /// <summary>
        /// When true, StartElement and EndElement maintain a tree of Checks nodes, text is appended
        /// to the current node, and ResolveEntity produces replacement values.
        /// </summary>
        private bool buildDom;
        private bool relaxedComments;
        /// <summary>
        /// Stack of raw element names, pushed only while processNamespaces is on; EndElement throws
        /// when an end tag does not match its top.
        /// </summary>
        protected internal RecordList openElements;
        /// <summary>
        /// Stack of namespace scopes with one entry per open element; an entry stays null until a
        /// declaration is added to it, so lookups must skip nulls.
        /// </summary>
        protected internal RecordList pendingElements;
        /// <summary>
        /// Every namespace record seen while trackNamespaces is on, in order; StartElement hands
        /// this same list to each new node.
        /// </summary>
        protected internal RecordList declaredNamespaces;
        /// <summary>
        /// Cache of ResourceLocator entries keyed by raw name and, when the URI is non-empty, by
        /// name plus separator plus URI; RegisterEntity fills it and FindName reads it.
        /// </summary>
        protected internal Hashtable entities;
        private bool trackNamespaces;
        private string status;
        /// <summary>
        /// Attributes queued for the tag being read; StartElement gives the list to the new node
        /// and starts a fresh one, so attributes never carry over to the next element.
        /// </summary>
        protected internal RecordList pendingEvents;
        /// <summary>
        /// Innermost open node while buildDom is on; EndElement moves it to its parent once the
        /// element closes.
        /// </summary>
        protected internal Checks currentNode;
        protected internal Checks rootNode;
        private ResourceRecord currentNamespace;
        private string extraNameChars;
        private bool flushLines;
        private bool preserveWhitespace;
        private bool extraFlag;
        /// <summary>
        /// Index of the '&lt;' that began the most recent tag, recorded in state 2 as
        /// parser.Position minus 2 because Position already counts the character after it.
        /// </summary>
        private int tagStart;
        private nsoftware.core.IXmlpEvents events;
        /// <summary>
        /// Shared scanner fields: the last character, the name and value buffer, the script flag,
        /// the whitespace set, the position counter and the bit flags read by IsFlagA and IsFlagB.
        /// </summary>
        private ParserState parser;

        /// <summary>
        /// Sets every field to a known value, keeps the first argument as the events sink only when
        /// it implements the events interface (otherwise no callbacks fire), and turns capture on
        /// by default. InitializeBuffers must run last because ResetState, which it calls, clears
        /// the lists and buffers it creates.
        /// </summary>
        public XmlParser(object e, object p) : base(p) {
            defaultNamespace = new ResourceRecord(Resources.GetString(1631142466, null, 6), Resources.GetString(1631142468, null, 0));
            state = 0;
            parser.LastChar = '\0';
            previousChar = '\0';
            textBuffer = null;
            entityName = null;
            parser.Buffer = null;
            entityValue = null;
            valueBuffer = null;
            captureBuffer = null;
            elementName = null;
            attributeName = null;
            processNamespaces = false;
            buildDom = false;
            relaxedComments = false;
            openElements = null;
            pendingElements = null;
            declaredNamespaces = null;
            entities = new Hashtable();
            trackNamespaces = true;
            status = Resources.GetString(1631142464, null, 4);
            parser.Enabled = true;
            pendingEvents = null;
            currentNode = null;
            rootNode = null;
            currentNamespace = null;
            extraNameChars = Resources.GetString(1631142470, null, 2);
            parser.WhitespaceChars = Resources.GetString(1631142467, null, 7);
            // Value 3 sets both bit 1 (IsFlagA) and bit 2 (IsFlagB), so unresolved prefixes are
            // recorded as errors rather than thrown until a caller clears them.
            parser.Flags = 3;
            flushLines = true;
            parser.InScript = false;
            preserveWhitespace = false;
            extraFlag = false;
            parser.Position = 0;
            tagStart = 0;
            events = null;
            base.IsClosed = true;
            base.IsFlushed = false;
            if (e is nsoftware.core.IXmlpEvents) {
                events = (nsoftware.core.IXmlpEvents)e;
            }
            // Capture starts enabled, so GetCurrentValue can return text from the first character
            // onward.
            captureBuffer = new ComparisonHelper();
            InitializeBuffers();
        }

        /// <summary>
        /// Dispatches a setting by key: for most keys, when e.IsEnabled() is true the current value
        /// is formatted and returned, otherwise the value from e.Validate() is stored and a fixed
        /// reply string comes back. Keys not matched here fall through to the base class.
        /// </summary>
        protected internal override string ReadString(SettingsValidator e) {
            if (e.MatchesKey(nsoftware.core.GenCertDlg.GetString(988550034, 30, 0))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142470, null, 2), IsFlagA(), 'Ρ', 'ϑ');
                }
                SetFlagA(e.Validate());
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(Labels2.GetString(null, 806254878, 7, null))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142470, null, 2), IsFlagB(), 'g', '\u0017');
                }
                SetFlagB(e.Validate());
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(ExceptionFormatter.GetString(1743226904, 3, 4, 12))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142464, null, 4), IsCapturing(), '̌', 'ͼ');
                }
                SetCapture(e.Validate());
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(ListHandle.GetString(9, 415822433, 4, typeof(nsoftware.ZenviRio.UIBinder.BinderItem)))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142468, null, 0), relaxedComments, 'ϣ', 'Γ');
                }
                relaxedComments = e.Validate();
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(Config.GetString(1542654718, null, 7, typeof(KeyTableF)))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142470, null, 2), parser.Enabled, '\u0094', 'ä');
                }
                parser.Enabled = e.Validate();
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(Labels2.GetString(null, 806254850, 0, null))) {
                if (e.IsEnabled()) {
                    return Resources.GetString(1631142476, null, 8);
                }
                // This key only writes: the value is parsed by AddNamespace, and the read path
                // returns the fixed reply without a value.
                AddNamespace(e.GetValue());
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(ExceptionFormatter.GetString(1743226890, 15, 7, 1))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142467, null, 7), preserveWhitespace, '%', 'U');
                }
                preserveWhitespace = e.Validate();
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(Resources.GetString(1631144123, null, 1))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142476, null, 8), extraFlag, '\u000E', '~');
                }
                extraFlag = e.Validate();
                return Resources.GetString(1631142476, null, 8);
            }
            // This key answers only when IsEnabled is false, returning whether the given path
            // selects a node through IsKnownEntity.
            if (e.MatchesKey(nsoftware.core.GenCertDlg.GetString(988550068, 26, 3)) && !e.IsEnabled()) {
                return (string)Formatter.Format<object, object>(Resources.GetString(1631142471, null, 3), IsKnownEntity(e.GetValue()), 'Ǵ', 'Ƅ');
            }
            if (e.MatchesKey(FormatTable.GetString(typeof(KeyTableH), 732808110, 6, ' '))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142476, null, 8), base.IsClosed, '΅', 'ϵ');
                }
                base.IsClosed = e.Validate();
                return Resources.GetString(1631142476, null, 8);
            }
            if (e.MatchesKey(ExceptionFormatter.GetString(1743226937, 8, 1, 0))) {
                if (e.IsEnabled()) {
                    return (string)Formatter.Format<object, object>(Resources.GetString(1631142464, null, 4), base.IsFlushed, 'ͱ', '́');
                }
                base.IsFlushed = e.Validate();
                return Resources.GetString(1631142476, null, 8);
            }
            // This key answers only when IsEnabled is true, returning the captured text of the
            // root node.
            if (e.MatchesKey(Resources.GetString(1631145794, null, 5)) && e.IsEnabled()) {
                return GetCurrentValue();
            }
            return base.ReadString(e);
        }

        /// <summary>
        /// Declares a namespace from one string split at the first separator: the text before it is
        /// the prefix and the text after it the URI; input without the separator is ignored. The
        /// record goes into the innermost scope, so it is visible to FindNamespace until that scope
        /// is popped, and a ResetState clears it.
        /// </summary>
        public void AddNamespace(string e) {
            int separator = ComparisonHelper.IndexOf<string, string>(e, Config.GetString(1542654661, null, 8, typeof(nsoftware.core.IXmlpEvents)), 'ρ', 'Ί');
            if (separator <= -1) {
                return;
            }
            string prefix = CodecHelper.SubstringRange(e, 0, separator);
            string uri = CodecHelper.SubstringFrom(e, separator + 1);
            ResourceRecord record = new ResourceRecord(uri, prefix);
            if (trackNamespaces) {
                ListOps.Add<ArrayList, object>(declaredNamespaces, record, 284, 331);
            }
            // Cached entries whose Path equals the new prefix and whose Extension still holds a
            // fixed placeholder get the new URI, so later lookups through the cache pick up the
            // declaration.
            if (SystemHelpers.GetCount(entities) > 0) {
                IEnumerator keys = SystemHelpers.GetDictionaryEnumerator(entities);
                while (keys.MoveNext()) {
                    ResourceLocator entry = (ResourceLocator)SystemHelpers.GetItem(entities, (string)keys.Current);
                    if (StringComparer.AreEqual<string, string>(entry.Path, prefix, 650, 646)
                        && StringComparer.AreEqual<string, string>(entry.Extension, Resources.GetString(1631142467, null, 7), 895, 883)) {
                        entry.Extension = uri;
                    }
                }
            }
            // With no element open yet the scope stack is empty, so a null entry is pushed first
            // to hold document-level declarations.
            if (pendingElements.GetCount() == 0) {
                ListOps.Add<ArrayList, object>(pendingElements, null, 770, 853);
            }
            int last = pendingElements.GetCount() - 1;
            RecordList scope = (RecordList)pendingElements.GetAt(last);
            if (scope == null) {
                scope = new RecordList();
                pendingElements.SetAt(scope, last);
            }
            scope.Add(record);
        }

        /// <summary>
        /// Bit 1 of parser.Flags; clearing uses the mask -2, which has every bit set but bit 1.
        /// </summary>
        public void SetFlagA(bool e) {
            parser.Flags = e ? parser.Flags | 1 : parser.Flags & -2;
        }

        public bool IsFlagA() {
            return (parser.Flags & 1) != 0;
        }

        /// <summary>
        /// Bit 2 of parser.Flags, cleared with mask -3; IsFlagB controls whether ResolveNamespace
        /// throws or records its error.
        /// </summary>
        public void SetFlagB(bool e) {
            parser.Flags = e ? parser.Flags | 2 : parser.Flags & -3;
        }

        public bool IsFlagB() {
            return (parser.Flags & 2) != 0;
        }

        public bool HasValueBuffer() {
            return valueBuffer != null;
        }

        /// <summary>
        /// Creates the text, name and entity buffers and the four lists, then calls ResetState so
        /// the parser starts in state 0 with empty buffers and the default namespace current.
        /// </summary>
        private void InitializeBuffers() {
            textBuffer = new ComparisonHelper();
            entityName = new ComparisonHelper(16);
            parser.Buffer = new ComparisonHelper(16);
            entityValue = new ComparisonHelper(16);
            openElements = new RecordList();
            pendingElements = new RecordList();
            pendingEvents = new RecordList();
            declaredNamespaces = new RecordList();
            ResetState();
        }

        /// <summary>
        /// Returns scanning to state 0 and empties every buffer and list; LastChar and previousChar
        /// become a space so no earlier '/', '?' or ']' can affect the next tag.
        /// </summary>
        private void ResetState() {
            state = 0;
            parser.LastChar = ' ';
            previousChar = ' ';
            parser.InScript = false;
            textBuffer.SetLength(0);
            entityName.SetLength(0);
            parser.Buffer.SetLength(0);
            entityValue.SetLength(0);
            elementName = Resources.GetString(1631142468, null, 0);
            attributeName = Resources.GetString(1631142464, null, 4);
            parser.Position = 0;
            tagStart = 0;
            ErrorFactory.Clear<ArrayList>(openElements, 278, 301);
            ErrorFactory.Clear<ArrayList>(pendingElements, 353, 346);
            currentNode = null;
            rootNode = null;
            ErrorFactory.Clear<ArrayList>(pendingEvents, 834, 889);
            ErrorFactory.Clear<ArrayList>(declaredNamespaces, 610, 601);
            // The default namespace record built in the constructor becomes current again, since
            // the scopes that held declarations were just cleared.
            currentNamespace = defaultNamespace;
            if (captureBuffer != null) {
                captureBuffer.SetLength(0);
            }
            if (valueBuffer != null) {
                valueBuffer.SetLength(0);
            }
            // Restores the name later read by GetName in OnCharacters, undoing any value a
            // processing instruction set through SetName.
            SetName(nsoftware.core.GenCertDlg.GetString(988550073, 8, 3));
        }

        public void AppendText(string e) {
            AppendEscaped(e);
        }

        /// <summary>
        /// Same as ResetAll: any buffered text is reported before the state is cleared.
        /// </summary>
        public void Flush() {
            ResetAll();
        }

        /// <summary>
        /// Turning capture on allocates a new empty buffer, so node offsets recorded afterwards
        /// only match captured text if capture has been on since the last reset.
        /// </summary>
        public void SetCapture(bool e) {
            captureBuffer = e ? new ComparisonHelper(65536) : null;
        }

        public bool IsCapturing() {
            return captureBuffer != null;
        }

        /// <summary>
        /// Wraps one attribute as a ConnectionEntry on pendingEvents; FinishAttribute passes the
        /// resolved key, extension and path, then the value text.
        /// </summary>
        internal void QueueElement(string e, string p, string value, string name) {
            ListOps.Add<ArrayList, object>(pendingEvents, new ConnectionEntry(e, p, value, name), 799, 840);
        }

        public int GetPendingCount() {
            return declaredNamespaces.GetCount();
        }

        /// <summary>
        /// Setting true also turns processNamespaces on; setting false leaves processNamespaces as
        /// it was.
        /// </summary>
        public void SetDocumentEnded(bool e) {
            buildDom = e;
            if (e) {
                processNamespaces = true;
            }
        }

        /// <summary>
        /// Feeds the string to AppendCharacter one character at a time, using the count returned by
        /// ComputeHash as the loop bound.
        /// </summary>
        public void AppendEscaped(string e) {
            int length = SignedDataReader.ComputeHash<string>(e, 28, 117);
            for (int i = 0; i < length; i++) {
                AppendCharacter(CharMatcher.CharAt<string>(e, i, 531, 550));
            }
        }

        /// <summary>
        /// FlushText(0) runs before ResetState so text buffered since the last markup still reaches
        /// OnCharacters instead of being dropped.
        /// </summary>
        public void ResetAll() {
            FlushText(0);
            ResetState();
            status = Resources.GetString(1631142471, null, 3);
            SetException(null);
        }

        /// <summary>
        /// Cuts the root node's span from the captured input when both a root node and capture
        /// exist; otherwise returns a fixed string.
        /// </summary>
        public string GetCurrentValue() {
            if (rootNode != null && captureBuffer != null) {
                return GetSubstring(rootNode.Start, rootNode.End);
            }
            return Resources.GetString(1631142466, null, 6);
        }

        public string GetSubstring(int e, int p) {
            return CodecHelper.ReadStringRange(captureBuffer, e, p);
        }

        /// <summary>
        /// Returns false for null, for two fixed names and when no node is open; otherwise true
        /// when FindEntity selects a node.
        /// </summary>
        public bool IsKnownEntity(string e) {
            if (e == null) {
                return false;
            }
            if (StringComparer.AreEqual<string, string>(e, Resources.GetString(1631142469, null, 1), 698, 694)) {
                return false;
            }
            if (StringComparer.AreEqual<string, string>(e, Config.GetString(1542652314, null, 6, typeof(nsoftware.core.IUdpportEvents)), 431, 419)) {
                return false;
            }
            if (currentNode == null) {
                return false;
            }
            return FindEntity(e) != null;
        }

        /// <summary>
        /// A leading marker makes the path absolute and is stripped before splitting; relative
        /// paths start from rootNode when it is set, absolute paths and the case without a root
        /// start from currentNode. An empty path returns the starting node itself, which may be
        /// null.
        /// </summary>
        public Checks FindEntity(string e) {
            bool absolute = false;
            if (ItemReader.StartsWith<string, string>(e, Config.GetString(1542654321, null, 0, typeof(PathStream)), 397, 441)) {
                absolute = true;
                e = CodecHelper.SubstringFrom(e, 1);
            }
            Checks node;
            if (!absolute && rootNode != null) {
                node = rootNode;
            } else {
                node = currentNode;
            }
            TypedValue path = new TypedValue(e, Config.GetString(1542654323, null, 2, typeof(ChunkReader)));
            if (path.HasSegments() && node != null) {
                node = node.Select(path, absolute);
            }
            return node;
        }

        /// <summary>
        /// Space, tab, line feed, carriage return and form feed (12) always count; any character
        /// listed in parser.WhitespaceChars counts too.
        /// </summary>
        protected internal bool IsWhitespace(char e) {
            return e == ' ' || e == '\t' || e == '\n' || e == '\r' || e == 12
                || TextSearch.IndexOf<string>(parser.WhitespaceChars, e, 149, 186) != -1;
        }

        /// <summary>
        /// Accepts everything IsNameChar accepts plus the XML 1.0 NameChar extras: '-', '.',
        /// digits, U+00B7, U+0300 to U+036F and U+203F to U+2040, along with any character in
        /// extraNameChars.
        /// </summary>
        protected internal bool IsNameStartChar(char e) {
            return IsNameChar(e)
                || e == '-'
                || e == '.'
                || (e >= '0' && e <= '9')
                || e == 183
                || (e >= 768 && e <= 879)
                || (e >= 8255 && e <= 8256)
                || TextSearch.IndexOf<string>(extraNameChars, e, 191, 144) != -1;
        }

        /// <summary>
        /// The ranges are the XML 1.0 NameStartChar set (':', letters, '_' and the listed Unicode
        /// blocks); digits are accepted only while base.IsFlushed is true.
        /// </summary>
        protected internal bool IsNameChar(char e) {
            if (e == ':'
                || (e >= 'A' && e <= 'Z')
                || e == '_'
                || (e >= 'a' && e <= 'z')
                || (e >= 192 && e <= 214)
                || (e >= 216 && e <= 246)
                || (e >= 248 && e <= 767)
                || (e >= 880 && e <= 893)
                || (e >= 895 && e <= 8191)
                || (e >= 8204 && e <= 8205)
                || (e >= 8304 && e <= 8591)
                || (e >= 11264 && e <= 12271)
                || (e >= 12289 && e <= 55295)
                || (e >= 63744 && e <= 64975)
                || (e >= 65008 && e <= 65533)) {
                return true;
            }
            return base.IsFlushed && e >= '0' && e <= '9';
        }

        /// <summary>
        /// Accepts every buffer, so in states 1 and 13 only the other conditions decide whether the
        /// gathered name is put back as text.
        /// </summary>
        private bool IsValidName(ComparisonHelper e) {
            return true;
        }

        private void AppendToText(char e) {
            textBuffer.Append(e);
        }

        private void AppendToText(string e) {
            textBuffer.Append(e);
        }

        /// <summary>
        /// Reports buffered text by mode: 0 as characters, 1 as ignorable whitespace, 2 as
        /// characters with any trailing whitespace reported as ignorable, and 3 as characters with
        /// the trailing whitespace kept. Modes 0 and 2 also add the character part to the current
        /// node when buildDom is on. An empty buffer returns at once.
        /// </summary>
        private void FlushText(int mode) {
            if (textBuffer.GetLength() == 0) {
                return;
            }
            switch (mode) {
            case 0: {
                    string text = textBuffer.GetText();
                    OnCharacters(text);
                    if (buildDom && currentNode != null) {
                        currentNode.Text.Append(text);
                    }
                    break;
                }
            case 1:
                OnIgnorableWhitespace(textBuffer.GetText());
                break;
            // For "ab  " the loop stops at end 2, so "ab" goes out as characters and "  " as
            // ignorable whitespace; preserveWhitespace resets end to the full length so everything
            // goes out as characters.
            case 2: {
                    int end = textBuffer.GetLength();
                    while (end > 0 && IsWhitespace(CodecHelper.ReadCharAt(textBuffer, end - 1))) {
                        end--;
                    }
                    if (preserveWhitespace) {
                        end = textBuffer.GetLength();
                    }
                    if (end > 0) {
                        string text = CodecHelper.ReadStringRange(textBuffer, 0, end);
                        OnCharacters(text);
                        if (buildDom && currentNode != null) {
                            currentNode.Text.Append(text);
                        }
                    }
                    if (end < textBuffer.GetLength()) {
                        OnIgnorableWhitespace(CodecHelper.ReadStringToEnd(textBuffer, end));
                    }
                    break;
                }
            // Used at each line feed: for "foo\n" it reports "foo" and keeps "\n" as the new
            // buffer, so whitespace at a line end stays held until the next flush decides how to
            // report it.
            case 3: {
                    int end = textBuffer.GetLength();
                    while (end > 0 && IsWhitespace(CodecHelper.ReadCharAt(textBuffer, end - 1))) {
                        end--;
                    }
                    if (end > 0) {
                        string text = CodecHelper.ReadStringRange(textBuffer, 0, end);
                        OnCharacters(text);
                        if (buildDom && currentNode != null) {
                            currentNode.Text.Append(text);
                        }
                    }
                    // A new buffer holds only the trailing whitespace, and the return skips the
                    // SetLength(0) below so that whitespace survives.
                    textBuffer = new ComparisonHelper(CodecHelper.ReadStringToEnd(textBuffer, end));
                    return;
                }
            }
            textBuffer.SetLength(0);
        }

        /// <summary>
        /// Replaces the name in entityName with its text in entityValue, called once the character
        /// e that ended the name has arrived. Pending text is flushed first so the replacement
        /// reaches the events in order. Replacements are produced only when buildDom is on: five
        /// fixed names map to fixed strings, and names with a numeric marker are parsed as
        /// character codes. The events sink may then rewrite the value, and entityName is cleared
        /// for the next reference.
        /// </summary>
        private void ResolveEntity(char e) {
            FlushText(0);
            entityValue.SetLength(0);
            string name = entityName.GetText();
            if (buildDom) {
                if (StringComparer.AreEqual<string, string>(name, ErrorFactory.GetString(1, 1004558101, typeof(CodecFactory)), 528, 540)) {
                    entityValue.Append(Labels2.GetString(null, 806255345, 3, null));
                } else if (StringComparer.AreEqual<string, string>(name, Labels2.GetString(null, 806255602, 4, null), 860, 848)) {
                    entityValue.Append(ListHandle.GetString(4, 415822748, 3, typeof(KeyTableA)));
                } else if (StringComparer.AreEqual<string, string>(name, Config.GetString(1542654241, null, 8, typeof(RandomFillException)), 869, 873)) {
                    entityValue.Append(FormatTable.GetString(typeof(KeyTableB), 732808117, 5, e));
                } else if (StringComparer.AreEqual<string, string>(name, ListHandle.GetString(8, 415822665, 0, typeof(StreamWrapper)), 403, 415)) {
                    entityValue.Append(ByteArrayStream.GetString(1654760076, null, 3));
                } else if (StringComparer.AreEqual<string, string>(name, ByteArrayStream.GetString(1654762633, null, 1), 557, 545)) {
                    entityValue.Append(ListHandle.GetString(1, 415822359, 2, typeof(Sha256Provider)));
                } else if (ItemReader.StartsWith<string, string>(name, FormatTable.GetString(typeof(HashNameSource), 732810690, 0, '´'), 745, 733)) {
                    // Hex codes are parsed after the first two characters and decimal codes after
                    // the first; a code up to 0xFFFF becomes one char and a larger one a surrogate
                    // pair, while a parse failure is swallowed and leaves the value empty.
                    try {
                        long value;
                        if (ItemReader.StartsWith<string, string>(name, Labels2.GetString(null, 806254908, 8, null), 887, 835)) {
                            value = CodecHelper.ParseHexLong(CodecHelper.SubstringFrom(name, 2));
                        } else {
                            value = ByteArrayStream.ParseInt<string>(CodecHelper.SubstringFrom(name, 1), 'ʝ', '˹');
                        }
                        if (value <= 0xFFFF) {
                            entityValue.Append((char)value);
                        } else {
                            entityValue.Append(char.ConvertFromUtf32((int)value));
                        }
                    } catch (Exception) {
                    }
                }
            }
            // With no replacement, the reference is kept as written: unknown "&foo;" yields
            // "&foo;", while "&foo " yields "&foo" because only a ';' terminator is put back.
            if (entityValue.GetLength() == 0) {
                entityValue.Append('&');
                entityValue.Append(name);
                if (e == ';') {
                    entityValue.Append(e);
                }
            }
            OnEvalEntity(name, entityValue);
            entityName.SetLength(0);
        }

        /// <summary>
        /// Runs when a start tag's name ends: text before the tag is flushed, a new namespace scope
        /// is pushed before any attribute is read so xmlns attributes of this tag land in it, and
        /// the raw name is pushed for end-tag matching when namespaces are on.
        /// </summary>
        private void FinishElementName() {
            FlushText(0);
            elementName = parser.Buffer.GetText();
            parser.Buffer.SetLength(0);
            attributeName = Resources.GetString(1631142469, null, 1);
            PushNamespaceScope();
            if (processNamespaces) {
                openElements.Push(elementName);
            }
        }

        private void FinishAttributeName() {
            attributeName = parser.Buffer.GetText();
            parser.Buffer.SetLength(0);
        }

        /// <summary>
        /// Completes one attribute using attributeName and the value in parser.Buffer. With
        /// namespaces on, a name with the declaration prefix records a namespace: the text after
        /// the first separator is the prefix, the buffer is the URI, and the record joins the
        /// current scope before OnStartPrefixMapping fires. Any other attribute is resolved and
        /// queued for StartElement; if resolution throws ProtocolException, an unresolved locator
        /// built from the raw name is queued instead.
        /// </summary>
        private void FinishAttribute() {
            if (processNamespaces && ItemReader.StartsWith<string, string>(attributeName, Config.GetString(1542654659, null, 2, typeof(EncodedText)), 972, 1016)) {
                string prefix = Resources.GetString(1631142468, null, 0);
                int colon = ComparisonHelper.IndexOf<string, string>(attributeName, Config.GetString(1542654670, null, 3, typeof(KeyTableC.Entry)), 'Ɓ', 'Ǌ');
                if (colon > 0) {
                    prefix = CodecHelper.SubstringFrom(attributeName, colon + 1);
                }
                string uri = parser.Buffer.GetText();
                ResourceRecord record = new ResourceRecord(uri, prefix);
                if (StringComparer.AreEqual<string, string>(prefix, Config.GetString(1542654661, null, 4, typeof(KeyTableD)), 906, 902)) {
                    currentNamespace = record;
                }
                if (trackNamespaces) {
                    ListOps.Add<ArrayList, object>(declaredNamespaces, record, 700, 747);
                }
                AddToScope(record);
                OnStartPrefixMapping(prefix, uri);
            } else {
                ResourceLocator entry;
                try {
                    entry = ResolveAttributeName(attributeName);
                } catch (ProtocolException) {
                    entry = new ResourceLocator(attributeName);
                }
                QueueElement(entry.Key, entry.Extension, entry.Path, parser.Buffer.GetText());
            }
            // Clearing both name and buffer lets a following attribute, or a valueless one, start
            // clean.
            attributeName = Resources.GetString(1631142470, null, 2);
            parser.Buffer.SetLength(0);
        }

        /// <summary>
        /// The name is copied into parser.Buffer first because EndElement reads the name from there
        /// and StartElement clears elementName; both calls pass emptyTag so handlers can tell a
        /// self-closed tag.
        /// </summary>
        private void EmitEmptyElement() {
            parser.Buffer.SetLength(0);
            parser.Buffer.Append(elementName);
            StartElement(emptyTag);
            EndElement(emptyTag);
        }

        /// <summary>
        /// Resolves the name only when namespaces are on, sets parser.InScript when the name has a
        /// ComputeHash result of 6 and matches a fixed name ignoring case, and fires
        /// OnStartElement. With buildDom on, a child node is created under currentNode holding the
        /// queued attributes, the namespace list and the tag span from tagStart to the current
        /// position.
        /// </summary>
        private void StartElement(bool e) {
            ResourceLocator name;
            if (!processNamespaces) {
                name = new ResourceLocator(elementName);
            } else {
                name = ResolveElementName(elementName);
            }
            if (SignedDataReader.ComputeHash<string>(elementName, 197, 172) == 6
                && CodecHelper.EqualsIgnoreCase(elementName, ExceptionFormatter.GetString(1743227094, 14, 2, 9))) {
                parser.InScript = true;
            }
            OnStartElement(name.Extension, name.Key, elementName, e);
            if (buildDom) {
                currentNode = new Checks(currentNode, name, pendingEvents, declaredNamespaces, tagStart, parser.Position);
            }
            pendingEvents = new RecordList();
            elementName = Resources.GetString(1631142471, null, 3);
        }

        /// <summary>
        /// Reads the closing name from parser.Buffer, clears parser.InScript on a matching fixed
        /// name and fires OnEndElement. With buildDom on, the node's End is the start of the end
        /// tag, or its own Start for a self-closed tag, and control moves to the parent node. With
        /// namespaces on, a name other than the innermost open one, as in "&lt;a&gt;&lt;/b&gt;",
        /// throws error 201; otherwise each prefix of the closing scope gets OnEndPrefixMapping.
        /// The scope is then popped and the current namespace looked up again.
        /// </summary>
        private void EndElement(bool e) {
            FlushText(0);
            string name = parser.Buffer.GetText();
            ResourceLocator entry;
            if (!processNamespaces) {
                entry = new ResourceLocator(name);
            } else {
                entry = ResolveElementName(name);
            }
            if (parser.InScript && CodecHelper.EqualsIgnoreCase(name, ExceptionFormatter.GetString(1743227094, 11, 2, 5))) {
                parser.InScript = false;
            }
            OnEndElement(entry.Extension, entry.Key, name, e);
            if (buildDom && currentNode != null) {
                currentNode.Offset = parser.Position;
                if (!e) {
                    currentNode.End = tagStart;
                } else {
                    currentNode.End = currentNode.Start;
                }
                // A node without a parent stays current, so the outermost element remains
                // reachable from currentNode after it closes.
                if (currentNode.GetParent() != null) {
                    currentNode.GetParent().AddChild(currentNode);
                    currentNode = currentNode.GetParent();
                }
            }
            if (processNamespaces) {
                if (openElements.IsEmpty() || !ListOps.AreEqual<object, object>(name, openElements.Peek(), 983, 896)) {
                    throw new ProtocolException(201, Formatter2.Format<string, string>(nsoftware.ZenviRio.UIBinder.GetString(1397092705, typeof(Config), 0), name, 187, 249));
                }
                openElements.RemoveItem(openElements.GetCount() - 1);
                RecordList scope = (RecordList)pendingElements.GetAt(pendingElements.GetCount() - 1);
                if (scope != null) {
                    for (int i = 0; i < scope.GetCount(); i++) {
                        ResourceRecord record = (ResourceRecord)scope.GetAt(i);
                        OnEndPrefixMapping(record.GetPrimaryName());
                    }
                }
            }
            PopNamespaceScope();
            currentNamespace = FindNamespace(Resources.GetString(1631142467, null, 7));
            parser.Buffer.SetLength(0);
        }

        private void FinishComment() {
            FlushText(0);
            OnComment(parser.Buffer.GetText());
            parser.Buffer.SetLength(0);
        }

        /// <summary>
        /// Reports a processing instruction. When the body contains the separator, the text after
        /// it is scanned for name and value pairs; a pair whose name matches a fixed name ignoring
        /// case is passed to SetName, and each pair is queued on pendingEvents only for the
        /// duration of OnPI. Clearing pendingEvents afterwards keeps these pairs from becoming
        /// attributes of the next element.
        /// </summary>
        private void FinishProcessingInstruction() {
            FlushText(0);
            string text = parser.Buffer.GetText();
            int space = ComparisonHelper.IndexOf<string, string>(text, ExceptionFormatter.GetString(1743226477, 0, 0, 9), 'Λ', 'ϐ');
            if (space > -1) {
                MatchCursor match = encodingPattern.Match(CodecHelper.SubstringFrom(text, space + 1));
                if (match.GetFound()) {
                    do {
                        string name = match.GetGroupValue(1);
                        string value = match.GetGroupValue(3);
                        if (CodecHelper.EqualsIgnoreCase(name, ExceptionFormatter.GetString(1743225871, 0, 7, 6))) {
                            SetName(value);
                        }
                        ListOps.Add<ArrayList, object>(pendingEvents, new ConnectionEntry(name, Resources.GetString(1631142465, null, 5), Resources.GetString(1631142466, null, 6), value), 834, 789);
                    } while (match.Advance());
                }
            }
            OnPI(text);
            ErrorFactory.Clear<ArrayList>(pendingEvents, 541, 550);
            parser.Buffer.SetLength(0);
        }

        private void FinishDeclaration() {
            FlushText(0);
            OnMeta(parser.Buffer.GetText());
            parser.Buffer.SetLength(0);
        }

        /// <summary>
        /// Reports a bracketed section with its name taken from parser.Buffer and its body from
        /// textBuffer; only the section whose name equals a fixed string is appended to the current
        /// node's text when buildDom is on. Both buffers are cleared, since the body was gathered
        /// in textBuffer rather than reported as characters.
        /// </summary>
        private void FinishSection() {
            OnSpecialSection(Checks.GetSectionName<string>(parser.Buffer.GetText(), 670, '˼'), textBuffer.GetText());
            if (buildDom
                && StringComparer.AreEqual<string, string>(parser.Buffer.GetText(), Resources.GetString(1631145822, null, 5), 58, 54)
                && currentNode != null) {
                currentNode.Text.Append(textBuffer);
            }
            parser.Buffer.SetLength(0);
            textBuffer.SetLength(0);
        }

        /// <summary>
        /// A cached locator is reused while its URI still matches the current resolution of its
        /// prefix; otherwise a new entry is registered under the URI now in scope. Uncached names
        /// split at the first ':', so "p:a" gives prefix "p" and local name "a", while "a" keeps a
        /// fixed prefix and the whole name as local part.
        /// </summary>
        private ResourceLocator ResolveElementName(string e) {
            ResourceLocator entry = FindName(e);
            if (entry != null) {
                string uri = ResolveNamespace(entry.Path);
                if (StringComparer.AreEqual<string, string>(uri, entry.Extension, 397, 384)) {
                    return entry;
                }
                return RegisterEntity(e, entry.Path, entry.Key, uri);
            }
            int colon = TextSearch.IndexOf<string>(e, ':', 618, 581);
            string localName = CodecHelper.SubstringFrom(e, colon + 1);
            string prefix = Resources.GetString(1631142469, null, 1);
            if (colon > 0) {
                prefix = CodecHelper.SubstringRange(e, 0, colon);
            }
            return RegisterEntity(e, prefix, localName, ResolveNamespace(prefix));
        }

        /// <summary>
        /// An unknown prefix raises error 202; it is thrown unless IsFlagB is set, in which case it
        /// is passed to AddError and a fixed string built from the prefix is returned as the URI.
        /// </summary>
        private string ResolveNamespace(string e) {
            ResourceRecord record = FindNamespace(e);
            if (record != null) {
                return record.GetPrimaryName();
            }
            ProtocolException error = new ProtocolException(202, ErrorFactory.GetString(7, 1004558817, typeof(FileReference)));
            if (!IsFlagB()) {
                throw error;
            }
            AddError(error);
            return Resources.GetString(1631142465, e, 5);
        }

        /// <summary>
        /// A null or empty prefix resolves to a fixed string without a lookup; an unknown prefix
        /// raises error 203, thrown unless IsFlagA is set, in which case it is passed to AddError
        /// and a fixed string is returned.
        /// </summary>
        private string ResolveAttributeNamespace(string e) {
            if (e == null || SignedDataReader.ComputeHash<string>(e, 875, 770) == 0) {
                return Resources.GetString(1631142470, null, 2);
            }
            ResourceRecord record = FindNamespace(e);
            if (record != null) {
                return record.GetPrimaryName();
            }
            ProtocolException error = new ProtocolException(203, Resources.GetString(1631145815, null, 4));
            if (!IsFlagA()) {
                throw error;
            }
            AddError(error);
            return Resources.GetString(1631142476, null, 8);
        }

        private ResourceLocator FindName(string e) {
            return (ResourceLocator)SystemHelpers.GetItem(entities, e);
        }

        /// <summary>
        /// Returns the cached locator for the name and URI pair if one exists, so repeated names
        /// share one object. A new entry is stored under the combined key and, when the URI is
        /// non-empty, also under the bare name, which lets FindName find it through the raw name on
        /// the next lookup.
        /// </summary>
        internal ResourceLocator RegisterEntity(string name, string prefix, string localName, string namespaceUri) {
            string key = name;
            if (namespaceUri != null && SignedDataReader.ComputeHash<string>(namespaceUri, 599, 574) > 0) {
                key = MessageFormatter.Concat<string, string, string>(key, Config.GetString(1542654667, null, 6, typeof(KeyTableE)), namespaceUri, 881, '͡');
            }
            ResourceLocator entry = (ResourceLocator)SystemHelpers.GetItem(entities, key);
            if (entry != null) {
                return entry;
            }
            entry = new ResourceLocator(prefix, localName, namespaceUri, name);
            SystemHelpers.SetItem(entities, key, entry);
            if (namespaceUri != null && SignedDataReader.ComputeHash<string>(namespaceUri, 256, 361) > 0) {
                SystemHelpers.SetItem(entities, name, entry);
            }
            return entry;
        }

        /// <summary>
        /// Guarded so an EndElement arriving with no scope on the stack leaves the empty stack
        /// alone.
        /// </summary>
        private void PopNamespaceScope() {
            if (pendingElements.GetCount() > 0) {
                pendingElements.RemoveItem(pendingElements.GetCount() - 1);
            }
        }

        private void PushNamespaceScope() {
            ListOps.Add<ArrayList, object>(pendingElements, null, 938, 1021);
        }

        /// <summary>
        /// Creates the innermost scope's list on first use; callers rely on FinishElementName
        /// having pushed a scope so the last index is not -1.
        /// </summary>
        private void AddToScope(ResourceRecord e) {
            int last = pendingElements.GetCount() - 1;
            RecordList scope = (RecordList)pendingElements.GetAt(last);
            if (scope == null) {
                scope = new RecordList();
                pendingElements.SetAt(scope, last);
            }
            ListOps.Add<ArrayList, object>(scope, e, 427, 508);
        }

        /// <summary>
        /// A null prefix is replaced by a fixed key; scopes are searched from innermost to
        /// outermost and records in the same scope in insertion order, so the nearest and earliest
        /// matching declaration wins.
        /// </summary>
        private ResourceRecord FindNamespace(string e) {
            if (e == null) {
                e = Resources.GetString(1631142467, null, 7);
            }
            for (int level = pendingElements.GetCount() - 1; level >= 0; level--) {
                RecordList scope = (RecordList)pendingElements.GetAt(level);
                if (scope == null) {
                    continue;
                }
                for (int i = 0; i < scope.GetCount(); i++) {
                    ResourceRecord record = (ResourceRecord)scope.GetAt(i);
                    if (StringComparer.AreEqual<string, string>(e, record.GetSecondaryName(), 349, 337)) {
                        return record;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the cache first as ResolveElementName does; for uncached names containing ':'
        /// past index 0, one fixed prefix maps to a fixed URI and others resolve through
        /// ResolveAttributeNamespace, while names without a prefix register with a fixed URI and
        /// the whole name as local name.
        /// </summary>
        private ResourceLocator ResolveAttributeName(string e) {
            ResourceLocator entry = FindName(e);
            if (entry != null) {
                string resolved = ResolveAttributeNamespace(entry.Path);
                if (!StringComparer.AreEqual<string, string>(resolved, entry.Extension, 460, 449)) {
                    return entry;
                }
                return RegisterEntity(e, entry.Path, entry.Key, resolved);
            }
            string localName = e;
            string uri = Resources.GetString(1631142466, null, 6);
            string prefix = Resources.GetString(1631142466, e, 6);
            int colon = TextSearch.IndexOf<string>(e, ':', 502, 473);
            if (colon > 0) {
                prefix = CodecHelper.SubstringRange(e, 0, colon);
                localName = CodecHelper.SubstringFrom(e, colon + 1);
                if (StringComparer.AreEqual<string, string>(prefix, Labels2.GetString(null, 806254889, 2, null), 42, 38)) {
                    uri = FormatTable.GetString(typeof(MemberAccessor), 732808124, 8, '\u0015');
                } else {
                    uri = ResolveAttributeNamespace(prefix);
                }
            }
            return RegisterEntity(e, prefix, localName, uri);
        }

        /// <summary>
        /// Entry point for every input character: it is captured and copied before parser.Position
        /// is incremented, so Position counts the characters fed so far including this one.
        /// </summary>
        protected internal void AppendCharacter(char e) {
            if (captureBuffer != null) {
                captureBuffer.Append(e);
            }
            if (valueBuffer != null) {
                valueBuffer.Append(e);
            }
            parser.Position++;
            ProcessChar(e);
        }

        /// <summary>
        /// LastChar and previousChar advance only when HandleChar returns true; false means the
        /// character was already passed again through a nested ProcessChar, which did its own
        /// update.
        /// </summary>
        private void ProcessChar(char e) {
            if (!HandleChar(e)) {
                return;
            }
            previousChar = parser.LastChar;
            parser.LastChar = e;
            // While base.IsClosed is true, base.ThrowPending is called after each character, so an
            // error raised during it reaches the caller that fed that character.
            if (base.IsClosed) {
                base.ThrowPending();
            }
        }

        /// <summary>
        /// Moves the state machine by one character. Where a state finds that the character belongs
        /// to the next construct, it switches state and passes the same character through again,
        /// either by recursion here or through ProcessChar. Every test of parser.LastChar sees the
        /// character before e, because ProcessChar updates it only after this returns.
        /// </summary>
        private bool HandleChar(char e) {
            switch (state) {
            case 0:
                // With flushLines on, each line feed flushes in mode 3, so text is reported line
                // by line while trailing whitespace stays buffered.
                if (e == '\n') {
                    AppendToText(e);
                    if (flushLines) {
                        FlushText(3);
                    }
                } else if (e == '&') {
                    entityName.SetLength(0);
                    state = 14;
                } else if (e == '<') {
                    // Mode 2 splits trailing whitespace off as ignorable before the tag; the name
                    // buffer is cleared so state 1 starts empty.
                    FlushText(2);
                    parser.Buffer.SetLength(0);
                    state = 2;
                } else {
                    AppendToText(e);
                }
                break;
            // Gathers a start-tag name. '!' leads to declarations, comments or sections, '?' to
            // processing instructions, and '/' straight after '<' to an end tag. While
            // parser.InScript is set, '<' and the gathered name are put back as text and the
            // character is passed again in state 0.
            case 1:
                if (IsNameStartChar(e)) {
                    parser.Buffer.Append(e);
                    break;
                }
                if (e == '!') {
                    parser.Buffer.SetLength(0);
                    FlushText(0);
                    state = 22;
                    break;
                }
                if (e == '?') {
                    parser.Buffer.SetLength(0);
                    FlushText(0);
                    state = 21;
                    break;
                }
                if (e == '/' && parser.LastChar == '<') {
                    state = 13;
                    break;
                }
                if (parser.InScript || !IsValidName(parser.Buffer)) {
                    AppendToText('<');
                    AppendToText(parser.Buffer.GetText());
                    state = 0;
                    ProcessChar(e);
                    return false;
                }
                FinishElementName();
                // '>' right after '/' means a self-closed tag such as "<a/>", reported by
                // EmitEmptyElement as both start and end.
                if (e == '>') {
                    if (parser.LastChar != '/') {
                        StartElement(openTag);
                    } else {
                        EmitEmptyElement();
                    }
                    state = 8;
                } else {
                    state = 3;
                }
                break;
            // Runs for the character after '<'. Only a name character, '/', '?' or '!' opens a
            // tag; anything else, as in "a < b", puts '<' back as text.
            case 2:
                tagStart = parser.Position - 2;
                if (IsNameChar(e) || e == '/' || e == '?' || e == '!') {
                    state = 1;
                    return HandleChar(e);
                }
                AppendToText('<');
                state = 0;
                ProcessChar(e);
                return false;
            // Inside a tag between attributes: whitespace and '/' are skipped, so the '/' of "<a
            // b='1'/>" is seen only through parser.LastChar when '>' arrives.
            case 3:
                if (IsWhitespace(e) || e == '/') {
                    break;
                }
                if (e == '>') {
                    if (parser.LastChar != '/') {
                        StartElement(openTag);
                    } else {
                        EmitEmptyElement();
                    }
                    state = 8;
                } else {
                    parser.Buffer.Append(e);
                    state = 4;
                }
                break;
            // Gathers an attribute name until whitespace, '>', '=' or '/'. A name ended by '>' or
            // '/' is completed as a valueless attribute; one ended by whitespace waits in state 5
            // for a possible '='.
            case 4:
                if (!IsWhitespace(e) && e != '>' && e != '=' && e != '/') {
                    parser.Buffer.Append(e);
                    break;
                }
                FinishAttributeName();
                if (IsWhitespace(e)) {
                    state = 5;
                    break;
                }
                if (e != '=') {
                    FinishAttribute();
                    if (e == '>') {
                        if (parser.LastChar != '/') {
                            StartElement(openTag);
                        } else {
                            EmitEmptyElement();
                        }
                        state = 8;
                        break;
                    }
                }
                state = e == '=' ? 6 : 5;
                break;
            // After a name and whitespace, any character other than '=' or '>' completes the
            // previous attribute without a value and starts the next name.
            case 5:
                if (IsWhitespace(e)) {
                    break;
                }
                switch (e) {
                case '=':
                    state = 6;
                    break;
                case '>':
                    FinishAttribute();
                    if (parser.LastChar != '/') {
                        StartElement(openTag);
                    } else {
                        EmitEmptyElement();
                    }
                    state = 8;
                    break;
                default:
                    FinishAttribute();
                    parser.Buffer.Append(e);
                    state = 4;
                    break;
                }
                break;
            // Before a value: a quote opens a quoted value, '&' starts a reference in an unquoted
            // value and any other character begins an unquoted value. '>' with no value throws
            // error 204 when namespaces are on and completes an empty value otherwise.
            case 6:
                if (IsWhitespace(e)) {
                    break;
                }
                if (e == '"') {
                    state = 12;
                } else if (e == '&') {
                    entityName.SetLength(0);
                    state = 15;
                } else if (e == '\'') {
                    state = 11;
                } else if (e == '>') {
                    if (processNamespaces) {
                        throw new ProtocolException(204, ByteArrayStream.GetString(1654760066, null, 1));
                    }
                    FinishAttribute();
                    if (parser.LastChar != '/') {
                        StartElement(openTag);
                    } else {
                        EmitEmptyElement();
                    }
                    state = 8;
                } else {
                    parser.Buffer.Append(e);
                    state = 7;
                }
                break;
            // Unquoted value, ended by whitespace or '>'; in "<a b=c/>" the '/' was gathered into
            // the value and is trimmed here, giving "c", before the tag is reported as
            // self-closed.
            case 7:
                if (e == '&') {
                    entityName.SetLength(0);
                    state = 15;
                    break;
                }
                if (!IsWhitespace(e) && e != '>') {
                    parser.Buffer.Append(e);
                    break;
                }
                if (e == '>' && parser.LastChar == '/') {
                    parser.Buffer.SetLength(parser.Buffer.GetLength() - 1);
                }
                FinishAttribute();
                if (e == '>') {
                    if (parser.LastChar != '/') {
                        StartElement(openTag);
                    } else {
                        EmitEmptyElement();
                    }
                    state = 8;
                } else {
                    state = 3;
                }
                break;
            // After a tag, gathers whitespace. At the first other character that whitespace is
            // reported as ignorable when the character is '<' or preserveWhitespace is off;
            // otherwise it stays buffered as text. The character is then handled again in state 0.
            case 8:
                if (IsWhitespace(e)) {
                    AppendToText(e);
                    break;
                }
                if (e == '<' || !preserveWhitespace) {
                    FlushText(1);
                }
                state = 0;
                return HandleChar(e);
            case 9:
                if (e == '>') {
                    state = 8;
                }
                break;
            // States 11 and 12 gather single- and double-quoted values, ending only at the
            // matching quote; '&' inside goes to state 16 or 17.
            case 11:
                if (e == '&') {
                    entityName.SetLength(0);
                    state = 16;
                } else if (e == '\'') {
                    FinishAttribute();
                    state = 3;
                } else {
                    parser.Buffer.Append(e);
                }
                break;
            case 12:
                if (e == '"') {
                    FinishAttribute();
                    state = 3;
                } else if (e == '&') {
                    entityName.SetLength(0);
                    state = 17;
                } else {
                    parser.Buffer.Append(e);
                }
                break;
            // Gathers an end-tag name; once a non-name character arrives the state moves to 29 and
            // the character is handled there. If the character after "</" cannot start a name, a
            // fixed string is put back as text and the character passed again in state 0.
            case 13:
                if (parser.LastChar == '/' && !IsNameChar(e)) {
                    AppendToText(ByteArrayStream.GetString(1654762897, null, 7));
                    state = 0;
                    ProcessChar(e);
                    break;
                }
                if (IsNameStartChar(e)) {
                    parser.Buffer.Append(e);
                    break;
                }
                if (!IsValidName(parser.Buffer)) {
                    AppendToText(ByteArrayStream.GetString(1654762903, null, 1));
                    AppendToText(parser.Buffer.GetText());
                    state = 0;
                    ProcessChar(e);
                    return false;
                }
                state = 29;
                ProcessChar(e);
                break;
            // Entity reference in text. Name characters and '#' are gathered; any other character
            // ends the name and is passed again in state 0 unless it is ';', which the reference
            // consumes. A replacement ending in whitespace flushes at once so that whitespace is
            // reported as characters rather than held for trimming.
            case 14:
                if (IsNameStartChar(e) || e == '#') {
                    entityName.Append(e);
                    break;
                }
                // With a value buffer present, the reference is left unresolved and its name and
                // terminator are kept as text.
                if (HasValueBuffer()) {
                    AppendToText(entityName.GetText());
                    AppendToText(e);
                    entityName.SetLength(0);
                } else {
                    ResolveEntity(e);
                    AppendToText(entityValue.GetText());
                    if (entityValue.GetLength() > 0 && IsWhitespace(entityValue.CharAt(entityValue.GetLength() - 1))) {
                        FlushText(0);
                    }
                }
                state = 0;
                if (e != ';') {
                    ProcessChar(e);
                    return false;
                }
                break;
            // States 15, 16 and 17 resolve a reference inside an unquoted, single-quoted or
            // double-quoted value and return to states 7, 11 and 12, adding the replacement to the
            // value.
            case 15:
                if (IsNameStartChar(e) || e == '#') {
                    entityName.Append(e);
                    break;
                }
                ResolveEntity(e);
                parser.Buffer.Append(entityValue.GetText());
                state = 7;
                if (e != ';') {
                    ProcessChar(e);
                    return false;
                }
                break;
            case 16:
                if (IsNameStartChar(e) || e == '#') {
                    entityName.Append(e);
                    break;
                }
                // With a value buffer present, the reference is written back unresolved into the
                // value, a fixed string followed by the name and its terminator.
                if (HasValueBuffer()) {
                    parser.Buffer.Append(FormatTable.GetString(typeof(ArgumentTypes.Entry), 732808117, 5, 'l'));
                    parser.Buffer.Append(entityName.GetText());
                    parser.Buffer.Append(e);
                    entityName.SetLength(0);
                } else {
                    ResolveEntity(e);
                    parser.Buffer.Append(entityValue.GetText());
                }
                state = 11;
                if (e != ';') {
                    ProcessChar(e);
                    return false;
                }
                break;
            case 17:
                if (IsNameStartChar(e) || e == '#') {
                    entityName.Append(e);
                    break;
                }
                ResolveEntity(e);
                parser.Buffer.Append(entityValue.GetText());
                state = 12;
                if (e != ';') {
                    ProcessChar(e);
                    return false;
                }
                break;
            // Skips anything between an end-tag name and '>'; the first such character throws
            // error 204 when namespaces are on.
            case 18:
                if (processNamespaces) {
                    throw new ProtocolException(204, ByteArrayStream.GetString(1654760071, null, 4));
                }
                if (e == '>') {
                    state = 0;
                }
                break;
            // After "<!-": a second '-' opens a comment body, and anything else turns the
            // construct into a declaration.
            case 19:
                if (e == '-') {
                    parser.Buffer.SetLength(0);
                    state = 20;
                } else {
                    state = 23;
                    parser.Buffer.Append(e);
                }
                break;
            // Comment body; a '-' is held back in state 30 until the next character shows whether
            // it begins the closing pair.
            case 20:
                if (e == '-') {
                    state = 30;
                } else {
                    parser.Buffer.Append(e);
                }
                break;
            // Processing instruction body, ended by "?>"; the '?' already appended is trimmed
            // before the body is reported.
            case 21:
                if (e == '>' && parser.LastChar == '?') {
                    if (parser.Buffer.GetLength() > 0) {
                        parser.Buffer.SetLength(parser.Buffer.GetLength() - 1);
                    }
                    FinishProcessingInstruction();
                    state = 8;
                } else {
                    parser.Buffer.Append(e);
                }
                break;
            // After "<!": '[' starts a bracketed section, '-' a possible comment and anything else
            // a declaration.
            case 22:
                if (e == '[') {
                    state = 25;
                } else if (e == '-') {
                    parser.Buffer.Append(e);
                    state = 19;
                } else {
                    state = 23;
                    parser.Buffer.Append(e);
                }
                break;
            // Declaration body up to '>'; states 26, 27 and 28 track quoted strings and a
            // bracketed part so a '>' inside them does not end it.
            case 23:
                if (e == '>') {
                    state = 8;
                    FinishDeclaration();
                    break;
                }
                if (e == '[') {
                    state = 28;
                } else if (e == '"') {
                    state = 27;
                } else if (e == '\'') {
                    state = 26;
                }
                parser.Buffer.Append(e);
                break;
            // Section body, ended only by "]]>", which is detected through parser.LastChar and
            // previousChar; the two brackets already in textBuffer are trimmed before
            // FinishSection.
            case 24:
                if (e == '>' && parser.LastChar == ']' && previousChar == ']') {
                    textBuffer.SetLength(textBuffer.GetLength() - 2);
                    FinishSection();
                    state = 0;
                } else {
                    textBuffer.Append(e);
                }
                break;
            // Gathers the section name in parser.Buffer until '[' opens the body; a '>' right
            // after ']' ends the construct with the bracket trimmed.
            case 25:
                if (e == '[') {
                    state = 24;
                    break;
                }
                if (e == '>' && parser.LastChar == ']') {
                    parser.Buffer.SetLength(parser.Buffer.GetLength() - 1);
                    FinishSection();
                    state = 0;
                } else {
                    parser.Buffer.Append(e);
                }
                break;
            case 26:
                if (e == '\'') {
                    state = 23;
                }
                parser.Buffer.Append(e);
                break;
            case 27:
                if (e == '"') {
                    state = 23;
                }
                parser.Buffer.Append(e);
                break;
            case 28:
                if (e == ']') {
                    state = 23;
                }
                parser.Buffer.Append(e);
                break;
            // After an end-tag name, whitespace is skipped; the element is closed at the first
            // other character, and anything but '>' sends the remaining characters to state 18.
            case 29:
                if (IsWhitespace(e)) {
                    break;
                }
                EndElement(openTag);
                state = e != '>' ? 18 : 8;
                break;
            // A '-' after a single '-' closes the comment body; otherwise the held '-' and this
            // character are both returned to the body, so "a-b" stays intact.
            case 30:
                if (e == '-') {
                    if (!HasValueBuffer()) {
                        FinishComment();
                    }
                    state = 31;
                } else {
                    parser.Buffer.Append(parser.LastChar);
                    parser.Buffer.Append(e);
                    state = 20;
                }
                break;
            // After "--" only '>' may follow, otherwise error 204 is thrown. With relaxedComments
            // on, letters are skipped and another '-' returns to state 19.
            case 31:
                if (relaxedComments) {
                    if (e == '-') {
                        state = 19;
                        break;
                    }
                    if (WrapRequest.IsLetter(e, 965, 898)) {
                        break;
                    }
                }
                if (e != '>') {
                    throw new ProtocolException(204, ListHandle.GetString(22, 415822420, 0, typeof(CultureEncodingHelper)));
                }
                // With a value buffer present the comment is reported here, after its closing '>',
                // instead of at the "--".
                if (HasValueBuffer()) {
                    FinishComment();
                }
                state = 8;
                break;
            }
            return true;
        }

        /// <summary>
        /// Each callback below does nothing when no events sink was given; text passes through
        /// EncodeWithEncoding with the name from GetName, which processing instructions can change
        /// through SetName.
        /// </summary>
        public void OnCharacters(string e) {
            if (events != null) {
                events.FireCharacters(CodecHelper.EncodeWithEncoding(e, GetName()));
            }
        }

        public void OnStartPrefixMapping(string e, string p) {
            if (events != null) {
                events.FireStartPrefixMapping(e, p);
            }
        }

        public void OnEndPrefixMapping(string e) {
            if (events != null) {
                events.FireEndPrefixMapping(e);
            }
        }

        public void OnIgnorableWhitespace(string e) {
            if (events != null) {
                events.FireIgnorableWhitespace(e);
            }
        }

        /// <summary>
        /// The replacement travels in a one-element array so the handler can overwrite it; whatever
        /// is in it afterwards replaces the buffer's contents, and without a sink the buffer is
        /// left unchanged.
        /// </summary>
        public void OnEvalEntity(string e, ComparisonHelper p) {
            if (events == null) {
                return;
            }
            string[] value = new string[1];
            value[0] = p.GetText();
            events.FireEvalEntity(e, value);
            p.SetLength(0);
            p.Append(value[0]);
        }

        public void OnStartElement(string e, string p, string name, bool isEmpty) {
            if (events != null) {
                events.FireStartElement(e, p, name, isEmpty);
            }
        }

        public void OnEndElement(string e, string p, string name, bool isEmpty) {
            if (events != null) {
                events.FireEndElement(e, p, name, isEmpty);
            }
        }

        public void OnPI(string e) {
            if (events != null) {
                events.FirePI(e);
            }
        }

        public void OnComment(string e) {
            if (events != null) {
                events.FireComment(e);
            }
        }

        public void OnSpecialSection(string e, string p) {
            if (events != null) {
                events.FireSpecialSection(e, p);
            }
        }

        public void OnMeta(string e) {
            if (events != null) {
                events.FireMeta(e);
            }
        }

        /// <summary>
        /// Forwards each recorded error code and message to the sink's FireError.
        /// </summary>
        public override void Record(int e, string p) {
            if (events != null) {
                events.FireError(e, p);
            }
        }

        /// <summary>
        /// Runs Bootstrap.Initialize before building encodingPattern, which reads its pattern text
        /// through FormatTable.GetString.
        /// </summary>
        static XmlParser() {
            Bootstrap.Initialize();
            emptyTag = true;
            openTag = false;
            encodingPattern = new PatternMatcher(FormatTable.GetString(typeof(KeyTableG), 732808046, 3, 'ñ'));
        }
    }
}
