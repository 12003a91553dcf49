namespace rqo240H
{
	internal partial class OperationConnection
	{
		/// <summary>The log of this connection.</summary>
		public TV GetLog()
		{
			return new TV(GetSetting("Logfile"), TextHelper.ToInt(GetSetting("Verbosity"), 1));
		}
	}
}
