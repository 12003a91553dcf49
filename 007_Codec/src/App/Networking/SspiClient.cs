/*
 * Drives an SSPI authentication context for a client or a server. It gets a credential handle,
 * either shared from a process-wide cache or newly acquired through AcquireCredentialsHandle, then
 * exchanges tokens through ProcessToken, and finally offers message encryption and queries for the
 * user name and access token. The cache, its on/off switch and its lifetime are static, so all
 * instances share them. Call SetCredentials and SetPackage before AcquireCredentials or
 * ProcessToken, since those read the stored user, domain, password and package name. Dispose
 * either releases a cached entry's reference or frees the handles this instance owns.
 */
using System;
using System.Runtime.InteropServices;
using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
    sealed internal class SspiClient : SecureSessionBase
    {
        private const uint DsReturnDnsName = 0x40000000;

        SecHandle credentialHandle;
        string targetHost;
        string password;
        /// <summary>
        /// CipherName holds the user name from SetCredentials and ModeName holds the SSPI package
        /// name, which starts as Kerberos.
        /// </summary>
        DesEncryptor.CipherNames contextInfo;

        /// <summary>
        /// Caching stays off until SetCacheEnabled(true) is called.
        /// </summary>
        static bool cacheEnabled = false;
        static CredentialCache credentialCache = new CredentialCache();
        /// <summary>
        /// Defaults to 3600 and is read and written only through GetCacheLifetime and
        /// SetCacheLifetime.
        /// </summary>
        static int cacheLifetime = 3600;

        [DllImport("Netapi32.dll", EntryPoint = "DsGetDcName", CharSet = CharSet.Unicode)]
        private static extern uint DsGetDcName(string computerName, string domainName, IntPtr domainGuid, string siteName, uint flags, out IntPtr domainControllerInfo);

        [DllImport("Netapi32.dll", EntryPoint = "NetApiBufferFree", CharSet = CharSet.Unicode)]
        private static extern int NetApiBufferFree(IntPtr buffer);

        public SspiClient()
        {
            contextInfo = new DesEncryptor.CipherNames();
            credentialHandle = null;
            ContextHandle = null;
            targetHost = null;
            contextInfo.CipherName = null;
            password = null;
            Domain = null;
            // With no cached credential at the start, Dispose takes the branch that frees the
            // owned handles.
            CachedCredential = null;
            contextInfo.ModeName = "Kerberos";
        }

        public static void SetCacheEnabled(bool enableCaching)
        {
            cacheEnabled = enableCaching;
        }
        public static bool IsCacheEnabled()
        {
            return cacheEnabled;
        }
        /// <summary>
        /// Drops entries that are expired, freed or unreferenced, and frees their handles.
        /// </summary>
        public static void PurgeCache()
        {
            credentialCache.RemoveExpired();
        }

        /// <summary>
        /// With a cached credential, only the context is deleted and the entry's reference is
        /// released, so the shared handle stays alive for others. Otherwise both handles go to
        /// ReleaseContext.
        /// </summary>
        public override void Dispose()
        {
            if (CachedCredential != null)
            {
                if (this.ContextHandle != null)
                {
                    SecurityBase.DeleteSecurityContext(this.ContextHandle);
                    this.ContextHandle = null;
                }

                CachedCredential.ReleaseRef();
                CachedCredential = null;
                // This instance stops referring to the shared handle, whose lifetime now belongs
                // to the cache.
                credentialHandle = null;
            }
            else
            {
                ReleaseContext(ref credentialHandle, ref this.ContextHandle);
            }
        }

        // routines for controlling the security context
        public static int GetCacheLifetime()
        {
            return cacheLifetime;
        }

        public static void SetCacheLifetime(int value)
        {
            cacheLifetime = value;
        }

        /// <summary>
        /// Asks DsGetDcName for a domain controller of this computer's domain and returns its name.
        /// When the array has at least one slot, slot 0 receives the address with backslashes
        /// trimmed from both ends, so "\\dc1" becomes "dc1". A non-zero result throws.
        /// </summary>
        public static string GetDomainController(string[] domain_controller)
        {
            IntPtr pInfo = IntPtr.Zero;
            uint result;
            try
            {
                result = DsGetDcName(null, // name of computer to execute on (null for this computer)
                    null, // name of domain to get DC from (current domain)
                    IntPtr.Zero, // domain GUID
                    null, // site name
                    DsReturnDnsName, // flags
                    out pInfo); //output info structure
                if (result != 0)
                {
                    throw new SystemException(String.Format("Could not query for the Domain Controller information ({0:X8}): {1}", result, WinNative.FormatErrorMessage((int)result)));
                }

                DomainInfo DCinfo = (DomainInfo)Marshal.PtrToStructure(pInfo, typeof(DomainInfo));
                if (domain_controller != null && domain_controller.Length > 0)
                {
                    domain_controller[0] = DCinfo.DomainControllerAddress.Trim(new char[] { '\\' });
                }

                return DCinfo.DomainControllerName;

            }
            finally
            {
                // NetApiBufferFree releases the DsGetDcName buffer even when marshalling or the
                // error path throws.
                if (pInfo != IntPtr.Zero)
                    NetApiBufferFree(pInfo);
            }
        }

        // routines for establishing a security context
        public void SetCredentials(string username, string domain, string password)
        {
            contextInfo.CipherName = username;
            this.password = password;
            Domain = domain;
        }

        public bool IsKerberos()
        {
            return contextInfo.ModeName == "Kerberos";
        }

        public void SetPackage(string value)
        {
            contextInfo.ModeName = value;
        }

        public void AcquireCredentials(string hostname, bool isServer)
        {
            targetHost = hostname;
            // A matching valid cache entry is looked up only when caching is on and no handle
            // exists yet.
            if (credentialHandle == null && cacheEnabled)
            {
                // acquire cached credentials
                CachedCredential = credentialCache.FindCredential(contextInfo.CipherName, Domain, targetHost);
                if (CachedCredential != null)
                {
                    // The count is raised before the handle is shared, so a concurrent
                    // RemoveExpired keeps the entry.
                    CachedCredential.IncrementRefCount();
                    credentialHandle = CachedCredential.GetCredentialHandle();
                    // An empty context handle makes the null checks here and in ProcessToken pass,
                    // so no new credential is acquired.
                    this.ContextHandle = new SecHandle();
                    return;
                }
            }

            // Acquires both handles when either is missing, using the package, user, domain and
            // password stored earlier.
            if (credentialHandle == null || this.ContextHandle == null)
            {
                AcquireCredentialsHandle(hostname, this.contextInfo.ModeName, this.contextInfo.CipherName, Domain, password, isServer, ref this.credentialHandle, ref this.ContextHandle);
            }
        }

        /// <summary>
        /// Returns an empty string before a context exists. Kerberos reads its name through one
        /// attribute query and other packages through another.
        /// </summary>
        public string GetUserName()
        {
            if (ContextHandle == null)
                return "";

            if (IsKerberos())
                return QueryNativeUserName();

            return QueryUserName();
        }

        /// <summary>
        /// The returned token belongs to the caller, who closes it with CloseToken. Zero comes back
        /// when no context exists, and a non-zero status throws.
        /// </summary>
        public IntPtr GetSecurityToken()
        {
            if (ContextHandle == null)
                return IntPtr.Zero;

            IntPtr token = IntPtr.Zero;
            int result;

            // obtain and return access token
            result = SecurityBase.QuerySecurityContextToken(this.ContextHandle, out token);

            if (result != 0)
            {
                throw new SystemException(String.Format("Error consuming security token ({0:X8}): {1}", result, WinNative.GetLastErrorMessage()));
            }

            return token;
        }

        public void CloseToken(IntPtr pHandle)
        {
            if (pHandle == IntPtr.Zero)
                return;
            SecurityBase.CloseHandle(pHandle);
        }

        private unsafe int QueryNativeNames(SecHandle handle, uint attribute, ref AuthNameBuffer names)
        {
            fixed (AuthNameBuffer* ptr = &names)
            {
                return SecurityBase.QueryContextAttributes(handle, attribute, ptr);
            }
        }

        private unsafe int QueryNames(SecHandle handle, uint attribute, ref ContextNameInfo names)
        {
            fixed (ContextNameInfo* ptr = &names)
            {
                return SecurityBase.QueryContextAttributes(handle, attribute, ptr);
            }
        }

        /// <summary>
        /// Queries attribute 13 into an AuthNameBuffer and copies the client name as an ANSI
        /// string. The finally block frees both returned name buffers after the copy, and an empty
        /// string comes back when no client name was given.
        /// </summary>
        private unsafe string QueryNativeUserName()
        {
            AuthNameBuffer names = default(AuthNameBuffer);
            int result = QueryNativeNames(ContextHandle, 13u, ref names);
            if (result != 0)
            {
                throw new SystemException(String.Format("Could not query for authenticated user name ({0:X8}): {1}", result, WinNative.FormatErrorMessage(result)));
            }
            try
            {
                if (names.ClientName != IntPtr.Zero)
                {
                    return Marshal.PtrToStringAnsi(names.ClientName);
                }
            }
            finally
            {
                if (names.ClientName != IntPtr.Zero)
                {
                    SecurityBase.FreeContextBuffer(names.ClientName.ToPointer());
                }
                if (names.ServerName != IntPtr.Zero)
                {
                    SecurityBase.FreeContextBuffer(names.ServerName.ToPointer());
                }
            }
            return "";
        }

        /// <summary>
        /// Same pattern with attribute 1, where only the UserName buffer is copied and freed.
        /// </summary>
        private unsafe string QueryUserName()
        {
            ContextNameInfo names = default(ContextNameInfo);
            int result = QueryNames(ContextHandle, 1u, ref names);
            if (result != 0)
            {
                throw new SystemException(String.Format("Could not query for authenticated user name ({0:X8}): {1}", result, WinNative.FormatErrorMessage(result)));
            }
            try
            {
                if (names.UserName != IntPtr.Zero)
                {
                    return Marshal.PtrToStringAnsi(names.UserName);
                }
            }
            finally
            {
                if (names.UserName != IntPtr.Zero)
                {
                    SecurityBase.FreeContextBuffer(names.UserName.ToPointer());
                }
            }
            return "";
        }

        /// <summary>
        /// Makes sure handles exist, then hands the stored package and both handles by ref to
        /// ProcessSecurityToken, which may replace them; that call's bool is returned.
        /// </summary>
        public bool ProcessToken(string hostname, bool isServer, bool authOnly, byte[] inBytes, out byte[] outBytes)
        {
            outBytes = null;

            if (credentialHandle == null || this.ContextHandle == null)
            {
                AcquireCredentials(hostname, isServer);
            }

            return ProcessSecurityToken(contextInfo.ModeName, hostname, isServer, inBytes, authOnly, ref credentialHandle, ref this.ContextHandle, out outBytes);
        }

        public byte[] Encrypt(byte[] inBytes)
        {
            return EncryptMessage(inBytes, 0);
        }

        /// <summary>
        /// Passes features through to DecryptMessage with 0 as the second argument, as Encrypt does
        /// for EncryptMessage.
        /// </summary>
        public void Decrypt(byte[] inBytes, byte[] features)
        {
            DecryptMessage(inBytes, 0, features);
        }

        // Returns the name of a Domain Controller, trying the given name first
        // and falling back to the default domain if that lookup fails.
        public string GetDomainControllerName(string domainQueryName)
        {
            IntPtr pInfo = IntPtr.Zero;
            uint result;
            try
            {
                // domainQueryName goes in as the computer to run on, not as the domain to search.
                result = DsGetDcName(domainQueryName, // name of computer to execute on
                    null, // name of domain to get DC from (current domain)
                    IntPtr.Zero, // domain GUID
                    null, // site name
                    DsReturnDnsName, // flags
                    out pInfo); //output info structure
                // Any failure repeats the lookup with all-null arguments, so only a second failure
                // throws.
                if (result != 0)
                {
                    // Try with the default domain and server
                    result = DsGetDcName(null, // name of computer to execute on (null for this computer)
                        null, // name of domain to get DC from (current domain)
                        IntPtr.Zero, // domain GUID
                        null, // site name
                        DsReturnDnsName, // flags
                        out pInfo); //output info structure
                }

                if (result != 0)
                {
                    throw new SystemException(String.Format("Could not query for the Domain Controller information ({0:X8}): {1}", result, WinNative.FormatErrorMessage((int)result)));
                }

                DomainInfo DCinfo = (DomainInfo)Marshal.PtrToStructure(pInfo, typeof(DomainInfo));
                return DCinfo.DomainControllerName;

            }
            finally
            {
                if (pInfo != IntPtr.Zero)
                    NetApiBufferFree(pInfo);
            }
        }
    }
}
