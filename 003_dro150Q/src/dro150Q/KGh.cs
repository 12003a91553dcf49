/*
 * Turns SQL-style queries for the QueryXML name into POS query XML. JN asks BuildQueryXml for a
 * fragment made of filter elements, IncludeRetElement elements and sometimes an OwnerID element,
 * and falls back to base.JN when that fragment is empty. AppendFilter walks the WHERE tree, reads
 * each column's xPath, DataType and FilterType metadata, and hands values to the single, range and
 * multi builders. Unsupported operators, non-AND joins and line-item columns throw KQp.
 */
namespace dro150Q;

using System;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using dro153j;
using dro155a;
using dro1682;
using dro72.r61;
using dro72.u6;
using Microsoft.Win32;

internal class KGh : Gx
{
	private static string QueryTableName;

	static KGh()
	{
		QueryTableName = "QueryXML";
	}

	public KGh()
		: base()
	{
	}

	/// <summary>
	/// "QueryXML" is appended to whatever list base.dH() returns.
	/// </summary>
	public override KhG<string> dH()
	{
		KhG<string> dynamically_cast = base.dH();
		dynamically_cast.Add(QueryTableName);
		return dynamically_cast;
	}

	/// <summary>
	/// BuildQueryXml returns "" for every name other than QueryXML and when it writes nothing, so
	/// both cases reach base.JN.
	/// </summary>
	public override string JN(string OwnerID, Uj query)
	{
		string ColumnName = this.BuildQueryXml(OwnerID, query);
		if (ColumnName == null || ColumnName == "")
		{
			ColumnName = base.JN(OwnerID, query);
		}
		return ColumnName;
	}

	/// <summary>
	/// Example: selecting Name, where Name has FilterType single and no other:includeElement, with
	/// WHERE Name = 'x' gives
	/// "&lt;Name&gt;x&lt;/Name&gt;&lt;IncludeRetElement&gt;Name&lt;/IncludeRetElement&gt;".
	/// </summary>
	private string BuildQueryXml(string OwnerID, Uj query)
	{
		if (KNB.y(OwnerID, "QueryXML"))
		{
			KhG<Kmp> ColumnName = query.e;
			KNp ColumnName1 = new KNp();
			// The whole WHERE expression is passed with an empty sibling name, so a lone top-level
			// range condition is written as a one-sided filter.
			if (query.L != null && query.L.q() != null && ((jB)query.L.q()).G != null)
			{
				this.AppendFilter(((jB)query.L.q()).G, ColumnName1, query.p, ColumnName, "");
			}
			KNp ColumnName2 = new KNp();
			ColumnName2.YK(ColumnName1.ToString());
			if (query.L != null && query.L.q() != null && query.L.q().bea != null)
			{
				KhG<jm> selectedColumns = query.L.q().bea;
				// Selected names are lower-cased here and metadata names are lower-cased before
				// lookup, so matching ignores case.
				Khx<string, int> ColumnName3 = new Khx<string, int>();
				for (int i = 0; i < selectedColumns.D(); i++)
				{
					ColumnName3.D(selectedColumns.o(i).S.ToLower(), i);
				}
				// SELECT * on its own adds no IncludeRetElement. Only the pricediscounts and
				// pricediscountitems tables then get "<OwnerID>0</OwnerID>", and only if E finds
				// no "<OwnerID>" already written by the filter.
				if (ColumnName3.f() == 1 && ColumnName3.ContainsKey((object)"*"))
				{
					if (ColumnName2.E("<OwnerID>") < 0)
					{
						if (query.L.q().beb.ToLower().Equals("pricediscounts") || query.L.q().beb.ToLower().Equals("pricediscountitems"))
						{
							ColumnName2.YK("<OwnerID>0</OwnerID>");
						}
					}
				}
				else
				{
					// Columns are walked in table metadata order, not SELECT order, so
					// IncludeRetElement elements follow that order.
					Khj<Kmp> enumerator = ColumnName.M();
					try
					{
						while (enumerator.MoveNext())
						{
							Kmp ColumnName4 = enumerator.Current;
							if (ColumnName3.ContainsKey((object)ColumnName4.YN("ColumnName").ToLower()))
							{
								// other:includeElement replaces the column name as the element to
								// include; a comma-separated value such as "A,B" yields one
								// IncludeRetElement per part.
								string ColumnName5 = ColumnName4.YN("other:includeElement");
								if (!Kty.fm(ColumnName5))
								{
									if (ColumnName5.IndexOf(',') > 0)
									{
										string[] ColumnName6 = Kty.rg(ColumnName5, ",");
										for (int j = 0; j < ColumnName6.Length; j++)
										{
											string ColumnName7 = ColumnName6[j];
											if (ColumnName2.E(string.Concat("<IncludeRetElement>", ColumnName7)) < 0)
											{
												ColumnName2.YK("<IncludeRetElement>").YK(ColumnName7).YK("</IncludeRetElement>");
											}
										}
									}
									else
									{
										if (ColumnName2.E(string.Concat("<IncludeRetElement>", ColumnName5)) < 0)
										{
											ColumnName2.YK("<IncludeRetElement>").YK(ColumnName4.YN("other:includeElement")).YK("</IncludeRetElement>");
										}
									}
								}
								else
								{
									if (ColumnName2.E(string.Concat("<IncludeRetElement>", ColumnName4.YN("ColumnName"))) < 0)
									{
										ColumnName2.YK("<IncludeRetElement>").YK(ColumnName4.YN("ColumnName")).YK("</IncludeRetElement>");
									}
								}
							}
						}
					}
					finally
					{
						if (enumerator != null)
						{
							((IDisposable)enumerator).Dispose();
						}
					}
					// After an explicit column list, "<OwnerID>0</OwnerID>" is appended when E
					// reports "DataExtRet" past position 0 and no "<OwnerID>".
					if (ColumnName2.E("DataExtRet") > 0 && ColumnName2.E("<OwnerID>") < 0)
					{
						ColumnName2.YK("<OwnerID>0</OwnerID>");
					}
				}
			}
			if (ColumnName2.T() > 0)
			{
				return ColumnName2.ToString();
			}
		}
		return "";
	}

	/// <summary>
	/// Recursively appends filter XML to ColumnName: a jI node is handled left side (r) first, then
	/// right side (F), and a jc leaf becomes one filter. OwnerID carries the column name of the
	/// right-hand condition into the left side, which lets a range column join its two bounds into
	/// one RangeFilter.
	/// </summary>
	private void AppendFilter(jy width, KNp ColumnName, KhG<UZ> parameters, KhG<Kmp> columns, string OwnerID)
	{
		if (width == null)
		{
			return;
		}
		if (width is jI)
		{
			jI OwnerID1 = (jI)width;
			int num = ColumnName.T();
			// The sibling name is the column of F when F is a condition, the column of F's left
			// side when F is itself a jI node, and empty otherwise.
			if (OwnerID1.F is jc)
			{
				this.AppendFilter(OwnerID1.r, ColumnName, parameters, columns, ((jc)OwnerID1.F).a.G);
			}
			else if (((jI)OwnerID1.F).r is jc)
			{
				this.AppendFilter(OwnerID1.r, ColumnName, parameters, columns, ((jc)((jI)OwnerID1.F).r).a.G);
			}
			else
			{
				this.AppendFilter(OwnerID1.r, ColumnName, parameters, columns, "");
			}
			// The right side is visited only if the left side added text, and only an And join is
			// accepted.
			if (num != ColumnName.T())
			{
				jf ColumnName1 = OwnerID1.B;
				if (ColumnName1 != jf.And)
				{
					throw new KQp("QBPOSQueryItemImpl", "Invalid logical operator.  Only the AND operator is supported.");
				}
				// The right side gets an empty sibling name, so it pairs with the left side only
				// through a "</FromX>" or "</ToX>" ending already written.
				this.AppendFilter(OwnerID1.F, ColumnName, parameters, columns, "");
			}
		}
		else
		{
			jc condition = (jc)width;
			string ColumnName2 = condition.a.G;
			string OwnerID2 = "";
			string columnType = "string";
			string filterType = "";
			bool boolean = false;
			// The first column matching the condition's column through KNB.y supplies the element
			// name, data type and filter type. With no match, the defaults (string, no filter
			// type) end in the "does not support filtering" error.
			Khj<Kmp> enumerator = columns.M();
			try
			{
				while (enumerator.MoveNext())
				{
					Kmp ColumnName3 = enumerator.Current;
					string ColumnName4 = ColumnName3.YN("ColumnName");
					if (KNB.y(ColumnName4, ColumnName2))
					{
						if (Kty.k(ColumnName3.YN("IsList"), false))
						{
							throw new KQp("QBPOSQueryItemImpl", "The QB POS API does not support filtering results on line items.");
						}
						OwnerID2 = Kty.rr(ColumnName3.YN("other:xPath"), "");
						// The element name is other:xPath cut through KNB.b at its last '/' when a
						// '/' occurs after the first character, e.g. "A/B/Name" gives "Name". An
						// empty result falls back to the column's own name.
						OwnerID2 = KNB.b(OwnerID2, OwnerID2.IndexOf('/') > 0 ? OwnerID2.LastIndexOf('/') + 1 : 0);
						if (OwnerID2.Length <= 0)
						{
							ColumnName2 = ColumnName4;
						}
						else
						{
							ColumnName2 = OwnerID2;
						}
						columnType = ColumnName3.YN("DataType").ToLower();
						boolean = Kty.k(ColumnName3.YN("Required"), false);
						filterType = Kty.rr(ColumnName3.YN("other:FilterType"), "");
						break;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			KNp filter = new KNp();
			string operation = condition.bek;
			// Single filters take only "=" and write one element, e.g. Name = 'a&b' gives
			// "<Name>a&amp;b</Name>". Datetime values are reformatted instead of escaped.
			if (filterType.ToLower().Equals("single"))
			{
				if (!KNB.y(operation, "="))
				{
					throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat("Invalid operator (", operation), ") for: "), ColumnName2));
				}
				filter.YK("<").YK(ColumnName2).YK(">");
				if (columnType.Equals("datetime"))
				{
					filter.YK(KGh.FormatDateTime(condition, parameters));
				}
				else
				{
					filter.YK(KGh.EscapeXmlText(RU.n(condition, parameters)));
				}
				filter.YK("</").YK(ColumnName2).YK(">");
			}
			else if (filterType.ToLower().Equals("range"))
			{
				// When no pairing applies (the column is not the sibling name and the output does
				// not end with its From or To element), a one-sided "<XFilter>" holding a Match
				// criterion is written.
				if (!ColumnName2.ToLower().Equals(OwnerID.ToLower()) && !ColumnName.ToString().EndsWith(string.Concat(string.Concat("</From", ColumnName2), ">")) && !ColumnName.ToString().EndsWith(string.Concat(string.Concat("</To", ColumnName2), ">")))
				{
					filter.YK("<").YK(ColumnName2).YK("Filter>");
					if (columnType.Equals("string"))
					{
						filter.YK(KGh.BuildStringFilter(condition, parameters, ColumnName2));
					}
					else if (columnType.Equals("datetime"))
					{
						filter.YK(KGh.BuildDateFilter(condition, parameters, ColumnName2));
					}
					else
					{
						filter.YK(KGh.BuildNumericFilter(condition, parameters, ColumnName2));
					}
					filter.YK("</").YK(ColumnName2).YK("Filter>");
				}
				else
				{
					// A column equal to the sibling name opens "<XRangeFilter>" and writes its
					// bound (">=" as From, "<" as To) without closing it. The right-hand condition
					// then adds the other bound and the closing tag, so X >= a AND X < b yields
					// "<XRangeFilter><FromX>a</FromX><ToX>b</ToX></XRangeFilter>".
					if (ColumnName2.ToLower().Equals(OwnerID.ToLower()))
					{
						filter.YK("<").YK(ColumnName2).YK("RangeFilter>");
						if (operation.Equals("<"))
						{
							filter.YK("<To").YK(ColumnName2).YK(">");
							if (columnType.Equals("datetime"))
							{
								filter.YK(KGh.FormatDateTime(condition, parameters));
							}
							else
							{
								filter.YK(KGh.EscapeXmlText(RU.n(condition, parameters)));
							}
							filter.YK("</To").YK(ColumnName2).YK(">");
						}
						else if (operation.Equals(">="))
						{
							filter.YK("<From").YK(ColumnName2).YK(">");
							if (columnType.Equals("datetime"))
							{
								filter.YK(KGh.FormatDateTime(condition, parameters));
							}
							else
							{
								filter.YK(KGh.EscapeXmlText(RU.n(condition, parameters)));
							}
							filter.YK("</From").YK(ColumnName2).YK(">");
						}
						else
						{
							throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat(string.Concat("Invalid condition (", operation), ") for: "), ColumnName2), ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <."));
						}
					}
					else if (ColumnName.ToString().EndsWith(string.Concat(string.Concat("</From", ColumnName2), ">")))
					{
						// After a From bound only "<" is accepted, and it completes and closes the
						// range; a second ">=" throws.
						if (operation.Equals("<"))
						{
							filter.YK("<To").YK(ColumnName2).YK(">");
							if (columnType.Equals("datetime"))
							{
								filter.YK(KGh.FormatDateTime(condition, parameters));
							}
							else
							{
								filter.YK(KGh.EscapeXmlText(RU.n(condition, parameters)));
							}
							filter.YK("</To").YK(ColumnName2).YK(">");
							filter.YK("</").YK(ColumnName2).YK("RangeFilter>");
						}
						else if (operation.Equals(">="))
						{
							throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat("The operator (", operation), ") has already been specified for: "), ColumnName2));
						}
						else
						{
							throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat(string.Concat("Invalid condition (", operation), ") for: "), ColumnName2), ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <."));
						}
					}
					else if (ColumnName.ToString().EndsWith(string.Concat(string.Concat("</To", ColumnName2), ">")))
					{
						if (operation.Equals(">="))
						{
							filter.YK("<From").YK(ColumnName2).YK(">");
							if (columnType.Equals("datetime"))
							{
								filter.YK(KGh.FormatDateTime(condition, parameters));
							}
							else
							{
								filter.YK(KGh.EscapeXmlText(RU.n(condition, parameters)));
							}
							filter.YK("</From").YK(ColumnName2).YK(">");
						}
						else if (operation.Equals("<"))
						{
							throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat("The operator (", operation), ") has already been specified for: "), ColumnName2));
						}
						else
						{
							throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat(string.Concat("Invalid condition (", operation), ") for: "), ColumnName2), ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <."));
						}
						// Reached only after a ">=" From bound, since the other branches throw.
						filter.YK("</").YK(ColumnName2).YK("RangeFilter>");
					}
				}
			}
			else if (filterType.ToLower().Equals("multi"))
			{
				// Multi filters ignore the operator and split the value on commas, writing one
				// element per part, e.g. "a,b" gives "<X>a</X><X>b</X>".
				string[] values = Kty.rg(RU.n(condition, parameters), ",");
				for (int i = 0; i < values.Length; i++)
				{
					string item = values[i];
					filter.YK("<").YK(ColumnName2).YK(">");
					filter.YK(KGh.EscapeXmlText(item));
					filter.YK("</").YK(ColumnName2).YK(">");
				}
			}
			else
			{
				throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat("The QB POS API does not support filtering on ", ColumnName2), "."));
			}
			// Each leaf's XML is built separately and appended in one piece, so a thrown error
			// leaves no partial element in ColumnName.
			ColumnName.YK(filter.ToString());
		}
	}

	/*
	  This method adjust a datetime value to fit QuickBooks Point Of Sale's value limitations
	    and formatting.
	    */
	private static string FormatDateTime(jc condition, KhG<UZ> parameters)
	{
		// The value is parsed with KtE.E. A parse failure is rethrown as a KQp that quotes the
		// WHERE clause value, and the parsed result is written through Z("").
		string value = RU.n(condition, parameters);
		KtE parsed = null;
		try
		{
			parsed = KtE.E(value);
		}
		catch (KQp)
		{
			throw new KQp("QBPOSQueryItemImpl", string.Concat("Invalid Datetime format specified in WHERE clause (", string.Concat(value, ")")));
		}
		return parsed.Z("");
	}

	/// <summary>
	/// SecurityElement.Escape replaces &amp;, &lt;, &gt;, double quotes and apostrophes with XML
	/// entities, e.g. "a&lt;b" becomes "a&amp;lt;b".
	/// </summary>
	private static string EscapeXmlText(string text)
	{
		return System.Security.SecurityElement.Escape(text);
	}

	/// <summary>
	/// The operator selects the MatchNumericCriterion text and the value follows inside the column
	/// element, e.g. Price &gt; 5 gives
	/// "&lt;MatchNumericCriterion&gt;GreaterThan&lt;/MatchNumericCriterion&gt;&lt;Price&gt;5&lt;/Price&gt;".
	/// </summary>
	private static string BuildNumericFilter(jc width, KhG<UZ> parameters, string ColumnName)
	{
		string value = KGh.EscapeXmlText(RU.n(width, parameters));
		string OwnerID = width.bek;
		string criterion = "<MatchNumericCriterion>";
		if (KNB.y(OwnerID, "="))
		{
			criterion = string.Concat(criterion, "Equal");
		}
		else if (KNB.y(OwnerID, ">"))
		{
			criterion = string.Concat(criterion, "GreaterThan");
		}
		else if (KNB.y(OwnerID, "<"))
		{
			criterion = string.Concat(criterion, "LessThan");
		}
		else if (KNB.y(OwnerID, ">="))
		{
			criterion = string.Concat(criterion, "GreaterThanEqual");
		}
		else if (KNB.y(OwnerID, "<="))
		{
			criterion = string.Concat(criterion, "LessThanEqual");
		}
		else
		{
			throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat("Invalid operator (", OwnerID), ") for type Numeric: "), ColumnName));
		}
		criterion = string.Concat(criterion, "</MatchNumericCriterion>");
		string DataType = criterion;
		criterion = string.Concat(string.Concat(string.Concat(string.Concat(DataType, "<"), ColumnName), ">"), value);
		return string.Concat(string.Concat(string.Concat(criterion, "</"), ColumnName), ">");
	}

	/// <summary>
	/// LIKE maps the position of % wildcards to a criterion and then drops every %: "%ab%" is
	/// Contains, "%ab" EndsWith, "ab%" StartsWith, and no % is Equal. For example Name LIKE 'ab%'
	/// gives
	/// "&lt;MatchStringCriterion&gt;StartsWith&lt;/MatchStringCriterion&gt;&lt;Name&gt;ab&lt;/Name&gt;".
	/// "=" maps to Equal, while "&gt;=" and "&lt;" get the alphabetic range error.
	/// </summary>
	private static string BuildStringFilter(jc width, KhG<UZ> parameters, string ColumnName)
	{
		string value = KGh.EscapeXmlText(RU.n(width, parameters));
		string OwnerID = width.bek;
		string criterion = "";
		if (KNB.y(OwnerID, "LIKE"))
		{
			bool boolean = value.StartsWith("%");
			bool DataType = value.EndsWith("%");
			value = value.Replace("%", "");
			criterion = "<MatchStringCriterion>";
			if (boolean && DataType)
			{
				criterion = string.Concat(criterion, "Contains");
			}
			else if (boolean)
			{
				criterion = string.Concat(criterion, "EndsWith");
			}
			else if (DataType)
			{
				criterion = string.Concat(criterion, "StartsWith");
			}
			else
			{
				criterion = string.Concat(criterion, "Equal");
			}
			criterion = string.Concat(criterion, "</MatchStringCriterion>");
			string prefix = criterion;
			criterion = string.Concat(string.Concat(string.Concat(string.Concat(prefix, "<"), ColumnName), ">"), value);
			criterion = string.Concat(string.Concat(string.Concat(criterion, "</"), ColumnName), ">");
		}
		else if (KNB.y(OwnerID, "="))
		{
			criterion = "<MatchStringCriterion>Equal</MatchStringCriterion>";
			string DataType1 = criterion;
			criterion = string.Concat(string.Concat(string.Concat(string.Concat(DataType1, "<"), ColumnName), ">"), value);
			criterion = string.Concat(string.Concat(string.Concat(criterion, "</"), ColumnName), ">");
		}
		else if (KNB.y(OwnerID, ">=") || KNB.y(OwnerID, "<"))
		{
			throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat(string.Concat("Invalid condition (", OwnerID), ") for: "), ColumnName), ". When specifying an alphabetic range, you must set the lower bound with >= and the upper bound with <."));
		}
		else
		{
			throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat("Invalid operator (", OwnerID), ") for type String: "), ColumnName));
		}
		return criterion;
	}

	/// <summary>
	/// Uses the numeric operator mapping, but the value is first parsed only to reject a bad
	/// datetime. FormatDateTime then re-reads and re-parses it for the output, and the result is
	/// not XML-escaped.
	/// </summary>
	private static string BuildDateFilter(jc width, KhG<UZ> parameters, string ColumnName)
	{
		string value = RU.n(width, parameters);
		string OwnerID = width.bek;
		string criterion = "<MatchNumericCriterion>";
		if (KNB.y(OwnerID, "="))
		{
			criterion = string.Concat(criterion, "Equal");
		}
		else if (KNB.y(OwnerID, ">"))
		{
			criterion = string.Concat(criterion, "GreaterThan");
		}
		else if (KNB.y(OwnerID, "<"))
		{
			criterion = string.Concat(criterion, "LessThan");
		}
		else if (KNB.y(OwnerID, ">="))
		{
			criterion = string.Concat(criterion, "GreaterThanEqual");
		}
		else if (KNB.y(OwnerID, "<="))
		{
			criterion = string.Concat(criterion, "LessThanEqual");
		}
		else
		{
			throw new KQp("QBPOSQueryItemImpl", string.Concat(string.Concat(string.Concat("Invalid operator (", OwnerID), ") for type Numeric: "), ColumnName));
		}
		criterion = string.Concat(criterion, "</MatchNumericCriterion>");
		KtE parsed = null;
		try
		{
			parsed = KtE.E(value);
		}
		catch (KQp)
		{
			throw new KQp("QBPOSQueryItemImpl", string.Concat("Invalid Datetime format specified in WHERE clause (", string.Concat(value, ")")));
		}
		string DataType = criterion;
		criterion = string.Concat(string.Concat(string.Concat(string.Concat(DataType, "<"), ColumnName), ">"), KGh.FormatDateTime(width, parameters));
		return string.Concat(string.Concat(string.Concat(criterion, "</"), ColumnName), ">");
	}
}
