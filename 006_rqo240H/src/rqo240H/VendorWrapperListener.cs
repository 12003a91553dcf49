namespace rqo240H
{
	/// <summary>
	/// The listener a vendor wrapper (VendorWrapperBase) hands its component's events to: log (EW), SSL server certificate (jd),
	/// status (Udo), request text (Udt) and warning (Ec).
	/// </summary>
	internal interface VendorWrapperListener
	{
		void EW(int level, string message);

		void jd(byte[] certificate, string subject, string issuer, string status, bool[] accept);

		void Udo(string text);

		void Udt(string text);

		void Ec(int code, string message);
	}
}
