using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class FormattingHelpers : PlatformInfo
	{
		/// <summary>
		/// With a mismatched pair the input comes back unrounded, e.g. 2.3 stays 2.3 instead of 3.
		/// </summary>
		internal static double CeilingValue(double value, int key, short check)
		{
			if ((key ^ check) - 18 != 0)
			{
				return value;
			}
			return Math.Ceiling(value);
		}

		/// <summary>
		/// The cast throws InvalidCastException if TText is not a string once the pair XORs to 18.
		/// </summary>
		internal static char[] StringToCharArray<TText>(TText text, int key, short check) where TText : class
		{
			if ((key ^ check) - 18 != 0)
			{
				return null;
			}
			return ((string)(object)text).ToCharArray();
		}

		internal static string FormatDateTime<TFormat>(ref DateTime value, TFormat format, int key, char check) where TFormat : class
		{
			if ((key ^ check) - 22 != 0)
			{
				return null;
			}
			return value.ToString((string)(object)format);
		}

		/// <summary>
		/// DialogResult.None marks the skipped case, when check XOR key is not 75 and no dialog is
		/// shown.
		/// </summary>
		internal static DialogResult ShowFormDialog<TOwner, TForm>(TForm form, TOwner owner, int key, char check) where TOwner : IWin32Window where TForm : Form
		{
			if ((check ^ key) - 75 != 0)
			{
				return DialogResult.None;
			}
			return form.ShowDialog(owner);
		}
	}
}
