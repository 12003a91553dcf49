namespace rqo240H {
	/// <summary>
	/// The listener an estimate wrapper (EstimateWrapperBase) hands its component's events to: log (OnLog), SSL server certificate (OnServerCertificate),
	/// response text (OnStatus), request text (OnRequestText) and warning (OnWarning).
	/// </summary>
	internal interface EstimateWrapperListener {
		void OnLog(int level, string message);

		void OnServerCertificate(byte[] certificate, string subject, string issuer, string status, bool[] accept);

		void OnStatus(string text);

		void OnRequestText(string text);

		void OnWarning(int code, string message);
	}
}
