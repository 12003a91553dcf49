/*
 * Defines a 224-bit variant of the Keccak512Hash base. The constructor sets its output and block
 * sizes and registers each new instance. Three static helpers run a string comparison, a
 * surrogate-pair check or a text-box copy only when two code arguments XOR to a fixed value.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;

namespace Codec
{
	internal sealed class Hash224Algorithm : Keccak512Hash
	{
		public Hash224Algorithm()
		{
			this.HashSizeValue = 224;
			// The block size is 200 minus twice the output in bytes: 224 bits is 28 bytes, and 200
			// - 56 = 144.
			this.BlockSize = 144;
			// Any exception from registration is swallowed, so construction still succeeds.
			try
			{
				CryptoHelper2.Register<HashAlgorithm>(this, 'Ƀ', 568);
				return;
			}
			catch (Exception)
			{
			}
		}

		public override object CreateCopy()
		{
			// The copy's own constructor registers it before this instance's state is copied into
			// it.
			object copy = new Hash224Algorithm();
			this.CopyStateTo(copy as Hash224Algorithm);
			return copy as Hash224Algorithm;
		}

		static Hash224Algorithm()
		{
			StaticInitializer.Initialize();
		}

		internal static bool AreEqual<T0, T1>(T0 first, T1 second, short code1, short code2)
			where T0 : class
			where T1 : class
		{
			// Returns false unless code2 ^ code1 is 78, for example 0 and 78; otherwise both
			// arguments must be strings or the casts throw.
			if (((code2 ^ code1) - 78) != 0)
			{
				return false;
			}
			return ((string)(object)first).Equals((string)(object)second);
		}

		internal static bool IsSurrogatePairAt(char high, char low, short code1, int code2)
		{
			if (((code1 ^ code2) - 102) != 0)
			{
				// When the codes don't match, this returns true without checking the characters.
				return true;
			}
			return char.IsSurrogatePair(high, low);
		}

		internal static void CopyText<T0>(T0 textBox, char code1, short code2)
			where T0 : System.Windows.Forms.TextBoxBase
		{
			// When the codes don't match, the text box is left untouched.
			if (((code2 ^ code1) - 93) == 0)
			{
				textBox.Copy();
			}
		}
	}
}
