namespace rqo240H
{
	/// <summary>The events the vendor wrapper (GuV) takes from its entity (see lSV).</summary>
	internal interface GuT : lSV
	{
	}
}
