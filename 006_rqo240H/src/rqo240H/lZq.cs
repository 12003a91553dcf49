namespace rqo240H
{
	/// <summary>The events a journal entry wrapper (lZM) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface lZq : QbxmlSessionEvents
	{
	}
}
