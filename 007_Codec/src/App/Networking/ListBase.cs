#pragma warning disable 1591

namespace App.Networking
{

	/// <summary>
	/// <p>Common state and mode values shared by list item nodes.</p>
	/// </summary>
	internal class ListBase
	{
		
		internal string Text;
		
		internal bool IsEnabled;
		
		/// <summary>
		/// Mode values run from 0 to 6; the request action and mode numbers compared in
		/// ListItemBase use the same range of small integers.
		/// </summary>
		public static int ModeNone = 0;
		
		public static int ModeFirst = 1;
		
		public static int ModeSecond = 2;
		
		public static int ModeThird = 3;
		
		public static int ModeFourth = 4;
		
		public static int ModeFifth = 5;
		
		public static int ModeSixth = 6;
	} // ListBase
} // App.Networking
#pragma warning restore 1591
