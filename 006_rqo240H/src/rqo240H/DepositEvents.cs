namespace rqo240H
{
	/// <summary>The events a deposit wrapper (DepositWrapperBase) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface DepositEvents : QbxmlSessionEvents
	{
	}
}
