/*
 * Builds request fragments for list records from GetObjectName. Query by id, query by full name
 * and delete each have a start piece and an end piece, and the id or name is placed between them.
 * GetByName sends a full request, while BuildGetByNameRequest returns one as text. Config answers
 * the Xk setting with that by-name request.
 */
using System;

namespace rqo240H
{
	internal abstract class QbListEntity : QbxmlComponent
	{
		internal override string GetQueryStart()
		{
			// Example: for Account this gives <AccountQueryRq><ListID>, and the end piece closes
			// ListID, adds the include-return elements and closes AccountQueryRq.
			string str = string.Concat("<", this.GetObjectName(), "QueryRq><ListID>");
			return str;
		}

		internal override string GetQueryEnd()
		{
			string str = "</ListID>";
			str = string.Concat(str, base.GetIncludeRetElements());
			// OwnerID 0 is added only at version 2.0 or higher and when not online.
			if (!(!((QbxmlSession)this).IsVersionAtLeast("2.0") || base.IsOnline()))
			{
				str = string.Concat(str, "<OwnerID>0</OwnerID>");
			}
			str = string.Concat(str, "</", this.GetObjectName(), "QueryRq>");
			string str1 = str;
			return str1;
		}

		internal virtual string GetQueryByNameStart()
		{
			string str = string.Concat("<", this.GetObjectName(), "QueryRq><FullName>");
			return str;
		}

		internal virtual string GetQueryByNameEnd()
		{
			string str = "</FullName>";
			str = string.Concat(str, base.GetIncludeRetElements());
			if (!(!((QbxmlSession)this).IsVersionAtLeast("2.0") || base.IsOnline()))
			{
				str = string.Concat(str, "<OwnerID>0</OwnerID>");
			}
			str = string.Concat(str, "</", this.GetObjectName(), "QueryRq>");
			string str1 = str;
			return str1;
		}

		internal override string GetDeleteStart()
		{
			string str = string.Concat("<ListDelRq><ListDelType>", this.GetObjectName(), "</ListDelType>");
			return str;
		}

		internal override string GetDeleteEnd()
		{
			string str = "</ListDelRq>";
			return str;
		}

		/// <summary>
		/// Hook applied to the cleaned name before it goes into the query; here it returns the name
		/// unchanged.
		/// </summary>
		internal virtual string FormatFullName(string fullName)
		{
			return fullName;
		}

		public QbListEntity(object owner) : base(owner)
		{
		}

		/// <summary>
		/// No restriction for list records in general; QbAccount overrides this with its version
		/// check.
		/// </summary>
		protected internal override void CheckUpdateSupported()
		{
		}

		/// <summary>
		/// The name is trimmed and passed through ExpandedXmlStreamParser.b before the empty check, so a name made only
		/// of spaces fails with error 110. A null name throws at Trim.
		/// </summary>
		public virtual void GetByName(string fullName)
		{
			fullName = ExpandedXmlStreamParser.b(fullName.Trim());
			if (fullName.Equals(""))
			{
				throw new QbxmlException(110, "A full name must be specified to Xk.");
			}
			string str = this.FormatFullName(fullName);
			// Request mode 3 is passed both to the header and to SendAndParse.
			string[] strArrays = new string[] { base.GetRequestHeader(3), this.GetQueryByNameStart(), str, this.GetQueryByNameEnd(), ((QbxmlSession)this).GetRequestFooter() };
			base.SendAndParse(string.Concat(strArrays), 3);
		}

		public string BuildGetByNameRequest(string fullName)
		{
			string str;
			string str1;
			fullName = ExpandedXmlStreamParser.b(fullName.Trim());
			if (fullName.Equals(""))
			{
				throw new QbxmlException(110, "A full name must be specified to Xk.");
			}
			str = this.FormatFullName(fullName);
			// When useXmlProlog is set, the bare query is returned without the s(3) prefix or the trailing
			// D().
			if (!base.useXmlProlog)
			{
				string[] strArrays = new string[] { base.GetRequestHeader(3), this.GetQueryByNameStart(), str, this.GetQueryByNameEnd(), ((QbxmlSession)this).GetRequestFooter() };
				str1 = string.Concat(strArrays);
			}
			else
			{
				str1 = string.Concat(this.GetQueryByNameStart(), str, this.GetQueryByNameEnd());
			}
			return str1;
		}

		protected internal override string Config(ConfigLine request)
		{
			string str;
			// A read of Xk returns an empty string, a write builds the by-name request from the
			// line's value, and other names go to the base.
			if (!request.IsNamed("Xk"))
			{
				str = base.Config(request);
			}
			else if (!request.IsRead())
			{
				str = this.BuildGetByNameRequest(request.GetValue());
			}
			else
			{
				str = "";
			}
			return str;
		}
	}
}
