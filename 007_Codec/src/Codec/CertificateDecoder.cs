/*
 * Encodes and parses an element made of seven child parts in a fixed order, two of them optional.
 * WriteTo writes the children into a private cursor, wraps the result under tag Level (48) and
 * hands it to the caller's cursor. ReadBody reads the children in the same order and stops early
 * when a child leaves Pending false. It checks the next byte for tag 160 or 161 to decide whether
 * Sequence or Footer is present.
 */
using System.Security.Cryptography.X509Certificates;

namespace Codec
{
	internal sealed class CertificateDecoder : StreamDecoder
	{
		internal HashProvider Header;

		internal PacketWriter Signature;

		internal SyncBlock Content;

		internal ColorRowWriter Sequence;

		internal AssemblyLocator Payload2;

		internal NullEntry Trailing;

		internal MessageDecoder Footer;

		/// <summary>
		/// HasHeader and HasBody record whether the presence checks for Sequence and Footer have
		/// already run, so each check happens only once.
		/// </summary>
		private ChunkWriter.ParseState state;

		public CertificateDecoder()
		{
			state = new ChunkWriter.ParseState();
			Header = new HashProvider();
			Signature = new PacketWriter();
			Content = new SyncBlock();
			Sequence = new ColorRowWriter();
			Payload2 = new AssemblyLocator();
			Trailing = new NullEntry();
			Footer = new MessageDecoder();
			bool e = false;
			state.HasHeader = e;
			bool p = false;
			state.HasBody = p;
			Level = 48;
			// Both optional children start not ready, so a new instance writes neither of them
			// until SetReady(true) is called.
			Sequence.SetReady(false);
			Footer.SetReady(false);
			Sequence.Level = 160;
			Footer.Level = 161;
		}

		public override void WriteTo(ByteCursor e)
		{
			ByteCursor cursor = new ByteCursor();
			Header.WriteTo(cursor);
			Signature.WriteTo(cursor);
			Content.WriteTo(cursor);
			if (Sequence.GetReady())
			{
				// The level is set again before each write so this child is always written with
				// tag 160.
				Sequence.SetLevel(160);
				Sequence.WriteTo(cursor);
			}
			Payload2.WriteTo(cursor);
			Trailing.WriteTo(cursor);
			if (Footer.GetReady())
			{
				Footer.SetLevel(161);
				Footer.WriteTo(cursor);
			}
			cursor.SetTag(Level);
			e.WriteElement(cursor.BuildEncoded());
		}

		protected internal override int ReadBody(byte[] e, int p)
		{
			p = Header.ReadHeader(e, p);
			if (!((StreamDecoder)Header).Pending)
			{
				return p;
			}
			p = Signature.ReadHeader(e, p);
			if (!Signature.Pending)
			{
				return p;
			}
			p = Content.ReadHeader(e, p);
			if (!((StreamDecoder)Content).Pending)
			{
				return p;
			}
			if (!state.HasHeader)
			{
				// At the end of the buffer the check is skipped and the flag stays false, so a
				// later call can still run it.
				if (p >= e.Length)
				{
					return p;
				}
				this.ReadSequenceFlag(e, p);
			}
			if (Sequence.GetReady())
			{
				p = Sequence.ReadHeader(e, p);
			}
			p = Payload2.ReadHeader(e, p);
			if (!((StreamDecoder)Payload2).Pending)
			{
				return p;
			}
			p = Trailing.ReadHeader(e, p);
			if (!Trailing.Pending)
			{
				return p;
			}
			// Footer is optional and may be the last part, so running out of bytes here is not
			// treated as an error.
			if (p < e.Length)
			{
				if (!state.HasBody)
				{
					this.ReadPayloadFlag(e, p);
				}
				if (Footer.GetReady())
				{
					p = Footer.ReadHeader(e, p);
				}
			}
			p = ReadTrailer(e, p);
			return p;
		}

		protected internal void ReadSequenceFlag(byte[] e, int p)
		{
			// The byte is only looked at, not consumed, so Sequence.ReadHeader still reads it as
			// its own tag.
			if (PeekByte(e, p) == 160)
			{
				Sequence.SetReady(true);
			}
			else
			{
				Sequence.SetReady(false);
			}
			state.HasHeader = true;
		}

		protected internal void ReadPayloadFlag(byte[] e, int p)
		{
			if (PeekByte(e, p) == 161)
			{
				Footer.SetReady(true);
			}
			else
			{
				Footer.SetReady(false);
			}
			state.HasBody = true;
		}

		static CertificateDecoder()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		internal static X509Certificate2 SelectCertificate<T0>(T0 e, int p, int a, char by) where T0 : X509Certificate2Collection
		{
			return e[p];
		}
	}
}
