/*
 * Reads a single file, or a numbered series of part files, as one continuous byte stream. When the
 * name contains a decoded marker, the part number is written into a run of '?' characters.
 * Whenever the current part is used up, ReadByte and RemainingBytes call OpenFile again with the
 * original pattern to move to the next part. A missing first file raises an error, while a later
 * part that fails to open ends the series.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Threading;

namespace Codec
{
	internal sealed class CompressedFileStream : ByteStream2
	{
		private string filePattern;
		private BlockDecryptor.ReadyState state;

		public CompressedFileStream(string fileName)
		{
			this.state = new BlockDecryptor.ReadyState();
			this.state.IsReady = false;
			this.PartNumber = 0;
			filePattern = fileName;
			this.OpenFile(fileName);
		}

		private void OpenFile(string fileName)
		{
			try
			{
				if (base.InputStream != null)
				{
					base.InputStream.Reset();
				}
			}
			catch (IOException)
			{
				throw new WrappedException(
					304,
					StringHelper.Decode(695702968, 1, '<', 4)
					+ fileName
					+ ResourceLoader.DecryptString(7, fileName, 21, 813307016)
				);
			}
			// Captured before PartNumber is incremented, so only the very first open may throw.
			bool firstPart = this.PartNumber == 0;
			if (fileName.IndexOf(PacketSerializer.LookupString('Ó', 5, 60405125, 24)) > 0)
			{
				this.state.IsReady = true;
				int start = fileName.IndexOf(PacketSerializer.LookupString('\u0086', 2, 60405122, 3));
				int width = 0;
				// Width is the length of the run of '?' characters starting at start; for example,
				// "log???.z" gives a width of 3.
				for (int index = start; index < fileName.Length && fileName[index] == '?'; index++)
				{
					width++;
				}
				string number = this.PartNumber.ToString();
				// The decoded prefix is prepended until the number is at least as wide as the run;
				// with a one-character prefix, part 7 and width 3 gets the prefix twice, then "7".
				while (width > number.Length)
				{
					number = HostResolver.DecodeString(typeof(nsoftware.core.prod), 1792540772, 3, null) + number;
				}
				// Exactly width characters are replaced, so the text after the run is kept
				// unchanged.
				fileName = fileName.Substring(0, start) + number + fileName.Substring(start + width);
				this.PartNumber++;
			}
			bool exists = new FileHandle(fileName).IsPresent();
			if (firstPart && !exists)
			{
				throw new WrappedException(
					4,
					PacketSerializer.LookupString('õ', 7, 60405159, 24)
					+ fileName
					+ PacketSerializer.LookupString('@', 1, 60405089, 18)
				);
			}
			try
			{
				base.InputStream = new DelegatingStream(new FileReaderStream(fileName));
			}
			catch (IOException)
			{
				if (firstPart)
				{
					throw new WrappedException(
						4,
						ErrorMessages.Decode('³', 10, 2043366752, 7)
						+ fileName
						+ ResourceLoader.DecryptString(7, null, 17, 813307729)
					);
				}
				// A later part that fails to open ends the series: reading stops chaining and
				// reports end of data. PartNumber is rolled back so that GetOpenCount counts only
				// the parts actually opened.
				base.InputStream = null;
				this.state.IsReady = false;
				this.PartNumber--;
			}
		}

		public override int ReadByte()
		{
			// Moving to the next part here lets a caller read across part boundaries without
			// noticing them.
			if (this.state.IsReady && this.RemainingBytes() == 0)
			{
				this.OpenFile(filePattern);
			}
			if (base.InputStream == null)
			{
				return -1;
			}
			return base.InputStream.ReadByte();
		}

		public override int ReadBlock(byte[] buffer)
		{
			return this.Read(buffer, 0, buffer.Length);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new NullReferenceException();
			}
			if (offset < 0 || offset > buffer.Length || count < 0 || offset + count > buffer.Length || offset + count < 0)
			{
				throw new Exception();
			}
			if (count == 0)
			{
				return 0;
			}
			// The first byte is read on its own so that a stream that is already exhausted returns
			// -1 rather than 0.
			int value = this.ReadByte();
			if (value == -1)
			{
				return -1;
			}
			buffer[offset] = (byte)value;
			int read = 1;
			try
			{
				for (; read < count; read++)
				{
					value = this.ReadByte();
					if (value == -1)
					{
						break;
					}
					buffer[offset + read] = (byte)value;
				}
			}
			catch (IOException)
			{
			}
			return read;
		}

		public override long SeekPosition(long position)
		{
			return base.InputStream.SeekPosition(position);
		}

		public override int RemainingBytes()
		{
			if (this.state.IsReady && base.InputStream.RemainingBytes() == 0)
			{
				this.OpenFile(filePattern);
			}
			if (base.InputStream == null)
			{
				return 0;
			}
			return base.InputStream.RemainingBytes();
		}

		public override void Reset()
		{
			if (base.InputStream != null)
			{
				base.InputStream.Reset();
			}
		}

		public override bool CanReadMore()
		{
			return base.InputStream != null && base.InputStream.CanReadMore();
		}

		/// <summary>
		/// Reports how many parts have been opened successfully, and is 0 when the name contains no
		/// marker.
		/// </summary>
		public int GetOpenCount()
		{
			return this.PartNumber;
		}

		[SecuritySafeCritical]
		static CompressedFileStream()
		{
			ResourceDecoder.RegisterResourceResolver();
		}

		[SecuritySafeCritical]
		internal static Thread GetCurrentThread(short first, short second)
		{
			return Thread.CurrentThread;
		}

		[SecuritySafeCritical]
		internal static long ComputeMinimum(long first, long second, short third, short fourth)
		{
			return Math.Min(first, second);
		}

		[SecuritySafeCritical]
		internal static bool PollSocket<T0>(T0 socket, int microSeconds, SelectMode mode, short first, int second) where T0 : Socket
		{
			return socket.Poll(microSeconds, mode);
		}
	}
}
