/*
 * Returns the executing assembly through a helper that does so only when its two character
 * arguments XOR to 113, and otherwise returns null.
 */
using System.Reflection;

namespace Codec
{
	internal sealed class AssemblyLocator : ClientChannel
	{
		static AssemblyLocator()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public AssemblyLocator()
		{
		}

		internal static Assembly LoadExecutingAssembly(char key1, char key2)
		{
			if ((key1 ^ key2) == 113)
			{
				return Assembly.GetExecutingAssembly();
			}
			return null;
		}
	}
}
