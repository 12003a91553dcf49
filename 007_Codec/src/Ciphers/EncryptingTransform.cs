/*
 * Encryption transform that expands the key once at construction and encrypts each 8-byte block in
 * place through CipherCore. Small helpers read process and certificate properties and set a grid
 * column's name.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Ciphers
{
	internal sealed class EncryptingTransform : TransformBase
	{
		private int rounds;

		private KeyContextHolder.RoundContext context;

		internal EncryptingTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int rounds)
			: base(iv, 8, 8, mode, padding)
		{
			context = new KeyContextHolder.RoundContext();
			context.Key = new uint[4];
			this.rounds = 32;
			CipherCore.ExpandKey(key, context.Key);
			this.rounds = rounds;
			// The key words are never changed after construction, which lets the transform report
			// itself reusable.
			canReuseTransform = true;
			canTransformMultipleBlocks = true;
		}

		protected override void EncryptBlock()
		{
			// The block is encrypted in place with the round count given at construction, and
			// unlike DecryptBlock there is no check of the mode.
			CipherCore.EncryptWords(block, context.Key, rounds);
		}

		internal static ProcessStartInfo GetStartInfo<T0>(T0 process, char seedA, short seedB) where T0 : Process
		{
			return process.StartInfo;
		}

		internal static X509ExtensionCollection GetExtensions<T0>(T0 certificate, short seedA, short seedB) where T0 : X509Certificate2
		{
			return certificate.Extensions;
		}

		internal static void SetColumnName<T0, T1>(T0 column, T1 name, char seedA, short seedB) where T0 : DataGridViewColumn where T1 : class
		{
			// name must be a string or null; any other type throws InvalidCastException.
			column.Name = (string)(object)name;
		}
	}
}
