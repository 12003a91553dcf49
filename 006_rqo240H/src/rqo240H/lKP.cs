namespace rqo240H
{
	/// <summary>The events the employee wrapper (lKZ) takes from its entity (see lSV).</summary>
	internal interface lKP : lSV
	{
	}
}
