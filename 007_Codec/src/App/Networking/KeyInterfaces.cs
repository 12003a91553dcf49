namespace App.Networking
{
	/// <summary>A key's encoded form (the key classes of the key factories and the EC/EdDSA keys).</summary>
	internal interface IKeyEncoder
	{
		byte[] GetEncoded();
	}

	/// <summary>A public key.</summary>
	internal interface IPublicKey
	{
		byte[] GetEncoded();
	}

	/// <summary>A private key.</summary>
	internal interface IPrivateKey
	{
		byte[] GetEncoded();
	}

	/// <summary>An RSA key: its modulus.</summary>
	internal interface MV
	{
		BigNumber GetModulus();
	}

	/// <summary>An RSA public key.</summary>
	internal interface RsaPublicKeyStructure : MV
	{
		BigNumber GetPublicExponent();
	}

	/// <summary>An RSA private key.</summary>
	internal interface PrivateKeyInfo : MV
	{
		BigNumber GetPrivateExponent();
	}

	/// <summary>
	/// An RSA private key with its CRT values, under the key factory's names: GetCrtCoefficient is
	/// d mod (q-1) (DQ) and GetPrimeExponentQ the coefficient q^-1 mod p (InverseQ), as
	/// RsaPrivateCrtKeySpec takes them and RsaKeyFactory's Equals pairs them.
	/// </summary>
	internal interface RsaPrivateKeyStructure : PrivateKeyInfo
	{
		BigNumber GetPublicExponent();
		BigNumber GetPrimeP();
		BigNumber GetPrimeQ();
		BigNumber GetPrimeExponentP();
		BigNumber GetPrimeExponentQ();
		BigNumber GetCrtCoefficient();
	}

	/// <summary>DSA domain parameters.</summary>
	internal interface DsaParameterStructure
	{
		BigNumber GetP();
		BigNumber GetQ();
		BigNumber GetG();
	}

	/// <summary>A DSA key: its domain parameters.</summary>
	internal interface DsaKeyInfo
	{
		DsaParameterStructure GetParameters();
	}

	/// <summary>A DSA public key.</summary>
	internal interface DsaPublicKeyStructure : DsaKeyInfo
	{
		BigNumber GetY();
	}

	/// <summary>A DSA private key.</summary>
	internal interface DsaPublicKeyInfo : DsaKeyInfo
	{
		BigNumber GetX();
	}

	/// <summary>An EC key: its curve.</summary>
	internal interface IEcKeyPair
	{
		EcDomainParameters GetCurve();
	}

	/// <summary>An EC public key.</summary>
	internal interface EcdsaKeyBase : IEcKeyPair
	{
		AffinePoint GetPublicPoint();
	}

	/// <summary>An EC private key.</summary>
	internal interface EcdhKeyBase : IEcKeyPair
	{
		BigNumber GetPrivateValue();
	}
}

namespace App.Networking
{
	internal partial class pW
	{
		/// <summary>A DSA private key's domain parameters.</summary>
		internal struct cj
		{
			internal DsaParameterStructure B;
		}
	}
}
