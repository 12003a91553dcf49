/*
 * Moves data over a connection while managing line-based replies and a local output target.
 * Incoming bytes collect in pendingBuffer until the delimiter from EU() appears. At that point the
 * bytes before the delimiter are decoded into text. WaitForResponse and Finish block until
 * AppendData produces such a line. Outgoing data goes through WriteChunk, either to a given stream
 * or to the base writer. Received payload goes through WriteData to the local stream or file
 * chosen by SetLocalStream/SetTargetPath, and CloseStreams releases that target.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace App.Networking
{
    internal class TransferChannel : PacketWriter
    {
        /// <summary>
        /// Bytes received but not yet split into a line. text holds the most recent decoded line,
        /// or null while a reply is awaited.
        /// </summary>
        protected internal ByteBuffer2 pendingBuffer;
        protected internal String text;
        protected internal StreamWrapper source;
        protected internal String sourcePath;
        protected internal String targetPath;
        protected internal int writeErrorMode;           // on write failure: 0 = throw, 1 = report
        protected internal StreamWrapper outputStream;
        private RandomAccessFile outputFile;

        protected internal int level;
        internal long bytesReceived;
        /// <summary>
        /// Two progress trackers are created up front. Code indexing this array assumes it has
        /// exactly two entries.
        /// </summary>
        protected internal ProgressTracker[] segments;
        internal int status;

        internal long totalBytes;
        internal bool isDone, isReady;

        internal Transcoder handler;
        internal String remoteName, label, address, host, userName;
        internal bool isSecure;
        internal bool isConnected;
        internal int retryCount, port;
        internal string password;
        internal byte[] token;
        internal String domain, realm, serviceName, principal;
        internal long fileSize;
        internal DataBuffer pendingNames;
        internal ByteBuffer2 replyBuffer;
        internal int replyCode;
        internal int attempts;
        internal ContentDecoder dataChannel;
        internal int transferMode;
        internal bool isAuthenticated;
        internal string command;
        internal bool isBinary;
        internal bool useUtf8;
        internal int bufferSize;
        internal bool isClosing;



        internal TransferChannel(Object owner, Object context)
            : this(owner, null, context)
        {
        }

        /// <summary>
        /// Starts with an empty buffer, empty paths, write errors set to throw (mode 0) and no
        /// output target.
        /// </summary>
        internal TransferChannel(Object owner, System.Net.Sockets.Socket socket, Object context)
            : base(owner, socket, context)
        {

            this.pendingBuffer = new ByteBuffer2();
            this.text = null;
            this.source = null;
            this.sourcePath = "";
            this.targetPath = "";
            this.writeErrorMode = 0;
            this.outputStream = null;
            this.outputFile = null;
            this.bytesReceived = 0;

            this.segments = new ProgressTracker[] { new ProgressTracker(), new ProgressTracker() };
            this.status = 0;

            this.SetTimeoutMs(60);

            this.SetFlag(true);
        }

        /// <summary>
        /// Takes the status from LR(). Only when that is 0 does it compare Li() with the expected
        /// status: a match gives 2 and a mismatch gives 1. For example, LR() = 0, Li() = 5 and
        /// status = 5 give 2.
        /// </summary>
        internal override void ResolveStatus()
        {
            base.s = this.LR();

            if (base.s == 0)
            {
                if (this.Li() == this.status)
                    base.s = 2;
                else
                    base.s = 1;
            }
        }

        public virtual void SetLevel(int value)
        {
            this.level = value;
        }

        public virtual String GetTargetPath()
        {
            return this.targetPath;
        }

        public virtual void SetTargetPath(String value)
        {
            // A non-empty path drops any local stream, so WriteData writes to the file instead. An
            // empty path leaves the stream in place.
            this.targetPath = ByteUtil.T(value);

            if (this.targetPath.Length != 0)
                this.outputStream = null;
        }

        public void SetLocalStream(StreamWrapper value)
        {
            this.outputStream = value;
        }

        public virtual void SetSource(StreamWrapper value)
        {
            this.source = value;
        }

        internal override void ResetState()
        {
            base.ResetState();
            this.adb = 1;
        }

        internal void SendText(string value, int mode)
        {
            this.SendData(TextConverter.v(value), mode);
        }

        internal void SendString(string value)
        {
            this.SendStringTo(value, null);
        }

        /// <summary>
        /// Mode 1 means that a write to an explicit target does not fire OnData progress.
        /// </summary>
        internal void SendStringTo(string value, StreamWrapper target)
        {
            this.SendDataTo(TextConverter.v(value), 1, target);
        }

        internal void SendBytes(byte[] data)
        {
            this.SendData(data, 1);
        }

        internal override void SendData(byte[] data, int mode)
        {
            this.WriteChunk(data, 0, data.Length, mode, null);
        }

        internal void SendDataTo(byte[] data, int mode, StreamWrapper target)
        {
            this.WriteChunk(data, 0, data.Length, mode, target);
        }

        /// <summary>
        /// With a target, the bytes are written directly, and every mode except 1 reports progress
        /// through OnData. IO failures become CryptoException 304 with the original message.
        /// Without a target, the base writer B handles the data and the mode.
        /// </summary>
        internal void WriteChunk(byte[] data, int offset, int count, int mode, StreamWrapper target)
        {
            if (target != null)
            {
                try
                {
                    target.WriteRange(data, offset, count);

                    if (mode != 1)
                        this.OnData(count, data);
                }
                catch (System.IO.IOException ex)
                {
                    throw new CryptoException(304, ex.Message);
                }
            }
            else
                this.B(data, offset, count, mode);
        }

        internal virtual void Shutdown()
        {

            // Runs under the connection's sync lock. It stops at once when EL() returns true.
            // Otherwise it clears the flag set through Bc, discards buffered input and calls u.
            lock (this.SyncRoot())
            {

                if (this.EL() != false)
                    return;

                this.Bc(false);
                this.pendingBuffer.Reset();
                this.u(true, true);
            }
        }

        protected internal static String ExtractHeader(String value)
        {
            if (value == null || value.Length == 0)
                return "";

            // Padding guarantees that "\r\n\r\n" is found. For "A: b\r\nC: d", the padded text has
            // it at index 10, so the first 12 characters are kept, up to and including "C: d\r\n".
            // A value ending in "\r" gets "\n\r\n" so that its break is completed rather than
            // doubled. An earlier blank line cuts the result there.
            String padded = value.EndsWith("\r") ? value + "\n\r\n" : value + "\r\n\r\n";
            return ByteUtil.X(padded, 0, padded.IndexOf("\r\n\r\n") + 2);

        }

        protected internal bool HasOutput()
        {
            return (this.outputStream != null || this.targetPath.Length != 0);
        }

        protected internal long GetContentLength()
        {
            System.IO.Stream stream;

            if (this.source != null)
            {

                try
                {
                    try
                    {
                        stream = this.source.BaseStream;

                        // A fresh, empty MemoryStream at position 0 reports no length, so the
                        // wrapper's GetRemaining count is used instead whenever it is positive.
                        if (stream.Length == 0 && stream.Position == 0 && stream is MemoryStream &&
                             this.source.GetRemaining() > 0)
                            return this.source.GetRemaining();
                        else
                            return stream.Length - stream.Position;
                    }
                    catch (System.Exception ex) when (ex is System.IO.IOException || ex is NotSupportedException)
                    {
                        // Streams that cannot report Length or Position fall back to GetRemaining.
                        // If even that fails, the outer handler returns 0.
                        return this.source.GetRemaining();
                    }
                }
                catch (System.Exception)
                {

                    return 0;
                }

            }
            else if (this.sourcePath != null && this.sourcePath.Length > 0)
            {

                FileTarget file = new FileTarget(this.sourcePath);

                // Without a source stream, the size comes from the file at sourcePath, and a
                // missing file is error 303. With neither a stream nor a path, the length is 0.
                if (!file.P())
                    throw new CryptoException(303, "Specified file does not exist.");

                return file.r();
            }
            else
                return 0;
        }

        protected internal virtual void PrepareFile(long size)
        {

            try
            {

                // Size 0 means a fresh download: FileTarget's L() is called on an existing file
                // before the file is reopened.
                if (size == 0)
                {

                    FileTarget file = new FileTarget(this.targetPath);
                    if (file.P()) file.L();

                }

                // Seeking to size and extending the file to that length lets writing resume at
                // that offset, behind the bytes already present.
                this.outputFile = new RandomAccessFile(this.targetPath, "w");
                this.outputFile.Seek(size);

                if (size > 0)
                    this.outputFile.SetLength(size);

            }
            catch (System.IO.IOException)
            {
                CryptoException error = new CryptoException(304, "Cannot open/write file \"" + this.targetPath + "\".");

                // Mode 1 only reports the error and returns with outputFile still null, so later
                // WriteData calls write nothing. A mode other than 0 or 1 swallows the error
                // silently.
                switch (this.writeErrorMode)
                {

                    case 0:
                        throw error;

                    case 1:
                        this.ReportError(error);
                        break;
                }
            }
        }

        protected internal void WriteData(Byte[] data, int offset, int count, Byte[] suffix)
        {

            // The local stream wins over the file. suffix must be non-null, because its Length is
            // read. When neither target is set, the data is dropped.
            if (this.outputStream != null)
            {

                try
                {
                    this.outputStream.WriteRange(data, offset, count);

                    if (suffix.Length > 0)
                        this.outputStream.Write6(suffix);
                }
                catch (System.IO.IOException)
                {

                    // On failure both targets are closed before error 304 is thrown, so no
                    // half-written target stays open.
                    this.CloseStreams();
                    throw new CryptoException(304, "Cannot write to local stream.");
                }
            }
            else if (this.outputFile != null)
            {

                try
                {
                    this.outputFile.WriteRange(data, offset, count);

                    if (suffix.Length > 0)
                        this.outputFile.Write(suffix);
                }
                catch (System.IO.IOException)
                {

                    this.CloseStreams();
                    throw new CryptoException(304, "Cannot write file \"" + this.targetPath + "\".");
                }
            }

        }

        protected internal void CloseStreams()
        {

            // The local stream is closed only when LE() returns true. Otherwise the caller's
            // stream stays open and referenced. The file is always closed. Close errors are
            // ignored, and the finally blocks clear the references either way.
            if (this.outputStream != null && this.LE())
            {

                try
                {
                    this.outputStream.Close();
                }
                catch (System.IO.IOException)
                {
                }
                finally
                {
                    this.outputStream = null;
                }

            }

            if (this.outputFile != null)
            {

                try
                {
                    this.outputFile.Close();
                }
                catch (System.IO.IOException)
                {
                }
                finally
                {
                    this.outputFile = null;
                }

            }

        }

        internal bool TryReceive()
        {
            return this.ReadBuffered(true);
        }

        internal bool ReadBuffered(bool consume)
        {

            int index = -1;
            int length = 0;
            Byte[] delimiter = this.EU();

            // With an empty delimiter, index stays -1, so no line is ever found.
            if (delimiter.Length > 0)
            {
                index = this.pendingBuffer.IndexOf(delimiter);
                length = delimiter.Length;
            }

            // With a two-byte delimiter and the buffer "220 ok\r\nX", index is 6: text becomes
            // "220 ok", 8 bytes are removed and "X" stays for the next line. With consume false,
            // only the presence of a line is reported.
            if (index != -1 && consume)
            {
                Byte[] buffer = this.pendingBuffer.GetBuffer();
                this.text = this.DecodeText(buffer, 0, index);

                this.pendingBuffer.RemoveRange(0, index + length);
            }

            return (index != -1);
        }

        internal virtual void WaitForResponse()
        {

            // A stored error is raised before any waiting, so a failure that arrived earlier is
            // not hidden behind a timeout.
            this.RethrowPendingError();

            this.text = null;

            // A complete line already in the buffer is used at once. Otherwise the flag is set
            // through Bc(true) and the loop waits until AppendData fills text.
            if (!(this.pendingBuffer.GetLength() > 0 && this.TryReceive()))
            {

                this.Bc(true);

                this.WaitForMilliseconds(0);

                while (this.text == null)
                {

                    // If EL() turns false before a line arrives, the stored LastError is thrown,
                    // or error 32000 "Connection closed." when none was recorded.
                    if (this.EL() == false)
                    {

                        if (this.LastError == null)
                            throw new CryptoException(32000, "Connection closed.");
                        else
                            throw this.LastError;

                    }

                    this.WaitRemaining();
                }

                return;
            }
        }

        internal virtual void Finish()
        {

            // Works like WaitForResponse, but under the sync lock and with a single WaitRemaining
            // call. It does not throw when no line arrives, and it clears the flag again
            // afterwards.
            lock (this.SyncRoot())
            {

                this.RethrowPendingError();

                this.text = null;

                if (this.pendingBuffer.GetLength() > 0)
                {
                    if (this.TryReceive())
                    {
                        return;
                    }
                }

                this.Bc(true);

                this.WaitRemaining();

                this.Bc(false);

            }
        }

        protected internal virtual String DecodeText(Byte[] data, int offset, int count)
        {

            return ByteUtil.U(data, offset, count) as string;
        }

        public override void AppendData(Byte[] data, bool complete)
        {
            // Fast path: an empty buffer and a complete chunk mean the whole chunk is one line, so
            // it is decoded without copying.
            if (this.pendingBuffer.GetLength() == 0 && complete)
                this.text = this.DecodeText(data, 0, data.Length);
            else
            {
                this.pendingBuffer.AssignOrAppend(data);

                // A complete chunk gets the delimiter appended, so its last piece becomes a line
                // even if the peer left the terminator off.
                if (complete)
                    this.pendingBuffer.AppendString(ByteUtil.Jr(this.EU()));

                // Without a full line it returns early and the flag stays set, so a waiting
                // WaitForResponse keeps waiting. Bc(false) runs only once text is ready.
                if (!this.TryReceive())
                    return;
            }

            this.Bc(false);
        }

        public override void OnData(int count, byte[] data)
        {

            // Progress stops counting after an error. Each call adds count to bytesReceived and
            // reports the running total through OnChunk with code 0. For example, chunks of 100
            // and 50 bytes report 100 and then 150.
            if (this.LastError == null)
            {
                this.bytesReceived += count;
                this.OnChunk(0, this.bytesReceived, data);
            }
        }

        /// <summary>
        /// The hooks below are empty so that subclasses can override only the events they need.
        /// </summary>
        public override void FireError(int code, string description)
        {
        }

        public virtual void OnMessage(int code, string message)
        {
        }

        public virtual void OnStatus(int code)
        {
        }

        public virtual void OnDataRange(int code, long position, Byte[] data, int offset, int count)
        {
            // Turns the offset/count range into a separate array through ByteUtil.O and forwards
            // it to OnChunk with the same code and position.
            this.OnChunk(code, position, ByteUtil.O(data, offset, count));
        }

        public virtual void OnChunk(int code, long position, byte[] data)
        {
        }

        public virtual void OnEnd(int code)
        {
        }

        protected internal static Byte[] SpaceBytes = ByteUtil.Jc(" ");
        protected internal static Byte[] DashBytes = ByteUtil.Jc("-");
    }
}
