namespace rqo240H {
	/// <summary>
	/// The listener a check wrapper (CheckWrapperBase) hands its component's events to: error (OnLog), SSL server certificate (OnServerCertificate),
	/// status (OnStatus), log (OnRequestText) and warning (OnWarning).
	/// </summary>
	internal interface CheckWrapperListener {
		void OnLog(int code, string message);

		void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags);

		void OnStatus(string text);

		void OnRequestText(string text);

		void OnWarning(int code, string message);
	}
}
