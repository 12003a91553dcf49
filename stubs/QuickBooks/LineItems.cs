// Part of the QuickBooks stand-in (Program.cs): the lines of a transaction as QuickBooks keeps them (a journal entry's
// debit and credit lines with their line IDs too) and what QuickBooks works out from the records it keeps rather than
// storing it, as the driver's line item tables and views ask for it: the transaction an AppliedToTxn names, the
// LinkedTxn of a transaction (IncludeLinkedTxns: the stored transactions that apply to it, AppliedToTxn, or link to
// it, LinkToTxnID), the host (HostQuery: this stand-in), the company preferences (PreferencesQuery: the lists in use)
// and the payments not yet deposited (ReceivePaymentToDepositQuery).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuickBooksStandIn
{
	public static partial class Program
	{
		static readonly string[] QbxmlVersions = "1.0 1.1 2.0 2.1 3.0 4.0 4.1 5.0 6.0 7.0 8.0 9.0 10.0 11.0 12.0 13.0".Split(' ');

		/// <summary>The records of a query type that are worked out from the stored ones, or null for a stored type.</summary>
		static IEnumerable<XElement> Derived(string type)
		{
			switch (type)
			{
				case "Host":
					return new[] { new XElement("HostRet", new XElement("ProductName", "QuickBooks stand-in"), new XElement("MajorVersion", "13"),
						new XElement("MinorVersion", "0"), new XElement("Country", "US"), QbxmlVersions.Select(v => new XElement("SupportedQBXMLVersion", v)),
						new XElement("IsAutomaticLogin", "false"), new XElement("QBFileMode", "SingleUser")) };
				case "Preferences":
					return new[] { new XElement("PreferencesRet",
						new XElement("AccountingPreferences", new XElement("IsUsingAccountNumbers", InUse("Account", "AccountNumber")),
							new XElement("IsUsingClassTracking", InUse("Class", "Name"))),
						new XElement("MultiCurrencyPreferences", new XElement("IsMultiCurrencyOn", InUse("Currency", "Name"))),
						new XElement("MultiLocationInventoryPreferences", new XElement("IsMultiLocationInventoryEnabled", InUse("InventorySite", "Name")))) };
				case "ReceivePaymentToDeposit":
					var deposited = Stored("Deposit").SelectMany(d => d.Descendants("PaymentTxnID")).Select(e => (string)e).ToList();
					return Stored("ReceivePayment").Where(r => r.Element("DepositToAccountRef") == null && !deposited.Contains((string)r.Element("TxnID")))
						.Select(r => new XElement("ReceivePaymentToDepositRet", r.Element("TxnID"), new XElement("TxnType", "ReceivePayment"),
							r.Element("CustomerRef"), r.Element("TxnDate"), r.Element("RefNumber"), new XElement("Amount", (string)r.Element("TotalAmount"))));
			}
			return null;
		}

		/// <summary>
		/// The element a line sent in a request is kept as (null: not a line): XLineAdd/XLineMod as XLineRet, the lines of
		/// a journal entry (JournalDebitLine, JournalCreditLine, JournalLineMod of a JournalLineType) as JournalDebitLine
		/// or JournalCreditLine.
		/// </summary>
		static string LineRet(XElement field)
		{
			string n = field.Name.LocalName;
			if (n == "JournalLineMod") return "Journal" + (string)field.Element("JournalLineType") + "Line";
			if (n == "JournalDebitLine" || n == "JournalCreditLine") return n;
			return n.EndsWith("Add") || n.EndsWith("Mod") ? n.Substring(0, n.Length - 3) + "Ret" : null;
		}

		/// <summary>Whether a stored element is a line (or an AppliedToTxn) that a modification sending lines of its list replaces.</summary>
		static bool IsLine(string name)
		{
			return name.EndsWith("LineRet") || name.EndsWith("LineGroupRet") || name == "JournalDebitLine" || name == "JournalCreditLine" || name == "AppliedToTxnRet";
		}

		/// <summary>
		/// The list a stored line belongs to: a modification that sends lines of a list replaces that list alone (item
		/// lines and item group lines are one list, as are a journal entry's debit and credit lines).
		/// </summary>
		static string LineList(string name)
		{
			return name.StartsWith("Journal") ? "Journal" : name.Replace("Group", "");
		}

		static IEnumerable<XElement> Stored(string type)
		{
			List<XElement> list;
			return Records.TryGetValue(type, out list) ? list : Enumerable.Empty<XElement>();
		}

		/// <summary>"true" when a stored record of the type holds the element.</summary>
		static string InUse(string type, string element)
		{
			return Stored(type).Any(r => r.Element(element) != null) ? "true" : "false";
		}

		/// <summary>
		/// A copy of a record whose AppliedToTxnRet name the type, date and number of the transaction they apply to and,
		/// with IncludeLinkedTxns, a LinkedTxn for each stored transaction that applies to it (an AppliedToTxn of it:
		/// LinkType AMTTYPE, the amount applied negated) or that links to it or it links to by LinkToTxnID (QUANTYPE).
		/// </summary>
		static XElement Linked(XElement record, XElement rq)
		{
			var copy = new XElement(record);
			foreach (var applied in copy.Elements("AppliedToTxnRet"))
			{
				var target = Records.Where(p => TxnTypes.Contains(p.Key)).SelectMany(p => p.Value.Select(r => new { Type = p.Key, Record = r }))
					.FirstOrDefault(t => (string)t.Record.Element("TxnID") == (string)applied.Element("TxnID"));
				if (target != null && applied.Element("TxnType") == null)
					applied.Element("TxnID").AddAfterSelf(new XElement("TxnType", target.Type), target.Record.Element("TxnDate"), target.Record.Element("RefNumber"));
			}
			string id = (string)record.Element("TxnID");
			if ((string)rq.Element("IncludeLinkedTxns") != "true" || id == null) return copy;
			foreach (var pair in Records.Where(p => TxnTypes.Contains(p.Key)))
				foreach (var other in pair.Value.Where(r => r != record))
				{
					string otherId = (string)other.Element("TxnID");
					var applied = other.Elements("AppliedToTxnRet").FirstOrDefault(a => (string)a.Element("TxnID") == id);
					bool linked = other.Descendants("LinkToTxnID").Any(e => (string)e == id) || record.Descendants("LinkToTxnID").Any(e => (string)e == otherId);
					if (applied == null && !linked) continue;
					decimal amount;
					decimal.TryParse((string)applied?.Element("PaymentAmount") ?? (string)other.Element("TotalAmount") ?? "0", out amount);
					copy.Add(new XElement("LinkedTxn", new XElement("TxnID", otherId), new XElement("TxnType", pair.Key), other.Element("TxnDate"),
						other.Element("RefNumber"), new XElement("LinkType", applied != null ? "AMTTYPE" : "QUANTYPE"), new XElement("Amount", applied != null ? -amount : amount)));
				}
			return copy;
		}
	}
}
