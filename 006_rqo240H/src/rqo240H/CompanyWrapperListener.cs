namespace rqo240H {
	/// <summary>
	/// The listener a company wrapper (CompanyWrapperBase) hands its component's events to: error (Hf), SSL server certificate (LW),
	/// status (UtE), log (Utq) and warning (HU).
	/// </summary>
	internal interface CompanyWrapperListener {
		void Hf(int code, string message);

		void LW(byte[] data, string first, string second, string third, bool[] flags);

		void UtE(string text);

		void Utq(string text);

		void HU(int code, string message);
	}
}
