/*
 * Holds the parsing state of one reader: several text builders, item lists for nodes, attribute
 * groups, declared name tokens and logged events, and a shared context record for flags and sizes.
 * The constructor sets field defaults and attaches an optional event sink. It then calls
 * InitializeBuffers, which allocates the builders and lists before calling ResetState. ReadString
 * dispatches a setting name to a getter or setter, and anything it does not handle falls through
 * to the base channel. ParseAttribute splits a declaration into prefix and local name, records the
 * token, and appends it to the last attribute group.
 */
using System.Collections;

namespace Hashing {
	internal sealed partial class TokenReader : ChannelBase {
		private static bool DefaultsLoaded;
		private static bool ResourcesLoaded;
		private static PatternMatcher DefaultBuffer;

		//property vars
		private NameToken attributeBuffer2;
		private char currentChar;
		private TextBuilder attributeBuffer;
		private TextBuilder bufferCursor;
		private TextBuilder errorSink;
		private TextBuilder output;
		protected internal TextBuilder Input;
		private string currentName;
		private string currentValue;
		private bool isComplete;
		private bool hasPendingValue;
		private bool hasValue;
		protected internal ItemList nodeStack;
		protected internal ItemList attributes;
		protected internal ItemList attributes2;
		protected internal System.Collections.Hashtable entries;
		private bool isClosed;
		protected internal ItemList eventLog;
		protected internal DocumentNode Head;
		protected internal DocumentNode Tail;
		private NameToken currentAttribute;
		private string baseUri;
		private string startChars;
		private bool isBuffering;
		private int depth;
		private FileContentStream.ReaderState context;

		/// <summary>
		/// The order matters here: InitializeBuffers runs last because ResetState dereferences the
		/// builders and lists it allocates, and these are still null after the assignments above.
		/// </summary>
		public TokenReader(object eventSink, object settings) : base(settings) {
			context = new FileContentStream.ReaderState();

			attributeBuffer2 = new NameToken(CbcCipher.DecodeString(2, 'h', 1103844206), CbcCipher.DecodeString(5, 'é', 1103844201));

			context.length = 0;
			context.delimiter = '\0';
			currentChar = '\0';
			attributeBuffer = null;
			bufferCursor = null;
			errorSink = null;
			output = null;
			context.encoding = null;
			Input = null;
			currentName = null;
			currentValue = null;
			isComplete = false;
			hasPendingValue = false;
			hasValue = false;
			nodeStack = null;
			attributes = null;
			attributes2 = null;
			entries = new System.Collections.Hashtable();
		// While this stays true, ParseAttribute also adds each token to attributes2, which is what
		// GetChildCount counts.
		isClosed = true;
			context.fileName = CbcCipher.DecodeString(5, 'g', 1103844201);
		context.isOpen = true;
			eventLog = null;
			Head = null;
			Tail = null;
			currentAttribute = null;
			baseUri = CbcCipher.DecodeString(2, '\u008E', 1103844206);
			startChars = CbcCipher.DecodeString(8, 'ß', 1103844196);
			// The value 3 sets bit 1 and bit 2, so IsCanonical and IsStrictMode both start out
			// true.
			context.operation = 3;
		    context.isCompressed = true;
		    isBuffering = false;
			Buffered = false;
			context.isReadOnly = false;
			depth = 0;
			context.bufferSize = 0;
			context.events = null;

			Secure = true;
			Compressed = false;

			// The sink is kept only if it implements IXmlpEvents; any other object leaves
			// context.events null.
			if (eventSink is nsoftware.core.IXmlpEvents)
				context.events = (nsoftware.core.IXmlpEvents) eventSink;
			Input = new TextBuilder();
			this.InitializeBuffers();
		}

		/// <summary>
		/// Most branches work the same way: when GetFlag() is true they return the current value
		/// converted to text, and otherwise they store reader.TryValidate() and return one fixed
		/// string. A name that matches no branch is passed to base.ReadString.
		/// </summary>
		protected internal override string ReadString(DataReader reader)
		{
			if (reader.IsMatch(AlgorithmInitializer.Ⴍ(1728598193, typeof(ItemList), null, 2))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) IsCanonical(), 616, 583) as string;
				SetCanonical(reader.TryValidate());
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(CbcCipher.DecodeString(5, 'É', 1103845884))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) IsStrictMode(), 321, 366) as string;
				SetStrictMode(reader.TryValidate());
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(StringTable.DecodeString(7, null, 730695633))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) HasValueBuffer(), 813, 770) as string;
				EnableValueBuffer(reader.TryValidate());
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(ArgumentHelper.Ⴄ(null, 4, 1027070587))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) hasValue, 782, 801) as string;
				hasValue = reader.TryValidate();
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 1, null, 755722031))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) context.isOpen, 1, 46) as string;
				context.isOpen = reader.TryValidate();
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(CbcCipher.DecodeString(8, '~', 1103846932))) {
				// With the flag set this branch returns a fixed string rather than a stored value;
				// otherwise it hands the secondary text to ParseAttribute.
				if (reader.GetFlag())
					return CbcCipher.DecodeString(0, 'K', 1103844204);
				ParseAttribute(reader.GetSecondaryText());
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(ByteStringFactory.Ⴗ(null, 3, null, 755722009))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) Buffered, 530, 573) as string;
				Buffered = reader.TryValidate();
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(CbcCipher.DecodeString(3, 'î', 1103846925))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) context.isReadOnly, 103, 72) as string;
				context.isReadOnly = reader.TryValidate();
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(ႳႰ), 10L, 2089789209, (ႳႷ) 3)) && !reader.GetFlag()) {
				return BlobDecoder.ConvertToText<object>((object) IsValidName(reader.GetSecondaryText()), 20, 59) as string;
			} else
			if (reader.IsMatch(ExceptionText.Ⴍ(typeof(BlockCipherTransform), 12L, 2089789166, (ႳႷ) 3))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) Secure, 1012, 987) as string;
				Secure = reader.TryValidate();
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(ErrorMessages.Ⴐ(null, 1655476193, 7))) {
				if (reader.GetFlag())
					return BlobDecoder.ConvertToText<object>((object) Compressed, 294, 265) as string;
				Compressed = reader.TryValidate();
				return CbcCipher.DecodeString(0, '®', 1103844204);
			} else
			if (reader.IsMatch(BlobReaderBase.Ⴈ(1284318256, (ႳႷ) 5, null)) && reader.GetFlag()) {
				return this.ReadValue() as string;
			}
			return base.ReadString(reader);
		}

		public void ParseAttribute(string declaration)
		{
			int separator;
			string prefix;
			string localName;
			ItemList group;

			// A result of -1 means the separator was not found, and then the method does nothing
			// at all. For a 7-character declaration with the separator at index 3, prefix is
			// characters 0–2 and localName is characters 4–6.
			separator = BlockCipherTransform.Ⴗ<string, string>(declaration, ByteStringFactory.Ⴗ(null, 8, null, 755721999), 'Ʋ', 'Ƒ');
			if (separator > -1) {
				prefix = Transcoder.SafeSubstring(declaration, 0, separator);
				localName = Transcoder.SubstringFrom(declaration, separator + 1);
				NameToken token = new NameToken(localName, prefix);
				if (isClosed == true)
					LookupHelpers.AddOrLocate<System.Collections.ArrayList, object>(attributes2, (object) token, 'á', 'Â');
				// The entries keys must be strings and the values QualifiedName, or the casts
				// throw. Every entry whose NamespaceUri equals the prefix and whose Prefix equals
				// the fixed string gets localName as its new Prefix.
				if (SystemHelpers.GetDictionaryCount(entries) > 0) {
					IEnumerator keys = SystemHelpers.GetDictionaryEnumerator(entries) as IEnumerator;
					while (keys.MoveNext()) {
						string key = (string) keys.Current;
						QualifiedName entry = (QualifiedName) SystemHelpers.GetDictionaryValue(entries, key);
						if (MessageDecoder.ValuesEqual<string, string>(entry.NamespaceUri, prefix, 248, 150) && MessageDecoder.ValuesEqual<string, string>(entry.Prefix, CbcCipher.DecodeString(3, 'L', 1103844207), 230, 136)) {
							entry.Prefix = localName;
						}
					}
				}
				// A null placeholder guarantees there is a last slot. A null slot is then replaced
				// in place by a new ItemList, so the token always lands in the most recent group.
				if (attributes.CountItems() == 0)
					LookupHelpers.AddOrLocate<System.Collections.ArrayList, object>(attributes, null, 'Ʌ', 'ɦ');
				int last = attributes.CountItems() - 1;
				group = (ItemList) attributes.FetchItem(last);
				if (group == null) {
					group = new ItemList();
					attributes.AddAt(group, last);
				}
				group.Add((object) token);
			}
		}


		public void SetCanonical(bool enabled)
		{
			// Bit 1 marks canonical mode, and & -2 clears only that bit. For example, with
			// operation 3, SetCanonical(false) gives 3 & -2 = 2, so strict mode stays on.
			context.operation = enabled ? context.operation | 1 : context.operation & -2;
		}

		public bool IsCanonical()
		{
			return ((context.operation & 1) != 0);
		}

		public void SetStrictMode(bool enabled)
		{
			// Bit 2 marks strict mode. For example, 3 & -3 = 1, which clears strict mode and
			// leaves canonical set.
			context.operation = enabled ? context.operation | 2 : context.operation & -3;
		}

		public bool IsStrictMode()
		{
			return ((context.operation & 2) != 0);
		}

		public bool HasOutputBuffer()
		{
			// The constructor sets context.encoding to null, so this is false until something
			// assigns it.
			return !(context.encoding == null);
		}

		/// <summary>
		/// The lists must exist before ResetState runs, because it passes each of them to a helper
		/// and calls EnsureCapacity on each builder.
		/// </summary>
		private void InitializeBuffers()
		{
			attributeBuffer = new TextBuilder();
			bufferCursor = new TextBuilder(16);
			errorSink = new TextBuilder(16);
			output = new TextBuilder(16);
			nodeStack = new ItemList();
			attributes = new ItemList();
			eventLog = new ItemList();
			attributes2 = new ItemList();
			this.ResetState();
		}

		/// <summary>
		/// This resets the delimiter and current character to a space, not the '\0' the constructor
		/// uses, and restores currentAttribute to the default token built in the constructor. Input
		/// and context.encoding are null-checked because EnableValueBuffer and the constructor can
		/// leave them null.
		/// </summary>
		private void ResetState()
		{
			context.length = 0;
			context.delimiter = ' ';
			currentChar = ' ';
			isBuffering = false;
			attributeBuffer.EnsureCapacity(0);
			bufferCursor.EnsureCapacity(0);
			errorSink.EnsureCapacity(0);
			output.EnsureCapacity(0);
			currentName = CbcCipher.DecodeString(7, '<', 1103844203);
			currentValue = CbcCipher.DecodeString(1, 'Z', 1103844205);
			depth = 0;
		    context.bufferSize = 0;
			ႥႳ.ႷႭ<System.Collections.ArrayList>(nodeStack, 140, 188);
			ႥႳ.ႷႭ<System.Collections.ArrayList>(attributes, 421, 405);
			Head = null;
			Tail = null;
			ႥႳ.ႷႭ<System.Collections.ArrayList>(eventLog, 741, 725);
			ႥႳ.ႷႭ<System.Collections.ArrayList>(attributes2, 238, 222);
			currentAttribute = attributeBuffer2;
			if (Input != null)  
				Input.EnsureCapacity(0);

			if (context.encoding != null)  
				context.encoding.EnsureCapacity(0);
		    this.SetText(StringTable.DecodeString(6, null, 730695424));
		}

		/// <summary>
		/// The uri is only passed to ProcessSegments; the baseUri field is not assigned here.
		/// </summary>
		public void SetBaseUri(string uri)
		{
			ProcessSegments(uri);
		}

		/// <summary>
		/// This delegates to LoadCurrent, not to ResetState.
		/// </summary>
		public void Reset()
		{
			LoadCurrent();
		}

		public void EnableValueBuffer(bool enabled)
		{
			// Enabling always replaces Input with a new builder of capacity 65536, dropping any
			// text it held. Disabling sets Input to null, which makes HasValueBuffer return false.
			Input = enabled ? new TextBuilder(65536) : null;	
		}

		public bool HasValueBuffer()
		{
			return (!(Input == null));
		}

		internal void LogEvent(string value1, string value2, string value3, string value4)
		{
			// The four strings are packed into a PageCache and appended to eventLog.
			LookupHelpers.AddOrLocate<ArrayList, object>(eventLog, new PageCache(value1, value2, value3, value4), 'ǀ', 'ǣ');
		}

		public int GetChildCount()
		{
			// attributes2 is filled only by ParseAttribute while isClosed is true, so the count is
			// 0 otherwise.
			int count = attributes2.CountItems();
			return count;
		}

		public void SetSkipMode(bool enabled)
		{
		    // hasPendingValue mirrors the argument, while isComplete becomes true whichever value
		    // is passed.
		    if (enabled == true) {
				hasPendingValue = true;
			} else {
				hasPendingValue = false;
			}
			isComplete = true;
		}
	}
}
