/*
 * Builds a key object from an RSAParameters structure by copying each byte-array member that is
 * present and non-empty into a numbered field, then calls Initialize. The mapping is Modulus to
 * Primary, Exponent to Secondary, D to Tertiary, P to Quaternary, Q to Quinary and InverseQ to
 * Octonary. Only these six members are read.
 */
namespace Codec {
    using System;
    using System.Security;
    using System.Security.Cryptography;

    internal sealed class RsaSection : ExtendedHandler {
        public RsaSection(RSAParameters parameters, string identifier) {
            try {
                // A null or zero-length member leaves its field unassigned instead of throwing, so
                // a public-only key (Modulus and Exponent) still reaches Initialize.
                if ((parameters.Exponent != null) && (parameters.Exponent.Length > 0)) {
                    this.Secondary = new BigNumber(1, parameters.Exponent);
                }
                if ((parameters.Modulus != null) && (parameters.Modulus.Length > 0)) {
                    base.Primary = new BigNumber(1, parameters.Modulus);
                }
                if ((parameters.D != null) && (parameters.D.Length > 0)) {
                    base.Tertiary = new BigNumber(1, parameters.D);
                }
                if ((parameters.P != null) && (parameters.P.Length > 0)) {
                    base.Quaternary = new BigNumber(1, parameters.P);
                }
                if ((parameters.Q != null) && (parameters.Q.Length > 0)) {
                    this.Quinary = new BigNumber(1, parameters.Q);
                }
                if ((parameters.InverseQ != null) && (parameters.InverseQ.Length > 0)) {
                    base.Octonary = new BigNumber(1, parameters.InverseQ);
                }
            } catch (Exception) {
                // Any exception from building a BigNumber is rethrown as WrappedException code
                // 280, which hides the original exception type.
                throw new WrappedException(280, ErrorMessages.Get('/', 2, 2043366600, 7));
            }
            this.Initialize(identifier);
        }

        [SecuritySafeCritical]
        static RsaSection() {
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
