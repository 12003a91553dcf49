namespace rqo240H
{
	/// <summary>The events a time tracking wrapper (GGG) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface TimeTrackingEvents : QbxmlSessionEvents
	{
	}
}
