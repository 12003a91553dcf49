/*
 * Keeps string settings in a static map of named sections, each mapping keys to values, plus one
 * map per instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
namespace SettingsSupport
{
	internal partial class SettingsCache
	{
		private static Dictionary<string, Dictionary<string, string>> sections;
		private Dictionary<string, string> values = new Dictionary<string, string>();
		/// <summary>
		/// Private, so only code within this class can create instances.
		/// </summary>
		private SettingsCache()
		{
		}
	}
}
