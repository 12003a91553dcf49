/*
 * Static helpers that parse and render column definitions for SQL dialects. ReadColumnDefinition
 * reads a name token, passes it through ApplyNameConverter, then calls ReadTypeAndParams and maps
 * the type's parameters to precision and scale. FormatColumn goes the other way, building a column
 * fragment with TypeWithPrecScale. FormatNegatedList renders a function expression's elements as a
 * negated list in parentheses.
 */
using System;
using System.Linq;

namespace System.Data.Common
{
	internal class DialectUtilities
	{
		/// <summary>
		/// Reads a type name and optional parameters in parentheses. With null defaults any token
		/// is accepted as the type. Otherwise the token must match a defaults entry
		/// case-insensitively, and the entry's own spelling is returned. Throws if nothing matches.
		/// </summary>
		public static TypeWithParams ReadTypeAndParams(Parser connection, string[] defaults)
		{
			Token notNullT = connection.NextToken();
			string text = null;
			bool flag = defaults == null;
			if (flag)
			{
				text = notNullT.Text;
			}
			else
			{
				// The next token is peeked so that two-word entries can be tested against it. It
				// is consumed only when such an entry matches.
				Token rt = connection.PeekToken();
				string text2 = null;
				string item = null;
				int i = 0;
				while (i < defaults.Length)
				{
					string text3 = defaults[i];
					// Entries with a space after position 0 count as two-word types. A two-word
					// match ends the search at once and beats any single-word match, while a later
					// single-word match overwrites an earlier one.
					bool flag2 = text3.IndexOf(" ") > 0;
					if (flag2)
					{
						bool flag3 = StringUtils.EqualsIgnoreCase(text3, notNullT.Text + " " + rt.Text);
						if (flag3)
						{
							item = text3;
							connection.NextToken();
							break;
						}
					}
					else
					{
						bool flag3 = StringUtils.EqualsIgnoreCase(notNullT.Text, text3);
						if (flag3)
						{
							text2 = text3;
						}
					}
					i++;
				}
				bool flag4 = item != null || text2 != null;
				if (flag4)
				{
					text = ((item != null) ? item : text2);
				}
			}
			bool flag5 = text != null;
			TypeWithParams result;
			if (flag5)
			{
				notNullT = connection.PeekToken();
				TypedList<string> paramsList = new TypedList<string>();
				bool flag6 = notNullT.Is("(");
				if (flag6)
				{
					connection.NextToken();
					while (!connection.IsAtEnd())
					{
						// Commas are skipped, so "(10, 2)" yields the params "10" and "2". An
						// EndOfInput token before ")" throws.
						notNullT = connection.NextToken();
						bool flag7 = notNullT.Kind == TokenKind.EndOfInput;
						if (flag7)
						{
							throw Errors.Create("DialectUtilities", "Invalid data type formatter.", new object[0]);
						}
						bool flag8 = notNullT.Is(",");
						if (flag8)
						{
							notNullT = connection.NextToken();
						}
						bool flag9 = notNullT.Is(")");
						if (flag9)
						{
							break;
						}
						paramsList.Add(notNullT.Text);
					}
				}
				result = new TypeWithParams(text, paramsList.ToArray(typeof(string)));
			}
			else
			{
				throw Errors.Create("DialectUtilities", "Invalid data type formatter.", new object[0]);
			}
			return result;
		}

		public static string TypeWithPrecScale(string type, string prec, string scale)
		{
			// For example, ("DECIMAL", "10", "2") gives "DECIMAL(10,2)". An empty precision
			// returns the bare type even when a scale is set.
			bool flag = !StringUtils.IsNullOrEmpty(prec);
			string result;
			if (!flag)
			{
				result = type;
			}
			else
			{
				bool flag2 = !StringUtils.IsNullOrEmpty(scale);
				if (!flag2)
				{
					result = type + "(" + prec + ")";
				}
				else
				{
					result = string.Concat(new string[]
					{
						type,
						"(",
						prec,
						",",
						scale,
						")"
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Output starts with a space and orders its parts as name, type, PRIMARY KEY, DEFAULT. The
		/// default text is appended as given, without quoting.
		/// </summary>
		public static string FormatColumn(ColumnDefinition cinfo, IdentifierPreparer preparer)
		{
			TextBuilder sb = new TextBuilder();
			sb.Append(" ");
			sb.Append(preparer.Quote(Names.Normalize(cinfo.Name, preparer)));
			sb.Append(" ");
			sb.Append(DialectUtilities.TypeWithPrecScale(cinfo.TypeName, cinfo.Precision, cinfo.Scale));
			bool t = cinfo.IsPrimaryKey;
			if (t)
			{
				sb.Append(" PRIMARY KEY");
			}
			bool flag = !StringUtils.IsNullOrEmpty(cinfo.ServerDefault);
			if (flag)
			{
				sb.Append(" DEFAULT ").Append(cinfo.ServerDefault);
			}
			return sb.ToString();
		}

		public static ColumnDefinition ReadColumnDefinition(Parser p, string[] defaults, ColumnNameConverter notc)
		{
			Token name = p.NextToken();
			ColumnDefinition val = new ColumnDefinition();
			val.Name = DialectUtilities.ApplyNameConverter(name, notc);
			TypeWithParams typeandparams = DialectUtilities.ReadTypeAndParams(p, defaults);
			val.TypeName = typeandparams.GetTypeName();
			// The first parameter becomes the precision and the second the scale; any further ones
			// are dropped.
			bool flag = typeandparams.GetParams().Length != 0;
			if (flag)
			{
				val.Precision = typeandparams.GetParams()[0];
			}
			bool flag2 = typeandparams.GetParams().Length > 1;
			if (flag2)
			{
				val.Scale = typeandparams.GetParams()[1];
			}
			// Only a PRIMARY KEY directly after the type is recognised; other trailing tokens are
			// left for the caller.
			Token t2 = p.PeekToken();
			bool flag3 = t2.Is("PRIMARY");
			if (flag3)
			{
				p.NextToken();
				p.Expect("KEY");
				val.IsPrimaryKey = true;
			}
			return val;
		}

		public static string ApplyNameConverter(Token name, ColumnNameConverter notc)
		{
			// Falls back to the raw token text when there is no converter or it returns null or
			// empty.
			string text = null;
			bool flag = notc != null;
			if (flag)
			{
				text = notc.ConvertName(name);
			}
			bool flag2 = !StringUtils.IsNullOrEmpty(text);
			string result;
			if (flag2)
			{
				result = text;
			}
			else
			{
				result = name.Text;
			}
			return result;
		}

		public static string FormatNegatedList(FunctionExpression funcexp, ExpressionFormatter formatter)
		{
			TextBuilder sb = new TextBuilder();
			ElementList<ClauseElement> elements = funcexp.GetElements();
			// Returns null for an empty list; otherwise elements a and b give "-(a, b)".
			bool flag = elements.Size() == 0;
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				sb.Append("-(");
				int i = 0;
				while (i < elements.Size())
				{
					bool flag2 = i > 0;
					if (flag2)
					{
						sb.Append(", ");
					}
					sb.Append(formatter.Format(elements.Get(i)));
					i++;
				}
				sb.Append(")");
				result = sb.ToString();
			}
			return result;
		}
	}
}
