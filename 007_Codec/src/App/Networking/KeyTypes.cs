namespace App.Networking
{
	/// <summary>The field an elliptic curve is defined over (PrimeField).</summary>
	internal abstract class EcPointCoords
	{
	}

	/// <summary>Base of the key specifications the key factories take (RSA and DSA public/private specs).</summary>
	internal abstract class KeySpec
	{
	}

	/// <summary>A key kept in a store: the config property names that select it, and whether a store backs it (Certificate, the certificate dialog's key).</summary>
	internal interface SshKeyBase
	{
		string[] GetPropertyNames();
		bool IsStoreBacked();
	}
}
