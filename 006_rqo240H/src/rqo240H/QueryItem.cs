namespace rqo240H {
/// <summary>
/// A query item: the values (such as "QueryXML") it works out from a SQL statement, by name.
/// </summary>
internal abstract class QueryItem {
	public abstract Wii<string> Names();
	public abstract string ValueOf(string name, QueryItemContext context);
}

/// <summary>
/// The base query item: no names of its own, and "" for any name.
/// </summary>
internal class BaseQueryItem : QueryItem {
	public override Wii<string> Names() {
		return new Wii<string>();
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
	public Wii<AttributeBag> Columns;
	public ParsedStatement Statement;
	public Wii<Literal> Parameters;
}

/// <summary>
/// The value a comparison of the WHERE clause compares with, as text (parameters are bound in the statement).
/// </summary>
internal static class ComparisonValues {
	public static string ValueText(ComparisonExpression comparison, Wii<Literal> parameters) {
		return comparison.Right().Value().Format("");
	}
}
}
