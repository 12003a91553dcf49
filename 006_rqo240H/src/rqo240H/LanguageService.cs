using System.Data.Common;

namespace rqo240H {
/// <summary>
/// The language service a script hands on under "language.service": the named items of the
/// statement being run ("_connection", "_query", "_update").
/// </summary>
internal class LanguageService {

	private ValueMap<string, AttributeBag> items = new ValueMap<string, AttributeBag>();

	/// <summary>The item of that name; a new, empty one when none was set.</summary>
	public AttributeBag Item(string name) {
		AttributeBag item = items.Get(name);
		if (item == null) {
			item = new AttributeBag();
			items.Set(name, item);
		}
		return item;
	}

	/// <summary>
	/// The language service the script runner hands on to an operation (ScriptProviderBase.Call), from the connection and the
	/// statement: _connection holds the connection's settings, its connection string (ConnectionObject) and its
	/// _hashcode; _query the statement's table (Table), its LIMIT (Limit), the query id (_hashcode) and, for a query,
	/// the values the query item of the operation's provider works out from it (the POS module's QueryXML); _update
	/// the column values an INSERT or UPDATE sets. The connection string is also the operation's input "connection"
	/// (002's SQL procedures open it) when none is given.
	/// </summary>
	internal static LanguageService Create(OperationContext context, ScriptProviderBase provider, Operation operation) {
		ProviderConnection connection = (ProviderConnection)context.GetObject("connection");
		ParsedStatement statement = (ParsedStatement)context.GetObject("statement");
		SelectStatement parsed = statement.Statement();
		LanguageService service = new LanguageService();
		AttributeBag settings = service.Item("_connection");
		DbConnectionStringBuilder text = new DbConnectionStringBuilder();
		foreach (var setting in connection.settings) {
			settings.Set(setting.Key, setting.Value);
			text[setting.Key] = setting.Value;
		}
		settings.Set("ConnectionObject", text.ConnectionString);
		settings.Set("_hashcode", connection.GetHashCode().ToString());
		AttributeBag query = service.Item("_query");
		query.Set("Table", parsed.TableName());
		if (parsed.limit >= 0) query.Set("Limit", parsed.limit.ToString());
		query.Set("_hashcode", (string)context.GetObject("queryid"));
		QueryItem item = ExecutorBase.registry.QueryItemFor(operation);
		if (item != null && !statement.IsProcedureCall() && !(parsed is InsertStatement || parsed is UpdateStatement || parsed is DeleteStatement)) {
			QueryItemContext read = new QueryItemContext { Columns = new WalkableList<AttributeBag>(), Statement = statement };
			foreach (ColumnInfo column in provider.GetColumns(null, null, parsed.TableName(), null)) read.Columns.Add(column.Row());
			foreach (string name in item.Names()) query.Set(name, item.ValueOf(name, read));
		}
		AttributeBag update = service.Item("_update");
		foreach (ColumnItem value in parsed.Columns().Items())
			if (value.value != null && value.Name() != null) update.Set(value.Name(), value.AssignedValue().Format(""));
		if (context.GetInput("connection") == null) context.Inputs().Set("connection", text.ConnectionString);
		return service;
	}

}
}
