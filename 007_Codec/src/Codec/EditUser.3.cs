/*
 * Encodes a nested tagged structure and adds small Windows Forms and stream helpers.
 * RequestHandler writes its two parts into a scratch cursor, wraps them as a sequence and emits
 * the result into the caller's cursor. Each list writer checks that every item has its expected
 * type, writes the items, tags the block with Level and emits it. CreateChild tells readers which
 * element type to build. The nesting runs TimeZoneWriter → ReadOnlyWriter → RequestHandler. Each
 * static constructor calls EnsureInitialized before the type is first used.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace Codec
{
	internal sealed class ControlSetters : TextPacket
	{
		public ControlSetters()
		{
		}
		static ControlSetters()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		/// <summary>
		/// The two key parameters are ignored here and in every helper below; only the control and
		/// value are used.
		/// </summary>
		internal static void ApplyTextAlign<T0>(T0 control, HorizontalAlignment alignment, short keyA, short keyB) where T0 : UpDownBase
		{
			control.TextAlign = alignment;
		}
		internal static bool HasFileExtension<T0>(T0 path, char keyA, short keyB) where T0 : class
		{
			// The double cast compiles for any class type but throws InvalidCastException at run
			// time unless path is a string.
			bool result = Path.HasExtension((String) (Object) path);
			return result;
		}
		internal static void SetTabIndex<T0>(T0 page, int index, char keyA, short keyB) where T0 : TabPage
		{
			page.TabIndex = index;
		}
	}
	internal sealed class RequestHandler : StreamDecoder
	{
		/// <summary>
		/// The parts are written in field order, Setters then Pipeline, and ReadBody reads them
		/// back in the same order.
		/// </summary>
		internal ControlSetters Setters = new ControlSetters();
		internal StreamDecoder Pipeline = new StreamDecoder();
		public RequestHandler()
		{
			Level = 48;
			Pipeline.SetEnabled(false);
		}
		public override void WriteTo(ByteCursor target)
		{
			ByteCursor cursor = new ByteCursor();
			Setters.WriteTo(cursor);
			Pipeline.WriteTo(cursor);
			// Children go into a scratch cursor first so the whole body can be wrapped as one
			// sequence before it reaches target.
			cursor.BeginSequence();
			target.WriteElement(cursor.BuildEncoded());
		}
		protected internal override int ReadBody(byte[] data, int offset)
		{
			offset = Setters.ReadHeader(data, offset);
			// When Setters is not Pending after its header, reading stops and returns that offset,
			// so Pipeline and the trailer stay unread.
			if (!((StreamDecoder) Setters).Pending)
			{
				return offset;
			}
			offset = Pipeline.ReadHeader(data, offset);
			if (!Pipeline.Pending)
			{
				return offset;
			}
			// CopyStatus runs only after both headers report Pending, just before the trailer is
			// consumed.
			Pipeline.CopyStatus();
			offset = ReadTrailer(data, offset);
			return offset;
		}
		static RequestHandler()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
	}
	internal sealed class GridRowWriter : ProtocolHandlerBase
	{
		public GridRowWriter()
		{
			Level = 49;
		}
		public override void WriteTo(ByteCursor target)
		{
			ByteCursor cursor = new ByteCursor();
			// Zero items still produce a tagged block with an empty body.
			for (int index = 0; index < Items.ႳႠ(); index++)
			{
				// One item of the wrong type aborts the whole write with code 222, and nothing
				// reaches target.
				if (!(Items.ႳႥ(index) is StreamDecoder))
				{
					throw new CodedException(222, LoginInfo.DecodeString(1162234216, 7, 'c'));
				}
				((StreamDecoder) Items.ႳႥ(index)).WriteTo(cursor);
			}
			// The tag comes from Level, set in the constructor: 49 here and 48 in TimeZoneWriter.
			cursor.SetTag(Level);
			target.WriteElement(cursor.BuildEncoded());
		}
		/// <summary>
		/// Reading builds plain StreamDecoder children, so their types match the check in WriteTo.
		/// </summary>
		protected internal override StreamDecoder CreateChild()
		{
			return new StreamDecoder();
		}
		static GridRowWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static void ConfigureAddRows<T0>(T0 grid, bool allow, int keyA, char keyB) where T0 : DataGridView
		{
			grid.AllowUserToAddRows = allow;
		}
	}
	internal sealed class ColorRowWriter : ProtocolHandlerBase
	{
		public ColorRowWriter()
		{
			Level = 49;
		}
		public override void WriteTo(ByteCursor target)
		{
			ByteCursor cursor = new ByteCursor();
			for (int index = 0; index < Items.ႳႠ(); index++)
			{
				if (!(Items.ႳႥ(index) is ChannelHandler))
				{
					throw new CodedException(222, LoginInfo.DecodeString(1162234222, 1, 'û'));
				}
				((ChannelHandler) Items.ႳႥ(index)).WriteTo(cursor);
			}
			cursor.SetTag(Level);
			target.WriteElement(cursor.BuildEncoded());
		}
		protected internal override StreamDecoder CreateChild()
		{
			// Reading builds ChannelHandler children, which keeps them acceptable to WriteTo.
			return new ChannelHandler();
		}
		static ColorRowWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static Color GetWindowColor(int keyA, char keyB)
		{
			return SystemColors.Window;
		}
		internal static DataGridViewRow GetRow<T0>(T0 rows, int index, short keyA, short keyB) where T0 : DataGridViewRowCollection
		{
			// A bad index throws the collection's ArgumentOutOfRangeException.
			return rows[index];
		}
	}
	internal sealed class ReadOnlyWriter : ProtocolHandlerBase
	{
		public ReadOnlyWriter()
		{
			Level = 49;
		}
		public override void WriteTo(ByteCursor target)
		{
			ByteCursor cursor = new ByteCursor();
			for (int index = 0; index < Items.ႳႠ(); index++)
			{
				if (!(Items.ႳႥ(index) is RequestHandler))
				{
					throw new CodedException(222, LoginInfo.DecodeString(1162234170, 6, 'L'));
				}
				((RequestHandler) Items.ႳႥ(index)).WriteTo(cursor);
			}
			cursor.SetTag(Level);
			target.WriteElement(cursor.BuildEncoded());
		}
		protected internal override StreamDecoder CreateChild()
		{
			// Each element is a full RequestHandler, carrying both of its parts.
			return new RequestHandler();
		}
		static ReadOnlyWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static bool IsWritable<T0>(T0 stream, int keyA, int keyB) where T0 : Stream
		{
			return stream.CanWrite;
		}
		internal static void SetReadOnly<T0>(T0 grid, bool readOnly, char keyA, char keyB) where T0 : DataGridView
		{
			grid.ReadOnly = readOnly;
		}
	}
	internal sealed class TimeZoneWriter : ProtocolHandlerBase
	{
		public TimeZoneWriter()
		{
			Level = 48;
		}
		public override void WriteTo(ByteCursor target)
		{
			ByteCursor cursor = new ByteCursor();
			for (int index = 0; index < Items.ႳႠ(); index++)
			{
				if (!(Items.ႳႥ(index) is ReadOnlyWriter))
				{
					throw new CodedException(222, LoginInfo.DecodeString(1162234169, 5, 'Î'));
				}
				((ReadOnlyWriter) Items.ႳႥ(index)).WriteTo(cursor);
			}
			cursor.SetTag(Level);
			target.WriteElement(cursor.BuildEncoded());
		}
		protected internal override StreamDecoder CreateChild()
		{
			// TimeZoneWriter's elements are ReadOnlyWriter lists, which makes this the outer layer
			// of the nesting.
			return new ReadOnlyWriter();
		}
		static TimeZoneWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static bool IsDaylightTime<T0>(T0 zone, DateTime time, short keyA, short keyB) where T0 : TimeZone
		{
			return zone.IsDaylightSavingTime(time);
		}
	}
}
