namespace rqo240H {
	internal class lSK : lSy {
	}
}
