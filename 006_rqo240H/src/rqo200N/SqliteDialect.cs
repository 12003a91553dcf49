/*
 * Handles identifiers and ALTER TABLE actions for a dialect with double-quoted identifiers that
 * can add columns but not alter or drop them. FormatAlterAction and ReadAlterAction both throw
 * DialectException for ALTER and DROP, so those actions fail whether they are parsed or written.
 * ADD reads its column through the ReadColumn inherited from SqlDialect. In escapes identifiers
 * and AU handles NEGATE, as in the other dialects.
 */
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    internal class SqliteDialect : SqlDialect
    {
        private static IdentifierPreparer IdentifierFormat = IdentifierPreparer.DoubleQuotes;
        public override string FormatAlterAction(AlterAction action)
        {
            ColumnAction columnAction;
            ElementList<ColumnDefinition> columns;
            TextBuilder builder;
            string result;
            if (action is ColumnAction)
            {
                columnAction = (ColumnAction)action;
                columns = columnAction.GetColumns();
                // Exactly one column is allowed, and DialectUtilities.FormatColumn writes it with
                // the double-quote IdentifierFormat after the " ADD" prefix.
                if (columnAction.GetKind() == ColumnActionKind.Add)
                {
                    builder = new TextBuilder();
                    builder.Append(" ADD");
                    if (columns.Size() != 1) throw new DialectException("NativeSqliteDialect", "Add column action must have one column definition.");
                    builder.Append(DialectUtilities.FormatColumn(columns.Get(0), IdentifierFormat));
                    result = builder.ToString();
                }
                else if (columnAction.GetKind() == ColumnActionKind.Alter)
                {
                    throw new DialectException("NativeSqliteDialect", "The Sqlite does not support alter column action.");
                }
                else if (columnAction.GetKind() == ColumnActionKind.Drop)
                {
                    throw new DialectException("NativeSqliteDialect", "The Sqlite does not support drop column action.");
                }
                else result = base.FormatAlterAction(action);
            }
            else result = base.FormatAlterAction(action);
            return result;
        }
        public override AlterAction ReadAlterAction(Parser tokenizer)
        {
            Token token;
            ElementList<ColumnDefinition> columns;
            AlterAction action;
            token = tokenizer.PeekToken();
            // ADD consumes its keyword and reads one column. ALTER and DROP are rejected before
            // any token is consumed. Other keywords go to the base implementation with the peeked
            // token still unread.
            if (token.Is("ADD"))
            {
                tokenizer.NextToken();
                columns = new ElementList<ColumnDefinition>();
                columns.Add(ReadColumn(tokenizer));
                action = new AddColumnAction(columns, false, false);
            }
            else if (token.Is("ALTER"))
            {
                throw new DialectException("NativeSqliteDialect", "The Sqlite does not support alter column action.");
            }
            else if (token.Is("DROP"))
            {
                throw new DialectException("NativeSqliteDialect", "The Sqlite does not support drop column action.");
            }
            else action = base.ReadAlterAction(tokenizer);
            return action;
        }
        /// <summary>
        /// Doubles each occurrence of the first closeQuote character, so a"b becomes a""b. Empty
        /// quotes return the identifier unchanged, and a null quote makes both default to "\"".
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
                        openQuote = "\"";
                        closeQuote = "\"";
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
        /// <summary>
        /// NEGATE, matched case-insensitively, is formatted with IdentifierPreparer.DoubleQuotes;
        /// every other expression is left to SqlDialect.
        /// </summary>
        public override string AU(ClauseElement expression)
        {
            FunctionExpression function;
            ExpressionFormatter compiler;
            string result;
            if (expression is FunctionExpression)
            {
                function = (FunctionExpression)expression;
                if (StringUtils.EqualsIgnoreCase(function.GetName(), "NEGATE"))
                {
                    compiler = ExpressionFormatter.For(this);
                    compiler.SetIdentifierFormat(IdentifierFormat);
                    result = DialectUtilities.FormatNegatedList(function, compiler);
                }
                else result = base.AU(expression);
            }
            else result = base.AU(expression);
            return result;
        }
    }
}
