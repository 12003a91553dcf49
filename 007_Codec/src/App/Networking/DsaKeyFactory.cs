/*
 * Turns DSA key specs into key objects. GeneratePublic and GeneratePrivate check the spec type,
 * then wrap its four numbers in a private key class that keeps a DsaParameters triple plus one key
 * value. Each key object builds its encoding on demand with BerCodec: a parameters block nests
 * inside an algorithm block, which nests inside an outer sequence. Each key compares by value
 * against any object of its matching interface and hashes on its single key value.
 */
using System;

namespace App.Networking
{
	internal sealed class DsaKeyFactory : KeyFactoryBase
	{
		internal DsaKeyFactory() : base(null)
		{
		}

		internal DsaKeyFactory(string text) : base(text)
		{
		}

		public override IPublicKey GeneratePublic(KeySpec keySpec)
		{
			// A spec of any other type, including a private spec or null, throws before any key is
			// built.
			if (!(keySpec is DsaPublicKeySpec))
			{
				throw new Exception("KeySpec must be a DSA public key spec.");
			}

			return new DsaKeyFactory.DsaPublicKeyImpl((DsaPublicKeySpec)keySpec);
		}

		public override IPrivateKey GeneratePrivate(KeySpec keySpec)
		{
			if (!(keySpec is DsaPrivateKeySpec))
			{
				throw new Exception("KeySpec must be a DSA public key spec.");
			}

			return new DsaKeyFactory.DsaPrivateKeyImpl((DsaPrivateKeySpec)keySpec);
		}

		/// <summary>
		/// An immutable triple. GetP, GetQ and GetG return the first, second and third constructor
		/// argument.
		/// </summary>
		private sealed class DsaParameters : DsaParameterStructure
		{
			private BigNumber q;

			private DsaPublicKeySpecFields.c values;

			internal DsaParameters(BigNumber q, BigNumber g, BigNumber value)
			{
				this.values = new DsaPublicKeySpecFields.c();
				this.q = null;
				this.values.W = null;
				this.values.h = null;
				this.q = q;
				this.values.W = g;
				this.values.h = value;
			}

			public BigNumber GetP()
			{
				return this.q;
			}

			public BigNumber GetQ()
			{
				return this.values.W;
			}

			public BigNumber GetG()
			{
				return this.values.h;
			}
		}

		/// <summary>
		/// A public DSA key whose numbers are read from the spec once, in the constructor, and
		/// never re-read.
		/// </summary>
		private sealed class DsaPublicKeyImpl : DsaPublicKeyStructure, DsaKeyInfo, IPublicKey, IKeyEncoder
		{
			private DsaParameterStructure parameters;

			private SignedDataContent.F keyHolder;

			internal DsaPublicKeyImpl(DsaPublicKeySpec spec)
			{
				this.keyHolder = new SignedDataContent.F();
				this.keyHolder.B = null;
				this.parameters = null;
				this.keyHolder.B = spec.GetP();
				this.parameters = new DsaKeyFactory.DsaParameters(spec.GetQ(), spec.GetG(), spec.GetY());
			}

			public BigNumber GetY()
			{
				return this.keyHolder.B;
			}

			public DsaParameterStructure GetParameters()
			{
				return this.parameters;
			}

			/// <summary>
			/// Builds the encoding in three passes. First the three parameters as tag-2 integers.
			/// Then the algorithm object identifier followed by that block under tag 48. Then the
			/// key value as a tag-2 integer.
			/// </summary>
			public byte[] GetEncoded()
			{
				BerCodec vd = new BerCodec();
				vd.WriteTaggedBytes(this.parameters.GetP().ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.parameters.GetQ().ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.parameters.GetG().ToBigEndianBytes(), 2);
				byte[] array = vd.GetEncodedBytes();
				vd = new BerCodec();
				vd.WriteObjectIdentifier("1.2.840.10040.4.1");
				vd.WriteTaggedBytes(array, 48);
				byte[] array2 = vd.GetEncodedBytes();
				vd = new BerCodec();
				vd.WriteTaggedBytes(this.keyHolder.B.ToBigEndianBytes(), 2);
				byte[] array3 = vd.GetEncodedBytes();
				// The key integer is copied one byte in, so the first byte keeps the zero a new
				// array starts with. That byte is the unused-bit count that tag-3 BIT STRING
				// content begins with.
				byte[] array4 = new byte[array3.Length + 1];
				Array.Copy(array3, 0, array4, 1, array3.Length);
				array3[0] = 0;
				vd = new BerCodec();
				// Outer layout: the algorithm block under tag 48, then the key bits under tag 3,
				// with SetSequenceTag called after both parts are written.
				vd.WriteTaggedBytes(array2, 48);
				vd.WriteTaggedBytes(array4, 3);
				vd.SetSequenceTag();
				return vd.GetEncodedBytes();
			}

			/// <summary>
			/// Uses only the key value, which Equals also compares, so equal keys hash alike; a
			/// null key hashes to 0.
			/// </summary>
			public override int GetHashCode()
			{
				return this.keyHolder.B == null ? 0 : this.keyHolder.B.GetHashCode();
			}

			/// <summary>
			/// Equality compares the three parameter values and the key value from dd() and dM().
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is DsaPublicKeyStructure))
				{
					return false;
				}

				DsaPublicKeyStructure other = (DsaPublicKeyStructure)obj;
				DsaParameterStructure otherParameters = other.GetParameters();
				return otherParameters.GetP().Equals(this.parameters.GetP()) && otherParameters.GetQ().Equals(this.parameters.GetQ()) && otherParameters.GetG().Equals(this.parameters.GetG()) && other.GetY().Equals(this.keyHolder.B);
			}
		}

		/// <summary>
		/// A private DSA key. It mirrors the public class but encodes its value under tag 4, after
		/// a version integer.
		/// </summary>
		private sealed class DsaPrivateKeyImpl : DsaPublicKeyInfo, DsaKeyInfo, IPrivateKey, IKeyEncoder
		{
			private BigNumber key;

			private pW.cj parametersHolder;

			internal DsaPrivateKeyImpl(DsaPrivateKeySpec spec)
			{
				this.parametersHolder = new pW.cj();
				this.key = null;
				this.parametersHolder.B = null;
				this.key = spec.GetP();
				this.parametersHolder.B = new DsaKeyFactory.DsaParameters(spec.GetQ(), spec.GetG(), spec.GetX());
			}

			public BigNumber GetX()
			{
				return this.key;
			}

			public DsaParameterStructure GetParameters()
			{
				return this.parametersHolder.B;
			}

			public byte[] GetEncoded()
			{
				BerCodec vd = new BerCodec();
				vd.WriteTaggedBytes(this.parametersHolder.B.GetP().ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.parametersHolder.B.GetQ().ToBigEndianBytes(), 2);
				vd.WriteTaggedBytes(this.parametersHolder.B.GetG().ToBigEndianBytes(), 2);
				byte[] array = vd.GetEncodedBytes();
				vd = new BerCodec();
				vd.WriteObjectIdentifier("1.2.840.10040.4.1");
				vd.WriteTaggedBytes(array, 48);
				byte[] array2 = vd.GetEncodedBytes();
				vd = new BerCodec();
				vd.WriteTaggedBytes(this.key.ToBigEndianBytes(), 2);
				byte[] array3 = vd.GetEncodedBytes();
				vd = new BerCodec();
				// Outer layout: integer 0 first, then the same algorithm block under tag 48, then
				// the private value's integer under tag 4, closed with SetSequenceTag.
				vd.WriteInteger(0);
				vd.WriteTaggedBytes(array2, 48);
				vd.WriteTaggedBytes(array3, 4);
				vd.SetSequenceTag();
				return vd.GetEncodedBytes();
			}

			public override int GetHashCode()
			{
				return this.key == null ? 0 : this.key.GetHashCode();
			}

			/// <summary>
			/// Value equality against any DsaPublicKeyInfo: the three parameters and GetX must all
			/// match.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is DsaPublicKeyInfo))
				{
					return false;
				}

				DsaPublicKeyInfo other = (DsaPublicKeyInfo)obj;
				DsaParameterStructure otherParameters = other.GetParameters();
				return otherParameters.GetP().Equals(this.parametersHolder.B.GetP()) && otherParameters.GetQ().Equals(this.parametersHolder.B.GetQ()) && otherParameters.GetG().Equals(this.parametersHolder.B.GetG()) && other.GetX().Equals(this.key);
			}
		}
	}
}
