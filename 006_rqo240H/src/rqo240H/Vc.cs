namespace rqo240H
{
	/// <summary>A log category (request, response, message, file, SSL), optionally for one connection.</summary>
	internal sealed class Vc
	{
		public static readonly Vc k = new Vc("REQUEST");
		public static readonly Vc f = new Vc("RESPONSE");
		public static readonly Vc g = new Vc("INFO");
		public static readonly Vc Sm = new Vc("FILE");
		public static readonly Vc q = new Vc("SSL");

		private readonly string name;

		private Vc(string name)
		{
			this.name = name;
		}

		/// <summary>This category for the connection given.</summary>
		public Vc RW(string connectionId)
		{
			return TextHelper.IsEmpty(connectionId) ? this : new Vc(name + " " + connectionId);
		}

		public override string ToString()
		{
			return name;
		}
	}
}
