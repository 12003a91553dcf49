namespace rqo240H {
	/// <summary>
	/// The listener an employee wrapper (EmployeeWrapperBase) hands its component's events to: log (Ha), SSL server certificate (LE),
	/// status (UvL), request text (Uvj) and warning (Ho).
	/// </summary>
	internal interface EmployeeWrapperListener {
		void Ha(int level, string message);

		void LE(byte[] certificate, string subject, string issuer, string status, bool[] accept);

		void UvL(string text);

		void Uvj(string text);

		void Ho(int code, string message);
	}
}
