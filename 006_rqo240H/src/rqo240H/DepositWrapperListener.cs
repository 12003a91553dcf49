namespace rqo240H {
	/// <summary>
	/// The listener a deposit wrapper (DepositWrapperBase) hands its component's events to: error (HY), SSL server
	/// certificate (LH), status (UvU), log (UvR) and warning (Hm).
	/// </summary>
	internal interface DepositWrapperListener {
		void HY(int code, string text);

		void LH(byte[] data, string name, string value, string extra, bool[] result);

		void UvU(string text);

		void UvR(string text);

		void Hm(int code, string text);
	}
}
