/*
 * Keeps a lock-guarded list of CredentialEntry objects. Lookups use the NUL-joined key of user,
 * domain and target, and pruning removes entries that are invalid or no longer referenced.
 * FindCredential and RemoveExpired both lock the cache instance, so a lookup and a prune never
 * interleave.
 */
using System.Collections;

using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
	/// <summary>
	/// Cache of SSPI credentials.
	/// </summary>
	sealed class CredentialCache
	{
        Utf8StringValue.ItemList entries = new Utf8StringValue.ItemList();

		public CredentialCache()
		{
			IList Sspis = new ArrayList();
			entries.items = Sspis as ArrayList;
		}

        public CredentialEntry FindCredential(string username, string domain, string target)
        {
			lock(this)
			{
				string credential = CredentialEntry.BuildKey(username, domain, target);
                // Only an entry whose key matches and which is still valid is returned; a matching
                // but invalid entry is skipped and the search goes on.
                foreach (CredentialEntry cachedCredential in entries.items)
                {
					if((credential == cachedCredential.GetKey()) &&
					   cachedCredential.IsValid()
					)
                    {
						return cachedCredential;
					}
				}
			}
			return null;
		}

        public void RemoveExpired()
        {
            lock (this)
            {
                // The walk runs backwards so RemoveAt never shifts an index that is still to be
                // visited.
                for (int index = entries.items.Count - 1; index >= 0; --index)
                {
                    CredentialEntry credential = (CredentialEntry)entries.items[index];
                    // An entry survives only while it is valid and held by at least one client, so
                    // a valid entry with a count of zero is freed too.
                    if (!(credential.IsValid() && credential.HasReferences()))
                    {
                        entries.items.RemoveAt(index);
                        credential.FreeCredentials();
                    }
                }
            }
        }
    }
}
