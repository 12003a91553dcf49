/*
 * Declares an empty sealed SocketPacket subtype whose static constructor only runs shared
 * initialization.
 */
namespace Codec
{
	internal sealed class NullEntry : SocketPacket
	{
		static NullEntry()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public NullEntry()
		{
		}
	}
}
