using rqo240H;

namespace dro150A {
/// <summary>
/// Closes the connections the receive operation keeps alive between pages (QBPOSOperationLogger.Connections).
/// </summary>
internal class QBPOSConnectionCloser {

	public static void P(string connectionId) {
		if (connectionId != null && QBPOSOperationLogger.Connections.ContainsKey(connectionId)) {
			QbxmlQuery query = (QbxmlQuery)QBPOSOperationLogger.Connections.Get(connectionId);
			QBPOSOperationLogger.Connections.Remove(connectionId);
			((QbxmlSession)query).CloseConnection();
		}
	}

}
}
