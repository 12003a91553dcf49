using System.ComponentModel;

namespace Ciphers
{
	/// <summary>
	/// Offsets are laid out in a static constructor, so each field depends on the one assigned
	/// before it; reordering the assignments changes every later offset.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class SizeTable : NativeStruct
	{
		internal static int BaseOffset;
		internal static int ShortOffset;
		internal static int PointerOffset;
		internal static int IntOffset;
		internal static int BlockOffset;
		internal static int TotalSize;

		protected override int Size
		{
			get
			{
				int size = SizeTable.TotalSize;
				return size;
			}
		}

		static SizeTable()
		{
			SizeTable.BaseOffset = 0;
			SizeTable.ShortOffset = SizeTable.BaseOffset + 2;
			SizeTable.PointerOffset = SizeTable.ShortOffset + 2;
			SizeTable.IntOffset = SizeTable.PointerOffset + 4;
			// IntOffset is 8 and the block starts 16 bytes later at 24, giving a total size of 28.
			SizeTable.BlockOffset = SizeTable.IntOffset + 16;
			SizeTable.TotalSize = SizeTable.BlockOffset + 4;
		}
	}
}
