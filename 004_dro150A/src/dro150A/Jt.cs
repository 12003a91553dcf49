/*
 * Part of a class holding one static nested map and per-instance string pairs.
 */
using System.Security.Cryptography;
using EvdeFen.ODBCm;

namespace dro150A
{
	internal partial class Jt
	{
		static LfR<string, LfR<string, string>> sharedMaps;

		LfR<string, string> values = new LfR<string, string>();

		/// <summary>
		/// Being private, only the class's own code can create instances.
		/// </summary>
		Jt()
		{
		}
	}
}
