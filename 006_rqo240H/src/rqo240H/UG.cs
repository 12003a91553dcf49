namespace rqo240H {
/// <summary>
/// A query item: the values (such as "QueryXML") it works out from a SQL statement, by name.
/// </summary>
internal abstract class UG {
	public abstract Wii<string> SL();
	public abstract string yM(string name, JU context);
}

/// <summary>
/// The base query item: no names of its own, and "" for any name.
/// </summary>
internal class Uw : UG {
	public override Wii<string> SL() {
		return new Wii<string>();
	}
	public override string yM(string name, JU context) {
		return "";
	}
}

/// <summary>
/// Makes the query item of a provider.
/// </summary>
internal abstract class Bf {
	public abstract UG SU();
}

/// <summary>
/// What a query item reads: the columns of the table (E), the parsed statement (M) and its
/// parameters (k).
/// </summary>
internal class JU {
	public Wii<AttributeBag> E;
	public ParsedStatement M;
	public Wii<Literal> k;
}

/// <summary>
/// The value a comparison of the WHERE clause compares with, as text (parameters are bound in the statement).
/// </summary>
internal static class BP {
	public static string a(ComparisonExpression comparison, Wii<Literal> parameters) {
		return comparison.G().Value().e("");
	}
}
}
