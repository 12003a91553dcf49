/*
 * Turns two kinds of input object into key objects: ႤႰ accepts only CertificateHelper2 and wraps
 * it in ReaderWrapper, and ႤႷ accepts only GridLayoutHelper and wraps it in WriterWrapper. Any
 * other input throws a plain Exception. Both wrappers keep three big numbers in a ContextHolder
 * plus one number of their own, and those four values drive both ExportBytes and Equals.
 * ExportBytes nests DER encodings: the three context numbers form a parameter block, an OID is
 * joined to that block, and the result is combined with the wrapper's own number.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Hashing
{
	internal sealed class EncodingProvider : ProviderBase
	{
		internal EncodingProvider()
			: base(null)
		{
		}

		internal EncodingProvider(string e)
			: base(e)
		{
		}

		/// <summary>
		/// The type check comes before the cast, so a wrong input type ends in the thrown Exception
		/// rather than an InvalidCastException; null also fails the is test and throws.
		/// </summary>
		public override IKeyPair ႤႰ(IInput e)
		{
			IKeyPair result;
			if (!(e is CertificateHelper2))
			{
				throw new Exception(DecodedStrings.Ⴗ(null, 3, null, 755723429));
			}
			result = new ReaderWrapper((CertificateHelper2)e);
			return result;
		}

		/// <summary>
		/// Same pattern as ႤႰ, for GridLayoutHelper inputs; null or any other type throws.
		/// </summary>
		public override IKeySet ႤႷ(IInput e)
		{
			WriterWrapper result;
			if (!(e is GridLayoutHelper))
			{
				throw new Exception(DecodedStrings.Ⴗ(null, 6, null, 755723424));
			}
			result = new WriterWrapper((GridLayoutHelper)e);
			return result;
		}

		/// <summary>
		/// Casts e to string, so a non-string T0 throws InvalidCastException and null throws
		/// NullReferenceException; upper-casing follows the current culture.
		/// </summary>
		internal static string NormalizeText<T0>(T0 e, int p, char q) where T0 : class
		{
			return ((string)(object)e).ToUpper();
		}

		/// <summary>
		/// Overwrites an existing slot through the ArrayList indexer, so p must already lie between
		/// 0 and Count - 1 or ArgumentOutOfRangeException is thrown; the list never grows here.
		/// </summary>
		internal static void StoreItem<T0, T1>(T1 e, int p, T0 q, short r, short s) where T1 : ArrayList
		{
			e[p] = q;
		}

		internal sealed class IndexRange
		{
			internal int Start;

			internal int End;

			internal IndexRange()
			{
			}
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct HashContext
		{
			internal int Position;

			internal byte[] Data;

			internal ulong Total;

			internal bool IsFinal;
		}

		/// <summary>
		/// Values are set only in the constructor: the first argument goes into holder.Item and
		/// comes back from GetHeldValue, and the next two come back from GetFirst and GetSecond.
		/// </summary>
		private sealed class ContextHolder : IHandleSource
		{
			private BigNumber first;

			private BigNumber second;

			private ResetTable.Holder holder;

			internal ContextHolder(BigNumber exportPublicKey, BigNumber e, BigNumber p)
			{
				holder = new ResetTable.Holder();
				holder.Item = null;
				first = null;
				second = null;
				holder.Item = exportPublicKey;
				first = e;
				second = p;
			}

			public BigNumber GetHeldValue()
			{
				BigNumber result = holder.Item;
				return result;
			}

			public BigNumber GetFirst()
			{
				return first;
			}

			public BigNumber GetSecond()
			{
				return second;
			}
		}

		private sealed class ReaderWrapper : IReadableHandle, IHandleOwner, IKeyPair, IBufferHolder
		{
			private BigNumber value;

			private StorageException.ErrorInfo info;

			/// <summary>
			/// The snapshot's first number becomes this wrapper's own value, while snapshot second,
			/// primary and secondary fill the context in that order, which fixes the order
			/// ExportBytes writes them.
			/// </summary>
			internal ReaderWrapper(CertificateHelper2 eccPub)
			{
				info = new StorageException.ErrorInfo();
				value = null;
				info.Detail = null;
				value = eccPub.GetSnapshotFirst();
				IHandleSource source = new ContextHolder(eccPub.GetSnapshotSecond(), eccPub.GetPrimary(), eccPub.GetSecondary());
				info.Detail = source;
			}

			public BigNumber GetValue()
			{
				return value;
			}

			public IHandleSource GetEntry()
			{
				return info.Detail;
			}

			/// <summary>
			/// The context numbers are written with tag 2, the DER INTEGER tag, in held, first,
			/// second order; changing that order changes the exported bytes.
			/// </summary>
			public byte[] ExportBytes()
			{
				DerCodec codec = new DerCodec();
				codec.WriteByteArray(info.Detail.GetHeldValue().ႠႳ(), 2);
				codec.WriteByteArray(info.Detail.GetFirst().ႠႳ(), 2);
				codec.WriteByteArray(info.Detail.GetSecond().ႠႳ(), 2);
				byte[] parameters = codec.ReadPayload();
				codec = new DerCodec();
				codec.WriteOid(NativeHandle.DecodeString(1883256160, null, 1));
				// Tag 48 (0x30) wraps the parameter bytes as a DER SEQUENCE placed after the OID.
				codec.WriteByteArray(parameters, 48);
				byte[] algorithm = codec.ReadPayload();
				codec = new DerCodec();
				codec.WriteByteArray(value.ႠႳ(), 2);
				byte[] publicValue = codec.ReadPayload();
				// Copying starts at index 1, so the new array's first byte keeps its default zero,
				// which is the unused-bits count that the DER BIT STRING content written below
				// with tag 3 begins with.
				byte[] destinationArray = new byte[publicValue.Length + 1];
				Array.Copy(publicValue, 0, destinationArray, 1, publicValue.Length);
				publicValue[0] = 0;
				codec = new DerCodec();
				codec.WriteByteArray(algorithm, 48);
				codec.WriteByteArray(destinationArray, 3);
				codec.WriteSequenceTag();
				return codec.ReadPayload();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// Compares by value: all three context numbers and then the wrapper's own value must
			/// match, checked in order with an early false; a null or non-IReadableHandle argument
			/// returns false.
			/// </summary>
			public override bool Equals(object e)
			{
				if (!(e is IReadableHandle))
				{
					return false;
				}
				IReadableHandle other = (IReadableHandle)e;
				IHandleSource entry = other.GetEntry();
				if (!entry.GetHeldValue().Equals(info.Detail.GetHeldValue()))
				{
					return false;
				}
				if (!entry.GetFirst().Equals(info.Detail.GetFirst()))
				{
					return false;
				}
				if (!entry.GetSecond().Equals(info.Detail.GetSecond()))
				{
					return false;
				}
				return other.GetValue().Equals(value);
			}
		}

		private sealed class WriterWrapper : IWritableHandle, IHandleOwner, IKeySet, IBufferHolder
		{
			private IHandleSource source;

			private ResetTable.Holder holder;

			internal WriterWrapper(GridLayoutHelper eccXml)
			{
				holder = new ResetTable.Holder();
				holder.Item = null;
				source = null;
				holder.Item = eccXml.GetViewFirst();
				source = new ContextHolder(eccXml.GetState(), eccXml.GetViewSecond(), eccXml.GetViewThird());
			}

			public BigNumber GetHeldValue()
			{
				return holder.Item;
			}

			public IHandleSource GetEntry()
			{
				return source;
			}

			/// <summary>
			/// Builds the same kind of algorithm block as ReaderWrapper.ExportBytes but with a
			/// different OID, then writes an integer 0, that block, and the held number under tag
			/// 4, the DER OCTET STRING tag.
			/// </summary>
			public byte[] ExportBytes()
			{
				DerCodec codec = new DerCodec();
				codec.WriteByteArray(source.GetHeldValue().ႠႳ(), 2);
				codec.WriteByteArray(source.GetFirst().ႠႳ(), 2);
				codec.WriteByteArray(source.GetSecond().ႠႳ(), 2);
				byte[] parameters = codec.ReadPayload();
				codec = new DerCodec();
				codec.WriteOid(NativeHandle.DecodeString(1883256166, null, 7));
				codec.WriteByteArray(parameters, 48);
				byte[] algorithm = codec.ReadPayload();
				codec = new DerCodec();
				codec.WriteByteArray(holder.Item.ႠႳ(), 2);
				byte[] privateValue = codec.ReadPayload();
				codec = new DerCodec();
				codec.WriteInt(0);
				codec.WriteByteArray(algorithm, 48);
				codec.WriteByteArray(privateValue, 4);
				codec.WriteSequenceTag();
				return codec.ReadPayload();
			}

			public override int GetHashCode()
			{
				int hashCode = base.GetHashCode();
				int result = hashCode;
				return result;
			}

			/// <summary>
			/// Mirrors ReaderWrapper.Equals for IWritableHandle, ending with the held number
			/// instead of the public value.
			/// </summary>
			public override bool Equals(object e)
			{
				if (!(e is IWritableHandle))
				{
					return false;
				}
				IWritableHandle other = (IWritableHandle)e;
				IHandleSource entry = other.GetEntry();
				if (!entry.GetHeldValue().Equals(source.GetHeldValue()))
				{
					return false;
				}
				if (!entry.GetFirst().Equals(source.GetFirst()))
				{
					return false;
				}
				if (!entry.GetSecond().Equals(source.GetSecond()))
				{
					return false;
				}
				return other.GetHeldValue().Equals(holder.Item);
			}
		}
	}
}
