using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace rqo240H {
	internal partial class lSy {
		/// <summary>Writes the lines of a record into the row being written (Lines(lua, string)).</summary>
		protected internal static void Lines(llT context, string xml) {
			Lines(context.SL(), xml);
		}

		/// <summary>
		/// Writes the lines of a record into a row, named as p(llT, Tul, string) names the lines of a record it reads
		/// (lPc): the values of an element's first line under Element_…, of its line n under Element[n]_…, each line's
		/// XML under ElementAgg. The lines are the elements p takes as lines and the repeated aggregates p reads as
		/// one: AppliedToTxnRet, a customer's ShipToAddress, AdditionalNotesRet and ContactsRet, an item group's
		/// ItemGroupLine and an employee's Earnings (in EmployeePayrollInfo). xml is the record (XRet) or a response
		/// holding it. The line item tables read these values (lax.b).
		/// </summary>
		protected internal static void Lines(lua row, string xml) {
			XElement record;
			try {
				record = XDocument.Parse(xml).Root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName.EndsWith("Ret"));
			} catch (XmlException) {
				return;
			}
			if (record == null) {
				return;
			}
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (XElement line in record.Elements().Concat(record.Elements("EmployeePayrollInfo").Elements("Earnings"))) {
				string name = line.Name.LocalName;
				if (!(name.Equals("LinkedTxn") || name.EndsWith("LineRet") || name.Equals("JournalDebitLine") || name.Equals("JournalCreditLine")
						|| name.Equals("RelatedUnit") || name.Equals("DefaultUnit") || name.Equals("PriceLevelPerItemRet") || name.Equals("RateHistory")
						|| name.Equals("AppliedToTxnRet") || name.Equals("ShipToAddress") || name.Equals("AdditionalNotesRet") || name.Equals("ContactsRet")
						|| name.Equals("ItemGroupLine") || name.Equals("Earnings"))) {
					continue;
				}
				int n;
				counts[name] = n = (counts.TryGetValue(name, out n) ? n : 0) + 1;
				row.oq((name.Equals("LineRet") ? "LineAggregate" : name) + "Agg#", line.ToString(SaveOptions.DisableFormatting));
				string prefix = n == 1 ? name : name + "[" + n + "]";
				foreach (XElement leaf in line.Descendants().Where(e => !e.HasElements)) {
					row.oq(prefix + "_" + string.Join("_", leaf.AncestorsAndSelf().TakeWhile(e => e != line).Reverse().Select(e => e.Name.LocalName)) + "#", leaf.Value);
				}
			}
		}
	}
}
