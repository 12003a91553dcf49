/*
 * Keeps the state used to protect records: a CipherEngine, a 64-bit sequence counter and an
 * EncodingOptions object that holds a protocol version and an active flag. The enabled flag is
 * read only when a cipher is created or attached, so SetEnabled must run before CreateCipher or
 * AttachCipher to affect that cipher. The key, IV and output methods forward to Cipher, so one of
 * those two calls must come first.
 */
using System;
using System.Threading;

namespace App.Networking
{
    internal sealed class RecordCipherState
    {
        public CipherEngine Cipher;

        private long sequenceNumber;

        /// <summary>
        /// Starts true, so ciphers are built with true unless SetEnabled(false) runs first.
        /// </summary>
        private bool enabled = true;

        private ManagedTea.EncodingOptions options = new ManagedTea.EncodingOptions();

        public void SetEnabled(bool value)
        {
            this.enabled = value;
        }

        public void CreateCipher(int algorithm)
        {
            this.Cipher = CipherEngine.n(algorithm, this.enabled);
        }

        public void AttachCipher(CipherEngine source)
        {
            // Cipher becomes the object that source.g returns, not source itself.
            this.Cipher = source.g(this.enabled);
        }

        public int GetProtocolVersion()
        {
            return this.options.g;
        }

        public void SetProtocolVersion(int version)
        {
            this.options.g = version;
        }

        public void Reset()
        {
            // Marks the state active and restarts numbering, so the next NextSequenceNumber call
            // returns 0.
            this.options.t = true;
            this.sequenceNumber = 0L;
        }

        public bool IsActive()
        {
            return this.options.t;
        }

        public long NextSequenceNumber()
        {
            // Post-increment: returns the current value and then advances it, so after Reset the
            // calls yield 0, 1, 2 and so on.
            long result = this.sequenceNumber;
            this.sequenceNumber += 1L;
            return result;
        }

        public void SetKey(byte[] key)
        {
            this.Cipher.w(key);
        }

        public void InitializeCipher(byte[] key, byte[] iv)
        {
            this.Cipher.H(key, iv);
        }

        public void SetIv(byte[] iv)
        {
            this.Cipher.b(iv);
        }

        public byte[] GetOutput()
        {
            Array output = this.Cipher.U();
            return (byte[])output;
        }

        /// <summary>
        /// A plain set of fields that callers assign directly; it has no logic of its own.
        /// </summary>
        internal sealed class ConnectionParameters
        {
            internal string ServerName;
            internal string Host;
            internal string Username;
            internal string Realm;
            internal string Domain;
            internal string Target;
            internal string Label;
            internal string Location;
            internal string Keyword;
            internal string Title;
            internal int Port;
            internal int MajorVersion;
            internal int Timeout;
            internal int Retries;
            internal int BufferSize;
            internal int Priority;
            internal bool IsEnabled;
            internal int Count;
            internal bool IsSecure;
            internal string Subject;
            internal bool IsVerified;
            internal bool IsReadOnly;
            internal int Index;
            internal ExpectSession Extensions;
            internal object Tag;
            internal bool IsCancelled;
            internal Thread Worker;
            internal string Identifier;

            internal ConnectionParameters()
            {
            }
        }
    }
}
