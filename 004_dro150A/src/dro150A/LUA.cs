/*
 * Subclass of LUd: its N override strips carriage returns and line feeds from the base result, and
 * L forwards to LUd.G.
 */
namespace dro150A {
internal class LUA : LUd {

	public string L(int rb, string xb, bool zb) {
		return LUd.G(-2147483647, rb, xb, zb);
	}

	protected internal override string N(string rb, string xb, string zb) {

		string tempString = base.N(rb, xb, zb);
		tempString = LVh.I(tempString, "\r", "");
		tempString = LVh.I(tempString, "\n", "");
		return tempString;

	}

}
}
