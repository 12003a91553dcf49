namespace rqo240H {
	/// <summary>
	/// The listener a time tracking wrapper (TimeTrackingWrapperBase) hands its component's events to: error (Ek), SSL server
	/// certificate (jv), status (Udm), log (Uda) and warning (En).
	/// </summary>
	internal interface TimeTrackingWrapperListener {
		void Ek(int code, string text);

		void jv(byte[] data, string name, string value, string extra, bool[] result);

		void Udm(string text);

		void Uda(string text);

		void En(int code, string text);
	}
}
