/*
 * Stores two strings and a flag; the default constructor passes empty strings and true.
 */
namespace dro150Q
{
	internal class KRK
	{
		private string first;
		private string second;
		private bool flag;
		public KRK() : this("", "", true)
		{
		}
		public KRK(string first, string second, bool flag)
		{
			this.first = first;
			this.second = second;
			this.flag = flag;
		}
	}

}
