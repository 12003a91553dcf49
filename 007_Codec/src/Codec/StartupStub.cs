/*
 * Holds no members; its static constructor only calls EditUser.EnsureInitialized.
 */
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class StartupStub {
	static StartupStub()
	{
		EditUser.EnsureInitialized();
	}
}
