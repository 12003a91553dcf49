// The obfuscator's start-up hooks that the Codec classes call from their static constructors and that
// nothing defines. They run no code of their own here: each is an empty method.
namespace nsoftware.ZenviRio
{
	partial class EditUser
	{
		internal static void EnsureInitialized()
		{
		}
	}
}

namespace Codec
{
	internal static class StaticInitializer
	{
		internal static void Initialize()
		{
		}
	}

	internal static class ResourceDecoder
	{
		internal static void RegisterResourceResolver()
		{
		}
	}

	internal static class Bootstrap
	{
		internal static void Initialize()
		{
		}
	}
}
