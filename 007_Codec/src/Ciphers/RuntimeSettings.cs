/*
 * Holds process-wide constants that subclasses such as ComponentBase inherit: empty arrays,
 * line-ending and whitespace strings and bytes, a charset name with its bytes, and a version
 * string. The static constructor runs module initialization first and then fills the fields in a
 * set order. NewLine needs CarriageReturn and LineFeed to be set first, and CharsetBytes needs
 * CharsetName.
 */
using System;
using System.Text;
using Ciphers;

namespace Ciphers { 
	internal class RuntimeSettings {
		
		public static byte[] EmptyBytes;
		
		
		public static char[] EmptyChars;
		
		
		public static string CarriageReturn;
		
		
		public static string LineFeed;
		
		
		public static string ColonString;
		
		
		public static string NewLine;
		
		
		public static byte[] CarriageReturnBytes;
		
		
		public static byte[] LineFeedBytes;
		
		
		public static byte[] SpaceBytes;
		
		
		public static byte[] TabBytes;
		
		
		public static byte[] CrLfBytes;
		
		
		public static byte[] DoubleNewLineBytes;

		
		public static string CharsetName;
		
		
		public static byte[] CharsetBytes;
		
		
		public static string VersionString;
		
		
		public static string GetCharsetName() {
			IComparable<string> result = AesCipher.GetEnvironmentInfo(611, 'Ⱦ' );
			return result as string;
		}
		

		public static string GetVersionString() {
			string result = string.Concat(KeyContextHolder.GetString(297990634, 7, null), ControlHelper.Format<Version>(AssemblyInfo.GetVersion(128, 234) , 'ơ', 'ǁ'));
			return result;
		}
		
		public static int GetOsMajorVersion() {
			int result = OsVersionProvider.Resolve<OperatingSystem>(BlockTransformBase.GetSource(120, ')'), 684 , 646).Major;
			return result;
		}
		
		[System.Security.SecuritySafeCritical]
		static RuntimeSettings() {
			ModuleInit.Initialize();
			EmptyBytes = new byte[0];
			EmptyChars = new char[0];
			CarriageReturn = ConversionHelper.ToText<object>((object)'\r', 'Ȇ' , 574);
			LineFeed = ConversionHelper.ToText<object>((object)'\n', '\u001A' , 34);
			ColonString = ConversionHelper.ToText<object>((object)':', 'Ϻ' , 962);
			NewLine = ArrayListHelper.Combine<string, string>(CarriageReturn, LineFeed, '͟', '̛');
			// Single-byte ASCII forms: 13 is CR, 10 is LF, 32 is a space and 9 is a tab. The last
			// two arrays are CR LF and CR LF twice.
			CarriageReturnBytes = new byte[1] {13};
			LineFeedBytes = new byte[1] {10};
			SpaceBytes = new byte[1] {32};
			TabBytes = new byte[1] {9};
			CrLfBytes = new byte[2] {13, 10};
			DoubleNewLineBytes = new byte[4] {13, 10, 13, 10};
			// This resolves the name once into the field. GetCharsetName stays public, so any
			// later caller gets a fresh lookup instead of the cached value.
			CharsetName = GetCharsetName();
			CharsetBytes = ControlNames.GetBytes(CharsetName);
			VersionString = GetVersionString();
			// The configuration lookup is made only for its side effect. Any exception it throws
			// is swallowed so that a failure here does not break type initialization.
			try {
				System.Configuration.ConfigurationSettings.GetConfig(MessageFormatter.Format(14, '\u001B', 400652108, 8));
			}
			catch(Exception) {}
		}
	}
}
