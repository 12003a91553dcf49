/*
 * Describes the field offsets of a native struct, each field starting where the previous one ends.
 */
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class HeaderLayout : NativeStructBase {
	internal static int HeaderStart;

	internal static int HeaderFlags;

	internal static int HeaderLength;

	internal static int HeaderCrc;

	internal static int TotalLength;

	protected override int Size
	{
		get
		{
			int result = TotalLength;
			return result;
		}
	}

	static HeaderLayout()
	{
		EditUser.EnsureInitialized();
		HeaderStart = 0;
		HeaderFlags = HeaderStart + 2;
		HeaderLength = HeaderFlags + 2;
		// Traced through: flags at 2, length at 4, crc at 8 and a total size of 16 bytes.
		HeaderCrc = HeaderLength + 4;
		TotalLength = HeaderCrc + 8;
	}
}
