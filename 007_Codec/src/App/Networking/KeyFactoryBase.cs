/*
 * Abstract base for key factories. CreateFactory picks the RSA or DSA subclass by algorithm name
 * and passes the provider string to its constructor, which keeps it in algorithmName. GetInstance
 * passes a null provider.
 */
using System;

namespace App.Networking
{
	internal abstract class KeyFactoryBase
	{
		public abstract IPublicKey GeneratePublic(KeySpec keySpec);

		public abstract IPrivateKey GeneratePrivate(KeySpec keySpec);

		protected KeyFactoryBase(string provider)
		{
			this.algorithmName = provider;
		}

		public static KeyFactoryBase GetInstance(string algorithm)
		{
			return KeyFactoryBase.CreateFactory(algorithm, null);
		}

		public static KeyFactoryBase CreateFactory(string algorithm, string provider)
		{
			KeyFactoryBase factory;
			// Matching is exact and case-sensitive, so "rsa" throws. A null algorithm throws
			// NullReferenceException from the Equals call.
			if (algorithm.Equals("RSA"))
			{
				factory = new RsaKeyFactory(provider);
			}
			else if (algorithm.Equals("DSA"))
			{
				factory = new DsaKeyFactory(provider);
			}
			else
			{
				throw new Exception("Unknown private key algorithm: " + algorithm);
			}

			return factory;
		}

		protected string algorithmName = null;
	}
}
