/*
 * Defines segment types on StreamDecoder3 that each fix a limit value in the constructor and pass
 * their content with it to a DerCodec in WriteTo. TextSegment turns the buffered chunk into dotted
 * arc text in OnFinish, and NumericSegment turns the buffer into Name and copies current into
 * limit. The static members are thin wrappers over framework calls that ignore their key
 * arguments.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Hashing
{
	class CalendarSegment : StreamDecoder3
	{
		public CalendarSegment()
		{
			limit = 2;
		}

		public override void WriteTo(DerCodec codec)
		{
			codec.WriteByteArray(buffer, limit);
		}

		internal static Calendar GetCalendar<T0>(T0 culture, short key1, short key2) where T0 : CultureInfo
		{
			return culture.Calendar;
		}
	}

	class TextSegment : StreamDecoder3
	{
		internal string Text;

		public TextSegment()
		{
			lc_init();
		}

		private void lc_init()
		{
			limit = 6;
		}

		public override void WriteTo(DerCodec codec)
		{
			codec.WriteOidWithTag(Text, limit);
		}

		protected internal override void OnFinish()
		{
			Text = FormatArcs(this.ReadArcs());
		}

		/// <summary>
		/// Decodes chunkLength bytes as base-128 values: each byte adds its low seven bits, and a
		/// set high bit means more bytes follow. Values fill from slot 1, then the first is split
		/// into slots 0 and 1. Example: 0x2A 0x86 0x48 gives 42 and 840, so the arcs become 1, 2,
		/// 840.
		/// </summary>
		private int[] ReadArcs()
		{
			int count = 1;
			int[] arcs = new int[255];
			// An empty chunk is rejected, so result[1] below always exists.
			if (chunkLength == 0)
			{
				throw new AppException(446, BlobReaderBase.GetString(1284319425, 2, null));
			}

			int position = 0;
			int remaining = chunkLength;
			while (remaining > 0)
			{
				int value = 0;
				int octet;
				do
				{
					octet = buffer[position++] & 255;
					// Checked before shifting, so a value whose top seven bits are set is rejected
					// rather than losing them in the shift.
					if ((value & 4261412864L) != 0L)
					{
						throw new AppException(446, AlgorithmInitializer.GetString(1728600610, typeof(NativeBindings.OpenFn), null, 6));
					}
					value = (value << 7) + (octet & 0x7F);
					remaining--;
				}
				while ((octet & 128) != 0);

				// Slot 0 is reserved, so at most 254 decoded values fit.
				if (count == 255)
				{
					throw new AppException(446, MiscHelpers.ConcatText<object, object, object>(ArgumentHelper.GetString(null, 6, 1027068105), (object)255, BlobReaderBase.GetString(1284319370, 1, null), 'Ƃ', 438));
				}
				arcs[count++] = value;
			}

			int[] result = new int[count];
			Array.Copy(arcs, 0, result, 0, count);
			int first = result[1];
			result[0] = first / 40;
			result[1] = first % 40;
			return result;
		}

		private static string FormatArcs(int[] arcs)
		{
			StringBuilder builder = new StringBuilder();
			int length = arcs.Length;
			for (int index = 0; index < length; index++)
			{
				// Masking into a long prints each arc as unsigned, so an int with bit 31 set shows
				// as its 32-bit unsigned value.
				builder.Append(4294967295L & arcs[index]);
				if (index < length - 1)
				{
					builder.Append('.');
				}
			}
			return builder.ToString();
		}
	}

	internal sealed class NumericSegment : StreamDecoder3
	{
		internal string Name = CbcCipher.DecodeString(7, ';', 1103844203);

		public NumericSegment()
		{
			limit = 23;
			// Name keeps its decoded default until OnFinish replaces it with the buffered bytes.
			SetEnabled(false);
		}

		public override void WriteTo(DerCodec codec)
		{
			codec.WriteByteArray(Transcoder.GetBytesEncoded(Name), limit);
		}

		protected internal override void OnFinish()
		{
			Name = Transcoder.BytesToString(base.buffer);
			// A later WriteTo then uses the read position instead of 23.
			limit = base.current;
		}

		internal static string FormatNumber(long value, int toBase, int key1, int key2)
		{
			return Convert.ToString(value, toBase);
		}

		internal static decimal ToDecimal(int value, char key1, int key2)
		{
			return (decimal)value;
		}
	}

	class BinarySegment : StreamDecoder3
	{
		public BinarySegment()
		{
			limit = 4;
		}

		public BinarySegment(byte[] data)
		{
			limit = 4;
			// The array reference is stored, so later caller changes appear in WriteTo output.
			buffer = data;
		}

		public override void WriteTo(DerCodec codec)
		{
			codec.WriteByteArray(buffer, limit);
		}

		internal static bool JoinStrings<T0>(T0 control, short key1, short key2) where T0 : Control
		{
			return control.Visible;
		}
	}

	sealed class MixedSegment : BinarySegment
	{
		public MixedSegment()
		{
			// Replaces the 4 set by the BinarySegment constructor, which runs first.
			limit = 22;
		}

		internal static bool AreSameType<T0, T1>(T0 first, T1 second, char key1, char key2)
			where T0 : Type
			where T1 : Type
		{
			return (Type)first != (Type)second;
		}

		internal static IntPtr GetHandle<T0>(T0 process, char key1, int key2) where T0 : Process
		{
			return process.Handle;
		}

		internal static void PulseMonitor<T0>(T0 target, char key1, char key2)
		{
			Monitor.PulseAll((object)target);
		}

		internal static void SetFilterIndex<T0>(T0 dialog, int index, short key1, char key2) where T0 : FileDialog
		{
			dialog.FilterIndex = index;
		}

		internal static DateTime AddDaysTo(ref DateTime date, double days, short key1, short key2)
		{
			return date.AddDays(days);
		}
	}
}
