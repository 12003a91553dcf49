namespace rqo240H
{
	/// <summary>The events the vendor wrapper (VendorWrapperBase) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface VendorEvents : QbxmlSessionEvents
	{
	}
}
