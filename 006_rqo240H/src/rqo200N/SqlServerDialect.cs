/*
 * Formats and parses column definitions, ALTER TABLE column actions, primary key clauses and a few
 * expressions for a dialect with bracketed identifiers. Every name goes through QuoteIdentifier,
 * which escapes with In using "]" and then applies IdentifierPreparer.Brackets. ReadAlterAction
 * and FormatAlterAction mirror each other for ADD, ALTER COLUMN and DROP COLUMN, each carrying
 * exactly one column, and hand other kinds to SqlDialect. AU renders only "@@" variables and
 * NEGATE functions and returns null for everything else.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    internal class SqlServerDialect : SqlDialect
    {
        private static IdentifierPreparer IdentifierFormat = IdentifierPreparer.Brackets;
        /// <summary>
        /// Doubles each occurrence of the first closeQuote character, so a]b becomes a]]b. Null
        /// quotes default to "[" and "]", and an empty quote leaves the identifier unchanged.
        /// </summary>
        public override string In(string identifier, string openQuote, string closeQuote)
        {
            char openChar, closeChar;
            TextBuilder builder;
            int index;
            char current;
            string result;
            if (StringUtils.IsNullOrEmpty(identifier)) result = identifier;
            else
            {
                if (!((openQuote == null || openQuote.Length != 0) && (closeQuote == null || 0 != closeQuote.Length))) result = identifier;
                else
                {
                    if (openQuote == null || null == closeQuote)
                    {
                        openQuote = "[";
                        closeQuote = "]";
                    }
                    openChar = openQuote[0];
                    closeChar = closeQuote[0];
                    builder = new TextBuilder();
                    for (index = 0; index < identifier.Length; index++)
                    {
                        current = identifier[index];
                        if (current == closeChar) builder.Append(current);
                        builder.Append(current);
                    }
                    result = builder.ToString();
                }
            }
            return result;
        }
        public override string FormatAlterAction(AlterAction action)
        {
            ColumnAction columnAction;
            ElementList<ColumnDefinition> columns;
            TextBuilder builder;
            ColumnDefinition column;
            string result;
            if (action is ColumnAction)
            {
                columnAction = (ColumnAction)action;
                columns = columnAction.GetColumns();
                // Each of the three kinds needs exactly one column and throws DialectException
                // otherwise.
                if (columnAction.GetKind() == ColumnActionKind.Add)
                {
                    if (columns.Size() != 1) throw new DialectException("SqlServerDialect", "Add column action must have one column definition.");
                    builder = new TextBuilder();
                    // ADD is written without COLUMN, which matches what ReadAlterAction's ADD
                    // branch expects. FormatColumn here has no leading space, so one space follows
                    // ADD.
                    builder.Append(" ADD ");
                    builder.Append(FormatColumn(columns.Get(0)));
                    result = builder.ToString();
                }
                else if (columnAction.GetKind() == ColumnActionKind.Alter)
                {
                    if (columns.Size() != 1) throw new DialectException("SqlServerDialect", "Alter column action must have one column definition.");
                    builder = new TextBuilder();
                    // ALTER COLUMN carries only the name and type. The column's NOT NULL, UNIQUE,
                    // IDENTITY and DEFAULT parts are not written.
                    builder.Append(" ALTER COLUMN");
                    column = columns.Get(0);
                    builder.Append(" ").Append(QuoteIdentifier(column.Name));
                    builder.Append(" ").Append(DialectUtilities.TypeWithPrecScale(column.TypeName, column.Precision, column.Scale));
                    result = builder.ToString();
                }
                else if (columnAction.GetKind() == ColumnActionKind.Drop)
                {
                    if (columns.Size() != 1) throw new DialectException("SqlServerDialect", "Drop column action must have one column definition.");
                    builder = new TextBuilder();
                    builder.Append(" DROP COLUMN");
                    column = columns.Get(0);
                    builder.Append(" ").Append(QuoteIdentifier(column.Name));
                    result = builder.ToString();
                }
                else result = base.FormatAlterAction(action);
            }
            else result = base.FormatAlterAction(action);
            return result;
        }
        /// <summary>
        /// Peeks first so that an unrecognised keyword is still unread when the base implementation
        /// runs. ALTER and DROP must be followed by COLUMN and then a name token passed through
        /// ApplyNameConverter. ALTER also reads a type, whose first two parameters become Precision
        /// and Scale.
        /// </summary>
        public override AlterAction ReadAlterAction(Parser tokenizer)
        {
            Token token;
            ElementList<ColumnDefinition> columns;
            ColumnDefinition column;
            TypeWithParams dataType;
            AlterAction action;

            token = tokenizer.PeekToken();

            if (token.Is("ADD"))
            {
                tokenizer.NextToken();
                columns = new ElementList<ColumnDefinition>();
                columns.Add(ReadColumn(tokenizer));
                action = new AddColumnAction(columns, false, false);
            }
            else if (token.Is("ALTER"))
            {
                columns = new ElementList<ColumnDefinition>();
                tokenizer.NextToken();
                tokenizer.Expect("COLUMN");
                token = tokenizer.NextToken();
                column = new ColumnDefinition();
                column.Name = DialectUtilities.ApplyNameConverter(token, this);
                dataType = DialectUtilities.ReadTypeAndParams(tokenizer, null);
                column.TypeName = dataType.GetTypeName();
                if (!(dataType.GetParams().Length < 1)) column.Precision = dataType.GetParams()[0];
                if (!(dataType.GetParams().Length < 2)) column.Scale = dataType.GetParams()[1];
                columns.Add(column);
                action = new AlterColumnAction(columns);
            }
            else if (token.Is("DROP"))
            {
                columns = new ElementList<ColumnDefinition>();
                tokenizer.NextToken();
                tokenizer.Expect("COLUMN");
                token = tokenizer.NextToken();
                column = new ColumnDefinition();
                column.Name = DialectUtilities.ApplyNameConverter(token, this);
                columns.Add(column);
                action = new DropColumnAction(columns, false);
            }
            else action = base.ReadAlterAction(tokenizer);

            return action;
        }
        /// <summary>
        /// Writes the name, the type, then optional NOT NULL, UNIQUE, IDENTITY and DEFAULT, in that
        /// order. NOT NULL depends only on IsNullable, so a nullable primary key column gets none.
        /// </summary>
        public override string FormatColumn(ColumnDefinition column)
        {
            TextBuilder builder = new TextBuilder();

            builder.Append(QuoteIdentifier(column.Name));

            builder.Append(" ").Append(DialectUtilities.TypeWithPrecScale(column.TypeName, column.Precision, column.Scale));
            if (!column.IsNullable)
            {
                builder.Append(" NOT NULL");
            }
            if (column.IsUnique) builder.Append(" UNIQUE");
            // Any non-empty Constraints value is written as the keyword IDENTITY; the Constraints
            // text itself never reaches the output.
            if (!StringUtils.IsNullOrEmpty(column.Constraints)) builder.Append(" IDENTITY");
            if (!StringUtils.IsNullOrEmpty(column.ServerDefault)) builder.Append(" DEFAULT ").Append(column.ServerDefault);
            return builder.ToString();
        }
        public override ColumnDefinition ReadColumn(Parser tokenizer)
        {
            ColumnDefinition column = DialectUtilities.ReadColumnDefinition(tokenizer, null, this);

            return column;
        }
        /// <summary>
        /// Produces PRIMARY KEY(...) from the bracket-quoted names of IsPrimaryKey columns,
        /// comma-separated in column order. When no column is flagged, the base implementation
        /// decides.
        /// </summary>
        public override string PrimaryKeyClause(ElementList<ColumnDefinition> columns)
        {
            TextBuilder builder = new TextBuilder();
            ColumnDefinition current;
            System.Collections.Generic.IEnumerator<ColumnDefinition> enumerator = columns.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current.IsPrimaryKey)
                    {
                        if (builder.Length() > 0) builder.Append(", ");
                        builder.Append(QuoteIdentifier(current.Name));
                    }
                }
            }
            finally
            {
                if (enumerator != null) enumerator.Dispose();
            }
            string result;
            if (builder.Length() > 0)
            {
                builder.Insert(0, "PRIMARY KEY(");
                builder.Append(")");
                result = builder.ToString();
            }
            else result = base.PrimaryKeyClause(columns);
            return result;
        }
        public override string AU(ClauseElement expression)
        {
            VariableExpression variable;
            LiteralExpression literal;
            FunctionExpression function;
            ExpressionFormatter compiler;
            string result;

            if (expression is VariableExpression)
            {
                variable = (VariableExpression)expression;
                if (variable.GetValue() is LiteralExpression)
                {
                    literal = (LiteralExpression)variable.GetValue();

                    if (literal.IsText && literal.GetText().StartsWith("@@")) result = literal.GetText();
                    else result = null;
                }
                else result = null;
            }
            else if (expression is FunctionExpression)
            {
                function = (FunctionExpression)expression;
                if (StringUtils.EqualsIgnoreCase(function.GetName(), "NEGATE"))
                {
                    compiler = ExpressionFormatter.For(this);
                    compiler.SetIdentifierFormat(IdentifierFormat);
                    result = DialectUtilities.FormatNegatedList(function, compiler);
                }
                else result = null;
            }
            else result = null;

            return result;
        }

        /// <summary>
        /// Always escapes with the bracket pair, then quotes with IdentifierFormat.
        /// </summary>
        private string QuoteIdentifier(string name)
        {
            string quoted = IdentifierFormat.Quote(In(name, "[", "]"));
            return quoted;
        }
    }
}
