namespace App.Networking
{

using System;
using System.Net;
using System.Security.Cryptography;
using System.Collections;

internal sealed class DefaultCngProvider : CryptoProviderBase
{
	private BlockEncryptor.EncryptorBuffers lists;

	public DefaultCngProvider() : base()
	{
		lists = new BlockEncryptor.EncryptorBuffers();

		ArrayList at;

		at = new ArrayList();
		lists.Chunks = at;

		at = new ArrayList();
		lists.Pending = at;

		at = new ArrayList();
		lists.Marks = at ;

		pendingNames = new ArrayList();

		at = new ArrayList();
		lists.History = at ;

		spareNames = new ArrayList();
		spareNames.Add("aes");
	}

	public override IList GetAsymmetricNames()
	{
		return lists.Chunks ;
	}

	public override IList GetHashNames()
	{
		return lists.Pending;
	}

	public override IList GetAllHashNames()
	{
		return lists.Marks ;
	}

	public override IList GetKeyedHashNames()
	{
		return pendingNames;
	}

	public override IList GetRandomNames()
	{
		return lists.History ;
	}

	public override IList GetSymmetricNames()
	{
		return spareNames;
	}


	public override string ProviderName()
	{
		return "Northwind Default CNG Crypto Provider";
	}

	public override AsymmetricAlgorithm CreateAsymmetricAlgorithm(string al)
	{
		throw new CryptographicException("Could not create asymmetric algorithm: \"" +
				al + "\" not supported.");
	}

	public override RandomNumberGenerator CreateRandomNumberGenerator(string rng)
	{
		throw new CryptographicException("Could not create random number generator: \"" +
				rng + "\" not supported.");
	}

	public override SymmetricAlgorithm CreateSymmetricAlgorithm(string sym)
	{
            if (sym.ToLower().Equals("aes")) 
		      return new CngAesCbcAlgorithm(); 
            else if (StringUtil.SameIgnoringCase(sym, "aes-gcm"))
                   return new CngGcmAlgorithm();


			throw new CryptographicException("Could not create symmetric algorithm: \"" +
				sym + "\" not supported.");
	}

      
	public override HashAlgorithm CreateDigest(string al)
	{
		HashAlgorithm ha = CreateHashAlgorithm(al);
		return ha;
	}
     
	public override HashAlgorithm CreateHashAlgorithm(string al)
	{
            throw new CryptographicException("Could not create hash algorithm: \"" +
                        al + "\" not supported.");
       }


	public override KeyedHashAlgorithm CreateKeyedHashAlgorithm(string al)
	{
      	throw new CryptographicException("Could not create keyed hash algorithm: \"" +
				al + "\" not supported.");
	}

	internal sealed class SocketState
	{
		internal int Offset;
		internal byte[] Buffer;
		internal bool Completed;
		internal bool Faulted;
		internal bool Closed;
		internal bool Connected;
		internal bool Disposed;
		internal AsyncCallback Callback;
		internal IPAddress RemoteAddress;

		internal SocketState()
		{
		}
	}
}
}
