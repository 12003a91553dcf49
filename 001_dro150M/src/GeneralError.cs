/*
 * Subclass of dXy whose three constructors forward to the base: code 0 alone, a code plus a
 * message, or a message alone.
 */
namespace dro150M
{
	internal class GeneralError : dXy
	{
		public GeneralError() : base(0)
		{
		}

		public GeneralError(int code, string message) : base(code, message)
		{
		}

		public GeneralError(string message) : base(message)
		{
		}
	}
}
