/*
 * Extends SocketPacket with static helpers that forward to SymmetricAlgorithm, DateTime.ParseExact
 * and TextBox only when two trailing arguments XOR to a fixed value.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Windows.Forms;
namespace Codec
{
	internal sealed class KeyAndDateHelper : SocketPacket
	{
		public KeyAndDateHelper()
		{
		}
		static KeyAndDateHelper()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		/// <summary>
		/// On a mismatch the helper returns p unchanged, not the key size.
		/// </summary>
		internal static int GetKeySize<T0>(T0 e, int p, int salt) where T0 : SymmetricAlgorithm
		{
			if ((p ^ salt) == 39)
			{
				return e.KeySize;
			}
			return p;
		}
		internal static DateTime ParseDate<T0, T1>(T1 e, string[] p, T0 provider, DateTimeStyles styles, short key, int salt) where T0 : IFormatProvider where T1 : class
		{
			if ((salt ^ key) == 24)
			{
				return DateTime.ParseExact((string)(object)e, p, provider, styles);
			}
			// A mismatch yields DateTime.MinValue, which looks the same as a parsed minimum date.
			return default(DateTime);
		}
		internal static void MaskPassword<T0>(T0 e, char p, char key, int salt) where T0 : TextBox
		{
			if ((key ^ salt) == 29)
			{
				e.PasswordChar = p;
			}
		}
	}
}
