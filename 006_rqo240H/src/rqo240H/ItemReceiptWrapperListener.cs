namespace rqo240H {
	/// <summary>
	/// The listener an item receipt wrapper (ItemReceiptWrapperBase) hands its component's events to: error (Hn), SSL server
	/// certificate (LZ), status (Uvv), log (Uvd) and warning (HW).
	/// </summary>
	internal interface ItemReceiptWrapperListener {
		void Hn(int code, string text);

		void LZ(byte[] data, string name, string value, string extra, bool[] result);

		void Uvv(string text);

		void Uvd(string text);

		void HW(int code, string text);
	}
}
