namespace rqo240H {
	/// <summary>
	/// The listener a journal entry wrapper (JournalEntryWrapperBase) hands its component's events to: error (Hc), SSL server
	/// certificate (jf), status (UvB), log (UvP) and warning (HS).
	/// </summary>
	internal interface JournalEntryWrapperListener {
		void Hc(int code, string text);

		void jf(byte[] data, string name, string value, string extra, bool[] result);

		void UvB(string text);

		void UvP(string text);

		void HS(int code, string text);
	}
}
