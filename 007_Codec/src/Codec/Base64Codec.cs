/*
 * Runs one codec pass whose direction is chosen by e, then reports progress as the input is
 * consumed. Direction 1 reads keyData, a resource at options.Address or a preset InputStream, and
 * an in-memory result lands in payload. Direction 2 reads payload, a file at options.User or a
 * preset stream, and an in-memory result lands in keyData, so the two directions mirror each
 * other. Mode picks the routine in each direction, and both directions share pendingCount, isOpen,
 * isDirty and the progress counters. WriteWithProgress relies on remainingBytes and attemptCount
 * being set up by Load before the routine runs.
 */
using System;
using System.IO;

namespace Codec
{
	internal sealed partial class Base64Codec : WorkerTask
	{
		private void Load(int e)
		{
			object lockObject = state;
			// The lock on state guards only pendingCount, which marks a pass in progress. A second
			// Load while it is nonzero throws code 9.
			SyncHelper.Ⴍ<object>(lockObject, 76, 122);
			try
			{
				if (pendingCount != 0)
				{
					throw new CodedException(9, ErrorFormatter.Ⴅ(null, 915544287, 7));
				}

				pendingCount = e;
			}
			finally
			{
				SyncBlock.ReleaseLock<object>(lockObject, 603, 637);
			}

			// A nonzero maxAttempts turns progress reporting on, starting with a 0 report.
			if (maxAttempts != 0)
			{
				this.ReportProgress(0);
			}

			// attemptCount starts at 1, so the first threshold WriteWithProgress reports is
			// maxAttempts percent.
			attemptCount = 1;
			try
			{
				try
				{
					InputStream = currentState;
					output = options.Options;
					// isOpen records that this call created InputStream. options.IsSecure records
					// that this call chose the output.
					isOpen = options.IsSecure = false;

					if (e == 1)
					{
						if (InputStream == null)
						{
							// An empty Address means the input comes from keyData in memory.
							if (TextFileWriter.MeasureLength<string>(options.Address, 833, 796) <= 0)
							{
								InputStream = new ByteStream(keyData);
							}
							else
							{
								InputStream = new ResourceStream(options.Address);
							}

							isOpen = true;
						}

						if (Mode == 0)
						{
							// In Mode 0, cachedName is computed before the output is chosen, so it
							// can name the output when options.User is empty.
							cachedName = this.Decode3();
						}

						// Output priority is options.User, then cachedName (Mode 0 only), then an
						// in-memory buffer.
						if (output == null)
						{
							if (TextFileWriter.MeasureLength<string>(options.User, 997, 952) > 0)
							{
								this.OpenStream(options.User);
								isDirty = true;
							}
							else if (Mode == 0 && TextFileWriter.MeasureLength<string>(cachedName, 472, 389) > 0)
							{
								this.OpenStream(cachedName);
								isDirty = true;
							}
							else
							{
								output = new StreamBuffer();
							}

							options.IsSecure = true;
						}

						if (maxAttempts != 0)
						{
							try
							{
								// The starting length is the base for percentages. On failure it
								// is set to 0, which makes WriteWithProgress return without
								// reporting.
								remainingBytes = InputStream.ReadLength();
							}
							catch (Exception)
							{
								OnError(20, CertificateSaveDialog.Ⴅ(28, 1902179989, 6));
								remainingBytes = 0;
							}
						}

						// Modes 5, 6 and 7 have no case here and throw code 19.
						switch (Mode)
						{
						case 0:
							Decode();
							break;
						case 1:
							this.DecodeStrict();
							break;
						case 2:
							this.FinishWrite();
							break;
						case 3:
							this.UnescapePercent();
							break;
						case 4:
							this.ProcessInputBlocks();
							break;
						case 8:
							this.RunCopy();
							break;
						case 9:
							DecodeEntities();
							break;
						case 10:
							GetStateName();
							break;
						case 11:
							this.CopyStream();
							break;
						case 12:
							this.EncodeString(null);
							break;
						case 13:
							this.Decode2();
							break;
						case 14:
							this.DecodeLenient();
							break;
						default:
							throw new CodedException(19, TripleDesTransform.DecodeString(null, 424075725, 8, typeof(ControlHelper2)));
						}

						object source = InputStream;
						if (source is ResourceStream)
						{
							options.Retries = ((ResourceStream)source).GetReadCount();
						}

						object target = output;
						if (target is StreamBuffer)
						{
							// This buffer becomes payload, the default input of direction 2.
							payload = ((StreamBuffer)target).ToArray2();
						}
					}
					else if (e == 2)
					{
						if (InputStream == null)
						{
							if (string.IsNullOrEmpty(options.User))
							{
								InputStream = new ByteStream(payload);
							}
							else
							{
								try
								{
									InputStream = (StreamWrapper)(Stream)new global::StreamWrapper(new BinaryFileReader(options.User));
								}
								catch (FileNotFoundException)
								{
									// A missing file becomes code 4, with the path in the message.
									throw new CodedException(4, XteaEncryptor3.JoinStrings<string, string, string>(CertificateSaveDialog.Ⴅ(19, 1902179981, 5), options.User, ErrorText.Ⴃ(null, 4, '¶', 1841367370), '\u0012', 76));
								}
							}

							isOpen = true;
						}

						if (output == null)
						{
							if (TextFileWriter.MeasureLength<string>(options.Address, 85, 8) <= 0)
							{
								output = new StreamBuffer();
							}
							else
							{
								// Retries is cleared here and later set from the writer offset.
								options.Retries = 0;
								this.InitializeStream(options.Address);
								isDirty = true;
							}

							options.IsSecure = true;
						}

						if (maxAttempts != 0)
						{
							try
							{
								remainingBytes = InputStream.ReadLength();
							}
							catch (Exception)
							{
								OnError(20, CertificateSaveDialog.Ⴅ(13, 1902179990, 5));
								remainingBytes = 0;
							}
						}

						switch (Mode)
						{
						case 0:
							// Mode 0 needs a name. When this call opened the output, an empty
							// cachedName falls back to Address; otherwise an empty cachedName
							// throws code 7.
							if (isDirty)
							{
								if (TextFileWriter.MeasureLength<string>(cachedName, 257, 348) == 0)
								{
									cachedName = options.Address;
								}
							}
							else if (TextFileWriter.MeasureLength<string>(cachedName, 958, 995) == 0)
							{
								throw new CodedException(7, ErrorFormatter.Ⴅ(null, 915544298, 7));
							}

							this.WriteEncoded();
							break;
						case 1:
							this.EncodeSegment();
							break;
						case 2:
							Encode();
							break;
						case 3:
							this.WriteEscaped();
							break;
						case 4:
							this.ProcessInputStream();
							break;
						case 5:
							GetActive();
							break;
						case 6:
							this.HashText(LoginInfo.DecodeString(1162232203, 3, '\u001F'));
							break;
						case 7:
							this.HashText(NativeStrings.DecodeString(7, 818730309, typeof(ႤႳႰ)));
							break;
						case 8:
							CopyTransform();
							break;
						case 9:
							EncodeEntities();
							break;
						case 10:
							ParseArguments();
							break;
						case 11:
							CopyStreamAsText();
							break;
						case 12:
							this.DecodeString(null);
							break;
						case 13:
							this.EncodeInputToOutput();
							break;
						case 14:
							this.EncodeFinal();
							break;
						default:
							throw new CodedException(19, TripleDesTransform.DecodeString(null, 424075725, 8, typeof(ControlHelper2)));
						}

						object target = output;
						if (target is TextFileWriter)
						{
							options.Retries = ((TextFileWriter)target).CurrentOffset();
						}

						if (target is StreamBuffer)
						{
							keyData = ((StreamBuffer)target).ToArray2();
						}
					}
				}
				catch (IOException p)
				{
					// Any IOException from either direction is rewrapped as a CodedException.
					throw new CodedException(p);
				}
			}
			finally
			{
				// This runs even after a throw, so pendingCount returns to 0 and later calls are
				// not rejected.
				this.CloseStreams();
				pendingCount = 0;
				isDirty = false;
			}
		}

		private void WriteWithProgress()
		{
			// A zero remainingBytes also prevents a division by zero below.
			bool flag = options.IsOpen && maxAttempts != 0 && remainingBytes != 0;
			if (!flag)
			{
				return;
			}

			try
			{
				// With remainingBytes 1000, 450 left and maxAttempts 10, percent is 55. The loop
				// reports 10 through 50 and leaves attemptCount at 6, so the next report waits for
				// 60.
				int percent = (remainingBytes - InputStream.ReadLength()) * 100 / remainingBytes;
				while (percent >= maxAttempts * attemptCount)
				{
					this.ReportProgress(maxAttempts * attemptCount);
					attemptCount++;
				}
			}
			catch (IOException)
			{
				// A failure to read the remaining length becomes code 5.
				throw new CodedException(5, CertificateTransform.DecodeString(699238456, null, 17, 3));
			}
		}
	}
}
