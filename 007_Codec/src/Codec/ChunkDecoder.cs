/*
 * Decodes one BER-style tag-length-value element from a byte array and can re-encode its content.
 * ReadChunk drives the work. ReadValue parses the tag and length into Current, Needed and
 * Consumed, CheckState optionally compares the tag with Mark, and ReadLength copies the content
 * into Buffer. Pending and Dirty carry progress between calls, so a call that runs short of bytes
 * returns an offset from which a later call can continue.
 */
using System;

namespace Codec {
  internal class ChunkDecoder {
    /* Variable Declarations */
    internal int Mark = (5);
    /* Variable Declarations */
    internal bool Accepting = (true);
    /* Variable Declarations */
    internal bool Finished = (true);

    /* Method definitions */
    public ChunkDecoder() {
    }

    /* Method definitions */
    public virtual int ReadChunk(byte[] data, int offset) {
      // Dirty marks a finished element; once it is set, further calls consume nothing.
      if (Dirty) {
        return offset;
      }
      if (!Pending) {
        offset = ReadValue(data, offset);
        if (!Pending) {
          return offset;
        }
      }
      // A definite length of zero needs no content bytes, so the element is complete right after
      // its header, e.g. bytes 04 00.
      if (!IsEmpty && Needed == 0) {
        Dirty = (true);
        return offset;
      }
      // The tag check runs before any content is read, so a mismatch throws without consuming
      // content.
      if (Accepting) {
        CheckState();
      }
      offset = ReadLength(data, offset);
      if (Dirty) {
        OnCompleted();
      }
      return offset;
    }

    internal int Consumed = (0);
    /* Variable Declarations */
    internal int Current = (0);
    /* Method definitions */
    public int ReadValue(byte[] data, int offset) {
      // A tag byte and a length byte are both needed; otherwise nothing is consumed and Pending
      // stays false.
      if (data.Length - offset < 2) {
        return offset;
      }
      Current = ReadByte(data, offset++);
      int headerLength = 1;
      // Low five bits all set mean a multi-byte tag number, which this decoder rejects.
      if ((Current & 31) == 31) {
        throw new ProtocolException
          (305, nsoftware.core.GenCertDlg.Ⴈ(988552473, 0, 5));
      }
      int lengthByte = ReadByte(data, offset++);
      headerLength++;
      // Masking with -33 clears bit 0x20, so a zero tag with a zero length (the BER
      // end-of-contents pair) finishes the element at once.
      Dirty = (Current & -33) == 0 && (lengthByte & -33) == 0;
      if (Dirty) {
        return offset;
      }
      // Short form: a length byte below 128 is the content length itself, e.g. 04 05 gives Needed
      // 5 and Consumed 2.
      if ((lengthByte & 128) <= 0) {
        Needed = lengthByte;
        Pending = (true);
        Consumed = headerLength;
        return offset;
      }
      lengthByte = (byte)(lengthByte & -129);
      // A bare 0x80 is the indefinite-length form, which ReadLength refuses.
      IsEmpty = (lengthByte == 0);
      if (IsEmpty) {
        Pending = (true);
        return offset;
      }
      // More than four length octets would not fit in an int.
      if (lengthByte > 4) {
        throw new ProtocolException
          (446, nsoftware.core.GenCertDlg.Ⴈ(988552727, 15, 0));
      }
      Needed = (0);
      if (offset + lengthByte > data.Length) {
        // The length octets are incomplete, so the offset rewinds to the tag and the header is
        // read again later; Pending stays false.
        return offset - 2;
      }
      for (int i = 0; i < lengthByte; i++) {
        // Big-endian accumulation: for 30 82 01 00, 82 masks to 2, then 01 00 gives Needed 256 and
        // Consumed 4.
        Needed = Needed << 8 | ReadByte(data, offset++);
        headerLength++;
      }
      Pending = (true);
      Consumed = headerLength;
      return offset;
    }

    /* Variable Declarations */
    internal int Needed = (0);
    /* Variable Declarations */
    internal bool IsEmpty = (false);
    /* Variable Declarations */
    internal bool Pending = (false);
    /* Variable Declarations */
    internal bool Dirty = (false);
    /* Method definitions */
    protected internal virtual int ReadLength(byte[] data, int offset) {
      if (IsEmpty) {
        throw new ProtocolException
          (702, Config.Ⴃ(1542654189, null, 4, typeof(ႤႰ)));
      }
      // The method waits until all Needed content bytes are present and leaves the offset
      // unchanged until then.
      if (!Pending || offset + Needed > data.Length) {
        return offset;
      }
      Buffer = CodecHelper.SliceChecked(data, offset, Needed);
      offset += Needed;
      Dirty = (true);
      offset = ReadTag(data, offset);
      return offset;
    }

    protected internal virtual void OnCompleted() { }
    /* Variable Declarations */
    internal byte[] Buffer = (new byte[(0)]);

    public byte[] GetBytes() {
      object result = CreateResult();
      System.Array bytes = (result as ChunkBuffer).buffer;
      return ((object)bytes) as byte[];
    }

    public ChunkBuffer CreateResult() {
      object stream, result;
      stream = new BerStream();
      // The content is written under tag Mark, not the tag that was read, and then read back as
      // one encoded value.
      WriteTo(stream as BerStream);
      result = ((BerStream)stream).ReadEncodedValue();
      return result as ChunkBuffer;
    }

    /* Method definitions */
    public virtual void WriteTo(BerStream stream) {
      stream.WriteBytes(Buffer, Mark);
    }

    /* Method definitions */
    public void Parse(byte[] data) {
      ReadChunk(data, 0);
      if (!Dirty) {
        // Parse is single-shot: the whole element must be in data from index 0, or it throws.
        throw new ProtocolException(447, ListHandle.ႭႷ(8, 415822166, 2, typeof(ErrorSource)));
      }
    }

    public void SetFinished(bool value) {
      Finished = (value);
    }
    public bool IsFinished() {
      bool value = (Finished);
      return (value);
    }
    public void SetAccepting(bool value) {
      Accepting = (value);
    }
    public void SetMark(int value) {
      Mark = (value);
    }

    /* Method definitions */
    protected internal int ReadByte(byte[] data, int offset) {
      int value = data[offset] & 255;
      return value;
    }

    protected internal void CheckState() {
      // The comparison ignores bit 0x20, so primitive and constructed forms of the same tag both
      // pass.
      if ((Current & -33) != (Mark & -33)) {
        object[] args = new object[4];
        args[0] = ListHandle.ႭႷ(9, 415822347, 2, typeof(ExpectedType));
        args[1] = Mark;
        args[2] = Config.Ⴃ(1542653959, null, 3, typeof(ActualType));
        args[3] = Current;
        throw new ProtocolException(222, ErrorFormatter.Ⴍ(args, 139, 199));
      }
    }

    public void SyncMark() {
      Mark = Current;
    }

    public int ReadTag(byte[] data, int offset) {
      if (!IsEmpty) {
        Dirty = (true);
        return offset;
      }
      // An indefinite-length element must end with two zero bytes; nothing is consumed until both
      // are present.
      if (!(offset + 1 < data.Length)) {
        return offset;
      }
      if (ReadByte(data, offset) != 0 || ReadByte(data, offset + 1) != 0) {
        throw new ProtocolException(446, nsoftware.core.GenCertDlg.Ⴈ(988552727, 1, 0));
      }
      offset += 2;
      Dirty = (true);
      return offset;
    }

    internal static string ExtractString<T0>(T0 text, int start, int length, char key, int check) where T0 : class {
      // The substring is returned only when key XOR check is 127, e.g. key 'A' (65) with check 62;
      // otherwise the result is null.
      if ((key ^ check) - 127 != 0) {
        return null;
      }
      return ((string)(object)text).Substring(start, length);
    }

    internal static DateTime GetTimestamp(int key, short check) {
      // The current UTC time is returned only when check XOR key is 22; otherwise the result is
      // the default DateTime.
      if ((check ^ key) - 22 != 0) {
        return default(DateTime);
      }
      return DateTime.UtcNow;
    }
  }
}
