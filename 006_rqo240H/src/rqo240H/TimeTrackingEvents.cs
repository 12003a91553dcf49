namespace rqo240H
{
	/// <summary>The events a time tracking wrapper (TimeTrackingWrapperBase) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface TimeTrackingEvents : QbxmlSessionEvents
	{
	}
}
