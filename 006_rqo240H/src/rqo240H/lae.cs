using System.Security.Cryptography;

namespace rqo240H
{
	internal class lae
	{
		// Fields
		public string o = "";

		public string W = "";

		public lVj dii = new lVj();

		public lVn dij = new lVn();

		public lVn dik = new lVn();

		public string j = "";
	}
}
