/*
 * Parses a BER-encoded key. The first element of the outer stream is read, and if its tag has bit
 * 0x10 set it is treated as a wrapper: an OID followed by a nested sequence, which is opened in
 * its place. Three INTEGER-tagged values from that sequence become SecretKey, SessionKey and
 * NonceKey. The next outer element becomes DerivedKey, after unwrapping a BIT STRING when present.
 */
using System;

namespace Codec
{
	internal sealed class ProtectedDataReader : ChannelBase
	{
		internal static int GetHashSize<T0>(T0 algorithm, int first, char second) where T0 : System.Security.Cryptography.HashAlgorithm
		{
			// Returns HashSize only when first XOR second equals 19; otherwise it returns 12.
			if (((first ^ second) - 19) == 0)
			{
				return algorithm.HashSize;
			}
			return 12;
		}

		static ProtectedDataReader()
		{
			Bootstrap.Ⴗ();
		}

		internal ProtectedDataReader(byte[] e, string p)
		{
			try
			{
				BerStream outer = new BerStream(e);
				// sequence starts as the outer stream and is replaced only when the wrapper form
				// is found.
				BerStream sequence = outer;
				object right = null;
				try
				{
					outer.TrimBuffer();
					right = outer.ReadContents();
				}
				catch (Exception)
				{
					throw new ProtocolException(280, ListHandle.ႭႷ(12, 415822041, 8, typeof(ControlStateWriter)) as string);
				}
				if ((outer.ReadTag() & 0x10) == 16)
				{
					BerStream wrapper = new BerStream(right as byte[]);
					wrapper.ReadOid();
					sequence = new BerStream(wrapper.ReadContents());
					right = sequence.ReadContents();
				}
				// Tests the tag of the element just read from sequence; INTEGER is tag 0x02, so
				// bit 2 must be set.
				if ((sequence.ReadTag() & 2) != 2)
				{
					throw new ProtocolException(280, (string)(object)nsoftware.ZenviRio.UIBinder.Ⴓ(1397095636, typeof(ArgumentTypes.ႼႳ), 7));
				}
				base.SecretKey = new DataSection(1, right as byte[]);
				SessionKey = new DataSection(1, sequence.ReadContents());
				NonceKey = new DataSection(1, sequence.ReadContents());
				right = outer.ReadContents();
				// BIT STRING (tag 0x03) contents begin with an unused-bits byte, which is skipped
				// before the rest is parsed as nested BER.
				if ((outer.ReadTag() & 3) == 3)
				{
					outer = new BerStream(CodecHelper.SliceChecked(right as byte[], 1, (right as byte[]).Length - 1));
					right = outer.ReadContents();
				}
				if ((outer.ReadTag() & 2) != 2)
				{
					throw new ProtocolException(280, (string)(object)nsoftware.ZenviRio.UIBinder.Ⴓ(1397095639, typeof(nsoftware.ZenviRio.Utils), 4));
				}
				DerivedKey = new DataSection(1, right as byte[]);
			}
			catch (Exception)
			{
				throw new ProtocolException(280, ListHandle.ႭႷ(9, 415822039, 6, typeof(ႤႰႥ)) as string);
			}
			Initialize(p);
		}

		internal sealed class ReaderState
		{
			internal StreamWrapper Reader;

			internal bool IsReady;

			internal ReaderState()
			{
			}
		}
	}
}
