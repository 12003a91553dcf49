/*
 * Holds one cached SSPI credential handle with its lookup key, its expiry time and a reference
 * count kept in the state's Flags field, and each accessor locks syncRoot. A client raises the
 * count with IncrementRefCount when it takes the entry and lowers it with ReleaseRef when done.
 * The cache calls FreeCredentials once the entry is invalid or unreferenced.
 */
using System;

using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
    /// <summary>
    /// Class to hold cached SSPI credentials.
    /// </summary>
    sealed internal class CredentialEntry
    {
        string key;
        DateTime expiry;

        Object syncRoot;
        // state of cached credential
        ResourceLocation.SecurityContext state;

        public string GetKey()
        {
            return this.key;
        }

        public SecHandle GetCredentialHandle()
        {
            return state.Handle as SecHandle;
        }

        public int IncrementRefCount()
        {
            lock (syncRoot)
            {
                // Flags doubles as the reference count, and the value after the increment is
                // returned.
                return this.state.Flags += 1;
            }
        }

        public void ReleaseRef()
        {
            lock (syncRoot)
            {
                this.state.Flags -= 1;
            }
        }

        public bool HasReferences()
        {
            lock (syncRoot)
            {
                return this.state.Flags > 0;
            }
        }

        public bool IsValid()
        {
            lock (syncRoot)
            {
                // FreeCredentials clears IsSecure, so a freed entry never reports valid again;
                // expiry is compared with local time.
                return this.state.IsSecure && this.expiry > DateTime.Now;
            }
        }

        // static method used to collate credential name; NUL, which no SSPI name holds, parts the three names
        public static string BuildKey(string username, string domain, string target)
        {
            return String.Format("{0}\0{1}\0{2}", username, domain, target);
        }

        public void FreeCredentials()
        {
            lock (syncRoot)
            {
                if (this.state.Handle != null)
                {
                    SecurityBase.FreeCredentialsHandle(this.state.Handle);
                    // Nulling the handle turns a second FreeCredentials call into a no-op.
                    this.state.Handle = null;
                    this.state.IsSecure = false;
                }
            }
        }
    }
}
