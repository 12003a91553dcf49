namespace App.Networking
{
	/// <summary>The field an elliptic curve is defined over (PrimeField).</summary>
	internal abstract class EcPointCoords
	{
	}

	/// <summary>Base of the key specifications the key factories take (RSA and DSA public/private specs).</summary>
	internal abstract class Mb
	{
	}
}
