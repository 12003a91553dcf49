/*
 * Static helpers that each forward to one framework call: uppercasing a char, resetting a hash
 * algorithm, reading a form's window state and removing a range from an ArrayList.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class GeneralHelpers : DisposableBase
	{
		static GeneralHelpers()
		{
			Session.RegisterResourceResolver();
		}

		/// <summary>
		/// char.ToUpper uses the current culture's casing rules, so results can differ between
		/// locales.
		/// </summary>
		internal static char UpperCaseChar(char value, short key1, short key2)
		{
			return char.ToUpper(value);
		}

		internal static void InitializeHash<T0>(T0 hash, char key1, short key2) where T0 : HashAlgorithm
		{
			hash.Initialize();
		}

		internal static FormWindowState GetWindowState<T0>(T0 form, char key1, short key2) where T0 : Form
		{
			return form.WindowState;
		}

		/// <summary>
		/// RemoveRange throws if index or count is negative or if they reach past the end of the
		/// list.
		/// </summary>
		internal static void TrimList<T0>(T0 list, int index, int count, char key1, short key2) where T0 : ArrayList
		{
			list.RemoveRange(index, count);
		}
	}
}
