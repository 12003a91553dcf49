namespace Ciphers
{
	/// <summary>
	/// Adds no members; FormattingHelpers derives from it and so inherits the shared platform flag
	/// and the empty Dispose.
	/// </summary>
	internal class PlatformInfo : DisposableBase
	{
	}
}
