/*
 * Sealed ResourceWrapper subclass whose only member is a static constructor calling
 * EditUser.EnsureInitialized.
 */
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class SealedResource : ResourceWrapper {
	static SealedResource()
	{
		EditUser.EnsureInitialized();
	}
}
