namespace dro150A {
internal class LUP : oP {

	public string Kp() {

		string xml = 
                    "<rsb:info desc='Close the alive http connections.'>" + 
                    "<input name='connectionid' desc='The connection id.' required='true' /></rsb:info>";
		return xml;

	}

	public void So(LAt rb) {

		// Closes the connections held under the given connection id.
		LUU.P(rb.MF("connectionid"));

	}

}
}
