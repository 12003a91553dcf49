/*
 * Operation whose descriptor declares one required connectionid input; when run, it passes that id
 * to QBPOSConnectionCloser.P.
 */
using rqo240H;

namespace dro150A {
internal class QBPOSCloseConnections : Operation {

	public string mj() {

		string xml = 
                    "<rsb:info desc='Close the alive http connections.'>" + 
                    "<input name='connectionid' desc='The connection id.' required='true' /></rsb:info>";
		return xml;

	}

	public void Run(OperationContext rb) {

		QBPOSConnectionCloser.P(rb.GetInput("connectionid"));

	}

}
}
