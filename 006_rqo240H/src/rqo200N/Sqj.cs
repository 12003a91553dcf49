using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    /// <summary>
    /// Dialect helper for SQLite: only ADD is accepted as a column change, and ALTER and DROP
    /// throw.
    /// </summary>
    internal class Sqj : Gi
    {
        private static Sup IdentifierFormat = Sup.g;
        /// <summary>
        /// Renders a column change clause. ADD needs exactly one column; ALTER and DROP always
        /// throw DG.
        /// </summary>
        public override string AM(SVD action)
        {
            SVV columnAction;
            Sut<SrW> columns;
            Bao builder;
            string result;
            if (action is SVV)
            {
                columnAction = (SVV)action;
                columns = columnAction.s();
                if (columnAction.Y() == SuG.bCM)
                {
                    builder = new Bao();
                    builder.Jy(" ADD");
                    // The count is checked before anything is written, so a bad action produces no
                    // partial clause.
                    if (columns.l() != 1) throw new DG("NativeSqliteDialect", "Add column action must have one column definition.");
                    builder.Jy(SVj.a(columns.N(0), IdentifierFormat));
                    result = builder.ToString();
                }
                else if (columnAction.Y() == SuG.bCN)
                {
                    throw new DG("NativeSqliteDialect", "The Sqlite does not support alter column action.");
                }
                else if (columnAction.Y() == SuG.bCO)
                {
                    throw new DG("NativeSqliteDialect", "The Sqlite does not support drop column action.");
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
            SVD action;
            // The token is peeked, and ADD is consumed only after it matches, so the base class
            // still sees other keywords.
            token = tokenizer.t();
            if (token.s("ADD"))
            {
                tokenizer.l();
                columns = new Sut<SrW>();
                columns.Add(AZ(tokenizer));
                // Every ADD is parsed as a single-column action.
                action = new SVu(columns, false, false);
            }
            else if (token.s("ALTER"))
            {
                throw new DG("NativeSqliteDialect", "The Sqlite does not support alter column action.");
            }
            else if (token.s("DROP"))
            {
                throw new DG("NativeSqliteDialect", "The Sqlite does not support drop column action.");
            }
            else action = base.Ad(tokenizer);
            return action;
        }
        /// <summary>
        /// Same escaping as the double-quote dialect: the close character is doubled and the quotes
        /// are not added.
        /// </summary>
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
                // Empty quote strings turn escaping off; null quotes fall back to the double
                // quote.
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
        public override string AU(SuM expression)
        {
            SrX function;
            Suf compiler;
            string result;
            if (expression is SrX)
            {
                function = (SrX)expression;
                // NEGATE is compiled with the SQLite identifier format; everything else goes to
                // the base class.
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
