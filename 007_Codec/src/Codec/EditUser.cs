/*
 * Defines a 128-bit block cipher algorithm with 128 to 256 bit keys, plus the encrypting and
 * decrypting transforms its factory methods build, and a class that runs three keyed stages over
 * one 8-byte block. The factories pass in the current mode and padding, and each transform fills a
 * 40-word round-key array and a 1024-word table through KeySetup before any block is processed.
 * Every class's static constructor calls EnsureInitialized before the type is first used. The
 * generic helpers each forward one call to a framework member.
 */
using System;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
	internal class BlockCipherAlgorithm : SymmetricBase2
	{
		public BlockCipherAlgorithm()
		{
			// Keys may be 128 to 256 bits in 8-bit steps, so 128, 136 and so on up to 256; blocks
			// are fixed at 128 bits.
			base.LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 8) };
			base.LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
			this.BlockSizeValue = 128;
			this.FeedbackSizeValue = 128;
			// The defaults are a 256-bit key and CBC with no padding; the factories read the
			// current Mode and Padding values.
			this.KeySizeValue = 256;
			this.ModeValue = CipherMode.CBC;
			this.PaddingValue = PaddingMode.None;
		}
		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			// Mode and padding are copied when the transform is built, so changing them later does
			// not affect transforms that already exist.
			ICryptoTransform decryptor = new CipherDecryptor(rgbKey, rgbIV, this.ModeValue, this.PaddingValue);
			return decryptor;
		}
		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			ICryptoTransform encryptor = new CipherEncryptor(rgbKey, rgbIV, this.ModeValue, this.PaddingValue);
			return encryptor;
		}
		static BlockCipherAlgorithm()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		public override void GenerateKey()
		{
			// The bit size is turned into a byte count, so the default 256 bits asks for 32 bytes.
			this.SetKey(BigNumberOps.Ⴈ(KeySizeValue / 8));
		}
		public override void GenerateIV()
		{
			// The IV length comes from FeedbackSizeValue, so 128 bits gives 16 bytes.
			this.Ⴃ(BigNumberOps.Ⴈ(FeedbackSizeValue / 8));
		}
		public override void SetKey(byte[] key)
		{
			base.SetKey(key);
		}
		internal static void ResizeItem<T0>(T0 item, Size size, int key1, char key2) where T0 : ToolStripItem
		{
			item.Size = size;
		}
		internal sealed class CertManagerState
		{
			internal TrackedArrayList Context;
			internal int Flags;
			internal string Name;
			internal string Path;
			internal string Password;
			internal string[] Arguments;
			internal nsoftware.core.ICertmgrEvents Events;
			internal CertManagerState()
			{
			}
		}
	}
	internal sealed class CipherEncryptor : BlockTransformBase
	{
		private uint[] roundKeys;
		internal CipherEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, 16, 16, mode, padding)
		{
			// Both arrays are allocated before KeySetup fills them from the key, so they must
			// already have these sizes.
			this.roundKeys = new uint[40];
			this.Ⴗ = new uint[1024];
			KeySetup.Ⴃ(key, this.roundKeys, this.Ⴗ);
			base.bi = true;
			base.bj = true;
		}
		protected override void EncryptBlock()
		{
			KeySetup.Ⴐ(bm, this.roundKeys, this.Ⴗ);
		}
		static CipherEncryptor()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static bool FocusControl<T0>(T0 control, int key1, int key2) where T0 : Control
		{
			return control.Focus();
		}
		internal sealed class RoundKeyState
		{
			internal uint[] EncryptionKeys;
			internal uint[] DecryptionKeys;
			internal uint[] Workspace;
			internal RoundKeyState()
			{
			}
		}
	}
	internal sealed class CipherDecryptor : BlockDecryptorBase
	{
		private uint[] roundKeys;
		internal CipherDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, 16, 16, mode, padding)
		{
			this.roundKeys = new uint[40];
			this.ce = new uint[1024];
			KeySetup.Ⴃ(key, this.roundKeys, this.ce);
			base.bi = true;
			base.bj = true;
		}
		protected override void DecryptBlock()
		{
			// CFB and OFB build a keystream by encrypting feedback, so decryption uses the same
			// routine as the encryptor; other modes use Ⴍ instead.
			if (this.bo == CipherMode.CFB || this.bo == CipherMode.OFB)
			{
				KeySetup.Ⴐ(this.bm, this.roundKeys, this.ce);
			}
			else
			{
				KeySetup.Ⴍ(this.bm, this.roundKeys, this.ce);
			}
		}
		static CipherDecryptor()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static string GetLineSeparator(int key1, int key2)
		{
			return Environment.NewLine;
		}
		internal static SocketAddress SerializeEndPoint<T0>(T0 endPoint, int key1, short key2) where T0 : EndPoint
		{
			return endPoint.Serialize();
		}
		internal static DialogResult RunDialog<T0>(T0 dialog, char key1, char key2) where T0 : CommonDialog
		{
			return dialog.ShowDialog();
		}
		internal static void SetMultiSelect<T0>(T0 listView, bool multiSelect, short key1, char key2) where T0 : ListView
		{
			listView.MultiSelect = multiSelect;
		}
		internal static bool TextEquals<T0, T1>(T0 first, T1 second, StringComparison comparison, short key1, char key2) where T0 : class where T1 : class
		{
			// Both arguments are cast to string, so a non-string argument throws
			// InvalidCastException; two nulls compare equal.
			return string.Equals((string)(object)first, (string)(object)second, comparison);
		}
		internal static void SetItemTag<T0, T1>(T1 item, T0 tag, short key1, short key2) where T1 : ListViewItem
		{
			item.Tag = tag;
		}
	}
	internal sealed class CipherCore : TripleDesCipher
	{
		internal static void DecryptBlock(byte[] data, uint[] firstKeys, uint[] secondKeys, uint[] thirdKeys)
		{
			// The first 8 bytes of data are packed little-endian into two words; bytes 01 02 03 04
			// become 0x04030201.
			uint[] block = new uint[2];
			int pos = 0;
			for (int i = 0; i < 2; i++)
			{
				block[i] = (uint)(data[pos++] & 255 | data[pos++] << 8 & 65280 | data[pos++] << 16 & 16711680) | (uint)data[pos++] << 24 & 4278190080u;
			}
			// The stages run in the reverse order of EncryptBlock, third keys first, with Ⴈ and Ⴗ
			// swapped.
			BlockConverter.Ⴈ(block, thirdKeys);
			BlockConverter.Ⴗ(block, secondKeys);
			BlockConverter.Ⴈ(block, firstKeys);
			pos = 0;
			// The words are unpacked in the same byte order, and the result overwrites the input
			// bytes in place.
			for (int i = 0; i < 2; i++)
			{
				data[pos++] = (byte)block[i];
				data[pos++] = (byte)(block[i] >> 8);
				data[pos++] = (byte)(block[i] >> 16);
				data[pos++] = (byte)(block[i] >> 24);
			}
		}
		internal static void EncryptBlock(byte[] data, uint[] firstKeys, uint[] secondKeys, uint[] thirdKeys)
		{
			uint[] block = new uint[2];
			int pos = 0;
			for (int i = 0; i < 2; i++)
			{
				block[i] = (uint)(data[pos++] & 255 | data[pos++] << 8 & 65280 | data[pos++] << 16 & 16711680) | (uint)data[pos++] << 24 & 4278190080u;
			}
			// Encryption applies Ⴗ with the first keys, Ⴈ with the second and Ⴗ with the third.
			BlockConverter.Ⴗ(block, firstKeys);
			BlockConverter.Ⴈ(block, secondKeys);
			BlockConverter.Ⴗ(block, thirdKeys);
			pos = 0;
			for (int i = 0; i < 2; i++)
			{
				data[pos++] = (byte)block[i];
				data[pos++] = (byte)(block[i] >> 8);
				data[pos++] = (byte)(block[i] >> 16);
				data[pos++] = (byte)(block[i] >> 24);
			}
		}
		public CipherCore()
		{
		}
		static CipherCore()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static byte[] ConvertEncoding<T0, T1>(T0 source, T1 target, byte[] bytes, int index, int count, char key1, short key2) where T0 : Encoding where T1 : Encoding
		{
			// Only count bytes starting at index are converted from the source encoding to the
			// target encoding.
			return Encoding.Convert(source, target, bytes, index, count);
		}
		internal static string GetKeyAlgorithmName<T0>(T0 certificate, char key1, char key2) where T0 : X509Certificate
		{
			return certificate.GetKeyAlgorithm();
		}
		/// <summary>
		/// Returns the certificate's signature algorithm OID, which is available only on
		/// X509Certificate2, hence the constraint.
		/// </summary>
		internal static Oid GetSignatureAlgorithm<T0>(T0 certificate, short key1, short key2) where T0 : X509Certificate2
		{
			return certificate.SignatureAlgorithm;
		}
	}
}
