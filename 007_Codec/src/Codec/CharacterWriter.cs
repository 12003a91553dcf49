/*
 * Holds writer state for a text stream: the constructor resets a shared client-state object, then
 * creates the buffers and tracked lists that AddAttribute and the rest of the class fill. A flags
 * bitfield stores two options: bit 1 turns on namespace awareness and bit 2 turns on whitespace
 * preservation.
 */
namespace Codec {
	internal sealed partial class CharacterWriter : TextBufferBase {

		private static bool initialized = false;
		private static bool debugMode = false;
		private static RegexSearcher defaultDispatcher;
		private TextBuilder attributeTable, buffer2;
		protected internal TextBuilder Buffer;
		private bool isDirty;
		protected internal TrackedArrayList Entities, Entries, Attributes;
		protected internal System.Collections.Hashtable entries = new System.Collections.Hashtable();
		private bool hasNode = true;
		protected internal TrackedArrayList Errors;
		protected internal TreeNode Chain, ParentNode;
		private TextPair Pending;
		private string nameStartChars = "", nameChars = "Internal Data Structure";
		/// <summary>
		/// Starts at 3, so both namespace awareness and whitespace preservation are on by default.
		/// </summary>
		private int flags = 3;
		private bool atEnd = false , hasDeclaration = true;
		private int depth;

		private BlockTransform.ClientState state2 = new BlockTransform.ClientState();

		public CharacterWriter(object e, object p) : base(p) {
			state2.Reader = new TextPair(StringPool.Ⴅ(22, 1902181549, 0), StringPool.Ⴅ(26, 1902181548, 1));
			state2.Position = 0;
			state2.Delimiter = '\0';
			state2.Quote = '\0';
			state2.HeaderBuffer = null;
			state2.BodyBuffer = null;
			state2.TrailerBuffer = null;
			state2.ServerName = null;
			state2.Prefix = null;
			state2.IsSecure = false;
			state2.IsConnected = false;
			state2.IsClosed = true;
			state2.Message = StringPool.Ⴅ(1, 1902181546, 7);
			state2.IsEnabled = true;
			state2.IsReady = false;
			hasPending = false;
			state2.Timeout = 0;
			state2.Events = null;
			state2.IsDisposed = false;
			// Events stays null unless the caller passes an object that implements this events
			// interface.
			if (e is nsoftware.core.IXmlpEvents) {
				state2.Events = (nsoftware.core.IXmlpEvents)e;
			}
			Buffer = new TextBuilder();
			// Buffer is created first; InitializeBuffers then builds the remaining buffers and
			// lists and calls Initialize last.
			InitializeBuffers();
		}

		public void AddAttribute(string e) {
			// Splits at the first '|', so "a|b|c" gives key "a" and value "b|c"; input with no '|'
			// is ignored.
			int index = e.IndexOf('|');
			if (index > -1) {
				string key = e.Substring(0, index), py = e.Substring(index + 1);
				TextPair pair = new TextPair(py, key);
				if (state2.IsClosed) {
					RegexSearcher.AddItem<object, System.Collections.ArrayList>(Attributes, pair, '¤', 241);
				}
				// When entries has items, only the first LoginInfo whose alias matches the key and
				// whose prefix is still empty receives the value.
				if (NetworkHelper.CountEntries(entries) > 0) {
					for (System.Collections.IEnumerator tu = NetworkHelper.GetKeyEnumerator(entries); tu.MoveNext();) {
						string pu = (string)(tu.Current);
						LoginInfo av = (LoginInfo)NetworkHelper.GetEntry(entries, pu);
						if (string.Equals(av.Alias, key) && string.Equals(av.Prefix, "")) {
							av.Prefix = py;
							break;
						}
					}
				} else {
					// A null placeholder is added so that there is always a last slot; that slot
					// is replaced by a new list before the pair is added.
					if (Entries.ElementCount() == 0) {
						RegexSearcher.AddItem<object, System.Collections.ArrayList>(Entries, null, 'λ', 1006);
					}
					int last = Entries.ElementCount() - 1;
					TrackedArrayList cu = (TrackedArrayList)Entries.ReadAt(last);
					if (cu == null) {
						cu = new TrackedArrayList();
						Entries.InsertRecorded(cu, last);
					}
					cu.Add(pair);
				}
			}
		}

		public void SetNamespaceAware(bool e) {
			// Masking with -2 clears only bit 1, so flags 3 becomes 2.
			flags = e ? flags | 1 : flags & -2;
		}

		public bool IsNamespaceAware() {
			return (flags & 1) != 0;
		}

		public void SetPreserveWhitespace2(bool e) {
			flags = e ? flags | 2 : flags & -3;
		}

		public bool IsPreserveWhitespace() {
			return (flags & 2) != 0;
		}

		public bool HasPendingEntity() {
			// The constructor sets TrailerBuffer to null, so this returns false until something
			// else assigns it.
			return state2.TrailerBuffer != null;
		}

		private void InitializeBuffers() {
			state2.HeaderBuffer = new TextBuilder();
			state2.BodyBuffer = new TextBuilder(16);
			attributeTable = new TextBuilder(16);
			buffer2 = new TextBuilder(16);
			Entities = new TrackedArrayList();
			Entries = new TrackedArrayList();
			Errors = new TrackedArrayList();
			Attributes = new TrackedArrayList();
			Initialize();
		}
	}
}
