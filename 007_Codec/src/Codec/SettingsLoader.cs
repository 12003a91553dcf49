/*
 * Holds only a static constructor, which calls EditUser.EnsureInitialized before the type is first
 * used.
 */
using nsoftware.ZenviRio;

using Codec;


namespace Codec
{
internal sealed class SettingsLoader
{
	static SettingsLoader()
	{
		nsoftware.ZenviRio.EditUser.EnsureInitialized();
	}
}
}
