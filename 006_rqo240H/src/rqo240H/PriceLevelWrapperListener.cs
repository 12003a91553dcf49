namespace rqo240H {
	/// <summary>
	/// The listener a price level wrapper (PriceLevelWrapperBase) hands its component's events to: error (OnLog), SSL server
	/// certificate (OnServerCertificate), status (OnStatus), log (OnRequestText) and warning (OnWarning).
	/// </summary>
	internal interface PriceLevelWrapperListener {
		void OnLog(int code, string message);

		void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags);

		void OnStatus(string value);

		void OnRequestText(string value);

		void OnWarning(int code, string message);
	}
}
