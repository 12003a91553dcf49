/*
 * Runs one operation per Open call. OpenInternal claims the codec by moving Mode from 0 to the
 * requested value, then picks an input and an output from caller-supplied streams, files or
 * in-memory buffers. It dispatches on Offset to a format routine and copies in-memory results back
 * into Data or Settings.EncodedData. OpenStream and CreateOutput build the file outputs, and
 * CloseStreams closes only streams this code opened. The finally block resets Mode, OutputToFile
 * and both stream fields, so a later Open can start whether the previous one succeeded or threw.
 */
using System;
using System.IO;

namespace Codec
{
    internal sealed partial class Base64Codec : ClientBase
    {
        /// <summary>
        /// Opens path as the output. It refuses an existing file unless UseBuffer is set, and
        /// creates the file when it is missing.
        /// </summary>
        private void OpenStream(string path)
        {
            PathChecker checker = new PathChecker(path);
            // With UseBuffer false, an existing file ends the call with error 8 before anything is
            // opened or created.
            if (!UseBuffer && checker.Exists())
                throw new CodecException(8, FileHandle.Concat<string, string, string>(ArrayFactory.GetString(null, 294265873, 7), path, StringDecoder2.Decode(857410981, '\u0098', 8), 562, 518));

            if (!checker.Exists())
                checker.Create();

            // Any IOException from opening is reported as error 4 if the file now exists,
            // otherwise error 3.
            try { Output = new PassThroughStream(new FileHandle(path)); }
            catch (IOException) {
                if (checker.Exists()) throw new CodecException(4, FileHandle.Concat<string, string, string>(ArrayFactory.GetString(null, 294267892, 7), path, StringDecoder.Decode(typeof(ResourceHolder), 195683668, 27, 6), 121, 77));
                else throw new CodecException(3, StringDecoder2.Decode(857411138, '½', 5) + path + StringDecoder.Decode(typeof(LongStreamOps), 195683668, 18, 6));
            }
        }

        private void CreateOutput(string path)
        {
            // Settings.Limit and UseBuffer are passed to LimitedFileStream. After the run, mode 2
            // reads its GetWriteCount into BytesProcessed.
            Output = new LimitedFileStream(path, Settings.Limit, UseBuffer);
        }

        private void CloseStreams()
        {
            // Each close has its own try, so an IOException closing Input still lets Output be
            // closed. Streams are closed only when their Close flag was set by OpenInternal.
            try { if (Settings.CloseInput && Input != null) Input.Close(); }
            catch (IOException) { }
            try { if (Settings.CloseOutput && Output != null) Output.Close(); }
            catch (IOException) { }

            // Both fields are cleared even when a close failed, so no stream outlives the call.
            Input = null; Output = null;
        }

        public void Open(int mode)
        {
            OpenInternal(mode);
        }

        /// <summary>
        /// Mode 1 reads Settings.EncodedData or FilePath and leaves in-memory output in Data. Mode
        /// 2 reads Data or TargetPath and leaves in-memory output in Settings.EncodedData. Any
        /// other mode opens nothing and just resets state.
        /// </summary>
        private void OpenInternal(int mode)
        {
            object lockObject = SyncRoot;
            // The Mode check and assignment run between the Enter and Exit calls on SyncRoot, with
            // Exit in finally so it runs even when the check throws.
            ListViewEnabler.Enter<object>(lockObject, 149, 'Ö');
            try
            {
                // A nonzero Mode means another call holds the codec, so this one throws error 9.
                // It throws before the outer try, so it leaves the holder's Mode untouched.
                if (Mode != 0)
                    throw new CodecException(9, ResourceLookup.GetString(1359359883, null, null, 4));
                Mode = mode;
            }
            finally
            {
                nsoftware.core.GenCertDlg.Exit<object>(lockObject, '˰', 764);
            }

            // When Retries is nonzero, the codec is reset with ClearState(0) before new streams
            // are chosen.
            if (Retries != 0)
                ClearState(0);

            Settings.Status = 1;
            try
            {
                try
                {
                    // Streams supplied through Settings.InputStream or base.OutputStream are used
                    // as given. Clearing both Close flags here means only streams created below
                    // are closed by CloseStreams.
                    Input = Settings.InputStream;
                    Output = base.OutputStream;
                    Settings.CloseOutput = false;
                    Settings.CloseInput = false;

                    switch (mode)
                    {
                        case 1:
                            if (Input == null)
                            {
                                // A nonpositive ComputeChecksum result for FilePath selects the
                                // in-memory EncodedData; otherwise FilePath is read through a
                                // TempFileStream.
                                if (DsaKeyPair.ComputeChecksum<string>(FilePath, 156, '\u0096') <= 0)
                                    Input = new MemoryInput(Settings.EncodedData);
                                else
                                    Input = new TempFileStream(FilePath);
                                Settings.CloseInput = true;
                            }

                            // For Offset 0 the file name comes from Tokenize(); a non-string
                            // result leaves FileName null.
                            if (Offset == 0)
                                Settings.FileName = Tokenize() as string;

                            if (Output == null)
                            {
                                // Output priority: TargetPath first, then, for Offset 0 only, the
                                // bare file name from Settings.FileName, then memory.
                                // Path.GetFileName drops any directory, so a FileName of
                                // "a/b/x.txt" opens "x.txt" relative to the working directory.
                                if (DsaKeyPair.ComputeChecksum<string>(TargetPath, 70, 'L') > 0)
                                {
                                    OpenStream(TargetPath);
                                    Settings.OutputToFile = true;
                                }
                                else if (Offset == 0 && DsaKeyPair.ComputeChecksum<string>(Settings.FileName, 198, 'Ì') > 0 && Path.GetFileName(Settings.FileName).Length > 0)
                                {
                                    OpenStream(Path.GetFileName(Settings.FileName));
                                    Settings.OutputToFile = true;
                                }
                                else
                                {
                                    Output = new MemoryOutput();
                                }
                                Settings.CloseOutput = true;
                            }

                            if (Retries != 0)
                            {
                                try
                                {
                                    // A failure while reading BytesAvailable is not fatal:
                                    // OnError(20) is raised and ReadCount falls back to 0.
                                    ReadCount = Input.BytesAvailable();
                                }
                                catch (Exception)
                                {
                                    OnError(20, DsaKeyPair.DecodeString(mode, 115044443, 4));
                                    ReadCount = 0;
                                }
                            }

                            // Offsets above 14 match no case, so nothing is processed, but the
                            // result copying and cleanup below still run.
                            switch (Offset)
                            {
                                case 0: DecodeChunk(); break;
                                case 1: DecodeStrict(); break;
                                case 2: Finish(); break;
                                case 3: DecodeUrl(); break;
                                case 4: EncodeBase64Lines(); break;
                                case 5: DecodeSegments(); break;
                                // Offsets 6, 7 and 10 have no routine in this mode and fail with
                                // error 19.
                                case 6:
                                case 7:
                                case 10:
                                    throw new CodecException(19, ArrayFactory.GetString(null, 294267876, 2));
                                case 8: PumpSelf(); break;
                                case 9: EscapeHtml(); break;
                                case 11: TranscodeSourceStream(); break;
                                case 12: Decode((string)null); break;
                                case 13: DecodeBase64(); break;
                                case 14: DecodeLenient(); break;
                            }

                            // Results are taken before the finally block closes and nulls the
                            // streams; afterwards these objects are gone.
                            if (Input is TempFileStream)
                                BytesProcessed = ((TempFileStream)Input).GetOffset();
                            if (Output is MemoryOutput)
                                Data = ((MemoryOutput)Output).GetBytes();
                            break;

                        case 2:
                            if (Input == null)
                            {
                                // If TargetPath does not exist, Data becomes the input.
                                if (!new PathChecker(TargetPath).Exists())
                                {
                                    Input = new MemoryInput(Data);
                                }
                                else
                                {
                                    try
                                    {
                                        // A FileNotFoundException here is reported as error 4 with
                                        // TargetPath in the message.
                                        Input = new CipherStream(new ByteTableG(TargetPath));
                                    }
                                    catch (FileNotFoundException)
                                    {
                                        throw new CodecException(4, FileHandle.Concat<string, string, string>(ArrayFactory.GetString(null, 294267894, 5), TargetPath, StringDecoder.Decode(typeof(Calculator), 195683668, 23, 6), 593, 613));
                                    }
                                }
                                Settings.CloseInput = true;
                            }

                            if (Output == null)
                            {
                                if (DsaKeyPair.ComputeChecksum<string>(FilePath, 249, 'ó') <= 0)
                                {
                                    Output = new MemoryOutput();
                                }
                                else
                                {
                                    BytesProcessed = 0;
                                    CreateOutput(FilePath);
                                    Settings.OutputToFile = true;
                                }
                                Settings.CloseOutput = true;
                            }

                            if (Retries != 0)
                            {
                                try
                                {
                                    ReadCount = Input.BytesAvailable();
                                }
                                catch (Exception)
                                {
                                    OnError(20, DsaKeyPair.DecodeString(mode, 115044439, 8));
                                    ReadCount = 0;
                                }
                            }

                            switch (Offset)
                            {
                                case 0:
                                    // For Offset 0 with file output, an empty-checksum FileName is
                                    // replaced by FilePath before encoding.
                                    if (Settings.OutputToFile && DsaKeyPair.ComputeChecksum<string>(Settings.FileName, 380, 'Ŷ') == 0)
                                        Settings.FileName = FilePath;
                                    EncodeQuotedPrintable();
                                    break;
                                case 1: EncodeChunk2(); break;
                                case 2: EncodeStream2(); break;
                                case 3: Run(); break;
                                case 4:
                                    // Offset 4 requires either file output or a FileName with a
                                    // nonzero checksum, else error 7.
                                    if (!Settings.OutputToFile && DsaKeyPair.ComputeChecksum<string>(Settings.FileName, 222, 'Ô') == 0)
                                        throw new CodecException(7, ResourceLookup.GetString(1359359934, null, null, 4));
                                    EncodeChunk();
                                    break;
                                case 5: EncodeStream(); break;
                                // Offsets 6 and 7 both go through ReadFromString, each with its
                                // own string argument.
                                case 6: ReadFromString(ErrorText.GetString(null, 7, 1757174831)); break;
                                case 7: ReadFromString(DataHelper.GetString(6L, 4, 1907219302)); break;
                                case 8: CopyBlocks(); break;
                                case 9: WriteEscapedText(); break;
                                case 10: SelectFormatTwo(); break;
                                case 11: TranscodeDestinationStream(); break;
                                case 12: Encode((string)null); break;
                                case 13: EncodeBase64Chunks(); break;
                                case 14: EncodeFinal(); break;
                            }

                            if (Output is LimitedFileStream)
                                BytesProcessed = ((LimitedFileStream)Output).GetWriteCount();
                            if (Output is MemoryOutput)
                                Settings.EncodedData = ((MemoryOutput)Output).GetBytes();
                            break;
                    }
                }
                catch (IOException ex)
                {
                    // Only IOException is wrapped in CodecException; other exceptions, including
                    // CodecExceptions from above, propagate unchanged.
                    throw new CodecException(ex);
                }
            }
            finally
            {
                // Cleanup runs on success and on failure: streams opened here are closed and Mode
                // returns to 0. Settings.Status is not reset and keeps the value 1 set before the
                // run.
                CloseStreams();
                Mode = 0;
                Settings.OutputToFile = false;
            }
        }
    }
}
