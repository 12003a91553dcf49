/*
 * Produces a 384-bit digest by reusing the 512-bit engine with its own starting state. The output
 * is cut to 48 bytes, so HashFinal emits only the first six state words.
 */
using System;
using System.Security.Cryptography;

namespace Ciphers
{
	internal sealed class Digest384 : Digest512
	{
		public Digest384()
		{
			HashSizeValue = 384;
			try
			{
				GenericInvoker.Ⴄ<HashAlgorithm>(this, 112, '|');
			}
			catch (Exception)
			{
			}
		}

		public override object Clone()
		{
			Digest384 copy = new Digest384();
			CopyStateTo(copy);
			return copy;
		}

		/// <summary>
		/// The base call resets the counters and buffer and writes its own start words. The eight
		/// assignments after it must come later so that they replace those words.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			HashState[0] = 14680500436340154072uL;
			HashState[1] = 7105036623409894663uL;
			HashState[2] = 10473403895298186519uL;
			HashState[3] = 1526699215303891257uL;
			HashState[4] = 7436329637833083697uL;
			HashState[5] = 10282925794625328401uL;
			HashState[6] = 15784041429090275239uL;
			HashState[7] = 5167115440072839076uL;
		}

		[System.Security.SecuritySafeCritical]
		static Digest384()
		{
			ModuleInit.Ⴗ();
		}
	}
}
