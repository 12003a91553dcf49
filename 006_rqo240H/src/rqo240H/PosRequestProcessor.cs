namespace rqo240H
{
	/// <summary>
	/// The QuickBooks Point of Sale request processor. Its session opens on a connection text made
	/// of the computer name, the company data, the POS version and the practice flag.
	/// </summary>
	internal sealed class PosRequestProcessor : RequestProcessor
	{
		public PosRequestProcessor()
			: base("QBPOSXMLRPLib.RequestProcessor")
		{
		}

		public override string BeginSession(string companyData, int mode)
		{
			if (computerName == null || computerName.Length == 0)
			{
				throw new QbxmlException(701, "Can't get computer name, please set the value manually.");
			}
			if (posVersion == null || posVersion.Length == 0)
			{
				throw new QbxmlException(701, "Please set QuickBooks POS version number.");
			}
			string connection = "Computer Name=" + computerName + ";Company Data=" + companyData + ";Version=" + posVersion + (practice ? ";Practice=Yes" : "");
			return Call("BeginSession", connection) as string ?? "";
		}
	}
}
