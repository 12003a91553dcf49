namespace rqo240H {
	/// <summary>
	/// The listener an estimate wrapper (EstimateWrapperBase) hands its component's events to: log (Ht), SSL server certificate (Lq),
	/// response text (UvI), request text (UvY) and warning (Hv).
	/// </summary>
	internal interface EstimateWrapperListener {
		void Ht(int level, string message);

		void Lq(byte[] certificate, string subject, string issuer, string status, bool[] accept);

		void UvI(string text);

		void UvY(string text);

		void Hv(int code, string message);
	}
}
