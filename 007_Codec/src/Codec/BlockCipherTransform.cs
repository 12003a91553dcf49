/*
 * Decrypts 16-byte blocks with a key-expanded cipher: the constructor expands the key once into
 * subkey words and lookup tables, and ProcessBlocks applies the forward or inverse block function
 * to the base class's current Block depending on mode.
 */
using System.Security.Cryptography;

namespace Codec
{
	// Token: 0x02000069 RID: 105
	internal sealed class BlockCipherTransform : DecryptorBase
	{
		private uint[] _tables;

		private KeyHolder.SubkeyBuffer _subkeys;

		static BlockCipherTransform()
		{
			StaticInitializer.Initialize();
		}

		// Token: 0x06000878 RID: 2168 RVA: 0x0000FED4 File Offset: 0x0000DAD4
		internal BlockCipherTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, 16, 16, mode, padding)
		{
			this._subkeys = new KeyHolder.SubkeyBuffer();
			this._subkeys.Words = new uint[40];
			this._tables = new uint[1024];
			// Fills both preallocated arrays in place, so their sizes of 40 and 1024 words must
			// match what ExpandKey writes.
			CipherCore.ExpandKey(key, this._subkeys.Words, this._tables);
			this.Initialized = true;
			this.KeySet = true;
		}

		// Token: 0x06000879 RID: 2169 RVA: 0x0000FF34 File Offset: 0x0000E134
		protected override void ProcessBlocks()
		{
			// CFB and OFB build a keystream by encrypting, so decryption in these modes still uses
			// the forward block function.
			if (this.Mode == CipherMode.CFB || this.Mode == CipherMode.OFB)
			{
				CipherCore.EncryptBlock(this.Block, this._subkeys.Words, this._tables);
				return;
			}
			CipherCore.DecryptBlock(this.Block, this._subkeys.Words, this._tables);
		}
	}
}
