/*
 * Describes a native struct with every field offset at zero. Its size comes from
 * RecordLayout.RecordTotal, so it always matches RecordLayout's 28 bytes.
 */
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class FooterLayout : NativeStructBase {
	internal static int FooterStart;

	internal static int FooterFlags;

	internal static int FooterCount;

	internal static int FooterTotal;

	protected override int Size
	{
		get
		{
			int result = FooterTotal;
			return result;
		}
	}

	static FooterLayout()
	{
		EditUser.EnsureInitialized();
		FooterStart = 0;
		FooterFlags = 0;
		FooterCount = 0;
		FooterTotal = RecordLayout.RecordTotal;
	}
}
