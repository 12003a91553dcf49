using System;
using System.Text;

namespace App.QuickBooks.CreditCardCredit
{
	/// <summary>
	/// The text/byte conversions of the certificate selector. Store names, paths and key text travel as
	/// Latin-1 bytes, the form Certificate keeps them in, so each text comes back unchanged.
	/// </summary>
	internal static class CertificateHelper
	{
		private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

		/// <summary>Bytes as text; null gives "".</summary>
		internal static string ToText(byte[] data)
		{
			return data == null ? "" : Latin1.GetString(data);
		}

		/// <summary>Text as bytes.</summary>
		internal static byte[] ToBytes(string text)
		{
			return Latin1.GetBytes(text);
		}

		/// <summary>A store name as bytes; null stays null.</summary>
		internal static byte[] StoreNameToBytes(string text)
		{
			return text == null ? null : Latin1.GetBytes(text);
		}

		/// <summary>Two distinguished names are the same, ignoring case.</summary>
		internal static bool SameDistinguishedName(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
