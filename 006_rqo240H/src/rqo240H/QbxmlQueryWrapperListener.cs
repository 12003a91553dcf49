namespace rqo240H {
	/// <summary>
	/// The listener a query wrapper (QbxmlQueryWrapperBase) hands its component's events to: error (OnLog), SSL server
	/// certificate (OnServerCertificate), status (OnStatus), log (OnRequestText) and warning (OnWarning).
	/// </summary>
	internal interface QbxmlQueryWrapperListener {
		void OnLog(int status, string message);

		void OnServerCertificate(byte[] data, string type, string method, string variable, bool[] status);

		void OnStatus(string url);

		void OnRequestText(string str);

		void OnWarning(int number, string name);
	}
}
