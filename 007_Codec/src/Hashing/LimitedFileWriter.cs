/*
 * Writes output across a series of files, each capped at a byte limit. When the current file is
 * full, the next write closes it and opens a new one. The new path comes from the template path,
 * with its run of '?' characters replaced by a running index. The constructor stores the template
 * and opens the first file. Every Write overload ends in either the chunked byte-array Write or
 * the single-value Write; both roll over before writing and advance the per-file position. A limit
 * of zero or less turns rollover off.
 */
using System;
using System.IO;

namespace Hashing {
internal sealed class LimitedFileWriter : StreamWrapper {
    /// <summary>
    /// Maximum bytes per file; zero or below means no limit.
    /// </summary>
    private long limit;
    /// <summary>
    /// Index used for the next numbered path; ToArray returns it.
    /// </summary>
    private int fileIndex;
    internal StreamWrapper InnerStream;
    /// <summary>
    /// Label keeps the template path, and Position counts what has been written to the current
    /// file.
    /// </summary>
    private CbcCipher.TokenInfo state;

    [System.Security.SecuritySafeCritical]
    static LimitedFileWriter() {
        ControlPropertySetters.HookResourceResolve();
    }

    public LimitedFileWriter(string path, long maxBytes, bool overwrite) {
        this.state = new CbcCipher.TokenInfo();
        InnerStream = null;
        Overwrite = false;
        this.state.Label = CbcCipher.DecodeString(5, 'k', 1103844201);
        limit = 0;
        this.state.Position = 0;
        fileIndex = 0;
        limit = maxBytes;
        this.state.Label = path;
        Overwrite = overwrite;
        Open(path);
    }

    /// <summary>
    /// Flushes and closes any open file and resets the position. It builds the numbered path if
    /// needed, then opens it, and rejects an existing file unless Overwrite is set.
    /// </summary>
    private void Open(string path) {
        try {
            if (InnerStream != null) {
                InnerStream.Flush();
                InnerStream.Close();
            }
        }
        catch (System.IO.IOException)
        {
            throw new AppException(304, ParserBase.Concatenate<string, string, string>(ExceptionText.GetString(typeof(ClockResolver), 12L, 2089787664, 0), path, ErrorMessages.GetString(null, 92631171, 3), 827, '͗'));
        }
        this.state.Position = 0;
        if (limit > 0 && BlockCipherTransform.IndexOf<string, string>(path, ArgumentHelper.GetString(null, 5, 1027069429), 'Ȑ', 'ȳ') > 0)
        {
            int start = BlockCipherTransform.IndexOf<string, string>(path, ArgumentHelper.GetString(null, 8, 1027069432), 'Į', 'č');
            // Width is the length of the run of '?' starting at start; for "part???.bin" it is 3.
            int width = 0;
            for (int i = start; i < ChunkWriter.ComputeKey<string>(path, 'ʏ', 649); i++)
            {
                if (GuardedStream.CharAt<string>(path, i, 557, 626) != '?')
                {
                    break;
                }
                width++;
            }
            string number = (string)BlobDecoder.ConvertToText<object>(fileIndex, 92, 115);
            // Left-pads the index until its length reaches the width; an index already longer than
            // the width is kept whole.
            while (width > ChunkWriter.ComputeKey<string>(number, '\u0381', 903))
            {
                number = (string)NodeListBase.JoinValues<string, string>(CbcCipher.DecodeString(0, '¦', 1103843626), number, 474, 494);
            }
            path = ParserBase.Concatenate<string, string, string>(Transcoder.SafeSubstring(path, 0, start), number, Transcoder.SubstringFrom(path, start + width), 671, '˳');
            // Advances only when a numbered path was built.
            fileIndex++;
        }
        bool exists = new FileEntry(path).Exists();
        if (!Overwrite && exists)
        {
            throw new AppException(8, ParserBase.Concatenate<string, string, string>(ArgumentHelper.GetString(null, 8, 1027069275), path, NativeHandle.DecodeString(1883258692, null, 5), 572, 'ɐ'));
        }
        try
        {
            InnerStream = new PassThroughStream((System.IO.Stream)new FileStreamWriter(path));
        }
        catch (System.IO.IOException)
        {
            throw new AppException(3, ArgumentHelper.GetString(null, 0, 1027069274) + path + ErrorMessages.GetString(null, 92631168, 0));
        }
    }

    public override void Write(string value)
    {
        this.Write(LookupHelpers.EncodeText<System.Text.Encoding, string>(Transcoder.GetEncoding(), value, 'ď', 296));
    }

    public override void Write(long value)
    {
        // Narrowed to int, so the high bits of the long are dropped.
        this.Write((int)value);
    }

    public override void Write(char value)
    {
        this.Write((int)value);
    }

    public override void Write(byte[] buffer) {
        Write(buffer, 0, buffer.Length);
    }

    public override void Write(byte[] buffer, int offset, int count) {
        if (buffer == null)
        {
            throw new System.NullReferenceException();
        }
        if (offset < 0 || offset > buffer.Length || count < 0 || offset + count > buffer.Length || offset + count < 0)
        {
            throw new System.Exception();
        }
        if (count == 0)
        {
            return;
        }
        while (true)
        {
            if (count <= 0)
            {
                return;
            }
            // Rollover happens at the start of the next write, so reaching the limit exactly opens
            // no new file until more data arrives.
            if (limit > 0 && this.state.Position >= limit)
            {
                this.Open(this.state.Label);
            }
            int chunk = count;
            if (limit > 0)
            {
                // Example: with limit 100, position 90 and count 25, this pass writes 10 bytes.
                // The next pass opens a new file and writes the remaining 15.
                chunk = (int)TeaDecryptTransform.MinLong(count, limit - this.state.Position, 206, 154);
            }
            InnerStream.Write(buffer, offset, chunk);
            offset += chunk;
            count -= chunk;
            this.state.Position += chunk;
        }
    }

    public override void Close() {
        InnerStream.Close();
    }

    public override void Flush() {
        InnerStream.Flush();
    }

    public override void Write(int value) {
        // Uses the same deferred rollover as the array overload. Each value adds one to the
        // position, whatever the inner stream writes for it.
        if (limit > 0 && this.state.Position >= limit)
        {
            this.Open(this.state.Label);
        }
        try
        {
            InnerStream.Write(value);
        }
        catch (System.IO.IOException)
        {
            throw new AppException(3, ParserBase.Concatenate<string, string, string>(ArgumentHelper.GetString(null, 5, 1027069279), this.state.Label, ErrorMessages.GetString(null, 92631172, 4), 930, 'ώ'));
        }
        this.state.Position++;
    }

    /// <summary>
    /// Equals the number of numbered paths built so far.
    /// </summary>
    public int ToArray() {
        return fileIndex;
    }
}
}
