/*
 * Encrypts 8-byte blocks through BlockTransformBase: the constructor expands the key into four
 * words and stores the round count, and EncryptBlocks enciphers the base's current block in place
 * with them, whatever the mode. Small generic helpers for joining strings and styling tabs sit
 * alongside.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using nsoftware.ZenviRio;

namespace Codec
{
	internal sealed class XteaEncryptor3 : BlockTransformBase
	{
		private int rounds;

		private ResponseProcessor.ChecksumBuffer keySchedule;

		internal XteaEncryptor3(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds)
			: base(iv, 8, 8, mode, padding)
		{
			keySchedule = new ResponseProcessor.ChecksumBuffer();
			keySchedule.Checksums = new uint[4];
			this.rounds = 32;
			XteaCore3.ExpandKey(key, keySchedule.Checksums);
			this.rounds = rounds;
			canReuseTransform = true;
			canTransformMultipleBlocks = true;
		}

		protected override void EncryptBlocks()
		{
			XteaCore3.Encipher(block, keySchedule.Checksums, rounds);
		}

		static XteaEncryptor3()
		{
			EditUser.EnsureInitialized();
		}

		internal static string JoinStrings<T0, T1, T2>(T2 first, T1 second, T0 third, char marker1, int marker2) where T0 : class where T1 : class where T2 : class
		{
			// string.Concat treats a null part as empty; a non-string argument makes its cast
			// throw.
			return string.Concat((string)(object)first, (string)(object)second, (string)(object)third);
		}

		internal static void ApplyTabStyle<T0>(T0 page, bool useVisualStyle, short marker1, int marker2) where T0 : TabPage
		{
			page.UseVisualStyleBackColor = useVisualStyle;
		}
	}
}
