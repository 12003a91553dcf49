/*
 * Reads settings and a header-framed input stream on top of SocketClient. The constructor puts
 * defaults into fields and a CodecOptions.Mode record, keeps an events sink when one is given, and
 * allocates the buffers. ReadSettingValue routes named settings to getter and setter pairs over
 * that state. ProcessInput runs a three-state scan over InputStream through ReadChunk's 63-byte
 * sliding window. It takes a name and a path from the header and checks that the path stays inside
 * a folder before storing it as OutputPath. InputStream must be assigned before ProcessInput runs,
 * since construction leaves it null.
 */
using System;
using System.Text;

namespace Codec {
  internal sealed partial class ArchiveReader : SocketClient {
    /// <summary>
    /// Bytes set by SetLine and returned as text by GetLineText. It stays the shared empty array
    /// until SetLine gets non-empty input.
    /// </summary>
    private byte[] keyMaterial;
    private string hostName;
    private int currentMode;
    internal ByteStream2 InputStream;
    internal ByteStream2 OutputStream;
    private int retryCount;
    private int passCount;
    protected internal int Kind;
    private string fileName;
    private byte[] outBuffer;
    private string entryName;
    private string filePath;
    private ByteStream2 backingStream;
    private ByteStream2 PendingSource;
    /// <summary>
    /// Exposed as the chunk size setting. It starts at 76, and SetChunkSize stores any value
    /// without a range check.
    /// </summary>
    private int LineLength;
    private bool isConnected;
    internal int activeBuffer;
    internal int InputOffset;
    internal int OutputLength;
    /// <summary>
    /// Two 100-byte buffers. OutputBuffer refers to the one indexed by activeBuffer.
    /// </summary>
    internal byte[][] bufferPool;
    /// <summary>
    /// Sliding window that ReadChunk shifts and refills. Its 63-byte size must match the 63
    /// hard-coded in ReadChunk.
    /// </summary>
    internal byte[] InputBuffer;
    internal byte[] OutputBuffer;
    private long byteOffset;
    private int length;
    private bool readyFlag;
    private static char[] SpecialChars;
    private static char[] EncodeAlphabet;
    private static sbyte[] DecodeTable;
    private static sbyte[] decodeTable;
    private static int DecodeTableLength;
    private static int decodeTableLength;
    private bool InsertLineBreaks;
    internal bool[] PrintableTable;
    private bool atLineStart;
    private static char[] delimiterChars;
    private static char[] alternateAlphabet;
    private CodecOptions.Mode options;

    /// <summary>
    /// p goes to the base constructor. e becomes the events sink only when it implements
    /// INetcodeEvents; otherwise Events stays null.
    /// </summary>
    public ArchiveReader(object e, object p) : base(p) {
      this.options = new CodecOptions.Mode();
      keyMaterial = CertManagerBase.EmptyBytes;
      hostName = PacketSerializer.LookupString('I', 6, 60406970, 10);
      currentMode = 0;
      InputStream = null;
      OutputStream = null;
      retryCount = 1;
      passCount = 1;
      this.options.Status = 0;
      this.options.Enabled = true;
      this.options.Overwrite = false;
      Kind = 0;
      this.options.OutputPath = ErrorMessages.GetMessage('ë', 3, 2043365931, 4);
      fileName = ArgumentErrors.GetMessage(null, 1, 1955132201, '\u0094');
      base.Buffer = CertManagerBase.EmptyBytes;
      outBuffer = CertManagerBase.EmptyBytes;
      entryName = ErrorMessages.GetMessage('=', 7, 2043365928, 7);
      filePath = ErrorMessages.GetMessage('\u00AF', 8, 2043365929, 6);
      backingStream = null;
      PendingSource = null;
      this.options.Busy = false;
      this.options.Aborted = false;
      this.options.Cancel = false;
      LineLength = 76;
      isConnected = false;
      this.options.Offset = 0L;
      activeBuffer = 0;
      InputOffset = -1;
      OutputLength = -1;
      bufferPool = null;
      InputBuffer = null;
      OutputBuffer = null;
      byteOffset = 0L;
      base.BufferLength = 128;
      this.options.Format = 2;
      length = 0;
      this.options.Secure = false;
      readyFlag = false;
      this.options.AutoReconnect = true;
      this.options.Events = null;
      InsertLineBreaks = true;
      PrintableTable = new bool[] { false, false, false, false, false, false, false, false, false, false, true, false, false, true, true, false, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, true, false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false };
      atLineStart = false;
      if (e is nsoftware.core.INetcodeEvents)
      {
        this.options.Events = (nsoftware.core.INetcodeEvents)e;
      }
      // The pool is built after activeBuffer is set to 0, so OutputBuffer ends up pointing at
      // bufferPool[0].
      bufferPool = new byte[2][];
      bufferPool[0] = new byte[100];
      bufferPool[1] = new byte[100];
      InputBuffer = new byte[63];
      OutputBuffer = bufferPool[activeBuffer];
      this.InitTables();
    }

    /// <summary>
    /// Each branch matches one setting name. When GetFlag is true, the current value is returned as
    /// text; otherwise the value parsed from e is stored and a fixed message string is returned.
    /// Names that no branch matches go to the base class.
    /// </summary>
    protected internal override string ReadSettingValue(FileFilterReader e) {
      if (e.MatchesName(PacketSerializer.LookupString('R', 8, 60405202, 13))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.GetOffset(), '\u020F', '\u0219');
        }
        this.SetOffset(e.ParseSize());
      } else if (e.MatchesName(HostResolver.DecodeString(typeof(ResourceTypeA), 1792543453, 3, null))) {
        if (e.GetFlag()) {
          return this.GetLineText();
        }
        this.SetLine(e.GetPath());
      } else if (e.MatchesName(ResourceLookup.GetString(1476010694, null, 5))) {
        if (e.GetFlag()) {
          return this.GetHostName();
        }
        this.SetHostName(e.GetPath());
      } else if (e.MatchesName(ArgumentErrors.GetMessage(null, 1, 1955132215, '\u00FA'))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.GetChunkSize(), '\u0120', '\u0136');
        }
        this.SetChunkSize(e.ParseCode());
      } else if (e.MatchesName(ArrayHelper.GetText(1387975547, 26, 0))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.GetInsertLineBreaks(), '\u03FD', '\u03EB');
        }
        this.SetInsertLineBreaks(e.HasValidExtension());
      } else if (e.MatchesName(PacketSerializer.LookupString('&', 2, 60405198, 15))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.GetSecure(), '\u03FE', '\u03E8');
        }
        this.SetSecure(e.HasValidExtension());
      } else if (e.MatchesName(HostResolver.DecodeString(typeof(NestedHolderD.Holder), 1792543444, 0, null))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.IsReady(), '\u03CF', '\u03D9');
        }
        this.SetReady(e.HasValidExtension());
      } else if (e.MatchesName(ResourceLookup.GetString(1476010740, null, 7))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.GetAutoReconnect(), '\u02A6', '\u02B0');
        }
        this.SetAutoReconnect(e.HasValidExtension());
      } else if (e.MatchesName(ArgumentErrors.GetMessage(null, 1, 1955132226, '\u00AD'))) {
        if (e.GetFlag()) {
          return ChunkWriter.FormatValue<object>((object)this.options.Enabled, '\u031A', '\u030C');
        }
        this.options.Enabled = e.HasValidExtension();
      } else {
        return base.ReadSettingValue(e);
      }
      return ErrorMessages.GetMessage('\u00D3', 12, 2043365930, 5);
    }

    /// <summary>
    /// Connect and Disconnect differ only in the code they pass to Reset: 1 here and 2 below.
    /// </summary>
    public void Connect() {
      this.Reset(1);
    }

    public void Disconnect() {
      this.Reset(2);
    }

    public void SetEnabled(bool e) {
      this.options.Enabled = e;
    }

    public void SendBytes(byte[] e, int p, int count) {
      // Outgoing data is held only in outBuffer, which each call replaces and GetSentBytes reads
      // back.
      outBuffer = ByteEncoder.CopyRange(e, p, count);
    }

    public byte[] GetSentBytes() {
      return outBuffer;
    }

    public void ReceiveBytes(byte[] e, int p, int count) {
      base.Buffer = ByteEncoder.CopyRange(e, p, count);
    }

    public byte[] GetReceivedBytes() {
      return (byte[])base.Buffer;
    }

    public void SetTimeout(int e) {
      Kind = e;
    }

    public int GetChunkSize() {
      return LineLength;
    }

    public void SetChunkSize(int e) {
      LineLength = e;
    }

    public long GetOffset() {
      return this.options.Offset;
    }

    public void SetOffset(long e) {
      this.options.Offset = e;
    }

    public string GetLineText() {
      return ByteEncoder.ToText(keyMaterial);
    }

    public void SetLine(string e) {
      // Null, or text for which MeasureText reports zero, resets the key to the shared empty
      // array.
      if (e != null && ParameterKeyImporter.MeasureText<string>(e, '\u00B4', 161) != 0) {
        keyMaterial = ByteEncoder.GetBytes(e);
        // A leading ASCII "0x" or "0X" (byte 48, then 120 or 88) followed by at least one more
        // byte sends the rest through ProcessBytes. For "0x1F", that rest is the two bytes of
        // "1F".
        if (keyMaterial.Length > 2 && keyMaterial[0] == 48 && (keyMaterial[1] == 120 || keyMaterial[1] == 88)) {
          keyMaterial = ProcessBytes(keyMaterial, 2, keyMaterial.Length - 2);
        }
      } else {
        keyMaterial = CertManagerBase.EmptyBytes;
      }
    }

    public string GetHostName() {
      return hostName;
    }

    public void SetHostName(string e) {
      hostName = e;
    }

    public bool GetSecure() {
      return this.options.Secure;
    }

    public void SetSecure(bool e) {
      this.options.Secure = e;
    }

    public bool IsReady() {
      return readyFlag;
    }

    public void SetReady(bool e) {
      readyFlag = e;
    }

    public bool GetAutoReconnect() {
      return this.options.AutoReconnect;
    }

    public void SetAutoReconnect(bool e) {
      this.options.AutoReconnect = e;
    }

    private static bool IsWithinFolder(string folder, string path) {
      // Both paths go through GetFullPath, so ".." segments are resolved before the
      // case-insensitive prefix test. Adding a trailing separator to the root stops a sibling such
      // as /data/out2/f from passing as inside /data/out, and it also means the folder itself does
      // not count as inside.
      string root = System.IO.Path.GetFullPath(folder);
      if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString())) {
        root += System.IO.Path.DirectorySeparatorChar;
      }
      string full = System.IO.Path.GetFullPath(path);
      return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    private string ReadChunk(int e, int p) {
      // Moves the p bytes that start at offset e to the front, then fills the rest of the window
      // from InputStream. For e = 58 and p = 5, bytes 58 to 62 move to 0 to 4 and up to 58 new
      // bytes follow.
      NativeHelpers2.CopyArray(InputBuffer, e, InputBuffer, 0, p);
      int read = InputStream.Read(InputBuffer, p, 63 - p);
      // A result of -1 counts as zero, so at end of stream the returned text holds only the p
      // carried bytes.
      if (read == -1) {
        read = 0;
      }
      return ByteEncoder.GetString(InputBuffer, 0, read + p);
    }

    internal string ProcessInput() {
      TextBuilder builder = null;
      // State 1 looks for the opening marker, state 2 for the end of the name, and state 3 for the
      // end of the path. The loop is left only through the return in state 3 or a thrown
      // exception.
      int state = 1;
      int index;
      int remaining;
      int count;
      string chunk = ReadChunk(0, 0);
      while (true) {
        switch (state) {
          case 1:
            index = MessageBase.CompareText<string, string>(chunk, ResourceLoader.DecryptString(2, null, 16, 813307889), '\u039B', 935);
            if (index == -1) {
              // Keeps the last 5 characters (or fewer) so a marker split across two reads is still
              // found. If the refill brings back exactly those, the stream is exhausted and the scan
              // fails.
              count = ParameterKeyImporter.MeasureText<string>(chunk, '\u03F9', 1004);
              int keep = Math.Min(count, 5);
              chunk = ReadChunk(count - keep, keep);
              if (ParameterKeyImporter.MeasureText<string>(chunk, '\u018E', 411) == keep) {
                throw new WrappedException(1, StringHelper.GetString(695703023, 6, '\u00EE', 0));
              }
            } else {
              state = 2;
              // The window moves six characters past where the match starts. With index 10 in a
              // 63-character chunk, 47 characters carry over.
              remaining = ParameterKeyImporter.MeasureText<string>(chunk, '\u01B2', 423) - (index + 6);
              chunk = ReadChunk(index + 6, remaining);
            }
            break;
          case 2:
            index = MessageBase.CompareText<string, string>(chunk, ChunkWriter.GetString(15L, 85629127, 7, 24), '\u010B', 311);
            if (index == -1) {
              // Without the separator, the scan goes back to state 1 on the same chunk.
              state = 1;
            } else {
              // Text before the separator becomes fileName, and scanning resumes one character
              // past it.
              fileName = ByteEncoder.Substring(chunk, 0, index);
              state = 3;
              remaining = ParameterKeyImporter.MeasureText<string>(chunk, '\u0175', 352) - (index + 1);
              builder = new TextBuilder();
              chunk = ReadChunk(index + 1, remaining);
            }
            break;
          case 3:
            index = MessageBase.CompareText<string, string>(chunk, ArgumentErrors.GetMessage(null, 1, 1955132243, '@'), '\u023A', 518);
            if (index == -1) {
              count = ParameterKeyImporter.MeasureText<string>(chunk, '\u0141', 340);
              // An empty chunk means the stream gave nothing more, so the path cannot be finished.
              if (count == 0) {
                throw new WrappedException(1, StringHelper.GetString(695703016, 11, '\u00A7', 7));
              }
              // Every character but the last goes into the builder, and the last is carried into
              // the refill in case it starts the terminator. A refill of length 1 therefore means
              // no new data came in.
              builder.Append(ByteEncoder.Substring(chunk, 0, count - 1));
              chunk = ReadChunk(count - 1, 1);
              if (chunk.Length == 1) {
                throw new WrappedException(1, StringHelper.GetString(695703016, 11, '\u00A7', 7));
              }
            } else {
              remaining = ParameterKeyImporter.MeasureText<string>(chunk, '\u011B', 270) - (index + 1);
              // This call only shifts the window and its result is discarded, so the rest of this
              // step still works on the old chunk.
              ReadChunk(index + 1, remaining);
              // When the second search matches exactly one position before the terminator, that
              // character is left out of the path text.
              if (MessageBase.CompareText<string, string>(chunk, ResourceLookup.GetString(1476011716, null, 5), '\u00ED', 209) + 1 == index) {
                index--;
              }
              chunk = ContentMessage.CombinePaths<string, string>(builder.GetText(), ByteEncoder.Substring(chunk, 0, index), 311, '\u0110');
              // When an output folder is set, the header name is joined under it. The result must
              // resolve inside that folder (otherwise the current directory) or the header is rejected.
              string folder = System.IO.Directory.GetCurrentDirectory();
              if (TextUtil.NotEqual<string, string>(this.options.OutputPath, CertManagerBase.EmptyText, '\u00F8', '\u009E')) {
                folder = this.options.OutputPath;
                chunk = ContentMessage.CombinePaths<string, string>(this.options.OutputPath, chunk, 211, '\u00F4');
              }
              if (!IsWithinFolder(folder, chunk)) {
                throw new WrappedException(1, "Invalid file name in header.");
              }
              // The checked path replaces OutputPath and is also the return value.
              this.options.OutputPath = chunk;
              return this.options.OutputPath;
            }
            break;
        }
      }
    }
  }
}
