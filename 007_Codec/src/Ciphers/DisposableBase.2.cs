using System;
using System.ComponentModel;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class DisposableBase : IDisposable
	{
		protected static bool IsNotWindowsNT;

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Read once per process when the type is first used; every derived class shares the flag.
		/// </summary>
		static DisposableBase()
		{
			DisposableBase.IsNotWindowsNT = Environment.OSVersion.Platform != PlatformID.Win32NT;
		}
	}
}
