namespace rqo240H
{
	internal partial class OperationConnection
	{
		/// <summary>The log of this connection.</summary>
		public TV GetLog()
		{
			return new TV(Ij("Logfile"), Ro.um(Ij("Verbosity"), 1));
		}
	}
}
