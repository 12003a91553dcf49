namespace App.Networking
{

using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Collections;

internal sealed class ReflectedCngProvider : CryptoProviderBase
{
	internal static byte[] ScratchBytes;

	private static string Capitalize(string s)
	{
		char c = s[0];
		if (!char.IsUpper(c))
		{
			s = char.ToUpper(c) + s.Substring(1);
		}
		return s;
	}

	private static object CallMethod(object o, string n, object[] a)
	{
		try
		{
			n = Capitalize(n);

			// Get method types.
			System.Type[] t = new System.Type[0];
			if (a != null)
			{
				t = new System.Type[a.Length];
				for (int ln = 0; ln < a.Length; ln++)
				{
					t[ln] = a[ln].GetType();
				}
			}

			System.Type cl = o.GetType();
			MethodInfo m = cl.GetMethod(n, t);
			return m.Invoke(o, a);
		}
		catch (System.Exception e)
		{
			throw new CryptographicException("Could not call method \"" + n +
						"\": method does not exist.");
		}
	}

	private static object CreateInstance(
			object o, string mn, string al, string it)
	{
		try
		{
			return CallMethod(o, mn, new object[] {al});
		}
		catch (System.Exception e)
		{
			throw new CryptographicException("Could not create instance of " +
						it + " \"" + al + "\": " + CryptoException.DescribeException(e));
		}
	}

	private string typeName;
	private object provider;

      public ReflectedCngProvider(string cl) : base()
	{
		provider = CreateInstanceOf(System.Type.GetType(cl));
		
		this.typeName = cl;
	}

	public override string ProviderName()
	{
		return this.typeName;
	}



	public override IList GetAsymmetricNames()
	{
		return (IList) CallMethod(provider, "getAsymmetricAlgorithms", null);
	}

	public override IList GetHashNames()
	{
		return CallMethod(provider, "getHashAlgorithms", null) as IList;
	}


	public override IList GetAllHashNames()
	{
		try
		{
			return (IList) CallMethod(provider, "getTLSHashAlgorithms", null);
		}
		catch (CryptographicException e)
		{
                  return this.GetHashNames() ;
		}
	}



	public override IList GetKeyedHashNames()
	{
		return CallMethod(provider, "getKeyedHashAlgorithms", null) as IList;
	}

	public override IList GetRandomNames()
	{
		return (IList) CallMethod(provider, "getRandomNumberGenerators", null);
	}

	public override IList GetSymmetricNames()
	{
		return (IList) CallMethod(provider, "getSymmetricAlgorithms", null);
	}

	public override AsymmetricAlgorithm CreateAsymmetricAlgorithm(string al)
	{
		return CreateInstance(provider, "getAsymmetricAlgorithm", al,
				"asymmetric algorithm") as AsymmetricAlgorithm;
	}

	public override HashAlgorithm CreateHashAlgorithm(string al)
	{
		return CreateInstance(provider, "getHashAlgorithm", al,
				"hash algorithm") as HashAlgorithm; 
	}

      public override HashAlgorithm CreateDigest(string al)
	{
		try
		{
			return (HashAlgorithm)CreateInstance(provider, "getHashAlgorithm", al,
					"tls hash algorithm");
		}
             catch (CryptographicException e)
             {
                   return CreateHashAlgorithm(al);
             }
	}



	public override KeyedHashAlgorithm CreateKeyedHashAlgorithm(string al)
	{
		return (KeyedHashAlgorithm) CreateInstance(provider,
				"getKeyedHashAlgorithm", al,
				"keyed hash algorithm");
	}

	public override RandomNumberGenerator CreateRandomNumberGenerator(string rng)
	{
		return (RandomNumberGenerator) CreateInstance(provider,
				"getRandomNumberGenerator", rng,
				"random number generator");
	}

	public override SymmetricAlgorithm CreateSymmetricAlgorithm(string sym)
	{
		return (SymmetricAlgorithm) CreateInstance(provider,
				"getSymmetricAlgorithm", sym,
				"symmetric algorithm");
	}
}
}
