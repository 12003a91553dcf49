/*
 * Parses a DER-encoded key with DerCodec into P, Q, G, Y and X, then calls Initialize with msg.
 * The parameters come either from a nested sequence that starts with an OID or straight from the
 * outer stream, and the key integer may be wrapped in an OCTET STRING.
 */
using System;
using System.Security;
namespace Hashing
{
	internal sealed class KeyBlobReader : BlobReaderBase
	{
		internal KeyBlobReader(byte[] data, string msg)
		{
			try
			{
				DerCodec reader = new DerCodec(data);
				DerCodec inner = reader;
				try
				{
					reader.TrimBuffer();
					reader.ReadLength();
				}
				catch (Exception)
				{
					throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320200, 4, null));
				}
				object obj = reader.ReadValue();
				// The 0x10 bit marks a DER SEQUENCE, which holds an OID followed by the parameter
				// block whose first integer is P.
				if ((reader.GetTag() & 0x10) == 16)
				{
					DerCodec nested = new DerCodec((byte[])obj);
					nested.ReadOidString();
					inner = new DerCodec(nested.ReadValue());
					obj = inner.ReadValue();
				}
				if ((inner.GetTag() & 2) != 2)
				{
					throw new AppException(280, (string)ErrorMessages.Lookup(null, 1655472532, 8));
				}
				base.P = new BigNumber(1u, obj as byte[]);
				Q = new BigNumber(1u, inner.ReadValue());
				G = new BigNumber(1u, inner.ReadValue());
				obj = reader.ReadValue();
				// The 0x04 tag is a DER OCTET STRING, so its bytes are parsed again to reach the
				// integer inside.
				if ((reader.GetTag() & 4) == 4)
				{
					reader = new DerCodec(obj as byte[]);
					obj = reader.ReadValue();
				}
				if ((reader.GetTag() & 2) != 2)
				{
					throw new AppException(280, ErrorMessages.Lookup(null, 1655472537, 5) as string);
				}
				// If more data follows, the first integer was Y and the next one must be X;
				// otherwise the single integer is X.
				if (reader.TryReadHeader())
				{
					Y = new BigNumber(1u, (byte[])obj);
					obj = reader.ReadValue();
					if ((reader.GetTag() & 2) != 2)
					{
						throw new AppException(280, (string)ErrorMessages.Lookup(null, 1655472532, 8));
					}
				}
				X = new BigNumber(1u, (byte[])obj);
			}
			catch (Exception)
			{
				// This outer catch also catches the AppExceptions thrown above, so callers only
				// ever see this message.
				throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320196, 8, null));
			}
			Initialize(msg);
		}

		[SecuritySafeCritical]
		static KeyBlobReader()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		[SecuritySafeCritical]
		internal static string FormatTimestamp<T0>(ref DateTime value, T0 format, short check1, short check2) where T0 : class
		{
			return value.ToString(format as string);
		}
	}
}
