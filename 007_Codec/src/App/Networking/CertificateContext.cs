/*
 * Keeps a list of store entries and a selected index, and answers certificate and private-key
 * queries against the selected entry. Loading goes through KeyUtils.O, which receives this object
 * and records a status that GetStatus returns. SetSubject then picks an entry, or a certificate
 * inside the only entry, by subject text. Each query goes through CurrentEntry and then reads the
 * first populated field of that StoreEntry, in a priority order fixed by each method.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace App.Networking
{
    sealed class CertificateContext
    {
        private byte[] storeData;
        private string storeText;
        private ByteBuffer buffer;
        /// <summary>
        /// state.M is the entry list, state.c the selected index (-1 for none), state.w the last
        /// subject and state.i the load status.
        /// </summary>
        private eR.StoreState state;

        private StoreEntry CurrentEntry()
        {
            // An index of -1, or one left out of range after removals, resolves to the first
            // entry; the result is null only when the list is empty.
            if (state.c >= 0 && state.c < state.M.Q()) return (StoreEntry)state.M.m(state.c);
            return state.M.Q() > 0 ? (StoreEntry)state.M.m(0) : null;
        }

        public CertificateHolder GetCertificate()
        {
            Object y = CurrentEntry();
            // The priority is Contents, then Chain, then Attributes, then the direct Certificate,
            // which differs from the order GetAsymmetricKey uses.
            return (y == null) ? null : (y as StoreEntry).Contents != null ? ((StoreEntry)y).Contents.PrimaryCertificate : (y as StoreEntry).Chain != null ? (y as StoreEntry).Chain.Leaf : ((StoreEntry)y).Attributes != null ? ((StoreEntry)y).Attributes.Certificate : ((StoreEntry)y).Certificate;
        }

        public void SetSubject(string msrc)
        {
            // The selection is cleared first, so a null, empty or "*" subject leaves the first
            // entry as the effective choice.
            state.c = -1;
            state.w = msrc;
            if (msrc == null || msrc.Length == 0 || msrc.Equals("*") || state.M.Q() == 0) return;

            // With exactly one entry, the subject selects a certificate inside that entry rather
            // than an entry; an entry with neither Contents nor Chain is left unchanged.
            if (state.M.Q() == 1)
            {
                if (((StoreEntry)state.M.m(0)).Contents != null)
                {
                    Object ca = ((StoreEntry)state.M.m(0)).Contents;
                    int n = KeyUtils.HA((ca as SafeContents).Certificates, msrc);
                    if (n >= 0)
                    {
                        (ca as SafeContents).PrimaryCertificate = new CertificateHolder((CertificateData)(ca as SafeContents).Certificates.m(n));
                        // ParseBags fills Certificates and LocalKeyIds in step, so index n also
                        // gives this certificate's key id. When ByteUtil.JQ is false for it, the
                        // resolved key text is handed to KeyUtils.HN along with the existing
                        // PrivateKey.
                        if (!ByteUtil.JQ((string)(ca as SafeContents).LocalKeyIds.m(n))) KeyUtils.HN((ca as SafeContents).PrivateKey, ((SafeContents)ca).GetPrivateKey((string)(ca as SafeContents).LocalKeyIds.m(n)));
                    }
                    else
                        throw new CryptoException(271, "No certificate in the store matches the given subject.");
                }

                if (((StoreEntry)state.M.m(0)).Chain != null)
                {
                    Object cb = ((StoreEntry)state.M.m(0)).Chain;
                    int n = KeyUtils.HA((cb as CertificateChain).Certificates, msrc);
                    if (n >= 0)
                        ((CertificateChain)cb).Leaf = new CertificateHolder((CertificateData)((CertificateChain)cb).Certificates.m(n));
                    else
                        throw new CryptoException(271, "No certificate in the store matches the given subject.");
                }
            }
            else
            {
                DataBuffer cc = new DataBuffer();
                for (int i = 0; i < state.M.Q(); i++)
                {
                    Object cd = state.M.m(i);

                    // cc gets one item per entry, in list order. A Key-only entry adds null so
                    // that the index from KeyUtils.HA still points at the same entry in state.M.
                    if ((cd as StoreEntry).Contents != null) cc.Add((cd as StoreEntry).Contents.PrimaryCertificate.Data);
                    else if ((cd as StoreEntry).Chain != null) cc.Add((cd as StoreEntry).Chain.Leaf.Data);
                    else if ((cd as StoreEntry).Certificate != null) cc.Add(((StoreEntry)cd).Certificate.Data);
                    else if ((cd as StoreEntry).Key != null) cc.Add(null);
                    else if ((cd as StoreEntry).Attributes != null) cc.Add((cd as StoreEntry).Attributes.Certificate);
                }
                // On no match a negative index is stored before the throw, so CurrentEntry falls
                // back to the first entry.
                state.c = KeyUtils.HA(cc, msrc);
                if (state.c < 0)
                    throw new CryptoException(271, "No certificate in the store matches the given subject.");
            }
        }

        public int GetStatus()
        {
            return state.i;
        }

        public bool HasCertificateBag()
        {
            return CurrentEntry() != null && CurrentEntry().Contents != null;
        }

        public bool HasCertificateChain()
        {
            return CurrentEntry() != null && CurrentEntry().Chain != null;
        }

        public bool HasDirectCertificate()
        {
            return CurrentEntry() != null && CurrentEntry().Certificate != null;
        }

        public bool HasKey()
        {
            return CurrentEntry() != null && CurrentEntry().Key != null;
        }

        public bool HasAttributes()
        {
            return CurrentEntry() != null && CurrentEntry().Attributes != null;
        }

        public bool HasRsaKey()
        {
            return GetAsymmetricKey() != null && GetAsymmetricKey().IsRsa();
        }

        public bool HasDsaKey()
        {
            return GetAsymmetricKey() != null && GetAsymmetricKey().IsDsa();
        }

        public bool HasEcdsaKey()
        {
            return GetAsymmetricKey() != null && GetAsymmetricKey().IsEcdsa();
        }

        public RSAParameters ExportRsaParameters()
        {
            // Export is refused with error 288 unless the selected key reports IsRsa; the DSA
            // export below follows the same rule.
            if (HasRsaKey()) return GetAsymmetricKey().ExportRsaPrivateParameters();
            else throw new CryptoException(288, "Cannot export RSA key.");
        }

        public DSAParameters ExportDsaParameters()
        {
            if (HasDsaKey()) return GetAsymmetricKey().ExportDsaPrivateParameters();
            else throw new CryptoException(288, "Cannot export DSA key.");
        }

        public KeyStore GetAsymmetricKey()
        {
            // The priority is Key, then the bag's PrivateKey, then the chain leaf's key, then the
            // direct certificate's key, then Attributes.KeyContainer. The HasRsaKey, HasDsaKey and
            // HasEcdsaKey checks are all built on this result.
            return (HasKey()) ? (CurrentEntry().Key) : (HasCertificateBag()) ? (CurrentEntry().Contents.PrivateKey) : (HasCertificateChain()) ? (CurrentEntry().Chain.Leaf.Key) : (HasDirectCertificate()) ? (CurrentEntry().Certificate.Key) : (HasAttributes()) ? (CurrentEntry().Attributes.KeyContainer) : null;
        }

        /// <summary>
        /// Clears the entries, subject, loaded data and selection; the load status in state.i is
        /// kept.
        /// </summary>
        public void Reset()
        {
            state.M.Clear();
            state.w = "";
            storeData = SecurityProvider.EmptyBytes;
            storeText = "";
            buffer.n();
            state.c = -1;
        }

        public void LoadFromString(string msrc)
        {
            LoadFromBytes(ByteUtil.Ji(msrc));
        }

        public void LoadFromBytes(byte[] src)
        {
            LoadWithPassword(src, "");
        }

        public void LoadWithPassword(byte[] src, string password)
        {
            int[] n = new int[1];
            bool[] sw = new bool[1];

            // KeyUtils.O reports back through the one-element arrays. n[0] becomes the status.
            // sw[0] decides whether storeData is derived through ByteUtil.Jy and KeyUtils.wN or is
            // src itself.
            KeyUtils.O(this, src, password, buffer, sw, n);
            state.i = n[0];

            if (sw[0] == true)
            {
                storeText = ByteUtil.Jy(src);
                storeData = KeyUtils.wN(storeText);
            }
            else
            {
                storeData = src;
            }
        }

        public void AddEntry(StoreEntry _x)
        {
            state.M.Add(_x);
        }

        public void AddKeyEntry(KeyStore _c)
        {
            Object o = new StoreEntry();
            (o as StoreEntry).Key = _c;
            state.M.Add(o as StoreEntry);
        }

        public void RemoveByFriendlyName(string msrc)
        {
            for (int i = 0; i < state.M.Q(); i++)
            {
                Object a = state.M.m(i);
                // Only entries holding a Key are compared, and only the first match is removed;
                // FindKeyByName below searches the same way.
                if ((a as StoreEntry).Key != null && ((StoreEntry)a).Key.GetKeyName().Equals(msrc))
                {
                    state.M.k(i);
                    return;
                }
            }
        }

        public KeyStore FindKeyByName(string msrc)
        {
            for (int i = 0; i < state.M.Q(); i++)
            {
                Object a = state.M.m(i);
                if ((a as StoreEntry).Key != null && ((StoreEntry)a).Key.GetKeyName().Equals(msrc))
                    return (a as StoreEntry).Key;
            }
            return null;
        }

        public DataBuffer GetCertificates()
        {
            // Bags and chains contribute every certificate they hold, each wrapped in a new
            // CertificateHolder. Direct and Attributes entries add their existing objects, and
            // Key-only entries add nothing.
            ArrayList a = new DataBuffer();
            for (int i = 0; i < state.M.Q(); i++)
            {
                Object b = state.M.m(i);
                if ((b as StoreEntry).Contents != null)
                {
                    for (int n = 0; n < ((StoreEntry)b).Contents.Certificates.Q(); n++)
                        (a as DataBuffer).Add(new CertificateHolder((CertificateData)((StoreEntry)b).Contents.Certificates.m(n)));
                }
                else if (((StoreEntry)b).Chain != null)
                {
                    for (int n = 0; n < ((StoreEntry)b).Chain.Certificates.Q(); n++)
                        (a as DataBuffer).Add(new CertificateHolder((CertificateData)((StoreEntry)b).Chain.Certificates.m(n)));
                }
                else if ((b as StoreEntry).Certificate != null)
                    (a as DataBuffer).Add(((StoreEntry)b).Certificate);
                else if ((b as StoreEntry).Attributes != null && ((StoreEntry)b).Attributes.Certificate != null)
                    (a as DataBuffer).Add((b as StoreEntry).Attributes.Certificate);
            }
            return a as DataBuffer;
        }

        public CertificateContext()
        {
            state = new eR.StoreState();
            state.M = new DataBuffer();
            state.w = "";
            storeData = SecurityProvider.EmptyBytes;
            storeText = "";
            buffer = new ByteBuffer();
            // state.i stays -1 until LoadWithPassword stores a status.
            state.c = -1;
            state.i = -1;
        }
    }

    /// <summary>
    /// When more than one field is set, CertificateContext reads whichever comes first in the
    /// priority order of the method asking.
    /// </summary>
    sealed class StoreEntry
    {
        public KeyStore Key = null;
        public CertificateHolder Certificate = null;
        public SafeContents Contents = null;
        public CertificateChain Chain = null;
        public Pkcs11KeyStore Attributes = null;
        public byte[] Data = SecurityProvider.EmptyBytes;
    }
}
