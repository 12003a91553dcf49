/*
 * Builds static text and byte constants used by every message type: empty arrays, CR, LF and colon
 * strings, CR/LF byte sequences, a line break as text and as bytes, and a version string. The
 * static constructor assigns them in dependency order: CrLf needs CarriageReturn and LineFeed, and
 * LineBreakBytes needs LineBreakText. It ends by reading a configuration section.
 */
using System;
using System.Configuration;
using System.Security;

namespace Codec
{
	internal class PlatformInfo
	{
		public static byte[] EmptyBytes;

		public static char[] EmptyChars;

		public static string CarriageReturn;

		public static string LineFeed;

		public static string HeaderSeparator;

		public static string CrLf;

		public static byte[] CarriageReturnBytes;

		public static byte[] LineFeedBytes;

		public static byte[] SpaceBytes;

		public static byte[] TabBytes;

		public static byte[] CrLfBytes;

		public static byte[] DoubleCrLfBytes;

		public static string LineBreakText;

		public static byte[] LineBreakBytes;

		public static string VersionText;

		public static string GetLineBreakText()
		{
			object obj = StringConverter.GetEnvironmentInfo(929, 'Ϻ');
			return (string)obj;
		}

		public static string GetVersionText()
		{
			// Joins a string from ResourceLookup with the version returned by
			// ValueHolder.GetRuntimeVersion, formatted by TeaAlgorithm.FormatVersion.
			object obj = string.Concat(
				(object)ResourceLookup.GetString(1476010648, null, 3),
				(object)TeaAlgorithm.FormatVersion<Version>(ValueHolder.GetRuntimeVersion(470, 510), 796, '̌'));
			return (string)obj;
		}

		public static int GetMajorVersion()
		{
			// Major is taken from the Version of the OperatingSystem that
			// ChunkEncoder.GetOperatingSystem returns.
			int result = ValueHolder.GetVersion<OperatingSystem>(ChunkEncoder.GetOperatingSystem(702, 651), 'ȗ', 523).Major;
			return result;
		}

		[SecuritySafeCritical]
		static PlatformInfo()
		{
			// Called before any field is set, so it comes ahead of the resource lookup in
			// GetVersionText and the decode call below.
			ResourceDecoder.RegisterResourceResolver();
			EmptyBytes = new byte[0];
			EmptyChars = new char[0];
			CarriageReturn = ChunkWriter.CharToString<object>('\r', 'ϯ', 'Ϲ');
			LineFeed = ChunkWriter.CharToString<object>('\n', 'ş', 'ŉ');
			HeaderSeparator = ChunkWriter.CharToString<object>(':', 'ƹ', 'Ư');
			// This must follow the two assignments above. A field not yet assigned is still null
			// and concatenates as empty, so string.Concat(null, "\n") would leave CrLf as "\n".
			CrLf = ContentMessage.CombinePaths<string, string>(CarriageReturn, LineFeed, 388, 'ƣ');
			CarriageReturnBytes = new byte[] { 13 };
			LineFeedBytes = new byte[] { 10 };
			SpaceBytes = new byte[] { 32 };
			TabBytes = new byte[] { 9 };
			CrLfBytes = new byte[] { 13, 10 };
			DoubleCrLfBytes = new byte[]
			{
				13,
				10,
				13,
				10
			};
			LineBreakText = GetLineBreakText();
			LineBreakBytes = ByteEncoder.ToBytes(LineBreakText);
			VersionText = GetVersionText();
			// Any exception from reading the section is swallowed. If one escaped, the type
			// initializer would fail, and every later use of PlatformInfo would throw
			// TypeInitializationException.
			try
			{
				ConfigurationSettings.GetConfig(ErrorMessages.Decode('À', 1, 2043365927, 8));
			}
			catch (Exception)
			{
			}
		}
	}
}
