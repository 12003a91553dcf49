namespace rqo240H {
	/// <summary>
	/// The step every operation takes right after a component has exchanged a request: the traffic is
	/// recorded to, or replayed from, the stubbing file (OperationBase.StubTraffic, TrafficStub).
	/// </summary>
	internal static class ExchangeSteps {
		public static void AfterExchange(ComponentWrapper client, OperationContext item, string ticket) {
			OperationBase.StubTraffic(client, ticket, item);
		}

		/// <summary>Gives a request made for a nested operation the connection attributes (conn…), as ConnectionAttributes.Add does.</summary>
		public static void AddConnectionAttributes(OperationContext item, AttributeBag request) {
			ConnectionAttributes.Add(item, request);
		}
	}
}
