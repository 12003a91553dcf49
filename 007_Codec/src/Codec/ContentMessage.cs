/*
 * Holds a text string, a byte payload in the inherited Data field and a ready flag, with accessors
 * and a shallow clone. It also carries static helpers that concatenate two strings, look up an
 * encoding by name and export DSA key parameters.
 */
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Codec
{
	internal sealed class ContentMessage : MessageBase
	{
		private string text;

		private BlockDecryptor.ReadyState state;

		/// <summary>
		/// Fields first get defaults (a string from ErrorMessages.Decode, an empty array, false),
		/// and then all three are overwritten by the arguments. The stored values are therefore
		/// exactly the ones passed in.
		/// </summary>
		public ContentMessage(string content, byte[] bytes, bool ready)
		{
			state = new BlockDecryptor.ReadyState();
			text = ErrorMessages.Decode('Ó', 8, 2043365933, 2);
			Data = new byte[0];
			bool initial = false;
			state.IsReady = initial;
			text = content;
			Data = bytes;
			state.IsReady = ready;
		}

		public string GetText()
		{
			object obj = text;
			return (string)obj;
		}

		public byte[] GetBytes()
		{
			object obj = Data;
			return (byte[])obj;
		}

		public bool GetFlag()
		{
			return state.IsReady;
		}

		public void SetBytes(byte[] bytes)
		{
			Data = ByteEncoder.CopyBytes(bytes);
		}

		/// <summary>
		/// The clone is shallow, so it shares the Data array with the original: an in-place byte
		/// change shows in both. SetBytes replaces the reference only on the instance it is called
		/// on.
		/// </summary>
		public override object Clone()
		{
			object result = MemberwiseClone();
			return result;
		}

		[SecuritySafeCritical]
		static ContentMessage()
		{
			ResourceDecoder.RegisterResourceResolver();
		}

		[SecuritySafeCritical]
		internal static string CombinePaths<T0, T1>(T1 first, T0 second, short keyA, char keyB) where T0 : class where T1 : class
		{
			string result = string.Concat((string)(object)first, (string)(object)second);
			return result;
		}

		[SecuritySafeCritical]
		internal static Encoding GetEncodingByName<T0>(T0 name, char keyA, char keyB) where T0 : class
		{
			object encoding = Encoding.GetEncoding((string)(object)name);
			return (Encoding)encoding;
		}

		[SecuritySafeCritical]
		internal static DSAParameters ExportKeyParameters<T0>(T0 algorithm, bool includePrivate, short keyA, int keyB) where T0 : DSA
		{
			DSAParameters result = algorithm.ExportParameters(includePrivate);
			return result;
		}
	}
}
