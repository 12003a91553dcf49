/*
 * Decodes one tag-length-value element from a byte array, possibly over several calls. DecodeChunk
 * first runs DecodeBlock to read the tag and length header, may check the tag against mode, and
 * then has ReadChunk copy the content into buffer. The flags isSpecial (header read), isTerminated
 * (length count of zero) and isPartial (element finished) carry progress between calls.
 * CreateResult and GetBytes pass buffer and mode to a ByteWriter.
 */
using System;

namespace Codec{
	class DecoderBase {

    internal int mode = 5;
    internal byte[] buffer = new byte[0];
    internal bool canContinue = true;
    internal bool ready = true;
    internal int resultIndex = 0;
    internal bool isHeaderRead = false;
    internal bool isTrailerRead = false;
    internal int currentByte = 0;
    internal int pendingValue = 0;
    internal bool isTerminated = false;
    internal bool isSpecial = false;
    internal bool isPartial = false;
    public void SetMode(int value) {
		this.mode = value;
	}

    public void SetCanContinue(bool value) {
		this.canContinue = value;
	}

    public void SetReady(bool value) {
		this.ready = value;
	}

    public bool IsReady() {
		return this.ready;
	}

    public virtual void WriteBuffer(ByteWriter writer) {
		writer.Write(this.buffer, this.mode);
	}

    public void ProcessInput(byte[] data) {
		DecodeChunk(data, 0);
		if (!isPartial) {
			throw new WrappedException(447, StringHelper.Decode(695702640, 5, 'Ñ', 8));
		}
	}

    /// <summary>
    /// Returns the offset after whatever was consumed; if the header or content is not yet fully
    /// present, the offset stays put and state is kept for a later call.
    /// </summary>
    public virtual int DecodeChunk(byte[] data, int offset) {
		if (isPartial) {
			return offset;
		}
		if (!isSpecial) {
			offset = DecodeBlock(data, offset);
			if (!isSpecial) {
				return offset;
			}
			// A definite length of zero finishes the element without reading any content.
			if (!isTerminated && pendingValue == 0) {
				isPartial = true;
				return offset;
			}
			if (canContinue) {
				ValidateState();
			}
		}
		offset = ReadChunk(data, offset);
		if (isPartial) {
			OnCompleted();
		}
		return offset;
	}

    protected internal virtual int ReadChunk(byte[] data, int offset) {
		if (isTerminated) {
			throw new WrappedException(702, ChunkWriter.GetText(8L, 85628973, 3, 16));
		}
		// With fewer than pendingValue bytes left, nothing is consumed and the element stays
		// unfinished.
		if (!isSpecial || offset + pendingValue > data.Length) {
			return offset;
		}
		buffer = ByteEncoder.CopyRange(data, offset, pendingValue);
		offset += pendingValue;
		isPartial = true;
		offset = DecodeSegment(data, offset);
		return offset;
	}

    protected internal virtual void OnCompleted() {
	}

    public int DecodeBlock(byte[] data, int offset) {
		if (data.Length - offset < 2) {
			return offset;
		}
		currentByte = ReadByte(data, offset++);
		int headerLength = 1;
		if ((currentByte & 31) == 31) {
			throw new WrappedException(305, HostResolver.DecodeString(typeof(SourceMarker), 1792542354, 0, null));
		}
		int lengthByte = ReadByte(data, offset++);
		headerLength++;
		// If both bytes are zero once bit 0x20 is masked off, as with 0x00 0x00, the element is
		// finished with no length or content.
		isPartial = (currentByte & -33) == 0 && (lengthByte & -33) == 0;
		if (isPartial) {
			return offset;
		}
		if ((lengthByte & 128) <= 0) {
			pendingValue = lengthByte;
		}
		else {
			lengthByte = (byte)(lengthByte & -129);
			isTerminated = lengthByte == 0;
			if (isTerminated) {
				isSpecial = true;
				return offset;
			}
			if (lengthByte > 4) {
				throw new WrappedException(446, ErrorMessages.Get('á', offset, 2043367315, 2));
			}
			pendingValue = 0;
			if (offset + lengthByte > data.Length) {
				// With too few length bytes, the offset goes back to the tag byte so the whole
				// header is read again later.
				return offset - 2;
			}
			for (int i = 0; i < lengthByte; i++) {
				// Length bytes are big-endian: 0x82 0x01 0x00 gives a count of 2, a pendingValue
				// of 256 and a header length of 4.
				pendingValue = pendingValue << 8 | ReadByte(data, offset++);
				headerLength++;
			}
		}
		isSpecial = true;
		resultIndex = headerLength;
		return offset;
	}

    protected internal int ReadByte(byte[] data, int offset) {
		return data[offset] & 255;
	}

    public byte[] GetBytes() {
		SocketHelper result = CreateResult();
		// This is null if the result's Buffer is not a byte array.
		return result.Buffer as byte[];
	}

    public SocketHelper CreateResult() {
		ByteWriter writer = new ByteWriter();
		WriteBuffer(writer);
		return writer.ToResult() as SocketHelper;
	}

    protected internal void ValidateState() {
		// Bit 0x20 is ignored on both sides, so tag 0x24 passes for mode 0x04.
		int tag = currentByte & -33;
		if (tag != (mode & -33)) {
			throw new WrappedException(222, LegacyChunkDecoder.JoinParts(new object[] { ErrorMessages.Get('&', 1, 2043367296, 7), mode, ChunkWriter.GetText(15L, 85629151, 2, 23), currentByte }, 'ï', 208));
		}
	}

    public void CaptureMode() {
		mode = currentByte;
	}

    public int DecodeSegment(byte[] data, int offset) {
		if (!isTerminated) {
			isPartial = true;
			return offset;
		}
		if (offset + 1 >= data.Length) {
			return offset;
		}
		// After indefinite-length content two zero bytes must follow; with fewer than two bytes
		// remaining the element stays unfinished.
		if (ReadByte(data, offset) != 0 || ReadByte(data, offset + 1) != 0) {
			throw new WrappedException(446, ErrorMessages.Get('D', offset, 2043367314, 3));
		}
		offset += 2;
		isPartial = true;
		return offset;
	}

	[System.Security.SecuritySafeCritical]
	static DecoderBase() {
		ResourceDecoder.RegisterResourceResolver();
	}

	[System.Security.SecuritySafeCritical]
	internal static bool TryParseNumber<T0>(T0 text, ref int value, char key, short salt) where T0 : class {
		// Parses only when key XOR salt equals 2; otherwise returns true and leaves value
		// untouched.
		if (((key ^ salt) - 2) != 0) {
			return true;
		}
		return int.TryParse((string)(object)text, out value);
	}
    }
}
