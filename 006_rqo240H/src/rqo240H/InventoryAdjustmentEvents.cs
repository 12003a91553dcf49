namespace rqo240H
{
	/// <summary>The events a component wrapper takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface InventoryAdjustmentEvents : QbxmlSessionEvents
	{
	}
}
