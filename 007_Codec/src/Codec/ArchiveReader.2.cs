/*
 * Runs one conversion job in one of two directions, chosen by mode. ProcessEntry claims a busy
 * flag under a lock and wires an input and an output stream, taken from preset fields, a named
 * file or an in-memory buffer. It then dispatches on Kind to one of many stream routines, collects
 * the result into a length or a byte buffer, and closes streams and clears the busy state in a
 * finally block. CopyChunks turns the drop in the input's ႷႤ value into percentage steps of
 * retryCount and reports each step through ႳႰ. It relies on passCount, which ProcessEntry resets
 * before every run.
 */
namespace Codec
{
    using System;
    using System.IO;

    internal sealed partial class ArchiveReader : SocketClient
    {
        /// <summary>
        /// Only modes 1 and 2 do work; any other value passes through the outer switch untouched,
        /// so the call just sets and then clears currentMode.
        /// </summary>
        private void ProcessEntry(int mode)
        {
            // Checking and setting currentMode under the lock on kd keeps two concurrent calls
            // from both starting; the second one throws.
            lock (kd)
            {
                if (currentMode != 0)
                {
                    // This is thrown before the try block, so the finally does not run and the job
                    // already in progress keeps its currentMode.
                    throw new WrappedException(9, ArgumentErrors.Ⴍ(null, 7, 1955132249, '\u00BE'));
                }
                currentMode = mode;
            }
            // When retryCount is nonzero, ႳႰ first receives 0 and later, from CopyChunks,
            // multiples of retryCount; with retryCount 25 that is 0, 25, 50, 75 and 100.
            if (retryCount != 0)
            {
                this.ႳႰ(0);
            }
            // Starting at 1 makes the first threshold in CopyChunks equal retryCount itself.
            passCount = 1;
            try
            {
                try
                {
                    // Preset streams take precedence; only a side that is still null is built
                    // below.
                    InputStream = backingStream;
                    OutputStream = PendingSource;
                    // Both flags are cleared on every run, since the finally block resets only ek.
                    this.options.Ⴃ = false;
                    this.options.Ⴐ = false;
                    switch (mode)
                    {
                        // In mode 1 the input comes from entryName or base.Buffer, and in-memory
                        // output ends up in outBuffer.
                        case 1:
                            if (InputStream == null)
                            {
                                if ((entryName != null) && (entryName.Length > 0))
                                {
                                    InputStream = new CompressedFileStream(entryName);
                                    // Ⴐ records that the input was opened from entryName rather
                                    // than from memory.
                                    this.options.Ⴐ = true;
                                }
                                else
                                {
                                    InputStream = new MemoryBufferStream(base.Buffer);
                                }
                            }
                            if (Kind == 0)
                            {
                                // Only for Kind 0; a result that is not a string leaves options.Ⴓ
                                // null because of the as cast.
                                this.options.Ⴓ = this.ProcessInput() as string;
                            }
                            if (OutputStream == null)
                            {
                                if ((filePath != null) && (filePath.Length > 0))
                                {
                                    // OutputStream is not assigned on this line; OpenFile receives
                                    // filePath and ek marks that the output is file-based.
                                    this.OpenFile(filePath);
                                    this.options.ek = true;
                                }
                                else
                                {
                                    OutputStream = new BufferStream();
                                }
                            }
                            this.options.Ⴃ = true;
                            // The recorded total in options.Ⴀ is the base for CopyChunks; if
                            // reading it fails, Ⴈ(20, …) is called and Ⴀ becomes 0, which turns
                            // progress reporting off for this run without failing it.
                            if (retryCount != 0)
                            {
                                try
                                {
                                    this.options.Ⴀ = InputStream.ႷႤ();
                                }
                                catch (Exception)
                                {
                                    this.Ⴈ(20, ArrayHelper.Ⴀ(1387975515, 25, 6));
                                    this.options.Ⴀ = 0L;
                                }
                            }
                            // Kinds 6, 7 and 10 have no case in mode 1 and fall to the default,
                            // which throws WrappedException 19.
                            switch (Kind)
                            {
                                case 0:
                                    this.EncodeStream2();
                                    break;

                                case 1:
                                    this.DecodeStrict();
                                    break;

                                case 2:
                                    this.Finish();
                                    break;

                                case 3:
                                    this.DecodeUrlEscapes();
                                    break;

                                case 4:
                                    this.EncodeHexStream();
                                    break;

                                case 5:
                                    this.ႭႼ();
                                    break;

                                case 8:
                                    this.PumpStreams();
                                    break;

                                case 9:
                                    this.ConvertTagsAndEntities();
                                    break;

                                case 11:
                                    this.CopyWithEncoding();
                                    break;

                                case 12:
                                    this.ႣႼ((string)null);
                                    break;

                                case 13:
                                    this.DecodeBase32();
                                    break;

                                case 14:
                                    this.DecodeIgnoringWhitespace();
                                    break;

                                default:
                                    throw new WrappedException(19, ArrayHelper.Ⴀ(1387975304, 0, 2));
                            }
                            if (InputStream is CompressedFileStream)
                            {
                                // length takes the stream's GetOpenCount result only when the
                                // input was a CompressedFileStream.
                                length = ((CompressedFileStream)InputStream).GetOpenCount();
                            }
                            if (OutputStream is BufferStream)
                            {
                                // Mode 2 reads outBuffer as its fallback input, so a mode 1 run
                                // followed by a mode 2 run with no filePath passes these bytes
                                // straight through.
                                outBuffer = ((BufferStream)OutputStream).ToArray();
                            }
                            break;

                        // In mode 2 the input comes from filePath if it exists, else outBuffer,
                        // and in-memory output replaces base.Buffer, which is mode 1's fallback
                        // input.
                        case 2:
                            if (InputStream == null)
                            {
                                if (new FileHandle(filePath).IsPresent())
                                {
                                    try
                                    {
                                        InputStream = new DelegatingStream(new FileReaderStream(filePath));
                                    }
                                    catch (FileNotFoundException)
                                    {
                                        // The file can vanish between the presence check and the
                                        // open; that case becomes WrappedException 4 with filePath
                                        // in the message.
                                        throw new WrappedException(4, string.Concat(ErrorMessages.Ⴅ('\u00CC', mode, 2043366759, 0), filePath, ResourceLoader.DecryptString(1, null, 27, 813307022)));
                                    }
                                    this.options.Ⴐ = true;
                                }
                                else
                                {
                                    InputStream = new MemoryBufferStream(outBuffer);
                                }
                            }
                            if (OutputStream == null)
                            {
                                if ((entryName != null) && (entryName.Length > 0))
                                {
                                    // length is reset before CreateWriter so it does not carry
                                    // over a value from an earlier run.
                                    length = 0;
                                    this.CreateWriter(entryName);
                                    this.options.ek = true;
                                }
                                else
                                {
                                    OutputStream = new BufferStream();
                                }
                            }
                            this.options.Ⴃ = true;
                            if (retryCount != 0)
                            {
                                try
                                {
                                    this.options.Ⴀ = InputStream.ႷႤ();
                                }
                                catch (Exception)
                                {
                                    this.Ⴈ(20, ArrayHelper.Ⴀ(1387975512, 22, 5));
                                    this.options.Ⴀ = 0L;
                                }
                            }
                            switch (Kind)
                            {
                                case 0:
                                    // For file output with no name in options.Ⴓ, entryName is used
                                    // as that name before UuEncode runs.
                                    if (this.options.ek && ((this.options.Ⴓ == null) || (this.options.Ⴓ.Length == 0)))
                                    {
                                        this.options.Ⴓ = entryName;
                                    }
                                    this.UuEncode();
                                    break;

                                case 1:
                                    this.EncodeBase32();
                                    break;

                                case 2:
                                    this.EncodeStream();
                                    break;

                                case 3:
                                    this.WritePercentEncoded();
                                    break;

                                case 4:
                                    this.EncodeBase64Stream();
                                    break;

                                case 5:
                                    // Kind 5 needs either file output or a non-empty options.Ⴓ,
                                    // otherwise it throws the same error as an unknown Kind.
                                    if (!this.options.ek && ((this.options.Ⴓ == null) || (this.options.Ⴓ.Length == 0)))
                                    {
                                        throw new WrappedException(7, ChunkWriter.Ⴃ(12L, 85629241, 2, 13));
                                    }
                                    this.ParseHeader();
                                    break;

                                case 6:
                                    this.HashText(ResourceLookup.Ⴀ(1476011414, null, 3));
                                    break;

                                case 7:
                                    // Kinds 6 and 7 share HashText and differ only in the string
                                    // passed to it.
                                    this.HashText(PacketSerializer.LookupString('\u00A0', 7, 60406971, 30));
                                    break;

                                case 8:
                                    this.TransformBuffers();
                                    break;

                                case 9:
                                    this.CopyWithDecoding();
                                    break;

                                case 10:
                                    this.EncodeUrlSafe();
                                    break;

                                case 11:
                                    this.ConvertCharacters();
                                    break;

                                case 12:
                                    this.ႳႠ((string)null);
                                    break;

                                case 13:
                                    this.EncodeAll();
                                    break;

                                case 14:
                                    this.EncodeStandard();
                                    break;

                                default:
                                    throw new WrappedException(7, ChunkWriter.Ⴃ(12L, 85629241, 2, 13));
                            }
                            if (OutputStream is FileWriter)
                            {
                                // For file output, length takes the writer's ႤႥ result.
                                length = ((FileWriter)OutputStream).ႤႥ();
                            }
                            if (OutputStream is BufferStream)
                            {
                                base.Buffer = ((BufferStream)OutputStream).ToArray();
                            }
                            break;
                    }
                }
                catch (IOException exception5)
                {
                    // Only IOException is wrapped; other exceptions propagate unchanged, and the
                    // finally block still runs in both cases.
                    throw new WrappedException(exception5);
                }
            }
            finally
            {
                // Streams are closed before currentMode is cleared, so a new call cannot start
                // while this run's streams are still open.
                this.CloseStreams();
                currentMode = 0;
                this.options.ek = false;
            }
        }

        /// <summary>
        /// Called with InputStream and options.Ⴀ already set by ProcessEntry.
        /// </summary>
        private void CopyChunks()
        {
            // Returns unless Ⴍ is set and retryCount and Ⴀ are nonzero; the Ⴀ check also prevents
            // a division by zero below.
            if (!this.options.Ⴍ || (retryCount == 0) || (this.options.Ⴀ == 0L))
            {
                return;
            }
            try
            {
                // With Ⴀ = 1000 and ႷႤ now 400, num = 600 × 100 / 1000 = 60.
                long num = ((this.options.Ⴀ - InputStream.ႷႤ()) * 100L) / this.options.Ⴀ;
                // With num 60 and retryCount 25, this reports 25 and then 50, leaves passCount at
                // 3 and stops before 75, so a large jump in num catches up on every step it
                // skipped.
                while (num >= (retryCount * passCount))
                {
                    this.ႳႰ(retryCount * passCount);
                    passCount++;
                }
            }
            catch (IOException)
            {
                // An IOException from reading ႷႤ becomes WrappedException 5.
                throw new WrappedException(5, ArgumentErrors.Ⴍ(null, 0, 1955132267, '\u001e'));
            }
        }
    }
}
