/*
 * Holder of three strings, a lookup table and two text builders, all starting empty.
 */
using System.Security.Cryptography;

namespace rqo240H
{
	internal class lae
	{
		// Fields
		public string o = "";

		public string W = "";

		public LookupTable dii = new LookupTable();

		public TextAppender dij = new TextAppender();

		public TextAppender dik = new TextAppender();

		public string j = "";
	}
}
