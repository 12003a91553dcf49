namespace rqo240H {
	/// <summary>
	/// The listener a check wrapper (CheckWrapperBase) hands its component's events to: error (Sg), SSL server certificate (Ln),
	/// status (UtS), log (UtH) and warning (SZ).
	/// </summary>
	internal interface CheckWrapperListener {
		void Sg(int code, string message);

		void Ln(byte[] data, string first, string second, string third, bool[] flags);

		void UtS(string text);

		void UtH(string text);

		void SZ(int code, string message);
	}
}
