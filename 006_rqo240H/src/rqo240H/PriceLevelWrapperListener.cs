namespace rqo240H {
	/// <summary>
	/// The listener a price level wrapper (PriceLevelWrapperBase) hands its component's events to: error (HX), SSL server
	/// certificate (jR), status (UvW), log (Uvc) and warning (Hg).
	/// </summary>
	internal interface PriceLevelWrapperListener {
		void HX(int code, string message);

		void jR(byte[] data, string first, string second, string third, bool[] flags);

		void UvW(string value);

		void Uvc(string value);

		void Hg(int code, string message);
	}
}
