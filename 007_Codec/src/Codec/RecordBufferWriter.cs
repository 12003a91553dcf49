/*
 * Reads and writes a pair of fields as one nested element tagged with Level: a text field, then a
 * chained decoder built with 160. While decoding, the text field must equal an expected string, or
 * a CodedException with code 224 is thrown. Only after that check is the second field read with a
 * new KeyAndDateHelper.
 */
namespace Codec
{
	internal sealed class RecordBufferWriter : StreamDecoder
	{
		internal StreamAndResourceHelper Primary = new StreamAndResourceHelper();
		internal ChainedDecoder Secondary = new ChainedDecoder(160);
		public RecordBufferWriter()
		{
			Level = 48;
		}
		public override void WriteTo(ByteCursor e)
		{
			ByteCursor cursor = new ByteCursor();
			Primary.WriteTo(cursor);
			Secondary.WriteTo(cursor);
			cursor.SetTag(Level);
			e.WriteElement(cursor.BuildEncoded());
		}
		protected internal override int ReadBody(byte[] e, int p)
		{
			p = Primary.ReadHeader(e, p);
			if (!((StreamDecoder)Primary).Pending)
			{
				return p;
			}
			// The check runs only after the first field is confirmed Pending, so an unfinished
			// read returns before any comparison.
			if (!nsoftware.core.AboutBox.AreEqual<string, string>(((TextPacket)Primary).Value, StringDecoder.DecryptString(null, 7, 1527742029), 'ϱ', 1019))
			{
				throw new CodedException(224, CipherEncryptor2.ConcatStrings<string, string>(NativeStrings.DecodeString(0, 818732316, typeof(MessageTable)), ((TextPacket)Primary).Value, 'Ρ', 'ϥ'));
			}
			// The second field is read through Attach with a new KeyAndDateHelper, not through
			// ReadHeader as the first field is.
			p = Secondary.Attach(e, p, new KeyAndDateHelper());
			if (!Secondary.Pending)
			{
				return p;
			}
			return ReadTrailer(e, p);
		}
		static RecordBufferWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal sealed class EntryList
		{
			internal NativeStringHandle[] Entries;

			internal EntryList()
			{
			}
		}
	}
}
