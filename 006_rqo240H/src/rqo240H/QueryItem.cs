namespace rqo240H {
/// <summary>
/// A query item: the values (such as "QueryXML") it works out from a SQL statement, by name.
/// </summary>
internal abstract class QueryItem {
	public abstract WalkableList<string> Names();
	public abstract string ValueOf(string name, QueryItemContext context);
}

/// <summary>
/// The base query item: no names of its own, and "" for any name.
/// </summary>
internal class BaseQueryItem : QueryItem {
	public override WalkableList<string> Names() {
		return new WalkableList<string>();
	}
	public override string ValueOf(string name, QueryItemContext context) {
		return "";
	}
}

/// <summary>
/// Makes the query item of a provider.
/// </summary>
internal abstract class QueryItemFactory {
	public abstract QueryItem Create();
}

/// <summary>
/// What a query item reads: the columns of the table (Columns), the parsed statement (Statement) and its
/// parameters (Parameters).
/// </summary>
internal class QueryItemContext {
	public WalkableList<AttributeBag> Columns;
	public ParsedStatement Statement;
	public WalkableList<Literal> Parameters;
}

/// <summary>
/// The value a comparison of the WHERE clause compares with, as text (parameters are bound in the statement).
/// </summary>
internal static class ComparisonValues {
	public static string ValueText(ComparisonExpression comparison, WalkableList<Literal> parameters) {
		return comparison.Right().Value().Format("");
	}
}
}
