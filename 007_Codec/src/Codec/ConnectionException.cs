/*
 * A CodedException subtype thrown when a key import fails.
 */
using System.Windows.Forms;


namespace Codec
{
	internal sealed class ConnectionException : CodedException
	{
		public ConnectionException(int code, string message) : base(code, message)
		{
		}
	}
}
