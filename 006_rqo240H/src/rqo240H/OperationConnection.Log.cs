namespace rqo240H
{
	internal partial class OperationConnection
	{
		/// <summary>The log of this connection.</summary>
		public ConnectionLog GetLog()
		{
			return new ConnectionLog(GetSetting("Logfile"), TextHelper.ToInt(GetSetting("Verbosity"), 1));
		}
	}
}
