namespace rqo240H
{
	/// <summary>
	/// The Item list entity (qbXML ItemQuery answers ItemServiceRet, ItemInventoryRet…; ItemXMod, ListDel): the fields
	/// the item operations (ItemExecutorBase and the operations on it) read and write. The item type comes from the element a
	/// response holds (ItemServiceRet gives "Service") and names the Mod and ListDel requests that follow; a query
	/// asks for "Item". It is wrapped by ItemWrapper.
	/// </summary>
	internal sealed class QbItem : QbListEntity
	{
		private string itemType = "";

		private StringField idField;

		private StringField timeCreatedField;

		private StringField timeModifiedField;

		private StringField editSequenceField;

		private StringField nameField;

		private StringField fullNameField;

		private BoolField isActiveField;

		private RawStringField salesOrPurchaseField;

		private RawStringField salesOrPurchaseModField;

		private StringField salesDescField;

		private AmountField salesPriceField;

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
			idField = new StringField(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new StringField(this, "", "Name", "Name", 0, 1, 2, 31);
			fullNameField = new StringField(this, "", "FullName", "FullName", 2, 2, 0);
			isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			salesOrPurchaseField = new RawStringField(this, "", "SalesOrPurchase", "SalesOrPurchase", 1, 2, 0);
			salesOrPurchaseModField = new RawStringField(this, "", "SalesOrPurchaseMod", "SalesOrPurchaseMod", 2, 1, 2);
			salesOrPurchaseModField.SetAlwaysWritten(false);
			salesDescField = new StringField(this, "", "SalesDesc", "SalesDesc", 2, 2, 0);
			salesPriceField = new AmountField(this, "", "SalesPrice", "SalesPrice", 2, 2, 0);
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
			return idField.GetValue();
		}

		public string GetName()
		{
			return nameField.GetValue();
		}

		public void SetName(string name)
		{
			nameField.ChangeValue(name);
		}

		public string GetFullName()
		{
			return fullNameField.GetValue();
		}

		public bool GetIsActive()
		{
			return isActiveField.GetValue();
		}

		public void SetIsActive(bool isActive)
		{
			isActiveField.ChangeValue(isActive);
		}

		public string GetSalesOrPurchase()
		{
			return salesOrPurchaseField.GetValue();
		}

		/// <summary>Sets the SalesOrPurchase element an add sends (the element and its content, as written).</summary>
		public void SetSalesOrPurchase(string xml)
		{
			salesOrPurchaseField.ChangeValue(xml);
		}

		public void SetSalesOrPurchaseMod(string xml)
		{
			salesOrPurchaseModField.ChangeValue(xml);
		}

		public string GetSalesDesc()
		{
			return salesDescField.GetValue();
		}

		public string GetSalesPrice()
		{
			return salesPriceField.GetValue();
		}

		public string GetEditSequence()
		{
			return editSequenceField.GetValue();
		}

		public string GetTimeCreated()
		{
			return timeCreatedField.GetValue();
		}

		public string GetTimeModified()
		{
			return timeModifiedField.GetValue();
		}
	}
}
