namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: line item collection component.
	/// </summary>
	internal sealed class InventoryAdjustmentLineList : LineList
	{
		//constructors
		internal InventoryAdjustmentLineList(object parent, string name, string secondName, string itemName, string altItemName, int usage, int access, int kind)
			: base(parent, name, secondName, itemName, altItemName, usage, access, kind) { }

        		
		//our utils
		public override void AddItem(string value) {
			// Each string becomes one InventoryAdjustmentLine entry.
			this.T.Add(new InventoryAdjustmentLine(value));			
		}
	}
}
