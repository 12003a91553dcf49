using System;
using System.Data.Common;

namespace rqo200N
{
    /// <summary>
    /// The base of the SQL dialects (DoubleQuoteDialect and the others): how a dialect escapes and quotes identifiers, writes and
    /// reads a column definition, writes the primary key clause and writes a CREATE TABLE from a column list.
    /// </summary>
    internal class SqlDialect : ColumnNameConverter
    {
        private static IdentifierPreparer DefaultFormat = new IdentifierPreparer("\"{0}\"", "@{0}", true, false, true, true, false);

        /// <summary>The identifier escaped for the quotes given (unchanged here).</summary>
        public virtual string In(string identifier, string openQuote, string closeQuote)
        {
            return identifier;
        }

        /// <summary>A column of a CREATE TABLE, starting with a space.</summary>
        public virtual string FormatColumn(ColumnDefinition column)
        {
            return DialectUtilities.FormatColumn(column, DefaultFormat);
        }

        /// <summary>Reads a column definition: name, type, optional PRIMARY KEY.</summary>
        public virtual ColumnDefinition ReadColumn(Parser tokenizer)
        {
            return DialectUtilities.ReadColumnDefinition(tokenizer, null, null);
        }

        /// <summary>The primary key clause of a column list, or null when the columns carry it themselves.</summary>
        public virtual string PrimaryKeyClause(ElementList<ColumnDefinition> columns)
        {
            return null;
        }

        /// <summary>The dialect's own text of an expression, or null for the common form.</summary>
        public virtual string AU(ClauseElement expression)
        {
            return null;
        }

        /// <summary>The ALTER TABLE text of an action, or null when the dialect has no form of its own.</summary>
        public virtual string FormatAlterAction(AlterAction action)
        {
            return null;
        }

        /// <summary>Reads an ALTER TABLE action; the dialects read their own.</summary>
        public virtual AlterAction ReadAlterAction(Parser tokenizer)
        {
            throw tokenizer.Error("Unknown ALTER TABLE action '" + tokenizer.PeekToken().Text + "'.");
        }

        /// <summary>The name a column name token stands for (the token's own text here).</summary>
        public virtual string ConvertName(Token name)
        {
            return null;
        }

        /// <summary>The name a column name token stands for.</summary>
        protected string ConvertColumnName(Token name)
        {
            return DialectUtilities.ApplyNameConverter(name, null);
        }

        /// <summary>CREATE TABLE name (column, ..., primary key clause) in this dialect.</summary>
        public string CreateTable(string table, CreateTableStatement statement)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder("CREATE TABLE " + table + " (");
            for (int i = 0; i < statement.Columns.Size(); i++)
            {
                sql.Append(i > 0 ? "," : "").Append(FormatColumn(statement.Columns.Get(i)));
            }
            string key = PrimaryKeyClause(statement.Columns);
            if (!string.IsNullOrEmpty(key))
            {
                sql.Append(", ").Append(key);
            }
            return sql.Append(")").ToString();
        }
    }
}
