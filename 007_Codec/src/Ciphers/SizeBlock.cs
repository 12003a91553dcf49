using System.ComponentModel;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class SizeBlock : NativeStruct
	{
		internal static int StartOffset;
		internal static int HeaderOffset;
		internal static int PayloadOffset;
		internal static int FooterOffset;
		internal static int BodyOffset;
		internal static int TailOffset;
		internal static int CheckOffset;
		internal static int ChecksumOffset;
		internal static int ByteCount;

		protected override int Size
		{
			get
			{
				int size = SizeBlock.ByteCount;
				return size;
			}
		}

		/// <summary>
		/// Each offset adds the width of the field before it, starting after a SizeSlot-sized slot.
		/// </summary>
		static SizeBlock()
		{
			SizeBlock.StartOffset = 0;
			SizeBlock.HeaderOffset = SizeBlock.StartOffset + SizeSlot.SlotSize;
			SizeBlock.PayloadOffset = SizeBlock.HeaderOffset + 4;
			SizeBlock.FooterOffset = SizeBlock.PayloadOffset + 8;
			SizeBlock.BodyOffset = SizeBlock.FooterOffset + 32;
			SizeBlock.TailOffset = SizeBlock.BodyOffset + 4;
			SizeBlock.CheckOffset = SizeBlock.TailOffset + 4;
			SizeBlock.ChecksumOffset = SizeBlock.CheckOffset + 2;
			// With SlotSize 28 the offsets run 28, 32, 40, 72, 76, 80, 82, and ByteCount is 86.
			SizeBlock.ByteCount = SizeBlock.ChecksumOffset + 4;
		}
	}
}
