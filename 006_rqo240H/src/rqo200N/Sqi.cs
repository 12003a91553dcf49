using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    /// <summary>
    /// Dialect helper for SQL Server: bracket quoting, IDENTITY, UNIQUE, and column ADD/ALTER/DROP.
    /// </summary>
    internal class Sqi : Gi
    {
        private static Sup IdentifierFormat = Sup.S;
        public override string In(string identifier, string openQuote, string closeQuote)
        {
            char openChar, closeChar;
            Bao builder;
            int index;
            char current;
            string result;
            if (uk.cR(identifier)) result = identifier;
            else
            {
                if (!((openQuote == null || openQuote.Length != 0) && (closeQuote == null || 0 != closeQuote.Length))) result = identifier;
                else
                {
                    if (openQuote == null || null == closeQuote)
                    {
                        // SQL Server's default quotes are brackets; only "]" is doubled, so a]b
                        // becomes a]]b.
                        openQuote = "[";
                        closeQuote = "]";
                    }
                    openChar = openQuote[0];
                    closeChar = closeQuote[0];
                    builder = new Bao();
                    for (index = 0; index < identifier.Length; index++)
                    {
                        current = identifier[index];
                        if (current == closeChar) builder.Jy(current);
                        builder.Jy(current);
                    }
                    result = builder.ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// Each column change must have exactly one column or DG is thrown. ALTER writes only the
        /// name and type, so nullability and default are not carried over.
        /// </summary>
        public override string AM(SVD action)
        {
            SVV columnAction;
            Sut<SrW> columns;
            Bao builder;
            SrW column;
            string result;
            if (action is SVV)
            {
                columnAction = (SVV)action;
                columns = columnAction.s();
                if (columnAction.Y() == SuG.bCM)
                {
                    if (columns.l() != 1) throw new DG("SqlServerDialect", "Add column action must have one column definition.");
                    builder = new Bao();
                    builder.Jy(" ADD ");
                    builder.Jy(wL(columns.N(0)));
                    result = builder.ToString();
                }
                else if (columnAction.Y() == SuG.bCN)
                {
                    if (columns.l() != 1) throw new DG("SqlServerDialect", "Alter column action must have one column definition.");
                    builder = new Bao();
                    builder.Jy(" ALTER COLUMN");
                    column = columns.N(0);
                    builder.Jy(" ").Jy(QuoteIdentifier(column.H));
                    builder.Jy(" ").Jy(SVj.D(column.a, column.X, column.w));
                    result = builder.ToString();
                }
                else if (columnAction.Y() == SuG.bCO)
                {
                    if (columns.l() != 1) throw new DG("SqlServerDialect", "Drop column action must have one column definition.");
                    builder = new Bao();
                    builder.Jy(" DROP COLUMN");
                    column = columns.N(0);
                    builder.Jy(" ").Jy(QuoteIdentifier(column.H));
                    result = builder.ToString();
                }
                else result = base.AM(action);
            }
            else result = base.AM(action);
            return result;
        }
        public override SVD Ad(SGo tokenizer)
        {
            SGn token;
            Sut<SrW> columns;
            SrW column;
            SVa dataType;
            SVD action;

            token = tokenizer.t();

            if (token.s("ADD"))
            {
                tokenizer.l();
                columns = new Sut<SrW>();
                columns.Add(AZ(tokenizer));
                action = new SVu(columns, false, false);
            }
            else if (token.s("ALTER"))
            {
                columns = new Sut<SrW>();
                tokenizer.l();
                tokenizer.F("COLUMN");
                token = tokenizer.l();
                column = new SrW();
                column.H = SVj.e(token, this);
                dataType = SVj.m(tokenizer, null);
                column.a = dataType.D();
                if (!(dataType.l().Length < 1)) column.X = dataType.l()[0];
                columns.Add(column);
                action = new SVG(columns);
            }
            else if (token.s("DROP"))
            {
                columns = new Sut<SrW>();
                tokenizer.l();
                tokenizer.F("COLUMN");
                token = tokenizer.l();
                column = new SrW();
                column.H = SVj.e(token, this);
                columns.Add(column);
                action = new SVl(columns, false);
            }
            else action = base.Ad(tokenizer);

            return action;
        }
        public override string wL(SrW column)
        {
            Bao builder = new Bao();

            builder.Jy(QuoteIdentifier(column.H));

            builder.Jy(" ").Jy(SVj.D(column.a, column.X, column.w));
            // Unlike the double-quote dialect, a primary key alone does not add NOT NULL here.
            if (!column.bnh)
            {
                builder.Jy(" NOT NULL");
            }
            if (column.g) builder.Jy(" UNIQUE");
            // Any non-empty b turns on IDENTITY; its text is not written.
            if (!uk.cR(column.b)) builder.Jy(" IDENTITY");
            if (!uk.cR(column.O)) builder.Jy(" DEFAULT ").Jy(column.O);
            return builder.ToString();
        }
        public override SrW AZ(SGo tokenizer)
        {
            SrW column = SVj.K(tokenizer, null, this);

            return column;
        }
        public override string wI(Sut<SrW> columns)
        {
            Bao builder = new Bao();
            SrW current;
            Suq<SrW> enumerator = columns.i();
            try
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current.T)
                    {
                        if (builder.m() > 0) builder.Jy(", ");
                        builder.Jy(QuoteIdentifier(current.H));
                    }
                }
            }
            finally
            {
                if (enumerator != null) enumerator.Dispose();
            }
            string result;
            if (builder.m() > 0)
            {
                builder.Xr(0, "PRIMARY KEY(");
                builder.Jy(")");
                result = builder.ToString();
            }
            else result = base.wI(columns);
            return result;
        }
        /// <summary>
        /// Returns a variable's literal text only when it starts with "@@"; NEGATE is compiled with
        /// brackets. Everything else returns null and does not fall back to the base class.
        /// </summary>
        public override string AU(SuM expression)
        {
            SrG variable;
            SGi literal;
            SrX function;
            Suf compiler;
            string result;

            if (expression is SrG)
            {
                variable = (SrG)expression;
                if (variable.vn() is SGi)
                {
                    literal = (SGi)variable.vn();

                    if (literal.V() && literal.N().StartsWith("@@")) result = literal.N();
                    else result = null;
                }
                else result = null;
            }
            else if (expression is SrX)
            {
                function = (SrX)expression;
                if (uk.Db(function.W(), "NEGATE"))
                {
                    compiler = Suf.u(this);
                    compiler.DD(IdentifierFormat);
                    result = SVj.Q(function, compiler);
                }
                else result = null;
            }
            else result = null;

            return result;
        }

        /// <summary>
        /// Escapes "]" and then lets IdentifierFormat add the brackets.
        /// </summary>
        private string QuoteIdentifier(string name)
        {
            string quoted = IdentifierFormat.P(In(name, "[", "]"));
            return quoted;
        }
    }
}
