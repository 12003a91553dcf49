/*
 * Holds the process-wide crypto provider and defines the contract that every concrete provider
 * implements. Callers switch the active provider through SetFipsMode, SetProvider or
 * CreateProviderById, then read it with GetProvider and ask it to build hash, keyed hash, random,
 * symmetric or asymmetric algorithms by name. Each subclass exposes the names it supports as
 * lists, and the Is*Name checks scan those lists so a caller can test a name before asking for an
 * instance. Until something else is set, the static current field holds a DefaultCryptoProvider.
 */
namespace App.Networking
{
    using System;
    using System.Collections;
    using System.Security.Cryptography;

    internal abstract class CryptoProviderBase
    {
        // Methods
        protected CryptoProviderBase()
        {
        }

        public static void SetFipsMode(bool a)
        {
            // true maps to id 2, which is FipsCryptoProvider; false maps to id 1, which
            // CreateProviderById treats as the default provider.
            SetProvider(CreateProviderById(a ? 2 : 1));
        }

        public static bool IsFipsProvider()
        {
            // FipsCryptoProvider is sealed, so this type test matches only that exact type.
            return current is FipsCryptoProvider;
        }

        /// <summary>
        /// Accepts either a provider instance or a provider name. Any other value, including null,
        /// leaves the current provider unchanged because neither type test matches.
        /// </summary>
        public static void SetProvider(object a)
        {
            if (a is CryptoProviderBase)
            {
                current = (CryptoProviderBase) a;
            }
            else if (a is string)
            {
                string _string = (string) a;
                // An empty name, or the default provider's name in any letter case, selects a new
                // DefaultCryptoProvider.
                if (_string.Length == 0 || ByteUtil.SameIgnoringCase(_string, DefaultCryptoProvider.defaultProviderName))
                {
                    current = new DefaultCryptoProvider();
                }
                else if (ByteUtil.SameIgnoringCase(_string, "/n software Default FIPS-Compliant Crypto Provider"))
                {
                    current = new FipsCryptoProvider();
                }
                else
                {
                    try
                    {
                        // Any other name goes to ReflectedCngProvider. If its construction throws,
                        // current keeps its previous value and the failure is rethrown as a
                        // CryptoException with code 202.
                        current = new ReflectedCngProvider(_string);
                    }
                    catch (Exception exception)
                    {
                        throw new CryptoException(exception, 202, "Could not set default crypto provider: " + CryptoException.DescribeException(exception));
                    }
                }
            }
        }

        public static CryptoProviderBase GetProvider()
        {
            return current ;
        }

        /// <summary>
        /// Ids 2, 3 and 4 select the FIPS, platform and DefaultCngProvider providers, and every
        /// other value, for example 0, 1 or 99, falls back to DefaultCryptoProvider. The provider
        /// is only returned here, not installed; SetFipsMode installs it.
        /// </summary>
        public static CryptoProviderBase CreateProviderById(int a)
        {
            object obj2;
            if (2 == a)
            {
                obj2 = new FipsCryptoProvider();
            }
            else if (3 == a)
            {
                obj2 = new PlatformCryptoProvider();
            }
            else if (4 == a)
            {
                obj2 = new DefaultCngProvider();
            }
            else
            {
                obj2 = new DefaultCryptoProvider();
            }
            return (CryptoProviderBase) obj2;
        }

        private bool ContainsName(IList a, string b)
        {
            // Linear scan that stops at the first entry NamesEqualIgnoreCase reports equal to b.
            // Each entry is cast to string before the comparison.
            for (int i = 0; i < a.Count; i++)
            {
                if (CryptoHelpers.NamesEqualIgnoreCase(b, (string) a[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAsymmetricName(string a)
        {
            // Any exception from the subclass's list getter, or from the string cast inside
            // ContainsName, is swallowed and reported as "not a known name".
            try
            {
                return this.ContainsName(this.GetAsymmetricNames(), a);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsKeyedHashName(string a)
        {
            try
            {
                return this.ContainsName(this.GetKeyedHashNames(), a);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsSymmetricName(string a)
        {
            try
            {
                return this.ContainsName(this.GetSymmetricNames(), a);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static object CreateInstanceOf(Type a)
        {
            // Uses the type's public parameterless constructor.
            return Activator.CreateInstance(a);
        }

        public abstract string ProviderName();
        public abstract IList GetAsymmetricNames();
        public abstract IList GetHashNames();
        public abstract IList GetAllHashNames();
        public abstract IList GetKeyedHashNames();
        public abstract IList GetRandomNames();
        public abstract IList GetSymmetricNames();
        public abstract AsymmetricAlgorithm CreateAsymmetricAlgorithm(string p0);
        public abstract HashAlgorithm CreateHashAlgorithm(string p0);
        public abstract HashAlgorithm CreateDigest(string p0);
        public abstract KeyedHashAlgorithm CreateKeyedHashAlgorithm(string p0);
        public abstract RandomNumberGenerator CreateRandomNumberGenerator(string p0);
        public abstract SymmetricAlgorithm CreateSymmetricAlgorithm(string p0);

        // Fields
        internal IList hashNames;
        /// <summary>
        /// These lists live on the base class but are filled by the subclasses. The FIPS provider
        /// fills fipsHashNames, hashNamesWithLegacy and randomNames. The platform provider fills
        /// asymmetricNames, platformHashNames and platformRandomNames. The default provider fills
        /// hashNames.
        /// </summary>
        internal ArrayList fipsHashNames;
        internal ArrayList hashNamesWithLegacy;
        internal ArrayList randomNames;
        internal ArrayList asymmetricNames;
        internal ArrayList platformHashNames;
        internal ArrayList platformRandomNames;
        internal ArrayList pendingNames;
        internal ArrayList spareNames;
        /// <summary>
        /// Shared by all callers in the process. SetProvider replaces it, and SetFipsMode also goes
        /// through SetProvider.
        /// </summary>
        private static CryptoProviderBase current = new DefaultCryptoProvider();
    }
}
