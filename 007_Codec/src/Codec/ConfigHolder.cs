/*
 * Runs the shared Bootstrap routine once, before ConfigHolder is first used.
 */
using System.Net.Sockets;
namespace Codec
{
	#pragma warning disable 1591

	internal sealed class ConfigHolder
	{
		static ConfigHolder()
		{
			Bootstrap.Ⴗ();
		}
	}
}
