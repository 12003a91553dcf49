/*
 * IsActive returns false on every call; its result is fixed.
 */
using System.Data.SqlTypes;
using System.IO.Compression;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace rqo220j
{
	internal static class RuntimeGuard
	{
		public static bool IsActive()
		{
			bool result = false;
			return result;
		}
	}
}
