/*
 * Asks the host for its supported version. F swaps a fixed HostQueryRq into input's rawxml,
 * objecttype and objectname, overwrites maxresults, and sends the request through bJb with this as
 * receiver, so qP keeps each response. It then restores all four values and reads
 * supportedqbxmlversion from the first response.
 */
namespace rqo220j
{
	/*
	 * This class queries the host for its supported qbXML version.
	 */
	internal class biZ : gN
	{
		private tAh responses = new tAh();

		/*
		 * Request: Send a HostQueryRq and return the supported version.
		 */
		public string F(tfx context, tmA input)
		{
			string maxResults = input.ds("maxresults");
			input.os("maxresults", "");
			string rawXML = "<?xml version=\"1.0\" ?><?qbxml version=\"6.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><HostQueryRq/></QBXMLMsgsRq></QBXML>";
			string previousRawXML = input.ds("rawxml");
			string previousObjectType = input.ds("objecttype");
			string previousObjectName = input.ds("objectname");
			input.os("rawxml", rawXML);
			input.os("objecttype", "List");
			input.os("objectname", "Host");
			context.Yx(new bJb(), input, this);
			input.os("rawxml", previousRawXML);
			input.os("objecttype", previousObjectType);
			input.os("objectname", previousObjectName);
			input.os("maxresults", maxResults);
			int num = this.responses.c();
			bool flag = num > 0;
			if (flag)
			{
				tmA host = (tmA)this.responses.S(0);
				int index = host.dq("");
				flag = (index > -1);
				if (flag)
				{
					// The entry one before the index from dq is read, so index 3 reads entry 2.
					return host.oT("supportedqbxmlversion", index - 1);
				}
			}
			// 8.0 is returned when no response arrived or dq gave -1.
			return "8.0";
		}

		/*
		 * Response: Save single chunk of results.
		 */
		public void qP(tmA response)
		{
			this.responses.Add(response);
		}
	}
}
