/*
 * Static helper whose single method H takes no input and returns false on every call, since
 * default(bool) is false.
 */
using System.Windows.Forms;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
namespace rqo200N
{
	internal static class pEX
	{
		public static bool H()
		{
			bool result = default(bool);
			return result;
		}
	}
}
