/*
 * Wraps the unsafe SSPI and CryptoAPI calls a TLS session needs. It applies a shutdown or alert
 * control token to a context, reads the connection, stream-size and remote-certificate attributes,
 * and checks a peer certificate chain against the SSL policy. Where native code writes into caller
 * structures, the helpers pin them with fixed and build a one-buffer SecBufferDesc or a parameter
 * block pointing into them. SendTlsAlert applies its token and then runs one Accept or Initialize
 * step whose output descriptor is that same buffer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
    unsafe internal sealed class NativeSecurity
    {
        /// <summary>
        /// Points the caller's buffer at the local num, so vt refers to freed stack memory once
        /// this returns; the ApplyControlToken status is returned unchanged.
        /// </summary>
        internal static int ShutdownSchannel(ref SecBuffer vt, ref SecHandle pHandle)
        {
            SecBufferDesc afd = default(SecBufferDesc);
            uint num = 1; // SCHANNEL_SHUTDOWN
            // The pin keeps vt in place while the descriptor holds its address.
            fixed (SecBuffer* ptr = &vt)
            {
                vt.pvBuffer = (byte*)&num;
                vt.BufferType = 2;
                vt.cbBuffer = 4;
                afd.cBuffers = 1u;
                afd.pBuffers = ptr;
                afd.ulVersion = 0u;
                return WinSSL.ApplyControlToken.Invoke(pHandle, ref afd);
            }
        }

        /// <summary>
        /// Returns the status of applying the token if it is negative, otherwise the status of the
        /// context call that follows. In both branches pClientHandle goes in as the credential and
        /// pServerHandle as the context.
        /// </summary>
        internal static int SendTlsAlert(ref SecBuffer vt, SecHandle pClientHandle, SecHandle pServerHandle, uint inFlags, bool isServer, bool sendAlert, uint alertId)
        {
            SecBufferDesc afd = default(SecBufferDesc);
            
            fixed (SecBuffer* pBuffer = &vt)
            {
                var SchannelAlert = new SCHANNEL_ALERT_TOKEN();
                SchannelAlert.dwTokenType = 2; //TokenType;
                // A true sendAlert selects alert type 2 and false selects 1, while the alert
                // number is taken from alertId as given.
                SchannelAlert.dwAlertType = (uint)(sendAlert ? 2 : 1);
                SchannelAlert.dwAlertNumber = (uint)alertId;

                // The token lives in this stack frame, so vt must not be read after the method
                // returns.
                vt.pvBuffer = (byte*)&SchannelAlert;
                vt.BufferType = 2; //TokenType;
                vt.cbBuffer = sizeof(SCHANNEL_ALERT_TOKEN);

                afd.cBuffers = 1;
                afd.pBuffers = pBuffer;
                afd.ulVersion = 0;

                int securityStatus = WinSSL.ApplyControlToken.Invoke(pServerHandle, ref afd);

                // A negative SSPI status is a failure, and the follow-up context call is then
                // skipped.
                if (securityStatus < 0)
                {
                    return securityStatus;
                }

                uint outFlags = 0;
                ulong tokenExpiry = 0;

                // Servers and clients advance the context through different SSPI functions. Both
                // receive afd as the output descriptor, and the returned attributes and expiry
                // stay in locals and are discarded.
                if (isServer)
                {
                    securityStatus = SecurityBase.AcceptSecurityContext(pClientHandle,
                                                                        pServerHandle,
                                                                        null,
                                                                        inFlags, // requested attributes
                                                                        0x00000010,
                                                                        null,
                                                                        &afd, // buffer holding the alert token
                                                                        ref outFlags, // returned attributes
                                                                        ref tokenExpiry // time when the context expires
                                                                        );
                }
                else
                {
                    securityStatus = SecurityBase.InitializeSecurityContext(pClientHandle,
                                                                            pServerHandle,
                                                                            null,
                                                                            inFlags, // requested attributes
                                                                            0,
                                                                            0x00000010,
                                                                            null,
                                                                            0,
                                                                            null,
                                                                            &afd, // buffer holding the alert token
                                                                            ref outFlags, // returned attributes
                                                                            ref tokenExpiry // time when the context expires
                                                                            );
                }

                return securityStatus;
            }
        }

        /// <summary>
        /// The SecBuffer is passed by value, and only its pointer is read.
        /// </summary>
        internal static IntPtr GetBufferPointer(SecBuffer vt)
        {
            return (IntPtr)vt.pvBuffer;
        }

        /// <summary>
        /// The pointer goes to FreeContextBuffer, so it has to come from a buffer SSPI allocated.
        /// </summary>
        internal static void FreeBuffer(SecBuffer vt)
        {
            SecurityBase.FreeContextBuffer(vt.pvBuffer);
        }

        internal static int QueryConnectionInfo(SecHandle s, ref SecPkgContext_ConnectionInfo p)
        {
            fixed (SecPkgContext_ConnectionInfo* pConnectionInfo = &p)
            {
                // Pinning lets QueryContextAttributes fill the caller's structure in place.
                return SecurityBase.QueryContextAttributes(s, SECPKG_ATTR.CONNECTION_INFO, pConnectionInfo);
            }
        }

        internal static int QueryStreamSizes(SecHandle s, ref SecPkgContext_StreamSizes p)
        {
            fixed (SecPkgContext_StreamSizes* pStreamSizes = &p)
            {
                // Same in-place pattern as the connection query, for the stream-size attribute.
                return SecurityBase.QueryContextAttributes(s, SECPKG_ATTR.STREAM_SIZES, pStreamSizes);
            }
        }


        /// <summary>
        /// _info seeds the pointer and is then overwritten with whatever SSPI wrote back, whether
        /// or not the call succeeded; the status is returned.
        /// </summary>
        internal static int QueryRemoteCertificate(SecHandle pHandle, ref IntPtr _info)
        {
            CERT_CONTEXT* cert_context = (CERT_CONTEXT*)(void*)_info;
            var result = SecurityBase.QueryContextAttributes(pHandle,
                                                             SECPKG_ATTR.REMOTE_CERT_CONTEXT,
                                                             &cert_context);
            _info = (IntPtr)cert_context;

            return result;
        }

        /// <summary>
        /// Fills the SSL extra-policy block and the chain-policy parameters on the stack, resets
        /// the caller's status block, and passes everything to CryptApi.VerifyChainPolicy. The
        /// outcome comes back through the bool and through policyStatus.
        /// </summary>
        internal static bool VerifyCertificateChainPolicy(string serverName, IntPtr hPeerCertContext, uint usTrustedRoot, int UsageCase, ref CERT_CHAIN_POLICY_STATUS policyStatus)
        {
            SslPolicyExtra sslPolicy;
            CertChainParams policyParams;
            fixed (char* ptr = serverName)
            {
                // Prepare SSL-specific part of structure

                sslPolicy.cbSize = sizeof(SslPolicyExtra);
                sslPolicy.dwAuthType = usTrustedRoot;
                sslPolicy.fdwChecks = 0U;
                // With the top bit of UsageCase set, no server name goes into the SSL block. A
                // negative UsageCase sign-extends, so the test against the long mask is non-zero;
                // a UsageCase of 1 passes serverName.
                sslPolicy.pwszServerName = (UsageCase & 0x80000000L) != 0L ? null : ptr;

                //Prepare main structure

                policyParams.cbSize = sizeof(CertChainParams);
                // The whole UsageCase value is also passed on as the chain flags.
                policyParams.dwFlags = UsageCase;
                policyParams.pvExtraPolicyPara = &sslPolicy;

                // Prepare the (out) structure (we will receive the policy verification status)

                policyStatus.cbSize = sizeof(CERT_CHAIN_POLICY_STATUS);
                // The status block is cleared before the call, so error or index values left by
                // the caller never survive it.
                policyStatus.dwError = 0;
                policyStatus.lChainIndex = 0;
                policyStatus.lElementIndex = 0;
                policyStatus.pvExtraPolicyStatus = null;

                // Pinned so the native call writes its verdict straight into the caller's struct.
                fixed (CERT_CHAIN_POLICY_STATUS* _statusSsl = &policyStatus)
                {
                    return CryptApi.VerifyChainPolicy((void*)4 /*CERT_CHAIN_POLICY_SSL*/, (void*)hPeerCertContext, &policyParams, _statusSsl);
                }
            }
        }
    }
}
