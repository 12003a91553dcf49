using rqo240H;

namespace dro150A {
/// <summary>
/// The language service a script hands on under "language.service": the named items of the
/// statement being run ("_connection", "_query", "_update").
/// </summary>
internal class LYB {

	private jDh<string, lua> items = new jDh<string, lua>();

	/// <summary>The item of that name; a new, empty one when none was set.</summary>
	public lua Fh(string name) {
		lua item = items.l(name);
		if (item == null) {
			item = new lua();
			items.l(name, item);
		}
		return item;
	}

}
}
