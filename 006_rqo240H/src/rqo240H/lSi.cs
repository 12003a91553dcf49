namespace rqo240H
{
	/// <summary>The events a component wrapper takes from its entity (see lSV).</summary>
	internal interface lSi : lSV
	{
	}
}
