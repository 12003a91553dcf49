/*
 * Releases a monitor lock on a target object through a helper that acts only when its keys XOR to
 * 38.
 */
using System.Threading;

namespace Codec
{
	internal sealed class SyncBlock : ClientChannel
	{
		static SyncBlock()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public SyncBlock()
		{
		}

		internal static void ReleaseLock<T0>(T0 target, int key1, short key2)
		{
			if ((key2 ^ key1) == 38)
			{
				Monitor.Exit((object)target);
			}
		}
	}
}
