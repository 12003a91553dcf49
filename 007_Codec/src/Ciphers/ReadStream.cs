/*
 * Reads bytes from one file, or from a numbered series of files whose name carries a run of '?'
 * characters. The constructor stores the name pattern in the holder's Label and calls Open, which
 * puts the holder's Index into the pattern, opens that file as the current Payload and advances
 * Index. ReadByte and Peek call Open again when the current Payload peeks 0, so reading moves on
 * to the next file. When the next file cannot be opened, the series ends and ReadByte returns -1.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Ciphers
{
	internal sealed class ReadStream : BaseWriter
	{
		[StructLayout(LayoutKind.Auto)]
		internal struct Token
		{
			internal String Name;
			internal byte[] Data;
		}

		static ReadStream()
		{
			Session.RegisterResourceResolver();
		}

		public ReadStream(String toOpen)
		{
			holder = new UiHelpers.ItemHolder();
			holder.Label = (String)ErrorFormatter.GetString(1038540413, null, null, 3);
			isSequence = false;

			holder.Index = 0;
			String mode = toOpen;
			// Label keeps the unchanged pattern, so each later Open(holder.Label) builds the next
			// name from it rather than from the last name opened.
			holder.Label = (String)mode;
			Open(toOpen);
		}

		void Open(String toOpen)
		{
			try
			{
				// The previous file is closed before Payload is replaced.
				if (holder.Payload != null)
				{
					holder.Payload.Close();
				}
			}
			catch (IOException)
			{
				throw new DecodeException(304,
					String.Concat(StringDecoder2.DecodeString(3, 5, 711960929), toOpen, (String)ErrorFormatter.GetString(1038539665, null, null, 6)));
			}
			if (toOpen.IndexOf(GenericWriter.DecodeString('g', 1302886842, 3)) > 0)
			{
				isSequence = true;
				int lastPos = toOpen.IndexOf(GenericWriter.DecodeString('\u0086', 1302886847, 6));
				int pos = 0;
				int valuePos = lastPos;
				// Counts the run of '?' characters that the number will replace.
				while (valuePos < toOpen.Length && toOpen[valuePos] == '?')
				{
					++pos;
					++valuePos;
				}
				String s = String.Concat((String)ErrorFormatter.GetString(1038540406, null, null, 8), holder.Index);
				while (pos > s.Length)
				{
					s = String.Concat(StringDecoder.DecryptString(1856254814, 12L, 3, null), s);
				}
				// With lastPos 1 and pos 2, "a??b" becomes "a" + s + "b".
				toOpen = String.Concat(toOpen.Substring(0, lastPos), s, toOpen.Substring(lastPos + pos));
				++holder.Index;
			}
			FileProbe parser = new FileProbe(toOpen);
			bool found = parser.HasFile();
			// In a series Index is already at least 1 here, so this missing-file error applies
			// only to a single name.
			if (holder.Index == 0 && !found)
			{
				throw new DecodeException(4,
					String.Concat(Sha224Algorithm.DecodeString(1, 668917048, null, null), toOpen, GenericWriter.DecodeString('\u0097', 1302886834, 7)));
			}
			try
			{
				holder.Payload = new StreamAdapter(new ChunkReader(toOpen));
			}
			catch (IOException)
			{
				// In a series a failed open ends the data: Payload is cleared, isSequence is
				// turned off, and Index drops back to the files actually opened.
				if (holder.Index <= 0)
				{
					throw new DecodeException(4, SecureChannel.LookupString(262693982, 5, '%', typeof(nsoftware.core.ICertmgrEvents)) + toOpen + Sha224Algorithm.DecodeStringWithKey(15L, 7, 882165396, 11));
				}
				holder.Payload = null;
				isSequence = false;
				--holder.Index;
			}
		}

		public override int ReadByte()
		{
			// Peek may itself open the next file.
			if (isSequence && Peek() == 0)
			{
				Open(holder.Label);
			}
			return (holder.Payload == null) ? -1 : holder.Payload.ReadByte();
		}

		public override int ReadBuffer(byte[] buffer)
		{
			return Read(buffer, 0, buffer.Length);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new System.NullReferenceException();
			}
			if (offset < 0)
			{
				throw new Exception();
			}
			if (offset > buffer.Length)
			{
				throw new Exception();
			}
			if (count < 0)
			{
				throw new Exception();
			}
			if (offset + count > buffer.Length)
			{
				throw new Exception();
			}
			if (offset + count < 0)
			{
				throw new Exception();
			}
			if (count == 0)
			{
				return 0;
			}
			int retVal;
			retVal = ReadByte();
			if (retVal == -1)
			{
				// The end of data is reported as -1, not 0.
				return -1;
			}

			buffer[offset] = (byte)retVal;
			int ret = 1;

			// An IOException after the first byte stops the loop, and the bytes already read are
			// returned.
			try
			{
				while (ret < count)
				{
					retVal = ReadByte();
					if (retVal == -1)
					{
						break;
					}
					buffer[offset + ret] = (byte)retVal;
					++ret;
				}
			}
			catch (IOException)
			{
			}
			return ret;
		}

		public override long Seek(long offset)
		{
			return holder.Payload.Seek(offset);
		}

		override public int Peek()
		{
			if (isSequence && holder.Payload.Peek() == 0)
			{
				Open(holder.Label);
			}
			return (holder.Payload == null) ? 0 : holder.Payload.Peek();
		}

		override public void Flush()
		{
			if (holder.Payload != null)
			{
				holder.Payload.Flush();
			}
		}

		override public bool CanRead()
		{
			return holder.Payload.CanRead();
		}

		/// <summary>
		/// Returns how many numbered files have been opened.
		/// </summary>
		public int GetCount()
		{
			return holder.Index;
		}

		private UiHelpers.ItemHolder holder;

		private bool isSequence;
	}
}
