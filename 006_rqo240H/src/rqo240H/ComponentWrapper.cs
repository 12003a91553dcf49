namespace rqo240H
{
	/// <summary>
	/// A component wrapper bound to an operation context: config lines (Sk), the last request and
	/// response text (Hq, HX), a response to load instead of sending (SB), the send mode (Sd), the
	/// connection string (SP) and the connection to share (Sv).
	/// </summary>
	internal interface ComponentWrapper
	{
		string Sk(string config);

		string Hq();

		string HX();

		void SB(string response);

		void Sd(int mode);

		void SP(string connectionString);

		void Sv(string connection);
	}
}
