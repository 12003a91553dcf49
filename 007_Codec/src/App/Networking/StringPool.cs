/*
 * Interns ranges of a StringBuilder so that equal character runs return one shared string. The
 * pool is a chained hash table whose bucket count is always a power of two. Intern hashes the
 * range and scans one chain, and it allocates a string only on a miss. AddEntry then prepends the
 * new entry and calls Grow to double the buckets once the entry count reaches the bucket count.
 */
using System;
using System.Text;

namespace App.Networking {
    sealed class StringPool {
        /// <summary>
        /// Bucket count minus one, kept at 2^n − 1 so that hash &amp; mask is a valid index even
        /// for a negative hash.
        /// </summary>
        private int mask;
        /// <summary>
        /// Seeded from Environment.TickCount, so bucket layout differs between pool instances.
        /// </summary>
        private int seed;
        private sI.M table;

        public StringPool () {
            this.mask = 31;
            this.table.t = new StringPool.PoolEntry[this.mask + 1];
            this.seed = Environment.TickCount;
        }

        public string Intern (StringBuilder buf, int start, int end) {
            int length = end - start;
            // Empty or reversed ranges give "" and never enter the table.
            if (length <= 0) {
                return "";
            }
            // The hash may overflow; in C#'s default unchecked context it wraps, and the masking
            // below still yields a valid index.
            int hash = this.seed + length;
            hash += buf[start] ^ (hash << 7);
            for (int pos = start + 1; pos < end; pos++) {
                hash += buf[pos] ^ (hash << 7);
            }
            hash -= hash >> 17;
            hash -= hash >> 11;
            hash -= hash >> 5;
            PoolEntry entry = this.table.t[hash & this.mask];
            while (entry != null) {
                // The stored hash is compared first, so characters are compared only on a likely
                // match.
                if ((entry.Hash == hash) && StringPool.Matches (entry.Text, buf, start, end)) {
                    return entry.Text;
                }
                entry = entry.Next;
            }
            return this.AddEntry (buf.ToString (start, length), hash);
        }

        private string AddEntry (string str, int hash) {
            int Y = hash & this.mask;
            PoolEntry entry = new PoolEntry (str, hash, this.table.t [Y]);
            this.table.t [Y] = entry;
            int num = this.table.d;
            this.table.d = num + 1;
            // num is the count before this entry. With 32 buckets the 32nd insert sees num 31,
            // equal to mask, and grows the table to 64 buckets.
            if (num == this.mask) {
                this.Grow ();
            }
            return str;
        }

        private void Grow () {
            int num = (this.mask << 1) + 1;
            PoolEntry[] newTable = new PoolEntry [num + 1];
            PoolEntry[] oldTable = this.table.t;
            // Each entry is relinked into its new bucket by its stored hash without being
            // rehashed; order within a chain may reverse, and lookups do not depend on it.
            for (int i = 0; i < oldTable.Length; i++) {
                PoolEntry entry = oldTable [i];
                while (entry != null) {
                    int index = entry.Hash & num;
                    PoolEntry next = entry.Next;
                    entry.Next = newTable[index];
                    newTable [index] = entry;
                    entry = next;
                }
            }
            this.table.t = newTable;
            this.mask = num;
        }

        /// <summary>
        /// Checks that the range length equals the string's length and that the characters match
        /// ordinally, position by position.
        /// </summary>
        public static bool Matches (string X, StringBuilder ahh, int t, int ahi) {
            int Xt = ahi - t;
            if (Xt != X.Length) {
                return false;
            }
            for (int i = 0; i < Xt; i++) {
                if (X[i] != ahh [t + i]) {
                    return false;
                }
            }
            return true;
        }

        internal sealed class PoolEntry {
            public string Text;
            public int Hash;
            public StringPool.PoolEntry Next;

            public PoolEntry (string text, int hash, PoolEntry next) {
                this.Text = text;
                this.Hash = hash;
                this.Next = next;
            }
        }
        internal sealed class PoolBucket {
            internal int Index;
            internal YL Data;
        }
        internal sealed class PoolCursor {
            internal DataBuffer Items;
            internal bool IsDone;
            internal string Prefix;
        }
    }
}
