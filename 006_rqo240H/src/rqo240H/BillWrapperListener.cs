namespace rqo240H {
	/// <summary>
	/// The listener a bill wrapper (BillWrapperBase) hands its component's events to: log (Sk), SSL server certificate (Lv),
	/// status (Utt), request text (Utv) and warning (Sn).
	/// </summary>
	internal interface BillWrapperListener {
		void Sk(int level, string message);

		void Lv(byte[] certificate, string subject, string issuer, string status, bool[] accept);

		void Utt(string text);

		void Utv(string text);

		void Sn(int code, string message);
	}
}
