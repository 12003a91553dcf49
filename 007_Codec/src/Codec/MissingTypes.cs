// Types the Codec classes name and no file of the tree defines, written from their callers with only the
// members those use.
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
	partial class ChainBase
	{
		/// <summary>The user-name controls PasswordDialog keeps outside its own fields.</summary>
		internal sealed class DialogControls
		{
			internal Label UserNameLabel;
			internal TextBox UserNameBox;
		}
	}

	/// <summary>Named only as a type key of a hidden-string call in PasswordDialog.</summary>
	internal sealed class FileHandle
	{
	}

	/// <summary>The XTEA/TEA algorithms' base: App.Networking's symmetric-algorithm base with the round count (bg,
	/// roundCount), the key-schedule variant (bh) and the key (Ⴅ) and IV (Ⴃ, SetIV) setters under the names
	/// XteaAlgorithm and CbcCipher use.</summary>
	internal abstract class SymmetricBase2 : App.Networking.CipherAlgorithmBase
	{
		protected internal int bg;
		protected internal int bh;

		protected int roundCount { get { return bg; } set { bg = value; } }
		internal void Ⴅ(byte[] key) { SetKey(key); }
		internal void Ⴃ(byte[] iv) { SetInitializationVector(iv); }
		internal void SetIV(byte[] iv) { SetInitializationVector(iv); }
	}

	/// <summary>The same base under TeaCryptoService's name.</summary>
	internal abstract class KeyedCipherBase : App.Networking.CipherAlgorithmBase
	{
		internal void SetIV(byte[] iv) { SetInitializationVector(iv); }
	}

	internal static class BigNumberOps
	{
		/// <summary>Random bytes for a generated key or IV.</summary>
		internal static byte[] Ⴈ(int count)
		{
			return RandomBytes(count);
		}

		internal static byte[] RandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			RandomNumberGenerator.Create().GetBytes(bytes);
			return bytes;
		}
	}

	/// <summary>The encrypting block-mode transform (App.Networking.EncryptorBase; CipherTransformNames.cs gives its
	/// members the Codec names) with XteaEncryptor2's block method.</summary>
	internal abstract class BlockTransformBase : App.Networking.EncryptorBase
	{
		protected BlockTransformBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding)
			: base(iv, blockSize, outputBlockSize, mode, padding, 0)
		{
		}

		protected abstract void EncryptBlocks();
		protected override void EncryptBlock() { EncryptBlocks(); }
	}

	/// <summary>The decrypting side (App.Networking.DecryptorBase) with XteaDecryptor's block method; rounds is
	/// XteaDecryptor3's round count.</summary>
	internal abstract class BlockDecryptorBase : App.Networking.DecryptorBase
	{
		protected BlockDecryptorBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding)
			: base(iv, blockSize, outputBlockSize, mode, padding, 0)
		{
		}

		protected int rounds;

		protected abstract void TransformBlocks();
		protected override void DecryptBlock() { TransformBlocks(); }
	}

	/// <summary>The same encrypting transform under TeaEncryptor's names (ProcessBlock).</summary>
	internal abstract class CipherTransformBase : BlockTransformBase
	{
		protected CipherTransformBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding)
			: base(iv, blockSize, outputBlockSize, mode, padding)
		{
		}

		protected abstract void ProcessBlock();
		protected override void EncryptBlocks() { ProcessBlock(); }
	}

	/// <summary>The same decrypting transform under TeaDecryptor's names (ProcessBlock).</summary>
	internal abstract class BlockCipherBase : BlockDecryptorBase
	{
		protected BlockCipherBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding)
			: base(iv, blockSize, outputBlockSize, mode, padding)
		{
		}

		protected abstract void ProcessBlock();
		protected override void TransformBlocks() { ProcessBlock(); }
	}

	partial class ProtocolException
	{
		/// <summary>XteaEncryptor2's key words.</summary>
		internal sealed class BufferState
		{
			internal uint[] words;
		}
	}

	partial class ResponseProcessor
	{
		/// <summary>XteaEncryptor3's key schedule.</summary>
		internal sealed class ChecksumBuffer
		{
			internal uint[] Checksums;
		}
	}

	partial class ResourceStream
	{
		/// <summary>XteaDecryptor3's key schedule (ResourceStream.cs holds the same group; that file is not built).</summary>
		internal sealed class ChecksumTable
		{
			internal uint[] values;
		}
	}

	partial class TextFileWriter
	{
		/// <summary>The key words (and round count) of XteaDecryptor and TeaDecryptor (TextFileWriter.cs holds the same
		/// group; that file is not built).</summary>
		internal sealed class WordBuffer
		{
			internal uint[] Words;
			internal int WordCount;
		}
	}
}
