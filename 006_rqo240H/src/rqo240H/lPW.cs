namespace rqo240H
{
	/// <summary>The events the estimate wrapper (lPj) takes from its entity GMF (see lSV).</summary>
	internal interface lPW : lSV
	{
	}
}
