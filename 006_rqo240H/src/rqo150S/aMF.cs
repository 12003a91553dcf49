/*
 * Keeps per-instance string entries alongside a static table that all instances share.
 */
namespace rqo150S
{
	internal partial class aMF
	{
		/// <summary>
		/// Private, so only this partial class can create instances, each with its own empty
		/// entries.
		/// </summary>
		private aMF()
		{
			entries = new aFB<string, string>();
		}

		private static aFB<string, aFB<string, string>> sharedTables;

		private aFB<string, string> entries;
	}
}
