/*
 * Serializes the list of child items into one tagged element. Each child writes into a fresh local
 * cursor, the cursor is tagged with Level (49), and its encoded result goes to the output as a
 * single element.
 */
namespace Codec
{
	internal sealed class ParserFactory : ProtocolHandlerBase
	{
		static ParserFactory()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public ParserFactory()
		{
			Level = 49;
		}

		public override void WriteTo(ByteCursor output)
		{
			ByteCursor cursor = new ByteCursor();
			for (int counter = 0; counter < Items.GetCount(); counter++)
			{
				// Any item that is not a StreamDecoder raises error 222, and the output receives
				// nothing.
				if (!(Items.GetItem(counter) is StreamDecoder))
				{
					throw new CodedException(222, LoginInfo.DecodeString(1162234581, 1, '\u008D'));
				}
				((StreamParser2)Items.GetItem(counter)).WriteTo(cursor);
			}
			cursor.SetTag(Level);
			output.WriteElement(cursor.BuildEncoded());
		}

		protected internal override StreamDecoder CreateChild()
		{
			object p = new StreamParser2();
			return (StreamDecoder)p;
		}
	}
}
