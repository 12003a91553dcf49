/*
 * Adds to GridSerializer a helper that removes a grid row only when salt XOR key equals 120; any
 * other pair leaves the rows untouched.
 */
using System.Windows.Forms;
namespace Codec
{
	internal sealed class GridRowRemover : GridSerializer
	{
		public GridRowRemover()
		{
		}

		static GridRowRemover()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		internal static void RemoveRowAt<T0>(T0 e, int p, short key, short salt) where T0 : DataGridViewRowCollection
		{
			if ((salt ^ key) == 120)
			{
				e.RemoveAt(p);
			}
		}

		internal sealed class KeyBuffer
		{
			internal uint[] Words;

			internal KeyBuffer()
			{
			}
		}
	}
}
