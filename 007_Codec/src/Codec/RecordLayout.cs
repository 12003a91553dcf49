/*
 * Lays out a native struct by adding each field's width to the previous offset. FooterLayout
 * reuses the total as its size.
 */
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class RecordLayout : NativeStructBase {
	internal static int RecordStart;

	internal static int RecordTag;

	internal static int RecordKind;

	internal static int RecordAlign;

	internal static int RecordBody;

	internal static int RecordTotal;

	protected override int Size
	{
		get
		{
			int result = RecordTotal;
			return result;
		}
	}

	static RecordLayout()
	{
		EditUser.EnsureInitialized();
		RecordStart = 0;
		RecordTag = RecordStart + 2;
		RecordKind = RecordTag + 2;
		RecordAlign = RecordKind + 4;
		// Traced through: tag at 2, kind at 4, align at 8, body at 24 and a total of 28 bytes.
		RecordBody = RecordAlign + 16;
		RecordTotal = RecordBody + 4;
	}
}
