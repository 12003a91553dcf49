/*
 * Sets an up-down control's text alignment only when two codes match, and registers a resource
 * resolver when the type is first used.
 */
#pragma warning disable 1587

using System.Windows.Forms;


namespace Ciphers {
	internal sealed class UpDownAlignment : ColorOption {
		internal static void SetTextAlign<T0> (T0 e, HorizontalAlignment p, short @as, int by) where T0: UpDownBase
		{
			// The codes match when they XOR to 23; for example, by 20 and as 3 give 23.
			if ((by ^ @as) - 23 == 0)
				e.TextAlign = p;
		}


		/// <summary>
		/// Default Constructor
		/// </summary>
		public UpDownAlignment()
		{

		}

		static UpDownAlignment()
		{
			Session.RegisterResourceResolver();
		}
	}
}
