namespace rqo240H
{
	internal partial class FD
	{
		/// <summary>The log of this connection.</summary>
		public TV IL()
		{
			return new TV(Ij("Logfile"), Ro.um(Ij("Verbosity"), 1));
		}
	}
}
