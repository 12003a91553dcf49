/*
 * Two ChunkDecoder subclasses write and read nested tagged content. Each WriteTo encodes its parts
 * into a separate BerStream, wraps that in the Mark tag and writes the result to the outer stream.
 * The read methods go through the parts in the same order and stop at the first part whose Dirty
 * flag is false. The static helpers act only when key XOR check equals a fixed value.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class BufferedCodec : ChunkDecoder
	{
		internal SecureStage Processor;

		internal GridRowCounter Primary = new GridRowCounter();

		internal ExtendedCodec Secondary = new ExtendedCodec();

		public BufferedCodec()
		{
			Mark = 48;
			Processor = new SecureStage();
		}

		public BufferedCodec(nsoftware.core.IDataEvents events)
		{
			Mark = 48;
			Processor = new SecureStage(events);
		}

		/// <summary>
		/// Primary, Secondary, then Processor: ReadLength reads them back in this same order.
		/// </summary>
		public override void WriteTo(BerStream stream)
		{
			BerStream content = new BerStream();
			Primary.WriteTo(content);
			Secondary.WriteTo(content);
			Processor.WriteTo(content);
			content.WrapInTag(Mark);
			stream.WriteHeader(content.ReadEncodedValue());
		}

		protected internal override int ReadLength(byte[] data, int offset)
		{
			// If a part's Dirty flag is false, the offset reached so far is returned, and the
			// later parts and ReadTag are skipped.
			offset = Primary.ReadChunk(data, offset);
			if (!Primary.Dirty)
			{
				return offset;
			}
			offset = Secondary.ReadChunk(data, offset);
			if (!Secondary.Dirty)
			{
				return offset;
			}
			offset = Processor.ReadChunk(data, offset);
			if (!Processor.Dirty)
			{
				return offset;
			}
			return ReadTag(data, offset);
		}

		internal static byte[] ToBytes<T0>(T0 stream, short key, int check) where T0 : MemoryStream
		{
			// Returns null unless key XOR check is 109. For example, key 100 and check 9 give 109,
			// so the bytes are returned.
			if (((key ^ check) - 109) != 0)
			{
				return null;
			}
			return stream.ToArray();
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct Span
		{
			internal int Start;

			internal int End;
		}
	}

	internal sealed class StreamCodec : ChunkDecoder
	{
		/// <summary>
		/// Must be set before WriteTo, which calls inner.WriteTo directly.
		/// </summary>
		internal ChunkDecoder inner = null;

		public StreamCodec()
		{
			base.Mark = 160;
		}

		public StreamCodec(int tag)
		{
			base.Mark = tag;
		}

		public override void WriteTo(BerStream stream)
		{
			BerStream content = new BerStream();
			inner.WriteTo(content);
			content.WrapInTag(base.Mark);
			stream.WriteHeader(content.ReadEncodedValue());
		}

		public override int ReadChunk(byte[] data, int offset)
		{
			// When Dirty is already true, nothing is read and the offset is returned unchanged.
			if (Dirty)
			{
				return offset;
			}
			offset = base.ReadChunk(data, offset);
			if (inner == null)
			{
				inner = new ChunkDecoder();
			}
			offset = inner.ReadChunk(data, offset);
			if (!inner.Dirty)
			{
				return offset;
			}
			return ReadTag(data, offset);
		}

		/// <summary>
		/// Unlike ReadChunk, this skips the Dirty check, and the given decoder is used only if
		/// inner is still null.
		/// </summary>
		public int DecodeWith(byte[] data, int offset, ChunkDecoder decoder)
		{
			offset = base.ReadChunk(data, offset);
			if (inner == null)
			{
				inner = decoder;
			}
			offset = inner.ReadChunk(data, offset);
			if (!inner.Dirty)
			{
				return offset;
			}
			return ReadTag(data, offset);
		}

		protected internal override int ReadLength(byte[] data, int offset)
		{
			// Returns the offset unchanged because ReadChunk already reads the inner content.
			return offset;
		}

		internal static void ResizeControl<T0>(T0 control, Size size, int key, int check) where T0 : Control
		{
			// The size is applied only when key XOR check is 97.
			if (((key ^ check) - 97) == 0)
			{
				control.Size = size;
			}
		}

		internal static void ConfigureTextBox<T0>(T0 textBox, ScrollBars scrollBars, char key, char check) where T0 : TextBox
		{
			// The scroll bars are set only when key XOR check is 113.
			if (((key ^ check) - 113) == 0)
			{
				textBox.ScrollBars = scrollBars;
			}
		}
	}
}
