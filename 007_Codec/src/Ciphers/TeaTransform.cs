/*
 * Wraps the word cipher for FeedbackBase, with the IV length as both size arguments and a
 * four-word key.
 */
using System.Security.Cryptography;

namespace Ciphers {
  internal sealed class TeaTransform : FeedbackBase {
    private uint[] keyWords = new uint[4];

    internal TeaTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, iv.Length, iv.Length, mode, padding) {
      TeaCore.LoadKey(key, keyWords);
      bk = true;
      bl = true;
    }

    protected override void ProcessBlock() {
      // CFB and OFB use only the forward cipher, so for these bq values the block is encrypted.
      if (bq == CipherMode.CFB || bq == CipherMode.OFB)
        TeaCore.EncryptBlocks(bo, keyWords);
      else
        TeaCore.DecryptBlocks(bo, keyWords);
    }
  }
}
