// The obfuscator's call forwards and start-up hook that the built Ciphers classes call and that nothing defines: each
// forwards to one framework member; the two trailing key arguments are dummies.
using System;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Ciphers
{
	internal static class ModuleInit
	{
		// The start-up hook of the static constructors: it runs no code of its own here.
		internal static void Initialize()
		{
		}
	}

	internal static class GenericInvoker
	{
		internal static void Invoke<T0>(T0 hash, int key1, char key2) where T0 : HashAlgorithm
		{
			hash.Initialize();
		}

		internal static void Initialize<T0>(T0 hash, int key1, char key2) where T0 : HashAlgorithm
		{
			hash.Initialize();
		}
	}

	internal static class ArrayCopyHelper
	{
		internal static void Copy<T0, T1>(T0 source, int sourceIndex, T1 destination, int destinationIndex, int length, char key1, int key2) where T0 : class where T1 : class
		{
			Array.Copy((Array)(object)source, sourceIndex, (Array)(object)destination, destinationIndex, length);
		}
	}

	// The call forwards of the certificate dialog (CertificateManagerForm).
	internal static class Sha224
	{
		internal static void SetEnabledState<T0>(T0 control, bool value, int key1, int key2) where T0 : Control
		{
			control.Enabled = value;
		}
	}

	internal static class TabPageCollections
	{
		internal static TabControl.TabPageCollection GetTabPages<T0>(T0 tabs, int key1, int key2) where T0 : TabControl
		{
			return tabs.TabPages;
		}
	}

	internal static class ControlBinder
	{
		internal static void Apply<T0, T1>(T1 control, T0 text, int key1, int key2) where T1 : Control
		{
			control.Text = (string)(object)text;
		}
	}

	internal static class ControlTextSetter
	{
		internal static void Apply<T0, T1>(T1 control, T0 text, char key1, int key2) where T1 : Control
		{
			control.Text = (string)(object)text;
		}

		internal static void SetString(Control control, string text, char key1, int key2)
		{
			control.Text = text;
		}
	}

	internal static class ControlActions
	{
		internal static void Ⴀ<T0>(T0 control, int key1, char key2) where T0 : Control
		{
			control.Refresh();
		}

		internal static string Ⴍ<T0, T1, T2>(T0 first, T1 second, T2 third, int key1, int key2)
		{
			return string.Concat(first, second, third);
		}
	}

	internal static class ControlNames
	{
		internal static string ႠႼ(byte[] data)
		{
			return Encoding.GetEncoding(28591).GetString(data);
		}

		internal static string FormatUsage(byte[] data)
		{
			return Encoding.GetEncoding(28591).GetString(data);
		}

		internal static byte[] ႳႠ(string text)
		{
			return Encoding.GetEncoding(28591).GetBytes(text);
		}

		internal static bool ႰႷ(string first, string second)
		{
			return string.Equals(first, second);
		}
	}

	internal static partial class ControlHelper
	{
		internal static string GetText(Control control, int key1, int key2)
		{
			return control.Text;
		}
	}

	internal static partial class AesCipher
	{
		internal static string GetEnvironmentInfo(int key1, char key2)
		{
			return Environment.UserDomainName;
		}

		internal static int ComputeHash<T0>(string text, int key1, int key2)
		{
			return text.Length;
		}
	}

	internal static partial class ErrorMessages
	{
		internal static string Ⴅ(char key1, int key2)
		{
			return Environment.UserName;
		}
	}

	internal static class FormatHelper
	{
		internal static DateTime ParseDate<T0, T1, T2>(T1 text, T2 format, T0 provider, int key1, int key2) where T0 : IFormatProvider
		{
			return DateTime.ParseExact((string)(object)text, (string)(object)format, provider);
		}
	}

	internal static class CertificateUtilities
	{
		internal static string FormatDate(ref DateTime date, int key1, int key2)
		{
			return date.ToString();
		}
	}

	internal static class FileLocator
	{
		internal static IFormatProvider GetCulture(int key1, int key2)
		{
			return CultureInfo.InvariantCulture;
		}
	}

	internal static class ExceptionFormatter
	{
		internal static string Format(Exception error, char key1, char key2)
		{
			return error.Message;
		}
	}

	internal static class DecryptorTransform
	{
		internal static bool GetChecked(CheckBox box, int key1, int key2)
		{
			return box.Checked;
		}
	}
}

namespace nsoftware.core
{
	internal static partial class GenCertDlg
	{
		internal static void ApplyInputState(System.Windows.Forms.TextBox box, bool enabled, char key1, char key2)
		{
			box.Enabled = enabled;
		}
	}
}
