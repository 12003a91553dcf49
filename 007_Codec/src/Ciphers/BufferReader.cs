/*
 * Reads and writes BER-style tag-length-value data: one-byte tags, short or long definite lengths,
 * and the indefinite form closed by two zero bytes. A reader built over a byte array walks
 * elements with ReadTagByte and ReadVariableLength, which set currentValue (tag), count (length)
 * and the flags that the typed readers for integers, byte blocks and dotted identifiers consume.
 * CreateChildReader and SyncChildPosition nest a reader inside a constructed element and hand its
 * end position back to the parent. SeekToOffset remembers the last element index and its start, so
 * forward seeks resume from there. The parameterless constructor instead sets up state.Entry as an
 * output for the Write methods, and ReadFrame wraps that output under the tag held in limit.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;

namespace Ciphers {
	internal sealed class BufferReader {
		/// <summary>
		/// Source bytes; reads are bounded by length, not by the array size, so a child reader can
		/// share the parent's array.
		/// </summary>
		protected internal byte[] buffer;
		protected internal int position;
		/// <summary>
		/// Together with state.Index, caches where element number state.Index starts so
		/// SeekToOffset need not rescan from zero.
		/// </summary>
		private int savedPosition;
		protected internal int length;
		/// <summary>
		/// Tag byte of the last header read; count is its content length.
		/// </summary>
		protected internal int currentValue;
		protected internal int count;
		/// <summary>
		/// Set when the last length byte was 0x80 (indefinite form), in which case count is left
		/// unchanged.
		/// </summary>
		protected internal bool isFinal;
		/// <summary>
		/// True for a reader nested in an indefinite-length element, whose content ends at a zero
		/// tag and length instead of at length.
		/// </summary>
		protected internal bool isEndMarker;
		protected internal bool hasTerminator;
		/// <summary>
		/// Tag that ReadFrame wraps the output with; zero means no wrapper.
		/// </summary>
		private int limit;
		protected internal BufferReader parent;
		internal bool isOpen;
		internal int baseOffset;
		private SocketSession.Slot state;

		/// <summary>
		/// Child reader: it inherits the owner's indefinite flag as isEndMarker so that
		/// CanReadValue and SyncChildPosition expect a closing marker.
		/// </summary>
		internal BufferReader(byte[] data, int frameLimit, BufferReader owner) {
			this.buffer = ProtocolBase.emptyBytes;
			this.position = 0;
			this.savedPosition = 0;
			this.state.Index = 0;
			this.length = 0;
			this.currentValue = 0;
			this.count = 0;
			this.isFinal = false;
			this.isEndMarker = false;
			this.hasTerminator = false;
			this.limit = 0;
			this.state.Entry = null;
			this.parent = null;
			this.isOpen = true;
			this.baseOffset = 0;
			this.buffer = data;
			this.limit = frameLimit;
			this.isEndMarker = owner.isFinal;
			this.length = data.Length;
			this.parent = owner;
		}

		internal BufferReader(byte[] data, int frameLimit) {
			this.buffer = ProtocolBase.emptyBytes;
			this.position = 0;
			this.savedPosition = 0;
			this.state.Index = 0;
			this.length = 0;
			this.currentValue = 0;
			this.count = 0;
			this.isFinal = false;
			this.isEndMarker = false;
			this.hasTerminator = false;
			this.limit = 0;
			this.state.Entry = null;
			this.parent = null;
			this.isOpen = true;
			this.baseOffset = 0;
			this.buffer = data;
			this.limit = frameLimit;
			this.length = data.Length;
		}

		internal BufferReader(byte[] data) {
			this.buffer = ProtocolBase.emptyBytes;
			this.position = 0;
			this.savedPosition = 0;
			this.state.Index = 0;
			this.length = 0;
			this.currentValue = 0;
			this.count = 0;
			this.isFinal = false;
			this.isEndMarker = false;
			this.hasTerminator = false;
			this.limit = 0;
			this.state.Entry = null;
			this.parent = null;
			this.isOpen = true;
			this.baseOffset = 0;
			this.buffer = data;
			this.length = data.Length;
		}

		/// <summary>
		/// Writer mode: no input bytes, and state.Entry receives everything the Write methods emit.
		/// </summary>
		internal BufferReader() {
			this.buffer = ProtocolBase.emptyBytes;
			this.position = 0;
			this.savedPosition = 0;
			this.state.Index = 0;
			this.length = 0;
			this.currentValue = 0;
			this.count = 0;
			this.isFinal = false;
			this.isEndMarker = false;
			this.hasTerminator = false;
			this.limit = 0;
			this.state.Entry = null;
			this.parent = null;
			this.isOpen = true;
			this.baseOffset = 0;
			this.state.Entry = new ListViewActions();
		}

		internal int GetValue() {
			return this.currentValue;
		}

		internal bool IsDepleted() {
			return !this.CanReadValue();
		}

		/// <summary>
		/// Peeks at the next header and then restores position, count and currentValue, so the
		/// check does not advance the cursor. A header that would run past the end (error 447)
		/// counts as no value; other errors propagate. Inside an indefinite parent any
		/// non-terminator is readable, because there is no definite end to test against.
		/// </summary>
		protected internal bool CanReadValue() {
			int savedPos = this.position;
			int savedCount = this.count;
			int savedValue = this.currentValue;
			bool result;

			try {
				if (this.position >= this.length) {
					result = false;
				}
				else {
					this.ReadTagByte();
					if (this.hasTerminator) {
						result = false;
					}
					else if (this.isEndMarker) {
						result = true;
					}
					else {
						result = this.position + this.count - 1 < this.buffer.Length;
					}
				}
			} catch (CacheException ex) {
				if (ex.ႰႠ() != 447) {
					throw;
				}
				result = false;
			}
			this.position = savedPos;
			this.count = savedCount;
			this.currentValue = savedValue;
			return result;
		}

		/// <summary>
		/// Narrows the reader to the content of the next element: the buffer becomes a copy of just
		/// those count bytes, and the cursor and seek cache restart at zero.
		/// </summary>
		internal void CopyRemaining() {
			byte[] data;
			this.ReadTagByte();
			if (!(this.position + this.count <= this.buffer.Length)) {
				throw new CacheException(447, ResourceStrings.Ⴄ(1595532411, null, 3));
			}
			data = new byte[this.count];
			Buffer.BlockCopy(this.buffer, this.position, data, 0, this.count);
			this.buffer = data;
			this.length = this.count;
			this.state.Index = 0;
			this.savedPosition = 0;
			this.position = 0;
		}

		/// <summary>
		/// Joins values with '.' between them and none after the last. Each value is masked to its
		/// unsigned 32-bit form, so -1 is passed as 4294967295.
		/// </summary>
		internal static string FormatDotted(int[] values) {
			StringBuilder builder = new StringBuilder();
			int total = values.Length;
			for (int i = 0; i < total; i++) {
				UtilityHelpers.Ⴓ<StringBuilder>(builder, 4294967295L & values[i], 927, 1016);
				if (i < total - 1) {
					EnvironmentText.ႰႨ<StringBuilder>(builder, '.', 726, 733);
				}
			}
			return builder.ToString();
		}

		internal BufferReader OpenSubReader(int index) {
			// The new reader gets the tag last read as its limit.
			return new BufferReader(this.ReadBytes(index), this.currentValue);
		}

		/// <summary>
		/// Leading content bytes beyond four must be zero and are skipped. The result is
		/// sign-extended from the first remaining byte: for content FF 7F it starts at -1, becomes
		/// -1 and then -129.
		/// </summary>
		internal int ReadInt32() {
			int result;
			int remaining;
			this.ReadTagByte();
			remaining = this.count;
			if (this.count > 4) {
				for (int i = 0; i < this.count - 4; i++) {
					if (this.ReadByte() != 0) {
						throw new CacheException(446, MessageFormatter.Ⴓ(13, '\u0094', 400650556, 7));
					}
				}
				remaining = 4;
			}
			result = (this.PeekByte() & 0x80) != 0 ? -1 : 0;
			for (int i = 0; i < remaining; i++) {
				result = (result << 8) | this.ReadByte();
			}
			return result;
		}

		internal byte[] ReadBytes(int index) {
			this.SeekToOffset(index);
			return this.ReadByteBlock();
		}

		/// <summary>
		/// The child starts at the content. For a definite length it ends at position + count; for
		/// the indefinite form it keeps the whole buffer length and relies on the end marker.
		/// </summary>
		protected internal BufferReader CreateChildReader() {
			this.ReadTagByte();
			BufferReader child = new BufferReader(this.buffer, this.currentValue, this);
			child.position = this.position;
			if (!this.isFinal) {
				child.length = this.position + this.count;
			}
			return child;
		}

		/// <summary>
		/// Callable only once the child is exhausted. For an indefinite parent it steps over the
		/// two-byte end marker before copying the position back, so the parent resumes right after
		/// the whole element.
		/// </summary>
		protected internal void SyncChildPosition() {
			if (!this.IsDepleted()) {
				throw new CacheException(446, MessageFormatter.Ⴓ(15, '°', 400650559, 4));
			}
			if (this.isEndMarker) {
				this.position += 2;
			}
			if (this.parent != null) {
				this.parent.position = this.position;
			}
		}

		internal byte[] ReadByteBlock() {
			byte[] result;
			this.ReadTagByte();
			// Definite length: copy the content and move past it.
			if (!this.isFinal) {
				if (!(this.position + this.count <= this.buffer.Length)) {
					throw new CacheException(447, ResourceStrings.Ⴄ(1595532413, null, 5));
				}
				result = new byte[this.count];
				Buffer.BlockCopy(this.buffer, this.position, result, 0, this.count);
				this.position += this.count;
				return result;
			}
			if ((this.currentValue | 0x20) == 0) {
				throw new CacheException(446, MessageFormatter.Ⴓ(2, 'g', 400650552, 3));
			}
			// Indefinite headers are always exactly two bytes (a one-byte tag, because high tag
			// numbers are rejected, plus 0x80), so stepping back two lets CreateChildReader
			// re-read this header. The nested blocks are then read recursively and concatenated.
			this.position -= 2;
			BufferReader child = this.CreateChildReader();
			ByteBuilder builder = new ByteBuilder();
			while (!child.IsDepleted()) {
				builder.ႰႠ(child.ReadByteBlock());
			}
			child.SyncChildPosition();
			return builder.ႰႰ();
		}

		internal int[] ReadIntArray(int index) {
			// Repositions to element index, then decodes it as an identifier.
			this.SeekToOffset(index);
			return this.ReadIntList();
		}

		internal string ReadDottedString() {
			return FormatDotted(this.ReadIntList());
		}

		/// <summary>
		/// Decodes base-128 subidentifiers where a set high bit means that more bytes follow. Slot
		/// 0 is kept free so that the first subidentifier, stored at index 1, can be split into two
		/// values: bytes 2A 86 48 give 42 -&gt; 1, 2 and (6&lt;&lt;7)+0x48 = 840, which yields {1,
		/// 2, 840}. Empty content is an error.
		/// </summary>
		internal int[] ReadIntList() {
			int index = 1;
			int[] values = new int[255];
			this.ReadTagByte();
			if (this.count == 0) {
				throw new CacheException(446, MessageFormatter.Ⴓ(0, 'D', 400650553, 2));
			}
			int remaining = this.count;
			while (remaining > 0) {
				int value = 0;
				int current;
				do {
					current = this.ReadByte();
					// Rejects a subidentifier before the next 7-bit shift would push bits out of
					// the 32-bit int.
					if ((value & unchecked((int)0xFE000000)) != 0) {
						throw new CacheException(446, ResourceLookup.Ⴗ(22, 0, typeof(KeyMarker), 54519052));
					}
					value = (value << 7) + (current & ~0x80);
					remaining--;
				} while ((current & 0x80) != 0);
				// At most 254 subidentifiers fit after the reserved slot.
				if (index == 255) {
					throw new CacheException(446, MessageFormatter.Ⴓ(13, 'Ý', 400650569, 4));
				}
				values[index++] = value;
			}
			int[] result = new int[index];
			Array.Copy(values, 0, result, 0, index);
			int first = result[1];
			result[0] = first / 40;
			result[1] = first % 40;
			return result;
		}

		internal string ReadStringAt(int index) {
			return FormatDotted(this.ReadIntArray(index));
		}

		/// <summary>
		/// Accepts only an element with zero-length content.
		/// </summary>
		internal void ValidateEnd() {
			this.ReadTagByte();
			if (this.count != 0) {
				throw new CacheException(446, ErrorMessages.Ⴐ(12, 5, 434739826));
			}
		}

		internal void ReadTagByte() {
			this.currentValue = this.ReadByte();
			// Low five bits all set marks a multi-byte tag number, which is rejected with error
			// 305.
			if ((this.currentValue & 0x1f) != 0x1f) {
				this.ReadVariableLength();
			}
			else {
				throw new CacheException(305, ErrorMessages.Ⴐ(14, 6, 434739866));
			}
		}

		internal void ReadVariableLength() {
			int value = this.ReadByte();
			// A zero tag followed by a zero length byte (bit 0x20 ignored in both) is the
			// end-of-contents marker, and count is left unchanged.
			this.hasTerminator = (this.currentValue & ~0x20) == 0 && (value & ~0x20) == 0;
			if (this.hasTerminator) {
				return;
			}
			if ((value & 0x80) <= 0) {
				this.isFinal = false;
				this.count = value;
				return;
			}
			// Long form: the low bits give how many length bytes follow, big-endian, and at most
			// four are allowed. For example, 82 01 2C yields a count of 300.
			value = (byte)(value & ~0x80);
			this.isFinal = value == 0;
			if (this.isFinal) {
				return;
			}
			if (value > 4) {
				throw new CacheException(446, MessageFormatter.Ⴓ(4, 'j', 400650555, 0));
			}
			this.count = 0;
			for (int i = 0; i < value; i++) {
				this.count = (this.count << 8) | this.ReadByte();
			}
		}

		protected internal int PeekByte() {
			if (this.position >= this.length) {
				throw new CacheException(447, ResourceStrings.Ⴄ(1595532411, null, 3));
			}
			return this.buffer[this.position] & 0xff;
		}

		internal int ReadByte() {
			if (this.position >= this.length) {
				throw new CacheException(447, ResourceStrings.Ⴄ(1595532414, null, 6));
			}
			return this.buffer[this.position++] & 0xff;
		}

		/// <summary>
		/// Going backwards resets the cache to element 0; otherwise scanning resumes from the
		/// cached element. Each element is skipped by reading its header and adding count, and the
		/// position reached is cached for the next call.
		/// </summary>
		internal void SeekToOffset(int index) {
			if (index < this.state.Index) {
				this.savedPosition = 0;
				this.state.Index = 0;
			}
			this.position = this.savedPosition;
			while (this.state.Index < index) {
				this.ReadTagByte();
				this.position += this.count;
				this.state.Index++;
			}
			this.savedPosition = this.position;
		}

		/// <summary>
		/// Splits text into runs of characters accepted by CharChecker.Ⴀ, separated by characters
		/// it rejects, and converts each run to one value. size bounds the scan.
		/// </summary>
		internal static int[] ParseDotted(string text) {
			int[] values = new int[255];
			int index = 0;
			int start = 0;
			int end = 0;
			int size = AesCipher.ComputeHash<string>(text, 770, 842);
			while (end < size) {
				start = end;
				while (start < size && !CharChecker.Ⴀ(ShellHelper.GetCharAt<string>(text, start, 'Ϋ', 950), 962, 'Ϻ')) {
					start++;
				}
				end = start;
				while (end < size && CharChecker.Ⴀ(ShellHelper.GetCharAt<string>(text, end, '&', 59), 922, '\u03A2')) {
					end++;
				}
				if (start != end) {
					values[index++] = (int)ValueConverter.Ⴄ<string>(ControlNames.ႠႳ(text, start, end), 690, 719);
				}
			}
			int[] result = new int[index];
			Array.Copy(values, 0, result, 0, index);
			return result;
		}

		internal void SetLimit(int value) {
			this.limit = value;
		}

		internal void WriteFrame(ControlUtils frame) {
			if (frame.Index > 0) {
				// When the frame carries a nonzero Index, baseOffset becomes that Index plus what
				// state.Entry.ႰႳ() returns before the frame is written. IOExceptions here and in
				// the other writers are rethrown as CacheException.
				this.baseOffset = frame.Index + (int)this.state.Entry.ႰႳ();
			}

			try {
				this.state.Entry.ႭႠ(frame.Buffer);
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
		}

		internal void WriteBytes(byte[] data) {
			try {
				this.state.Entry.ႭႠ(data);
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
		}

		internal void WriteCountValue(int value) {
			this.WriteNumber(value, 2);
		}

		internal void WriteEndMarker() {
			// Header with tag 5 and length zero.
			this.WriteVarInt(5);
		}

		internal void WriteDottedText(string text, int unused) {
			this.WriteObjectIdentifier(ParseDotted(text), 6);
		}

		internal void WriteTaggedText(string text) {
			this.WriteObjectIdentifier(ParseDotted(text), 6);
		}

		internal void ResetLimit() {
			// ReadFrame will use 48 as the wrapping tag.
			this.limit = 48;
		}

		/// <summary>
		/// Emits the shortest two's-complement form by dropping a leading byte while the top nine
		/// bits are all zero or all one. For 128, two bytes are dropped, which leaves 00 80 with
		/// size 2. At least one byte is always written.
		/// </summary>
		internal void WriteNumber(int value, int tag) {
			uint mask = 0xFF800000u;
			int size = 4;
			while (((value & mask) == 0 || (value & mask) == mask) && size > 1) {
				size--;
				value <<= 8;
			}
			try {
				WriteHeader(this.state.Entry, tag, size);
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
			for (; size > 0; size--) {
				this.state.Entry.ႭႠ((int)(byte)((uint)value >> 24));
				value <<= 8;
			}
		}

		internal void WriteByteBlock(byte[] data, int tag) {
			if (data == null) {
				throw new CacheException(445, AesCipher.DecodeString(null, 864263907, 2));
			}
			try {
				WriteHeader(this.state.Entry, tag, data.Length);
				this.state.Entry.ႭႠ(data);
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
		}

		internal void WriteBlockChecked(byte[] data, int tag) {
			// Requires a non-empty block whose first byte is 0 to 7.
			if (data == null || data.Length == 0 || data[0] > 7) {
				throw new CacheException(445, AesCipher.DecodeString(null, 864263908, 5));
			}
			this.WriteByteBlock(data, tag);
		}

		internal void WriteVarInt(int tag) {
			try {
				WriteHeader(this.state.Entry, tag, 0);
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
		}

		private void WriteObjectIdentifier(int[] values, int tag) {
			int total = values.Length;
			int index = 0;
			ListViewActions output = new ListViewActions();
			// The first two values share one subidentifier, 40*a+b. With fewer than two values, a
			// 0 is emitted and encoding continues from the second slot.
			if (total >= 2) {
				output.ႭႠ(40 * values[0] + values[1]);
				index += 2;
			}
			else {
				output.ႭႠ(0);
				index++;
			}
			while (index < total) {
				uint value = (uint)values[index++];
				if (value < 127u) {
					output.ႭႠ((long)value);
					continue;
				}
				// Finds the highest non-empty 7-bit group and its shift. Because the probe at
				// shift 28 is truncated to 0xF0000000, shifting it down gives 0x01E00000 instead
				// of the full group 0x0FE00000, which the check below restores. For 840 the output
				// is 0x86 and then 0x48.
				uint mask = 127u;
				int shift = 0;
				uint probe = 127u;
				int probeShift = 0;
				while (probe != 0u) {
					if ((value & probe) != 0u) {
						mask = probe;
						shift = probeShift;
					}
					probe <<= 7;
					probeShift += 7;
				}
				while (mask != 127u) {
					if (mask == 0x01E00000u) {
						mask = 0x0FE00000u;
					}
					output.ႭႠ((long)((value & mask) >> shift | 128u));
					mask >>= 7;
					shift -= 7;
				}
				output.ႭႠ((long)(value & mask));
			}
			byte[] encoded = output.ႰႰ();
			try {
				WriteHeader(this.state.Entry, tag, encoded.Length);
				this.state.Entry.ႭႠ(encoded);
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
		}

		private static void WriteHeader(CodedOutput output, int tag, int size) {
			output.ႭႠ(tag);
			WriteLength(output, size);
		}

		private static void WriteIndefiniteHeader(CodedOutput output, int tag) {
			output.ႭႠ(tag);
			output.ႭႠ(128);
		}

		/// <summary>
		/// Short form below 128; otherwise 0x80 plus the byte count, then big-endian bytes. For 300
		/// that is 82 01 2C.
		/// </summary>
		private static void WriteLength(CodedOutput output, int size) {
			if (size < 128) {
				output.ႭႠ(size);
				return;
			}
			int bytes = 0;
			for (int i = 0; i < 4; i++) {
				if (size >> 8 * i == 0) {
					break;
				}
				bytes = i + 1;
			}
			output.ႭႠ(bytes | 128);
			for (int i = bytes; i > 0; i--) {
				output.ႭႠ((long)(((uint)size >> 8 * i - 8) & 255));
			}
		}

		internal void SetIsOpen(bool value) {
			this.isOpen = value;
		}

		internal byte[] ReadFrameData() {
			ControlUtils frame = this.ReadFrame();
			return frame.Buffer;
		}

		internal ControlUtils ReadFrame() {
			ControlUtils frame = new ControlUtils();

			if (this.limit == 0) {
				frame.Buffer = this.state.Entry.ႰႰ();
				frame.Index = this.baseOffset;
				return frame;
			}

			ListViewActions output = new ListViewActions();
			try {
				// Definite wrapper sized by state.Entry.ႰႳ(), unless an offset is set or isOpen is
				// false. In that case the indefinite form is used, Index is moved past its two
				// header bytes, and two zero bytes are added after the content.
				if (this.baseOffset <= 0 && this.isOpen) {
					WriteHeader(output, this.limit, (int)this.state.Entry.ႰႳ());
				}
				else {
					WriteIndefiniteHeader(output, this.limit);
					frame.Index = this.baseOffset + 2;
				}
				output.ႭႠ(this.state.Entry.ႰႰ());
				if (frame.Index != 0) {
					output.ႭႠ(new byte[2]);
				}
				frame.Buffer = output.ႰႰ();
			}
			catch (IOException ex) {
				throw new CacheException(ex);
			}
			return frame;
		}

		/// <summary>
		/// Waits only when (check ^ key) equals 104; otherwise returns false at once. Monitor.Wait
		/// requires the caller to hold target's lock.
		/// </summary>
		internal static bool WaitForSignal<T0>(T0 target, int timeout, int key, short check) {
			if ((check ^ key) - 104 != 0) {
				return false;
			}
			return Monitor.Wait(target, timeout);
		}
	}
}
