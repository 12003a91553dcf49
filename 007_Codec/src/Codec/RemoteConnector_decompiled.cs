/*
 * Turns sets of big numbers into ASN.1 DER-style byte encodings of key structures built on a
 * shared triple of parameters. ElementFactory.Load wraps a RecordWrapper in an EntryKey. Its
 * GetBytes emits a SEQUENCE that holds an algorithm SEQUENCE and then a BIT STRING containing the
 * head value. ElementFactory.Parse wraps a ControlBinding in a ByteEncoder. Its GetBytes emits a
 * SEQUENCE of integer 0, an algorithm SEQUENCE and an OCTET STRING containing the left value. In
 * both, the remaining three numbers become ParentLinks, written as INTEGERs after an object
 * identifier inside the algorithm SEQUENCE, and Equals compares those three before the single
 * value.
 */
using System;
using System.Runtime.InteropServices;

namespace Codec
{
	/// <summary>
	/// Four numbers held as given; ByteEncoder treats the first as its own value and the other
	/// three, in order, as its parameters.
	/// </summary>
	internal sealed class ControlBinding : ComponentBase
	{
		private BigNumber left;

		private BigNumber source;

		private BigNumber right;

		private BigNumber target;

		public ControlBinding(BigNumber e, BigNumber p, BigNumber @as, BigNumber by)
		{
			left = e;
			source = p;
			right = @as;
			target = by;
		}

		public BigNumber GetLeft()
		{
			return left;
		}

		public BigNumber GetSource()
		{
			return source;
		}

		public BigNumber GetRight()
		{
			return right;
		}

		public BigNumber GetTarget()
		{
			return target;
		}

		static ControlBinding()
		{
			StaticInitializer.Initialize();
		}
	}

	internal sealed class ElementFactory : Loader
	{
		/// <summary>
		/// Parameter triple shared by both entry kinds; order matters, because GetBytes writes
		/// primary, secondary, tertiary in that order and Equals compares them position by
		/// position.
		/// </summary>
		private sealed class ParentLinks : IEntrySource
		{
			private BigNumber primary;

			private BigNumber secondary;

			private BigNumber tertiary;

			internal ParentLinks(BigNumber e, BigNumber p, BigNumber @as)
			{
				primary = e;
				secondary = p;
				tertiary = @as;
			}

			public BigNumber GetPrimary()
			{
				return primary;
			}

			public BigNumber GetSecondary()
			{
				return secondary;
			}

			public BigNumber GetTertiary()
			{
				return tertiary;
			}

			static ParentLinks()
			{
				StaticInitializer.Initialize();
			}
		}

		private sealed class EntryKey : IIndexedEntry, IEntryHolder, Handle, IByteProvider
		{
			private IEntrySource source;

			private BigNumber index;

			/// <summary>
			/// The record's head becomes the index, while tail, left child and right child become
			/// the parameters in that order.
			/// </summary>
			internal EntryKey(RecordWrapper e)
			{
				index = e.GetHead();
				source = new ElementFactory.ParentLinks(e.GetTail(), e.GetLeftChild(), e.GetRightChild());
			}

			public BigNumber GetIndex()
			{
				return index;
			}

			public IEntrySource GetSource()
			{
				return source;
			}

			/// <summary>
			/// Built in layers: the three parameters as tag-2 INTEGERs, then an object identifier
			/// plus those INTEGERs in a tag-48 SEQUENCE, then the index INTEGER inside a tag-3 BIT
			/// STRING, and finally both in an outer SEQUENCE.
			/// </summary>
			public byte[] GetBytes()
			{
				ArchiveReader writer = new ArchiveReader();
				writer.WriteTagged(source.GetPrimary().ToByteArray(), 2);
				writer.WriteTagged(source.GetSecondary().ToByteArray(), 2);
				writer.WriteTagged(source.GetTertiary().ToByteArray(), 2);
				byte[] parameters = writer.ToArray();

				writer = new ArchiveReader();
				writer.WriteObjectId(ErrorText.GetString(null, 0, 1757175712));
				writer.WriteTagged(parameters, 48);
				byte[] algorithm = writer.ToArray();

				writer = new ArchiveReader();
				writer.WriteTagged(index.ToByteArray(), 2);
				byte[] key = writer.ToArray();
				// The extra leading byte stays zero from array initialization and serves as the
				// BIT STRING's count of unused trailing bits; the INTEGER bytes start at offset 1,
				// so a 5-byte key gives a 6-byte bitString.
				byte[] bitString = new byte[key.Length + 1];
				CacheEntry.Copy<Array, Array>(key, 0, bitString, 1, key.Length, '=', 43);

				writer = new ArchiveReader();
				writer.WriteTagged(algorithm, 48);
				writer.WriteTagged(bitString, 3);
				writer.Complete();
				return writer.ToArray();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// Any object that is not an IIndexedEntry, including null, is unequal; otherwise all
			/// three parameters must match pairwise before the index is compared.
			/// </summary>
			public override bool Equals(object e)
			{
				if (!(e is IIndexedEntry))
				{
					return false;
				}
				IIndexedEntry other = (IIndexedEntry)e;
				IEntrySource otherSource = other.GetSource();
				if (!CodecException.AreEqual<object, object>(otherSource.GetPrimary(), source.GetPrimary(), 252, 207))
				{
					return false;
				}
				if (!CodecException.AreEqual<object, object>(otherSource.GetSecondary(), source.GetSecondary(), 291, 272))
				{
					return false;
				}
				if (!CodecException.AreEqual<object, object>(otherSource.GetTertiary(), source.GetTertiary(), 828, 783))
				{
					return false;
				}
				return other.GetIndex().Equals((object)index);
			}

			static EntryKey()
			{
				StaticInitializer.Initialize();
			}
		}

		private sealed class ByteEncoder : IExtendedEntry, IEntryHolder, Context, IByteProvider
		{
			private BigNumber reference;

			private IEntrySource source;

			internal ByteEncoder(ControlBinding e)
			{
				reference = e.GetLeft();
				source = new ElementFactory.ParentLinks(e.GetSource(), e.GetRight(), e.GetTarget());
			}

			public BigNumber GetReference()
			{
				return reference;
			}

			public IEntrySource GetSource()
			{
				return source;
			}

			/// <summary>
			/// Uses the same parameter and algorithm layers as EntryKey, but the value INTEGER goes
			/// into a tag-4 OCTET STRING placed after a leading integer 0.
			/// </summary>
			public byte[] GetBytes()
			{
				ArchiveReader writer = new ArchiveReader();
				writer.WriteTagged(source.GetPrimary().ToByteArray(), 2);
				writer.WriteTagged(source.GetSecondary().ToByteArray(), 2);
				writer.WriteTagged(source.GetTertiary().ToByteArray(), 2);
				byte[] parameters = writer.ToArray();

				writer = new ArchiveReader();
				writer.WriteObjectId(ErrorText.GetString(null, 4, 1757175716));
				writer.WriteTagged(parameters, 48);
				byte[] algorithm = writer.ToArray();

				writer = new ArchiveReader();
				writer.WriteTagged(reference.ToByteArray(), 2);
				byte[] key = writer.ToArray();

				writer = new ArchiveReader();
				writer.WriteInteger(0);
				writer.WriteTagged(algorithm, 48);
				writer.WriteTagged(key, 4);
				writer.Complete();
				return writer.ToArray();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// Mirrors EntryKey.Equals for IExtendedEntry: the three parameters first, then the
			/// reference.
			/// </summary>
			public override bool Equals(object e)
			{
				if (!(e is IExtendedEntry))
				{
					return false;
				}
				IExtendedEntry other = (IExtendedEntry)e;
				IEntrySource otherSource = other.GetSource();
				if (!CodecException.AreEqual<object, object>(otherSource.GetPrimary(), source.GetPrimary(), 519, 564))
				{
					return false;
				}
				if (!CodecException.AreEqual<object, object>(otherSource.GetSecondary(), source.GetSecondary(), 96, 83))
				{
					return false;
				}
				if (!CodecException.AreEqual<object, object>(otherSource.GetTertiary(), source.GetTertiary(), 990, 1005))
				{
					return false;
				}
				return other.GetReference().Equals((object)reference);
			}

			static ByteEncoder()
			{
				StaticInitializer.Initialize();
			}
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct Descriptor
		{
			internal string Text;

			internal bool Enabled;
		}

		internal ElementFactory()
			: base(null)
		{
		}

		internal ElementFactory(string e)
			: base(e)
		{
		}

		/// <summary>
		/// Only RecordWrapper input is accepted; any other ComponentBase, or null, fails the type
		/// check and throws.
		/// </summary>
		public override Handle Load(ComponentBase e)
		{
			if (!((object)e is RecordWrapper))
			{
				throw new Exception(ResourceLookup.GetString(1359356618, null, null, 3));
			}
			return new ElementFactory.EntryKey((RecordWrapper)(object)e);
		}

		/// <summary>
		/// The same pattern for ControlBinding, producing a ByteEncoder; other types and null
		/// throw.
		/// </summary>
		public override Context Parse(ComponentBase e)
		{
			if (!((object)e is ControlBinding))
			{
				throw new Exception(ResourceLookup.GetString(1359356623, null, null, 6));
			}
			return new ElementFactory.ByteEncoder((ControlBinding)(object)e);
		}

		static ElementFactory()
		{
			StaticInitializer.Initialize();
		}
	}
}
