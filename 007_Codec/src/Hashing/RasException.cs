/*
 * Exception type with two constructors; the message-only one passes a null inner exception to the
 * other.
 */
using System;
using System.Security;

namespace Hashing
{
	internal sealed class RasException : Exception
	{
		public RasException(string message)
			: this(null, message)
		{
		}

		public RasException(Exception innerException, string message)
			: base(message, innerException)
		{
		}

		[SecuritySafeCritical]
		static RasException()
		{
			ControlPropertySetters.HookResourceResolve();
		}
	}
}
