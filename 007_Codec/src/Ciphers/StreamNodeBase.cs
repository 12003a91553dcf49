/*
 * Node base that holds up to eight BigNumber values and turns them into a footer, a header, or
 * both, through a NodeFactory. Subclasses fill in the fields and then call Initialize. Primary,
 * plus at least one of Secondary or Filter, must be set before that call, or it throws with code
 * 280.
 */
using System;
using System.Collections;

namespace Ciphers
{
	internal abstract class StreamNodeBase : NodeBase
	{
		internal sealed class ItemPair
		{
			internal IList Left;

			internal IList Right;
		}

		protected internal BigNumber Primary = null;

		protected internal BigNumber Secondary = null;

		protected internal BigNumber Filter = null;

		protected internal BigNumber Resolved = null;

		protected internal BigNumber Reader = null;

		protected internal BigNumber Buffer = null;

		protected internal BigNumber Cache = null;

		protected internal BigNumber Mapper = null;

		protected internal StreamNodeBase()
		{
			// Gives every stream node a length of 1, instead of the NodeBase default of 0.
			Length = 1;
		}

		protected internal void Initialize(string name)
		{
			if (Primary == null)
			{
				throw new DecodeException(280, Sha224Algorithm.DecodeString(6, 668917075, null, null));
			}
			if (Secondary == null && Filter == null)
			{
				throw new DecodeException(280, ErrorFormatter.GetString(1038539072, null, null, 4));
			}
			try
			{
				NodeFactory factory = Resolve(DiagnosticLog.GetString(968021585, 1, 8), name);
				// The footer, built from Primary and Secondary, is independent of the header
				// below, so both can end up set.
				if (Secondary != null)
				{
					Footer = factory.CreateFooter(new NodePair(Primary, Secondary));
				}
				if (Filter != null)
				{
					// The full header form needs Secondary, Resolved and Reader. Buffer, Cache and
					// Mapper are derived only when still null, so values a subclass presets are
					// kept. Without all three, a header from Primary and Filter alone is built
					// instead.
					if (Secondary != null && Resolved != null && Reader != null)
					{
						if (Buffer == null)
						{
							Buffer = Filter.Mod(Resolved.Subtract(BigNumber.One));
						}
						if (Cache == null)
						{
							Cache = Filter.Mod(Reader.Subtract(BigNumber.One));
						}
						if (Mapper == null)
						{
							Mapper = Reader.ModInverse(Resolved);
						}
						Header = factory.CreateHeader(new CharAlphabetTables(Primary, Secondary, Filter, Resolved, Reader, Buffer, Cache, Mapper));
					}
					else
					{
						Header = factory.CreateHeader(new ShortContext(Primary, Filter));
					}
				}
			}
			catch (Exception)
			{
				// Any failure inside the try, from the factory or the arithmetic, is replaced by
				// this DecodeException with code 280, and the original exception is not kept.
				throw new DecodeException(280, StringDecoder2.DecodeString(7, 6, 711962511));
			}
		}

		public override int GetCount()
		{
			if (Primary == null)
			{
				return 0;
			}
			// The count is Primary's bit length, so it is 0 until Primary is set.
			return Primary.BitLength();
		}

		internal static string ToUpperText<T0>(T0 text, int key, char seed) where T0 : class
		{
			// Uppercases only when seed XOR key equals 60; any other pair yields null.
			if ((seed ^ key) - 60 != 0)
			{
				return null;
			}
			return ((string)(object)text).ToUpper();
		}
	}
}
