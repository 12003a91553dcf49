/*
 * Holds one named setting with a string value and a settings object, and reads that value as text,
 * a boolean, an int or a long. Each parse first lowercases and normalizes the value so that it
 * matches one canonical form. Values that cannot be read raise AppException with code 202, and the
 * message carries both the name and the raw value. Two static helpers act on their argument only
 * when a key and salt combine to an expected result.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Hashing
{
	internal sealed class DataReader
	{
		/// <summary>
		/// Runs once before the class is first used, so the resource hook is in place before any
		/// member executes.
		/// </summary>
		[SecuritySafeCritical]
		static DataReader()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		public bool GetFlag()
		{
			return this.settings.Ⴐ;
		}

		public bool IsMatch(string A_0)
		{
			return Transcoder.EqualsIgnoreCase(this.name, A_0);
		}

		public string GetPrimaryText()
		{
			return this.name;
		}

		public string GetSecondaryText()
		{
			return this.value as string;
		}

		public string ReadSecondaryText()
		{
			return this.value as string;
		}

		public bool TryValidate()
		{
			object obj = RasNative.NormalizeEntryName<string>(TextBuilder.ToLowerText<string>(this.value, '\u0233', 622), '\u01B0', 421);
			// Lowercasing and normalizing first means these comparisons see one canonical
			// spelling; any of these three tokens means true.
			if (MessageDecoder.ValuesEqual<string, string>(obj as string, ErrorMessages.Ⴃ(null, 92632513, 8), 207, 161) || MessageDecoder.ValuesEqual<string, string>(obj as string, StringTable.DecodeString(4, null, 730695297), 607, 561) || MessageDecoder.ValuesEqual<string, string>(obj as string, ExceptionText.Ⴍ(typeof(TeaDecryptTransform), 15L, 2089787629, 6), 514, 620))
			{
				return true;
			}
			// Any of these three tokens means false; every other value falls through to the
			// exception.
			if (MessageDecoder.ValuesEqual<string, string>(obj as string, CbcCipher.DecodeString(1, ',', 1103843627), 27, 117) || MessageDecoder.ValuesEqual<string, string>(obj as string, ArgumentHelper.Ⴄ(null, 1, 1027069383), 598, 568) || MessageDecoder.ValuesEqual<string, string>(obj as string, NativeHandle.DecodeString(1883258596, null, 1), 976, 958))
			{
				return false;
			}
			int num = 202;
			throw new AppException(num, string.Concat(new string[]
			{
				ErrorMessages.Ⴃ(null, 92632535, 2),
				this.name,
				ByteStringFactory.Ⴗ(null, 2, null, 755722581),
				this.value,
				AlgorithmInitializer.Ⴍ(1728600536, typeof(CryptoStage), null, 3)
			}));
		}

		public int ParseCount()
		{
			object obj = RasNative.NormalizeEntryName<string>(TextBuilder.ToLowerText<string>(this.value, '\u00B9', 228), '\u02BE', 683);
			try
			{
				// Text starting with this prefix has its first two characters dropped and the rest
				// read as hexadecimal.
				if (StreamWrapper.StartsWithText<string, string>(obj as string, BlobReaderBase.Ⴈ(1284320072, 3, null), 439, '\u01D7'))
				{
					// The cast keeps only the low 32 bits of the 64-bit hex result.
					return (int)Transcoder.ParseHex64(Transcoder.SubstringFrom(obj as string, 2));
				}
				return NativeHandle.ParseInt<string>(obj as string, 389, 496);
			}
			catch (Exception ex)
			{
				int num = 202;
				throw new AppException(num, string.Concat(new string[]
				{
					ByteStringFactory.Ⴗ(null, 8, null, 755722566),
					this.name,
					ByteStringFactory.Ⴗ(null, 5, null, 755722578),
					this.value,
					AlgorithmInitializer.Ⴍ(1728600539, typeof(TypeMarkerA), null, 0)
				}));
			}
		}

		public long ParseTotal()
		{
			object obj = RasNative.NormalizeEntryName<string>(TextBuilder.ToLowerText<string>(this.value, '\u00E4', 185), '\u02B1', 676);
			try
			{
				if (StreamWrapper.StartsWithText<string, string>(obj as string, BlobReaderBase.Ⴈ(1284320075, 0, null), 311, '\u0157'))
				{
					return Transcoder.ParseHex(Transcoder.SubstringFrom(obj as string, 2));
				}
				return ValueConverter.ParseLong<string>(obj as string, 602, 556);
			}
			catch (Exception ex)
			{
				int num = 202;
				throw new AppException(num, string.Concat(new string[]
				{
					ByteStringFactory.Ⴗ(null, 6, null, 755722536),
					this.name,
					ByteStringFactory.Ⴗ(null, 1, null, 755722582),
					this.value,
					AlgorithmInitializer.Ⴍ(1728600531, typeof(nsoftware.Sys.Internal.Public.RasBase), null, 8)
				}));
			}
		}

		[SecuritySafeCritical]
		internal static string GetFullPath<T0>(T0 info, char key, int salt) where T0 : FileSystemInfo
		{
			// FullName is returned only when key XOR salt equals 118, for example key 'v' (118)
			// with salt 0; otherwise the result is null.
			if (((key ^ salt) - 118) != 0)
			{
				return null;
			}
			return info.FullName;
		}

		[SecuritySafeCritical]
		internal static void ResetTextBox<T0>(T0 box, int key, int salt) where T0 : TextBoxBase
		{
			// For example, a salt of 0 with key 66 copies and key 67 clears; any other result does
			// nothing.
			switch ((salt ^ key) - 66)
			{
			case 0:
				box.Copy();
				break;
			case 1:
				box.Clear();
				break;
			}
		}

		private string name;

		private string value;

		private AsnStructure.Config settings;
	}
}
