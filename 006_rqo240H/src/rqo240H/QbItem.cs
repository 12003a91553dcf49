namespace rqo240H
{
	/// <summary>
	/// The Item list entity (qbXML ItemQuery answers ItemServiceRet, ItemInventoryRet…; ItemXMod, ListDel): the fields
	/// the item operations (ItemExecutorBase and the operations on it) read and write. The item type comes from the element a
	/// response holds (ItemServiceRet gives "Service") and names the Mod and ListDel requests that follow; a query
	/// asks for "Item". It is wrapped by lZD.
	/// </summary>
	internal sealed class QbItem : GFM
	{
		private string itemType = "";

		private GZu idField;

		private GZu timeCreatedField;

		private GZu timeModifiedField;

		private GZu editSequenceField;

		private GZu nameField;

		private GZu fullNameField;

		private GZx isActiveField;

		private RawStringField salesOrPurchaseField;

		private RawStringField salesOrPurchaseModField;

		private GZu salesDescField;

		private GPF salesPriceField;

		internal override string GetObjectName()
		{
			return "Item" + itemType;
		}

		public QbItem(object owner, object parent) : base(parent)
		{
			if (owner is lMD)
			{
				events = (lMD) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			itemType = "";
			idField = new GZu(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new GZu(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new GZu(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new GZu(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new GZu(this, "", "Name", "Name", 0, 1, 2, 31);
			fullNameField = new GZu(this, "", "FullName", "FullName", 2, 2, 0);
			isActiveField = new GZx(this, true, "IsActive", "IsActive", 1, 1, 2);
			salesOrPurchaseField = new RawStringField(this, "", "SalesOrPurchase", "SalesOrPurchase", 1, 2, 0);
			salesOrPurchaseModField = new RawStringField(this, "", "SalesOrPurchaseMod", "SalesOrPurchaseMod", 2, 1, 2);
			salesOrPurchaseModField.SetAlwaysWritten(false);
			salesDescField = new GZu(this, "", "SalesDesc", "SalesDesc", 2, 2, 0);
			salesPriceField = new GPF(this, "", "SalesPrice", "SalesPrice", 2, 2, 0);
			base.fields = new QbField[] { idField, timeCreatedField, timeModifiedField, editSequenceField, nameField, fullNameField,
				isActiveField, salesOrPurchaseField, salesOrPurchaseModField, salesDescField, salesPriceField };
			fieldCount = base.fields.Length;
		}

		/// <summary>The type is the loaded element's name between "Item" and "Ret".</summary>
		protected internal override void ParseOtherElements(ExpandedXmlStreamParser parser)
		{
			parser.SelectPath("/[1]");
			string element = parser.GetElementName();
			if (element.StartsWith("Item") && element.EndsWith("Ret"))
			{
				itemType = element.Substring(4, element.Length - 7);
			}
		}

		public string GetItemType()
		{
			return itemType;
		}

		/// <summary>Sets the type an add is sent for (ItemAdd: ItemInventoryAddRq…).</summary>
		public void SetItemType(string type)
		{
			itemType = type;
		}

		/// <summary>The number of ItemGroupLine elements the loaded item holds (a group item's lines).</summary>
		public int GetLineCount()
		{
			return CountOf("ItemGroupLine");
		}

		private int CountOf(string name)
		{
			int count = 0;
			for (int n = 0; n < unmatchedNames.Count; n++)
			{
				if (name.Equals(unmatchedNames[n]))
				{
					count++;
				}
			}
			return count;
		}

		public string GetId()
		{
			return idField.r();
		}

		public string GetName()
		{
			return nameField.r();
		}

		public void SetName(string name)
		{
			nameField.gW(name);
		}

		public string GetFullName()
		{
			return fullNameField.r();
		}

		public bool GetIsActive()
		{
			return isActiveField.F();
		}

		public void SetIsActive(bool isActive)
		{
			isActiveField.F(isActive);
		}

		public string GetSalesOrPurchase()
		{
			return salesOrPurchaseField.r();
		}

		/// <summary>Sets the SalesOrPurchase element an add sends (the element and its content, as written).</summary>
		public void SetSalesOrPurchase(string xml)
		{
			salesOrPurchaseField.gW(xml);
		}

		public void SetSalesOrPurchaseMod(string xml)
		{
			salesOrPurchaseModField.gW(xml);
		}

		public string GetSalesDesc()
		{
			return salesDescField.r();
		}

		public string GetSalesPrice()
		{
			return salesPriceField.T();
		}

		public string GetEditSequence()
		{
			return editSequenceField.r();
		}

		public string GetTimeCreated()
		{
			return timeCreatedField.r();
		}

		public string GetTimeModified()
		{
			return timeModifiedField.r();
		}
	}
}
