using System.ComponentModel;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class SizeSlot : NativeStruct
	{
		internal static int LeftOffset;
		internal static int RightOffset;
		internal static int TrailerOffset;
		internal static int SlotSize;

		protected override int Size
		{
			get
			{
				int size = SizeSlot.SlotSize;
				return size;
			}
		}

		/// <summary>
		/// SlotSize copies SizeTable.TotalSize, so running SizeTable's static constructor first
		/// gives 28 here; all three slot offsets stay at 0.
		/// </summary>
		static SizeSlot()
		{
			SizeSlot.LeftOffset = 0;
			SizeSlot.RightOffset = 0;
			SizeSlot.TrailerOffset = 0;
			SizeSlot.SlotSize = SizeTable.TotalSize;
		}
	}
}
