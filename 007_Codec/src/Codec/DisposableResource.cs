/*
 * A finalizer calls the virtual Dispose, which does nothing here. The static constructor records
 * whether the OS platform is anything other than Win32NT.
 */
using System;
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal class DisposableResource : IDisposable {
	protected static bool IsNotWinNt;

	~DisposableResource()
	{
		Dispose();
	}

	public virtual void Dispose()
	{
	}

	static DisposableResource()
	{
		EditUser.EnsureInitialized();
		IsNotWinNt = !(SystemInfo.GetOperatingSystem(385, 'Ɨ').Platform == PlatformID.Win32NT);
	}
}
