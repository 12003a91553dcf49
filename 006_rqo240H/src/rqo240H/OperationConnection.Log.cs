namespace rqo240H
{
	internal partial class OperationConnection
	{
		/// <summary>The log of this connection.</summary>
		public TV GetLog()
		{
			return new TV(GetSetting("Logfile"), Ro.um(GetSetting("Verbosity"), 1));
		}
	}
}
