/*
 * Describes an operation for closing kept-alive HTTP connections; dR hands its connectionid input
 * to KRE.r.
 */
namespace dro150Q
{
	internal class KRL : SG
	{
		public string xP()
		{
			string result = "<rsb:info desc='Close the alive http connections.'><input name='connectionid' desc='The connection id.' required='true' /></rsb:info>";
			return result;
		}
		public void dR(KQB dataTransfer)
		{
			KRE.r(dataTransfer.Nm("connectionid"));
		}
	}

}
