namespace rqo240H {
	/// <summary>
	/// The listener a company wrapper (CompanyWrapperBase) hands its component's events to: error (OnLog), SSL server certificate (OnServerCertificate),
	/// status (OnStatus), log (OnRequestText) and warning (OnWarning).
	/// </summary>
	internal interface CompanyWrapperListener {
		void OnLog(int code, string message);

		void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags);

		void OnStatus(string text);

		void OnRequestText(string text);

		void OnWarning(int code, string message);
	}
}
