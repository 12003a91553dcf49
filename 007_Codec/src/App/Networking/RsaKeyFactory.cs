/*
 * Turns RSA key specs into key objects. GeneratePublic wraps an RsaPublicKeySpec, and
 * GeneratePrivate picks the CRT or the plain private class by the spec's runtime type. Each key
 * class reads the spec's numbers into its own fields in the constructor and hashes on the modulus
 * alone. Each compares by value with any object of its matching interface. The public and CRT
 * classes build their encodings through BerCodec in stages: an algorithm block and a key block,
 * joined in an outer sequence.
 */
using System;

namespace App.Networking
{
	internal sealed class RsaKeyFactory : KeyFactoryBase
	{
		internal RsaKeyFactory() : base(null)
		{
		}

		internal RsaKeyFactory(string text) : base(text)
		{
		}

		public override IPublicKey GeneratePublic(KeySpec keySpec)
		{
			if (!(keySpec is RsaPublicKeySpec))
			{
				throw new Exception("KeySpec must be an RSA public key spec.");
			}

			return new RsaKeyFactory.RsaPublicKeyImpl((RsaPublicKeySpec)keySpec);
		}

		public override IPrivateKey GeneratePrivate(KeySpec keySpec)
		{
			IPrivateKey result;
			if (!(keySpec is RsaPrivateKeySpec))
			{
				throw new Exception("KeySpec must be an RSA public key spec.");
			}

			// RsaPrivateCrtKeySpec derives from RsaPrivateKeySpec, so both kinds of spec pass the
			// check above. This test sends CRT specs to the class that keeps all eight values.
			if (keySpec is RsaPrivateCrtKeySpec)
			{
				result = new RsaKeyFactory.RsaPrivateCrtKeyImpl((RsaPrivateCrtKeySpec)keySpec);
			}
			else
			{
				result = new RsaKeyFactory.RsaPrivateKeyImpl((RsaPrivateKeySpec)keySpec);
			}

			return result;
		}

		private sealed class RsaPublicKeyImpl : RsaPublicKeyStructure, IPublicKey, IKeyEncoder, MV
		{
			private BigNumber modulus = null;

			private BigNumber publicExponent = null;

			internal RsaPublicKeyImpl(RsaPublicKeySpec spec)
			{
				this.modulus = spec.GetModulus();
				this.publicExponent = spec.GetPublicExponent();
			}

			public BigNumber GetPublicExponent()
			{
				return this.publicExponent;
			}

			public BigNumber GetModulus()
			{
				return this.modulus;
			}

			/// <summary>
			/// Stage one encodes the algorithm object identifier followed by a null. Stage two
			/// encodes the modulus and then the public exponent as tag-2 integers and calls
			/// SetSequenceTag.
			/// </summary>
			public byte[] GetEncoded()
			{
				BerCodec vd = new BerCodec();
				vd.WriteObjectIdentifier("1.2.840.113549.1.1.1");
				vd.WriteNull();
				byte[] array = vd.GetEncodedBytes();
				vd = new BerCodec();
				vd.WriteTaggedBytes(this.modulus.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.publicExponent.ToBigEndianBytes(), 2);
				vd.SetSequenceTag();
				byte[] array2 = vd.GetEncodedBytes();
				// The inner block is copied one byte in, and that first byte is set to 0, the
				// unused-bit count that tag-3 BIT STRING content starts with.
				byte[] array3 = new byte[array2.Length + 1];
				Array.Copy(array2, 0, array3, 1, array2.Length);
				array3[0] = 0;
				vd = new BerCodec();
				// Outer layout: the algorithm block under tag 48, then the key block under tag 3,
				// with SetSequenceTag called last.
				vd.WriteTaggedBytes(array, 48);
				vd.WriteTaggedBytes(array3, 3);
				vd.SetSequenceTag();
				return vd.GetEncodedBytes();
			}

			/// <summary>
			/// Uses only the modulus, which Equals also compares, so equal keys hash alike; a null
			/// modulus gives 0.
			/// </summary>
			public override int GetHashCode()
			{
				return this.modulus == null ? 0 : this.modulus.GetHashCode();
			}

			/// <summary>
			/// Equality is by value against any RsaPublicKeyStructure, using modulus and exponent.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is RsaPublicKeyStructure))
				{
					return false;
				}

				RsaPublicKeyStructure other = (RsaPublicKeyStructure)obj;
				return other.GetModulus().Equals(this.modulus) && other.GetPublicExponent().Equals(this.publicExponent);
			}
		}

		/// <summary>
		/// A private key that holds only the modulus and the private exponent.
		/// </summary>
		private sealed class RsaPrivateKeyImpl : PrivateKeyInfo, IPrivateKey, IKeyEncoder, MV
		{
			private BigNumber privateExponent;

			private SignedDataContent.F modulusHolder;

			internal RsaPrivateKeyImpl(RsaPrivateKeySpec spec)
			{
				this.modulusHolder = new SignedDataContent.F();
				this.modulusHolder.B = null;
				this.privateExponent = null;
				this.modulusHolder.B = spec.GetModulus();
				this.privateExponent = spec.GetPrivateExponent();
			}

			public BigNumber GetPrivateExponent()
			{
				return this.privateExponent;
			}

			public BigNumber GetModulus()
			{
				return this.modulusHolder.B;
			}

			public byte[] GetEncoded()
			{
				return null;
			}

			public override int GetHashCode()
			{
				return this.modulusHolder.B == null ? 0 : this.modulusHolder.B.GetHashCode();
			}

			/// <summary>
			/// Matches any PrivateKeyInfo whose modulus and private exponent equal this key's. That
			/// includes a CRT key with the same two values.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is PrivateKeyInfo))
				{
					return false;
				}

				PrivateKeyInfo other = (PrivateKeyInfo)obj;
				return other.GetModulus().Equals(this.modulusHolder.B) && other.GetPrivateExponent().Equals(this.privateExponent);
			}
		}

		/// <summary>
		/// A private key that keeps all eight CRT values; GetPrimeQ returns fourthItem.
		/// </summary>
		private sealed class RsaPrivateCrtKeyImpl : RsaPrivateKeyStructure, PrivateKeyInfo, IPrivateKey, IKeyEncoder, MV
		{
			private BigNumber primeP;
			private BigNumber primeExponentQ;
			private Ia5StringValue.MetadataHolder values;

			internal RsaPrivateCrtKeyImpl(RsaPrivateCrtKeySpec spec)
			{
				this.values = new Ia5StringValue.MetadataHolder();
				this.values.firstItem = null;
				this.values.secondItem = null;
				this.values.thirdItem = null;
				this.primeP = null;
				this.values.fourthItem = null;
				this.values.fifthItem = null;
				this.values.sixthItem = null;
				this.primeExponentQ = null;
				this.values.firstItem = spec.GetModulus();
				// The cast makes this call the base RsaPrivateKeySpec.GetPrivateExponent, because
				// the CRT spec hides that method with new rather than overriding it. It therefore
				// returns the private exponent that was given to the base constructor.
				this.values.secondItem = ((RsaPrivateKeySpec)spec).GetPrivateExponent();
				this.values.thirdItem = spec.GetPublicExponent();
				this.primeP = spec.GetPrimeP();
				// Without a cast this binds to RsaPrivateCrtKeySpec.GetPrivateExponent, which
				// returns the spec's primeQ; that is the value GetPrimeQ later returns.
				this.values.fourthItem = spec.GetPrivateExponent();
				this.values.fifthItem = spec.GetPrimeExponentP();
				this.values.sixthItem = spec.GetCrtCoefficient();
				this.primeExponentQ = spec.GetPrimeExponentQ();
			}

			public BigNumber GetPublicExponent()
			{
				return this.values.thirdItem;
			}

			public BigNumber GetPrimeP()
			{
				return this.primeP;
			}

			public BigNumber GetPrimeQ()
			{
				return this.values.fourthItem;
			}

			public BigNumber GetPrimeExponentP()
			{
				return this.values.fifthItem;
			}

			public BigNumber GetCrtCoefficient()
			{
				return this.values.sixthItem;
			}

			public BigNumber GetPrimeExponentQ()
			{
				return this.primeExponentQ;
			}

			public BigNumber GetPrivateExponent()
			{
				return this.values.secondItem;
			}

			public BigNumber GetModulus()
			{
				return this.values.firstItem;
			}

			/// <summary>
			/// Stage one is the same algorithm block the public key uses. Stage two writes version
			/// integer 0 and all eight values as tag-2 integers into a sequence.
			/// </summary>
			public byte[] GetEncoded()
			{
				BerCodec vd = new BerCodec();
				vd.WriteObjectIdentifier("1.2.840.113549.1.1.1");
				vd.WriteNull();
				byte[] array = vd.GetEncodedBytes();
				vd = new BerCodec();
				vd.WriteInteger(0);
				vd.WriteTaggedBytes(this.values.firstItem.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.values.thirdItem.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.values.secondItem.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.primeP.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.values.fourthItem.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.values.fifthItem.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.values.sixthItem.ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.primeExponentQ.ToBigEndianBytes(), 2);
				vd.SetSequenceTag();
				byte[] array2 = vd.GetEncodedBytes();
				// Outer layout: version 0, the algorithm block under tag 48, then the key sequence
				// under tag 4, closed with SetSequenceTag.
				vd = new BerCodec();
				vd.WriteInteger(0);
				vd.WriteTaggedBytes(array, 48);
				vd.WriteTaggedBytes(array2, 4);
				vd.SetSequenceTag();
				return vd.GetEncodedBytes();
			}

			public override int GetHashCode()
			{
				return this.values.firstItem == null ? 0 : this.values.firstItem.GetHashCode();
			}

			/// <summary>
			/// Matches another RsaPrivateKeyStructure only when all eight values are equal, each
			/// compared through its getter.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is RsaPrivateKeyStructure))
				{
					return false;
				}

				RsaPrivateKeyStructure other = (RsaPrivateKeyStructure)obj;
				return other.GetModulus().Equals(this.values.firstItem) && other.GetPublicExponent().Equals(this.values.thirdItem) && other.GetPrivateExponent().Equals(this.values.secondItem) && other.GetPrimeP().Equals(this.primeP) && other.GetPrimeQ().Equals(this.values.fourthItem) && other.GetPrimeExponentP().Equals(this.values.fifthItem) && other.GetCrtCoefficient().Equals(this.values.sixthItem) && other.GetPrimeExponentQ().Equals(this.primeExponentQ);
			}
		}

		internal sealed class BigIntWorkspace
		{
			internal uint[] modulusWords;
			internal uint[] exponentWords;
			internal uint[] resultWords;
			internal int length;
			internal byte[] encodedBytes;

			internal BigIntWorkspace()
			{
			}
		}
	}
}
