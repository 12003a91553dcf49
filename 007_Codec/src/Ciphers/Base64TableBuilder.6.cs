/*
 * Writes binary input as a line-wrapped text encoding in which each byte has 42 added and a few
 * results are escaped, either as one block or split into numbered parts, each framed by header and
 * trailer lines. CopyChunks2 drives the process: for each block or part it writes the header lines
 * from BuildMessage and FormatRange, streams the bytes through WriteBase64, then writes a trailer
 * from FormatValue or FormatEntry. Per-part and whole-input Crc32 objects are updated byte by byte
 * while encoding and read back for the trailers. ComputeKeyedHash picks a keyed hash from parts of
 * pendingText and writes that hash over the input instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
namespace Ciphers {
	internal sealed partial class Base64TableBuilder : ThreadWorker
	{
		/// <summary>
		/// pendingText is split into parts; array[0] chooses among the first three algorithms, and
		/// the fourth group applies only when there are exactly two parts, with array[1] choosing
		/// the variant. index marks the part that may carry a length in bits. If nothing matches,
		/// hashAlgorithm stays null and the keyed-hash check below throws.
		/// </summary>
		private void ComputeKeyedHash()
		{
			try
			{
				HashAlgorithm hashAlgorithm = null;
				string[] array = BufferCopier.Ⴜ(this.pendingText, GenericWriter.Ⴐ('Ó', 1302886524, 3), true) as string[];
				int index = 1;
				bool flag = BufferCopier.ႨႰ(DiagnosticLog.Ⴃ(968021733, 1, 31), array[0]);
				if (flag)
				{
					hashAlgorithm = new CryptoKeyReader(this.dataBuffer);
				}
				else
				{
					bool flag2 = BufferCopier.ႨႰ(StringDecoder2.DecodeString(5, 15, 711958617), array[0]);
					if (flag2)
					{
						hashAlgorithm = new ႤႭ(this.dataBuffer);
					}
					else
					{
						bool flag3 = BufferCopier.ႨႰ(MessageHelper.Ⴃ(1335962300, 8, null), array[0]);
						if (flag3)
						{
							hashAlgorithm = new TypeStubAG(this.dataBuffer);
						}
						else
						{
							bool flag4 = BufferCopier.ႨႰ(Reader.Ⴓ(5, 1252260660, typeof(ႨႤႥ)), array[0]) && array.Length == 2;
							if (flag4)
							{
								index = 2;
								bool flag5 = BufferCopier.ႨႰ(StringDecoder2.DecodeString(6, 5, 711960578), array[1]);
								if (flag5)
								{
									hashAlgorithm = new TypeStubD(this.dataBuffer);
								}
								else
								{
									bool flag6 = BufferCopier.ႨႰ(DiagnosticLog.Ⴃ(968023551, 1, 12), array[1]);
									if (flag6)
									{
										hashAlgorithm = new ArrayConverter(this.dataBuffer);
									}
									else
									{
										bool flag7 = BufferCopier.ႨႰ(StringDecoder2.DecodeString(8, 9, 711961078), array[1]);
										if (flag7)
										{
											hashAlgorithm = new ႤႣ(this.dataBuffer);
										}
										else
										{
											bool flag8 = BufferCopier.ႨႰ(DiagnosticLog.Ⴃ(968023527, 7, 24), array[1]);
											if (flag8)
											{
												hashAlgorithm = new ႤႤ(this.dataBuffer);
											}
										}
									}
								}
							}
						}
					}
				}
				// Any choice that is null or not a KeyedHashAlgorithm is rejected with code 19,
				// and the message includes array[0].
				bool flag9 = hashAlgorithm as KeyedHashAlgorithm == null;
				if (flag9)
				{
					throw new DecodeException(19, ChunkWriter.Ⴈ<string, string, string>(GenericWriter.Ⴐ('Ó', 1302886522, 1), array[0], MessageHelper.Ⴃ(1335962516, 2, null), 18, 106));
				}
				byte[] array2 = ChannelProxy.ComputeHash<HashAlgorithm, Stream>(hashAlgorithm as KeyedHashAlgorithm, (Stream)this.InputStream, 'ɂ', 639) as byte[];
				int num = array2.Length;
				// Only the first three branches can reach this, because the two-part branch sets
				// index to 2. For example, "…,256" gives 256 / 8 = 32, and integer division turns
				// 100 into 12; that value is combined with the full hash length to decide how many
				// bytes are written.
				bool flag10 = array.Length > index;
				if (flag10)
				{
					num = CipherBase.Ⴓ(num, RefArgumentHelper.Ⴗ<string>(array[index], 'ǁ', 507) / 8, 'Ŗ', 'Ź');
				}
				this.OutputStream.Ⴄ(array2, 0, num);
			}
			catch (Exception ex)
			{
				// Every failure, including the DecodeException thrown above, is rewrapped here as
				// code 19.
				throw new DecodeException(19, DecodeException.ႥႣ(ex));
			}
		}

		private string BuildMessage(int part, int lineLength, long size, string name)
		{
			TextBuilder textBuilder = new TextBuilder(DiagnosticLog.Ⴃ(968023534, 4, 2));
			// The part field is written only for parts numbered 1 and up, so single-block output
			// passes 0 to leave it out.
			bool flag = part > 0;
			if (flag)
			{
				textBuilder.ႤႣ(TeaTransform.Concatenate<object, object>(DiagnosticLog.Ⴃ(968023511, 7, 15), part, 716, 722));
			}
			textBuilder.ႤႣ(TeaTransform.Concatenate<object, object>(DiagnosticLog.Ⴃ(968023513, 6, 5), lineLength, 118, 104));
			textBuilder.ႤႣ(TeaTransform.Concatenate<object, object>(ErrorFormatter.Ⴄ(1038538263, null, null, 5), size, 694, 680));
			// The name is appended only when it is non-empty.
			bool flag2 = MessageDispatcher.CountString<string>(name, 670, 'ˑ') > 0;
			if (flag2)
			{
				textBuilder.ႤႣ(StringDecoder2.DecodeString(0, lineLength, 711961072) + name);
			}
			return textBuilder.ႨႭ() as string;
		}

		private string FormatValue(long size, Crc32 crc)
		{
			object obj = TeaTransform.Concatenate<object, object>(Sha224Algorithm.DecodeStringWithKey(15L, 2, 882165562, 4), size, 329, 343);
			// The CRC field is left out when no whole-input checksum was requested.
			bool flag = crc != null;
			if (flag)
			{
				obj = ChunkWriter.Ⴈ<string, string, string>(obj as string, ErrorFormatter.Ⴄ(1038538259, null, null, 8), BufferCopier.ႷႥ(crc.ReadLength(), 4, faulted), 19, 107);
			}
			return obj as string;
		}

		private string FormatRange(long offset, long length)
		{
			// Produces a 1-based inclusive range, so offset 0 with length 100 gives 1 and 100.
			return ConversionHelper.ConcatToString(new object[]
			{
				StringDecoder2.DecodeString(7, 5, 711961064),
				offset + 1L,
				MessageHelper.Ⴃ(1335960294, 8, null),
				offset + length
			}, 130, 215) as string;
		}

		private string FormatEntry(long part, long size, Ciphers.Crc32 partCrc, Ciphers.Crc32 totalCrc)
		{
			object obj = ConversionHelper.ConcatToString(new object[]
			{
				Sha224Algorithm.DecodeStringWithKey(part, 8, 882165552, 13),
				size,
				DiagnosticLog.Ⴃ(968023504, 0, 21),
				part,
				GenericWriter.Ⴐ('3', 1302886437, 2),
				BufferCopier.ႷႥ(partCrc.ReadLength(), 4, faulted)
			}, 500, 417);
			// totalCrc is non-null only for the final part, so the whole-input checksum appears
			// once.
			bool flag = totalCrc != null;
			if (flag)
			{
				obj = ChunkWriter.Ⴈ<string, string, string>(obj as string, ErrorFormatter.Ⴄ(1038538267, null, null, 0), BufferCopier.ႷႥ(totalCrc.ReadLength(), 4, faulted), 184, 192);
			}
			return obj as string;
		}

		private void WriteBase64(long count, Crc32 partCrc, Crc32 totalCrc)
		{
			// A flush happens whenever num reaches bufferLimit, so before each write num is at
			// most bufferLimit - 1. An escaped byte adds two, which makes bufferLimit + 1 the
			// largest fill.
			byte[] array = new byte[this.bufferLimit + 1];
			int num = 0;
			while (count > 0L)
			{
				int num2 = this.InputStream.ႤႰ();
				this.CopyChunks();
				// A stream that ends before count bytes have been read is an error.
				bool flag = num2 == -1;
				if (flag)
				{
					throw new Exception();
				}
				// The checksums cover the raw input byte, before the 42 is added.
				bool flag2 = partCrc != null;
				if (flag2)
				{
					partCrc.UpdateByte(num2);
				}
				bool flag3 = totalCrc != null;
				if (flag3)
				{
					totalCrc.UpdateByte(num2);
				}
				// The addition wraps, so 214 + 42 becomes 0.
				byte b = (byte)(num2 + 42);
				// The values 0, 10, 13 and 61 are written as 61 followed by the value plus 64. For
				// example, 0 becomes 61 then 64.
				bool flag4 = b == 0 || b == 10 || b == 13 || b == 61;
				if (flag4)
				{
					array[num++] = 61;
					array[num++] = (byte)(b + 64);
				}
				else
				{
					array[num++] = b;
				}
				bool flag5 = num >= this.bufferLimit;
				if (flag5)
				{
					this.OutputStream.Ⴄ(array, 0, num);
					this.OutputStream.ႠႷ(WriterBase.NewLine);
					num = 0;
				}
				count--;
			}
			// Flushes the last partial line; a count of 0 writes nothing.
			bool flag6 = num > 0;
			if (flag6)
			{
				this.OutputStream.Ⴄ(array, 0, num);
				this.OutputStream.ႠႷ(WriterBase.NewLine);
			}
		}

		internal void CopyChunks2()
		{
			try
			{
				long num = this.InputStream.ႤႷ();
				// The whole-input CRC exists only when encodingState.Ⴜ is nonzero.
				Crc32 crc = (this.encodingState.Ⴜ != 0) ? new Crc32() : null;
				// A single block is used when byteCount is zero or less, or when the input fits in
				// one part, which includes empty input.
				bool flag = num <= this.byteCount || this.byteCount <= 0L;
				if (flag)
				{
					this.OutputStream.ႠႷ(State.ႭႠ(MessageDecoder.JoinText<string, string>(this.BuildMessage(0, this.bufferLimit, num, this.encodingState.Ⴗ), MessageHelper.Ⴃ(1335961745, 0, null), 761, 645)));
					this.WriteBase64(num, null, crc);
					this.OutputStream.ႠႷ(State.ႭႠ(this.FormatValue(num, crc)));
				}
				else
				{
					long num2 = 0L;
					int num3 = 1;
					while (num2 < num)
					{
						Crc32 crc2 = new Crc32();
						this.OutputStream.ႠႷ(State.ႭႠ(MessageDecoder.JoinText<string, string>(this.BuildMessage(num3, this.bufferLimit, num, this.encodingState.Ⴗ), MessageHelper.Ⴃ(1335961753, 8, null), 646, 762)));
						// The last part takes the remainder. For 250 bytes with byteCount 100, the
						// parts are 100, 100 and 50, with ranges 1–100, 101–200 and 201–250.
						long num4 = (num2 + this.byteCount > num) ? (num - num2) : this.byteCount;
						this.OutputStream.ႠႷ(State.ႭႠ(MessageDecoder.JoinText<string, string>(this.FormatRange(num2, num4), MessageHelper.Ⴃ(1335961749, 4, null), 727, 683)));
						// crc is shared across all parts, so it holds the whole-input checksum by
						// the last part.
						this.WriteBase64(num4, crc2, crc);
						string text = MessageDecoder.JoinText<string, string>(this.FormatEntry(num3, num4, crc2, (num2 + num4 == num) ? crc : null), MessageHelper.Ⴃ(1335961748, 5, null), 554, 598);
						this.OutputStream.ႠႷ(State.ႭႠ(text));
						num2 += num4;
						num3++;
					}
				}
			}
			catch (Exception ex)
			{
				throw new DecodeException(ex);
			}
		}

		private void CheckPair(string expected, string actual)
		{
			// Throws code 1 with the actual value in the message when the comparison reports no
			// match.
			bool flag = DeleteHelper.Ⴐ<string, string>(expected, actual, 841, 795);
			if (!flag)
			{
				throw new DecodeException(1, ChunkWriter.Ⴈ<string, string, string>(StringDecoder.DecryptString(1856256577, 1L, 7, null), actual, Reader.Ⴓ(6, 1252260669, typeof(ResourceKinds.ႤႥ)), 488, 400));
			}
		}
	}
}
