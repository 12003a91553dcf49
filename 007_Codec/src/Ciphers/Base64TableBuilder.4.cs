/*
 * Converts byte streams between raw bytes and two forms: hex pairs, and '='-escaped text with hex
 * escapes. It also hashes the whole input stream. Each instance reads InputStream and writes
 * OutputStream, and calls CheckAborted between reads so a running transfer can be stopped. The
 * static Encode, WriteHexBlock, Decode and Transfer methods also work on arrays or streams without
 * a worker. Failures surface as DecodeException, and exceptions from other sources are wrapped in
 * one.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Ciphers
{
	internal sealed partial class Base64TableBuilder : ThreadWorker
	{
		/// <summary>
		/// Works byte by byte until end of input and copies every byte except '=' (61). After '='
		/// it reads two bytes: CR LF is dropped as a soft line break, and two hex digits become one
		/// byte. Any other pair throws unless e is true, in which case a fixed prefix and the two
		/// bytes are written instead.
		/// </summary>
		internal void DecodeStream(bool e)
		{
			int p;
			int by;
			byte[] array = new byte[2];
			while ((p = InputStream.ReadByte()) != -1)
			{
				this.CheckAborted();
				if (p != 61)
				{
					OutputStream.Write(p);
					continue;
				}
				// If input ends right after '=', decoding stops quietly and the '=' is not
				// written.
				if ((by = InputStream.ReadByte()) == -1)
				{
					return;
				}
				this.CheckAborted();
				// "==" must be followed by exactly CR LF (13, 10), a soft line break inside the
				// escape, whose digits follow it; in tolerant mode a malformed sequence is written
				// back as read instead of failing.
				if (by == 61)
				{
					int num = InputStream.ReadBuffer(array);
					this.CheckAborted();
					try
					{
						if (num != 2)
						{
							throw new DecodeException(1, StringDecoder2.DecodeString(5, 2, 711960698));
						}
						if (array[0] != 13 || array[1] != 10)
						{
							throw new DecodeException(1, StringDecoder2.DecodeString(3, 5, 711960700));
						}
						int next = InputStream.ReadByte();
						if (next == -1)
						{
							throw new DecodeException(1, StringDecoder2.DecodeString(5, 2, 711960698));
						}
						by = next;
					}
					catch (DecodeException ex)
					{
						if (!e || ex.GetErrorCode() != 1)
						{
							throw;
						}
						// In tolerant mode this writes both '=' bytes plus the num bytes actually
						// read, then resumes the main loop.
						OutputStream.Write(p);
						OutputStream.Write(by);
						OutputStream.WriteRange(array, 0, num);
						continue;
					}
				}
				array[0] = (byte)by;
				// Input that ends after the first byte of an escape is always an error, even in
				// tolerant mode.
				if ((by = InputStream.ReadByte()) == -1)
				{
					throw new DecodeException(1, StringDecoder2.DecodeString(5, 12, 711960698));
				}
				array[1] = (byte)by;
				this.CheckAborted();
				if (array[0] == 13 && array[1] == 10)
				{
					continue;
				}
				if (IsHexDigit(array[0]) && IsHexDigit(array[1]))
				{
					// Each digit subtracts 87 for lowercase, 55 for uppercase or 48 for a decimal
					// digit. Example: "a3" gives (97-87)=10 and (51-48)=3, so (10<<4)|3 = 163.
					int val = ((int)array[0] - ((array[0] > 96) ? 87 : ((array[0] > 64) ? 55 : 48)) << 4 & 240) | ((int)array[1] - ((array[1] > 96) ? 87 : ((array[1] > 64) ? 55 : 48)) & 15);
					OutputStream.Write(val);
					continue;
				}
				if (!e)
				{
					throw new DecodeException(1, StringDecoder2.DecodeString(7, 14, 711960696));
				}
				OutputStream.Write(BufferCopier.GetBytes(DiagnosticLog.DecodeText(968021138, 0, 6)));
				OutputStream.Write(array);
			}
		}

		private static bool IsHexDigit(int value)
		{
			// Accepts only 0-9, A-F and a-f, so the arithmetic on the previous lines sees nothing
			// else.
			return (value >= 48 && value <= 57) || (value >= 65 && value <= 70) || (value >= 97 && value <= 102);
		}

		internal void ComputeHashToOutput(string e)
		{
			object p;
			try
			{
				// Any failure here, including an unknown algorithm name in e, is rethrown as
				// DecodeException.
				p = DerKeyInfo.CreateHashAlgorithm<string>(e, 535, 561);
				OutputStream.Write(ChannelProxy.ComputeHash<HashAlgorithm, Stream>(p as HashAlgorithm, InputStream.BaseStream, 'ʲ', 655));
			}
			catch (Exception ex)
			{
				throw new DecodeException(ex);
			}
		}

		public void SetLeaveOpen(bool e)
		{
			// This flag in faulted is later passed to WriteHexBlock as the upperCase choice.
			faulted = e;
		}

		private void FlushFinalBlock()
		{
			try
			{
				byte[] array = new byte[4096];
				// The output buffer is twice the input size because each byte becomes two
				// characters.
				byte[] array2 = new byte[array.Length * 2];
				int num;
				while ((num = InputStream.Read(array, 0, array.Length)) > 0)
				{
					this.CheckAborted();
					num = WriteHexBlock(array, 0, array2, 0, num, faulted);
					OutputStream.WriteRange(array2, 0, num);
				}
			}
			catch (Exception innerException)
			{
				throw new DecodeException(innerException);
			}
		}

		public static byte[] Encode(byte[] e, bool p)
		{
			return Encode(e, 0, e.Length, p);
		}

		public static byte[] Encode(byte[] e, int p, int count, bool upperCase)
		{
			// Clamps count to the bytes left in e. Example: with Length 10, p 8 and count 5, count
			// becomes 2 and a 4-byte array is returned.
			if (p + count > e.Length)
			{
				count = e.Length - p;
			}
			byte[] array = new byte[count * 2];
			WriteHexBlock(e, p, array, 0, count, upperCase);
			return array;
		}

		public static int WriteHexBlock(byte[] e, int p, byte[] output, int offset, int count, bool upperCase)
		{
			if (p + count > e.Length)
			{
				count = e.Length - p;
			}
			// Also trims count so the output fits, and the return value reports the bytes actually
			// written.
			if (offset + count * 2 > output.Length)
			{
				count = (output.Length - offset) / 2;
			}
			char[] array;
			if (upperCase)
			{
				array = encodeTable;
			}
			else
			{
				array = delimiters;
			}
			int num = p + count;
			while (p < num)
			{
				byte b = e[p];
				// The high nibble is written first, then the low nibble, each used as an index
				// into the chosen 16-entry table.
				output[offset++] = (byte)array[(int)(b >> 4 & 15)];
				output[offset++] = (byte)array[(int)(b & 15)];
				p++;
			}
			return count * 2;
		}

		private void TransferAll()
		{
			Transfer(InputStream, OutputStream, this);
		}

		public static byte[] Decode(byte[] e, int p, int count)
		{
			MemoryOutput output = new MemoryOutput();
			ByteStream input = new EmbeddedStream(e, p, count);
			byte[] result;
			try
			{
				Transfer(input, output, null);
				result = output.ToArray();
			}
			finally
			{
				try
				{
					// IOException from Close is ignored so that it cannot replace the result or an
					// earlier exception.
					output.Close();
				}
				catch (IOException)
				{
				}
			}
			return result;
		}

		public static void Transfer(ByteStream e, ByteStream p, Base64TableBuilder worker)
		{
			try
			{
				int num = 0;
				byte[] array = new byte[4096];
				byte[] array2 = new byte[array.Length / 2];
				int num2;
				while ((num = e.ReadBuffer(array)) > 0)
				{
					// Each chunk read must hold whole pairs, so an odd count fails even if more
					// input would follow.
					if (num % 2 != 0)
					{
						throw new DecodeException(1, StringDecoder2.DecodeString(6, 15, 711960649));
					}
					if (worker != null)
					{
						worker.CheckAborted();
					}
					num2 = DecodeBlock(array, 0, array2, 0, num);
					p.WriteRange(array2, 0, num2);
				}
			}
			catch (Exception ex)
			{
				throw new DecodeException(ex);
			}
		}

		private static int DecodeBlock(byte[] e, int p, byte[] output, int offset, int count)
		{
			int num = 0;
			for (int i = 0; i < count; i += 2)
			{
				int num3 = (int)e[p + i];
				// The same digit arithmetic is used here without validation. Example: 'F' (70-55)
				// and 'f' (102-87) both give 15.
				output[offset + num] = (byte)(num3 - ((num3 > 96) ? 87 : ((num3 > 64) ? 55 : 48)) << 4 & 240);
				num3 = (int)e[p + i + 1];
				output[offset + num] |= (byte)(num3 - ((num3 > 96) ? 87 : ((num3 > 64) ? 55 : 48)) & 15);
				num++;
			}
			return num;
		}
	}
}
