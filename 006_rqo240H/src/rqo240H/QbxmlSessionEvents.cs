namespace rqo240H
{
	/// <summary>
	/// The events a session reports to the component that owns it: log lines, warnings and the
	/// request text, besides the transport events of TransportEvents.
	/// </summary>
	internal interface QbxmlSessionEvents : TransportEvents
	{
		void OnLog(int level, string message);

		void OnWarning(int code, string message);

		void OnRequestText(string text);
	}
}
