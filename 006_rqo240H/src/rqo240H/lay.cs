namespace rqo240H {
	/// <summary>
	/// The step every operation takes right after a component has exchanged a request: the traffic is
	/// recorded to, or replayed from, the stubbing file (OperationBase.oo, GoW).
	/// </summary>
	internal static class lay {
		public static void Ij(ComponentWrapper client, OperationContext item, string ticket) {
			OperationBase.oo(client, ticket, item);
		}

		/// <summary>Gives a request made for a nested operation the connection attributes (conn…), as ConnectionAttributes.Add does.</summary>
		public static void x(OperationContext item, AttributeBag request) {
			ConnectionAttributes.Add(item, request);
		}
	}
}
