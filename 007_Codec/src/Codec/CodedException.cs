/*
 * Defines an exception that keeps an integer code beside its message and inner exception.
 * Constructors given only an inner exception take the code and message from it, so codes carry up
 * through wrapped exceptions.
 */
using System;
using System.Windows.Forms;

namespace Codec
{
	// 
	//  Base class for exceptions that carry an error code. 
	// 
	internal class CodedException : System.Exception
	{
		/// <summary>
		/// Stays 0 when built from a message alone.
		/// </summary>
		private int code = 0;

		public CodedException(System.Exception e, int code, string message) : base(message, e)
		{
			this.code = code;
		}

		public CodedException(int code, string message) : this(null, code, message)
		{
		}

		public CodedException(string message) : this(0, message)
		{
		}

		public CodedException(System.Exception e, string message) : this(e, GetErrorCode(e), message)
		{
		}

		public CodedException(System.Exception e) : this(e, GetErrorMessage(e))
		{
		}

		public virtual int GetCode()
		{
			return code;
		}

		public virtual string GetMessage()
		{
			return ExceptionTextHelper.GetText<System.Exception>(this, 'U', 'F');
		}

		public static string FormatMessage(System.Exception e)
		{
			return ExceptionTextHelper.GetText<System.Exception>(e, 'Ɨ', 'Ƅ');
		}

		private static int GetErrorCode(System.Exception e)
		{
			// A nested CodedException passes on its own code and a SocketException gives its
			// ErrorCode. Any other exception, including null, falls back to 700.
			if (e is CodedException)
				return ((CodedException) e).GetCode();
			else if (e is System.Net.Sockets.SocketException)
				return ((System.Net.Sockets.SocketException) e).ErrorCode;
			else
				return 700;
		}

		// 
		//  Used when initializing the base class, to get a meaningful default 
		//  message for SocketExceptions if needed. 
		// 
		private static string GetErrorMessage(System.Exception e)
		{
			// A CodedException supplies its own formatted text, and any other exception gets a
			// fixed prefix joined to FormatMessage's text.
			if (e is CodedException)
				return ((CodedException) e).GetMessage();
			else
				return CertificateSaveDialog.DecodeString(29, 1902181323, 3) + CodedException.FormatMessage(e);
		}
	}
}
