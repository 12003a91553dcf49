namespace rqo240H
{
	/// <summary>The events a deposit wrapper (lKM) takes from its entity (see lSV).</summary>
	internal interface lKq : lSV
	{
	}
}
