namespace rqo240H {
	internal class lFi : lSy {
	}
}
