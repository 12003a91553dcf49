/*
 * Parses a DER-encoded public key with DerCodec into P, Q, G and Y, then calls Initialize with p,
 * leaving X unset. Parameters are found the same way as in KeyBlobReader, either in a nested OID
 * sequence or directly in the outer stream.
 */
using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
namespace Hashing
{
	internal sealed class ResourceBlobReader : BlobReaderBase
	{
		internal ResourceBlobReader(byte[] data, string p)
		{
			try
			{
				DerCodec reader = new DerCodec(data);
				DerCodec inner = reader;
				Array array = null;
				try
				{
					reader.TrimBuffer();
					array = reader.ReadValue();
				}
				catch (Exception)
				{
					throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320200, 4, null));
				}
				if ((reader.GetTag() & 0x10) == 16)
				{
					DerCodec nested = new DerCodec(array as byte[]);
					nested.ReadOidString();
					inner = new DerCodec(nested.ReadValue());
					array = inner.ReadValue();
				}
				if ((inner.GetTag() & 2) != 2)
				{
					throw new AppException(280, (string)ErrorMessages.Lookup(null, 1655472539, 7));
				}
				P = new BigNumber(1u, array as byte[]);
				Q = new BigNumber(1u, inner.ReadValue());
				G = new BigNumber(1u, inner.ReadValue());
				array = reader.ReadValue();
				// A DER BIT STRING starts with a count of unused bits, so the first byte is
				// dropped and the rest is parsed as Y; for example a 5-byte value gives a 4-byte
				// slice from offset 1.
				if ((reader.GetTag() & 3) == 3)
				{
					byte b = (array as byte[])[0];
					reader = new DerCodec(Transcoder.Slice(array as byte[], 1, (array as byte[]).Length - 1));
					array = reader.ReadValue();
				}
				if ((reader.GetTag() & 2) != 2)
				{
					throw new AppException(280, (string)ErrorMessages.Lookup(null, 1655472539, 7));
				}
				Y = new BigNumber(1u, (byte[])array);
			}
			catch (Exception)
			{
				// Every failure above, the tag checks included, is replaced by this single error.
				throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320201, 5, null));
			}
			Initialize(p);
		}

		[SecuritySafeCritical]
		static ResourceBlobReader()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		[SecuritySafeCritical]
		internal static Icon ExtractIcon<T0>(T0 form, char check1, short check2) where T0 : Form
		{
			// Returns the form's Icon property.
			return form.Icon;
		}
	}
}
