/*
 * Describes an 86-byte native struct whose first field spans FooterLayout.FooterTotal bytes.
 * Changing RecordLayout therefore shifts every later trailer offset.
 */
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class TrailerLayout : NativeStructBase {
	internal static int TrailerStart;

	internal static int TrailerLength;

	internal static int TrailerAnchor;

	internal static int TrailerPad;

	internal static int TrailerNext;

	internal static int TrailerFlags;

	internal static int TrailerMark;

	internal static int TrailerSeal;

	internal static int TrailerTotal;

	protected override int Size
	{
		get
		{
			int result = TrailerTotal;
			return result;
		}
	}

	public TrailerLayout()
	{
	}

	static TrailerLayout()
	{
		EditUser.EnsureInitialized();
		TrailerStart = 0;
		// With FooterTotal at 28: length at 28, anchor at 32, pad at 40, next at 72, flags at 76,
		// mark at 80, seal at 82 and a total of 86.
		TrailerLength = TrailerStart + FooterLayout.FooterTotal;
		TrailerAnchor = TrailerLength + 4;
		TrailerPad = TrailerAnchor + 8;
		TrailerNext = TrailerPad + 32;
		TrailerFlags = TrailerNext + 4;
		TrailerMark = TrailerFlags + 4;
		TrailerSeal = TrailerMark + 2;
		TrailerTotal = TrailerSeal + 4;
	}
}
