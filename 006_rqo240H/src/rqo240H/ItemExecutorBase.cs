namespace rqo240H {
	/// <summary>
	/// The base of the Item operations (search, get, update, delete): II/IY get an item by ID/full name, T copies the
	/// inputs to the item (only inputs that are given; description, price and accountname as its SalesOrPurchaseMod),
	/// u/e send the update/delete, x writes the custom fields of the response, F/Ij write the item as a row.
	/// </summary>
	internal class ItemExecutorBase : OperationBase {

		protected internal void II(OperationContext request, ItemWrapper item, string id) {
			item.GetById(id);
			ExchangeSteps.AfterExchange(item, request, null);
		}

		protected internal void IY(OperationContext request, ItemWrapper item, string name) {
			item.GetByName(name);
			ExchangeSteps.AfterExchange(item, request, null);
		}

		protected internal void T(OperationContext request, ItemWrapper item) {
			if (!TextHelper.IsEmpty(request.GetInput("isactive"))) {
				item.SetIsActive(InputParser.ToBoolean(request.GetInput("isactive")));
			}
			string description = request.GetInput("description");
			string price = request.GetInput("price");
			string account = request.GetInput("accountname");
			if (description != null || price != null || account != null) {
				string xml = "<SalesOrPurchaseMod>";
				if (description != null) {
					xml += "<Desc>" + ExpandedXmlStreamParser.b(description) + "</Desc>";
				}
				if (price != null) {
					xml += "<Price>" + ExpandedXmlStreamParser.b(price) + "</Price>";
				}
				if (account != null) {
					xml += "<AccountRef><FullName>" + ExpandedXmlStreamParser.b(account) + "</FullName></AccountRef>";
				}
				item.SetSalesOrPurchaseMod(xml + "</SalesOrPurchaseMod>");
			}
		}

		protected internal void u(OperationContext request, ItemWrapper item) {
			item.Update();
			ExchangeSteps.AfterExchange(item, request, null);
		}

		protected internal void e(OperationContext request, ItemWrapper item) {
			item.Delete();
			ExchangeSteps.AfterExchange(item, request, null);
		}

		protected internal void x(OperationContext request, ItemWrapper item) {
			WriteCustomFields(request, item.HX());
		}

		protected internal void F(OperationContext request, ItemWrapper item) {
			Ij(request, item, "");
		}

		/// <summary>
		/// Writes the item as one row (description, price and account from SalesOrPurchase, else from the sales
		/// fields of an inventory item) with its lines as Lines writes them; a non-empty next gives rows@next.
		/// </summary>
		protected internal void Ij(OperationContext request, ItemWrapper item, string next) {
			request.SetValue("id", item.GetId());
			request.SetValue("editsequence", item.GetEditSequence());
			request.SetValue("timecreated", item.GetTimeCreated());
			request.SetValue("timemodified", item.GetTimeModified());
			request.SetValue("name", item.GetName());
			request.SetValue("fullname", item.GetFullName());
			request.SetValue("isactive", item.GetIsActive() ? "true" : "false");
			request.SetValue("type", item.GetItemType());
			string salesOrPurchase = item.GetSalesOrPurchase();
			if (!TextHelper.IsEmpty(salesOrPurchase)) {
				request.SetValue("description", Element(salesOrPurchase, "Desc"));
				request.SetValue("price", Element(salesOrPurchase, "Price"));
				request.SetValue("accountname", Element(salesOrPurchase, "FullName"));
			} else {
				request.SetValue("description", item.GetSalesDesc());
				request.SetValue("price", item.GetSalesPrice());
			}
			Lines(request, item.HX());
			if (!TextHelper.IsEmpty(next)) {
				request.SetValue("rows@next", next);
			}
			request.EndRow();
		}

		private static string Element(string xml, string name) {
			int start = xml.IndexOf("<" + name + ">");
			int end = xml.IndexOf("</" + name + ">");
			return start == -1 || end < start ? "" : ExpandedXmlStreamParser.Decode(xml.Substring(start + name.Length + 2, end - start - name.Length - 2));
		}
	}
}
