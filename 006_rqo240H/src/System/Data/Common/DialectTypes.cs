using System.Collections;
using System.Collections.Generic;

namespace System.Data.Common
{
	// The readable statement and dialect types that DialectUtilities, CreateTableStatement, ObjectStatement and the
	// rqo200N dialects use.

	internal class ElementList<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();
		public void Add(T item) { items.Add(item); }
		public int Size() { return items.Count; }
		public T Get(int index) { return items[index]; }
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	internal class TypedList<T> : List<T>
	{
		public T[] ToArray(Type type) { return ToArray(); }
	}

	internal static class StringUtils
	{
		public static bool IsNullOrEmpty(string s) { return string.IsNullOrEmpty(s); }
		public static bool EqualsIgnoreCase(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
	}

	internal static class Errors
	{
		public static Exception Create(string source, string message, object[] args) { return new FormatException(string.Format(message, args)); }
	}

	internal class TextBuilder
	{
		private readonly Text.StringBuilder text = new Text.StringBuilder();
		public TextBuilder Append(object value) { text.Append(value); return this; }
		public int Length() { return text.Length; }
		public TextBuilder Insert(int index, string value) { text.Insert(index, value); return this; }
		public override string ToString() { return text.ToString(); }
	}

	/// <summary>A type name and its parameters, as in DECIMAL(10,2).</summary>
	internal class TypeWithParams
	{
		private readonly string name;
		private readonly string[] parameters;
		public TypeWithParams(string name, string[] parameters) { this.name = name; this.parameters = parameters; }
		public string GetTypeName() { return name; }
		public string[] GetParams() { return parameters; }
	}

	/// <summary>A column of a CREATE TABLE.</summary>
	internal class ColumnDefinition
	{
		public string Name;
		public string TypeName;
		public string Precision;
		public string Scale;
		public bool IsPrimaryKey;
		public bool IsNullable = true;
		public bool IsUnique;
		public string Constraints = "";
		public string ServerDefault;
	}

	/// <summary>Turns a column name token into the name to use.</summary>
	internal interface ColumnNameConverter
	{
		string ConvertName(Token name);
	}

	/// <summary>How a dialect quotes identifiers: the quote format ({0} is the name) and the parameter format.</summary>
	internal class IdentifierPreparer
	{
		/// <summary>SQL Server quoting: [name].</summary>
		public static readonly IdentifierPreparer Brackets = new IdentifierPreparer("[{0}]", "@{0}", true, false, true, true, false);
		/// <summary>SQLite quoting: "name".</summary>
		public static readonly IdentifierPreparer DoubleQuotes = new IdentifierPreparer("\"{0}\"", "@{0}", true, false, true, true, false);

		private readonly string quoteFormat;
		private readonly string parameterFormat;
		public IdentifierPreparer(string quoteFormat, string parameterFormat, bool b1, bool b2, bool b3, bool b4, bool b5)
		{
			this.quoteFormat = quoteFormat;
			this.parameterFormat = parameterFormat;
		}
		/// <summary>The open and close quote texts.</summary>
		public string[] QuoteChars()
		{
			int at = quoteFormat.IndexOf("{0}", StringComparison.Ordinal);
			return new string[] { quoteFormat.Substring(0, at), quoteFormat.Substring(at + 3) };
		}
		public string Quote(string name) { return string.Format(quoteFormat, name); }
	}

	internal static class Names
	{
		/// <summary>The name as the preparer writes it (unchanged here).</summary>
		public static string Normalize(string name, IdentifierPreparer preparer) { return name; }
	}

	/// <summary>A part of an expression: a name or a literal, or a function of other parts.</summary>
	internal class ClauseElement
	{
		public string Text;
		public bool IsName;
	}

	/// <summary>A variable (@name) and the value it holds.</summary>
	internal class VariableExpression : ClauseElement
	{
		private readonly ClauseElement value;
		public VariableExpression(ClauseElement value) { this.value = value; }
		public ClauseElement GetValue() { return value; }
	}

	/// <summary>A literal; IsText tells a text literal.</summary>
	internal class LiteralExpression : ClauseElement
	{
		public bool IsText;
		public LiteralExpression(string text, bool isText) { Text = text; IsText = isText; }
		public string GetText() { return Text; }
	}

	internal class FunctionExpression : ClauseElement
	{
		private readonly ElementList<ClauseElement> elements;
		public FunctionExpression(string name, ElementList<ClauseElement> elements) { Text = name; this.elements = elements; }
		public string GetName() { return Text; }
		public ElementList<ClauseElement> GetElements() { return elements; }
	}

	/// <summary>Writes expressions as SQL text, quoting names the way the preparer says.</summary>
	internal class ExpressionFormatter
	{
		private IdentifierPreparer preparer;
		public static ExpressionFormatter For(object dialect) { return new ExpressionFormatter(); }
		public void SetIdentifierFormat(IdentifierPreparer preparer) { this.preparer = preparer; }
		public string Format(ClauseElement element)
		{
			if (element is FunctionExpression)
			{
				FunctionExpression f = (FunctionExpression)element;
				List<string> parts = new List<string>();
				foreach (ClauseElement e in f.GetElements()) parts.Add(Format(e));
				return f.GetName() + "(" + string.Join(", ", parts.ToArray()) + ")";
			}
			return element.IsName && preparer != null ? preparer.Quote(element.Text) : element.Text;
		}
	}

	internal enum StatementKind { CreateTable, SchemaObject }

	internal enum ColumnActionKind { Add, Alter, Drop }

	/// <summary>A clause of ALTER TABLE.</summary>
	internal class AlterAction
	{
	}

	/// <summary>An ALTER TABLE clause on columns: ADD, ALTER or DROP.</summary>
	internal class ColumnAction : AlterAction
	{
		private readonly ElementList<ColumnDefinition> columns;
		private readonly ColumnActionKind kind;
		public ColumnAction(ColumnActionKind kind, ElementList<ColumnDefinition> columns) { this.kind = kind; this.columns = columns; }
		public ElementList<ColumnDefinition> GetColumns() { return columns; }
		public ColumnActionKind GetKind() { return kind; }
	}

	internal class AddColumnAction : ColumnAction
	{
		public AddColumnAction(ElementList<ColumnDefinition> columns, bool ifNotExists, bool first) : base(ColumnActionKind.Add, columns) { }
	}

	internal class AlterColumnAction : ColumnAction
	{
		public AlterColumnAction(ElementList<ColumnDefinition> columns) : base(ColumnActionKind.Alter, columns) { }
	}

	internal class DropColumnAction : ColumnAction
	{
		public DropColumnAction(ElementList<ColumnDefinition> columns, bool ifExists) : base(ColumnActionKind.Drop, columns) { }
	}

	/// <summary>A statement a dialect can't write or read.</summary>
	internal class DialectException : Exception
	{
		public DialectException(string dialect, string message) : base(message) { Source = dialect; }
	}

	/// <summary>The schema object an ObjectStatement carries.</summary>
	internal class SchemaObject
	{
	}

	/// <summary>A DDL statement: its kind and, for CREATE TABLE, its columns.</summary>
	internal class DdlStatement
	{
		public readonly StatementKind Kind;
		public readonly ElementList<ColumnDefinition> Columns;
		public DdlStatement(StatementKind kind) { Kind = kind; }
		public DdlStatement(StatementKind kind, ElementList<ColumnDefinition> columns, bool b1, bool b2, bool startMetaOnly) { Kind = kind; Columns = columns; }
	}
}
