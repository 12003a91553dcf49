/*
 * Decrypts 16-byte blocks. The constructor passes the key to KeyScheduleCore.Ⴃ together with a
 * 40-word and a 1024-word table, and DecryptBlocks hands bj and both tables to a KeyScheduleCore
 * routine chosen by mode.
 */
namespace Codec {
    using System.Security;
    using System.Security.Cryptography;

    internal sealed class BlockDecryptor : BlockCipherBase {
        private uint[] subkeyTable;
        private TripleDesTransform.KeySchedule schedule;
        internal BlockDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding) : base(iv, 16, 16, mode, padding) {
            schedule.Subkeys = new uint[40];
            subkeyTable = new uint[1024];
            KeyScheduleCore.Ⴃ(key, schedule.Subkeys, subkeyTable);
            bf = true;
            bg = true;
        }

        protected override void DecryptBlocks() {
            // CFB and OFB decrypt by running the block function forward, so this branch makes the
            // same KeyScheduleCore.Ⴐ call as BlockEncryptor; every other mode uses Ⴄ.
            if (bl == CipherMode.CFB || bl == CipherMode.OFB) {
                KeyScheduleCore.Ⴐ(bj, schedule.Subkeys, subkeyTable);
            }
            else {
                KeyScheduleCore.Ⴄ(bj, schedule.Subkeys, subkeyTable);
            }
        }

        [System.Security.SecuritySafeCritical]
        static BlockDecryptor() {
            ResourceDecoder.RegisterResourceResolver();
        }

        internal sealed class ReadyState {
            internal bool IsReady;
            internal ReadyState() {
            }
        }
    }
}
