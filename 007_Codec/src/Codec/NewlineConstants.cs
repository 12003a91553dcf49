/*
 * Builds static line-ending, whitespace and header-separator constants, in both string and byte
 * form, plus a version string, all once in the static constructor. Every DataItemBase subclass
 * inherits them. The byte arrays are literals, and the strings come from helper calls. The
 * assignment order matters because some values are built from ones set earlier.
 */
using System;
using System.Configuration;

namespace Codec
{
	internal class NewlineConstants
	{
		public static byte[] EmptyBytes;

		public static char[] EmptyChars;

		public static string CarriageReturn;

		public static string LineFeed;

		public static string Colon;

		public static string CrLf;

		public static byte[] CrBytes;

		public static byte[] LfBytes;

		public static byte[] SpaceBytes;

		public static byte[] TabBytes;

		public static byte[] CrLfBytes;

		public static byte[] DoubleCrLfBytes;

		public static string HeaderSeparator;

		public static byte[] HeaderSeparatorBytes;

		public static string VersionText;

		public static string ReadTextSegment()
		{
			return (string)(object)CipherDecryptor.GetLineSeparator(627, 565);
		}

		public static string BuildVersionText()
		{
			// Joins a text prefix with the formatted assembly version. The static constructor
			// stores the result in VersionText.
			return string.Concat((object)LoginInfo.DecodeString(1162233470, 3, '¶'), (object)TextPacket.FormatVersion<Version>(CharMapper.GetAssemblyVersion(855, '\u0335'), 'ä', 181));
		}

		public static int GetMajorOsVersion()
		{
			// Returns only the Major part of the operating system version.
			return Encoder.GetOsVersion<OperatingSystem>(SystemInfo.GetOperatingSystem(883, '\u0365'), 620, 598).Major;
		}

		static NewlineConstants()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			EmptyBytes = new byte[0];
			EmptyChars = new char[0];
			CarriageReturn = NetworkInterop.ConcatPair<object, object>(StringPool.Get(18, 1902181549, 0), '\r', 'ō', 'Ÿ');
			LineFeed = NetworkInterop.ConcatPair<object, object>(StringPool.Get(15, 1902181548, 1), '\n', 'ŉ', 'ż');
			Colon = NetworkInterop.ConcatPair<object, object>(StringPool.Get(30, 1902181545, 4), ':', 'ɲ', 'ɇ');
			// Needs CarriageReturn and LineFeed, so it must stay after both assignments.
			CrLf = CipherEncryptor2.ConcatStrings<string, string>(CarriageReturn, LineFeed, '\u008C', 'È');
			CrBytes = new byte[1] { 13 };
			LfBytes = new byte[1] { 10 };
			SpaceBytes = new byte[1] { 32 };
			TabBytes = new byte[1] { 9 };
			CrLfBytes = new byte[2] { 13, 10 };
			DoubleCrLfBytes = new byte[4] { 13, 10, 13, 10 };
			HeaderSeparator = ReadTextSegment();
			// Derived from HeaderSeparator, so it must follow the line above.
			HeaderSeparatorBytes = StringOps.GetBytes(HeaderSeparator);
			VersionText = BuildVersionText();
			// The config result is discarded, and any exception is swallowed. A throwing static
			// constructor would leave the type unusable through a TypeInitializationException.
			try
			{
				ConfigurationSettings.GetConfig(StringPool.Get(16, 1902181547, 6));
			}
			catch (Exception)
			{
			}
		}
	}
}
