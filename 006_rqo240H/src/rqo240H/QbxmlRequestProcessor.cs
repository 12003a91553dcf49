namespace rqo240H
{
	/// <summary>
	/// The first QuickBooks request processor, used for qbXML versions below 3.0.
	/// </summary>
	internal sealed class QbxmlRequestProcessor : RequestProcessor
	{
		public QbxmlRequestProcessor()
			: base("QBXMLRP.RequestProcessor")
		{
		}
	}
}
