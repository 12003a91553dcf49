/*
 * Holds a fixed set of settings set only by field initializers, since the constructor is empty.
 * Strings start empty except version "1.0" and the two authorization messages. Both flags start
 * false, the counters start at 0, index starts at -1 and expiresIn at 3600, and each instance
 * creates its own two KhA collections.
 */
namespace dro150Q
{
	internal class KGf
	{
		private string setting1 = "";
		private string setting2 = "";
		private string setting3 = "";
		private string setting4 = "";
		private string version = "1.0";
		private string setting5 = "";
		private string setting6 = "";
		private string setting7 = "";
		private string setting8 = "";
		private string setting9 = "";
		private bool flag1 = false;
		private string setting10 = "";
		private string setting11 = "";
		private string setting12 = "";
		private string setting13 = "";
		private int count1 = 0;
		private string setting14 = "";
		private string setting15 = "";
		private string setting16 = "";
		private string setting17 = "";
		private int expiresIn = 3600;
		private int count2 = 0;
		private string setting18 = "";
		private string setting19 = "";
		private KhA parameters = new KhA();
		private KhA otherParameters = new KhA();
		private string setting20 = "";
		private string successMessage = "OAuth Get Authorization Successful!";
		private string failureMessage = "OAuth Get Authorization Failed!";
		private string setting21 = "";
		private string setting22 = "";
		private string setting23 = "";
		private string setting24 = "";
		private int index = -1;
		private string setting25 = "";
		private bool flag2 = false;
		private string setting26 = "";
		public KGf()
		{
		}
	}

}
