/*
 * Returns a host entry's address list and a tool strip's item collection.
 */
using System.Net;
using System.Security;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class HostDataReader
	{
		/// <summary>
		/// Runs ResourceDecoder.RegisterResourceResolver once, before the first use of this class.
		/// </summary>
		[SecuritySafeCritical]
		static HostDataReader()
		{
			ResourceDecoder.RegisterResourceResolver();
		}

		[SecuritySafeCritical]
		internal static IPAddress[] GetAddressList<T0>(T0 entry, int keyA, short keyB) where T0 : IPHostEntry
		{
			object addresses = entry.AddressList;
			return addresses as IPAddress[];
		}

		[SecuritySafeCritical]
		internal static ToolStripItemCollection GetToolStripItems<T0>(T0 strip, int keyA, short keyB) where T0 : ToolStrip
		{
			return strip.Items;
		}
	}
}
