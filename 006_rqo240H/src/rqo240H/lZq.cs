namespace rqo240H
{
	/// <summary>The events a journal entry wrapper (lZM) takes from its entity (see lSV).</summary>
	internal interface lZq : lSV
	{
	}
}
