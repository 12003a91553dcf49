/*
 * Formats and parses column definitions, primary key clauses and NEGATE expressions for a dialect
 * whose identifiers use an IdentifierPreparer built from the patterns "\"{0}\"" and "@{0}". Every
 * column or key name goes first through In, which doubles closing-quote characters, and then
 * through IdentifierFormat.Quote. ReadColumn is the parsing counterpart of FormatColumn for one
 * column. AU handles only NEGATE functions and passes every other expression to SqlDialect.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    internal class DoubleQuoteDialect : SqlDialect
    {
        private static IdentifierPreparer IdentifierFormat = new IdentifierPreparer("\"{0}\"", "@{0}", true, false, true, true, false);
        /// <summary>
        /// Escapes by writing each occurrence of the first character of closeQuote twice, so with
        /// "\"" the identifier a"b becomes a""b. No surrounding quotes are added here.
        /// </summary>
        public override string In(string identifier, string openQuote, string closeQuote)
        {
            char openChar, closeChar;
            TextBuilder builder;
            int index;
            char current;
            string result;
            // Null or empty identifiers, as judged by StringUtils.IsNullOrEmpty, are returned unchanged.
            if (StringUtils.IsNullOrEmpty(identifier)) result = identifier;
            else
            {
                // An empty, as opposed to null, openQuote or closeQuote turns escaping off and
                // returns the identifier as given.
                if (!((openQuote == null || openQuote.Length != 0) && (closeQuote == null || 0 != closeQuote.Length))) result = identifier;
                else
                {
                    // A null on either side replaces both quotes, so a custom openQuote paired
                    // with a null closeQuote is discarded.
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
        /// Output begins with a space, then the escaped and quoted name, the type with precision
        /// and scale, and optional NOT NULL, constraint and DEFAULT parts, always in that order.
        /// </summary>
        public override string FormatColumn(ColumnDefinition column)
        {
            TextBuilder builder = new TextBuilder();
            string[] quotes = IdentifierFormat.QuoteChars();
            builder.Append(" ").Append(IdentifierFormat.Quote(In(column.Name, quotes[0], quotes[1])));
            builder.Append(" ").Append(DialectUtilities.TypeWithPrecScale(column.TypeName, column.Precision, column.Scale));
            string result;
            // A primary key column gets NOT NULL even when marked nullable: IsNullable true with
            // IsPrimaryKey true still emits it.
            if (!(column.IsNullable && !column.IsPrimaryKey)) builder.Append(" NOT NULL");
            if (!column.Constraints.Equals("")) builder.Append(" ").Append(column.Constraints);
            if (!StringUtils.IsNullOrEmpty(column.ServerDefault)) builder.Append(" DEFAULT ").Append(column.ServerDefault);
            result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Reads a name token, a type, then an optional PRIMARY KEY and then an optional NOT NULL.
        /// Because of this order, in "NOT NULL PRIMARY KEY" the PRIMARY KEY part is left unread.
        /// </summary>
        public override ColumnDefinition ReadColumn(Parser tokenizer)
        {
            Token token;
            ColumnDefinition column;
            TypeWithParams dataType;
            token = tokenizer.NextToken();
            column = new ColumnDefinition();
            column.Name = ConvertColumnName(token);
            dataType = DialectUtilities.ReadTypeAndParams(tokenizer, null);
            column.TypeName = dataType.GetTypeName();
            // Type parameters (10, 2) give Precision 10 and Scale 2. A type without parameters
            // leaves both unset.
            if (!(dataType.GetParams().Length < 1)) column.Precision = dataType.GetParams()[0];
            if (!(dataType.GetParams().Length < 2)) column.Scale = dataType.GetParams()[1];
            token = tokenizer.PeekToken();
            if (token.Is("PRIMARY"))
            {
                tokenizer.NextToken();
                tokenizer.Expect("KEY");
                column.IsPrimaryKey = true;
            }
            token = tokenizer.PeekToken();
            if (token.Is("NOT"))
            {
                tokenizer.NextToken();
                tokenizer.Expect("NULL");
                column.IsNullable = false;
            }
            return column;
        }
        /// <summary>
        /// Joins the quoted names of IsPrimaryKey columns with ", " in column order. With no
        /// flagged column, the base implementation decides.
        /// </summary>
        public override string PrimaryKeyClause(ElementList<ColumnDefinition> columns)
        {
            string[] quotes = IdentifierFormat.QuoteChars();
            TextBuilder builder = new TextBuilder();
            System.Collections.Generic.IEnumerator<ColumnDefinition> enumerator = columns.GetEnumerator();
            ColumnDefinition current;
            string result;
            try
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current.IsPrimaryKey)
                    {
                        if (builder.Length() > 0) builder.Append(", ");
                        builder.Append(IdentifierFormat.Quote(In(current.Name, quotes[0], quotes[1])));
                    }
                }
            }
            finally
            {
                if (enumerator != null) enumerator.Dispose();
            }
            if (builder.Length() > 0)
            {
                // The prefix is inserted after the loop because builder.Length() doubles as the
                // separator test and the check for whether any key column was seen.
                builder.Insert(0, "PRIMARY KEY(");
                builder.Append(")");
                result = builder.ToString();
            }
            else result = base.PrimaryKeyClause(columns);
            return result;
        }
        /// <summary>
        /// NEGATE is matched without regard to case and formatted with an ExpressionFormatter that
        /// carries this dialect's IdentifierFormat.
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
