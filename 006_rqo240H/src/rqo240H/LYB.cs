using System.Data.Common;

namespace rqo240H {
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

	/// <summary>
	/// The language service the script runner hands on to an operation (Pq.Call), from the connection and the
	/// statement: _connection holds the connection's settings, its connection string (ConnectionObject) and its
	/// _hashcode; _query the statement's table (Table), its LIMIT (Limit), the query id (_hashcode) and, for a query,
	/// the values the query item of the operation's provider works out from it (the POS module's QueryXML); _update
	/// the column values an INSERT or UPDATE sets. The connection string is also the operation's input "connection"
	/// (002's SQL procedures open it) when none is given.
	/// </summary>
	internal static LYB T(llT context, Pq provider, MM operation) {
		ec connection = (ec)context.Wk("connection");
		WZD statement = (WZD)context.Wk("statement");
		WMZ parsed = statement.e();
		LYB service = new LYB();
		lua settings = service.Fh("_connection");
		DbConnectionStringBuilder text = new DbConnectionStringBuilder();
		foreach (var setting in connection.settings) {
			settings.oq(setting.Key, setting.Value);
			text[setting.Key] = setting.Value;
		}
		settings.oq("ConnectionObject", text.ConnectionString);
		settings.oq("_hashcode", connection.GetHashCode().ToString());
		lua query = service.Fh("_query");
		query.oq("Table", parsed.b());
		if (parsed.limit >= 0) query.oq("Limit", parsed.limit.ToString());
		query.oq("_hashcode", (string)context.Wk("queryid"));
		UG item = lax.dif.f(operation);
		if (item != null && !statement.y() && !(parsed is WPe || parsed is joR || parsed is WPx)) {
			JU read = new JU { E = new Wii<lua>(), M = statement };
			foreach (jjT column in provider.d(null, null, parsed.b(), null)) read.E.Add(column.Row());
			foreach (string name in item.SL()) query.oq(name, item.yM(name, read));
		}
		lua update = service.Fh("_update");
		foreach (WKl value in parsed.da().G())
			if (value.value != null && value.r() != null) update.oq(value.r(), value.h().e(""));
		if (context.Wo("connection") == null) context.SR().oq("connection", text.ConnectionString);
		return service;
	}

}
}
