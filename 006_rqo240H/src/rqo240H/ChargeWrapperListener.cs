namespace rqo240H {
	/// <summary>
	/// The listener a statement charge wrapper (ChargeWrapperBase) hands its component's events to: error (EB), SSL server
	/// certificate (jt), status (UdI), log (UdY) and warning (EP).
	/// </summary>
	internal interface ChargeWrapperListener {
		void EB(int code, string text);

		void jt(byte[] data, string name, string value, string extra, bool[] result);

		void UdI(string text);

		void UdY(string text);

		void EP(int code, string text);
	}
}
