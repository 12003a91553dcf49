namespace rqo240H {
	/// <summary>
	/// The listener a query wrapper (QbxmlQueryWrapperBase) hands its component's events to: error (HE), SSL server
	/// certificate (jU), status (Uvk), log (Uvn) and warning (Hq).
	/// </summary>
	internal interface QbxmlQueryWrapperListener {
		void HE(int status, string message);

		void jU(byte[] data, string type, string method, string variable, bool[] status);

		void Uvk(string url);

		void Uvn(string str);

		void Hq(int number, string name);
	}
}
