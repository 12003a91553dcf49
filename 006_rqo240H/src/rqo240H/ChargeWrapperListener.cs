namespace rqo240H {
	/// <summary>
	/// The listener a statement charge wrapper (ChargeWrapperBase) hands its component's events to: error (OnLog), SSL server
	/// certificate (OnServerCertificate), status (OnStatus), log (OnRequestText) and warning (OnWarning).
	/// </summary>
	internal interface ChargeWrapperListener {
		void OnLog(int code, string text);

		void OnServerCertificate(byte[] data, string name, string value, string extra, bool[] result);

		void OnStatus(string text);

		void OnRequestText(string text);

		void OnWarning(int code, string text);
	}
}
