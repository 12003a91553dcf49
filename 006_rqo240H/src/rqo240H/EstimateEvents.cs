namespace rqo240H
{
	/// <summary>The events the estimate wrapper (EstimateWrapperBase) takes from its entity Estimate (see QbxmlSessionEvents).</summary>
	internal interface EstimateEvents : QbxmlSessionEvents
	{
	}
}
