/*
 * Subclass of dXy whose one constructor passes a numeric code and message straight to the base.
 */
namespace dro150M
{
	internal class CodedError : dXy
	{
		public CodedError(int code, string message) : base(code, message)
		{
		}
	}
}
