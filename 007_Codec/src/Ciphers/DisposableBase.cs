/*
 * Base class whose static constructor registers the session resource resolver and records whether
 * the process runs on something other than Windows NT.
 */
using System;
using System.ComponentModel;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class DisposableBase : IDisposable
	{
		~DisposableBase()
		{
			Dispose();
		}
		public virtual void Dispose()
		{
		}
		static DisposableBase()
		{
			Session.RegisterResourceResolver();
			// True on any platform except Win32NT, so derived helpers can branch on it.
			IsNonWindows = Environment.OSVersion.Platform != PlatformID.Win32NT;
		}
		protected static bool IsNonWindows;
	}
}
