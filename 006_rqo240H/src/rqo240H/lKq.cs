namespace rqo240H
{
	/// <summary>The events a deposit wrapper (lKM) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface lKq : QbxmlSessionEvents
	{
	}
}
