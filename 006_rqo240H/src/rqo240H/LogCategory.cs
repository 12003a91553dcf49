namespace rqo240H
{
	/// <summary>A log category (request, response, message, file, SSL), optionally for one connection.</summary>
	internal sealed class LogCategory
	{
		public static readonly LogCategory Request = new LogCategory("REQUEST");
		public static readonly LogCategory Response = new LogCategory("RESPONSE");
		public static readonly LogCategory Info = new LogCategory("INFO");
		public static readonly LogCategory File = new LogCategory("FILE");
		public static readonly LogCategory Ssl = new LogCategory("SSL");

		private readonly string name;

		private LogCategory(string name)
		{
			this.name = name;
		}

		/// <summary>This category for the connection given.</summary>
		public LogCategory ForConnection(string connectionId)
		{
			return TextHelper.IsEmpty(connectionId) ? this : new LogCategory(name + " " + connectionId);
		}

		public override string ToString()
		{
			return name;
		}
	}
}
