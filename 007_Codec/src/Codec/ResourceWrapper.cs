/*
 * Adds nothing to DisposableResource beyond a static constructor calling
 * EditUser.EnsureInitialized.
 */
using nsoftware.ZenviRio;

namespace Codec;

internal class ResourceWrapper : DisposableResource
{
    static ResourceWrapper()
    {
        EditUser.EnsureInitialized();
    }
}
