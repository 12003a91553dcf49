/*
 * Parses and holds several statement kinds and the expression nodes they carry. Each statement
 * reads its own tokens from an SGo parser in its constructor. Sko reads an INTO target, a USING
 * source, an ON condition and a run of WHEN MATCHED / WHEN NOT MATCHED clauses into SkH and SkG
 * objects. Skp reads an optional INTO target and a WITH option list whose Projection entry is
 * rebuilt from a parsed column list. Statements clone through OM, which builds an empty instance
 * with a null parent and then calls bp, so a field reaches the clone only if some bp copies it.
 */
using System;
using System.Data.SqlTypes;
namespace rqo200N
{
	public class SkB : Sun
	{
		/// <summary>
		/// Returns the text captured after QUERY; it is null on an instance from the parent-only
		/// constructor until bp copies a value in.
		/// </summary>
		public string i()
		{
            string result = this.query;
            return result;
		}

		/// <summary>
		/// Does nothing with the context, since this statement holds only a string.
		/// </summary>
		public override void bE(SVq context)
		{
		}

		public SkB(Gi parent) : base(parent)
		{
		}

		public SkB(SGo parser, Gi parent) : base(parent)
		{
            // The first token is dropped without a check, QUERY must come next, and the token
            // after it supplies the query text, so the query must arrive as one token.
            parser.l();
            parser.F("QUERY");
            this.query = parser.l().L;
        }

		public override object OM()
		{
			// The clone starts with a null parent and empty fields; bp fills it from this
			// instance.
			SkB copy = new SkB(null);
			copy.bp(this);
			object result = copy;
			return result;
		}

		protected override void bp(Sun other)
		{
            base.bp(other);
            // The cast assumes other is an SkB; any other Sun type throws InvalidCastException.
            SkB source = (SkB)other;
            this.query = source.query;
        }
        private string query;
    }

    internal class Skc : SuM
	{
		/// <summary>
		/// Always false, and vX returns SGt.j() whatever the name is; the name can only be read
		/// through H.
		/// </summary>
		public override bool vE()
		{
			bool result = false;
			return result;
		}

		public override SGt vX()
		{
            SGt result = SGt.j();
            return result;
		}
        public Skc(string value)
        {
            name = value;
        }

		public override object OM()
		{
			// The clone gets the same name string; bJ has nothing to copy because the name is set
			// only by the constructor.
			object result = new Skc(this.name);
			return result;
		}

		protected override void bJ(SuM other)
		{
		}

		public string H()
		{
            string result = this.name;
            return result;
		}
		private readonly string name;
	}

	internal class Skp : Sun
	{
		public string V()
		{
            // Text of the table read after INTO; it stays null when the statement had no INTO
            // part.
            string result = this.target;
            return result;
		}

		public string u()
		{
			// Fixed text, independent of anything parsed.
			string result = "LOADFOLDER";
			return result;
		}

		public override void bE(SVq context)
		{
		}

		public override object OM()
		{
			Skp copy = new Skp(null);
			copy.bp(this);
			object result = copy;
			return result;
		}
        public Skp(Gi parent)
        : base(parent)
        {
        }

        public Skp(SGo parser, Gi parent) : base(parent)
        {
            // The first token is dropped unchecked, and the next one is only peeked, so INTO is
            // consumed only when present; the table reference comes from Soo.e and is reduced to
            // its c() text.
            parser.l();
            SGn token = null;
            token = parser.t();
            bool flag = token.s("INTO");
            if (flag)
            {
                parser.l();
                SGk table = Soo.e(parser, parent);
                this.target = table.c();
            }
            // This token is consumed whether or not it is WITH; options are parsed only when it
            // is.
            token = parser.l();
            flag = token.s("WITH");
            if (flag)
            {
                parser.l();
                ParseOptions(this.options, parser);
            }
        }

        /// <summary>
        /// Reads name = value pairs separated by commas and stops at the first value not followed
        /// by a comma. Each value is parsed as an expression owned by this statement. Every pair,
        /// unknown names included, is appended to options in order.
        /// </summary>
        private void ParseOptions(Sut<Suj> options, SGo parser)
		{
			string text = null;
			for (;;)
			{
				SGn name = parser.l();
				parser.F("=");
				SuM value = Soo.N(parser, this);
				// Names are compared with string.Equals, so the match is case-sensitive.
				// OnModified is checked before its pair is stored, so a bad value throws with the
				// list partly filled. A non-string constant fails the cast with
				// InvalidCastException before the parser error is reached.
				bool flag = name.L.Equals("OnModified");
				if (flag)
				{
					text = (string)value.vX().K();
					flag = (text.Equals("APPEND") || text.Equals("UPSERT"));
					if (!flag)
					{
						throw parser.a("Wrong value for OnModified: '" + text + "'. Allowed values are UPSERT and APPEND");
					}
				}
				Suj item = new Suj(name.L, value);
				options.Add(item);
				// The Projection pair was just appended, and u removes the first Projection option
				// and appends a rebuilt one, so the stored entry is the rebuilt one, placed after
				// the options read so far.
				flag = name.L.Equals("Projection");
				if (flag)
				{
					this.u(ParseProjection((string)value.vX().K()));
				}
				SGn next = parser.t();
				flag = next.s(",");
				if (flag)
				{
					parser.l();
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Replaces the projection list and keeps options in step with it. The first option whose
		/// name matches "Projection" under uk.Db is removed. A new one is appended only for a
		/// non-null, non-empty list, so passing null or an empty list drops the Projection option.
		/// Matches after the first are left in place.
		/// </summary>
		public void u(Sut<Suz> projection)
		{
			this.projection = projection;
			int i = 0;
			while (i < this.options.l())
			{
				Suj option = this.options.N(i);
				bool flag = !uk.Db(option.G(), "Projection");
				if (flag)
				{
					// The index moves only on a miss. Breaking right after Remove stops the loop
					// from walking a list that has just shifted.
					i++;
				}
				else
				{
					this.options.Remove(option);
					break;
				}
			}
			bool flag2 = projection != null && projection.l() > 0;
			if (flag2)
			{
				// The stored value is a constant of type SGq.G built from the columns by
				// Suf.H().Dg, not the text originally written.
				SGi value = new SGi(SGq.G, Suf.H().Dg(projection));
				Suj item = new Suj("Projection", value);
				this.options.Add(item);
			}
		}

		/// <summary>
		/// Tokenizes the option text with a fresh SGo and reads triples: a name, one token skipped
		/// without a check, then an alias. For example "a AS x, b AS y" yields Srt(a, x) and Srt(b,
		/// y); the middle token is never inspected.
		/// </summary>
		private Sut<Suz> ParseProjection(string text)
		{
			SGo parser = new SGo(text);
			Sut<Suz> columns = new Sut<Suz>();
			for (;;)
			{
				SGn name = parser.l();
				parser.l();
				SGn alias = parser.l();
				columns.Add(new Srt(name.L, alias.L));
				SGn next = parser.t();
				bool flag = next.s(",");
				if (flag)
				{
					parser.l();
				}
				else
				{
					break;
				}
			}
            Sut<Suz> result = columns;
            return result;
		}

		public Sut<Suj> N()
		{
            // Returns the stored list itself, not a copy, so a change made by the caller changes
            // this statement.
            Sut<Suj> result = this.options;
            return result;
		}

		private string target = null;

		private Sut<Suj> options = new Sut<Suj>();

		private Sut<Suz> projection = new Sut<Suz>();
	}

	public class SkD : Sun
	{
		public override void bE(SVq context)
		{
		}

		public string x()
		{
            string result = this.name;
            return result;
		}

		public override object OM()
		{
			SkD copy = new SkD(null);
			copy.bp(this);
			object result = copy;
			return result;
		}

		protected override void bp(Sun other)
		{
            base.bp(other);
            SkD source = (SkD)other;
            this.name = source.name;
        }
        private string name;

        /// <summary>
        /// The first token is dropped unchecked, the next token's text becomes the name, and Soo.P
        /// gets this statement together with the parser for what follows.
        /// </summary>
        public SkD(SGo parser, Gi parent) : base(parent)
        {
            parser.l();
            this.name = parser.l().L;
            Soo.P(this, parser);
        }

        private SkD(Gi parent)
        : base(parent)
        {
        }
    }

	public class Sku : Sun
	{
		public override void bE(SVq context)
		{
		}

		public Sku(SGo parser, Gi parent) : base(parent)
		{
            parser.l();
            // bmp and bmq are inherited fields. They get the text from parser.R() and an SGk built
            // from it, and the name is taken after them.
            bmp=parser.R().L;
            bmq = new SGk(bmp);
            this.name = parser.l().L;
            Soo.P(this, parser);
        }

		private Sku(Gi parent)
		: base(parent)
		{
		}

		public string s()
		{
            string result = this.name;
            return result;
		}

		public override object OM()
		{
			Sku copy = new Sku(null);
			copy.bp(this);
			object result = copy;
			return result;
		}

		protected override void bp(Sun other)
		{
            base.bp(other);
            Sku source = (Sku)other;
            // Only name is copied here; the rest of the state depends on base.bp.
            this.name = source.name;
        }
        private string name;
    }

	/// <summary>
	/// Base for the merge clauses. It stores only a kind, fixed by each subclass constructor, and
	/// Sko.bp switches on that kind when cloning.
	/// </summary>
	public abstract class Skr
	{
		public Skn F()
		{
            Skn n = this.kind;
            return n;
		}
        public Skr(Skn kind)
        {
            this.kind = kind;
        }

		private Skn kind;
	}

	internal class Skk : Skr
	{
		public Skk() : base(Skn.Delete)
		{
		}
	}

	internal class SkG : Skr
	{
		public Sut<Suz> B()
		{
			Sut<Suz> n = this.columns;
            return n;
		}

		public SkG(Sut<Suz> columns) : base(Skn.Insert)
		{
            // In Sko the list comes from ParseValues, so each Srt already carries its value.
            this.columns = columns;
        }

		private Sut<Suz> columns;
	}

	public class Sko : Sun
	{
		public SGk B()
		{
            SGk result = this.source;
            return result;
		}

		public Srp K()
		{
            Srp result = this.condition;
            return result;
		}

		public Sut<Skr> Q()
		{
            Sut<Skr> n = this.clauses;
            return n;
		}

		public Sko(Gi parent) : base(parent)
		{
		}

		/// <summary>
		/// Reads in a fixed order: an opening token, INTO, the target name and alias, USING, the
		/// source name and alias, ON, the condition, then clauses until the input ends.
		/// </summary>
		public Sko(SGo parser, Gi parent) : base(parent)
		{
			// An exhausted parser is rejected before any token is read.
			bool flag = parser.x();
			if (flag)
			{
				throw parser.a(SHM.u("Empty statement.", new object[]
				{
					parser.x()
				}));
			}
			parser.l();
			parser.F("INTO");
			// Soo.t returns three name parts. The third is the table name and the default alias,
			// and all three are passed on to SGk.
			string[] targetName = Soo.t(parser, bmn);
			bmp = targetName[2];
			bmq = new SGk(targetName[0], targetName[1], targetName[2], ReadAlias(parser, targetName[2]));
			flag = targetName[2] == null;
			if (flag)
			{
				throw parser.a(SHM.u("Expected table name but statement ended prematurely.", new object[0]));
			}
			parser.F("USING");
			string[] sourceName = Soo.t(parser, bmn);
			this.source = new SGk(sourceName[0], sourceName[1], sourceName[2], ReadAlias(parser, sourceName[2]));
			parser.F("ON");
			this.condition = ParseCondition(parser, this);
			ParseClauses(parser);
		}

		/// <summary>
		/// Binds the source, then the condition, then every column of each update and insert clause
		/// in clause order; delete clauses carry no columns. The finally blocks dispose the
		/// enumerators even when a bE call throws.
		/// </summary>
		public override void bE(SVq context)
		{
			this.source.bE(context);
			this.condition.bE(context);
			Suq<Skr> enumerator = this.clauses.i();
			try
			{
				while (enumerator.MoveNext())
				{
					Skr clause = enumerator.Current;
                    Sut<Suz> columns = null;
					bool flag = clause is SkH;
					if (flag)
					{
                        columns = ((SkH)clause).u();
					}
					else
					{
                        flag = clause is SkG;
						if (flag)
						{
                            columns = ((SkG)clause).B();
                        }
                    }
                    flag = columns != null;
					if (flag)
					{
                        Suq<Suz> enumerator2 = columns.i();
                        try
                        {
                            while (enumerator2.MoveNext())
							{
                                Suz column = enumerator2.Current;
                                column.bE(context);
                            }
                        }
						finally
						{
                            flag = (enumerator2 != null);
							if (flag)
							{
								((IDisposable)enumerator2).Dispose();
							}
						}
                    }
                }
			}
			finally
			{
				bool flag = enumerator != null;
				if (flag)
				{
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }

		public override object OM()
		{
			Sko copy = new Sko(null);
			copy.bp(this);
			object result = copy;
			return result;
		}

		/// <summary>
		/// Deep-copies source and condition through OM and rebuilds each clause from its kind with
		/// a cloned column list, so the copy shares no clause objects with the original. The
		/// clauses field starts empty, so appending keeps the original order.
		/// </summary>
		protected override void bp(Sun other)
		{
			base.bp(other);
			Sko statement = (Sko)other;
			this.source = (SGk)statement.source.OM();
			this.condition = (Srp)statement.condition.OM();
			Suq<Skr> enumerator = statement.clauses.i();
			try
			{
				while (enumerator.MoveNext())
				{
					Skr clause = enumerator.Current;
					Skr copy = null;
					bool flag = clause.F() == Skn.Update;
					if (flag)
					{
						Sut<Suz> assignments = ((SkH)clause).u();
						copy = new SkH((Sut<Suz>)assignments.OM());
					}
					else
					{
						flag = clause.F() == Skn.Insert;
						if (flag)
						{
							Sut<Suz> columns = ((SkG)clause).B();
							copy = new SkG((Sut<Suz>)columns.OM());
						}
						else
						{
							flag = clause.F() == Skn.Delete;
							if (flag)
							{
								copy = new Skk();
							}
						}
					}
					this.clauses.Add(copy);
				}
			}
			finally
			{
				bool flag = enumerator != null;
				if (flag)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		/// <summary>
		/// Loops until the peeked token reports G(). Each round tries WHEN MATCHED THEN first, then
		/// WHEN NOT MATCHED THEN, and otherwise throws a syntax error quoting parser.i(). The
		/// lookahead helpers restore the position, so the keywords are consumed here: three l()
		/// calls for the matched form, four for the not-matched form.
		/// </summary>
		private void ParseClauses(SGo parser)
		{
			while (!parser.t().G())
			{
				bool flag = IsWhenMatched(parser);
				if (flag)
				{
					parser.l();
					parser.l();
					parser.l();
					parser.F("UPDATE");
					parser.F("SET");
					Sut<Suz> assignments = ParseAssignments(parser, this);
					this.clauses.Add(new SkH(assignments));
				}
				else
				{
					flag = IsWhenNotMatched(parser);
					if (flag)
					{
						parser.l();
						parser.l();
						parser.l();
						parser.l();
						parser.F("INSERT");
						parser.F("(");
						// The columns come from Soo.a first; ParseValues then fills them by
						// position from the VALUES list.
						Sut<Suz> columns = Soo.a(parser, this);
						parser.F(")");
						parser.F("VALUES");
						parser.F("(");
						ParseValues(parser, columns, this);
						parser.F(")");
						this.clauses.Add(new SkG(columns));
					}
					else
					{
						throw parser.a(SHM.u("Syntax error near [{0}]", new object[]
						{
							parser.i()
						}));
					}
				}
			}
		}

		/// <summary>
		/// When AS follows, the token after it is the alias; otherwise the table name is used. So
		/// "t AS x" gives x and a bare "t" gives t.
		/// </summary>
		private static string ReadAlias(SGo parser, string defaultAlias)
		{
			bool flag = parser.t().s("AS");
			string result;
			if (flag)
			{
				parser.l();
				result = parser.l().L;
			}
			else
			{
				result = defaultAlias;
			}
			return result;
		}

		/// <summary>
		/// Normalizes the ON expression into an Srp. An SGi constant of type SGq.z whose l(true) is
		/// false becomes Sru(null, SVf.i, null). Any other expression that is not an Srp is wrapped
		/// in an Sru with SVf.H and a constant from SGt.W(). The final cast throws
		/// InvalidCastException if the kept expression is not an Srp.
		/// </summary>
		private static Srp ParseCondition(SGo parser, Sun statement)
		{
			SuM expression = Soo.N(parser, statement);
			bool flag = expression is SGi && expression.vX().t() == SGq.z;
			if (flag)
			{
				bool flag2 = expression.vX().l(true);
				if (!flag2)
				{
					expression = new Sru(null, SVf.i, null);
				}
			}
			else
			{
				bool flag3 = !(expression is Srp);
				if (flag3)
				{
					expression = new Sru(expression, SVf.H, "PREDICT TRUE", new SGi(SGt.W()));
				}
			}
			return (Srp)expression;
		}

		/// <summary>
		/// Each comma-separated item must parse as one Sru whose left side is an Srt and whose
		/// operator is SVf.t. It is stored as a new Srt with the column's vb() and W() and the
		/// right side as its value. The token peeked first is used only to quote the offending text
		/// in the error.
		/// </summary>
		private static Sut<Suz> ParseAssignments(SGo parser, Sun statement)
		{
			Sut<Suz> columns = new Sut<Suz>();
			for (;;)
			{
				SGn token = parser.t();
				SuM expression = Soo.N(parser, statement);
				bool flag = !(expression is Sru) || !(((Sru)expression).c() is Srt);
				if (flag)
				{
					throw parser.a(SHM.u("Expected a column name or ','. Found '{0}' instead.", new object[]
					{
						token.L
					}));
				}
				bool flag2 = ((Sru)expression).R() != SVf.t;
				if (flag2)
				{
					throw parser.a(SHM.u("Expected '=' but found '{0}'.", new object[]
					{
						((Sru)expression).z()
					}));
				}
				Srt column = (Srt)((Sru)expression).c();
				SuM value = ((Sru)expression).D();
				columns.Add(new Srt(column.vb(), column.W(), value));
				bool flag3 = parser.t().s(",");
				if (flag3)
				{
					parser.l();
				}
				else
				{
					break;
				}
			}
			return columns;
		}

		/// <summary>
		/// Replaces the Srt at index num with one carrying the parsed value. For example, columns
		/// (a, b) with VALUES (1, 2) set a to 1 and b to 2, while a third value fails the count
		/// check at num 2. Only too many values are rejected; a shorter list ends without error.
		/// </summary>
		private static void ParseValues(SGo parser, Sut<Suz> columns, Sun statement)
		{
			int num = 0;
			for (;;)
			{
				bool flag = num >= columns.l();
				if (flag)
				{
					throw parser.a(SHM.u("VALUES clause does not match with columns list.", new object[0]));
				}
				SuM value = Soo.N(parser, statement);
				bool flag2 = value == null;
				if (flag2)
				{
					throw parser.a(SHM.u("Expected value but statement ended prematurely.", new object[0]));
				}
				bool flag3 = columns.l() > 0;
				if (flag3)
				{
					Srt column = (Srt)columns.N(num);
                    column = new Srt(column.vb(), column.W(), value);
					columns.K(num, column);
				}
				num++;
				bool flag4 = parser.t().s(",");
				if (flag4)
				{
					parser.l();
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Lookahead only: saves the position, reads at most three tokens (&amp;&amp; stops at the
		/// first mismatch) and always restores the position. Returns false for a null or exhausted
		/// parser.
		/// </summary>
		private static bool IsWhenMatched(SGo parser)
		{
			bool result = false;
			bool flag = parser != null && !parser.x();
			if (flag)
			{
				int position = parser.i();
				bool flag2 = parser.l().s("WHEN") && parser.l().s("MATCHED") && parser.l().s("THEN");
				if (flag2)
				{
					result = true;
				}
				parser.K(position);
			}
			return result;
		}

		/// <summary>
		/// Same pattern over four tokens. WHEN NOT never satisfies the three-token matched check
		/// because its second token is NOT.
		/// </summary>
		private static bool IsWhenNotMatched(SGo parser)
		{
			bool result = false;
			bool flag = parser != null && !parser.x();
			if (flag)
			{
				int position = parser.i();
				bool flag2 = parser.l().s("WHEN") && parser.l().s("NOT") && parser.l().s("MATCHED") && parser.l().s("THEN");
				if (flag2)
				{
					result = true;
				}
				parser.K(position);
			}
			return result;
		}

		private SGk source;

		private Srp condition;

		/// <summary>
		/// Clauses in source order, filled by ParseClauses or by bp.
		/// </summary>
		private Sut<Skr> clauses = new Sut<Skr>();
	}

	internal class SkH : Skr
	{
		public Sut<Suz> u()
		{
            Sut<Suz> n = this.assignments;
            return n;
		}

        public SkH(Sut<Suz> assignments) : base(Skn.Update)
        {
            this.assignments = assignments;
        }

		private Sut<Suz> assignments;
	}

	public class Skf : Sun
	{
		public string R()
		{
            string result = this.name;
            return result;
		}

		public override void bE(SVq context)
		{
		}

		public override object OM()
		{
			Skf copy = new Skf(null);
			copy.bp(this);
			object result = copy;
			return result;
		}

		protected override void bp(Sun other)
		{
			base.bp(other);
			Skf source = (Skf)other;
			this.name = source.name;
		}

		/// <summary>
		/// The first token is dropped unchecked, the next gives the name, and Soo.P handles what
		/// follows.
		/// </summary>
		public Skf(SGo parser, Gi parent) : base(parent)
		{
			parser.l();
            this.name = parser.l().L;
            Soo.P(this, parser);
		}

		private Skf(Gi parent)
		: base(parent)
		{
		}

		private string name;
	}

	internal class Ska
	{
		/// <summary>
		/// Pairs a statement with an SVH; both are public readonly fields fixed at construction.
		/// </summary>
		public Ska(Sun statement, SVH handler)
		{
            x = statement;
            d = handler;
        }

		public readonly SVH d;

		public readonly Sun x;
	}

	/// <summary>
	/// Holds a main expression with its flag, plus a second expression and two flags that stay null
	/// and false until D sets them. Each call to D overwrites all three.
	/// </summary>
	public sealed class Skj
	{
		public bool G()
		{
            bool result = this.expressionFlag;
            return result;
		}

		public void D(SuM value, bool valueFlag, bool extraFlag)
		{
            this.other = value;
            this.otherFlag = valueFlag;
            this.extraFlag = extraFlag;
        }

		public bool V()
		{
            bool result = this.extraFlag;
            return result;
		}

		public SuM P()
		{
            SuM result = this.other;
            return result;
		}

		public SuM B()
		{
            SuM result = this.expression;
            return result;
		}

		public bool R()
		{
            bool result = this.otherFlag;
            return result;
		}
		public Skj(SuM expression, bool expressionFlag)
		{
			this.expression = expression;
			this.expressionFlag = expressionFlag;
		}

		private SuM expression;

		private bool expressionFlag;

		private SuM other;

		private bool otherFlag;

		private bool extraFlag;
	}

	internal sealed class Skl : Suz, SVt
	{
		public override SuM vn()
		{
            SuM n = this.expression;
            return n;
		}

		/// <summary>
		/// Always false, so a name comparison through this method never matches this column.
		/// </summary>
		public override bool Equals(string name)
		{
			bool result = false;
			return result;
		}

		public override bool vE()
		{
            // True only when an expression exists and reports vE; otherwise vX falls back to
            // SGt.j().
            bool result = this.expression != null && this.expression.vE();
            return result;
		}

		public override SGt vX()
		{
			SGt result;
			bool flag = this.vE();
			if (flag)
			{
				result = this.expression.vX();
			}
			else
			{
				result = SGt.j();
			}
			return result;
		}

		public override object OM()
		{
			Skl copy = new Skl(this.W(), this.expression);
			copy.bJ(this);
			object result = copy;
			return result;
		}

		/// <summary>
		/// True exactly when N() is non-null.
		/// </summary>
		public override bool vp()
		{
            bool result;
            bool flag = this.N() != null;
            if (flag)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
		}

		/// <summary>
		/// The unnamed form passes null for both base names; the named form passes the same name
		/// twice.
		/// </summary>
		public Skl(SkX expression) : base(null, null)
		{
            this.expression = expression;
		}

		public Skl(string name, SkX expression) : base(name, name)
		{
            this.expression = expression;
        }

		private readonly SkX expression;
	}

	internal sealed class SkX : SuM
	{
		public Sky R()
		{
            Sky result = this.operation;
            return result;
		}

		/// <summary>
		/// Maps the operation to its symbol text; an operation without a case gives null.
		/// </summary>
		public string o()
		{
			string result;
			bool flag = this.operation == Sky.Add;
			if (flag)
			{
				result = "+";
			}
			else
			{
				bool flag2 = this.operation == Sky.Subtract;
				if (flag2)
				{
					result = "-";
				}
				else
				{
					bool flag3 = this.operation == Sky.Multiply;
					if (flag3)
					{
						result = "*";
					}
					else
					{
						bool flag4 = this.operation == Sky.Divide;
						if (flag4)
						{
							result = "/";
						}
						else
						{
							bool flag5 = this.operation == Sky.Modulo;
							if (flag5)
							{
								result = "%";
							}
							else
							{
								bool flag6 = this.operation == Sky.Concat;
								if (flag6)
								{
									result = "||";
								}
								else
								{
									bool flag7 = this.operation == Sky.BitAnd;
									if (flag7)
									{
										result = "&";
									}
									else
									{
										result = null;
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		public override bool vE()
		{
			bool result;
			// A missing operand makes the node report false, and one operand that fails vE makes
			// the whole node fail.
			bool flag = this.left == null || this.right == null;
			if (flag)
			{
				result = false;
			}
			else
			{
				result = (this.left.vE() && this.right.vE());
			}
			return result;
		}

		/// <summary>
		/// Combines two operand values. A null or Null-typed side gives SGt.j(). Concat always
		/// joins the H(null) texts, and Add joins them only when both sides are of type SGq.G. Any
		/// other case reads both texts through uk.c with a 0.0 fallback, and a throw there also
		/// counts as 0.0. If uk.c reads 7 and 2, Subtract gives 5, Modulo 1 and Divide 3.5.
		/// </summary>
		public static SGt W(Sky operation, SGt left, SGt right)
		{
			bool flag = left == null || left.t() == SGq.Null;
			SGt result;
			if (flag)
			{
				result = SGt.j();
			}
			else
			{
				bool flag2 = right == null || right.t() == SGq.Null;
				if (flag2)
				{
					result = SGt.j();
				}
				else
				{
					string leftText = left.H(null);
					string rightText = right.H(null);
					bool flag3 = operation == Sky.Concat;
					if (flag3)
					{
						result = new SGt(SGq.G, leftText + rightText);
					}
					else
					{
						bool flag4 = operation == Sky.Add && left.t() == SGq.G && right.t() == SGq.G;
						if (flag4)
						{
							result = new SGt(SGq.G, leftText + rightText);
						}
						else
						{
							double leftNumber = 0.0;
							try
							{
								leftNumber = uk.c(leftText, 0.0);
							}
							catch (Exception)
							{
							}
							double rightNumber = 0.0;
							try
							{
								rightNumber = uk.c(rightText, 0.0);
							}
							catch (Exception)
							{
							}
							double value;
							bool flag5 = operation == Sky.Add;
							if (flag5)
							{
								value = leftNumber + rightNumber;
							}
							else
							{
								bool flag6 = operation == Sky.Subtract;
								if (flag6)
								{
									value = leftNumber - rightNumber;
								}
								else
								{
									bool flag7 = operation == Sky.Modulo;
									if (flag7)
									{
										value = leftNumber % rightNumber;
									}
									else
									{
										bool flag8 = operation == Sky.Multiply;
										if (flag8)
										{
											value = leftNumber * rightNumber;
										}
										else
										{
											bool flag9 = operation == Sky.Divide;
											if (flag9)
											{
												// Double arithmetic does not throw. Dividing by 0.0
												// gives an infinity or NaN, and % by 0.0 gives NaN.
												// Operations with no numeric branch, BitAnd
												// included, end as 0.0.
												value = leftNumber / rightNumber;
											}
											else
											{
												value = 0.0;
											}
										}
									}
								}
							}
							result = new SGt(8, value, null);
						}
					}
				}
			}
			return result;
		}

		public override SGt vX()
		{
			SGt result;
			bool flag = this.vE();
			if (flag)
			{
				result = SkX.W(this.operation, this.left.vX(), this.right.vX());
			}
			else
			{
				result = SGt.j();
			}
			return result;
		}

		public SuM m()
		{
            SuM result = this.left;
            return result;
		}

		public SuM i()
		{
            SuM result = this.right;
            return result;
		}

		public override object OM()
		{
			// The clone reuses the same left and right references instead of cloning them through
			// OM.
			object result = new SkX(this.operation, this.left, this.right);
			return result;
		}

		protected override void bJ(SuM other)
		{
		}

		public SkX(Sky operation, SuM left, SuM right)
		{
            this.operation = operation;
            this.left = left;
            this.right = right;
        }

		private readonly Sky operation;

		private readonly SuM left;

		private readonly SuM right;

		internal static byte[] Dy;
	}

	public class Skt : SVy
	{
		public Suk s()
		{
            Suk result = this.descriptor;
            return result;
		}

		public SuM j()
		{
            SuM result = this.expression;
            return result;
		}

		public bool t()
		{
            bool result = this.firstFlag;
            return result;
		}

		/// <summary>
		/// Picks a name: W() of a Suz, the H("") text of an SGi constant, or null for any other
		/// expression.
		/// </summary>
		public string m()
		{
			string result;
			bool flag = this.expression is Suz;
			if (flag)
			{
				result = ((Suz)this.expression).W();
			}
			else
			{
				bool flag2 = this.expression is SGi;
				if (flag2)
				{
					result = ((SGi)this.expression).vX().H("");
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		public bool o()
		{
            bool result = this.secondFlag;
            return result;
		}

		public object OM()
		{
			// Only the wrapper is new; expression and descriptor are shared with the original.
			object result = new Skt(this.expression, this.descriptor, this.firstFlag, this.secondFlag);
			return result;
		}

		private readonly SuM expression;
		public Skt(SuM expression, Suk descriptor, bool firstFlag, bool secondFlag)
		{
            this.expression = expression;
            this.descriptor = descriptor;
            this.firstFlag = firstFlag;
                this.secondFlag = secondFlag;
        }

		private readonly Suk descriptor;

		private readonly bool firstFlag;

		private readonly bool secondFlag;
	}

	public class Ski : SVy
	{
		public Sut<Suz> s()
		{
            Sut<Suz> result = this.columns;
            return result;
		}

		public SuM c()
		{
            SuM result = this.condition;
            return result;
		}

		public object OM()
		{
			// Clones the column list through OM, and the condition only when one exists; otherwise
			// the copy keeps the null from the one-argument constructor.
			Ski copy = new Ski((Sut<Suz>)this.columns.OM());
			bool flag = this.condition != null;
			if (flag)
			{
				copy.condition = (SuM)this.condition.OM();
			}
			object result = copy;
			return result;
		}

		public Ski(Sut<Suz> columns) : this(columns, null)
		{
		}

		public Ski(Sut<Suz> columns, SuM condition)
		{
			this.columns = columns;
            this.condition = condition;
		}
		private readonly Sut<Suz> columns;

		private SuM condition;
	}

	public sealed class Skq
	{
		public Sut<Skt> W()
		{
            Sut<Skt> n = this.items;
            return n;
		}

		public Sut<SuM> F()
		{
            Sut<SuM> n = this.expressions;
			return n;
		}

		public Sry c()
		{
            Sry n = this.source;
            return n;
		}

		/// <summary>
		/// Copies both arrays into this object's own lists, items first, so later changes to the
		/// arrays do not reach it. A null array makes foreach throw NullReferenceException.
		/// </summary>
		public Skq(SuM[] expressions, Skt[] items, Sry source)
		{
			foreach (Skt item in items)
			{
				this.items.Add(item);
			}
            foreach (SuM item2 in expressions)
            {
                this.expressions.Add(item2);
            }
			this.source = source;
		}

		private Sry source;

		private Sut<Skt> items = new Sut<Skt>();

		private Sut<SuM> expressions = new Sut<SuM>();
	}
}
