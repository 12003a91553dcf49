/*
 * Holds a raw string value with a ProtocolException.EntryInfo entry and reads that value as a flag
 * or a number. CheckAccess, ReadLength and ReadSize each first pass the value through
 * CipherConfigurator.ToLower and then XteaDecryptor2.TrimText, and each reports failure as
 * CodedException 202, whose message joins entry.name and the raw value. The two static helpers act
 * only when their last two arguments, XORed together, give a fixed number.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;

namespace Codec
{
internal sealed class ProtectedValue
{
	/// <summary>
	/// Raw text as supplied; GetRawValue and GetRawString both return it unchanged.
	/// </summary>
	private string value;
	private ProtocolException.EntryInfo entry;
	public bool IsActive()
	{
		bool e = entry.isEnabled;
		return e;
	}
	public bool MatchesValue(string e)
	{
		bool p;
		// Compares the argument with entry.name through ByteCopier.EqualsIgnoreCase, not with the
		// value field.
		p = ByteCopier.EqualsIgnoreCase(entry.name, e);
		return p;
	}
	public string GetConfiguredValue()
	{
		object e = entry.name;
		return e as string;
	}
	public string GetRawValue()
	{
		object e = value;
		return e as string;
	}
	public string GetRawString()
	{
		object e;
		e = value;
		return (e as string);
	}
	public bool CheckAccess()
	{
		string e = XteaDecryptor2.TrimText<string>(CipherConfigurator.ToLower<string>(value, 983, 985), 'ϝ', 939);
		// The first three strings map to true and the next three to false; any other text falls
		// through to the exception below.
		if (nsoftware.core.AboutBox.AreEqual<string, string>(e, StringTables.DecodeString(12L, 1978554327, 1, 1), 'B', 72)
			|| nsoftware.core.AboutBox.AreEqual<string, string>(e, LoginInfo.DecodeString(1162233767, 7, '°'), '̚', 784)
			|| nsoftware.core.AboutBox.AreEqual<string, string>(e, CertificateTransform.DecodeString(699239388, null, 11, 8), '\u0096', 156))
		{
			return true;
		}
		if (nsoftware.core.AboutBox.AreEqual<string, string>(e, CertificateSaveDialog.DecodeString(17, 1902180681, 2), 'ʽ', 695)
			|| nsoftware.core.AboutBox.AreEqual<string, string>(e, StringDecoder.DecryptString(null, 5, 1527742203), '{', 113)
			|| nsoftware.core.AboutBox.AreEqual<string, string>(e, EnumHelper.DecodeString(null, 1536491772, null, 1), '\u0096', 156))
		{
			return false;
		}
		// The message puts entry.name and the raw value between fixed strings; ReadLength and
		// ReadSize build the same shape with code 202.
		string[] _array0 = new string[5];
		_array0[0] = CertificateTransform.DecodeString(699239372, null, 9, 1);
		_array0[1] = entry.name;
		_array0[2] = CertificateTransform.DecodeString(699239400, null, 27, 5);
		_array0[3] = value;
		_array0[4] = NativeStrings.DecodeString(8, 818730318, typeof(NativeCallbacks.Callback));
		throw new CodedException(202, string.Concat(_array0));
	}
	public int ReadLength()
	{
		string e;
		e = XteaDecryptor2.TrimText<string>(CipherConfigurator.ToLower<string>(value, 294, 296), '@', 54);
		try
		{
			// Without the prefix the text is parsed as an int; with it, the first two characters
			// are skipped and the rest is read as hex.
			bool _bool = !CipherConfigurator.StartsWith<string, string>(e, ErrorText.DecodeString(null, 0, '\u001E', 1841367885), 186, '°');
			if (_bool)
			{
				return ValueConverter.ParseInt<string>(e, 471, 'Ǥ');
			}
			return (int)ByteCopier.ParseHex(ByteCopier.Substring(e, 2));
		}
		catch (Exception)
		{
			// Any exception raised while checking the prefix or parsing is replaced by
			// CodedException 202 naming the entry and value.
			string[] _array0 = new string[5];
			_array0[0] = ErrorFormatter.DecodeString(null, 915544159, 2);
			_array0[1] = entry.name;
			_array0[2] = CertificateTransform.DecodeString(699239406, null, 5, 3);
			_array0[3] = value;
			_array0[4] = NativeStrings.DecodeString(6, 818730304, typeof(ForwardingNode));
			throw new CodedException(202, string.Concat(_array0));
		}
	}
	public long ReadSize()
	{
		string e = XteaDecryptor2.TrimText<string>(CipherConfigurator.ToLower<string>(value, 617, 615), '^', 40);
		try
		{
			bool _bool = !CipherConfigurator.StartsWith<string, string>(e, ErrorText.DecodeString(null, 4, 'Æ', 1841367881), 237, 'ç');
			if (_bool)
			{
				// Same prefix rule as ReadLength, but both branches produce a long.
				return TextBoxStateReader.ParseLong<string>(e, 703, '˪');
			}
			return ByteCopier.ParseHexLong(ByteCopier.Substring(e, 2));
		}
		catch (Exception)
		{
			string[] _array0 = new string[5];
			_array0[0] = ErrorFormatter.DecodeString(null, 915544188, 1);
			_array0[1] = entry.name;
			_array0[2] = CertificateTransform.DecodeString(699239404, null, 26, 1);
			_array0[3] = value;
			_array0[4] = NativeStrings.DecodeString(8, 818730318, typeof(StreamDecoder));
			throw new CodedException(202, string.Concat(_array0));
		}
	}
	static ProtectedValue()
	{
		// The static constructor runs once before the class is first used, so EnsureInitialized is
		// called before any member here.
		nsoftware.ZenviRio.EditUser.EnsureInitialized();
	}
	internal static ICryptoTransform CreateDecryptor<T0>(T0 algorithm, byte[] key, byte[] iv, short check, char salt) where T0 : SymmetricAlgorithm
	{
		// Returns null unless salt XOR check equals 21; for example check 0 with salt 21 gives 21
		// - 21 = 0, and the decryptor is built from key and iv.
		if (((salt ^ check) - 21) != 0)
		{
			return null;
		}
		return algorithm.CreateDecryptor(key, iv);
	}
	internal static Color PickColor(int code, char salt)
	{
		// Only when salt XOR code equals 118, as with code 0 and salt 118, is WindowText returned;
		// otherwise default(Color) comes back.
		if (((salt ^ code) - 118) != 0)
		{
			return default(Color);
		}
		return SystemColors.WindowText;
	}
}
}
