namespace rqo240H
{
	/// <summary>The events the employee wrapper (EmployeeWrapperBase) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface EmployeeEvents : QbxmlSessionEvents
	{
	}
}
