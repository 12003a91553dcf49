using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    /// <summary>
    /// Dialect helper that writes identifiers, column definitions and primary key clauses with
    /// double-quote quoting.
    /// </summary>
    internal class Sqa : Gi
    {
        private static Sup IdentifierFormat = new Sup("\"{0}\"", "@{0}", true, false, true, true, false);
        /// <summary>
        /// Doubles every occurrence of the close-quote character so the result can sit between
        /// quotes; e.g. a"b becomes a""b. The quotes themselves are not added here.
        /// </summary>
        public override string In(string identifier, string openQuote, string closeQuote)
        {
            char openChar, closeChar;
            Bao builder;
            int index;
            char current;
            string result;
            // Null or empty identifiers, as judged by uk.cR, are returned unchanged.
            if (uk.cR(identifier)) result = identifier;
            else
            {
                // An empty open or close quote string means no quoting is wanted, so the
                // identifier is returned as is; null means use the default.
                if (!((openQuote == null || openQuote.Length != 0) && (closeQuote == null || 0 != closeQuote.Length))) result = identifier;
                else
                {
                    // If either quote is null, both fall back to the double quote, so a single
                    // null never pairs with a custom quote.
                    if (openQuote == null || null == closeQuote)
                    {
                        openQuote = "\"";
                        closeQuote = "\"";
                    }
                    openChar = openQuote[0];
                    closeChar = closeQuote[0];
                    builder = new Bao();
                    for (index = 0; index < identifier.Length; index++)
                    {
                        current = identifier[index];
                        // Writing the close character twice is the escape; the open character is
                        // never doubled.
                        if (current == closeChar) builder.Jy(current);
                        builder.Jy(current);
                    }
                    result = builder.ToString();
                }
            }
            return result;
        }
        public override string wL(SrW column)
        {
            Bao builder = new Bao();
            string[] quotes = IdentifierFormat.D();
            // The name is escaped with the format's own quote pair before IdentifierFormat.P wraps
            // it.
            builder.Jy(" ").Jy(IdentifierFormat.P(In(column.H, quotes[0], quotes[1])));
            builder.Jy(" ").Jy(SVj.D(column.a, column.X, column.w));
            string result;
            // NOT NULL is written unless the column is nullable and not a primary key, so key
            // columns are always NOT NULL.
            if (!(column.bnh && !column.T)) builder.Jy(" NOT NULL");
            if (!column.b.Equals("")) builder.Jy(" ").Jy(column.b);
            if (!uk.cR(column.O)) builder.Jy(" DEFAULT ").Jy(column.O);
            result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Reads a column as a name followed by a type, then an optional PRIMARY KEY and an
        /// optional NOT NULL, in that order only.
        /// </summary>
        public override SrW AZ(SGo tokenizer)
        {
            SGn token;
            SrW column;
            SVa dataType;
            token = tokenizer.l();
            column = new SrW();
            column.H = Ar(token);
            dataType = SVj.m(tokenizer, null);
            column.a = dataType.D();
            // Type arguments are optional; the first fills X and the second fills w. With none,
            // both keep their defaults.
            if (!(dataType.l().Length < 1)) column.X = dataType.l()[0];
            if (!(dataType.l().Length < 2)) column.w = dataType.l()[1];
            // The next token is peeked and consumed only when it matches, so a following clause
            // stays in the stream.
            token = tokenizer.t();
            if (token.s("PRIMARY"))
            {
                tokenizer.l();
                tokenizer.F("KEY");
                column.T = true;
            }
            token = tokenizer.t();
            if (token.s("NOT"))
            {
                tokenizer.l();
                tokenizer.F("NULL");
                column.bnh = false;
            }
            return column;
        }
        /// <summary>
        /// Joins all columns flagged as primary key into one PRIMARY KEY(a, b) clause; with no key
        /// columns the base class decides.
        /// </summary>
        public override string wI(Sut<SrW> columns)
        {
            string[] quotes = IdentifierFormat.D();
            Bao builder = new Bao();
            Suq<SrW> enumerator = columns.i();
            SrW current;
            string result;
            try
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current.T)
                    {
                        if (builder.m() > 0) builder.Jy(", ");
                        builder.Jy(IdentifierFormat.P(In(current.H, quotes[0], quotes[1])));
                    }
                }
            }
            finally
            {
                if (enumerator != null) enumerator.Dispose();
            }
            if (builder.m() > 0)
            {
                // The prefix is inserted after the loop so that the separator test above sees only
                // column names.
                builder.Xr(0, "PRIMARY KEY(");
                builder.Jy(")");
                result = builder.ToString();
            }
            else result = base.wI(columns);
            return result;
        }
        /// <summary>
        /// Only NEGATE gets this dialect's identifier format; every other expression is left to the
        /// base class.
        /// </summary>
        public override string AU(SuM expression)
        {
            SrX function;
            Suf compiler;
            string result;
            if (expression is SrX)
            {
                function = (SrX)expression;
                if (uk.Db(function.W(), "NEGATE"))
                {
                    compiler = Suf.u(this);
                    compiler.DD(IdentifierFormat);
                    result = SVj.Q(function, compiler);
                }
                else result = base.AU(expression);
            }
            else result = base.AU(expression);
            return result;
        }
    }
}
