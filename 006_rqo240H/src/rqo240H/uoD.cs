namespace rqo240H
{
	/// <summary>
	/// The first QuickBooks request processor, used for qbXML versions below 3.0.
	/// </summary>
	internal sealed class uoD : uoh
	{
		public uoD()
			: base("QBXMLRP.RequestProcessor")
		{
		}
	}
}
